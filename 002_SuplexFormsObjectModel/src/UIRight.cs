using System;

namespace Suplex.Security
{
	/// <summary>
	/// Rights on a UI element, highest first; each holds the bits of every right below it.
	/// </summary>
	[Flags]
	public enum UIRight
	{
		FullControl = 15,
		Operate = 7,
		Enabled = 3,
		Visible = 1
	}
}
