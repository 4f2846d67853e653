using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// A permission entry of SynchronizationRight.
	/// </summary>
	public class SynchronizationAce : AccessControlEntryBase
	{
		public override AceType AceType
		{
			get { return AceType.Synchronization; }
		}
	}
}
