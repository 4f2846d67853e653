using Suplex.Security.Standard;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// The members that users and groups share.
	/// </summary>
	public abstract class SecurityPrincipalBase : ISecurityPrincipal, IObjectModel
	{
		public string Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// A principal reads as its Name where it is shown as text.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
