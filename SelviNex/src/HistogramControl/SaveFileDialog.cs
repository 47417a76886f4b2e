/*
 * Extends a save-file dialog with two drop-down lists for choosing the field and record separators
 * used when saving histogram data as csv. The choices come from two static dictionaries keyed by
 * display text and shared by all instances. The constructor fills them once, copies their keys
 * into the combo boxes and selects the first entry of each. FieldSeparator and RecordSeparator
 * then map the selected display text back to the actual separator string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FileDialogExtenders;
using Win32Types;

namespace HistogramControl
{
	/// <summary>
	/// Overloads default save file dialog with additional dialog controls to specify the field and record separators.
	/// </summary>
	internal class SaveFileDialog : FileDialogControlBase
	{
		#region Member Variables

		/// <summary>
		/// Display text to separator string, static so every dialog instance shares one table.
		/// </summary>
		private static Dictionary<string, string> _fieldSeparators = new Dictionary<string, string>();
		private static Dictionary<string, string> _recordSeparators = new Dictionary<string, string>();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_lblFieldSeparator;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ComboBox m_cboFieldSeparator;
		private System.Windows.Forms.Label m_lblRecordSeparator;
		private System.Windows.Forms.ComboBox m_cboRecordSeparator;

		#endregion Fields

		#region Dispose stuff

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion Dispose stuff

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lblFieldSeparator = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.m_cboFieldSeparator = new System.Windows.Forms.ComboBox();
			this.m_lblRecordSeparator = new System.Windows.Forms.Label();
			this.m_cboRecordSeparator = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_lblFieldSeparator
			// 
			this.m_lblFieldSeparator.AutoSize = true;
			this.m_lblFieldSeparator.Location = new System.Drawing.Point(3, 0);
			this.m_lblFieldSeparator.Name = "m_lblFieldSeparator";
			this.m_lblFieldSeparator.Size = new System.Drawing.Size(76, 13);
			this.m_lblFieldSeparator.TabIndex = 0;
			this.m_lblFieldSeparator.Text = "Field separator";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.m_lblFieldSeparator, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.m_cboFieldSeparator, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.m_lblRecordSeparator, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.m_cboRecordSeparator, 0, 3);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(104, 97);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// m_cboFieldSeparator
			// 
			this.m_cboFieldSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cboFieldSeparator.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.m_cboFieldSeparator.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.m_cboFieldSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboFieldSeparator.FormattingEnabled = true;
			this.m_cboFieldSeparator.Location = new System.Drawing.Point(3, 16);
			this.m_cboFieldSeparator.Name = "m_cboFieldSeparator";
			this.m_cboFieldSeparator.Size = new System.Drawing.Size(98, 21);
			this.m_cboFieldSeparator.TabIndex = 1;
			// 
			// m_lblRecordSeparator
			// 
			this.m_lblRecordSeparator.AutoSize = true;
			this.m_lblRecordSeparator.Location = new System.Drawing.Point(3, 53);
			this.m_lblRecordSeparator.Margin = new System.Windows.Forms.Padding(3, 13, 3, 0);
			this.m_lblRecordSeparator.Name = "m_lblRecordSeparator";
			this.m_lblRecordSeparator.Size = new System.Drawing.Size(89, 13);
			this.m_lblRecordSeparator.TabIndex = 0;
			this.m_lblRecordSeparator.Text = "Record separator";
			// 
			// m_cboRecordSeparator
			// 
			this.m_cboRecordSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cboRecordSeparator.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.m_cboRecordSeparator.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.m_cboRecordSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboRecordSeparator.FormattingEnabled = true;
			this.m_cboRecordSeparator.Location = new System.Drawing.Point(3, 69);
			this.m_cboRecordSeparator.Name = "m_cboRecordSeparator";
			this.m_cboRecordSeparator.Size = new System.Drawing.Size(98, 21);
			this.m_cboRecordSeparator.TabIndex = 1;
			// 
			// SaveFileDialog
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.FileDlgCaption = "Save histogram data";
			this.FileDlgCheckFileExists = false;
			this.FileDlgDefaultExt = "csv";
			this.FileDlgFileName = "Histogram";
			this.FileDlgFilter = "csv files|*.csv|All files|*.*";
			this.FileDlgOkCaption = "&Save";
			this.FileDlgType = global::Win32Types.FileDialogType.SaveFileDlg;
			this.Name = "SaveFileDialog";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.Size = new System.Drawing.Size(124, 117);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Windows Forms Designer generated code

		#region Methods

		/// <summary>
		/// InitializeComponent must run first because it creates the combo boxes filled below.
		/// </summary>
		public SaveFileDialog()
		{
			InitializeComponent();

			InitSeparators();

			// Fill all available field separator choices to combo box
			this.m_cboFieldSeparator.Items.Clear();
			// Selecting index 0 means the separator properties never see a null selection;
			// DropDownList style prevents typed text that is not a key.
			foreach (string fieldSeparator in _fieldSeparators.Keys)
				this.m_cboFieldSeparator.Items.Add(fieldSeparator);
			// Default
			this.m_cboFieldSeparator.SelectedIndex = 0;

			// Fill all available record separator choices to combo box
			this.m_cboRecordSeparator.Items.Clear();
			foreach (string recordSeparator in _recordSeparators.Keys)
				this.m_cboRecordSeparator.Items.Add(recordSeparator);
			// Default
			this.m_cboRecordSeparator.SelectedIndex = 0;

			// The dialog opens on the user's desktop folder.
			FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		}

		/// <summary>
		/// Returns the field separator character or string.
		/// </summary>
		public string FieldSeparator
		{
			// The selected item is always one of the dictionary keys, so the lookup finds the
			// matching separator.
			get { return _fieldSeparators[(string)m_cboFieldSeparator.SelectedItem]; }
		}

		/// <summary>
		/// Returns the record separator character or string.
		/// </summary>
		public string RecordSeparator
		{
			get { return _recordSeparators[(string)m_cboRecordSeparator.SelectedItem]; }
		}

		/// <summary>
		/// The Count checks make the shared tables fill only on the first construction; later
		/// instances reuse them without duplicate-key errors.
		/// </summary>
		private void InitSeparators()
		{
			if (_fieldSeparators.Count == 0)
			{
				// Default choice for style Comma Separated Values (csv)
				_fieldSeparators.Add("Comma (,)", ",");
				_fieldSeparators.Add("Semi-colon (;)", ";");
				_fieldSeparators.Add("Colon (:)", ":");
				_fieldSeparators.Add("Tabulator", "\t");
				_fieldSeparators.Add("Space", " ");
			}
			if (_recordSeparators.Count == 0)
			{
				// Each key spells out the control characters in order, e.g. "CR LF" maps to
				// "\r\n".
				_recordSeparators.Add("CR LF", "\r\n");
				_recordSeparators.Add("LF CR", "\n\r");
				_recordSeparators.Add("CR", "\r");
				_recordSeparators.Add("LF", "\n");
			}
		}
		#endregion Methods
	}
}
