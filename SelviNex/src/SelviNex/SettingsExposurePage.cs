/*
 * Shows a borderless exposure settings page with shutter, gain, target grey level and brightness
 * controls, each beside its label in a two-column table. The constructor builds the controls and
 * then binds each one to the camera's UniCamera. Refreshes arrive through UpdateValuesFromCamera,
 * which runs the base update and then has each control reread its value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;

namespace SelviNex
{
    /// <summary>
    /// The page inherits m_camera and the overridable UpdateValuesFromCamera from CameraPageBase.
    /// </summary>
    class SettingsExposurePage : CameraPageBase
    {
        private System.ComponentModel.IContainer components = null;
        #region Windows Form Designer generated code

        private MiviRio.UniApiExtendedShutterControl m_ctrlShutter;
        /// <summary>
        /// Unlike the gain, grey level and brightness controls, the shutter control sets no Feature
        /// in InitializeComponent.
        /// </summary>
        private MiviRio.UniApiFeatureControl m_ctrlGain;
        private MiviRio.UniApiFeatureControl m_ctrlTargetGreyLevel;
        private MiviRio.UniApiFeatureControl m_ctrlBrightness;
        /// <summary>
        /// Each label is set as its control's Label and sits in column 0 of the same row, with the
        /// control in column 1.
        /// </summary>
        private System.Windows.Forms.Label m_lblGain;
        private System.Windows.Forms.Label m_lblTargetGreyLevel;
        private System.Windows.Forms.Label m_lblShutter;
        private System.Windows.Forms.Label m_lblBrightness;


        #endregion

        internal SettingsExposurePage(Camera camera)
            : base(camera)
        {

            InitializeComponent();

            // Each feature control must be attached to the camera after InitializeComponent has
            // created it, or the control would still be null here.
            m_ctrlTargetGreyLevel.AttachCamera(m_camera.UniCamera);
            m_ctrlShutter.AttachCamera(m_camera.UniCamera);
            m_ctrlGain.AttachCamera(m_camera.UniCamera);
            m_ctrlBrightness.AttachCamera(m_camera.UniCamera);
        }

        /// <summary>
        /// Timer ticks refresh the controls only for a read-only camera; any other reason always
        /// refreshes all four. The base update runs first, before the controls read their values.
        /// </summary>
        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            //Update all values, if not triggered by the update timer or if read only
            if ((reason != UpdateValuesReason.Timer) || (m_camera.ReadOnly))
            {
                m_ctrlTargetGreyLevel.UpdateValues();
                m_ctrlShutter.UpdateValues();
                m_ctrlGain.UpdateValues();
                m_ctrlBrightness.UpdateValues();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed resources are released when called from Dispose(); the designer
            // container may be null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base cleanup runs whether or not the container existed.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The label column is a fixed 103 pixels, so with 3-pixel margins the controls start at x
        /// = 106. A fifth row at 100% takes any spare height. Until they are refreshed, the
        /// controls hold designer defaults: state off, value 0 and a range of 0 to 100000.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblGain = new System.Windows.Forms.Label();
            this.m_lblTargetGreyLevel = new System.Windows.Forms.Label();
            this.m_ctrlShutter = new MiviRio.UniApiExtendedShutterControl();
            this.m_lblShutter = new System.Windows.Forms.Label();
            this.m_ctrlGain = new MiviRio.UniApiFeatureControl();
            this.m_ctrlTargetGreyLevel = new MiviRio.UniApiFeatureControl();
            this.m_lblBrightness = new System.Windows.Forms.Label();
            this.m_ctrlBrightness = new MiviRio.UniApiFeatureControl();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(this.m_lblGain, 0, 1);
            tableLayoutPanel1.Controls.Add(this.m_lblTargetGreyLevel, 0, 2);
            tableLayoutPanel1.Controls.Add(this.m_ctrlShutter, 1, 0);
            tableLayoutPanel1.Controls.Add(this.m_ctrlGain, 1, 1);
            tableLayoutPanel1.Controls.Add(this.m_ctrlTargetGreyLevel, 1, 2);
            tableLayoutPanel1.Controls.Add(this.m_lblShutter, 0, 0);
            tableLayoutPanel1.Controls.Add(this.m_lblBrightness, 0, 3);
            tableLayoutPanel1.Controls.Add(this.m_ctrlBrightness, 1, 3);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(503, 209);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // m_lblGain
            // 
            this.m_lblGain.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblGain.Location = new System.Drawing.Point(3, 71);
            this.m_lblGain.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblGain.Name = "m_lblGain";
            this.m_lblGain.Size = new System.Drawing.Size(29, 13);
            this.m_lblGain.TabIndex = 0;
            this.m_lblGain.Text = "&Gain";
            // 
            // m_lblTargetGreyLevel
            // 
            this.m_lblTargetGreyLevel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblTargetGreyLevel.Location = new System.Drawing.Point(3, 123);
            this.m_lblTargetGreyLevel.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblTargetGreyLevel.Name = "m_lblTargetGreyLevel";
            this.m_lblTargetGreyLevel.Size = new System.Drawing.Size(92, 13);
            this.m_lblTargetGreyLevel.TabIndex = 0;
            this.m_lblTargetGreyLevel.Text = "&Target grey level";
            // 
            // m_ctrlShutter
            // 
            this.m_ctrlShutter.AutoEnabled = true;
            this.m_ctrlShutter.AutoUpdateMode = true;
            this.m_ctrlShutter.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlShutter.HideUnsupportedElements = false;
            this.m_ctrlShutter.Label = this.m_lblShutter;
            this.m_ctrlShutter.Location = new System.Drawing.Point(106, 3);
            this.m_ctrlShutter.Maximum = 100000;
            this.m_ctrlShutter.Minimum = 0;
            this.m_ctrlShutter.MinimumSize = new System.Drawing.Size(350, 34);
            this.m_ctrlShutter.Name = "m_ctrlShutter";
            this.m_ctrlShutter.OnePushEnabled = true;
            this.m_ctrlShutter.OnOffEnabled = true;
            this.m_ctrlShutter.Size = new System.Drawing.Size(394, 46);
            this.m_ctrlShutter.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlShutter.TabIndex = 1;
            this.m_ctrlShutter.Value = 0;
            // 
            // m_lblShutter
            // 
            this.m_lblShutter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblShutter.Location = new System.Drawing.Point(3, 19);
            this.m_lblShutter.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblShutter.Name = "m_lblShutter";
            this.m_lblShutter.Size = new System.Drawing.Size(41, 13);
            this.m_lblShutter.TabIndex = 0;
            this.m_lblShutter.Text = "&Shutter";
            // 
            // m_ctrlGain
            // 
            this.m_ctrlGain.AutoEnabled = true;
            this.m_ctrlGain.AutoUpdateMode = true;
            this.m_ctrlGain.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlGain.Feature = AlliedVisionTech.UniFoundationNet.enUniFeature.tiGain;
            this.m_ctrlGain.HideUnsupportedElements = false;
            this.m_ctrlGain.Label = this.m_lblGain;
            this.m_ctrlGain.Location = new System.Drawing.Point(106, 55);
            this.m_ctrlGain.Maximum = 100000;
            this.m_ctrlGain.Minimum = 0;
            this.m_ctrlGain.MinimumSize = new System.Drawing.Size(350, 37);
            this.m_ctrlGain.Name = "m_ctrlGain";
            this.m_ctrlGain.OnePushEnabled = true;
            this.m_ctrlGain.OnOffEnabled = true;
            this.m_ctrlGain.Size = new System.Drawing.Size(394, 46);
            this.m_ctrlGain.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlGain.TabIndex = 2;
            this.m_ctrlGain.Value = 0;
            // 
            // m_ctrlTargetGreyLevel
            // 
            this.m_ctrlTargetGreyLevel.AutoEnabled = true;
            this.m_ctrlTargetGreyLevel.AutoUpdateMode = true;
            this.m_ctrlTargetGreyLevel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlTargetGreyLevel.Feature = AlliedVisionTech.UniFoundationNet.enUniFeature.tiTargetGreyLevel;
            this.m_ctrlTargetGreyLevel.HideUnsupportedElements = false;
            this.m_ctrlTargetGreyLevel.Label = this.m_lblTargetGreyLevel;
            this.m_ctrlTargetGreyLevel.Location = new System.Drawing.Point(106, 107);
            this.m_ctrlTargetGreyLevel.Maximum = 100000;
            this.m_ctrlTargetGreyLevel.Minimum = 0;
            this.m_ctrlTargetGreyLevel.MinimumSize = new System.Drawing.Size(350, 37);
            this.m_ctrlTargetGreyLevel.Name = "m_ctrlTargetGreyLevel";
            this.m_ctrlTargetGreyLevel.OnePushEnabled = true;
            this.m_ctrlTargetGreyLevel.OnOffEnabled = true;
            this.m_ctrlTargetGreyLevel.Size = new System.Drawing.Size(394, 46);
            this.m_ctrlTargetGreyLevel.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlTargetGreyLevel.TabIndex = 2;
            this.m_ctrlTargetGreyLevel.Value = 0;
            // 
            // m_lblBrightness
            // 
            this.m_lblBrightness.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblBrightness.Location = new System.Drawing.Point(3, 176);
            this.m_lblBrightness.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblBrightness.Name = "m_lblBrightness";
            this.m_lblBrightness.Size = new System.Drawing.Size(92, 13);
            this.m_lblBrightness.TabIndex = 0;
            this.m_lblBrightness.Text = "&Brightness";
            // 
            // m_ctrlBrightness
            // 
            this.m_ctrlBrightness.AutoEnabled = true;
            this.m_ctrlBrightness.AutoUpdateMode = true;
            this.m_ctrlBrightness.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlBrightness.Feature = AlliedVisionTech.UniFoundationNet.enUniFeature.tiBrightness;
            this.m_ctrlBrightness.HideUnsupportedElements = false;
            this.m_ctrlBrightness.Label = this.m_lblBrightness;
            this.m_ctrlBrightness.Location = new System.Drawing.Point(106, 159);
            this.m_ctrlBrightness.Maximum = 100000;
            this.m_ctrlBrightness.Minimum = 0;
            this.m_ctrlBrightness.MinimumSize = new System.Drawing.Size(350, 34);
            this.m_ctrlBrightness.Name = "m_ctrlBrightness";
            this.m_ctrlBrightness.OnePushEnabled = true;
            this.m_ctrlBrightness.OnOffEnabled = true;
            this.m_ctrlBrightness.Size = new System.Drawing.Size(394, 47);
            this.m_ctrlBrightness.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlBrightness.TabIndex = 3;
            this.m_ctrlBrightness.Value = 0;
            // 
            // SettingsExposurePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 209);
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(503, 209);
            this.Name = "SettingsExposurePage";
            this.Text = "Exposure";
            tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion



    }
}
