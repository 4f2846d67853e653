using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// A permission entry of RecordRight.
	/// </summary>
	public class RecordAce : AccessControlEntryBase
	{
		public override AceType AceType
		{
			get { return AceType.Record; }
		}
	}
}
