namespace Suplex.Security.Standard
{
	/// <summary>
	/// A user or group to which access control entries are granted.
	/// </summary>
	public interface ISecurityPrincipal
	{
		string Id { get; set; }
		string Name { get; set; }
	}
}
