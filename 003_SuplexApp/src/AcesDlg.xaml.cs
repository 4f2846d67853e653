using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;

using Suplex.General;
using Suplex.Forms;
using Suplex.Forms.ObjectModel;
using Suplex.Security;
using Suplex.Security.Standard;

namespace SuplexApp
{
	/// <summary>
	/// Interaction logic for AcesDlg.xaml
	/// </summary>
	public partial class AcesDlg : System.Windows.Window
	{
		#region <background>

		/// <summary>
		/// Loaded in the constructor; ace classes are resolved from it by name when the type
		/// changes and during rights evaluation.
		/// </summary>
		private Assembly _splxCore = null;
		private bool _shuttingDown = false;
		private SecurityDescriptor _sd = new SecurityDescriptor();
		private AccessControlEntryBase _ace = null;
		private bool _isAuditAce = false;
		private bool _dlgSuccess = false;
		/// <summary>
		/// Seeded from the current tick count so new Ids run upward from the moment the dialog
		/// opened.
		/// </summary>
		private long _nextId = DateTime.Now.Ticks;
		/// <summary>
		/// Post-increment: each read returns a distinct Id and advances the counter by one, so two
		/// adds in a row never share an Id.
		/// </summary>
		private long NextId { get { return _nextId++; } }
		private bool _suppressRightsEval = false;
		private bool _suppressRightSelectionChanged = false;
		/// <summary>
		/// Set for the whole of InitDlg so that loading an entry into the controls does not write
		/// it straight back into the list.
		/// </summary>
		private bool _suppressCommit = false;

		#region <ctor and dlg lifecycle events>

		public AcesDlg()
		{
			InitializeComponent();
			
			// The dialog hides rather than closes, so it has to follow the main window's closing
			// to be torn down at all.
			Application.Current.MainWindow.Closing += MainDlg_Closing;

			_splxCore = Assembly.Load("Suplex.Core");

			ArrayList al = new ArrayList(Enum.GetValues(typeof(AceType)));
			al.Remove(AceType.Unknown);
			al.Remove(AceType.Application);
			this.lstAceType.ItemsSource = al;
		}

		private void MainDlg_Closing(object sender, CancelEventArgs e)
		{
			_shuttingDown = true;
			this.Close();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Outside shutdown the close is cancelled and the window only hidden, so the list and
			// index survive for the next time it is shown.
			if (!_shuttingDown)
			{
				// hide it instead of close it, so we don't clear out our ace collection and get thrown off track
				typeof(Window).GetField("_isClosing", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, false);
				e.Cancel = true;
				this.Hide();
			}
		}

		#endregion
		#region <dialog properties>

		public AccessControlEntryBase Ace
		{
			// Indexes the caller's list at the current position, so it is only valid after the
			// list-taking InitDlg has set _aces.
			get { return (AccessControlEntryBase)_aces[_aceIndex]; }
		}

		public AccessControlEntryBase GetAce(int index)
		{
			return (AccessControlEntryBase)_aces[index];
		}

		public bool Success
		{
			get { return _dlgSuccess; }
		}

		public enum DialogMode
		{
			Groups = 0x01,
			UIElements = 0x02,
			IsAuditAce = 0x04,
		}

		private IList _aces = null;
		private int _aceIndex = 0;
		private DialogMode _mode;

		#endregion
		#region <dialog ctors>

		public AcesDlg(DialogMode mode, AccessControlEntryBase ace)
			: this()
		{
			InitDlg(mode, ace);
		}

		/// <summary>
		/// With a null entry the dialog picks its own start: on an empty list it creates a
		/// full-control entry (audit when the mode asks) and adds it; otherwise it takes the first
		/// entry.
		/// </summary>
		public void InitDlg(DialogMode mode, IList aces, AccessControlEntryBase ace)
		{
			if (ace == null)
			{
				// rather than duplicate logic within the controls it opens this dlg, dlg takes care of initial ace type accordingly
				if (aces.Count == 0)
				{
					if ((mode & DialogMode.IsAuditAce) == DialogMode.IsAuditAce)
					{
						ace = new UIAuditAce(UIRight.FullControl, true, true);
					}
					else
					{
						ace = new UIAce(UIRight.FullControl, true);
					}
					// default to the first listed group, or to the store's first group if none are listed
					if (lvSecurityGroups.Items != null && lvSecurityGroups.Items.Count > 0)
					{
						ace.SecurityPrincipal = (Suplex.Security.Standard.ISecurityPrincipal)lvSecurityGroups.Items[0];
					}
					else
					{
						ace.SecurityPrincipal = (Suplex.Security.Standard.ISecurityPrincipal)MainDlg.SplxStore.Groups[0];
					}
					// we can get here before ace.Id is set, because we're initializing a dummy ace to present a default, so
					// DateTime.Now.Ticks will produce a new Id, but we have to manually increment the Id after, whereas if
					// initing w/ a default ace, its Id will already be set
					ace.Id = NextId;
					aces.Add(ace);
				}
				else
				{
					ace = (AccessControlEntryBase)aces[0];
				}
			}
			
			_aces = aces;
			// The index comes from the list, so an entry passed in has to be an element of it, or
			// the index is -1.
			_aceIndex = _aces.IndexOf(ace);

			_mode = mode;
			InitDlg(mode, ace);
		}

