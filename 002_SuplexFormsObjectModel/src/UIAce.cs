using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// A permission entry of UIRight.
	/// </summary>
	public class UIAce : AccessControlEntryBase
	{
		public UIAce()
		{
		}

		public UIAce(UIRight right, bool allowed)
		{
			Right = right;
			Allowed = allowed;
		}

		public override AceType AceType
		{
			get { return AceType.UI; }
		}
	}
}
