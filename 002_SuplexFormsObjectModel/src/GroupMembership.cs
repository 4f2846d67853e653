using System.Collections.ObjectModel;
using Suplex.Security;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// Represents the Member and NonMember lists of securitygroups to which user is a member - this object
	/// is used internally by the SuplexForms product.
	/// </summary>
	public class GroupMembership
	{
		/// <summary>
		/// Both lists start empty rather than null, so callers can read and add to them without a
		/// null check.
		/// </summary>
		private ObservableCollection<Group> _memberList = null;
		private ObservableCollection<Group> _nonMemberList = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="Forms.ObjectModel.GroupMembership"/> class.
		/// </summary>
		public GroupMembership()
		{
			_memberList = new ObservableCollection<Group>();
			_nonMemberList = new ObservableCollection<Group>();
		}

		/// <summary>
		/// The member list.
		/// </summary>
		public ObservableCollection<Group> MemberList
		{
			get {return _memberList;}
			// Only code in this assembly can swap in a different collection; doing so drops any
			// change handlers bound to the old one.
			internal set {_memberList = value;}
		}

		/// <summary>
		/// The non member list.
		/// </summary>
		public ObservableCollection<Group> NonMemberList
		{
			get {return _nonMemberList;}
			internal set {_nonMemberList = value;}
		}
	}
}
