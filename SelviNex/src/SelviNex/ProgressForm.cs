/*
 * A fixed, auto-sized dialog with no control box. It holds a label, a progress bar and an Abort
 * button, stacked in a one-column table 340 pixels wide. Callers update the exposed label and bar
 * directly. Esc works as Abort because Abort is the CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelviNex
{
    /// <summary>
    /// A modal progress dialog with a message, a progress bar and an Abort button. Abort ends the
    /// dialog with DialogResult.Abort; closing it from code gives any other result.
    /// </summary>
    internal class ProgressForm : Form
    {
        private Label m_lblMessage;
        private ProgressBar m_progressBar;
        private Button m_btnAbort;

        public ProgressForm()
        {
            InitializeComponent();
        }

        public Label Message
        {
            get { return m_lblMessage; }
        }

        public ProgressBar ProgressBar
        {
            get { return m_progressBar; }
        }

        private void InitializeComponent()
        {
            this.m_lblMessage = new Label();
            this.m_progressBar = new ProgressBar();
            this.m_btnAbort = new Button();
            TableLayoutPanel table = new TableLayoutPanel();
            table.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblMessage
            // 
            this.m_lblMessage.AutoSize = true;
            this.m_lblMessage.Name = "m_lblMessage";
            // 
            // m_progressBar
            // 
            this.m_progressBar.Dock = DockStyle.Fill;
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new Size(336, 20);
            // 
            // m_btnAbort
            // 
            this.m_btnAbort.Anchor = AnchorStyles.None;
            this.m_btnAbort.DialogResult = DialogResult.Abort;
            this.m_btnAbort.Name = "m_btnAbort";
            this.m_btnAbort.Size = new Size(75, 23);
            this.m_btnAbort.Text = "&Abort";
            this.m_btnAbort.UseVisualStyleBackColor = true;
            // 
            // table
            // 
            table.AutoSize = true;
            table.ColumnCount = 1;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340F));
            table.Controls.Add(this.m_lblMessage, 0, 0);
            table.Controls.Add(this.m_progressBar, 0, 1);
            table.Controls.Add(this.m_btnAbort, 0, 2);
            table.Dock = DockStyle.Fill;
            table.Padding = new Padding(8);
            table.RowCount = 3;
            // 
            // ProgressForm
            // 
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.m_btnAbort;
            this.ControlBox = false;
            this.Controls.Add(table);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            table.ResumeLayout(false);
            table.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
