namespace Suplex.Security
{
	/// <summary>
	/// The outcome of evaluating one right.
	/// </summary>
	public class SecurityResult
	{
		public bool AccessAllowed { get; set; }
	}
}
