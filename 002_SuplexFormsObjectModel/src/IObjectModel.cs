namespace Suplex.Forms
{
	/// <summary>
	/// Marks the classes of the object model that the editors show.
	/// </summary>
	public interface IObjectModel
	{
	}
}
