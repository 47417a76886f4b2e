/*
 * Builds a camera settings page for placing and sizing the auto function AOI and for setting lower
 * and upper auto shutter limits. The constructor checks the camera for the needed features and
 * stores support flags. UpdateValuesFromCamera then copies camera values into the controls, and
 * UpdateControls enables controls from those flags and the On box. User edits go back through
 * event handlers: the check boxes change the status of the width feature, the AOI control writes
 * X, Y, width and height, and the shutter boxes write both limits. A camera format change
 * re-bounds the AOI to the new image size, and Dispose removes that subscription.
 */
using System;

namespace SelviNex
{
  /// <summary>
  /// Settings page for the auto function AOI and the auto shutter limits. Every camera write is
  /// skipped while m_inUpdate is set, so values read from the camera are never written back.
  /// </summary>
  class SettingsAutofunctionPage : SelviNex.CameraPageBase
  {
      /// <summary>
      /// Unsubscribes from the camera's format-change event before the components are disposed, so
      /// the camera stops calling OnFormatChanged on this page.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
          if (disposing)
          {
              m_camera.ImageFormatChangedEvent -= OnFormatChanged;
          }
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      /// <summary>
      /// Builds a two-column table with a fixed 103-pixel label column and a stretching content
      /// column. Row 0 holds the On and display boxes, the stretching row 1 holds the AOI control,
      /// row 2 holds the position and size boxes, and row 4 holds the shutter range. Row 3 holds
      /// nothing. Both check boxes, both shutter boxes and both Current buttons share one handler
      /// per pair, and each handler tells the pair apart by sender.
      /// </summary>
      private void InitializeComponent()
      {
          this.components = new System.ComponentModel.Container();
          System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
          System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
          this.m_lblAOI = new System.Windows.Forms.Label();
          this.m_aoiControl = new LorbeVia.AOIControl();
          this.m_lblPosition = new System.Windows.Forms.Label();
          this.m_udcXPos = new LorbeVia.NumericUpDownEx();
          this.m_udcYPos = new LorbeVia.NumericUpDownEx();
          this.m_lblSize = new System.Windows.Forms.Label();
          this.m_udcWidth = new LorbeVia.NumericUpDownEx();
          this.m_udcHeight = new LorbeVia.NumericUpDownEx();
          this.panel1 = new System.Windows.Forms.Panel();
          this.m_chkShowImage = new System.Windows.Forms.CheckBox();
          this.m_chkOnOff = new System.Windows.Forms.CheckBox();
          this.m_lblAutoShutterRange = new System.Windows.Forms.Label();
          this.m_autoShutterRangePanel = new System.Windows.Forms.FlowLayoutPanel();
          this.label1 = new System.Windows.Forms.Label();
          this.m_nudAutoShutterLow = new LorbeVia.NumericUpDownEx();
          this.m_btnAutoShutterMinFromShutter = new System.Windows.Forms.Button();
          this.label2 = new System.Windows.Forms.Label();
          this.m_nudAutoShutterHigh = new LorbeVia.NumericUpDownEx();
          this.m_btnAutoShutterMaxFromShutter = new System.Windows.Forms.Button();
          tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
          flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
          tableLayoutPanel1.SuspendLayout();
          flowLayoutPanel1.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcXPos)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcYPos)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcWidth)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcHeight)).BeginInit();
          this.panel1.SuspendLayout();
          this.m_autoShutterRangePanel.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_nudAutoShutterLow)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_nudAutoShutterHigh)).BeginInit();
          this.SuspendLayout();
          // 
          // tableLayoutPanel1
          // 
          tableLayoutPanel1.AutoSize = true;
          tableLayoutPanel1.ColumnCount = 2;
          tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
          tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
          tableLayoutPanel1.Controls.Add(this.m_lblAOI, 0, 0);
          tableLayoutPanel1.Controls.Add(this.m_aoiControl, 1, 1);
          tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 2);
          tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
          tableLayoutPanel1.Controls.Add(this.m_lblAutoShutterRange, 0, 4);
          tableLayoutPanel1.Controls.Add(this.m_autoShutterRangePanel, 1, 4);
          tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
          tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
          tableLayoutPanel1.Name = "tableLayoutPanel1";
          tableLayoutPanel1.RowCount = 5;
          tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
          tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
          tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
          tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
          tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
          tableLayoutPanel1.Size = new System.Drawing.Size(478, 351);
          tableLayoutPanel1.TabIndex = 3;
          // 
          // m_lblAOI
          // 
          this.m_lblAOI.Anchor = System.Windows.Forms.AnchorStyles.Left;
          this.m_lblAOI.AutoSize = true;
          this.m_lblAOI.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.m_lblAOI.Location = new System.Drawing.Point(3, 151);
          this.m_lblAOI.Name = "m_lblAOI";
          tableLayoutPanel1.SetRowSpan(this.m_lblAOI, 3);
          this.m_lblAOI.Size = new System.Drawing.Size(25, 13);
          this.m_lblAOI.TabIndex = 2;
          this.m_lblAOI.Text = "&AOI";
          // 
          // m_aoiControl
          // 
          this.m_aoiControl.AOI = new System.Drawing.Rectangle(40, 40, 560, 400);
          this.m_aoiControl.AOIBackColor = System.Drawing.SystemColors.Control;
          this.m_aoiControl.AOIBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
          this.m_aoiControl.AOIForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
          this.m_aoiControl.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_aoiControl.ImageSize = new System.Drawing.Size(640, 480);
          this.m_aoiControl.Increment = new System.Drawing.Rectangle(1, 1, 1, 1);
          this.m_aoiControl.Location = new System.Drawing.Point(106, 26);
          this.m_aoiControl.MinimumSize = new System.Drawing.Size(40, 30);
          this.m_aoiControl.MovingEnabled = true;
          this.m_aoiControl.Name = "m_aoiControl";
          this.m_aoiControl.Size = new System.Drawing.Size(369, 262);
          this.m_aoiControl.SizingEnabled = true;
          this.m_aoiControl.TabIndex = 4;
          this.m_aoiControl.Text = "aoiControl";
          this.m_aoiControl.AOIChanged += new LorbeVia.AOIControl.AOIChangedHandler(this.OnAutoFunctionAOIChanged);
          // 
          // flowLayoutPanel1
          // 
          flowLayoutPanel1.AutoScroll = true;
          flowLayoutPanel1.Controls.Add(this.m_lblPosition);
          flowLayoutPanel1.Controls.Add(this.m_udcXPos);
          flowLayoutPanel1.Controls.Add(this.m_udcYPos);
          flowLayoutPanel1.Controls.Add(this.m_lblSize);
          flowLayoutPanel1.Controls.Add(this.m_udcWidth);
          flowLayoutPanel1.Controls.Add(this.m_udcHeight);
          flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
          flowLayoutPanel1.Location = new System.Drawing.Point(103, 291);
          flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
          flowLayoutPanel1.Name = "flowLayoutPanel1";
          flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
          flowLayoutPanel1.Size = new System.Drawing.Size(375, 24);
          flowLayoutPanel1.TabIndex = 7;
          // 
          // m_lblPosition
          // 
          this.m_lblPosition.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_lblPosition.AutoSize = true;
          this.m_lblPosition.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.m_lblPosition.Location = new System.Drawing.Point(6, 6);
          this.m_lblPosition.Margin = new System.Windows.Forms.Padding(3);
          this.m_lblPosition.Name = "m_lblPosition";
          this.m_lblPosition.Size = new System.Drawing.Size(44, 13);
          this.m_lblPosition.TabIndex = 8;
          this.m_lblPosition.Text = "&Position";
          // 
          // m_udcXPos
          // 
          this.m_udcXPos.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_udcXPos.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_udcXPos.Location = new System.Drawing.Point(56, 3);
          this.m_udcXPos.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
          this.m_udcXPos.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
          this.m_udcXPos.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_udcXPos.Name = "m_udcXPos";
          this.m_udcXPos.Size = new System.Drawing.Size(57, 20);
          this.m_udcXPos.StepSize = ((uint)(1u));
          this.m_udcXPos.TabIndex = 2;
          this.m_udcXPos.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
          // 
          // m_udcYPos
          // 
          this.m_udcYPos.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_udcYPos.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_udcYPos.Location = new System.Drawing.Point(119, 3);
          this.m_udcYPos.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
          this.m_udcYPos.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
          this.m_udcYPos.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_udcYPos.Name = "m_udcYPos";
          this.m_udcYPos.Size = new System.Drawing.Size(57, 20);
          this.m_udcYPos.StepSize = ((uint)(1u));
          this.m_udcYPos.TabIndex = 9;
          this.m_udcYPos.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
          // 
          // m_lblSize
          // 
          this.m_lblSize.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_lblSize.AutoSize = true;
          this.m_lblSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.m_lblSize.Location = new System.Drawing.Point(209, 6);
          this.m_lblSize.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
          this.m_lblSize.Name = "m_lblSize";
          this.m_lblSize.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
          this.m_lblSize.Size = new System.Drawing.Size(30, 13);
          this.m_lblSize.TabIndex = 8;
          this.m_lblSize.Text = "&Size";
          // 
          // m_udcWidth
          // 
          this.m_udcWidth.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_udcWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_udcWidth.Location = new System.Drawing.Point(245, 3);
          this.m_udcWidth.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
          this.m_udcWidth.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
          this.m_udcWidth.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_udcWidth.Name = "m_udcWidth";
          this.m_udcWidth.Size = new System.Drawing.Size(57, 20);
          this.m_udcWidth.StepSize = ((uint)(1u));
          this.m_udcWidth.TabIndex = 2;
          this.m_udcWidth.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
          // 
          // m_udcHeight
          // 
          this.m_udcHeight.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_udcHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_udcHeight.Location = new System.Drawing.Point(308, 3);
          this.m_udcHeight.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
          this.m_udcHeight.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
          this.m_udcHeight.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_udcHeight.Name = "m_udcHeight";
          this.m_udcHeight.Size = new System.Drawing.Size(57, 20);
          this.m_udcHeight.StepSize = ((uint)(1u));
          this.m_udcHeight.TabIndex = 9;
          this.m_udcHeight.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
          // 
          // panel1
          // 
          this.panel1.AutoSize = true;
          this.panel1.Controls.Add(this.m_chkShowImage);
          this.panel1.Controls.Add(this.m_chkOnOff);
          this.panel1.Location = new System.Drawing.Point(103, 0);
          this.panel1.Margin = new System.Windows.Forms.Padding(0);
          this.panel1.Name = "panel1";
          this.panel1.Size = new System.Drawing.Size(178, 23);
          this.panel1.TabIndex = 10;
          // 
          // m_chkShowImage
          // 
          this.m_chkShowImage.AutoSize = true;
          this.m_chkShowImage.Location = new System.Drawing.Point(73, 3);
          this.m_chkShowImage.Name = "m_chkShowImage";
          this.m_chkShowImage.Size = new System.Drawing.Size(102, 17);
          this.m_chkShowImage.TabIndex = 9;
          this.m_chkShowImage.Text = "&Display in image";
          this.m_chkShowImage.UseVisualStyleBackColor = true;
          this.m_chkShowImage.CheckedChanged += new System.EventHandler(this.OnAutoFunctionAOIStateChanged);
          // 
          // m_chkOnOff
          // 
          this.m_chkOnOff.AutoSize = true;
          this.m_chkOnOff.Location = new System.Drawing.Point(0, 3);
          this.m_chkOnOff.Name = "m_chkOnOff";
          this.m_chkOnOff.Size = new System.Drawing.Size(40, 17);
          this.m_chkOnOff.TabIndex = 9;
          this.m_chkOnOff.Text = "&On";
          this.m_chkOnOff.UseVisualStyleBackColor = true;
          this.m_chkOnOff.CheckedChanged += new System.EventHandler(this.OnAutoFunctionAOIStateChanged);
          // 
          // m_lblAutoShutterRange
          // 
          this.m_lblAutoShutterRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
          this.m_lblAutoShutterRange.AutoSize = true;
          this.m_lblAutoShutterRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.m_lblAutoShutterRange.Location = new System.Drawing.Point(3, 326);
          this.m_lblAutoShutterRange.Margin = new System.Windows.Forms.Padding(3);
          this.m_lblAutoShutterRange.Name = "m_lblAutoShutterRange";
          this.m_lblAutoShutterRange.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
          this.m_lblAutoShutterRange.Size = new System.Drawing.Size(97, 13);
          this.m_lblAutoShutterRange.TabIndex = 8;
          this.m_lblAutoShutterRange.Text = "&Auto shutter range";
          // 
          // m_autoShutterRangePanel
          // 
          this.m_autoShutterRangePanel.Controls.Add(this.label1);
          this.m_autoShutterRangePanel.Controls.Add(this.m_nudAutoShutterLow);
          this.m_autoShutterRangePanel.Controls.Add(this.m_btnAutoShutterMinFromShutter);
          this.m_autoShutterRangePanel.Controls.Add(this.label2);
          this.m_autoShutterRangePanel.Controls.Add(this.m_nudAutoShutterHigh);
          this.m_autoShutterRangePanel.Controls.Add(this.m_btnAutoShutterMaxFromShutter);
          this.m_autoShutterRangePanel.Dock = System.Windows.Forms.DockStyle.Top;
          this.m_autoShutterRangePanel.Location = new System.Drawing.Point(106, 318);
          this.m_autoShutterRangePanel.Name = "m_autoShutterRangePanel";
          this.m_autoShutterRangePanel.Size = new System.Drawing.Size(369, 30);
          this.m_autoShutterRangePanel.TabIndex = 11;
          // 
          // label1
          // 
          this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.label1.AutoSize = true;
          this.label1.Location = new System.Drawing.Point(3, 8);
          this.label1.Margin = new System.Windows.Forms.Padding(3);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(30, 13);
          this.label1.TabIndex = 1;
          this.label1.Text = "From";
          // 
          // m_nudAutoShutterLow
          // 
          this.m_nudAutoShutterLow.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_nudAutoShutterLow.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.m_nudAutoShutterLow.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_nudAutoShutterLow.Location = new System.Drawing.Point(39, 4);
          this.m_nudAutoShutterLow.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
          this.m_nudAutoShutterLow.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_nudAutoShutterLow.Name = "m_nudAutoShutterLow";
          this.m_nudAutoShutterLow.Size = new System.Drawing.Size(71, 20);
          this.m_nudAutoShutterLow.StepSize = ((uint)(1u));
          this.m_nudAutoShutterLow.TabIndex = 0;
          this.m_nudAutoShutterLow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_nudAutoShutterLow.ValueChanged += new System.EventHandler(this.OnAutoShutterRangeChanged);
          // 
          // m_btnAutoShutterMinFromShutter
          // 
          this.m_btnAutoShutterMinFromShutter.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_btnAutoShutterMinFromShutter.Location = new System.Drawing.Point(116, 3);
          this.m_btnAutoShutterMinFromShutter.Name = "m_btnAutoShutterMinFromShutter";
          this.m_btnAutoShutterMinFromShutter.Size = new System.Drawing.Size(59, 23);
          this.m_btnAutoShutterMinFromShutter.TabIndex = 2;
          this.m_btnAutoShutterMinFromShutter.Text = "Current";
          this.m_btnAutoShutterMinFromShutter.UseVisualStyleBackColor = true;
          this.m_btnAutoShutterMinFromShutter.Click += new System.EventHandler(this.OnAutoShutterFromShutter_Click);
          // 
          // label2
          // 
          this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.label2.AutoSize = true;
          this.label2.Location = new System.Drawing.Point(203, 8);
          this.label2.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
          this.label2.Name = "label2";
          this.label2.Size = new System.Drawing.Size(20, 13);
          this.label2.TabIndex = 4;
          this.label2.Text = "To";
          // 
          // m_nudAutoShutterHigh
          // 
          this.m_nudAutoShutterHigh.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_nudAutoShutterHigh.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.m_nudAutoShutterHigh.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.m_nudAutoShutterHigh.Location = new System.Drawing.Point(229, 4);
          this.m_nudAutoShutterHigh.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
          this.m_nudAutoShutterHigh.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_nudAutoShutterHigh.Name = "m_nudAutoShutterHigh";
          this.m_nudAutoShutterHigh.Size = new System.Drawing.Size(71, 20);
          this.m_nudAutoShutterHigh.StepSize = ((uint)(1u));
          this.m_nudAutoShutterHigh.TabIndex = 3;
          this.m_nudAutoShutterHigh.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
          this.m_nudAutoShutterHigh.ValueChanged += new System.EventHandler(this.OnAutoShutterRangeChanged);
          // 
          // m_btnAutoShutterMaxFromShutter
          // 
          this.m_btnAutoShutterMaxFromShutter.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.m_btnAutoShutterMaxFromShutter.Location = new System.Drawing.Point(306, 3);
          this.m_btnAutoShutterMaxFromShutter.Name = "m_btnAutoShutterMaxFromShutter";
          this.m_btnAutoShutterMaxFromShutter.Size = new System.Drawing.Size(59, 23);
          this.m_btnAutoShutterMaxFromShutter.TabIndex = 5;
          this.m_btnAutoShutterMaxFromShutter.Text = "Current";
          this.m_btnAutoShutterMaxFromShutter.UseVisualStyleBackColor = true;
          this.m_btnAutoShutterMaxFromShutter.Click += new System.EventHandler(this.OnAutoShutterFromShutter_Click);
          // 
          // SettingsAutofunctionPage
          // 
          this.ClientSize = new System.Drawing.Size(484, 357);
          this.Controls.Add(tableLayoutPanel1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
          this.MinimumSize = new System.Drawing.Size(484, 357);
          this.Name = "SettingsAutofunctionPage";
          this.Padding = new System.Windows.Forms.Padding(3);
          this.Text = "Auto Function";
          this.Load += new System.EventHandler(this.OnLoad);
          tableLayoutPanel1.ResumeLayout(false);
          tableLayoutPanel1.PerformLayout();
          flowLayoutPanel1.ResumeLayout(false);
          flowLayoutPanel1.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcXPos)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcYPos)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcWidth)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_udcHeight)).EndInit();
          this.panel1.ResumeLayout(false);
          this.panel1.PerformLayout();
          this.m_autoShutterRangePanel.ResumeLayout(false);
          this.m_autoShutterRangePanel.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_nudAutoShutterLow)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_nudAutoShutterHigh)).EndInit();
          this.ResumeLayout(false);
          this.PerformLayout();
      }


    #region Variables

    /// <summary>Required designer variable.</summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label m_lblAOI;
    /// <summary>
    /// Rectangle editor for the auto function AOI. Its AOIChanged event is the path by which
    /// rectangle edits reach the camera.
    /// </summary>
    private LorbeVia.AOIControl m_aoiControl;
    private LorbeVia.NumericUpDownEx m_udcXPos;
    private System.Windows.Forms.Label m_lblPosition;
    private LorbeVia.NumericUpDownEx m_udcYPos;
    private System.Windows.Forms.Label m_lblSize;
    private LorbeVia.NumericUpDownEx m_udcWidth;
    private LorbeVia.NumericUpDownEx m_udcHeight;
    private System.Windows.Forms.CheckBox m_chkOnOff;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.CheckBox m_chkShowImage;
    /// <summary>
    /// Created together with the page. UpdateControls sets or clears the hints on the AOI control
    /// and the two Current buttons.
    /// </summary>
    private LorbeVia.ToolTipProvider m_toolTipProvider = LorbeVia.ToolTipProviderFactory.CreateToolTipProvider();
    private System.Windows.Forms.Label m_lblAutoShutterRange;
    private System.Windows.Forms.FlowLayoutPanel m_autoShutterRangePanel;
    private System.Windows.Forms.Label label1;
    private LorbeVia.NumericUpDownEx m_nudAutoShutterLow;
    private System.Windows.Forms.Button m_btnAutoShutterMinFromShutter;
    private System.Windows.Forms.Label label2;
    private LorbeVia.NumericUpDownEx m_nudAutoShutterHigh;
    private System.Windows.Forms.Button m_btnAutoShutterMaxFromShutter;
    /// <summary>
    /// Set once in the constructor, and true only when all six auto function AOI features exist. It
    /// gates the AOI writes and the AOI part of every refresh.
    /// </summary>
    private bool m_autoFunctionAOISupported;
    /// <summary>
    /// Meaningful only when the AOI is supported. It is combined with the On box to enable the
    /// display box.
    /// </summary>
    private bool m_showImageSupported;
    /// <summary>
    /// True only when both shutter limit features exist. It gates the shutter limit reads and
    /// writes.
    /// </summary>
    private bool m_autoShutterRangeSupported;
    /// <summary>
    /// True while the page itself changes controls. The handlers that write to the camera check it
    /// first.
    /// </summary>
    private bool m_inUpdate;

    #endregion

    #region Construction, Destruction, Initialization


    internal SettingsAutofunctionPage(Camera camera)
      : base(camera)
    {
      // Must run first, because every later line touches controls that it creates.
      InitializeComponent();

      // Hands the position and size boxes to the AOI control as its buddies. This page wires no
      // handlers to those four boxes itself.
      m_aoiControl.AttachBuddies(m_udcXPos, m_udcYPos, m_udcWidth, m_udcHeight);

      // All six features must exist. Otherwise the whole AOI group stays disabled and the
      // format-change event is not subscribed.
      m_autoFunctionAOISupported = m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetX) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetY) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHeight) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHOffsetInc) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIVOffsetInc);

      if (m_autoFunctionAOISupported)
      {
        // Display in image is offered only when the width feature supports the DisplayInImg state.
        m_showImageSupported = m_camera.UniCamera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth, AlliedVisionTech.UniFoundationNet.enUniFeatureState.FST_DisplayInImg);

        // Enabled only on this path. UpdateControls disables the On box only when the AOI is
        // unsupported and never re-enables it.
        m_chkOnOff.Enabled = true;

        // Keeps the AOI bounds in step with the image size whenever the image format changes.
        m_camera.ImageFormatChangedEvent += OnFormatChanged;
      }
      else
      {
        // Without the AOI features, the display option is never offered.
        m_showImageSupported = false;

        m_chkOnOff.Checked = false;
      }

      // Both limit features are required. If either is missing, the range panel stays disabled and
      // the two boxes keep their initial range of 0 to 100 with value 0.
      m_autoShutterRangeSupported = 
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit) &&
        m_camera.UniCamera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit);

      // Reads the current camera state once the support flags are known, since the update depends
      // on them.
      UpdateValuesFromCamera(UpdateValuesReason.Init);
    }


    #endregion


	#region Private Methods


    /// <summary>
    /// Reads the AOI from the camera, fits it inside the size of aoiRect, and passes the image
    /// size, the fitted rectangle and the step sizes to the AOI control. Only the Width and Height
    /// of aoiRect are used. It is called from UpdateValuesFromCamera while m_inUpdate is set, and
    /// from OnFormatChanged while it is not.
    /// </summary>
    private void UpdateAOIRectangle(System.Drawing.Rectangle aoiRect)
    {
      // Each offset is first limited to the image width or height, so the later subtraction works
      // on values that are already bounded.
      System.Drawing.Rectangle newAutoAOI = new System.Drawing.Rectangle(
        (int)Math.Min(m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetX), aoiRect.Width),
        (int)Math.Min(m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetY), aoiRect.Height),
        (int)Math.Min(m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth), aoiRect.Width),
        (int)Math.Min(m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHeight), aoiRect.Height));

      // In auto function shutter mode, AOI size is zero but AOI OffsetX is not.
      newAutoAOI.Width = Math.Min(newAutoAOI.Width, aoiRect.Width);
      // Clamp the AOI read from the camera so it fits inside the image. For a 640x480 image with
      // camera values X=100 and Width=700, Width becomes 640 and X becomes min(100, 640-640)=0.
      newAutoAOI.Height = Math.Min(newAutoAOI.Height, aoiRect.Height);
      newAutoAOI.X = Math.Min(newAutoAOI.X, aoiRect.Width - newAutoAOI.Width);
      newAutoAOI.Y = Math.Min(newAutoAOI.Y, aoiRect.Height - newAutoAOI.Height);

      // ImageSize is set before AOI, so the control has the new bounds when it receives the fitted
      // rectangle.
      m_aoiControl.ImageSize = aoiRect.Size;
      m_aoiControl.AOI = newAutoAOI;
      // The horizontal and vertical offset increments serve as step sizes for both position and
      // size.
      m_aoiControl.Increment = new System.Drawing.Rectangle(
        (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHOffsetInc),
        (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIVOffsetInc),
        (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHOffsetInc),
        (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIVOffsetInc));
    }


    /// <summary>
    /// Enables the controls to match feature support and the On box, and clears tooltips that do
    /// not apply.
    /// </summary>
    private void UpdateControls()
    {
      const string maxText = "Use double-click to apply maximum resolution.";

      if (m_autoFunctionAOISupported)
      {
        // Only the On box decides whether the AOI editor and its labels are usable. The AOI label
        // itself stays enabled as long as the feature is supported.
        bool aoiEnabled = m_chkOnOff.Checked;

        m_chkShowImage.Enabled = m_showImageSupported && aoiEnabled;

        m_lblAOI.Enabled = true;
        m_aoiControl.Enabled = aoiEnabled;
        m_lblPosition.Enabled = aoiEnabled;
        m_lblSize.Enabled = aoiEnabled;

        // The double-click hint appears only while the AOI can be edited.
        m_toolTipProvider.SetToolTip(m_aoiControl, aoiEnabled ? maxText : String.Empty);
      }
      else
      {
        m_chkOnOff.Enabled = false;
        m_chkShowImage.Enabled = false;

        m_lblAOI.Enabled = false;
        m_aoiControl.Enabled = false;
        m_lblPosition.Enabled = false;
        m_lblSize.Enabled = false;
      }

      // The shutter range depends only on feature support, not on the On box. Disabling the panel
      // also disables both boxes and both buttons inside it.
      m_lblAutoShutterRange.Enabled = m_autoShutterRangeSupported;
      m_autoShutterRangePanel.Enabled = m_autoShutterRangeSupported;

      string shutterTooltip = m_autoShutterRangeSupported ? "Use current shutter value." : String.Empty;
      m_toolTipProvider.SetToolTip(m_btnAutoShutterMinFromShutter, shutterTooltip);
      m_toolTipProvider.SetToolTip(m_btnAutoShutterMaxFromShutter, shutterTooltip);
    }


    /// <summary>
    /// Runs at Load so the enabled states match the values read in the constructor.
    /// </summary>
    private void OnLoad(object sender, System.EventArgs e)
    {
      UpdateControls();
    }


    /// <summary>
    /// Handles both check boxes. The status set on the width feature switches the AOI off, on, or
    /// on with display in the image.
    /// </summary>
    private void OnAutoFunctionAOIStateChanged(object sender, System.EventArgs e)
    {
      if (!m_inUpdate)
      {
        // The On box takes priority. When it is unchecked, the display box is ignored and the
        // status is set to off. For example, On checked and Display unchecked gives FST_Activate.
        if (m_chkOnOff.Checked)
        {
          if (m_chkShowImage.Checked)
          {
            // One status value on the width feature covers both boxes, because display in image
            // implies on.
            m_camera.UniCamera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth, AlliedVisionTech.UniFoundationNet.enUniFeatureState.FST_DisplayInImg);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetX);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetY);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHeight);
          }
          else
            m_camera.UniCamera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth, AlliedVisionTech.UniFoundationNet.enUniFeatureState.FST_Activate);

          // After switching on, the rectangle currently shown is sent to the camera, so the camera
          // matches what the user sees.
          OnAutoFunctionAOIChanged(m_aoiControl.AOI);
        }
        else
          m_camera.UniCamera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);

        // Runs again so that the display box, the AOI editor and the labels follow the new On
        // state at once.
        UpdateControls();
      }
    }


    /// <summary>
    /// Writes the rectangle to the camera as unsigned values in the order X, Y, width, height.
    /// </summary>
    private void OnAutoFunctionAOIChanged(System.Drawing.Rectangle newAOI)
    {
      // Reached both from AOIChanged and directly from OnAutoFunctionAOIStateChanged. Nothing is
      // written during an update or when the AOI is unsupported.
      if (!m_inUpdate && m_autoFunctionAOISupported)
      {
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetX, (uint)newAOI.Left);
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetY, (uint)newAOI.Top);
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth, (uint)newAOI.Width);
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHeight, (uint)newAOI.Height);
      }
    }

    /// <summary>
    /// The control that changed is clamped to the other one, so the lower limit never ends up above
    /// the upper limit.
    /// </summary>
    private void OnAutoShutterRangeChanged(object sender, System.EventArgs e)
    {
      if (!m_inUpdate && m_autoShutterRangeSupported)
      {
        // Setting a Value below raises ValueChanged again. The flag stops that nested call from
        // clamping and writing a second time.
        m_inUpdate = true;

        // the changed control must not pass the other one.
        if (sender == m_nudAutoShutterLow)
        {
          // Example: with High at 50, typing 70 into Low sets Low back to 50, and the camera then
          // receives lower 50 and upper 50.
          if (m_nudAutoShutterLow.Value > m_nudAutoShutterHigh.Value)
            m_nudAutoShutterLow.Value = m_nudAutoShutterHigh.Value;
        }
        else if (sender == m_nudAutoShutterHigh)
        {
          // Example: with Low at 30, lowering High to 20 raises High back to 30. Low is never
          // moved by a change to High, and High is never moved by a change to Low.
          if (m_nudAutoShutterHigh.Value < m_nudAutoShutterLow.Value)
            m_nudAutoShutterHigh.Value = m_nudAutoShutterLow.Value;
        }

        // Both limits are written every time, even when only one changed, so the camera always
        // gets a pair that is in order.
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit, (uint)m_nudAutoShutterLow.Value);
        m_camera.UniCamera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit, (uint)m_nudAutoShutterHigh.Value);        
        // Cleared only after both writes, so the nested ValueChanged from the clamp above is still
        // ignored.
        m_inUpdate = false;
      }
    }

    /// <summary>
    /// Copies the camera's current shutter value into the low or the high box, depending on which
    /// Current button sent the click.
    /// </summary>
    private void OnAutoShutterFromShutter_Click(object sender, System.EventArgs e)
    {
      if (sender == m_btnAutoShutterMinFromShutter)
      {
        // Setting Value raises ValueChanged, so OnAutoShutterRangeChanged clamps the value and
        // writes it to the camera.
        m_nudAutoShutterLow.Value = (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.eUNI_ID_SHUTTER);
      }
      else if (sender == m_btnAutoShutterMaxFromShutter)
      {
        // This runs the same clamp as the low button. A shutter value below Low is raised to Low,
        // and Low itself stays unchanged.
        m_nudAutoShutterHigh.Value = (int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.eUNI_ID_SHUTTER);
      }
    }

    /// <summary>
    /// Raised by the camera on a format change. Its width and height become the new bounds for the
    /// AOI.
    /// </summary>
    private void OnFormatChanged(AlliedVisionTech.UniFoundationNet.enUniColorCode colorCode, uint mode, uint width, uint height, uint bufferCount, uint xOffset, uint yOffset, uint busLoad)
    {
      // Only width and height matter in UpdateAOIRectangle. The offsets ride along in the
      // rectangle but are not used, and the other event arguments are ignored.
      UpdateAOIRectangle(new System.Drawing.Rectangle((int)xOffset, (int)yOffset, (int)width, (int)height));
    }

    #endregion Private Methods

    #region CameraPageBase Method Overrides

    /// <summary>
    /// The constructor calls this with Init once the support flags are set. Any reason other than
    /// Timer always reloads the controls.
    /// </summary>
    protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
    {
      // The base class runs its own update first, before m_inUpdate is raised.
      base.UpdateValuesFromCamera(reason);

      // A timer tick refreshes nothing unless the camera is read-only. Other reasons, such as
      // Init, always reload the controls.
      if ((reason != UpdateValuesReason.Timer) || m_camera.ReadOnly)
      {
        // Set before any control is changed, so CheckedChanged, ValueChanged and AOIChanged
        // handlers do not send the camera's own values back to it.
        m_inUpdate = true;
        if (m_autoFunctionAOISupported)
        {
          // The camera's current image AOI supplies the bounds here, as the format-change
          // arguments do in OnFormatChanged.
          UpdateAOIRectangle(Camera.ToRectangle(m_camera.UniCamera.Aoi));

          // On is enabled of we are in either of the enUniFeatureState.OnXXX cases
          m_chkOnOff.Checked = (m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth) != AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
          // Uses the Enabled state left by the last UpdateControls call, so the display state is
          // read only while the AOI is on and display is supported.
          if (m_chkShowImage.Enabled)
          {
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetX);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIOffsetY);
            m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIWidth);

            AlliedVisionTech.UniFoundationNet.enUniFeatureState featureState =
              m_camera.UniCamera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionAOIHeight);
            // Only the status of the height feature is compared. DisplayInImg checks the box, and
            // any other status clears it.
            m_chkShowImage.Checked = featureState == AlliedVisionTech.UniFoundationNet.enUniFeatureState.FST_DisplayInImg;
          }
        }

        if (m_autoShutterRangeSupported)
        {
          // Read out the values
          m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit);
          m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit);

          // Minimum and Maximum are set before Value, so the value read next lies within the range
          // the camera reports for it.
          m_nudAutoShutterLow.Minimum = (decimal)(int)m_camera.UniCamera.GetFeatureMin(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit);
          // Each box takes its bounds from its own limit feature, so the lower and upper boxes can
          // have different ranges.
          m_nudAutoShutterLow.Maximum = (decimal)(int)m_camera.UniCamera.GetFeatureMax(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit);
          m_nudAutoShutterLow.Value = (decimal)(int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterLowerLimit);

          m_nudAutoShutterHigh.Minimum = (decimal)(int)m_camera.UniCamera.GetFeatureMin(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit);
          m_nudAutoShutterHigh.Maximum = (decimal)(int)m_camera.UniCamera.GetFeatureMax(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit);
          // Set after Minimum and Maximum, like the low box.
          m_nudAutoShutterHigh.Value = (decimal)(int)m_camera.UniCamera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.FID_AutoFunctionShutterUpperLimit);
        }

        // Runs inside the update so that the enabled states match the values just loaded,
        // including the new On state.
        UpdateControls();
        // Cleared only after UpdateControls, so every control change above still counts as part of
        // the update.
        m_inUpdate = false;
      }
    }

    #endregion CameraPageBase Method Overrides
  }
}
