// Stand-in for the file-dialog extender library: a user control shown together with a file
// dialog. The user picks the file in the framework's Open or Save dialog; the control's own
// panel then shows in a small form with OK and Cancel.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Win32Types;

namespace FileDialogExtenders
{
	/// <summary>
	/// Where the control's panel sits beside the file dialog.
	/// </summary>
	public enum AddonWindowLocation
	{
		BottomRight = 0,
		Right = 1,
		Bottom = 2
	}

	/// <summary>
	/// Base of the dialog panels. Derived controls set the FileDlg* properties, listen to the
	/// path events to fill their previews and call ShowDialog, as often as needed.
	/// </summary>
	public class FileDialogControlBase : UserControl
	{
		public delegate void PathChangedEventHandler(IWin32Window sender, string filePath);

		/// <summary>
		/// Raised with the full path of the chosen file, before the panel shows.
		/// </summary>
		public event PathChangedEventHandler EventFileNameChanged;

		/// <summary>
		/// Raised with the folder of the chosen file, just before EventFileNameChanged.
		/// </summary>
		public event PathChangedEventHandler EventFolderNameChanged;

		#region FileDlg properties

		public string FileDlgCaption { get; set; } = "";

		/// <summary>
		/// The file the dialog starts with, and after OK the full path of the chosen file.
		/// </summary>
		public string FileDlgFileName { get; set; } = "";

		public string FileDlgDefaultExt { get; set; } = "";

		public string FileDlgFilter { get; set; } = "";

		/// <summary>
		/// Caption of the OK button; when null it is "&amp;Open" or "&amp;Save" by FileDlgType.
		/// </summary>
		public string FileDlgOkCaption { get; set; }

		public string FileDlgInitialDirectory { get; set; } = "";

		public bool FileDlgCheckFileExists { get; set; } = true;

		public bool FileDlgEnableOkBtn { get; set; } = true;

		/// <summary>
		/// Only for FileDialogType.SaveFileDlg: ask before an existing file is chosen.
		/// </summary>
		public bool FileDlgOverwritePrompt { get; set; } = true;

		public int FileDlgFilterIndex { get; set; } = 1;

		public FileDialogType FileDlgType { get; set; } = FileDialogType.OpenFileDlg;

		/// <summary>
		/// Kept only: the framework dialogs have no view mode setting.
		/// </summary>
		public FolderViewMode FileDlgDefaultViewMode { get; set; } = FolderViewMode.Default;

		/// <summary>
		/// Kept only: the panel has a form of its own here, shown after the file dialog.
		/// </summary>
		public AddonWindowLocation FileDlgStartLocation { get; set; } = AddonWindowLocation.Right;

		#endregion FileDlg properties

		#region ShowDialog

		/// <summary>
		/// Lets the user choose the file, then shows this control's panel. Returns OK only when
		/// both are confirmed; FileDlgFileName then holds the chosen path.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			if (!ChooseFile(owner))
				return DialogResult.Cancel;

			// Folder first, so a panel that clears its preview for a folder fills it again from
			// the file.
			PathChangedEventHandler handler = EventFolderNameChanged;
			if (handler != null)
				handler(this, Path.GetDirectoryName(FileDlgFileName));
			handler = EventFileNameChanged;
			if (handler != null)
				handler(this, FileDlgFileName);

			return ShowPanel(owner);
		}

		private bool ChooseFile(IWin32Window owner)
		{
			FileDialog dialog;
			if (FileDlgType == FileDialogType.SaveFileDlg)
				dialog = new SaveFileDialog { OverwritePrompt = FileDlgOverwritePrompt };
			else
				dialog = new OpenFileDialog();

			using (dialog)
			{
				dialog.Title = FileDlgCaption;
				dialog.Filter = FileDlgFilter;
				dialog.FilterIndex = FileDlgFilterIndex;
				dialog.DefaultExt = FileDlgDefaultExt;
				dialog.CheckFileExists = FileDlgCheckFileExists;
				dialog.InitialDirectory = FileDlgInitialDirectory;
				dialog.FileName = FileDlgFileName;

				if (dialog.ShowDialog(owner) != DialogResult.OK)
					return false;

				FileDlgFileName = dialog.FileName;
				return true;
			}
		}

		/// <summary>
		/// Shows this control above an OK and a Cancel button. The control is taken out of the
		/// form again before the form is disposed, so it can be shown once more.
		/// </summary>
		private DialogResult ShowPanel(IWin32Window owner)
		{
			Form form = new Form();
			Button okButton = new Button();
			Button cancelButton = new Button();
			FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
			Size panelSize = Size;

			okButton.Text = FileDlgOkCaption ?? (FileDlgType == FileDialogType.SaveFileDlg ? "&Save" : "&Open");
			okButton.DialogResult = DialogResult.OK;
			okButton.Enabled = FileDlgEnableOkBtn;
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;

			buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			buttonPanel.AutoSize = true;
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Controls.Add(cancelButton);
			buttonPanel.Controls.Add(okButton);

			form.Text = FileDlgCaption + " - " + Path.GetFileName(FileDlgFileName);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.AcceptButton = okButton;
			form.CancelButton = cancelButton;

			// Added first, so it fills what the docked button row leaves.
			Dock = DockStyle.Fill;
			form.Controls.Add(this);
			form.Controls.Add(buttonPanel);
			form.ClientSize = new Size(Math.Max(panelSize.Width, buttonPanel.PreferredSize.Width),
				panelSize.Height + buttonPanel.PreferredSize.Height);

			try
			{
				return form.ShowDialog(owner);
			}
			finally
			{
				form.Controls.Remove(this);
				Dock = DockStyle.None;
				Size = panelSize;
				form.Dispose();
			}
		}

		#endregion ShowDialog
	}
}
