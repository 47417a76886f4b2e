/*
 * A borderless window with no taskbar entry, filled by a picture box that zooms the image to fit.
 * Image and DrawMode pass straight through to that box. StartPosition is Manual, so the caller
 * sets the location. Esc and a double-click on the image both close the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorbeVia;

namespace SelviNex
{
    /// <summary>
    /// A borderless window showing the live image over a whole screen. Esc or a double-click
    /// closes it.
    /// </summary>
    internal class ImageFullScreenForm : Form
    {
        private PictureBoxEx m_pbImage;

        public ImageFullScreenForm()
        {
            InitializeComponent();
        }

        public Image Image
        {
            get { return m_pbImage.Image; }
            set { m_pbImage.Image = value; }
        }

        public LorbeVia.DrawMode DrawMode
        {
            get { return m_pbImage.DrawMode; }
            set { m_pbImage.DrawMode = value; }
        }

        /// <summary>
        /// Catches Esc here, before the picture box handles the key; returning true marks the key
        /// as handled.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void OnImageDoubleClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.m_pbImage = new PictureBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pbImage
            // 
            this.m_pbImage.Dock = DockStyle.Fill;
            this.m_pbImage.Name = "m_pbImage";
            this.m_pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.m_pbImage.DoubleClick += new EventHandler(this.OnImageDoubleClick);
            // 
            // ImageFullScreenForm
            // 
            this.Controls.Add(this.m_pbImage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ImageFullScreenForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)(this.m_pbImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
