using Suplex.Security;
using Suplex.Security.Standard;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// The members that every access control entry shares; each subclass fixes its AceType and
	/// holds its rights enum in Right.
	/// </summary>
	public abstract class AccessControlEntryBase : IAccessControlEntry, IObjectModel
	{
		public long Id { get; set; }
		public bool IsSelected { get; set; }
		public bool IsDirty { get; set; }
		public bool Allowed { get; set; }
		/// <summary>
		/// True for a new entry; false blocks inheritance.
		/// </summary>
		public bool Inherit { get; set; } = true;
		public object Right { get; set; }
		public abstract AceType AceType { get; }
		public ISecurityPrincipal SecurityPrincipal { get; set; }

		/// <summary>
		/// The principal's Id, or null while the entry has no principal.
		/// </summary>
		public string SecurityPrincipalId
		{
			get { return SecurityPrincipal == null ? null : SecurityPrincipal.Id; }
		}

		/// <summary>
		/// A shallow copy: the copy shares the principal.
		/// </summary>
		public AccessControlEntryBase CloneMemberwise()
		{
			return (AccessControlEntryBase)MemberwiseClone();
		}
	}
}
