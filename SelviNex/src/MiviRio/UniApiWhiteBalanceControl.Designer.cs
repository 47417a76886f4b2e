using System.Windows.Forms;

namespace MiviRio
{
    partial class UniApiWhiteBalanceControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // m_updateTimer
            // 
            this.m_updateTimer.Enabled = true;
            this.m_updateTimer.Tick += new System.EventHandler(this.OnUpdateTimerTick);
            // 
            // UniApiWhiteBalanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "UniApiWhiteBalanceControl";
            this.ResumeLayout(false);

        }

        #endregion

    	private System.Windows.Forms.Timer m_updateTimer;
    }
}
