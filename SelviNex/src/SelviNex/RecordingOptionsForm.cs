/*
 * A fixed dialog with three rows: the video file path with a save-file browser, the temporary
 * folder with a folder browser, and the temporary file size limit in megabytes. Each property
 * reads or writes its control directly, so callers set the properties before ShowDialog and read
 * them after OK. The size is converted between bytes and megabytes on every access.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelviNex
{
    /// <summary>
    /// Dialog for the video recording options: the AVI file, the folder of the temporary file
    /// and the largest size that file may reach.
    /// </summary>
    internal class RecordingOptionsForm : Form
    {
        private const ulong BytesPerMegabyte = 1024 * 1024;

        private TableLayoutPanel m_tableLayoutPanel;
        private TextBox m_tbFilePath;
        private Button m_btnBrowseFile;
        private TextBox m_tbTemporaryDirectory;
        private Button m_btnBrowseDirectory;
        private NumericUpDown m_nudMaxTemporaryFileSize;
        private Button m_btnOk;
        private Button m_btnCancel;

        public RecordingOptionsForm()
        {
            InitializeComponent();
        }

        public string FilePath
        {
            get { return m_tbFilePath.Text; }
            set { m_tbFilePath.Text = value; }
        }

        public string TemporaryDirectory
        {
            get { return m_tbTemporaryDirectory.Text; }
            set { m_tbTemporaryDirectory.Text = value; }
        }

        /// <summary>
        /// In bytes; edited in whole megabytes.
        /// </summary>
        public ulong MaxTemporaryFileSize
        {
            // Whole megabytes times 1,048,576, so 500 gives 524,288,000 bytes.
            get { return (ulong)m_nudMaxTemporaryFileSize.Value * BytesPerMegabyte; }
            // Bytes are divided down with truncation, then clamped to the control's range of 1 to
            // 1,048,576, so the control never gets an out-of-range Value. For example, 1,500,000
            // bytes gives 1 and 0 also gives 1.
            set { m_nudMaxTemporaryFileSize.Value = Math.Min(m_nudMaxTemporaryFileSize.Maximum, Math.Max(m_nudMaxTemporaryFileSize.Minimum, value / BytesPerMegabyte)); }
        }

        private void OnBrowseFile(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = "Record video to";
                dlg.Filter = "AVI files (*.avi)|*.avi|All files (*.*)|*.*";
                dlg.DefaultExt = "avi";
                dlg.FileName = FilePath;
                // The path changes only on OK; Cancel leaves the text box as it was.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    FilePath = dlg.FileName;
            }
        }

        /// <summary>
        /// OK stays disabled while the video file is blank, which has no full path.
        /// </summary>
        private void OnFilePathChanged(object sender, EventArgs e)
        {
            m_btnOk.Enabled = !string.IsNullOrWhiteSpace(FilePath);
        }

        private void OnBrowseDirectory(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = "Folder for the temporary recording file";
                dlg.SelectedPath = TemporaryDirectory;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    TemporaryDirectory = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Row layout: an auto-sized label in column 0, the stretched field in column 1, and, if
        /// given, a 30x23 browse button in column 2.
        /// </summary>
        private void AddRow(int row, string text, Control field, Button browse)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            field.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            m_tableLayoutPanel.Controls.Add(label, 0, row);
            m_tableLayoutPanel.Controls.Add(field, 1, row);
            if (browse != null)
            {
                browse.Text = "...";
                browse.Size = new Size(30, 23);
                m_tableLayoutPanel.Controls.Add(browse, 2, row);
            }
        }

        /// <summary>
        /// Maximum is raised before Value is set, because NumericUpDown rejects a Value above its
        /// current Maximum and 500 exceeds the default maximum. The OK/Cancel panel spans all three
        /// columns of row 3.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tableLayoutPanel = new TableLayoutPanel();
            this.m_tbFilePath = new TextBox();
            this.m_btnBrowseFile = new Button();
            this.m_tbTemporaryDirectory = new TextBox();
            this.m_btnBrowseDirectory = new Button();
            this.m_nudMaxTemporaryFileSize = new NumericUpDown();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.m_tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 3;
            this.m_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_tableLayoutPanel.Dock = DockStyle.Fill;
            this.m_tableLayoutPanel.Padding = new Padding(6);
            this.m_tableLayoutPanel.RowCount = 4;
            AddRow(0, "&Video file", this.m_tbFilePath, this.m_btnBrowseFile);
            AddRow(1, "&Temporary folder", this.m_tbTemporaryDirectory, this.m_btnBrowseDirectory);
            AddRow(2, "&Max. temporary file size (MB)", this.m_nudMaxTemporaryFileSize, null);
            this.m_btnBrowseFile.Click += new EventHandler(this.OnBrowseFile);
            this.m_tbFilePath.TextChanged += new EventHandler(this.OnFilePathChanged);
            this.m_btnBrowseDirectory.Click += new EventHandler(this.OnBrowseDirectory);
            this.m_nudMaxTemporaryFileSize.Minimum = 1;
            this.m_nudMaxTemporaryFileSize.Maximum = 1024 * 1024;
            this.m_nudMaxTemporaryFileSize.Value = 500;
            // 
            // m_btnOk, m_btnCancel
            // 
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Fill;
            buttons.AutoSize = true;
            this.m_btnOk.DialogResult = DialogResult.OK;
            this.m_btnOk.Text = "OK";
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Text = "Cancel";
            buttons.Controls.Add(this.m_btnCancel);
            buttons.Controls.Add(this.m_btnOk);
            this.m_tableLayoutPanel.Controls.Add(buttons, 0, 3);
            this.m_tableLayoutPanel.SetColumnSpan(buttons, 3);
            // 
            // RecordingOptionsForm
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(520, 140);
            this.Controls.Add(this.m_tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecordingOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Recording options";
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
