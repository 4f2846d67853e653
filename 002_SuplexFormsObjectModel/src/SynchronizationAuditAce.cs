using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// An auditing entry of SynchronizationRight.
	/// </summary>
	public class SynchronizationAuditAce : AccessControlEntryAuditBase
	{
		public override AceType AceType
		{
			get { return AceType.Synchronization; }
		}
	}
}
