using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// An auditing entry of RecordRight.
	/// </summary>
	public class RecordAuditAce : AccessControlEntryAuditBase
	{
		public override AceType AceType
		{
			get { return AceType.Record; }
		}
	}
}