		public void InitDlg(DialogMode mode, AccessControlEntryBase ace)
		{
			// Setting the controls below raises their change handlers, which would otherwise
			// commit a half-loaded entry.
			_suppressCommit = true;

			bool isGroups = (mode & DialogMode.Groups) == DialogMode.Groups;
			bool isAce = ace != null;
			// The audit flag follows the entry when one is given, and the mode flag otherwise.
			_isAuditAce = (isAce && ace is AccessControlEntryAuditBase)
					|| (mode & DialogMode.IsAuditAce) == DialogMode.IsAuditAce;

			// initial visibility of security principal selector
			lvSecurityGroups.Visibility = Utils.BoolToVisibility(isGroups);
			tvUIElements.Visibility = Utils.BoolToVisibility(!isGroups);

			if (!isGroups)
			{
				tvUIElements.Visibility = Visibility.Visible;
				lvSecurityGroups.Visibility = Visibility.Hidden;
			}
			else
			{
				tvUIElements.Visibility = Visibility.Hidden;
				lvSecurityGroups.Visibility = Visibility.Visible;

				// the ace being added/edited may already have a sec pricipal assigned 
				lvSecurityGroups.ItemsSource = MainDlg.SplxStore.Groups;
				if (isAce && !string.IsNullOrEmpty(ace.SecurityPrincipalId))
				{
					lvSecurityGroups.SelectedItem = MainDlg.SplxStore.Groups.GetById(ace.SecurityPrincipalId);
				}
			}

			// initial visibility of audit selector
			if (!_isAuditAce)
			{
				chkDenyAccess.Visibility = Visibility.Visible;
				chkAuditSuccess.Visibility = chkAuditFailure.Visibility = System.Windows.Visibility.Hidden;
			}
			else
			{
				chkDenyAccess.Visibility = Visibility.Hidden;
				chkAuditSuccess.Visibility = chkAuditFailure.Visibility = System.Windows.Visibility.Visible;
			}

			if (isAce)
			{
				// force multiselect behavior to emerge
				ace.IsSelected = true;

				if (!_isAuditAce)
				{
					chkDenyAccess.IsChecked = !ace.Allowed;
				}
				else
				{
					chkAuditSuccess.IsChecked = ace.Allowed;
					chkAuditFailure.IsChecked = ((AccessControlEntryAuditBase)ace).Denied;
				}

				chkBlockInheritance.IsChecked = !ace.Inherit;

				lstAceType.SelectedItem = null;			// force refresh
				// Clearing first makes the type handler run even when the type is unchanged,
				// rebuilding the right checkboxes and a fresh _ace before the rights are applied
				// to them.
				lstAceType.SelectedItem = ace.AceType;

				SetCheckedRights(ace);

				// _ace is the working copy created by the type handler; it takes the edited
				// entry's Id so the commit replaces the entry it came from.
				_ace.Id = ace.Id;
			}
			else
			{
				chkDenyAccess.IsChecked = false;
				chkAuditSuccess.IsChecked = false;
				chkAuditFailure.IsChecked = false;
				chkBlockInheritance.IsChecked = false;
				lstAceType.SelectedItem = null;			// force refresh
				lstAceType.SelectedItem = _ace.AceType;
				// if we're adding a new ace, we have to set the _ace.Id to a new value, because we're re-using the ace
				// object that's looping all [user-defined] ACEs
				_ace.Id = NextId;
			}

			// Cleared after loading, since the handlers above marked the working copy dirty.
			_ace.IsDirty = false;
			CheckReady();
			_suppressCommit = false;
		}
	
		#endregion
		#region <commit changes functions>

		#region <ace type specific events and functions>

