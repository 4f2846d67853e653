using System.Collections.Generic;

namespace Suplex.Security
{
	/// <summary>
	/// The evaluated result of each right, by ace type.
	/// </summary>
	public class SecurityResults
	{
		private Dictionary<AceType, Dictionary<object, SecurityResult>> _results = new Dictionary<AceType, Dictionary<object, SecurityResult>>();

		public SecurityResult this[AceType aceType, object right]
		{
			get { return _results[aceType][right]; }
		}

		/// <summary>
		/// Sets every right of the type to not allowed.
		/// </summary>
		public void InitAceType(AceType aceType)
		{
			_results[aceType] = new Dictionary<object, SecurityResult>();
			foreach (object right in AceTypeRights.GetRights(aceType))
			{
				_results[aceType][right] = new SecurityResult();
			}
		}
	}
}
