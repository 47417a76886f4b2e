/*
 * Builds a borderless color-settings page for a camera. The page holds a white balance control
 * picked by sensor type, hue/saturation and color-correction-matrix controls, debayering choices
 * and two preview images. The constructor lays out the designer controls, replaces the placeholder
 * label with the white balance control, loads the debayer settings from the camera's
 * AdditionalSettings and attaches the controls to the camera's UniCamera. Control events, image
 * format changes and grabbing state changes all go through UpdateControls, which sets which
 * debayer controls are enabled, relabels the CyMg white balance control and redraws the previews.
 * UpdatePreviewImages applies hue/saturation and then the matrix to a copy of a built-in sample
 * image, or shows a grayscale copy when both corrections are off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using AlliedVisionTech.UniFoundationNet;
using MiviRio;
using LorbeVia;

namespace SelviNex
{
    internal class SettingsColorPage : CameraPageBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblWhiteBalance;
        private System.Windows.Forms.Label m_lblWhiteBalanceHint;
        private System.Windows.Forms.TableLayoutPanel m_tlpContentPanel;
        private System.Windows.Forms.Label m_lblDebayering;
        private System.Windows.Forms.Label m_lblDebayerMethod;
        private System.Windows.Forms.ComboBox m_cboDebayerMethod;
        private System.Windows.Forms.Label m_lblDebayerPattern;
        private System.Windows.Forms.ComboBox m_cboDebayerPattern;
        private MiviRio.UniApiHSControl m_hueSaturationControl;
        private System.Windows.Forms.Label m_lblHueSaturation;
        private System.Windows.Forms.Label m_lblColorCorrectionMatrix;
        private System.Windows.Forms.PictureBox m_pbOriginalImage;
        private System.Windows.Forms.PictureBox m_pbTransformedImage;
        private System.Windows.Forms.Panel m_paImages;
        private MiviRio.UniApiCCMControl m_ccmControl;
        /// <summary>
        /// Holds either a UniApiWhiteBalanceControlCyMg or a UniApiWhiteBalanceControl, chosen in
        /// InitWhitebalance by IsCyMgCamera. Later code casts it back with "as" using the same
        /// test, so both places have to keep using that test.
        /// </summary>
        UserControl m_ctrlWhiteBalance;
        /// <summary>
        /// Unmodified sample image from the page's resources. Each preview pass clones it, so the
        /// corrections never build on earlier results.
        /// </summary>
        Bitmap m_originalImageBitmap;
        /// <summary>
        /// Grayscale copy of the sample, shown in both picture boxes while hue/saturation and the
        /// matrix are both off.
        /// </summary>
        Bitmap m_disabledImageBitmap;
        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the camera event. Otherwise the camera keeps a reference to
                // this page and can call UpdateControls on controls that are already disposed.
                m_camera.ImageFormatChangedEvent -= new Camera.ImageFormatChangedHandler(OnImageFormatChangedHandler);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsColorPage));
            this.m_tlpContentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblWhiteBalance = new System.Windows.Forms.Label();
            this.m_lblDebayerMethod = new System.Windows.Forms.Label();
            this.m_cboDebayerMethod = new System.Windows.Forms.ComboBox();
            this.m_cboDebayerPattern = new System.Windows.Forms.ComboBox();
            this.m_lblWhiteBalanceHint = new System.Windows.Forms.Label();
            this.m_hueSaturationControl = new MiviRio.UniApiHSControl();
            this.m_lblHueSaturation = new System.Windows.Forms.Label();
            this.m_lblColorCorrectionMatrix = new System.Windows.Forms.Label();
            this.m_lblDebayerPattern = new System.Windows.Forms.Label();
            this.m_lblDebayering = new System.Windows.Forms.Label();
            this.m_ccmControl = new MiviRio.UniApiCCMControl();
            this.m_paImages = new System.Windows.Forms.Panel();
            this.m_pbOriginalImage = new System.Windows.Forms.PictureBox();
            this.m_pbTransformedImage = new System.Windows.Forms.PictureBox();
            this.m_tlpContentPanel.SuspendLayout();
            this.m_paImages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbOriginalImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTransformedImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tlpContentPanel
            // 
            this.m_tlpContentPanel.ColumnCount = 7;
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 212F));
            this.m_tlpContentPanel.Controls.Add(this.m_lblWhiteBalance, 0, 0);
            this.m_tlpContentPanel.Controls.Add(this.m_lblDebayerMethod, 1, 3);
            this.m_tlpContentPanel.Controls.Add(this.m_cboDebayerMethod, 2, 3);
            this.m_tlpContentPanel.Controls.Add(this.m_cboDebayerPattern, 4, 3);
            this.m_tlpContentPanel.Controls.Add(this.m_lblWhiteBalanceHint, 1, 0);
            this.m_tlpContentPanel.Controls.Add(this.m_hueSaturationControl, 1, 1);
            this.m_tlpContentPanel.Controls.Add(this.m_lblHueSaturation, 0, 1);
            this.m_tlpContentPanel.Controls.Add(this.m_lblColorCorrectionMatrix, 0, 2);
            this.m_tlpContentPanel.Controls.Add(this.m_lblDebayerPattern, 5, 3);
            this.m_tlpContentPanel.Controls.Add(this.m_lblDebayering, 0, 3);
            this.m_tlpContentPanel.Controls.Add(this.m_ccmControl, 1, 2);
            this.m_tlpContentPanel.Controls.Add(this.m_paImages, 6, 1);
            this.m_tlpContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpContentPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tlpContentPanel.Name = "m_tlpContentPanel";
            this.m_tlpContentPanel.RowCount = 4;
            this.m_tlpContentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpContentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpContentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpContentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpContentPanel.Size = new System.Drawing.Size(757, 447);
            this.m_tlpContentPanel.TabIndex = 0;
            // 
            // m_lblWhiteBalance
            // 
            this.m_lblWhiteBalance.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblWhiteBalance.Location = new System.Drawing.Point(3, 43);
            this.m_lblWhiteBalance.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblWhiteBalance.Name = "m_lblWhiteBalance";
            this.m_lblWhiteBalance.Size = new System.Drawing.Size(92, 13);
            this.m_lblWhiteBalance.TabIndex = 0;
            this.m_lblWhiteBalance.Text = "&White balance";
            // 
            // m_lblDebayerMethod
            // 
            this.m_lblDebayerMethod.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblDebayerMethod.AutoSize = true;
            this.m_lblDebayerMethod.Location = new System.Drawing.Point(106, 427);
            this.m_lblDebayerMethod.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblDebayerMethod.Name = "m_lblDebayerMethod";
            this.m_lblDebayerMethod.Size = new System.Drawing.Size(50, 13);
            this.m_lblDebayerMethod.TabIndex = 0;
            this.m_lblDebayerMethod.Text = "&Algorithm";
            // 
            // m_cboDebayerMethod
            // 
            this.m_cboDebayerMethod.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_cboDebayerMethod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cboDebayerMethod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cboDebayerMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboDebayerMethod.FormattingEnabled = true;
            this.m_cboDebayerMethod.Items.AddRange(new object[] {
            "none",
            "2x2",
            "2x2 mono",
            "3x3",
            "2x2 YUV422",
            "2x2 LCAA",
            "2x2 LCAA+V"});
            this.m_cboDebayerMethod.Location = new System.Drawing.Point(162, 423);
            this.m_cboDebayerMethod.Name = "m_cboDebayerMethod";
            this.m_cboDebayerMethod.Size = new System.Drawing.Size(99, 21);
            this.m_cboDebayerMethod.TabIndex = 2;
            this.m_cboDebayerMethod.SelectedIndexChanged += new System.EventHandler(this.OnDebayerMethodSelectedIndexChanged);
            // 
            // m_cboDebayerPattern
            // 
            this.m_cboDebayerPattern.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_cboDebayerPattern.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cboDebayerPattern.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cboDebayerPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboDebayerPattern.FormattingEnabled = true;
            this.m_cboDebayerPattern.Items.AddRange(new object[] {
            "auto",
            "RGGB",
            "GBRG",
            "GRBG",
            "BGGR"});
            this.m_cboDebayerPattern.Location = new System.Drawing.Point(303, 423);
            this.m_cboDebayerPattern.Name = "m_cboDebayerPattern";
            this.m_cboDebayerPattern.Size = new System.Drawing.Size(99, 21);
            this.m_cboDebayerPattern.TabIndex = 2;
            this.m_cboDebayerPattern.SelectedIndexChanged += new System.EventHandler(this.OnDebayerPatternSelectedIndexChanged);
            // 
            // m_lblWhiteBalanceHint
            // 
            this.m_tlpContentPanel.SetColumnSpan(this.m_lblWhiteBalanceHint, 4);
            this.m_lblWhiteBalanceHint.Location = new System.Drawing.Point(106, 0);
            this.m_lblWhiteBalanceHint.Name = "m_lblWhiteBalanceHint";
            this.m_lblWhiteBalanceHint.Size = new System.Drawing.Size(296, 100);
            this.m_lblWhiteBalanceHint.TabIndex = 3;
            this.m_lblWhiteBalanceHint.Text = "This space is occupied by the whilte balance control.\r\nSee constructor for more " +
                "details.";
            this.m_lblWhiteBalanceHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_hueSaturationControl
            // 
            this.m_tlpContentPanel.SetColumnSpan(this.m_hueSaturationControl, 5);
            this.m_hueSaturationControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_hueSaturationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_hueSaturationControl.HueValue = 0F;
            this.m_hueSaturationControl.Location = new System.Drawing.Point(106, 103);
            this.m_hueSaturationControl.MinimumSize = new System.Drawing.Size(322, 130);
            this.m_hueSaturationControl.Name = "m_hueSaturationControl";
            this.m_hueSaturationControl.Size = new System.Drawing.Size(436, 201);
            this.m_hueSaturationControl.TabIndex = 4;
            this.m_hueSaturationControl.SaturationValueChanged += new System.EventHandler(this.OnHueSaturation_ValueChanged);
            this.m_hueSaturationControl.HueValueChanged += new System.EventHandler(this.OnHueSaturation_ValueChanged);
            this.m_hueSaturationControl.OnOffChanged += new System.EventHandler(this.OnHueSaturationCCM_OnOffChanged);
            // 
            // m_lblHueSaturation
            // 
            this.m_lblHueSaturation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblHueSaturation.Location = new System.Drawing.Point(3, 197);
            this.m_lblHueSaturation.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblHueSaturation.Name = "m_lblHueSaturation";
            this.m_lblHueSaturation.Size = new System.Drawing.Size(92, 13);
            this.m_lblHueSaturation.TabIndex = 0;
            this.m_lblHueSaturation.Text = "&Hue / Saturation";
            // 
            // m_lblColorCorrectionMatrix
            // 
            this.m_lblColorCorrectionMatrix.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblColorCorrectionMatrix.AutoSize = true;
            this.m_lblColorCorrectionMatrix.Location = new System.Drawing.Point(3, 357);
            this.m_lblColorCorrectionMatrix.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblColorCorrectionMatrix.Name = "m_lblColorCorrectionMatrix";
            this.m_lblColorCorrectionMatrix.Size = new System.Drawing.Size(81, 13);
            this.m_lblColorCorrectionMatrix.TabIndex = 0;
            this.m_lblColorCorrectionMatrix.Text = "&Color correction";
            this.m_lblColorCorrectionMatrix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblDebayerPattern
            // 
            this.m_lblDebayerPattern.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblDebayerPattern.Location = new System.Drawing.Point(408, 427);
            this.m_lblDebayerPattern.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblDebayerPattern.Name = "m_lblDebayerPattern";
            this.m_lblDebayerPattern.Size = new System.Drawing.Size(46, 13);
            this.m_lblDebayerPattern.TabIndex = 0;
            this.m_lblDebayerPattern.Text = "&Pattern";
            // 
            // m_lblDebayering
            // 
            this.m_lblDebayering.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblDebayering.Location = new System.Drawing.Point(3, 427);
            this.m_lblDebayering.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblDebayering.Name = "m_lblDebayering";
            this.m_lblDebayering.Size = new System.Drawing.Size(92, 13);
            this.m_lblDebayering.TabIndex = 0;
            this.m_lblDebayering.Text = "&Debayering";
            // 
            // m_ccmControl
            // 
            this.m_tlpContentPanel.SetColumnSpan(this.m_ccmControl, 5);
            this.m_ccmControl.Location = new System.Drawing.Point(106, 310);
            this.m_ccmControl.MinimumSize = new System.Drawing.Size(438, 107);
            this.m_ccmControl.Name = "m_ccmControl";
            this.m_ccmControl.Size = new System.Drawing.Size(438, 107);
            this.m_ccmControl.TabIndex = 5;
            this.m_ccmControl.CoefficientChanged += new LorbeVia.CCMControl.CoefficientChangedEventHandler(this.OnCCM_CoefficientChanged);
            this.m_ccmControl.OnOffChanged += new System.EventHandler(this.OnHueSaturationCCM_OnOffChanged);
            // 
            // m_paImages
            // 
            this.m_paImages.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_paImages.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_paImages.Controls.Add(this.m_pbOriginalImage);
            this.m_paImages.Controls.Add(this.m_pbTransformedImage);
            this.m_paImages.Location = new System.Drawing.Point(551, 100);
            this.m_paImages.Margin = new System.Windows.Forms.Padding(0);
            this.m_paImages.Name = "m_paImages";
            this.m_tlpContentPanel.SetRowSpan(this.m_paImages, 2);
            this.m_paImages.Size = new System.Drawing.Size(200, 320);
            this.m_paImages.TabIndex = 8;
            // 
            // m_pbOriginalImage
            // 
            this.m_pbOriginalImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pbOriginalImage.Image = ((System.Drawing.Image)(resources.GetObject("m_pbOriginalImage.Image")));
            this.m_pbOriginalImage.Location = new System.Drawing.Point(0, -5);
            this.m_pbOriginalImage.Margin = new System.Windows.Forms.Padding(0);
            this.m_pbOriginalImage.Name = "m_pbOriginalImage";
            this.m_pbOriginalImage.Size = new System.Drawing.Size(200, 150);
            this.m_pbOriginalImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_pbOriginalImage.TabIndex = 6;
            this.m_pbOriginalImage.TabStop = false;
            // 
            // m_pbTransformedImage
            // 
            this.m_pbTransformedImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pbTransformedImage.Image = ((System.Drawing.Image)(resources.GetObject("m_pbTransformedImage.Image")));
            this.m_pbTransformedImage.Location = new System.Drawing.Point(0, 176);
            this.m_pbTransformedImage.Margin = new System.Windows.Forms.Padding(0);
            this.m_pbTransformedImage.Name = "m_pbTransformedImage";
            this.m_pbTransformedImage.Size = new System.Drawing.Size(200, 150);
            this.m_pbTransformedImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_pbTransformedImage.TabIndex = 7;
            this.m_pbTransformedImage.TabStop = false;
            // 
            // SettingsColorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(757, 447);
            this.Controls.Add(this.m_tlpContentPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(757, 447);
            this.Name = "SettingsColorPage";
            this.Text = "Color";
            this.m_tlpContentPanel.ResumeLayout(false);
            this.m_tlpContentPanel.PerformLayout();
            this.m_paImages.ResumeLayout(false);
            this.m_paImages.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbOriginalImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTransformedImage)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Order matters here: the designer controls must exist before the white balance control
        /// replaces the placeholder, and the combo boxes must hold their items before the camera's
        /// indexes are applied to them.
        /// </summary>
        internal SettingsColorPage(Camera camera)
            : base(camera)
        {
            InitializeComponent();
            // Mono gives the whole height of m_paImages, which spans rows 1 and 2, to row 2, and
            // row 1 shrinks below the hue/saturation control; row 2 keeps the matrix's height.
            if (Type.GetType("Mono.Runtime") != null)
                m_tlpContentPanel.RowStyles[2] = new RowStyle(SizeType.Absolute, m_ccmControl.Height + m_ccmControl.Margin.Vertical);

            // Reads the same resource image the designer put into m_pbOriginalImage and uses it as
            // the source for both the color previews and the grayscale placeholder.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsColorPage));
            m_originalImageBitmap = (Bitmap)resources.GetObject("m_pbOriginalImage.Image");
            // Brightness 1.0 keeps the luminance weights unchanged, and offset 0.35 lifts every
            // channel by about 89 of 255.
            m_disabledImageBitmap = MakeGrayscale(m_originalImageBitmap, 1.0f, 0.35f); // With intended settings, images look a bit to pale

            InitWhitebalance();

            // Debayering
            m_cboDebayerMethod.SelectedIndex = (int)m_camera.AdditionalSettings.DebayerMethod;
            // special case of debayering with CyMg sensors
            if (m_camera.IsCyMgCamera)
            {
                // CyMg sensors get only the first four methods (none, 2x2, 2x2 mono, 3x3). The
                // index is applied again after this list is rebuilt.
                m_cboDebayerMethod.Items.Clear();
                m_cboDebayerMethod.Items.Add("none");
                m_cboDebayerMethod.Items.Add("2x2");
                m_cboDebayerMethod.Items.Add("2x2 mono");
                m_cboDebayerMethod.Items.Add("3x3");
                // CyMg patterns are mapped onto the CyMg pattern list through
                // GetSelectedDebayerPattern rather than by a plain offset.
                m_cboDebayerPattern.SelectedIndex = GetSelectedDebayerPattern();
            }
            else
            {
                // The combo starts with "auto" at index 0, so a stored pattern of -1 (auto)
                // selects index 0 and value 0 selects "RGGB" at index 1.
                m_cboDebayerPattern.SelectedIndex = (int)m_camera.AdditionalSettings.DebayerPattern + 1;
            }
            // Setting SelectedIndex raises OnDebayerMethodSelectedIndexChanged when the index
            // changes, which writes the same method back to the camera and runs UpdateControls.
            m_cboDebayerMethod.SelectedIndex = (int)m_camera.AdditionalSettings.DebayerMethod;

            // Controls
            m_hueSaturationControl.AttachCamera(camera.UniCamera);
            // The labels take the Enabled state the controls have after AttachCamera, so a feature
            // the camera lacks also greys out its caption.
            m_lblHueSaturation.Enabled = m_hueSaturationControl.Enabled;
            m_ccmControl.AttachCamera(camera.UniCamera);
            m_lblColorCorrectionMatrix.Enabled = m_ccmControl.Enabled;

            // The Init reason is not the timer reason, so this refreshes the white balance values
            // and runs UpdateControls once before the page is shown.
            UpdateValuesFromCamera(UpdateValuesReason.Init);

            // Binning can change i.e. from 1x1 to 8x8, so the number of usable color correction values has to be updated
            camera.ImageFormatChangedEvent += new Camera.ImageFormatChangedHandler(OnImageFormatChangedHandler);
        }


        /// <summary>
        /// Converts the stored CyMg pattern into an index of the pattern combo box. -1 (auto) gives
        /// 0. Any other value gives its distance from BAYER_PATTERN_CYGM plus one, so
        /// BAYER_PATTERN_CYGM itself gives 1 ("CYGM"), matching the list built in UpdateControls.
        /// </summary>
        private int GetSelectedDebayerPattern()
        {
            return ((int)m_camera.AdditionalSettings.DebayerPattern == -1)
                ? 0
                : ((int)m_camera.AdditionalSettings.DebayerPattern + 1 - (int)enUniBayerPattern.BAYER_PATTERN_CYGM);
        }


        /// <summary>
        /// Swaps the placeholder label in cell (1,0) for a white balance control that spans six
        /// columns. Layout is suspended for both the table and the page while this happens, and the
        /// page's minimum size is then computed from the laid-out table.
        /// </summary>
        private void InitWhitebalance()
        {
            // replace label for white balance panel
            m_tlpContentPanel.SuspendLayout();
            SuspendLayout();
            // The placeholder has to leave the cell before the new control is added at the same
            // column and row.
            m_tlpContentPanel.Controls.Remove(m_lblWhiteBalanceHint);

            if (m_camera.IsCyMgCamera)
            {
                m_ctrlWhiteBalance = new UniApiWhiteBalanceControlCyMg();
                m_tlpContentPanel.Controls.Add(m_ctrlWhiteBalance, 1, 0);

                UniApiWhiteBalanceControlCyMg ctrl = m_ctrlWhiteBalance as UniApiWhiteBalanceControlCyMg;

                // CyMg branch: four channels (Gr, Mg, Cy, Ye), each given the full range 0 to
                // int.MaxValue before AttachCamera narrows it to what the camera reports.
                ctrl.AutoEnabled = true;
                ctrl.AutoUpdateMode = true;
                m_tlpContentPanel.SetColumnSpan(ctrl, 6);

                ctrl.Dock = DockStyle.Fill;
                ctrl.HideUnsupportedElements = false;
                ctrl.Label = this.m_lblWhiteBalance;
                ctrl.Location = new System.Drawing.Point(106, 3);
                ctrl.MinimumSize = new System.Drawing.Size(382, 191);
                ctrl.Name = "control";
                ctrl.OnePushEnabled = true;
                ctrl.OnOffEnabled = true;
                ctrl.Size = new System.Drawing.Size(382, 191);
                ctrl.State = default(enUniFeatureState);
                ctrl.TabIndex = 1;
                ctrl.GrMaximum = 2147483647;
                ctrl.GrMinimum = 0;
                ctrl.GrValue = 0;
                ctrl.MgMaximum = 2147483647;
                ctrl.MgMinimum = 0;
                ctrl.MgValue = 0;
                ctrl.CyMaximum = 2147483647;
                ctrl.CyMinimum = 0;
                ctrl.CyValue = 0;
                ctrl.YeMaximum = 2147483647;
                ctrl.YeMinimum = 0;
                ctrl.YeValue = 0;
                ctrl.AttachCamera(m_camera.UniCamera);

                // Provisional minimum size for the four-channel layout. It is replaced by the
                // measured size at the end of this method.
                MinimumSize = new Size(489, 226);
            }
            else
            {
                // Standard branch: two channels (Ub, Vr) and a control half as tall as the CyMg
                // one.
                m_ctrlWhiteBalance = new UniApiWhiteBalanceControl();
                m_tlpContentPanel.Controls.Add(m_ctrlWhiteBalance, 1, 0);

                UniApiWhiteBalanceControl ctrl = m_ctrlWhiteBalance as UniApiWhiteBalanceControl;
                ctrl.AutoEnabled = true;
                ctrl.AutoUpdateMode = true;
                m_tlpContentPanel.SetColumnSpan(ctrl, 6);

                //
                // control
                // 
                ctrl.Dock = DockStyle.Fill;
                ctrl.HideUnsupportedElements = false;
                ctrl.Label = this.m_lblWhiteBalance;
                ctrl.Location = new Point(106, 3);
                ctrl.MinimumSize = new Size(382, 92);
                ctrl.Name = "control";
                ctrl.OnePushEnabled = true;
                ctrl.OnOffEnabled = true;
                ctrl.Size = new Size(382, 92);
                ctrl.State = default(enUniFeatureState);
                ctrl.TabIndex = 1;
                ctrl.UbMaximum = 2147483647;
                ctrl.UbMinimum = 0;
                ctrl.UbValue = 0;
                ctrl.VrMaximum = 2147483647;
                ctrl.VrMinimum = 0;
                ctrl.VrValue = 0;
                ctrl.AttachCamera(m_camera.UniCamera);

                // Provisional minimum size for the two-channel layout. It is also overwritten
                // below.
                MinimumSize = new Size(489, 133);

            }

            // Layout has to resume before GetColumnWidths and GetRowHeights, since those return
            // the sizes of the finished layout.
            m_tlpContentPanel.ResumeLayout(true);
            ResumeLayout(true);

            // calculate real minimum size
            int width = 0;
            // Sums the widths of all seven columns to get the minimum width.
            int[] widths = m_tlpContentPanel.GetColumnWidths();
            for (int n = 0; n < widths.Length; n++)
            {
                width += widths[n];
            }

            int height = 0; ;
            int[] heights = m_tlpContentPanel.GetRowHeights();
            for (int n = 0; n < heights.Length - 1; n++) // last value is 0 !
            {
                height += heights[n];
            }

            // The measured sum replaces whichever provisional MinimumSize was set above.
            MinimumSize = new Size(width, height);
        }

        private void OnDebayerMethodSelectedIndexChanged(Object sender, EventArgs e)
        {
            // The combo index is cast straight to DebayerMethod, so the item order in
            // m_cboDebayerMethod has to follow the enum order, with index 0 meaning no debayering.
            m_camera.AdditionalSettings.DebayerMethod = (DebayerMethod)m_cboDebayerMethod.SelectedIndex;
            UpdateControls();
        }

        /// <summary>
        /// Writes the chosen pattern to the camera. For CyMg cameras the choice is matched by item
        /// text, and for other cameras it is matched by index minus one.
        /// </summary>
        private void OnDebayerPatternSelectedIndexChanged(Object sender, EventArgs e)
        {
            // special case of debayering with CyMg sensors
            if (m_camera.IsCyMgCamera)
            {
                // since the camera cannot actually show *any* pattern on its controls
                // except "none", we "encode" the white balance controls to inform this software
                // about the correct order in which the four channels CYMGe are directed & debayered!
                if (m_cboDebayerPattern.SelectedItem.ToString().ToUpper().Equals("AUTO"))
                {
                    // -1 stands for automatic pattern selection, the same value
                    // GetSelectedDebayerPattern maps to index 0.
                    m_camera.AdditionalSettings.DebayerPattern = (enUniBayerPattern)(-1);
                }
                else if (m_cboDebayerPattern.SelectedItem.ToString().ToUpper().Equals("CYGM"))
                {
                    m_camera.AdditionalSettings.DebayerPattern = enUniBayerPattern.BAYER_PATTERN_CYGM;
                }
                else if (m_cboDebayerPattern.SelectedItem.ToString().ToUpper().Equals("GMCY"))
                {
                    m_camera.AdditionalSettings.DebayerPattern = enUniBayerPattern.BAYER_PATTERN_GMCY;
                }
                else if (m_cboDebayerPattern.SelectedItem.ToString().ToUpper().Equals("CYMG"))
                {
                    m_camera.AdditionalSettings.DebayerPattern = enUniBayerPattern.BAYER_PATTERN_CYMG;
                }
                else if (m_cboDebayerPattern.SelectedItem.ToString().ToUpper().Equals("MGCY"))
                {
                    m_camera.AdditionalSettings.DebayerPattern = enUniBayerPattern.BAYER_PATTERN_MGCY;
                }
            }
            else
            {
                // Inverse of the +1 in the constructor: index 0 ("auto") stores -1, and index 1
                // ("RGGB") stores 0.
                m_camera.AdditionalSettings.DebayerPattern = (enUniBayerPattern)(m_cboDebayerPattern.SelectedIndex - 1);
            }
        }

        /// <summary>
        /// The hue/saturation and matrix on/off switches share this handler, because either one
        /// changes whether the previews show color.
        /// </summary>
        private void OnHueSaturationCCM_OnOffChanged(Object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnHueSaturation_ValueChanged(Object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnCCM_CoefficientChanged(Object sender, CoefficientChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// A new color code can make the RAW-only debayer controls available or unavailable, so the
        /// controls are re-evaluated. The format parameters themselves are not used.
        /// </summary>
        private void OnImageFormatChangedHandler(enUniColorCode colorCode, uint mode, uint width, uint height, uint bufferCount, uint xOffset, uint yOffset, uint busLoad)
        {
            UpdateControls();
        }

        /// <summary>
        /// Debayer settings are locked while the camera is grabbing, so a state change re-runs the
        /// enable logic.
        /// </summary>
        protected override void OnGrabbingStateChangedEvent(GrabbingState state)
        {
            UpdateControls();
        }

        /// <summary>
        /// Recomputes which controls are enabled from the camera state, refreshes the CyMg labels
        /// and pattern list, and redraws the previews.
        /// </summary>
        private void UpdateControls()
        {
            // Debayering applies only to raw Bayer data. Any other color code disables all debayer
            // controls.
            bool debayerAvailable = m_camera.CurrentImageColorCode == enUniColorCode.ColorCode_RAW8 || m_camera.CurrentImageColorCode == enUniColorCode.ColorCode_RAW12 || m_camera.CurrentImageColorCode == enUniColorCode.ColorCode_RAW16;

            m_lblDebayering.Enabled = debayerAvailable && m_camera.GrabbingState == GrabbingState.Off;
            m_lblDebayerMethod.Enabled = m_lblDebayering.Enabled;
            m_cboDebayerMethod.Enabled = m_lblDebayering.Enabled;
            // Index 0 is "none", so the pattern only matters once a real debayering method is
            // selected.
            m_lblDebayerPattern.Enabled = m_lblDebayering.Enabled && (m_cboDebayerMethod.SelectedIndex > 0);
            m_cboDebayerPattern.Enabled = m_lblDebayering.Enabled && (m_cboDebayerMethod.SelectedIndex > 0);

            if (m_camera.IsCyMgCamera)
            {
                UniApiWhiteBalanceControlCyMg ctrl = m_ctrlWhiteBalance as UniApiWhiteBalanceControlCyMg;
                // correct white balance labels to reflect the current CYMG layout
                if (m_camera.UniCamera.CurDcamMode == default(enUniDCamMode))
                {
                    // In the default DCAM mode each white balance channel is labeled with two
                    // colors. Any other mode shows one color per channel.
                    ctrl.GrLabelText = "Green\r\nCyan";
                    ctrl.MgLabelText = "Magenta\r\nYellow";
                    ctrl.CyLabelText = "Cyan\r\nMagenta";
                    ctrl.YeLabelText = "Yellow\r\nGreen";
                }
                else
                {
                    ctrl.GrLabelText = "Green";
                    ctrl.MgLabelText = "Magenta";
                    ctrl.CyLabelText = "Cyan";
                    ctrl.YeLabelText = "Yellow";
                }

                // correct debayer pattern drop down to reflect the correct order
                m_cboDebayerPattern.Items.Clear();
                m_cboDebayerPattern.Items.Add("Auto");
                m_cboDebayerPattern.Items.Add("CYGM");
                m_cboDebayerPattern.Items.Add("GMCY");
                m_cboDebayerPattern.Items.Add("CYMG");
                m_cboDebayerPattern.Items.Add("MGCY");
                // Rebuilding the list drops the selection, so it is restored from the stored
                // pattern. This raises OnDebayerPatternSelectedIndexChanged, which stores the same
                // pattern again.
                m_cboDebayerPattern.SelectedIndex = GetSelectedDebayerPattern();
            }

            UpdatePreviewImages();		// interferes with concurrent grabbing
        }

        /// <summary>
        /// Timer ticks skip the refresh unless the camera is read-only. Every other reason reloads
        /// the white balance values and re-runs UpdateControls.
        /// </summary>
        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            if (reason != UpdateValuesReason.Timer || m_camera.ReadOnly)
            {
                if (m_camera.IsCyMgCamera)
                {
                    // Same IsCyMgCamera test as in InitWhitebalance, so the cast matches the
                    // control that was created there.
                    UniApiWhiteBalanceControlCyMg ctrl = m_ctrlWhiteBalance as UniApiWhiteBalanceControlCyMg;
                    ctrl.UpdateValues();
                }
                else
                {
                    UniApiWhiteBalanceControl ctrl = m_ctrlWhiteBalance as UniApiWhiteBalanceControl;
                    ctrl.UpdateValues();
                }

                UpdateControls();
            }
        }


        /// <summary>
        /// Redraws both previews. When either correction is enabled and on, the top box gets the
        /// sample image and the bottom box gets a copy with hue/saturation and then the matrix
        /// applied. Otherwise both boxes get the grayscale image.
        /// </summary>
        private void UpdatePreviewImages()
        {
            // Preview turns colored if at least one control is both available on the camera
            // (Enabled) and switched on. Inside the branch each stage checks only IsOn.
            bool ccmOn = ((m_hueSaturationControl.Enabled && m_hueSaturationControl.IsOn)
                || (m_ccmControl.Enabled && m_ccmControl.IsOn));

            if (ccmOn)
            {
                m_pbOriginalImage.Image = (Image)m_originalImageBitmap;
                // Works on a clone so the resource bitmap keeps its original pixels for the next
                // redraw.
                Bitmap bitmap = (Bitmap)m_originalImageBitmap.Clone();

                // first do hue/saturation correction
                if (m_hueSaturationControl.IsOn)
                {
                    double hueShift = m_hueSaturationControl.HueValue;
                    // SaturationValue is a percentage. For example, 100 gives factor 1.0
                    // (unchanged) and 50 halves each pixel's saturation. The hue value is added to
                    // the pixel's hue as-is.
                    double saturationFactor = m_hueSaturationControl.SaturationValue / 100.0;

                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            Color pixel = bitmap.GetPixel(x, y);
                            HSLColor hsl = new HSLColor(pixel);

                            hsl.Hue = hsl.Hue + hueShift;
                            hsl.Saturation = hsl.Saturation * saturationFactor;

                            pixel = hsl.Color;
                            bitmap.SetPixel(x, y, pixel);
                        }
                    }
                }

                // second do the color correction
                if (m_ccmControl.IsOn)
                {
                    float[][] matrix;

                    // read and adjust correction matric coefficients
                    float RRValue = m_ccmControl.RRValue / 1000.0f;
                    // Coefficients come in thousandths. For example, 1000 becomes 1.0 and -250
                    // becomes -0.25.
                    float RGValue = m_ccmControl.RGValue / 1000.0f;
                    float RBValue = m_ccmControl.RBValue / 1000.0f;
                    float GRValue = m_ccmControl.GRValue / 1000.0f;
                    float GGValue = m_ccmControl.GGValue / 1000.0f;
                    float GBValue = m_ccmControl.GBValue / 1000.0f;
                    float BRValue = m_ccmControl.BRValue / 1000.0f;
                    float BGValue = m_ccmControl.BGValue / 1000.0f;
                    float BBValue = m_ccmControl.BBValue / 1000.0f;

                    // The On/Off is applied and set, but for interpretation here the correction matrix is needed, in the right orientation!
                    // For BMP transposing is intended!
                    if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
                    {
                        // On 1394 cameras the coefficients go in row-wise, so red out = RR*R +
                        // RG*G + RB*B.
                        matrix = new float[3][] { 
                             new float[3] {RRValue, RGValue, RBValue},
                             new float[3] {GRValue, GGValue, GBValue},
                             new float[3] {BRValue, BGValue, BBValue}
                        };
                    }
                    else
                    {
                        // Other interfaces use the transposed layout, so red out = RR*R + GR*G +
                        // BR*B.
                        matrix = new float[3][] { 
                             new float[3] {RRValue, GRValue, BRValue},
                             new float[3] {RGValue, GGValue, BGValue},
                             new float[3] {RBValue, GBValue, BBValue}
                        };
                    }

                    // Writes into a separate bitmap so the source pixels are read unchanged while
                    // the output is built.
                    Bitmap originalImage = bitmap;
                    Bitmap correctedImage = new Bitmap(originalImage.Width, originalImage.Height);
                    try
                    {
                        BitmapData originalData = null;
                        BitmapData correctedData = null;
                        try
                        {
                            // Both bitmaps are locked as 24bpp, so each pixel is three bytes in
                            // memory order blue, green, red.
                            originalData = originalImage.LockBits(new Rectangle(0, 0, originalImage.Width, originalImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                            correctedData = correctedImage.LockBits(new Rectangle(0, 0, correctedImage.Width, correctedImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

                            IntPtr iptrOrigData = originalData.Scan0;
                            IntPtr iptrCorrectedData = correctedData.Scan0;

                            // Copies only the pixel bytes of a row and advances by Stride
                            // afterwards, because Stride can include padding. For example, width
                            // 201 gives 603 pixel bytes and a stride of 604.
                            int nSizeScanline = originalImage.Width * 3;
                            byte[] scanLine = new byte[nSizeScanline];		// a scanline in this loop has nWidth x 24 bit size
                            for (int i = 0; i < originalImage.Height; ++i)
                            {
                                // read in an entire scanline
                                Marshal.Copy(iptrOrigData, scanLine, 0, nSizeScanline);
                                for (int c = 0; c < nSizeScanline; c += 3)
                                {
                                    // Offset 2 is red, 1 is green and 0 is blue. The value named b
                                    // is the row-0 product and is stored back at offset 2 (red),
                                    // and r is the row-2 product stored at offset 0 (blue). So
                                    // output red, green and blue are rows 0, 1 and 2 of the matrix
                                    // applied to (R,G,B).
                                    int b = (int)(scanLine[c + 2] * matrix[0][0] + scanLine[c + 1] * matrix[0][1] + scanLine[c + 0] * matrix[0][2]);
                                    int g = (int)(scanLine[c + 2] * matrix[1][0] + scanLine[c + 1] * matrix[1][1] + scanLine[c + 0] * matrix[1][2]);
                                    int r = (int)(scanLine[c + 2] * matrix[2][0] + scanLine[c + 1] * matrix[2][1] + scanLine[c + 0] * matrix[2][2]);
                                    // Clamps to a byte. For example, with RR = 1.5 and the other
                                    // coefficients zero, a red of 200 gives 300, which is stored
                                    // as 255. Negative sums are stored as 0.
                                    if (b < 0) { b = 0; } else if (b > 255) { b = 255; }
                                    if (g < 0) { g = 0; } else if (g > 255) { g = 255; }
                                    if (r < 0) { r = 0; } else if (r > 255) { r = 255; }
                                    scanLine[c + 0] = (byte)r;
                                    scanLine[c + 1] = (byte)g;
                                    scanLine[c + 2] = (byte)b;
                                }
                                // copy scanline to out bitmap
                                Marshal.Copy(scanLine, 0, iptrCorrectedData, nSizeScanline);

                                // increment the (read) raw-image pointer
                                iptrOrigData = offsetPointer(iptrOrigData, originalData.Stride);

                                // increment the (write) corrected-image pointer
                                iptrCorrectedData = offsetPointer(iptrCorrectedData, correctedData.Stride);
                            }
                        }
                        finally
                        {
                            // Each bitmap is unlocked only if its LockBits succeeded, so a failure
                            // on the second lock still releases the first.
                            if (originalData != null)
                            {
                                originalImage.UnlockBits(originalData);
                            }
                            if (correctedData != null)
                            {
                                correctedImage.UnlockBits(correctedData);
                            }
                        }

                        // original image will be overwritten
                        bitmap.Dispose();
                        // The transformed picture box takes the corrected bitmap. If an exception
                        // skips this step, bitmap keeps the hue/saturation result.
                        bitmap = correctedImage;
                    }
                    catch
                    {
                        // in the worst case ignore corrected image and show the orignal image
                    }

                }

                m_pbTransformedImage.Image = bitmap;
            }
            else
            {
                // Both boxes share the one grayscale bitmap, which stays owned by this page.
                m_pbOriginalImage.Image = (Image)m_disabledImageBitmap;
                m_pbTransformedImage.Image = (Image)m_disabledImageBitmap;
            }
        }

        /// <summary>
        /// Adds a byte offset to a native pointer by going through Int64, so the sum works for both
        /// 32-bit and 64-bit pointers.
        /// </summary>
        private static IntPtr offsetPointer(IntPtr intPtr, int nSize)
        {
            Int64 l = intPtr.ToInt64();
            return new IntPtr(l + nSize);
        }

        /// <summary>
        /// Draws the image through a ColorMatrix that sets R, G and B all to the luminance 0.299R +
        /// 0.587G + 0.114B, scaled by brightness, plus offset on the 0 to 1 scale. Alpha passes
        /// through unchanged. For example, pure red with brightness 1 and offset 0.35 gives 0.649,
        /// about 165 in every channel.
        /// </summary>
        private static Bitmap MakeGrayscale(Bitmap original, float brightness, float offset)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            float redScaling = 0.299f * brightness;
            float greenScaling = 0.587f * brightness;
            float blueScaling = 0.114f * brightness;

            float[][] colorMatrixElements = { 
               new float[] {redScaling, redScaling,    redScaling,   0, 0},
               new float[] {greenScaling, greenScaling,greenScaling, 0, 0},
               new float[] {blueScaling, blueScaling,  blueScaling,  0, 0},
               new float[] {0,  0,  0,   1, 0},
               new float [] {offset, offset,   offset,   0, 1}
    };

            // GDI+ multiplies a row vector (R,G,B,A,1) by this matrix, so the fifth row adds the
            // offset to each color channel.
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);
            g.DrawImage(original,
                        new Rectangle(0, 0, original.Width, original.Height),
                        0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            return newBitmap;
        }

    }
}
