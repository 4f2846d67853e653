namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// A security group.
	/// </summary>
	public class Group : SecurityPrincipalBase
	{
	}
}
