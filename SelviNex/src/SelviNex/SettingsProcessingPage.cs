/*
 * Builds a borderless settings page with one labelled sharpness control, attaches that control to
 * the page's camera once the layout exists, and refreshes it when the base page asks for updates,
 * except on timer ticks while the camera reports it is not read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniControlNet;

namespace SelviNex
{
    /// <summary>
    /// Settings page with a single sharpness control bound to the page's camera.
    /// </summary>
    class SettingsProcessingPage : CameraPageBase
    {
        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The null check is needed because InitializeComponent never assigns components, so it
            // stays null.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion // IDisposable Members

        //
        // Private
        //

        #region Private

        System.ComponentModel.IContainer components;
        System.Windows.Forms.Label m_lblSharpness;
        private MiviRio.UniApiFeatureControl m_ctrlSharpness;

        /// <summary>
        /// Only row 0 holds controls: the label sits in a fixed 103-pixel column and the sharpness
        /// control fills the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblSharpness = new System.Windows.Forms.Label();
            this.m_ctrlSharpness = new MiviRio.UniApiFeatureControl();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(this.m_lblSharpness, 0, 0);
            tableLayoutPanel1.Controls.Add(this.m_ctrlSharpness, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(503, 63);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // m_lblSharpness
            // 
            this.m_lblSharpness.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblSharpness.AutoSize = true;
            this.m_lblSharpness.Location = new System.Drawing.Point(3, 20);
            this.m_lblSharpness.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblSharpness.Name = "m_lblSharpness";
            this.m_lblSharpness.Size = new System.Drawing.Size(57, 13);
            this.m_lblSharpness.TabIndex = 0;
            this.m_lblSharpness.Text = "&Sharpness";
            // 
            // m_ctrlSharpness
            // 
            this.m_ctrlSharpness.AutoEnabled = true;
            this.m_ctrlSharpness.AutoUpdateMode = true;
            this.m_ctrlSharpness.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlSharpness.Feature = AlliedVisionTech.UniFoundationNet.enUniFeature.eUF_SHARPNESS;
            this.m_ctrlSharpness.HideUnsupportedElements = false;
            this.m_ctrlSharpness.Label = this.m_lblSharpness;
            this.m_ctrlSharpness.Location = new System.Drawing.Point(106, 3);
            this.m_ctrlSharpness.Maximum = 100000;
            this.m_ctrlSharpness.Minimum = 0;
            this.m_ctrlSharpness.MinimumSize = new System.Drawing.Size(350, 34);
            this.m_ctrlSharpness.Name = "m_ctrlSharpness";
            this.m_ctrlSharpness.OnePushEnabled = true;
            this.m_ctrlSharpness.OnOffEnabled = true;
            this.m_ctrlSharpness.Size = new System.Drawing.Size(394, 47);
            this.m_ctrlSharpness.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlSharpness.TabIndex = 3;
            this.m_ctrlSharpness.Value = 0;
            // 
            // SettingsProcessingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 63);
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(503, 63);
            this.Name = "SettingsProcessingPage";
            this.Text = "Image Processing";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion // Private

        //
        // Constructor
        //

        #region ctor

        internal SettingsProcessingPage(Camera camera)
            : base(camera)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the control.
            m_ctrlSharpness.AttachCamera(m_camera.UniCamera);
        }

        #endregion // ctor

        //
        // Overrides
        //

        #region Overrides

        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            // Non-timer updates always refresh the control. Timer ticks refresh it only while the
            // camera is read-only.
            if (reason != UpdateValuesReason.Timer || m_camera.ReadOnly)
            {
                m_ctrlSharpness.UpdateValues();
            }
        }

        #endregion // Overrides
    }
}
