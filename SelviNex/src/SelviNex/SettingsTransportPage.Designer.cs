namespace SelviNex {
    partial class SettingsTransportPage {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                m_camera.ImageFormatChangedEvent -= new Camera.ImageFormatChangedHandler(OnImageFormatChanged);
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.m_tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblBusSpeed = new System.Windows.Forms.Label();
            this.m_udcTrbFrameBufferCount = new LorbeVia.UdcTrbControl();
            this.m_lblFrameBufferCount = new System.Windows.Forms.Label();
            this.m_udcTrbBusLoad = new LorbeVia.UdcTrbControl();
            this.m_lblBusLoad = new System.Windows.Forms.Label();
            this.m_lbBusSpeed = new System.Windows.Forms.ListBox();
            this.m_lblCurrentSpeedBit = new System.Windows.Forms.Label();
            this.m_lblCurrSpeedUnitsBit = new System.Windows.Forms.Label();
            this.m_lblCurrSpeedUnitsByte = new System.Windows.Forms.Label();
            this.m_lblCurrentSpeedByte = new System.Windows.Forms.Label();
            this.m_lblCurrentSpeedFps = new System.Windows.Forms.Label();
            this.m_lblCurrentSpeedFpsHeader = new System.Windows.Forms.Label();
            this.m_lbl1394PacketSize = new System.Windows.Forms.Label();
            this.m_lbl1394PacketSizeValue = new System.Windows.Forms.Label();
            this.m_lblNetworkPacketSize = new System.Windows.Forms.Label();
            this.m_ctrlNetworkPacketSize = new MiviRio.UniApiFeatureControl();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tlpMain
            // 
            this.m_tlpMain.ColumnCount = 4;
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 82F));
            this.m_tlpMain.Controls.Add(this.m_lblBusSpeed, 0, 6);
            this.m_tlpMain.Controls.Add(this.m_udcTrbFrameBufferCount, 1, 0);
            this.m_tlpMain.Controls.Add(this.m_udcTrbBusLoad, 1, 1);
            this.m_tlpMain.Controls.Add(this.m_lbBusSpeed, 1, 6);
            this.m_tlpMain.Controls.Add(this.m_lblCurrentSpeedBit, 2, 1);
            this.m_tlpMain.Controls.Add(this.m_lblCurrSpeedUnitsBit, 3, 1);
            this.m_tlpMain.Controls.Add(this.m_lblCurrSpeedUnitsByte, 3, 2);
            this.m_tlpMain.Controls.Add(this.m_lblCurrentSpeedByte, 2, 2);
            this.m_tlpMain.Controls.Add(this.m_lblCurrentSpeedFps, 3, 3);
            this.m_tlpMain.Controls.Add(this.m_lblFrameBufferCount, 0, 0);
            this.m_tlpMain.Controls.Add(this.m_lblBusLoad, 0, 1);
            this.m_tlpMain.Controls.Add(this.m_lblCurrentSpeedFpsHeader, 2, 3);
            this.m_tlpMain.Controls.Add(this.m_lbl1394PacketSize, 0, 4);
            this.m_tlpMain.Controls.Add(this.m_lbl1394PacketSizeValue, 1, 4);
            this.m_tlpMain.Controls.Add(this.m_lblNetworkPacketSize, 0, 5);
            this.m_tlpMain.Controls.Add(this.m_ctrlNetworkPacketSize, 1, 5);
            this.m_tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpMain.Location = new System.Drawing.Point(3, 3);
            this.m_tlpMain.Name = "m_tlpMain";
            this.m_tlpMain.RowCount = 8;
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.Size = new System.Drawing.Size(516, 243);
            this.m_tlpMain.TabIndex = 0;
            // 
            // m_lblBusSpeed
            // 
            this.m_lblBusSpeed.AutoSize = true;
            this.m_lblBusSpeed.Location = new System.Drawing.Point(3, 183);
            this.m_lblBusSpeed.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblBusSpeed.Name = "m_lblBusSpeed";
            this.m_lblBusSpeed.Size = new System.Drawing.Size(68, 13);
            this.m_lblBusSpeed.TabIndex = 3;
            this.m_lblBusSpeed.Text = "&Speed grade";
            this.m_lblBusSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_udcTrbFrameBufferCount
            // 
            this.m_udcTrbFrameBufferCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbFrameBufferCount.Label = null;
            this.m_udcTrbFrameBufferCount.Location = new System.Drawing.Point(106, 3);
            this.m_udcTrbFrameBufferCount.Maximum = 16;
            this.m_udcTrbFrameBufferCount.Minimum = 3;
            this.m_udcTrbFrameBufferCount.Name = "m_udcTrbFrameBufferCount";
            this.m_udcTrbFrameBufferCount.Size = new System.Drawing.Size(231, 42);
            this.m_udcTrbFrameBufferCount.TabIndex = 1;
            this.m_udcTrbFrameBufferCount.Unit = null;
            this.m_udcTrbFrameBufferCount.Value = 3;
            this.m_udcTrbFrameBufferCount.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnFrameBufferCountChanged);
            // 
            // m_lblFrameBufferCount
            // 
            this.m_lblFrameBufferCount.Location = new System.Drawing.Point(3, 3);
            this.m_lblFrameBufferCount.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblFrameBufferCount.Name = "m_lblFrameBufferCount";
            this.m_lblFrameBufferCount.Size = new System.Drawing.Size(67, 26);
            this.m_lblFrameBufferCount.TabIndex = 0;
            this.m_lblFrameBufferCount.Text = "Frame &buffer (PC side)";
            this.m_lblFrameBufferCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_udcTrbBusLoad
            // 
            this.m_udcTrbBusLoad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbBusLoad.Label = null;
            this.m_udcTrbBusLoad.Location = new System.Drawing.Point(106, 51);
            this.m_udcTrbBusLoad.Maximum = 1000;
            this.m_udcTrbBusLoad.Minimum = 1;
            this.m_udcTrbBusLoad.Name = "m_udcTrbBusLoad";
            this.m_tlpMain.SetRowSpan(this.m_udcTrbBusLoad, 3);
            this.m_udcTrbBusLoad.Size = new System.Drawing.Size(231, 54);
            this.m_udcTrbBusLoad.TabIndex = 2;
            this.m_udcTrbBusLoad.Unit = "";
            this.m_udcTrbBusLoad.Value = 500;
            this.m_udcTrbBusLoad.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnBusLoadChanged);
            this.m_udcTrbBusLoad.EnabledChanged += new System.EventHandler(this.OnBusLoadEnabledChanged);
            // 
            // m_lblBusLoad
            // 
            this.m_lblBusLoad.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblBusLoad.AutoSize = true;
            this.m_lblBusLoad.Location = new System.Drawing.Point(3, 51);
            this.m_lblBusLoad.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblBusLoad.Name = "m_lblBusLoad";
            this.m_lblBusLoad.Size = new System.Drawing.Size(92, 13);
            this.m_lblBusLoad.TabIndex = 0;
            this.m_lblBusLoad.Text = "Bus &load [permille]";
            this.m_lblBusLoad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lbBusSpeed
            // 
            this.m_lbBusSpeed.FormattingEnabled = true;
            this.m_lbBusSpeed.Location = new System.Drawing.Point(106, 183);
            this.m_lbBusSpeed.Name = "m_lbBusSpeed";
            this.m_lbBusSpeed.Size = new System.Drawing.Size(46, 56);
            this.m_lbBusSpeed.TabIndex = 4;
            this.m_lbBusSpeed.SelectedIndexChanged += new System.EventHandler(this.OnBusSpeedChanged);
            // 
            // m_lblCurrentSpeedBit
            // 
            this.m_lblCurrentSpeedBit.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_lblCurrentSpeedBit.AutoSize = true;
            this.m_lblCurrentSpeedBit.Location = new System.Drawing.Point(359, 51);
            this.m_lblCurrentSpeedBit.Name = "m_lblCurrentSpeedBit";
            this.m_lblCurrentSpeedBit.Size = new System.Drawing.Size(72, 13);
            this.m_lblCurrentSpeedBit.TabIndex = 5;
            this.m_lblCurrentSpeedBit.Text = "current speed";
            this.m_lblCurrentSpeedBit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblCurrSpeedUnitsBit
            // 
            this.m_lblCurrSpeedUnitsBit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblCurrSpeedUnitsBit.AutoSize = true;
            this.m_lblCurrSpeedUnitsBit.Location = new System.Drawing.Point(437, 51);
            this.m_lblCurrSpeedUnitsBit.Name = "m_lblCurrSpeedUnitsBit";
            this.m_lblCurrSpeedUnitsBit.Size = new System.Drawing.Size(37, 13);
            this.m_lblCurrSpeedUnitsBit.TabIndex = 5;
            this.m_lblCurrSpeedUnitsBit.Text = "Mbit/s";
            this.m_lblCurrSpeedUnitsBit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCurrSpeedUnitsByte
            // 
            this.m_lblCurrSpeedUnitsByte.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblCurrSpeedUnitsByte.AutoSize = true;
            this.m_lblCurrSpeedUnitsByte.Location = new System.Drawing.Point(437, 71);
            this.m_lblCurrSpeedUnitsByte.Name = "m_lblCurrSpeedUnitsByte";
            this.m_lblCurrSpeedUnitsByte.Size = new System.Drawing.Size(47, 13);
            this.m_lblCurrSpeedUnitsByte.TabIndex = 5;
            this.m_lblCurrSpeedUnitsByte.Text = "MByte/s";
            this.m_lblCurrSpeedUnitsByte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCurrentSpeedByte
            // 
            this.m_lblCurrentSpeedByte.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_lblCurrentSpeedByte.AutoSize = true;
            this.m_lblCurrentSpeedByte.Location = new System.Drawing.Point(359, 71);
            this.m_lblCurrentSpeedByte.Name = "m_lblCurrentSpeedByte";
            this.m_lblCurrentSpeedByte.Size = new System.Drawing.Size(72, 13);
            this.m_lblCurrentSpeedByte.TabIndex = 5;
            this.m_lblCurrentSpeedByte.Text = "current speed";
            this.m_lblCurrentSpeedByte.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblCurrentSpeedFps
            // 
            this.m_lblCurrentSpeedFps.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblCurrentSpeedFps.AutoSize = true;
            this.m_lblCurrentSpeedFps.Location = new System.Drawing.Point(439, 91);
            this.m_lblCurrentSpeedFps.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblCurrentSpeedFps.Name = "m_lblCurrentSpeedFps";
            this.m_lblCurrentSpeedFps.Size = new System.Drawing.Size(72, 13);
            this.m_lblCurrentSpeedFps.TabIndex = 5;
            this.m_lblCurrentSpeedFps.Text = "10000.00 fps.";
            this.m_lblCurrentSpeedFps.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCurrentSpeedFpsHeader
            // 
            this.m_lblCurrentSpeedFpsHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblCurrentSpeedFpsHeader.AutoSize = true;
            this.m_lblCurrentSpeedFpsHeader.Location = new System.Drawing.Point(343, 91);
            this.m_lblCurrentSpeedFpsHeader.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblCurrentSpeedFpsHeader.Name = "m_lblCurrentSpeedFpsHeader";
            this.m_lblCurrentSpeedFpsHeader.Size = new System.Drawing.Size(79, 13);
            this.m_lblCurrentSpeedFpsHeader.TabIndex = 5;
            this.m_lblCurrentSpeedFpsHeader.Text = "max. frame rate";
            this.m_lblCurrentSpeedFpsHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lbl1394PacketSize
            // 
            this.m_lbl1394PacketSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lbl1394PacketSize.AutoSize = true;
            this.m_lbl1394PacketSize.Location = new System.Drawing.Point(3, 111);
            this.m_lbl1394PacketSize.Margin = new System.Windows.Forms.Padding(3);
            this.m_lbl1394PacketSize.Name = "m_lbl1394PacketSize";
            this.m_lbl1394PacketSize.Size = new System.Drawing.Size(88, 13);
            this.m_lbl1394PacketSize.TabIndex = 5;
            this.m_lbl1394PacketSize.Text = "1394 packet size";
            this.m_lbl1394PacketSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lbl1394PacketSizeValue
            // 
            this.m_lbl1394PacketSizeValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lbl1394PacketSizeValue.AutoSize = true;
            this.m_lbl1394PacketSizeValue.Location = new System.Drawing.Point(106, 111);
            this.m_lbl1394PacketSizeValue.Margin = new System.Windows.Forms.Padding(3);
            this.m_lbl1394PacketSizeValue.Name = "m_lbl1394PacketSizeValue";
            this.m_lbl1394PacketSizeValue.Size = new System.Drawing.Size(31, 13);
            this.m_lbl1394PacketSizeValue.TabIndex = 5;
            this.m_lbl1394PacketSizeValue.Text = "8192";
            this.m_lbl1394PacketSizeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblNetworkPacketSize
            // 
            this.m_lblNetworkPacketSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblNetworkPacketSize.AutoSize = true;
            this.m_lblNetworkPacketSize.Location = new System.Drawing.Point(3, 141);
            this.m_lblNetworkPacketSize.Name = "m_lblNetworkPacketSize";
            this.m_lblNetworkPacketSize.Size = new System.Drawing.Size(86, 26);
            this.m_lblNetworkPacketSize.TabIndex = 7;
            this.m_lblNetworkPacketSize.Text = "Network packet size (MTU)";
            // 
            // m_ctrlNetworkPacketSize
            // 
            this.m_ctrlNetworkPacketSize.AutoEnabled = true;
            this.m_ctrlNetworkPacketSize.AutoUpdateMode = true;
            this.m_tlpMain.SetColumnSpan(this.m_ctrlNetworkPacketSize, 3);
            this.m_ctrlNetworkPacketSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctrlNetworkPacketSize.Feature = AlliedVisionTech.UniFoundationNet.enUniFeature.GevSCPSPacketSize;
            this.m_ctrlNetworkPacketSize.HideUnsupportedElements = false;
            this.m_ctrlNetworkPacketSize.Label = null;
            this.m_ctrlNetworkPacketSize.Location = new System.Drawing.Point(106, 131);
            this.m_ctrlNetworkPacketSize.Maximum = 100000;
            this.m_ctrlNetworkPacketSize.Minimum = 0;
            this.m_ctrlNetworkPacketSize.MinimumSize = new System.Drawing.Size(350, 37);
            this.m_ctrlNetworkPacketSize.Name = "m_ctrlNetworkPacketSize";
            this.m_ctrlNetworkPacketSize.OnePushEnabled = true;
            this.m_ctrlNetworkPacketSize.OnOffEnabled = true;
            this.m_ctrlNetworkPacketSize.Size = new System.Drawing.Size(407, 46);
            this.m_ctrlNetworkPacketSize.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
            this.m_ctrlNetworkPacketSize.TabIndex = 6;
            this.m_ctrlNetworkPacketSize.Value = 0;
            this.m_ctrlNetworkPacketSize.ValueChanged += new MiviRio.CameraFeatureControl.ValueChangedHandler(this.OnNetworkPacketSize_ValueChanged);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // SettingsTransportPage
            // 
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(522, 249);
            this.Controls.Add(this.m_tlpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(522, 249);
            this.Name = "SettingsTransportPage";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "Image Transport";
            this.m_tlpMain.ResumeLayout(false);
            this.m_tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_lblFrameBufferCount;
        private LorbeVia.UdcTrbControl m_udcTrbFrameBufferCount;
        private LorbeVia.UdcTrbControl m_udcTrbBusLoad;
        private System.Windows.Forms.Label m_lblBusSpeed;
        private System.Windows.Forms.ListBox m_lbBusSpeed;
        private System.Windows.Forms.Label m_lblCurrentSpeedBit;
        private System.Windows.Forms.Label m_lblCurrSpeedUnitsBit;
        private System.Windows.Forms.Label m_lblCurrSpeedUnitsByte;
        private System.Windows.Forms.Label m_lblCurrentSpeedByte;
        private System.Windows.Forms.Label m_lblCurrentSpeedFps;
        private System.Windows.Forms.Label m_lblBusLoad;
        private System.Windows.Forms.Label m_lbl1394PacketSize;
        private System.Windows.Forms.Label m_lbl1394PacketSizeValue;
        private System.Windows.Forms.Label m_lblCurrentSpeedFpsHeader;
        private MiviRio.UniApiFeatureControl m_ctrlNetworkPacketSize;
        private System.Windows.Forms.Label m_lblNetworkPacketSize;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.TableLayoutPanel m_tlpMain;
    }
}
