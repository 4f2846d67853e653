using System.Collections.ObjectModel;
using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// Represents the Member and NonMember lists of users or sp's which are a member to which user is a
	/// member - this object is used internally by the SuplexForms product.
	/// </summary>
	public class MembershipCollection
	{
		/// <summary>
		/// Holds SecurityPrincipalBase rather than Group, so one list can mix users and groups.
		/// </summary>
		private ObservableCollection<SecurityPrincipalBase> _memberList = null;
		private ObservableCollection<SecurityPrincipalBase> _nonMemberList = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="Forms.ObjectModel.MembershipCollection"/> class.
		/// </summary>
		public MembershipCollection()
		{
			// Each instance gets its own empty collections, so two memberships never share a list.
			_memberList = new ObservableCollection<SecurityPrincipalBase>();
			_nonMemberList = new ObservableCollection<SecurityPrincipalBase>();
		}

		/// <summary>
		/// The member list.
		/// </summary>
		public ObservableCollection<SecurityPrincipalBase> MemberList
		{
			get {return _memberList;}
			// The setter accepts any value, including null, so code in this assembly that replaces
			// a list must keep it non-null for readers.
			internal set {_memberList = value;}
		}

		/// <summary>
		/// The non member list.
		/// </summary>
		public ObservableCollection<SecurityPrincipalBase> NonMemberList
		{
			get {return _nonMemberList;}
			internal set {_nonMemberList = value;}
		}
	}
}
