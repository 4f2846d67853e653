/*
 * A WPF list item that shows an IObjectModel through a given template and raises PropertyChanged
 * for view flags (detail, detail panels, editing, mouse-on-item), so bindings in the template can
 * react. Mouse enter and leave set the mouse flag, while its getter reports selection or the
 * pointer's presence.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using Suplex.Forms;

namespace SuplexApp
{
	public class SuplexListViewItem : ListViewItem, INotifyPropertyChanged
	{
		private bool _showDetail = false, _showDetailPanels = false, _isEditing = false, _isMouseOver = false;

		public SuplexListViewItem(IObjectModel data, DataTemplate contentTemplate)
			: base()
		{
			this.Content = data;
			this.ContentTemplate = contentTemplate;
		}

		public IObjectModel ContentObject
		{
			get
			{
				// An explicit cast, so it throws if Content is later set to a non-null object that
				// is not an IObjectModel.
				return (IObjectModel)Content;
			}
		}

		public bool ShowDetail
		{
			get
			{
				return _showDetail;
			}
			set
			{
				// Notifies only on a real change, so setting the same value twice raises one
				// event.
				if (!_showDetail.Equals(value))
				{
					_showDetail = value;
					OnPropertyChanged("ShowDetail");
				}
			}
		}

		public bool ShowDetailPanels
		{
			get
			{
				return _showDetailPanels;
			}
			set
			{
				if (!_showDetailPanels.Equals(value))
				{
					_showDetailPanels = value;
					OnPropertyChanged("ShowDetailPanels");
				}
			}
		}

		public bool IsEditing
		{
			get
			{
				return _isEditing;
			}
			set
			{
				if (!_isEditing.Equals(value))
				{
					_isEditing = value;
					OnPropertyChanged("IsEditing");
				}
			}
		}

		public bool IsMouseOnItem
		{
			get
			{
				// Reads IsSelected and the base IsMouseOver, not the backing field, so a selected
				// item stays true after the pointer leaves.
				return (IsSelected || IsMouseOver);
			}
			set
			{
				if (!_isMouseOver.Equals(value))
				{
					_isMouseOver = value;
					OnPropertyChanged("IsMouseOnItem");
				}
			}
		}

		public void MouseOut()
		{
			// Re-raises the event without touching the field, letting bindings re-read the getter,
			// for example after selection changes.
			this.OnPropertyChanged("IsMouseOnItem");
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			this.IsMouseOnItem = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			this.IsMouseOnItem = false;
			base.OnMouseLeave(e);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Skipped when nothing has subscribed.
			if (PropertyChanged != null)
				PropertyChanged(this,
					new PropertyChangedEventArgs(propertyName));
		}
	}
}
