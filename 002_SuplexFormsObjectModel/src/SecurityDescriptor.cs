using System;
using System.Collections.Generic;
using Suplex.Security.Standard;
using Suplex.Forms.ObjectModel;

namespace Suplex.Security
{
	/// <summary>
	/// Holds the access control entries of a secured object and evaluates them into results.
	/// </summary>
	public class SecurityDescriptor
	{
		private Dictionary<int, IAccessControlEntry> _dacl = new Dictionary<int, IAccessControlEntry>();
		private SecurityResults _securityResults = new SecurityResults();

		public Dictionary<int, IAccessControlEntry> Dacl
		{
			get { return _dacl; }
		}

		public SecurityResults SecurityResults
		{
			get { return _securityResults; }
		}

		/// <summary>
		/// Empties the Dacl.
		/// </summary>
		public void Clear()
		{
			_dacl.Clear();
		}

		/// <summary>
		/// A right is allowed when the allowed entries' rights together hold every bit of it, and
		/// no denying entry with a nonzero right has all its bits inside it.
		/// </summary>
		public void EvalSecurity(AceType aceType, ISecurityPrincipal securityPrincipal, GroupMembership groupMembership)
		{
			int allowed = 0;
			List<int> denied = new List<int>();
			foreach (IAccessControlEntry ace in _dacl.Values)
			{
				int right = Convert.ToInt32(ace.Right);
				if (ace.Allowed)
				{
					allowed |= right;
				}
				else if (right != 0)
				{
					denied.Add(right);
				}
			}

			_securityResults.InitAceType(aceType);
			foreach (object right in AceTypeRights.GetRights(aceType))
			{
				int mask = Convert.ToInt32(right);
				_securityResults[aceType, right].AccessAllowed = (allowed & mask) == mask
					&& !denied.Exists(d => (d & mask) == d);
			}
		}
	}
}
