using System.Windows;

namespace SuplexApp
{
	/// <summary>
	/// Conversions that the dialogs share.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Visible for true, Collapsed for false.
		/// </summary>
		public static Visibility BoolToVisibility(bool value)
		{
			return value ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
