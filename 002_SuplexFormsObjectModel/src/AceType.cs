namespace Suplex.Security
{
	/// <summary>
	/// The kinds of access control entries; each listed kind has its own rights enum.
	/// </summary>
	public enum AceType
	{
		Unknown,
		UI,
		Record,
		Synchronization,
		Application
	}
}
