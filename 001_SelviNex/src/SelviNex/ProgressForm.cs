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
            this.SuspendLayout();
            // 
            // m_lblMessage
            // 
            this.m_lblMessage.Location = new Point(12, 9);
            this.m_lblMessage.Name = "m_lblMessage";
            this.m_lblMessage.Size = new Size(336, 36);
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new Point(12, 50);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new Size(336, 20);
            // 
            // m_btnAbort
            // 
            this.m_btnAbort.DialogResult = DialogResult.Abort;
            this.m_btnAbort.Location = new Point(142, 80);
            this.m_btnAbort.Name = "m_btnAbort";
            this.m_btnAbort.Size = new Size(75, 23);
            this.m_btnAbort.Text = "&Abort";
            this.m_btnAbort.UseVisualStyleBackColor = true;
            // 
            // ProgressForm
            // 
            this.CancelButton = this.m_btnAbort;
            this.ClientSize = new Size(360, 112);
            this.ControlBox = false;
            this.Controls.Add(this.m_lblMessage);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_btnAbort);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
