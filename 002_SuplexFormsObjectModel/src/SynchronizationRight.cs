using System;

namespace Suplex.Security
{
	/// <summary>
	/// Rights on synchronization, highest first; each holds the bits of every right below it.
	/// </summary>
	[Flags]
	public enum SynchronizationRight
	{
		FullControl = 7,
		Upload = 3,
		Download = 1
	}
}