		private void lstAceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (lstAceType.SelectedItem != null)
			{
				// we're about to change rights for a new ace type, so suppress that event for now
				_suppressRightsEval = true;

				lstRight.Items.Clear();
								
				// original flag-enumerated binary sequence determines that security creeps up in value, so we want to show CheckBoxes
				// in order of declaration top to bottom, which is opposite their original order
				foreach (object o in ((object[])AceTypeRights.GetRights((AceType)lstAceType.SelectedValue)).Reverse())
				{
					CheckBox cb = new CheckBox();
					cb.Content = o;
					cb.Checked += new RoutedEventHandler(Rights_CheckChanged);
					cb.Unchecked += new RoutedEventHandler(Rights_CheckChanged);
					lstRight.Items.Add(cb);
				}

				_suppressRightsEval = false;

				// preserve Id across ace "type"
				long? currAceId = null;
				if (_ace != null)
				{
					currAceId = _ace.Id;
				}

				// set _ace to the proper ace based upon the seleced ace type, la
				// if _ace != null and has an Id specified, reset _ace.Id to that value after instantination
				Type aceType = _splxCore.GetType(string.Format("Suplex.Forms.ObjectModel.{0}{1}Ace", lstAceType.SelectedValue, _isAuditAce ? "Audit" : string.Empty));
				// The class name is built from the type and the audit flag, so every selectable
				// type needs a matching class in Suplex.Core.
				_ace = (AccessControlEntryBase)Activator.CreateInstance(aceType);

				if (currAceId != null)
				{
					_ace.Id = (long)currAceId;
				}
			}

			if (_ace != null)
			{
				// A type change counts as an edit even when no right has been ticked yet.
				_ace.IsDirty = true;
			}

			// note: checkaccess has to follow these resets to maintain proper state, and doesn't get called by
			// the SelectionChanged event handler when rights are initialized
			CheckReady();
		}

		private void SetCheckedRights(AccessControlEntryBase ace)
		{
			_suppressRightsEval = true;

			foreach (CheckBox cb in lstRight.Items)
			{
				// A right is checked only when every bit of its value is set in the entry's mask.
				cb.IsChecked = ((int)ace.Right & (int)cb.Content) == (int)cb.Content;
			}

			_suppressRightsEval = false;
		}

		private int GetCheckedRights()
		{
			int rights = 0;
			foreach (CheckBox cb in lstRight.Items)
			{
				if (cb.IsChecked == true)
				{
					rights |= (int)cb.Content;
				}
			}
			return rights;
		}

