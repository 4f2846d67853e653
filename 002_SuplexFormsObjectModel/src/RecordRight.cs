using System;

namespace Suplex.Security
{
	/// <summary>
	/// Rights on a record, highest first; each holds the bits of every right below it.
	/// </summary>
	[Flags]
	public enum RecordRight
	{
		FullControl = 31,
		Delete = 15,
		Update = 7,
		Insert = 3,
		Select = 1
	}
}
