namespace SelviNex
{
    partial class CameraImageForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraImageForm));
            this.m_directDrawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_smoothDrawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_statusStrip = new System.Windows.Forms.StatusStrip();
            this.m_recordVideoToolStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_warningsToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_speedGradeToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_speedGradeToolStripStatusValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_frameCountToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_frameCountToolStripStatusValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_frameRateToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_frameRateToolStripStatusValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_sepSettingsMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.m_viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sizeModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_centerImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_stretchImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_zoomImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_fullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_viewHistogramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_saveImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_saveImageAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_cameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_continuousShotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_multiShotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_singleShotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_recordVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_recordingOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_loadSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_saveSettingsToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.m_tlpDialog = new System.Windows.Forms.TableLayoutPanel();
            this.m_imageDisplayPanel = new System.Windows.Forms.Panel();
            this.m_pbCameraImage = new LorbeVia.PictureBoxEx();
            this.m_toolStrip = new LorbeVia.ToolStripEx();
            this.m_btnFullScreen = new System.Windows.Forms.ToolStripButton();
            this.m_btnRecordVideo = new System.Windows.Forms.ToolStripButton();
            this.m_btnSaveImage = new System.Windows.Forms.ToolStripButton();
            this.m_sepSettingsButton = new System.Windows.Forms.ToolStripSeparator();
            this.m_btnSettings = new System.Windows.Forms.ToolStripButton();
            this.m_btnLoadSettings = new System.Windows.Forms.ToolStripButton();
            this.m_btnSaveSettings = new System.Windows.Forms.ToolStripButton();
            this.m_btnContinuousShot = new System.Windows.Forms.ToolStripButton();
            this.m_btnMultiShot = new System.Windows.Forms.ToolStripButton();
            this.m_btnSingleShot = new System.Windows.Forms.ToolStripButton();
            this.m_btnStop = new System.Windows.Forms.ToolStripButton();
            this.m_menuStrip = new System.Windows.Forms.MenuStrip();
            this.m_dlgSaveImageAs = new System.Windows.Forms.SaveFileDialog();
            this.m_recordBlinkTimer = new System.Windows.Forms.Timer(this.components);
            this.m_videoConversionProgressTimer = new System.Windows.Forms.Timer(this.components);
            this.m_actionProvider = new Dalvador.Controls.ActionListProvider(this.components);
            this.m_actViewFullScreen = new Dalvador.Controls.Action();
            this.m_actRecordVideo = new Dalvador.Controls.Action();
            this.m_actSaveImage = new Dalvador.Controls.Action();
            this.m_actCameraSettings = new Dalvador.Controls.Action();
            this.m_actLoadSettings = new Dalvador.Controls.Action();
            this.m_actSaveSettings = new Dalvador.Controls.Action();
            this.m_actStartContinuous = new Dalvador.Controls.Action();
            this.m_actStartMultishot = new Dalvador.Controls.Action();
            this.m_actStartSingleshot = new Dalvador.Controls.Action();
            this.m_actStop = new Dalvador.Controls.Action();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem drawingModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_statusStrip.SuspendLayout();
            this.m_toolStripContainer.ContentPanel.SuspendLayout();
            this.m_toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainer.SuspendLayout();
            this.m_tlpDialog.SuspendLayout();
            this.m_imageDisplayPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbCameraImage)).BeginInit();
            this.m_toolStrip.SuspendLayout();
            this.m_menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_actionProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripSeparator
            // 
            this.m_actionProvider.SetAction(toolStripSeparator, null);
            toolStripSeparator.Name = "m_toolStripSeparator";
            toolStripSeparator.Size = new System.Drawing.Size(188, 6);
            // 
            // drawingModeToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(drawingModeToolStripMenuItem, null);
            drawingModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_directDrawToolStripMenuItem,
            this.m_smoothDrawToolStripMenuItem});
            drawingModeToolStripMenuItem.Name = "drawingModeToolStripMenuItem";
            drawingModeToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            drawingModeToolStripMenuItem.Text = "&Drawing mode";
            drawingModeToolStripMenuItem.ToolTipText = "Change the mode how the image is drawn.";
            // 
            // m_directDrawToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_directDrawToolStripMenuItem, null);
            this.m_directDrawToolStripMenuItem.Checked = true;
            this.m_directDrawToolStripMenuItem.CheckOnClick = true;
            this.m_directDrawToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_directDrawToolStripMenuItem.Name = "m_directDrawToolStripMenuItem";
            this.m_directDrawToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.m_directDrawToolStripMenuItem.Text = "&Direct";
            this.m_directDrawToolStripMenuItem.ToolTipText = "The image will be drawn onto the screen without any modifications.";
            this.m_directDrawToolStripMenuItem.Click += new System.EventHandler(this.OnDrawModeClicked);
            // 
            // m_smoothDrawToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_smoothDrawToolStripMenuItem, null);
            this.m_smoothDrawToolStripMenuItem.CheckOnClick = true;
            this.m_smoothDrawToolStripMenuItem.Name = "m_smoothDrawToolStripMenuItem";
            this.m_smoothDrawToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.m_smoothDrawToolStripMenuItem.Text = "&Smooth";
            this.m_smoothDrawToolStripMenuItem.ToolTipText = "The image pixels will be interpolated to get a smoother image on the screen.";
            this.m_smoothDrawToolStripMenuItem.Click += new System.EventHandler(this.OnDrawModeClicked);
            // 
            // m_statusStrip
            // 
            this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_recordVideoToolStripLabel,
            this.toolStripStatusLabel1,
            this.m_warningsToolStripStatusLabel,
            this.m_speedGradeToolStripStatusLabel,
            this.m_speedGradeToolStripStatusValue,
            this.m_frameCountToolStripStatusLabel,
            this.m_frameCountToolStripStatusValue,
            this.m_frameRateToolStripStatusLabel,
            this.m_frameRateToolStripStatusValue});
            this.m_statusStrip.Location = new System.Drawing.Point(0, 432);
            this.m_statusStrip.Name = "m_statusStrip";
            this.m_statusStrip.Size = new System.Drawing.Size(659, 22);
            this.m_statusStrip.TabIndex = 1;
            this.m_statusStrip.Text = "statusStrip1";
            // 
            // m_recordVideoToolStripLabel
            // 
            this.m_actionProvider.SetAction(this.m_recordVideoToolStripLabel, null);
            this.m_recordVideoToolStripLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_recordVideoToolStripLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_recordVideoToolStripLabel.Image")));
            this.m_recordVideoToolStripLabel.Name = "m_recordVideoToolStripLabel";
            this.m_recordVideoToolStripLabel.Size = new System.Drawing.Size(16, 17);
            this.m_recordVideoToolStripLabel.ToolTipText = "Recording Video";
            // 
            // toolStripStatusLabel1
            // 
            this.m_actionProvider.SetAction(this.toolStripStatusLabel1, null);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(148, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // m_warningsToolStripStatusLabel
            // 
            this.m_actionProvider.SetAction(this.m_warningsToolStripStatusLabel, null);
            this.m_warningsToolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_warningsToolStripStatusLabel.Image = global::SelviNex.Properties.Resources.warning;
            this.m_warningsToolStripStatusLabel.Name = "m_warningsToolStripStatusLabel";
            this.m_warningsToolStripStatusLabel.Size = new System.Drawing.Size(16, 17);
            this.m_warningsToolStripStatusLabel.Text = "toolStripStatusLabel2";
            // 
            // m_speedGradeToolStripStatusLabel
            // 
            this.m_actionProvider.SetAction(this.m_speedGradeToolStripStatusLabel, null);
            this.m_speedGradeToolStripStatusLabel.Name = "m_speedGradeToolStripStatusLabel";
            this.m_speedGradeToolStripStatusLabel.Size = new System.Drawing.Size(75, 17);
            this.m_speedGradeToolStripStatusLabel.Text = "Speed grade:";
            // 
            // m_speedGradeToolStripStatusValue
            // 
            this.m_actionProvider.SetAction(this.m_speedGradeToolStripStatusValue, null);
            this.m_speedGradeToolStripStatusValue.AutoSize = false;
            this.m_speedGradeToolStripStatusValue.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.m_speedGradeToolStripStatusValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.m_speedGradeToolStripStatusValue.Name = "m_speedGradeToolStripStatusValue";
            this.m_speedGradeToolStripStatusValue.Size = new System.Drawing.Size(83, 17);
            this.m_speedGradeToolStripStatusValue.Text = "Ethernet (LAG)";
            // 
            // m_frameCountToolStripStatusLabel
            // 
            this.m_actionProvider.SetAction(this.m_frameCountToolStripStatusLabel, null);
            this.m_frameCountToolStripStatusLabel.Name = "m_frameCountToolStripStatusLabel";
            this.m_frameCountToolStripStatusLabel.Size = new System.Drawing.Size(77, 17);
            this.m_frameCountToolStripStatusLabel.Text = "Frame count:";
            // 
            // m_frameCountToolStripStatusValue
            // 
            this.m_actionProvider.SetAction(this.m_frameCountToolStripStatusValue, null);
            this.m_frameCountToolStripStatusValue.AutoSize = false;
            this.m_frameCountToolStripStatusValue.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.m_frameCountToolStripStatusValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.m_frameCountToolStripStatusValue.Name = "m_frameCountToolStripStatusValue";
            this.m_frameCountToolStripStatusValue.Size = new System.Drawing.Size(83, 17);
            this.m_frameCountToolStripStatusValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_frameRateToolStripStatusLabel
            // 
            this.m_actionProvider.SetAction(this.m_frameRateToolStripStatusLabel, null);
            this.m_frameRateToolStripStatusLabel.AutoSize = false;
            this.m_frameRateToolStripStatusLabel.Name = "m_frameRateToolStripStatusLabel";
            this.m_frameRateToolStripStatusLabel.Size = new System.Drawing.Size(64, 17);
            this.m_frameRateToolStripStatusLabel.Text = "Frame rate:";
            // 
            // m_frameRateToolStripStatusValue
            // 
            this.m_actionProvider.SetAction(this.m_frameRateToolStripStatusValue, null);
            this.m_frameRateToolStripStatusValue.AutoSize = false;
            this.m_frameRateToolStripStatusValue.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.m_frameRateToolStripStatusValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.m_frameRateToolStripStatusValue.Name = "m_frameRateToolStripStatusValue";
            this.m_frameRateToolStripStatusValue.Size = new System.Drawing.Size(82, 17);
            this.m_frameRateToolStripStatusValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_sepSettingsMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_sepSettingsMenuItem, null);
            this.m_sepSettingsMenuItem.Name = "m_sepSettingsMenuItem";
            this.m_sepSettingsMenuItem.Size = new System.Drawing.Size(168, 6);
            // 
            // m_viewToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_viewToolStripMenuItem, null);
            this.m_viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            drawingModeToolStripMenuItem,
            this.sizeModeToolStripMenuItem,
            this.m_fullScreenToolStripMenuItem,
            toolStripSeparator4,
            this.m_viewHistogramToolStripMenuItem,
            toolStripSeparator,
            this.m_saveImageToolStripMenuItem,
            this.m_saveImageAsToolStripMenuItem,
            toolStripSeparator1,
            this.m_closeToolStripMenuItem});
            this.m_viewToolStripMenuItem.Name = "m_viewToolStripMenuItem";
            this.m_viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.m_viewToolStripMenuItem.Text = "&View";
            // 
            // sizeModeToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.sizeModeToolStripMenuItem, null);
            this.sizeModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_centerImageToolStripMenuItem,
            this.m_stretchImageToolStripMenuItem,
            this.m_zoomImageToolStripMenuItem});
            this.sizeModeToolStripMenuItem.Name = "sizeModeToolStripMenuItem";
            this.sizeModeToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.sizeModeToolStripMenuItem.Text = "&Size mode";
            this.sizeModeToolStripMenuItem.ToolTipText = "Change the mode how the image is sized.";
            // 
            // m_centerImageToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_centerImageToolStripMenuItem, null);
            this.m_centerImageToolStripMenuItem.Checked = true;
            this.m_centerImageToolStripMenuItem.CheckOnClick = true;
            this.m_centerImageToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_centerImageToolStripMenuItem.Name = "m_centerImageToolStripMenuItem";
            this.m_centerImageToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.m_centerImageToolStripMenuItem.Text = "&Center";
            this.m_centerImageToolStripMenuItem.ToolTipText = "The image will be centered on the \r\ndisplay area maintaining its original size.";
            this.m_centerImageToolStripMenuItem.Click += new System.EventHandler(this.OnSizeModeClicked);
            // 
            // m_stretchImageToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_stretchImageToolStripMenuItem, null);
            this.m_stretchImageToolStripMenuItem.CheckOnClick = true;
            this.m_stretchImageToolStripMenuItem.Name = "m_stretchImageToolStripMenuItem";
            this.m_stretchImageToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.m_stretchImageToolStripMenuItem.Text = "&Stretch";
            this.m_stretchImageToolStripMenuItem.ToolTipText = "The image will be sized so that it covers the whole \r\ndisplay area. The aspect rat" +
                "io will be changed.";
            this.m_stretchImageToolStripMenuItem.Click += new System.EventHandler(this.OnSizeModeClicked);
            // 
            // m_zoomImageToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_zoomImageToolStripMenuItem, null);
            this.m_zoomImageToolStripMenuItem.CheckOnClick = true;
            this.m_zoomImageToolStripMenuItem.Name = "m_zoomImageToolStripMenuItem";
            this.m_zoomImageToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.m_zoomImageToolStripMenuItem.Text = "&Zoom";
            this.m_zoomImageToolStripMenuItem.ToolTipText = "The image will be sized to either the display area\'s \r\nwidth or height so that th" +
                "e aspect ratio will be preserved.";
            this.m_zoomImageToolStripMenuItem.Click += new System.EventHandler(this.OnSizeModeClicked);
            // 
            // m_fullScreenToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_fullScreenToolStripMenuItem, this.m_actViewFullScreen);
            this.m_fullScreenToolStripMenuItem.Image = global::SelviNex.Properties.Resources.FullScreen;
            this.m_fullScreenToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_fullScreenToolStripMenuItem.Name = "m_fullScreenToolStripMenuItem";
            this.m_fullScreenToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt)));
            this.m_fullScreenToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.m_fullScreenToolStripMenuItem.Text = "&Full screen";
            this.m_fullScreenToolStripMenuItem.ToolTipText = "Show current image as full screen.";
            // 
            // toolStripSeparator4
            // 
            this.m_actionProvider.SetAction(toolStripSeparator4, null);
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(188, 6);
            // 
            // m_viewHistogramToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_viewHistogramToolStripMenuItem, null);
            this.m_viewHistogramToolStripMenuItem.Image = global::SelviNex.Properties.Resources.Histogram;
            this.m_viewHistogramToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_viewHistogramToolStripMenuItem.Name = "m_viewHistogramToolStripMenuItem";
            this.m_viewHistogramToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control)));
            this.m_viewHistogramToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.m_viewHistogramToolStripMenuItem.Text = "&Histogram";
            this.m_viewHistogramToolStripMenuItem.ToolTipText = "Show histogram data for current image.";
            this.m_viewHistogramToolStripMenuItem.Click += new System.EventHandler(this.OnViewHistogram);
            // 
            // m_saveImageToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_saveImageToolStripMenuItem, this.m_actSaveImage);
            this.m_saveImageToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("m_saveImageToolStripMenuItem.Image")));
            this.m_saveImageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_saveImageToolStripMenuItem.Name = "m_saveImageToolStripMenuItem";
            this.m_saveImageToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.m_saveImageToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.m_saveImageToolStripMenuItem.Text = "Save &image";
            this.m_saveImageToolStripMenuItem.ToolTipText = "Save current image";
            // 
            // m_saveImageAsToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_saveImageAsToolStripMenuItem, null);
            this.m_saveImageAsToolStripMenuItem.Name = "m_saveImageAsToolStripMenuItem";
            this.m_saveImageAsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.m_saveImageAsToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.m_saveImageAsToolStripMenuItem.Text = "Save image &as";
            this.m_saveImageAsToolStripMenuItem.Click += new System.EventHandler(this.OnViewSaveImageAs);
            // 
            // toolStripSeparator1
            // 
            this.m_actionProvider.SetAction(toolStripSeparator1, null);
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(188, 6);
            // 
            // m_closeToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_closeToolStripMenuItem, null);
            this.m_closeToolStripMenuItem.Name = "m_closeToolStripMenuItem";
            this.m_closeToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.m_closeToolStripMenuItem.Text = "&Close";
            this.m_closeToolStripMenuItem.ToolTipText = "Close camera window.";
            this.m_closeToolStripMenuItem.Click += new System.EventHandler(this.OnViewClose);
            // 
            // m_cameraToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_cameraToolStripMenuItem, null);
            this.m_cameraToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_continuousShotToolStripMenuItem,
            this.m_multiShotToolStripMenuItem,
            this.m_singleShotToolStripMenuItem,
            this.m_stopToolStripMenuItem,
            this.toolStripSeparator3,
            this.m_recordVideoToolStripMenuItem,
            this.m_recordingOptionsToolStripMenuItem,
            this.toolStripSeparator5,
            this.m_resetToolStripMenuItem,
            this.m_sepSettingsMenuItem,
            this.m_settingsToolStripMenuItem,
            this.m_loadSettingsToolStripMenuItem,
            this.m_saveSettingsToolStripMenuItem2});
            this.m_cameraToolStripMenuItem.Name = "m_cameraToolStripMenuItem";
            this.m_cameraToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.m_cameraToolStripMenuItem.Text = "&Camera";
            // 
            // m_continuousShotToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_continuousShotToolStripMenuItem, this.m_actStartContinuous);
            this.m_continuousShotToolStripMenuItem.Image = global::SelviNex.Properties.Resources.ContinuousShot;
            this.m_continuousShotToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_continuousShotToolStripMenuItem.Name = "m_continuousShotToolStripMenuItem";
            this.m_continuousShotToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Alt)));
            this.m_continuousShotToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_continuousShotToolStripMenuItem.Text = "&Free-run";
            this.m_continuousShotToolStripMenuItem.ToolTipText = "Start/stop continuous image acquisition.";
            // 
            // m_multiShotToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_multiShotToolStripMenuItem, this.m_actStartMultishot);
            this.m_multiShotToolStripMenuItem.Image = global::SelviNex.Properties.Resources.MultiShot;
            this.m_multiShotToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_multiShotToolStripMenuItem.Name = "m_multiShotToolStripMenuItem";
            this.m_multiShotToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Alt)));
            this.m_multiShotToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_multiShotToolStripMenuItem.Text = "&Multi-shot";
            this.m_multiShotToolStripMenuItem.ToolTipText = "Start/stop multishot image acquisition.";
            // 
            // m_singleShotToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_singleShotToolStripMenuItem, this.m_actStartSingleshot);
            this.m_singleShotToolStripMenuItem.Image = global::SelviNex.Properties.Resources.SingleShot;
            this.m_singleShotToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_singleShotToolStripMenuItem.Name = "m_singleShotToolStripMenuItem";
            this.m_singleShotToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Alt)));
            this.m_singleShotToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_singleShotToolStripMenuItem.Text = "&One-shot";
            this.m_singleShotToolStripMenuItem.ToolTipText = "Acquire a single image from the camera.";
            // 
            // m_stopToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_stopToolStripMenuItem, this.m_actStop);
            this.m_stopToolStripMenuItem.Image = global::SelviNex.Properties.Resources.Stop;
            this.m_stopToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_stopToolStripMenuItem.Name = "m_stopToolStripMenuItem";
            this.m_stopToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Alt)));
            this.m_stopToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_stopToolStripMenuItem.Text = "Sto&p";
            this.m_stopToolStripMenuItem.ToolTipText = "Stop continuous image acquisition.";
            // 
            // toolStripSeparator3
            // 
            this.m_actionProvider.SetAction(this.toolStripSeparator3, null);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(168, 6);
            // 
            // m_recordVideoToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_recordVideoToolStripMenuItem, this.m_actRecordVideo);
            this.m_recordVideoToolStripMenuItem.Image = global::SelviNex.Properties.Resources.RedLed;
            this.m_recordVideoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_recordVideoToolStripMenuItem.Name = "m_recordVideoToolStripMenuItem";
            this.m_recordVideoToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_recordVideoToolStripMenuItem.Text = "Record &video";
            // 
            // m_recordingOptionsToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_recordingOptionsToolStripMenuItem, null);
            this.m_recordingOptionsToolStripMenuItem.Name = "m_recordingOptionsToolStripMenuItem";
            this.m_recordingOptionsToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_recordingOptionsToolStripMenuItem.Text = "Recording options";
            this.m_recordingOptionsToolStripMenuItem.Click += new System.EventHandler(this.OnRecordingOptions_Click);
            // 
            // toolStripSeparator5
            // 
            this.m_actionProvider.SetAction(this.toolStripSeparator5, null);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(168, 6);
            // 
            // m_resetToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_resetToolStripMenuItem, null);
            this.m_resetToolStripMenuItem.Image = global::SelviNex.Properties.Resources.Reset;
            this.m_resetToolStripMenuItem.Name = "m_resetToolStripMenuItem";
            this.m_resetToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_resetToolStripMenuItem.Text = "Rese&t";
            this.m_resetToolStripMenuItem.ToolTipText = "Reset the camera.";
            this.m_resetToolStripMenuItem.Click += new System.EventHandler(this.OnCameraReset);
            // 
            // m_settingsToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_settingsToolStripMenuItem, this.m_actCameraSettings);
            this.m_settingsToolStripMenuItem.Image = global::SelviNex.Properties.Resources.CameraSettings;
            this.m_settingsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_settingsToolStripMenuItem.Name = "m_settingsToolStripMenuItem";
            this.m_settingsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Alt)));
            this.m_settingsToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_settingsToolStripMenuItem.Text = "&Settings";
            this.m_settingsToolStripMenuItem.ToolTipText = "Change camera settings like format, exposure, ...";
            // 
            // m_loadSettingsToolStripMenuItem
            // 
            this.m_actionProvider.SetAction(this.m_loadSettingsToolStripMenuItem, this.m_actLoadSettings);
            this.m_loadSettingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("m_loadSettingsToolStripMenuItem.Image")));
            this.m_loadSettingsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.m_loadSettingsToolStripMenuItem.Name = "m_loadSettingsToolStripMenuItem";
            this.m_loadSettingsToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_loadSettingsToolStripMenuItem.Text = "&Read settings";
            // 
            // m_saveSettingsToolStripMenuItem2
            // 
            this.m_actionProvider.SetAction(this.m_saveSettingsToolStripMenuItem2, this.m_actSaveSettings);
            this.m_saveSettingsToolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("m_saveSettingsToolStripMenuItem2.Image")));
            this.m_saveSettingsToolStripMenuItem2.ImageTransparentColor = System.Drawing.Color.White;
            this.m_saveSettingsToolStripMenuItem2.Name = "m_saveSettingsToolStripMenuItem2";
            this.m_saveSettingsToolStripMenuItem2.Size = new System.Drawing.Size(171, 22);
            this.m_saveSettingsToolStripMenuItem2.Text = "&Write settings";
            // 
            // m_btnCancel
            // 
            this.m_actionProvider.SetAction(this.m_btnCancel, null);
            this.m_btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(456, 350);
            this.m_btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 9;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            this.m_actionProvider.SetAction(this.m_btnOk, null);
            this.m_btnOk.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Location = new System.Drawing.Point(127, 350);
            this.m_btnOk.Margin = new System.Windows.Forms.Padding(10);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 8;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            // 
            // m_toolStripContainer
            // 
            // 
            // m_toolStripContainer.ContentPanel
            // 
            this.m_toolStripContainer.ContentPanel.Controls.Add(this.m_tlpDialog);
            this.m_toolStripContainer.ContentPanel.Size = new System.Drawing.Size(659, 383);
            this.m_toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainer.Location = new System.Drawing.Point(0, 24);
            this.m_toolStripContainer.Name = "m_toolStripContainer";
            this.m_toolStripContainer.Size = new System.Drawing.Size(659, 408);
            this.m_toolStripContainer.TabIndex = 2;
            this.m_toolStripContainer.Text = "m_toolStripContainer";
            // 
            // m_toolStripContainer.TopToolStripPanel
            // 
            this.m_toolStripContainer.TopToolStripPanel.Controls.Add(this.m_toolStrip);
            // 
            // m_tlpDialog
            // 
            this.m_tlpDialog.ColumnCount = 2;
            this.m_tlpDialog.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tlpDialog.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tlpDialog.Controls.Add(this.m_btnCancel, 1, 1);
            this.m_tlpDialog.Controls.Add(this.m_imageDisplayPanel, 0, 0);
            this.m_tlpDialog.Controls.Add(this.m_btnOk, 0, 1);
            this.m_tlpDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpDialog.Location = new System.Drawing.Point(0, 0);
            this.m_tlpDialog.Margin = new System.Windows.Forms.Padding(0);
            this.m_tlpDialog.Name = "m_tlpDialog";
            this.m_tlpDialog.RowCount = 2;
            this.m_tlpDialog.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpDialog.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpDialog.Size = new System.Drawing.Size(659, 383);
            this.m_tlpDialog.TabIndex = 1;
            // 
            // m_imageDisplayPanel
            // 
            this.m_imageDisplayPanel.AutoScroll = true;
            this.m_imageDisplayPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_tlpDialog.SetColumnSpan(this.m_imageDisplayPanel, 2);
            this.m_imageDisplayPanel.Controls.Add(this.m_pbCameraImage);
            this.m_imageDisplayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_imageDisplayPanel.Location = new System.Drawing.Point(0, 0);
            this.m_imageDisplayPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_imageDisplayPanel.Name = "m_imageDisplayPanel";
            this.m_imageDisplayPanel.Size = new System.Drawing.Size(659, 340);
            this.m_imageDisplayPanel.TabIndex = 1;
            this.m_imageDisplayPanel.SizeChanged += new System.EventHandler(this.OnImagePanelSizeChanged);
            // 
            // m_pbCameraImage
            // 
            this.m_pbCameraImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pbCameraImage.BackColor = System.Drawing.Color.White;
            this.m_pbCameraImage.DrawMode = LorbeVia.DrawMode.Direct;
            this.m_pbCameraImage.Location = new System.Drawing.Point(0, 0);
            this.m_pbCameraImage.Name = "m_pbCameraImage";
            this.m_pbCameraImage.Size = new System.Drawing.Size(655, 336);
            this.m_pbCameraImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_pbCameraImage.TabIndex = 0;
            this.m_pbCameraImage.TabStop = false;
            this.m_pbCameraImage.Text = "imageDisplay1";
            this.m_pbCameraImage.DoubleClick += new System.EventHandler(this.OnViewFullScreen);
            this.m_pbCameraImage.SizeChanged += new System.EventHandler(this.OnCameraImageSizeChanged);
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.ClickThrough = true;
            this.m_toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btnFullScreen,
            this.m_btnRecordVideo,
            this.m_btnSaveImage,
            this.m_sepSettingsButton,
            this.m_btnSettings,
            this.m_btnLoadSettings,
            this.m_btnSaveSettings,
            toolStripSeparator2,
            this.m_btnContinuousShot,
            this.m_btnMultiShot,
            this.m_btnSingleShot,
            this.m_btnStop});
            this.m_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Size = new System.Drawing.Size(659, 25);
            this.m_toolStrip.Stretch = true;
            this.m_toolStrip.TabIndex = 1;
            // 
            // m_btnFullScreen
            // 
            this.m_actionProvider.SetAction(this.m_btnFullScreen, this.m_actViewFullScreen);
            this.m_btnFullScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnFullScreen.Image = global::SelviNex.Properties.Resources.FullScreen;
            this.m_btnFullScreen.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnFullScreen.Name = "m_btnFullScreen";
            this.m_btnFullScreen.Size = new System.Drawing.Size(23, 22);
            this.m_btnFullScreen.Text = "&Full screen";
            // 
            // m_btnRecordVideo
            // 
            this.m_actionProvider.SetAction(this.m_btnRecordVideo, this.m_actRecordVideo);
            this.m_btnRecordVideo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnRecordVideo.Image = global::SelviNex.Properties.Resources.RedLed;
            this.m_btnRecordVideo.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnRecordVideo.Name = "m_btnRecordVideo";
            this.m_btnRecordVideo.Size = new System.Drawing.Size(23, 22);
            this.m_btnRecordVideo.Text = "Record &video";
            this.m_btnRecordVideo.ToolTipText = "Record video";
            // 
            // m_btnSaveImage
            // 
            this.m_actionProvider.SetAction(this.m_btnSaveImage, this.m_actSaveImage);
            this.m_btnSaveImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnSaveImage.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSaveImage.Image")));
            this.m_btnSaveImage.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnSaveImage.Name = "m_btnSaveImage";
            this.m_btnSaveImage.Size = new System.Drawing.Size(23, 22);
            this.m_btnSaveImage.Text = "Save &image";
            // 
            // m_sepSettingsButton
            // 
            this.m_actionProvider.SetAction(this.m_sepSettingsButton, null);
            this.m_sepSettingsButton.Name = "m_sepSettingsButton";
            this.m_sepSettingsButton.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btnSettings
            // 
            this.m_actionProvider.SetAction(this.m_btnSettings, this.m_actCameraSettings);
            this.m_btnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnSettings.Image = global::SelviNex.Properties.Resources.CameraSettings;
            this.m_btnSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnSettings.Name = "m_btnSettings";
            this.m_btnSettings.Size = new System.Drawing.Size(23, 22);
            this.m_btnSettings.Text = "&Settings";
            // 
            // m_btnLoadSettings
            // 
            this.m_actionProvider.SetAction(this.m_btnLoadSettings, this.m_actLoadSettings);
            this.m_btnLoadSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnLoadSettings.Image = ((System.Drawing.Image)(resources.GetObject("m_btnLoadSettings.Image")));
            this.m_btnLoadSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnLoadSettings.Name = "m_btnLoadSettings";
            this.m_btnLoadSettings.Size = new System.Drawing.Size(23, 22);
            this.m_btnLoadSettings.Text = "&Read settings";
            // 
            // m_btnSaveSettings
            // 
            this.m_actionProvider.SetAction(this.m_btnSaveSettings, this.m_actSaveSettings);
            this.m_btnSaveSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnSaveSettings.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSaveSettings.Image")));
            this.m_btnSaveSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnSaveSettings.Name = "m_btnSaveSettings";
            this.m_btnSaveSettings.Size = new System.Drawing.Size(23, 22);
            this.m_btnSaveSettings.Text = "&Write settings";
            // 
            // toolStripSeparator2
            // 
            this.m_actionProvider.SetAction(toolStripSeparator2, null);
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // m_btnContinuousShot
            // 
            this.m_actionProvider.SetAction(this.m_btnContinuousShot, this.m_actStartContinuous);
            this.m_btnContinuousShot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnContinuousShot.Image = global::SelviNex.Properties.Resources.ContinuousShot;
            this.m_btnContinuousShot.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnContinuousShot.Name = "m_btnContinuousShot";
            this.m_btnContinuousShot.Size = new System.Drawing.Size(23, 22);
            this.m_btnContinuousShot.Text = "&Free-run";
            // 
            // m_btnMultiShot
            // 
            this.m_actionProvider.SetAction(this.m_btnMultiShot, this.m_actStartMultishot);
            this.m_btnMultiShot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnMultiShot.Image = global::SelviNex.Properties.Resources.MultiShot;
            this.m_btnMultiShot.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnMultiShot.Name = "m_btnMultiShot";
            this.m_btnMultiShot.Size = new System.Drawing.Size(23, 22);
            this.m_btnMultiShot.Text = "&Multi-shot";
            // 
            // m_btnSingleShot
            // 
            this.m_actionProvider.SetAction(this.m_btnSingleShot, this.m_actStartSingleshot);
            this.m_btnSingleShot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnSingleShot.Image = global::SelviNex.Properties.Resources.SingleShot;
            this.m_btnSingleShot.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnSingleShot.Name = "m_btnSingleShot";
            this.m_btnSingleShot.Size = new System.Drawing.Size(23, 22);
            this.m_btnSingleShot.Text = "&One-shot";
            // 
            // m_btnStop
            // 
            this.m_actionProvider.SetAction(this.m_btnStop, this.m_actStop);
            this.m_btnStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btnStop.Image = global::SelviNex.Properties.Resources.Stop;
            this.m_btnStop.ImageTransparentColor = System.Drawing.Color.White;
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.Size = new System.Drawing.Size(23, 22);
            this.m_btnStop.Text = "Sto&p";
            // 
            // m_menuStrip
            // 
            this.m_menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_viewToolStripMenuItem,
            this.m_cameraToolStripMenuItem});
            this.m_menuStrip.Location = new System.Drawing.Point(0, 0);
            this.m_menuStrip.Name = "m_menuStrip";
            this.m_menuStrip.Size = new System.Drawing.Size(659, 24);
            this.m_menuStrip.TabIndex = 3;
            this.m_menuStrip.Text = "m_menuStrip";
            // 
            // m_dlgSaveImageAs
            // 
            this.m_dlgSaveImageAs.DefaultExt = "bmp";
            this.m_dlgSaveImageAs.Filter = resources.GetString("m_dlgSaveImageAs.Filter");
            this.m_dlgSaveImageAs.RestoreDirectory = true;
            this.m_dlgSaveImageAs.Title = "Save current image as";
            // 
            // m_recordBlinkTimer
            // 
            this.m_recordBlinkTimer.Enabled = true;
            this.m_recordBlinkTimer.Interval = 500;
            this.m_recordBlinkTimer.Tick += new System.EventHandler(this.OnRecordBlinkTimer_Tick);
            // 
            // m_videoConversionProgressTimer
            // 
            this.m_videoConversionProgressTimer.Interval = 250;
            this.m_videoConversionProgressTimer.Tick += new System.EventHandler(this.OnVideoConversionProgressTimer_Tick);
            // 
            // m_actionProvider
            // 
            this.m_actionProvider.Actions.Add(this.m_actViewFullScreen);
            this.m_actionProvider.Actions.Add(this.m_actCameraSettings);
            this.m_actionProvider.Actions.Add(this.m_actStartContinuous);
            this.m_actionProvider.Actions.Add(this.m_actStartMultishot);
            this.m_actionProvider.Actions.Add(this.m_actStartSingleshot);
            this.m_actionProvider.Actions.Add(this.m_actStop);
            this.m_actionProvider.Actions.Add(this.m_actLoadSettings);
            this.m_actionProvider.Actions.Add(this.m_actSaveSettings);
            this.m_actionProvider.Actions.Add(this.m_actSaveImage);
            this.m_actionProvider.Actions.Add(this.m_actRecordVideo);
            // 
            // m_actViewFullScreen
            // 
            this.m_actViewFullScreen.Image = global::SelviNex.Properties.Resources.FullScreen;
            this.m_actViewFullScreen.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actViewFullScreen.Text = "&Full screen";
            this.m_actViewFullScreen.Execute += new System.EventHandler(this.OnViewFullScreen);
            // 
            // m_actRecordVideo
            // 
            this.m_actRecordVideo.Image = global::SelviNex.Properties.Resources.RedLed;
            this.m_actRecordVideo.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actRecordVideo.Text = "Record &video";
            this.m_actRecordVideo.Execute += new System.EventHandler(this.OnRecordVideo);
            // 
            // m_actSaveImage
            // 
            this.m_actSaveImage.Image = ((System.Drawing.Image)(resources.GetObject("m_actSaveImage.Image")));
            this.m_actSaveImage.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actSaveImage.Text = "Save &image";
            this.m_actSaveImage.Execute += new System.EventHandler(this.OnViewSaveImage);
            // 
            // m_actCameraSettings
            // 
            this.m_actCameraSettings.Image = global::SelviNex.Properties.Resources.CameraSettings;
            this.m_actCameraSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actCameraSettings.Text = "&Settings";
            this.m_actCameraSettings.Execute += new System.EventHandler(this.OnCameraSettings);
            // 
            // m_actLoadSettings
            // 
            this.m_actLoadSettings.Image = ((System.Drawing.Image)(resources.GetObject("m_actLoadSettings.Image")));
            this.m_actLoadSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actLoadSettings.Text = "&Read settings";
            this.m_actLoadSettings.Execute += new System.EventHandler(this.OnLoadSettings);
            // 
            // m_actSaveSettings
            // 
            this.m_actSaveSettings.Image = ((System.Drawing.Image)(resources.GetObject("m_actSaveSettings.Image")));
            this.m_actSaveSettings.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actSaveSettings.Text = "&Write settings";
            this.m_actSaveSettings.Execute += new System.EventHandler(this.OnSaveSettings);
            // 
            // m_actStartContinuous
            // 
            this.m_actStartContinuous.Image = global::SelviNex.Properties.Resources.ContinuousShot;
            this.m_actStartContinuous.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actStartContinuous.Text = "&Free-run";
            this.m_actStartContinuous.Execute += new System.EventHandler(this.OnCameraStart);
            // 
            // m_actStartMultishot
            // 
            this.m_actStartMultishot.Image = global::SelviNex.Properties.Resources.MultiShot;
            this.m_actStartMultishot.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actStartMultishot.Text = "&Multi-shot";
            this.m_actStartMultishot.Execute += new System.EventHandler(this.OnCameraStart);
            // 
            // m_actStartSingleshot
            // 
            this.m_actStartSingleshot.Image = global::SelviNex.Properties.Resources.SingleShot;
            this.m_actStartSingleshot.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actStartSingleshot.Text = "&One-shot";
            this.m_actStartSingleshot.Execute += new System.EventHandler(this.OnCameraStart);
            // 
            // m_actStop
            // 
            this.m_actStop.Image = global::SelviNex.Properties.Resources.Stop;
            this.m_actStop.ImageTransparentColor = System.Drawing.Color.White;
            this.m_actStop.Text = "Sto&p";
            this.m_actStop.Execute += new System.EventHandler(this.OnCameraStop);
            // 
            // CameraImageForm
            // 
            this.AcceptButton = this.m_btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(659, 454);
            this.Controls.Add(this.m_toolStripContainer);
            this.Controls.Add(this.m_statusStrip);
            this.Controls.Add(this.m_menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(491, 175);
            this.Name = "CameraImageForm";
            this.Text = "CameraImageForm";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CameraImageForm_FormClosing);
            this.m_statusStrip.ResumeLayout(false);
            this.m_statusStrip.PerformLayout();
            this.m_toolStripContainer.ContentPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainer.ResumeLayout(false);
            this.m_toolStripContainer.PerformLayout();
            this.m_tlpDialog.ResumeLayout(false);
            this.m_imageDisplayPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pbCameraImage)).EndInit();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.m_menuStrip.ResumeLayout(false);
            this.m_menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_actionProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem m_viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripContainer m_toolStripContainer;
        private System.Windows.Forms.ToolStripMenuItem m_fullScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_cameraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_continuousShotToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_multiShotToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_singleShotToolStripMenuItem;
        private System.Windows.Forms.MenuStrip m_menuStrip;
        private LorbeVia.ToolStripEx m_toolStrip;
        private System.Windows.Forms.ToolStripButton m_btnFullScreen;
        private System.Windows.Forms.ToolStripButton m_btnContinuousShot;
        private System.Windows.Forms.ToolStripButton m_btnMultiShot;
        private System.Windows.Forms.ToolStripButton m_btnSingleShot;
        private System.Windows.Forms.ToolStripMenuItem m_settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton m_btnSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem m_resetToolStripMenuItem;
        private LorbeVia.PictureBoxEx m_pbCameraImage;
        private System.Windows.Forms.ToolStripMenuItem m_directDrawToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_smoothDrawToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sizeModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_centerImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_stretchImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel m_frameCountToolStripStatusValue;
        private System.Windows.Forms.ToolStripStatusLabel m_frameRateToolStripStatusValue;
        private System.Windows.Forms.ToolStripStatusLabel m_frameRateToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel m_frameCountToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton m_btnStop;
        private System.Windows.Forms.ToolStripMenuItem m_stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_zoomImageToolStripMenuItem;
        private System.Windows.Forms.Panel m_imageDisplayPanel;
        private System.Windows.Forms.ToolStripSeparator m_sepSettingsButton;
        private System.Windows.Forms.ToolStripSeparator m_sepSettingsMenuItem;
        private System.Windows.Forms.TableLayoutPanel m_tlpDialog;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.ToolStripStatusLabel m_speedGradeToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel m_speedGradeToolStripStatusValue;
        private Dalvador.Controls.Action m_actViewFullScreen;
        private Dalvador.Controls.Action m_actCameraSettings;
        private Dalvador.Controls.Action m_actStartContinuous;
        private Dalvador.Controls.Action m_actStartMultishot;
        private Dalvador.Controls.Action m_actStartSingleshot;
        private Dalvador.Controls.Action m_actStop;
        private Dalvador.Controls.ActionListProvider m_actionProvider;
        private Dalvador.Controls.Action m_actLoadSettings;
        private Dalvador.Controls.Action m_actSaveSettings;
        private Dalvador.Controls.Action m_actRecordVideo;
        private System.Windows.Forms.ToolStripMenuItem m_loadSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_saveSettingsToolStripMenuItem2;
        private System.Windows.Forms.ToolStripButton m_btnLoadSettings;
        private System.Windows.Forms.ToolStripButton m_btnSaveSettings;
        private System.Windows.Forms.StatusStrip m_statusStrip;
        private System.Windows.Forms.ToolStripMenuItem m_saveImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_saveImageAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton m_btnSaveImage;
        private Dalvador.Controls.Action m_actSaveImage;
        private System.Windows.Forms.SaveFileDialog m_dlgSaveImageAs;
        private System.Windows.Forms.ToolStripStatusLabel m_warningsToolStripStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem m_recordVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripStatusLabel m_recordVideoToolStripLabel;
        private System.Windows.Forms.Timer m_recordBlinkTimer;
        private System.Windows.Forms.Timer m_videoConversionProgressTimer;
        private System.Windows.Forms.ToolStripMenuItem m_recordingOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton m_btnRecordVideo;
        private System.Windows.Forms.ToolStripMenuItem m_viewHistogramToolStripMenuItem;
    }
}
