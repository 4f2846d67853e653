namespace Suplex.Security
{
	/// <summary>
	/// An entry that allows or denies a right; Right holds a rights enum or an int mask.
	/// </summary>
	public interface IAccessControlEntry
	{
		bool Allowed { get; set; }
		object Right { get; set; }
	}
}
