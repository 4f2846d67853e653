/*
 * An auditing entry for UI rights, where the three-argument constructor sets the right and whether
 * successes and failures are audited.
 */
using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// An auditing entry of UIRight.
	/// </summary>
	public class UIAuditAce : AccessControlEntryAuditBase
	{
		public UIAuditAce()
		{
		}

		public UIAuditAce(UIRight right, bool allowed, bool denied)
		{
			Right = right;
			Allowed = allowed;
			Denied = denied;
		}

		public override AceType AceType
		{
			get { return AceType.UI; }
		}
	}
}
