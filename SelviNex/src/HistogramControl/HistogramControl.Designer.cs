namespace HistogramControl
{
    partial class HistogramControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel m_tlpMain;
        private LineDiagram m_lineDiagram;
        private XAxisControl m_xAxisControl;
        private System.Windows.Forms.HScrollBar m_horizScrollBar;
        private System.Windows.Forms.VScrollBar m_vertScrollBar;
        private YAxisControl m_yAxisControl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ToolTip m_toolTipProvider;
        private System.Windows.Forms.TableLayoutPanel m_statisticPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Button m_btnCopy;
        private System.Windows.Forms.Panel m_panelColors;
        private System.Windows.Forms.CheckBox m_chbRed;
        private System.Windows.Forms.CheckBox m_chbGreen;
        private System.Windows.Forms.Label m_lblColors;
        private System.Windows.Forms.CheckBox m_chbBlue;
        private System.Windows.Forms.CheckBox m_chbAlpha;
        private System.Windows.Forms.Button m_btnSave;
        private System.Windows.Forms.Panel m_panelStatisticOptions;
        private System.Windows.Forms.CheckBox m_cbShowStatistics;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.m_xAxisControl = new XAxisControl();
            this.m_lineDiagram = new LineDiagram();
            this.m_horizScrollBar = new System.Windows.Forms.HScrollBar();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_panelColors = new System.Windows.Forms.Panel();
            this.m_chbRed = new System.Windows.Forms.CheckBox();
            this.m_chbGreen = new System.Windows.Forms.CheckBox();
            this.m_lblColors = new System.Windows.Forms.Label();
            this.m_chbBlue = new System.Windows.Forms.CheckBox();
            this.m_chbAlpha = new System.Windows.Forms.CheckBox();
            this.m_panelStatisticOptions = new System.Windows.Forms.Panel();
            this.m_cbShowStatistics = new System.Windows.Forms.CheckBox();
            this.m_btnSave = new System.Windows.Forms.Button();
            this.m_btnCopy = new System.Windows.Forms.Button();
            this.m_statisticPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.m_yAxisControl = new YAxisControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_vertScrollBar = new System.Windows.Forms.VScrollBar();
            this.m_toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.m_tlpMain.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.m_panelColors.SuspendLayout();
            this.m_panelStatisticOptions.SuspendLayout();
            this.m_statisticPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tlpMain
            // 
            this.m_tlpMain.ColumnCount = 3;
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpMain.Controls.Add(this.m_xAxisControl, 2, 3);
            this.m_tlpMain.Controls.Add(this.m_lineDiagram, 2, 1);
            this.m_tlpMain.Controls.Add(this.m_horizScrollBar, 2, 2);
            this.m_tlpMain.Controls.Add(this.flowLayoutPanel4, 0, 0);
            this.m_tlpMain.Controls.Add(this.m_statisticPanel, 0, 4);
            this.m_tlpMain.Controls.Add(this.m_yAxisControl, 0, 1);
            this.m_tlpMain.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.m_tlpMain.Controls.Add(this.m_vertScrollBar, 1, 1);
            this.m_tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpMain.Location = new System.Drawing.Point(0, 0);
            this.m_tlpMain.Name = "m_tlpMain";
            this.m_tlpMain.RowCount = 5;
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMain.Size = new System.Drawing.Size(364, 399);
            this.m_tlpMain.TabIndex = 2;
            // 
            // m_xAxisControl
            // 
            this.m_xAxisControl.DataProvider = null;
            this.m_xAxisControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_xAxisControl.Location = new System.Drawing.Point(71, 270);
            this.m_xAxisControl.Name = "m_xAxisControl";
            this.m_xAxisControl.Size = new System.Drawing.Size(290, 34);
            this.m_xAxisControl.TabIndex = 1;
            this.m_xAxisControl.Text = "xAxisControl1";
            // 
            // m_lineDiagram
            // 
            this.m_lineDiagram.Cursor = System.Windows.Forms.Cursors.Cross;
            this.m_lineDiagram.DataProvider = null;
            this.m_lineDiagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lineDiagram.Location = new System.Drawing.Point(71, 72);
            this.m_lineDiagram.Name = "m_lineDiagram";
            this.m_lineDiagram.Size = new System.Drawing.Size(290, 172);
            this.m_lineDiagram.TabIndex = 0;
            this.m_lineDiagram.Text = "lineDiagram1";
            this.m_lineDiagram.MouseLeave += new System.EventHandler(this.OnLineDiagram_MouseLeave);
            this.m_lineDiagram.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnLineDiagram_MouseMove);
            this.m_lineDiagram.SizeChanged += new System.EventHandler(this.OnLineDiagram_SizeChanged);
            // 
            // m_horizScrollBar
            // 
            this.m_horizScrollBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_horizScrollBar.Location = new System.Drawing.Point(68, 247);
            this.m_horizScrollBar.Name = "m_horizScrollBar";
            this.m_horizScrollBar.Size = new System.Drawing.Size(296, 20);
            this.m_horizScrollBar.TabIndex = 2;
            this.m_horizScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnHorizScrollBar_Scroll);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.m_tlpMain.SetColumnSpan(this.flowLayoutPanel4, 3);
            this.flowLayoutPanel4.Controls.Add(this.m_panelColors);
            this.flowLayoutPanel4.Controls.Add(this.m_panelStatisticOptions);
            this.flowLayoutPanel4.Controls.Add(this.m_btnSave);
            this.flowLayoutPanel4.Controls.Add(this.m_btnCopy);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(287, 63);
            this.flowLayoutPanel4.TabIndex = 8;
            // 
            // m_panelColors
            // 
            this.m_panelColors.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_panelColors.AutoSize = true;
            this.m_panelColors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelColors.Controls.Add(this.m_chbRed);
            this.m_panelColors.Controls.Add(this.m_chbGreen);
            this.m_panelColors.Controls.Add(this.m_lblColors);
            this.m_panelColors.Controls.Add(this.m_chbBlue);
            this.m_panelColors.Controls.Add(this.m_chbAlpha);
            this.m_panelColors.Location = new System.Drawing.Point(3, 3);
            this.m_panelColors.Name = "m_panelColors";
            this.m_panelColors.Size = new System.Drawing.Size(281, 25);
            this.m_panelColors.TabIndex = 0;
            // 
            // m_chbRed
            // 
            this.m_chbRed.AutoSize = true;
            this.m_chbRed.Checked = true;
            this.m_chbRed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chbRed.Location = new System.Drawing.Point(53, 3);
            this.m_chbRed.Name = "m_chbRed";
            this.m_chbRed.Size = new System.Drawing.Size(46, 17);
            this.m_chbRed.TabIndex = 0;
            this.m_chbRed.Text = "&Red";
            this.m_chbRed.UseVisualStyleBackColor = true;
            this.m_chbRed.CheckedChanged += new System.EventHandler(this.OnColor_CheckedChanged);
            // 
            // m_chbGreen
            // 
            this.m_chbGreen.AutoSize = true;
            this.m_chbGreen.Checked = true;
            this.m_chbGreen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chbGreen.Location = new System.Drawing.Point(105, 3);
            this.m_chbGreen.Name = "m_chbGreen";
            this.m_chbGreen.Size = new System.Drawing.Size(55, 17);
            this.m_chbGreen.TabIndex = 0;
            this.m_chbGreen.Text = "&Green";
            this.m_chbGreen.UseVisualStyleBackColor = true;
            this.m_chbGreen.CheckedChanged += new System.EventHandler(this.OnColor_CheckedChanged);
            // 
            // m_lblColors
            // 
            this.m_lblColors.AutoSize = true;
            this.m_lblColors.Location = new System.Drawing.Point(3, 4);
            this.m_lblColors.Margin = new System.Windows.Forms.Padding(3, 0, 23, 0);
            this.m_lblColors.Name = "m_lblColors";
            this.m_lblColors.Size = new System.Drawing.Size(36, 13);
            this.m_lblColors.TabIndex = 6;
            this.m_lblColors.Text = "Colors";
            // 
            // m_chbBlue
            // 
            this.m_chbBlue.AutoSize = true;
            this.m_chbBlue.Checked = true;
            this.m_chbBlue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chbBlue.Location = new System.Drawing.Point(160, 3);
            this.m_chbBlue.Name = "m_chbBlue";
            this.m_chbBlue.Size = new System.Drawing.Size(47, 17);
            this.m_chbBlue.TabIndex = 0;
            this.m_chbBlue.Text = "&Blue";
            this.m_chbBlue.UseVisualStyleBackColor = true;
            this.m_chbBlue.CheckedChanged += new System.EventHandler(this.OnColor_CheckedChanged);
            // 
            // m_chbAlpha
            // 
            this.m_chbAlpha.AutoSize = true;
            this.m_chbAlpha.Checked = true;
            this.m_chbAlpha.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chbAlpha.Location = new System.Drawing.Point(223, 3);
            this.m_chbAlpha.Margin = new System.Windows.Forms.Padding(13, 3, 3, 3);
            this.m_chbAlpha.Name = "m_chbAlpha";
            this.m_chbAlpha.Size = new System.Drawing.Size(53, 17);
            this.m_chbAlpha.TabIndex = 0;
            this.m_chbAlpha.Text = "Al&pha";
            this.m_chbAlpha.UseVisualStyleBackColor = true;
            this.m_chbAlpha.CheckedChanged += new System.EventHandler(this.OnColor_CheckedChanged);
            // 
            // m_panelStatisticOptions
            // 
            this.m_panelStatisticOptions.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_panelStatisticOptions.AutoSize = true;
            this.m_panelStatisticOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelStatisticOptions.Controls.Add(this.m_cbShowStatistics);
            this.m_panelStatisticOptions.Location = new System.Drawing.Point(3, 34);
            this.m_panelStatisticOptions.Name = "m_panelStatisticOptions";
            this.m_panelStatisticOptions.Size = new System.Drawing.Size(82, 26);
            this.m_panelStatisticOptions.TabIndex = 4;
            // 
            // m_cbShowStatistics
            // 
            this.m_cbShowStatistics.AutoSize = true;
            this.m_cbShowStatistics.Location = new System.Drawing.Point(9, 4);
            this.m_cbShowStatistics.Name = "m_cbShowStatistics";
            this.m_cbShowStatistics.Size = new System.Drawing.Size(68, 17);
            this.m_cbShowStatistics.TabIndex = 3;
            this.m_cbShowStatistics.Text = "Statistics";
            this.m_cbShowStatistics.UseVisualStyleBackColor = true;
            this.m_cbShowStatistics.CheckedChanged += new System.EventHandler(this.OnShowStatistics_CheckedChanged);
            // 
            // m_btnSave
            // 
            this.m_btnSave.AutoSize = true;
            this.m_btnSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_btnSave.Image = global::HistogramControl.Properties.Resources.Save;
            this.m_btnSave.Location = new System.Drawing.Point(91, 34);
            this.m_btnSave.Name = "m_btnSave";
            this.m_btnSave.Size = new System.Drawing.Size(22, 22);
            this.m_btnSave.TabIndex = 1;
            this.m_btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_toolTipProvider.SetToolTip(this.m_btnSave, "Save as csv file");
            this.m_btnSave.UseVisualStyleBackColor = true;
            this.m_btnSave.Click += new System.EventHandler(this.OnSave_Click);
            // 
            // m_btnCopy
            // 
            this.m_btnCopy.AutoSize = true;
            this.m_btnCopy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_btnCopy.Image = global::HistogramControl.Properties.Resources.Clipboard16;
            this.m_btnCopy.Location = new System.Drawing.Point(119, 34);
            this.m_btnCopy.Name = "m_btnCopy";
            this.m_btnCopy.Size = new System.Drawing.Size(22, 22);
            this.m_btnCopy.TabIndex = 2;
            this.m_btnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_toolTipProvider.SetToolTip(this.m_btnCopy, "Copy to clipboard");
            this.m_btnCopy.UseVisualStyleBackColor = true;
            this.m_btnCopy.Click += new System.EventHandler(this.OnCopy_Click);
            // 
            // m_statisticPanel
            // 
            this.m_statisticPanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_statisticPanel.AutoSize = true;
            this.m_statisticPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.m_statisticPanel.ColumnCount = 5;
            this.m_tlpMain.SetColumnSpan(this.m_statisticPanel, 3);
            this.m_statisticPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_statisticPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.m_statisticPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.m_statisticPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.m_statisticPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this.m_statisticPanel.Controls.Add(this.label1, 0, 1);
            this.m_statisticPanel.Controls.Add(this.label5, 1, 0);
            this.m_statisticPanel.Controls.Add(this.label6, 2, 0);
            this.m_statisticPanel.Controls.Add(this.label7, 3, 0);
            this.m_statisticPanel.Controls.Add(this.label8, 4, 0);
            this.m_statisticPanel.Controls.Add(this.label15, 1, 1);
            this.m_statisticPanel.Controls.Add(this.label16, 2, 1);
            this.m_statisticPanel.Controls.Add(this.label17, 3, 1);
            this.m_statisticPanel.Controls.Add(this.label18, 4, 1);
            this.m_statisticPanel.Location = new System.Drawing.Point(6, 322);
            this.m_statisticPanel.Margin = new System.Windows.Forms.Padding(6, 15, 3, 15);
            this.m_statisticPanel.Name = "m_statisticPanel";
            this.m_statisticPanel.RowCount = 2;
            this.m_statisticPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_statisticPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_statisticPanel.Size = new System.Drawing.Size(348, 62);
            this.m_statisticPanel.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 41);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mono";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(53, 10);
            this.label5.Margin = new System.Windows.Forms.Padding(3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Minimum";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(124, 10);
            this.label6.Margin = new System.Windows.Forms.Padding(3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Average";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(193, 10);
            this.label7.Margin = new System.Windows.Forms.Padding(3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Maximum";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(276, 4);
            this.label8.Margin = new System.Windows.Forms.Padding(3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(50, 26);
            this.label8.TabIndex = 0;
            this.label8.Text = "Standard deviation";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label15
            // 
            this.label15.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label15.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label15.Location = new System.Drawing.Point(47, 37);
            this.label15.Margin = new System.Windows.Forms.Padding(3);
            this.label15.Name = "label15";
            this.label15.Padding = new System.Windows.Forms.Padding(3);
            this.label15.Size = new System.Drawing.Size(60, 21);
            this.label15.TabIndex = 0;
            this.label15.Text = "12345.67";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label16
            // 
            this.label16.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label16.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label16.Location = new System.Drawing.Point(118, 37);
            this.label16.Margin = new System.Windows.Forms.Padding(3);
            this.label16.Name = "label16";
            this.label16.Padding = new System.Windows.Forms.Padding(3);
            this.label16.Size = new System.Drawing.Size(60, 21);
            this.label16.TabIndex = 0;
            this.label16.Text = "12345.67";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label17
            // 
            this.label17.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label17.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label17.Location = new System.Drawing.Point(189, 37);
            this.label17.Margin = new System.Windows.Forms.Padding(3);
            this.label17.Name = "label17";
            this.label17.Padding = new System.Windows.Forms.Padding(3);
            this.label17.Size = new System.Drawing.Size(60, 21);
            this.label17.TabIndex = 0;
            this.label17.Text = "12345.67";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label18
            // 
            this.label18.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label18.Location = new System.Drawing.Point(271, 37);
            this.label18.Margin = new System.Windows.Forms.Padding(3);
            this.label18.Name = "label18";
            this.label18.Padding = new System.Windows.Forms.Padding(3);
            this.label18.Size = new System.Drawing.Size(60, 21);
            this.label18.TabIndex = 0;
            this.label18.Text = "12345.67";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_yAxisControl
            // 
            this.m_yAxisControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.m_yAxisControl.DataProvider = null;
            this.m_yAxisControl.Location = new System.Drawing.Point(3, 72);
            this.m_yAxisControl.Name = "m_yAxisControl";
            this.m_yAxisControl.Size = new System.Drawing.Size(42, 172);
            this.m_yAxisControl.TabIndex = 4;
            this.m_yAxisControl.Text = "yAxisControl1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.flowLayoutPanel1.AutoSize = true;
            this.m_tlpMain.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 257);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(0, 0);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // m_vertScrollBar
            // 
            this.m_vertScrollBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_vertScrollBar.Location = new System.Drawing.Point(48, 69);
            this.m_vertScrollBar.Name = "m_vertScrollBar";
            this.m_vertScrollBar.Size = new System.Drawing.Size(20, 178);
            this.m_vertScrollBar.TabIndex = 3;
            this.m_vertScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnVertScrollBar_Scroll);
            // 
            // HistogramControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tlpMain);
            this.MinimumSize = new System.Drawing.Size(362, 399);
            this.Name = "HistogramControl";
            this.Size = new System.Drawing.Size(364, 399);
            this.m_tlpMain.ResumeLayout(false);
            this.m_tlpMain.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.m_panelColors.ResumeLayout(false);
            this.m_panelColors.PerformLayout();
            this.m_panelStatisticOptions.ResumeLayout(false);
            this.m_panelStatisticOptions.PerformLayout();
            this.m_statisticPanel.ResumeLayout(false);
            this.m_statisticPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