		private void lstRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// flag to prevent selecting items from code from firing the toggle,
			// eliminating the unnecessary overhead
			if (!_suppressRightSelectionChanged && ((ListBox)sender).SelectedItem != null)
			{
				CheckBox cb = (CheckBox)((ListBox)sender).SelectedItem;

				if (cb.IsChecked == true)
				{
					cb.IsChecked = false;
				}
				else
				{
					cb.IsChecked = true;
				}
			}
		}

		private void Rights_CheckChanged(object sender, RoutedEventArgs e)
		{
			if (!_suppressRightsEval)
			{
				int allowedMask = 0;
				int deniedMask = 0;
				ListBoxItem lbi = (ListBoxItem)lstRight.ItemContainerGenerator.ContainerFromItem(sender);
				if (lbi != null)
				{
					_suppressRightSelectionChanged = true;
					lbi.IsSelected = true;
					_suppressRightSelectionChanged = false;
				}
				if (((CheckBox)sender).IsChecked == false)
				{
					// A right just cleared goes into the deny entry, so evaluation can clear the
					// rights that depend on it.
					deniedMask |= (int)((CheckBox)sender).Content;
				}
				foreach (CheckBox cb in lstRight.Items)
				{
					if (cb.IsChecked == true)
					{
						allowedMask |= (int)cb.Content;
					}
				}

				EvalRights(allowedMask, deniedMask);

				if (_ace != null)
				{
					_ace.IsDirty = true;
				}
				CheckReady();
			}
		}

		private void EvalRights(int allowedMask, int deniedMask)
		{
			// A scratch descriptor: an allow entry with every checked right and a deny entry with
			// the one just cleared; the checkboxes then show what evaluation grants.
			_sd.Clear();

			Type aceType = _splxCore.GetType(string.Format("Suplex.Forms.ObjectModel.{0}Ace", _ace.AceType));

			IAccessControlEntry ace = (IAccessControlEntry)Activator.CreateInstance(aceType);
			ace.Allowed = true;
			ace.Right = allowedMask;

			IAccessControlEntry ace2 = (IAccessControlEntry)Activator.CreateInstance(aceType);
			ace2.Allowed = false;
			ace2.Right = deniedMask;

			_sd.Dacl.Add(0, ace);
			_sd.Dacl.Add(1, ace2);
			_sd.EvalSecurity(_ace.AceType, null, null);

			// Writing the results back would otherwise re-enter this handler for each box.
			_suppressRightsEval = true;
			foreach (CheckBox cb in lstRight.Items)
			{
				cb.IsChecked = _sd.SecurityResults[_ace.AceType, cb.Content].AccessAllowed;
			}
			_suppressRightsEval = false;
		}

		[Obsolete("Doesn't seem to be necessary and is not in use, consider removing fn.")]
		private void ResetSecurityDescriptor(AceType aceType)
		{
			_sd.Clear();
			_sd.SecurityResults.InitAceType(aceType);
		}

		#endregion
		#region <event hooks>

		private void lvSecurityGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_ace != null)
			{
				_ace.IsDirty = true;
			}
			CheckReady();
		}

		private void tvUIElements_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (_ace != null)
			{
				_ace.IsDirty = true;
			}
			CheckReady();
		}

		private void CheckBox_CheckedUnchecked(object sender, RoutedEventArgs e)
		{
			if (_ace != null)
			{
				_ace.IsDirty = true;
			}

			CheckReady();
		}

		#endregion
		#region <change checks and committor>

		private void cmdMoveUp_Click(object sender, RoutedEventArgs e)
		{
			if (CheckReady())
			{
				Ace.IsSelected = false;
				// Wraps around: moving up from the first entry goes to the last.
				if (_aceIndex <= 0)
				{
					_aceIndex = _aces.Count;
				}
				InitDlg(_mode, GetAce(--_aceIndex));
			}
		}

		private void cmdMoveDown_Click(object sender, RoutedEventArgs e)
		{
			if (CheckReady())
			{
				Ace.IsSelected = false;
				// Wraps around: moving down from the last entry goes to the first.
				if (_aceIndex >= _aces.Count - 1)
				{
					_aceIndex = -1;
				}
				InitDlg(_mode, GetAce(++_aceIndex));
			}
		}

		private void cmdAdd_Click(object sender, RoutedEventArgs e)
		{
			if (_aceIndex >= 0)
			{
				Ace.IsSelected = false;
				// The new entry starts as a copy of the current one with a fresh Id and is
				// appended and made current.
				AccessControlEntryBase ace = Ace.CloneMemberwise();
				ace.Id = NextId;
				_aces.Add(ace);
				_aceIndex = _aces.Count - 1;
				InitDlg(_mode, ace);
			}
			else
			{
				InitDlg(_mode, null);
			}
		}

		private void cmdRemove_Click(object sender, RoutedEventArgs e)
		{
			_aces.RemoveAt(_aceIndex);
			InitDlg(_mode, _aces, null);
		}

		private bool CheckReady()
		{
			if (lvSecurityGroups.Visibility == Visibility.Visible)
			{
				cmdClose.IsEnabled = lvSecurityGroups.SelectedItem != null && lstAceType.SelectedItem != null && GetCheckedRights() > 0;

				// Committing only happens in group mode, and only once the entry is complete
				// (group, type and at least one right).
				if (cmdClose.IsEnabled)
					CommitAceChanges();
			}
			else
			{
				cmdClose.IsEnabled = tvUIElements.SelectedItem != null && lstAceType.SelectedItem != null && GetCheckedRights() > 0;
			}

			return cmdClose.IsEnabled;
		}

		private void CommitAceChanges()
		{
			Debug.WriteLine(string.Format("_ace.IsDirty: {0}", _ace.IsDirty));

			if (!_suppressCommit && _ace.IsDirty)
			{
				// retrieve current rights to apply to _ace.Right
				int rights = GetCheckedRights();
				switch (_ace.AceType)
				{
					case AceType.UI:
						_ace.Right = (UIRight)rights;
						break;
					case AceType.Record:
						_ace.Right = (RecordRight)rights;
						break;
					case AceType.Synchronization:
						_ace.Right = (SynchronizationRight)rights;
						break;
				}


				_ace.SecurityPrincipal = (ISecurityPrincipal)lvSecurityGroups.SelectedItem;
				if (_ace is AccessControlEntryAuditBase)
				{
					_ace.Allowed = chkAuditSuccess.IsChecked == true;
					((AccessControlEntryAuditBase)_ace).Denied = chkAuditFailure.IsChecked == true;
				}
				else
				{
					_ace.Allowed = chkDenyAccess.IsChecked != true;
				}
				_ace.Inherit = chkBlockInheritance.IsChecked != true;

				// A copy is stored, so later edits to the working _ace don't reach the list until
				// the next commit.
				_aces[_aceIndex] = _ace.CloneMemberwise();

				// mark the current ace "clean" now that changes are copied to the actual object
				Ace.IsDirty = false;
				Ace.IsSelected = true;
			}
		}

		#endregion
		#endregion
		#endregion

		private void cmdClose_Click(object sender, RoutedEventArgs e)
		{
			_dlgSuccess = false;
			this.DialogResult = _dlgSuccess;
		}

	}
}
