namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// The security store, read from XML with XmlUtils.Deserialize.
	/// </summary>
	public class SuplexStore
	{
		public GroupCollection Groups { get; set; }
	}
}
