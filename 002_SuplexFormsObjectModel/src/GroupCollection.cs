using System.Collections.ObjectModel;
using System.Linq;

namespace Suplex.Forms.ObjectModel
{
	/// <summary>
	/// The groups of a store.
	/// </summary>
	public class GroupCollection : ObservableCollection<Group>
	{
		/// <summary>
		/// The group with the given Id, or null.
		/// </summary>
		public Group GetById(string id)
		{
			return this.FirstOrDefault(g => g.Id == id);
		}
	}
}
