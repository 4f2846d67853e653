using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using Suplex.General;
using Suplex.Forms.ObjectModel;

namespace SuplexApp
{
	/// <summary>
	/// The main window: a list of permission entries and one of auditing entries, each edited in
	/// AcesDlg.
	/// </summary>
	public partial class MainDlg : Window
	{
		/// <summary>
		/// Created once and kept, since the dialog hides instead of closing.
		/// </summary>
		private AcesDlg _acesDlg = null;
		private List<AccessControlEntryBase> _permissions = new List<AccessControlEntryBase>();
		private List<AccessControlEntryBase> _audits = new List<AccessControlEntryBase>();

		/// <summary>
		/// The store read from the XML file named on the command line.
		/// </summary>
		public static SuplexStore SplxStore { get; private set; }

		public MainDlg()
		{
			using (StreamReader reader = new StreamReader(Environment.GetCommandLineArgs()[1]))
			{
				SplxStore = XmlUtils.Deserialize<SuplexStore>(reader);
			}
			InitializeComponent();
		}

		private void cmdPermissions_Click(object sender, RoutedEventArgs e)
		{
			EditAces(AcesDlg.DialogMode.Groups, _permissions, lvPermissions, "AceTemplate");
		}

		private void cmdAudit_Click(object sender, RoutedEventArgs e)
		{
			EditAces(AcesDlg.DialogMode.Groups | AcesDlg.DialogMode.IsAuditAce, _audits, lvAudit, "AuditAceTemplate");
		}

		/// <summary>
		/// Opens the dialog on the entries, then shows them in the list.
		/// </summary>
		private void EditAces(AcesDlg.DialogMode mode, List<AccessControlEntryBase> aces, ListView list, string templateKey)
		{
			if (_acesDlg == null)
			{
				_acesDlg = new AcesDlg();
			}
			_acesDlg.InitDlg(mode, aces, null);
			_acesDlg.ShowDialog();

			list.Items.Clear();
			foreach (AccessControlEntryBase ace in aces)
			{
				list.Items.Add(new SuplexListViewItem(ace, (DataTemplate)FindResource(templateKey)));
			}
		}
	}
}
