using System;
using System.Linq;

namespace Suplex.Security
{
	/// <summary>
	/// Maps each ace type to its rights.
	/// </summary>
	public static class AceTypeRights
	{
		/// <summary>
		/// The type's rights in ascending value order, boxed in an object[].
		/// </summary>
		public static Array GetRights(AceType aceType)
		{
			Type rightType = null;
			switch (aceType)
			{
				case AceType.UI:
					rightType = typeof(UIRight);
					break;
				case AceType.Record:
					rightType = typeof(RecordRight);
					break;
				case AceType.Synchronization:
					rightType = typeof(SynchronizationRight);
					break;
				default:
					return new object[0];
			}
			return Enum.GetValues(rightType).Cast<object>().ToArray();
		}
	}
}
