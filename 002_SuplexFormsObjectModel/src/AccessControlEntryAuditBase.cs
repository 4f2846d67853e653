namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// An auditing entry: Allowed audits success and Denied audits failure.
	/// </summary>
	public abstract class AccessControlEntryAuditBase : AccessControlEntryBase
	{
		public bool Denied { get; set; }
	}
}
