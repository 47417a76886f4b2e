/*
 * Builds a camera settings page where the user picks an image format and an area of interest
 * (AOI), and sends the choice to the camera. A format is a color code plus either a numbered mode
 * or a horizontal/vertical decimation pair. The constructor reads the camera's free-mode list
 * once, decides whether the page works with real or virtual modes, and fills the color list.
 * Picking a color refills the mode and decimation lists, and any combobox change runs
 * OnFormatChanged, which turns the selection into a FreeMode and applies it through
 * UpdateFormatInfos. AOI edits reach the camera through OnAOIChanging and OnAOIChanged,
 * camera-side format changes come back through UpdateValuesFromCamera, and the shared flag
 * m_internalFormatChange stops the nested events these programmatic updates raise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlliedVisionTech.UniFoundationNet;
using LorbeVia;

namespace SelviNex
{
    internal class SettingsFormatPage : CameraPageBase
    {
        // members
        private IContainer components = null;
        private ComboBox m_cboColors = null;
        /// <summary>
        /// Holds the distinct color codes in the same order as the m_cboColors items, so a combobox
        /// index maps straight to a code; it is filled once in the constructor.
        /// </summary>
        private readonly List<enUniColorCode> m_colorCodes = new List<enUniColorCode>();
        private Label m_lblFormat = null;
        private Label m_lblAoi = null;
        private AOIControl m_aoiControl = null;
        private NumericUpDownEx m_udcXPos = null;
        private Label m_lblAoiPosition = null;
        private NumericUpDownEx m_udcYPos = null;
        private Label m_lblAoiSize = null;
        private NumericUpDownEx m_udcWidth = null;
        private NumericUpDownEx m_udcHeight = null;
        private Label m_lblBinning = null;
        private Label m_lblColor = null;
        private ToolTipProvider m_toolTipProvider = ToolTipProviderFactory.CreateToolTipProvider();
        private Label m_lblHBinning = null;
        private ComboBox m_cboHorizontalDecimation = null;
        /// <summary>
        /// Distinct horizontal decimations of the virtual modes for the selected color,
        /// index-aligned with m_cboHorizontalDecimation; FillFormatComboBoxes rebuilds it.
        /// </summary>
        private readonly List<uint> m_horizontalDecimations = new List<uint>();
        private Label m_lblVBinning = null;
        private ComboBox m_cboVerticalDecimation = null;
        /// <summary>
        /// Distinct vertical decimations of the virtual modes for the selected color, index-aligned
        /// with m_cboVerticalDecimation; FillFormatComboBoxes rebuilds it.
        /// </summary>
        private readonly List<uint> m_verticalDecimations = new List<uint>();
        private Label m_lblMode = null;
        private ComboBox m_cboModes = null;
        /// <summary>
        /// Distinct mode numbers of the real modes for the selected color, index-aligned with
        /// m_cboModes; it stays empty on a virtual-mode camera.
        /// </summary>
        private readonly List<uint> m_modes = new List<uint>();
        private Label m_lblResolution = null;
        private ErrorProvider m_errorProvider = null;
        /// <summary>
        /// Set in the constructor from the first free mode and not changed afterwards; it decides
        /// whether the mode combobox or the two decimation comboboxes drive the selection.
        /// </summary>
        private WorkingMode m_workingMode;
        /// <summary>
        /// Free modes read from the camera once in the constructor; every lookup and every list
        /// refill works on this array.
        /// </summary>
        private FreeMode[] m_freeModes;
        /// <summary>
        /// Re-entrancy guard, set while the page itself changes selections, the AOI or the grab
        /// setup. While it is set, the SelectedIndexChanged, AOIChanged and camera format-changed
        /// handlers return without acting.
        /// </summary>
        private bool m_internalFormatChange;

        // enums
        private enum WorkingMode
        {
            /// <summary>
            /// RealOnly pages select by mode number, VirtualOnly pages by decimation pair; the
            /// constructor refuses a mix of the two.
            /// </summary>
            RealOnly = 0,
            VirtualOnly
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The camera holds a delegate to this page, so without this unsubscribe it would
                // keep the page reachable and keep calling OnCameraImageFormatChangedEvent.
                m_camera.ImageFormatChangedEvent -= OnCameraImageFormatChangedEvent;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: a seven-column, five-row table with color, mode and resolution in row
        /// 0, binning in row 1, the AOI control filling row 2, and position and size spin boxes in
        /// rows 3 and 4. It also wires the handlers, so later SelectedIndex assignments in the
        /// constructor already fire OnColorCodeChanged or OnFormatChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblAoiSize = new System.Windows.Forms.Label();
            this.m_lblAoiPosition = new System.Windows.Forms.Label();
            this.m_lblFormat = new System.Windows.Forms.Label();
            this.m_lblAoi = new System.Windows.Forms.Label();
            this.m_aoiControl = new LorbeVia.AOIControl();
            this.m_udcXPos = new LorbeVia.NumericUpDownEx();
            this.m_udcYPos = new LorbeVia.NumericUpDownEx();
            this.m_udcWidth = new LorbeVia.NumericUpDownEx();
            this.m_udcHeight = new LorbeVia.NumericUpDownEx();
            this.m_lblBinning = new System.Windows.Forms.Label();
            this.m_cboColors = new System.Windows.Forms.ComboBox();
            this.m_lblColor = new System.Windows.Forms.Label();
            this.m_lblHBinning = new System.Windows.Forms.Label();
            this.m_cboHorizontalDecimation = new System.Windows.Forms.ComboBox();
            this.m_lblVBinning = new System.Windows.Forms.Label();
            this.m_cboVerticalDecimation = new System.Windows.Forms.ComboBox();
            this.m_lblMode = new System.Windows.Forms.Label();
            this.m_cboModes = new System.Windows.Forms.ComboBox();
            this.m_lblResolution = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcXPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcYPos)).BeginInit();
            flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 7;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(this.m_lblAoiSize, 0, 4);
            tableLayoutPanel1.Controls.Add(this.m_lblAoiPosition, 0, 3);
            tableLayoutPanel1.Controls.Add(this.m_lblFormat, 0, 0);
            tableLayoutPanel1.Controls.Add(this.m_lblAoi, 0, 2);
            tableLayoutPanel1.Controls.Add(this.m_aoiControl, 1, 2);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 3);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel2, 1, 4);
            tableLayoutPanel1.Controls.Add(this.m_lblBinning, 0, 1);
            tableLayoutPanel1.Controls.Add(this.m_cboColors, 2, 0);
            tableLayoutPanel1.Controls.Add(this.m_lblColor, 1, 0);
            tableLayoutPanel1.Controls.Add(this.m_lblHBinning, 1, 1);
            tableLayoutPanel1.Controls.Add(this.m_cboHorizontalDecimation, 2, 1);
            tableLayoutPanel1.Controls.Add(this.m_lblVBinning, 3, 1);
            tableLayoutPanel1.Controls.Add(this.m_cboVerticalDecimation, 4, 1);
            tableLayoutPanel1.Controls.Add(this.m_lblMode, 3, 0);
            tableLayoutPanel1.Controls.Add(this.m_cboModes, 4, 0);
            tableLayoutPanel1.Controls.Add(this.m_lblResolution, 5, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(479, 346);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // m_lblAoiSize
            // 
            this.m_lblAoiSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblAoiSize.AutoSize = true;
            this.m_lblAoiSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblAoiSize.Location = new System.Drawing.Point(3, 324);
            this.m_lblAoiSize.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblAoiSize.Name = "m_lblAoiSize";
            this.m_lblAoiSize.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.m_lblAoiSize.Size = new System.Drawing.Size(30, 13);
            this.m_lblAoiSize.TabIndex = 8;
            this.m_lblAoiSize.Text = "&Size";
            // 
            // m_lblAoiPosition
            // 
            this.m_lblAoiPosition.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblAoiPosition.AutoSize = true;
            this.m_lblAoiPosition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblAoiPosition.Location = new System.Drawing.Point(3, 294);
            this.m_lblAoiPosition.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblAoiPosition.Name = "m_lblAoiPosition";
            this.m_lblAoiPosition.Size = new System.Drawing.Size(44, 13);
            this.m_lblAoiPosition.TabIndex = 8;
            this.m_lblAoiPosition.Text = "&Position";
            // 
            // m_lblFormat
            // 
            this.m_lblFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblFormat.AutoSize = true;
            this.m_lblFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblFormat.Location = new System.Drawing.Point(3, 7);
            this.m_lblFormat.Name = "m_lblFormat";
            this.m_lblFormat.Size = new System.Drawing.Size(39, 13);
            this.m_lblFormat.TabIndex = 1;
            this.m_lblFormat.Text = "&Format";
            // 
            // m_lblAoi
            // 
            this.m_lblAoi.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblAoi.AutoSize = true;
            this.m_lblAoi.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblAoi.Location = new System.Drawing.Point(3, 163);
            this.m_lblAoi.Name = "m_lblAoi";
            this.m_lblAoi.Size = new System.Drawing.Size(25, 13);
            this.m_lblAoi.TabIndex = 2;
            this.m_lblAoi.Text = "&AOI";
            // 
            // m_aoiControl
            // 
            this.m_aoiControl.AOI = new System.Drawing.Rectangle(40, 40, 560, 400);
            this.m_aoiControl.AOIBackColor = System.Drawing.SystemColors.Control;
            this.m_aoiControl.AOIBorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_aoiControl.AOIForeColor = System.Drawing.Color.FromArgb(192, 255, 255, 255);
            tableLayoutPanel1.SetColumnSpan(this.m_aoiControl, 6);
            this.m_aoiControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_aoiControl.ImageSize = new System.Drawing.Size(640, 480);
            this.m_aoiControl.Increment = new System.Drawing.Rectangle(1, 1, 1, 1);
            this.m_aoiControl.Location = new System.Drawing.Point(106, 57);
            this.m_aoiControl.MinimumSize = new System.Drawing.Size(40, 30);
            this.m_aoiControl.MovingEnabled = true;
            this.m_aoiControl.Name = "m_aoiControl";
            this.m_aoiControl.Size = new System.Drawing.Size(370, 226);
            this.m_aoiControl.SizingEnabled = true;
            this.m_aoiControl.TabIndex = 4;
            this.m_aoiControl.Text = "aoiControl";
            this.m_aoiControl.AOIChanged += new LorbeVia.AOIControl.AOIChangedHandler(this.OnAOIChanged);
            this.m_aoiControl.AOIChanging += new LorbeVia.AOIControl.AOIChangingHandler(this.OnAOIChanging);
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 6);
            flowLayoutPanel1.Controls.Add(this.m_udcXPos);
            flowLayoutPanel1.Controls.Add(this.m_udcYPos);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel1.Location = new System.Drawing.Point(106, 289);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(370, 24);
            flowLayoutPanel1.TabIndex = 7;
            // 
            // m_udcXPos
            // 
            this.m_udcXPos.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_udcXPos.Increment = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_udcXPos.Location = new System.Drawing.Point(3, 0);
            this.m_udcXPos.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.m_udcXPos.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_udcXPos.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.m_udcXPos.Name = "m_udcXPos";
            this.m_udcXPos.Size = new System.Drawing.Size(57, 20);
            this.m_udcXPos.StepSize = ((uint)(1u));
            this.m_udcXPos.TabIndex = 2;
            this.m_udcXPos.Value = new decimal(new int[] { 99999, 0, 0, 0 });
            // 
            // m_udcYPos
            // 
            this.m_udcYPos.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_udcYPos.Increment = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_udcYPos.Location = new System.Drawing.Point(66, 0);
            this.m_udcYPos.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.m_udcYPos.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_udcYPos.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.m_udcYPos.Name = "m_udcYPos";
            this.m_udcYPos.Size = new System.Drawing.Size(57, 20);
            this.m_udcYPos.StepSize = ((uint)(1u));
            this.m_udcYPos.TabIndex = 9;
            this.m_udcYPos.Value = new decimal(new int[] { 99999, 0, 0, 0 });
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoScroll = true;
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel2, 6);
            flowLayoutPanel2.Controls.Add(this.m_udcWidth);
            flowLayoutPanel2.Controls.Add(this.m_udcHeight);
            flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel2.Location = new System.Drawing.Point(106, 319);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(370, 24);
            flowLayoutPanel2.TabIndex = 8;
            // 
            // m_udcWidth
            // 
            this.m_udcWidth.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_udcWidth.Increment = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_udcWidth.Location = new System.Drawing.Point(3, 0);
            this.m_udcWidth.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.m_udcWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_udcWidth.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.m_udcWidth.Name = "m_udcWidth";
            this.m_udcWidth.Size = new System.Drawing.Size(57, 20);
            this.m_udcWidth.StepSize = ((uint)(1u));
            this.m_udcWidth.TabIndex = 2;
            this.m_udcWidth.Value = new decimal(new int[] { 99999, 0, 0, 0 });
            // 
            // m_udcHeight
            // 
            this.m_udcHeight.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_udcHeight.Increment = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_udcHeight.Location = new System.Drawing.Point(66, 0);
            this.m_udcHeight.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.m_udcHeight.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_udcHeight.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.m_udcHeight.Name = "m_udcHeight";
            this.m_udcHeight.Size = new System.Drawing.Size(57, 20);
            this.m_udcHeight.StepSize = ((uint)(1u));
            this.m_udcHeight.TabIndex = 9;
            this.m_udcHeight.Value = new decimal(new int[] { 99999, 0, 0, 0 });
            // 
            // m_lblBinning
            // 
            this.m_lblBinning.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblBinning.AutoSize = true;
            this.m_lblBinning.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblBinning.Location = new System.Drawing.Point(3, 34);
            this.m_lblBinning.Name = "m_lblBinning";
            this.m_lblBinning.Size = new System.Drawing.Size(42, 13);
            this.m_lblBinning.TabIndex = 1;
            this.m_lblBinning.Text = "Binning";
            // 
            // m_cboColors
            // 
            this.m_cboColors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboColors.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cboColors.FormattingEnabled = true;
            this.m_cboColors.Location = new System.Drawing.Point(166, 3);
            this.m_cboColors.Name = "m_cboColors";
            this.m_cboColors.Size = new System.Drawing.Size(192, 21);
            this.m_cboColors.TabIndex = 0;
            this.m_cboColors.SelectedIndexChanged += new System.EventHandler(this.OnColorCodeChanged);
            // 
            // m_lblColor
            // 
            this.m_lblColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblColor.AutoSize = true;
            this.m_lblColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblColor.Location = new System.Drawing.Point(106, 7);
            this.m_lblColor.Name = "m_lblColor";
            this.m_lblColor.Size = new System.Drawing.Size(31, 13);
            this.m_lblColor.TabIndex = 1;
            this.m_lblColor.Text = "Color";
            // 
            // m_lblHBinning
            // 
            this.m_lblHBinning.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblHBinning.AutoSize = true;
            this.m_lblHBinning.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblHBinning.Location = new System.Drawing.Point(106, 34);
            this.m_lblHBinning.Name = "m_lblHBinning";
            this.m_lblHBinning.Size = new System.Drawing.Size(54, 13);
            this.m_lblHBinning.TabIndex = 1;
            this.m_lblHBinning.Text = "Horizontal";
            // 
            // m_cboHorizontalDecimation
            // 
            this.m_cboHorizontalDecimation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboHorizontalDecimation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cboHorizontalDecimation.FormattingEnabled = true;
            this.m_cboHorizontalDecimation.Location = new System.Drawing.Point(166, 30);
            this.m_cboHorizontalDecimation.Name = "m_cboHorizontalDecimation";
            this.m_cboHorizontalDecimation.Size = new System.Drawing.Size(84, 21);
            this.m_cboHorizontalDecimation.TabIndex = 0;
            this.m_cboHorizontalDecimation.SelectedIndexChanged += new System.EventHandler(this.OnFormatChanged);
            // 
            // m_lblVBinning
            // 
            this.m_lblVBinning.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblVBinning.AutoSize = true;
            this.m_lblVBinning.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblVBinning.Location = new System.Drawing.Point(266, 34);
            this.m_lblVBinning.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.m_lblVBinning.Name = "m_lblVBinning";
            this.m_lblVBinning.Size = new System.Drawing.Size(42, 13);
            this.m_lblVBinning.TabIndex = 1;
            this.m_lblVBinning.Text = "Vertical";
            // 
            // m_cboVerticalDecimation
            // 
            this.m_cboVerticalDecimation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboVerticalDecimation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cboVerticalDecimation.FormattingEnabled = true;
            this.m_cboVerticalDecimation.Location = new System.Drawing.Point(314, 30);
            this.m_cboVerticalDecimation.MaxDropDownItems = 9;
            this.m_cboVerticalDecimation.Name = "m_cboVerticalDecimation";
            this.m_cboVerticalDecimation.Size = new System.Drawing.Size(84, 21);
            this.m_cboVerticalDecimation.TabIndex = 0;
            this.m_cboVerticalDecimation.SelectedIndexChanged += new System.EventHandler(this.OnFormatChanged);
            // 
            // m_lblMode
            // 
            this.m_lblMode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblMode.AutoSize = true;
            this.m_lblMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblMode.Location = new System.Drawing.Point(266, 7);
            this.m_lblMode.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.m_lblMode.Name = "m_lblMode";
            this.m_lblMode.Size = new System.Drawing.Size(34, 13);
            this.m_lblMode.TabIndex = 1;
            this.m_lblMode.Text = "Mode";
            // 
            // m_cboModes
            // 
            this.m_cboModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboModes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_cboModes.FormattingEnabled = true;
            this.m_cboModes.Location = new System.Drawing.Point(314, 3);
            this.m_cboModes.Name = "m_cboModes";
            this.m_cboModes.Size = new System.Drawing.Size(84, 21);
            this.m_cboModes.TabIndex = 0;
            this.m_cboModes.SelectedIndexChanged += new System.EventHandler(this.OnFormatChanged);
            // 
            // m_lblResolution
            // 
            this.m_lblResolution.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblResolution.AutoSize = true;
            this.m_lblResolution.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblResolution.Location = new System.Drawing.Point(414, 20);
            this.m_lblResolution.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.m_lblResolution.Name = "m_lblResolution";
            tableLayoutPanel1.SetRowSpan(this.m_lblResolution, 2);
            this.m_lblResolution.Size = new System.Drawing.Size(60, 13);
            this.m_lblResolution.TabIndex = 1;
            this.m_lblResolution.Text = "1920x1080";
            // 
            // SettingsFormatPage
            // 
            this.ClientSize = new System.Drawing.Size(485, 352);
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(485, 352);
            this.Name = "SettingsFormatPage";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "Format/Size";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_udcXPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcYPos)).EndInit();
            flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_udcWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        // ctor
        internal SettingsFormatPage(Camera camera)
            : base(camera)
        {
            // Must run first, because it creates the controls and hooks the events that the
            // selection code below depends on.
            InitializeComponent();

            m_aoiControl.AttachBuddies(m_udcXPos, m_udcYPos, m_udcWidth, m_udcHeight);

            // Needs at least one free mode: the first entry sets the working mode here and is the
            // fallback in OnFormatChanged.
            m_freeModes = m_camera.UniCamera.FreeModes;

            if (m_freeModes[0].IsVirtual)
            {
                m_workingMode = WorkingMode.VirtualOnly;
            }
            else
            {
                m_workingMode = WorkingMode.RealOnly;
            }

            // clear tables
            m_colorCodes.Clear();
            m_modes.Clear();
            m_horizontalDecimations.Clear();
            m_verticalDecimations.Clear();

            // clear combobox
            m_cboColors.Items.Clear();

            // fill combobox and lists
            for (int i = 0; i < m_freeModes.Length; i++)
            {
                FreeMode mode = m_freeModes[i];

                if ((
                        (mode.IsVirtual && m_workingMode == WorkingMode.RealOnly)
                        || (!mode.IsVirtual && m_workingMode == WorkingMode.VirtualOnly)
                    )
                )
                {
                    // Every mode must be the same kind as the first entry; one real mode among
                    // virtual ones, or the reverse, aborts construction.
                    throw new Exception("A mix of real and virtual modes is not allowed.");
                }

                // Adds each color code once, in first-seen order; modes with codes A, B, A give
                // the list A, B and two combobox items.
                if (m_colorCodes.Contains(mode.ColorCode) == false)
                {
                    m_colorCodes.Add(mode.ColorCode);
                    m_cboColors.Items.Add(mode.ColorCode.ToString());
                }
            }

            // Outside Format_7, the camera is switched to the first free mode before CurFreeMode
            // is read below.
            if (m_camera.UniCamera.CurDcamFormat != enUniDCamFormat.DcamFormat_7)
            {
                m_camera.UniCamera.PrepareFreeGrab(m_freeModes[0]);
            }

            FreeMode freeMode = m_camera.UniCamera.CurFreeMode;

            // Changing the index raises SelectedIndexChanged, so OnColorCodeChanged fills m_modes
            // or the decimation lists and runs OnFormatChanged before the lines below index into
            // those lists. If the code is missing, IndexOf gives -1 and no event fires from the
            // initial -1.
            m_cboColors.SelectedIndex = m_colorCodes.IndexOf(freeMode.ColorCode);
            // Virtual modes are shown by their decimation pair and real ones by mode number; a
            // value missing from its list gives -1 and clears the selection.
            if (freeMode.IsVirtual)
            {
                m_cboHorizontalDecimation.SelectedIndex = m_horizontalDecimations.IndexOf(freeMode.HorizontalDecimation);
                m_cboVerticalDecimation.SelectedIndex = m_verticalDecimations.IndexOf(freeMode.VerticalDecimation);

            }
            else
            {
                m_cboModes.SelectedIndex = m_modes.IndexOf(freeMode.Mode);
            }

            // The labels follow the list contents: on a real-mode camera both decimation lists
            // stay empty, so their labels are greyed, and the reverse holds for the mode label.
            m_lblMode.Enabled = m_modes.Count > 0;
            m_lblHBinning.Enabled = m_horizontalDecimations.Count > 0;
            m_lblVBinning.Enabled = m_verticalDecimations.Count > 0;

            // Applies the mode read earlier to the AOI control, resolution label and binning
            // warning; a grab setup follows only if the camera's current mode differs from it by
            // then.
            UpdateFormatInfos(freeMode);

            // let's checkout all events
            m_camera.ImageFormatChangedEvent += OnCameraImageFormatChangedEvent;
        }

        // AOI change
        private void OnAOIChanging(Rectangle newAOI)
        {
            // Gives live feedback while the user drags: the camera is touched only during
            // grabbing, and with grabbing off nothing happens until OnAOIChanged. During video
            // recording only the offset moves, matching UpdateControls, which disables sizing
            // while video is enabled.
            if (m_camera.GrabbingState != GrabbingState.Off)
            {
                // if we are in video mode...
                if (m_camera.VideoManager.Enabled)
                {
                    // ...we can use fast mode
                    m_camera.SetAOIPosition(newAOI.Location);
                }
                else
                {
                    m_camera.ChangeAoi(newAOI);
                }
            }
        }

        private void OnAOIChanged(Rectangle newAOI)
        {
            // A disabled page ignores AOI changes, and without a color selection no FreeMode can
            // be resolved.
            if (this.Enabled)
            {
                int colorIdx = m_cboColors.SelectedIndex;
                if (colorIdx >= 0)
                {
                    // get the settings into easier to handle variables
                    enUniColorCode colorCode = GetSelectedColorCode();
                    // In virtual mode this is the packed decimation value from GetSelectedMode,
                    // which GetFreeMode compares with FreeMode.Mode.
                    uint mode = GetSelectedMode();

                    // find the base FreeMode object for the current settings
                    FreeMode newMode = GetFreeMode(colorCode, mode);

                    // With grabbing off, the AOI and mode go to the camera together through
                    // PrepareGrab. While the flag is set by a programmatic change from this page,
                    // the call is skipped, so an AOIChanged raised by UpdateFormatInfos does not
                    // start a second setup.
                    if (m_camera.GrabbingState == GrabbingState.Off)
                    {
                        if (m_internalFormatChange == false)
                        {
                            m_internalFormatChange = true; // prevents recursive events => recursive grab setup

                            // Same bus load value that UpdateFormatInfos sets before its own
                            // PrepareGrab.
                            m_camera.AdditionalSettings.BusLoad = 1000;

                            // call the "central" grab setup
                            m_camera.PrepareGrab(newMode, newAOI);
                            m_internalFormatChange = false;
                        }
                    }
                    else
                    {
                        // While grabbing, the same split as OnAOIChanging applies: position only
                        // during video recording, the full AOI otherwise.
                        if (m_camera.VideoManager.Enabled)
                        {
                            m_camera.SetAOIPosition(newAOI.Location);
                        }
                        else
                        {
                            m_camera.ChangeAoi(newAOI);
                        }
                    }
                }
            }
        }

        protected override void OnGrabbingStateChangedEvent(GrabbingState state)
        {
            // Runs the base handling first, then re-evaluates which controls are enabled and the
            // AOI sizing mode each time grabbing starts or stops.
            base.OnGrabbingStateChangedEvent(state);

            UpdateControls();
        }

        // event handler
        private void OnCameraImageFormatChangedEvent(enUniColorCode colorCode,
                                                     uint mode,
                                                     uint width,
                                                     uint height,
                                                     uint bufferCount,
                                                     uint xOffset,
                                                     uint yOffset,
                                                     uint busLoad)
        {
            // Mirrors only camera-side changes; while this page drives a change the flag is set
            // and the event is ignored. UpdateValuesFromCamera also sets and clears the flag, so
            // it is already false when the outer assignment runs.
            if (m_internalFormatChange == false)
            {
                m_internalFormatChange = true;
                UpdateValuesFromCamera(UpdateValuesReason.SettingsLoaded);
                m_internalFormatChange = false;
            }
        }

        private void UpdateFormatInfos(FreeMode newMode)
        {
            // Compared before any camera call; when the modes are equal, neither PrepareFreeGrab
            // nor PrepareGrab runs and only the controls are refreshed.
            bool modeHasChanged = !(m_camera.UniCamera.CurFreeMode.Equals(newMode));
            if (this.Enabled && m_camera.GrabbingState == GrabbingState.Off)
            {
                // prepare grab
                if (modeHasChanged)
                {
                    // Switches the camera to the new mode first, so the image size, unit
                    // increments and AOI read below describe that mode.
                    m_camera.UniCamera.PrepareFreeGrab(newMode);
                }
            }

            // AOI
            m_aoiControl.ImageSize = new Size((int)newMode.Width, (int)newMode.Height);

            // increments
            m_aoiControl.Increment = new Rectangle((int)m_camera.UniCamera.FreeUnitPosH, (int)m_camera.UniCamera.FreeUnitPosV, (int)m_camera.UniCamera.FreeUnitSizeH, (int)m_camera.UniCamera.FreeUnitSizeV);

            // AOI must be last; it can change afterwards with a new AOI property (in EB mode)
            AOI aoi = m_camera.UniCamera.Aoi;
            // Read back from the camera rather than kept from the control, because a mode switch
            // can change it. If this assignment raises AOIChanged, OnAOIChanged skips the grab
            // setup while the caller holds m_internalFormatChange.
            m_aoiControl.AOI = new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height);

            if (this.Enabled && m_camera.GrabbingState == GrabbingState.Off)
            {
                // apply AOI & setting in one call
                if (modeHasChanged)
                {
                    // A second, combined setup with the mode and the AOI just read back; it runs
                    // only on a mode change with grabbing off.
                    m_camera.AdditionalSettings.BusLoad = 1000;
                    m_camera.PrepareGrab(newMode, m_aoiControl.AOI);
                }
            }

            m_errorProvider.Clear();
            // A mode 1280 wide and 960 high shows as 1280x960.
            m_lblResolution.Text = newMode.Width + "x" + newMode.Height;
            // Any selection past the first entry of either decimation list counts as binning
            // switched on; index 0 is whichever value the free-mode list gave first.
            if (m_cboVerticalDecimation.SelectedIndex > 0 || m_cboHorizontalDecimation.SelectedIndex > 0)
            {
                // show only, if binning is switched on
                enUniColorCode colorCode = GetSelectedColorCode();
                // Only these RGB, BGR and YUV codes get the warning; every other code passes
                // without one.
                if (colorCode == enUniColorCode.ColorCode_BGR8
                    || colorCode == enUniColorCode.ColorCode_RGB16
                    || colorCode == enUniColorCode.ColorCode_RGB8
                    || colorCode == enUniColorCode.ColorCode_RGB12
                    || colorCode == enUniColorCode.ColorCode_YUV411
                    || colorCode == enUniColorCode.ColorCode_YUV422
                    || colorCode == enUniColorCode.ColorCode_YUV444
                )
                {
                    // we have a color format that should show warnings if we turn on binning.
                    m_errorProvider.SetError(m_lblResolution, "Using binning will loose the color information!");
                }
            }
        }

        private void OnColorCodeChanged(object sender, EventArgs e)
        {
            if (m_internalFormatChange == false)
            {
                m_internalFormatChange = true;

                // Reads the color and the old mode before the refill, so SelectModeAndBinning can
                // keep the same mode number or decimation pair under the new color if it exists
                // there, and otherwise takes the first entry.
                enUniColorCode colorCode = GetSelectedColorCode();
                uint mode = GetSelectedMode();

                FillFormatComboBoxes(colorCode);
                SelectModeAndBinning(colorCode, mode);

                m_internalFormatChange = false;
            }

            // Called outside the guarded block, because the refill suppressed the nested
            // OnFormatChanged calls; this applies the resulting combination. If the flag was
            // already set on entry, both steps return at once.
            OnFormatChanged(sender, e);
        }

        /// <summary>
        /// Turns the selection into a FreeMode and applies it. When that combination does not
        /// exist, it steps another combobox back one entry, or resets everything to the first free
        /// mode, and tries again. Index changes inside the loop raise SelectedIndexChanged, but the
        /// flag makes those nested handlers return.
        /// </summary>
        private void OnFormatChanged(object sender, EventArgs e)
        {
            if (m_internalFormatChange == false)
            {
                m_internalFormatChange = true;
                while (true)
                {
                    // get the settings into easier to handle variables
                    enUniColorCode colorCode = GetSelectedColorCode();
                    uint mode = GetSelectedMode();

                    // find the base FreeMode object for the current settings
                    FreeMode freeMode = GetFreeMode(colorCode, mode);

                    if (freeMode != null)
                    {
                        // has to be last in "if" sequence because AOI might be adjusted by camera/DCAM
                        UpdateFormatInfos(freeMode);

                        // found a available mode: break all escape loops
                        break;
                    }
                    else
                    {
                        // fallback if given settings can't be combined to a valid mode,

                        bool setDefaultSettings = true;

                        // no valid mode: this can happen in trigger mode, especially if shrinking binning (selected first) can't be combined with the modes

                        if (m_workingMode == WorkingMode.RealOnly)
                        {
                            // The control that steps back depends on what the user just changed,
                            // so that choice is kept: a new color steps the mode back and a new
                            // mode steps the color back. For example, color index 2 with mode
                            // index 3 and no match becomes mode index 2 on the next pass.
                            if (sender == m_cboColors)
                            {
                                if (m_cboModes.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboModes.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                            }
                            else if (sender == m_cboModes)
                            {
                                if (m_cboColors.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboColors.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                            }
                        }
                        else if (m_workingMode == WorkingMode.VirtualOnly)
                        {
                            // After a color change, virtual pages step the horizontal decimation
                            // before the vertical one. After a decimation change they step the
                            // other decimation, and step the color back only when that decimation
                            // is at its first entry.
                            if (sender == m_cboColors)
                            {
                                if (m_cboHorizontalDecimation.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboHorizontalDecimation.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                                else if (m_cboVerticalDecimation.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboVerticalDecimation.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                            }
                            else if (sender == m_cboHorizontalDecimation)
                            {
                                if (m_cboVerticalDecimation.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboVerticalDecimation.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                                else if (m_cboColors.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboColors.SelectedIndex--;
                                    // A new color needs its own decimation lists, so they are
                                    // rebuilt and the old packed value is reselected where
                                    // possible.
                                    FillFormatComboBoxes(GetSelectedColorCode());
                                    SelectModeAndBinning(GetSelectedColorCode(), mode);
                                    setDefaultSettings = false;
                                }
                            }
                            else if (sender == m_cboVerticalDecimation)
                            {
                                if (m_cboHorizontalDecimation.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboHorizontalDecimation.SelectedIndex--;
                                    setDefaultSettings = false;
                                }
                                else if (m_cboColors.SelectedIndex > 0)
                                {
                                    // try smaller mode
                                    m_cboColors.SelectedIndex--;
                                    FillFormatComboBoxes(GetSelectedColorCode());
                                    SelectModeAndBinning(GetSelectedColorCode(), mode);
                                    setDefaultSettings = false;
                                }
                            }
                        }
                        else
                        {
                            // if we have a missing enum item at all: invalid working mode, throw exception
                            throw new Exception("Invalid value for working mode: " + m_workingMode);
                        }

                        // no mode found for given combination: fall back to (any) first mode, e.g. if in trigger mode
                        if (setDefaultSettings)
                        {
                            // Last resort: selects the color, and then the mode or decimations, of
                            // the first free mode, and loops to try that combination.
                            m_cboColors.SelectedIndex = m_colorCodes.IndexOf(m_freeModes[0].ColorCode);
                            FillFormatComboBoxes(m_freeModes[0].ColorCode);
                            if (m_workingMode == WorkingMode.RealOnly)
                            {
                                m_cboModes.SelectedIndex = m_modes.IndexOf(m_freeModes[0].Mode);
                            }
                            else if (m_workingMode == WorkingMode.VirtualOnly)
                            {
                                m_cboHorizontalDecimation.SelectedIndex = m_horizontalDecimations.IndexOf(m_freeModes[0].HorizontalDecimation);
                                m_cboVerticalDecimation.SelectedIndex = m_verticalDecimations.IndexOf(m_freeModes[0].VerticalDecimation);
                            }
                            else
                            {
                                // if we have a missing enum item at all: invalid working mode, throw exception
                                throw new Exception("Invalid value for working mode: " + m_workingMode);
                            }
                        }
                    }
                }
                // Cleared only after a mode was found and applied, so every index change made
                // inside the loop stayed suppressed.
                m_internalFormatChange = false;

                UpdateControls();
            }
        }

        // helper
        private enUniColorCode GetSelectedColorCode()
        {
            if (m_cboColors.SelectedIndex >= 0)
            {
                return m_colorCodes[m_cboColors.SelectedIndex];
            }
            // Returned when nothing is selected; GetFreeMode matches it only if a free mode has
            // the same code.
            return (enUniColorCode)0xff;
        }

        private uint GetSelectedMode()
        {
            if (m_workingMode == WorkingMode.RealOnly)
            {
                if (m_cboModes.SelectedIndex >= 0)
                {
                    return m_modes[m_cboModes.SelectedIndex];
                }
                // Returned when no mode is selected.
                return 0xffffff;
            }
            else
            {
                if ((m_cboHorizontalDecimation.SelectedIndex >= 0) && (m_cboVerticalDecimation.SelectedIndex >= 0))
                {
                    uint horizontalDecimation = m_horizontalDecimations[m_cboHorizontalDecimation.SelectedIndex];
                    uint verticalDecimation = m_verticalDecimations[m_cboVerticalDecimation.SelectedIndex];
                    // Packs the pair into one value: bit 24 set, horizontal decimation from bit
                    // 12, vertical in the low bits. For example, 2 and 4 give 0x1000000 | 0x2000 |
                    // 0x4 = 0x1002004, and GetFreeMode finds a virtual mode only if its Mode uses
                    // this layout.
                    return 0x1000000 | (horizontalDecimation << 12) | verticalDecimation;
                }
                // Returned when either decimation list has no selection.
                return 0x1ffffff;
            }
        }

        private FreeMode GetFreeMode(enUniColorCode selColorCode, uint selMode)
        {
            // Linear search that returns the first free mode with this color code and mode value,
            // or null when none matches; callers treat null as an invalid combination.
            FreeMode newMode = null;
            foreach (FreeMode mode in m_freeModes)
            {
                if (mode.ColorCode == selColorCode && mode.Mode == selMode)
                {
                    newMode = mode;
                    break;
                }
            }

            return newMode;
        }

        /// <summary>
        /// Rebuilds the three value lists and their comboboxes from the free modes of one color.
        /// Real modes feed only the mode list and virtual ones only the decimation lists, each
        /// value once in first-seen order. Clearing the items drops the selection, so callers hold
        /// the flag and reselect afterwards.
        /// </summary>
        private void FillFormatComboBoxes(enUniColorCode colorCode)
        {
            // mode
            m_cboModes.Items.Clear();
            m_cboHorizontalDecimation.Items.Clear();
            m_cboVerticalDecimation.Items.Clear();

            m_modes.Clear();
            m_horizontalDecimations.Clear();
            m_verticalDecimations.Clear();

            for (int i = 0; i < m_freeModes.Length; i++)
            {
                FreeMode freeMode = m_freeModes[i];

                if (freeMode.ColorCode == colorCode)
                {
                    if (freeMode.IsVirtual == false)
                    {
                        if (m_modes.Contains(freeMode.Mode) == false)
                        {
                            m_modes.Add(freeMode.Mode);
                            m_cboModes.Items.Add(freeMode.Mode.ToString());
                        }
                    }

                    if (freeMode.IsVirtual)
                    {
                        if (m_horizontalDecimations.Contains(freeMode.HorizontalDecimation) == false)
                        {
                            m_horizontalDecimations.Add(freeMode.HorizontalDecimation);
                            m_cboHorizontalDecimation.Items.Add(freeMode.HorizontalDecimation.ToString());
                        }
                    }

                    if (freeMode.IsVirtual)
                    {
                        if (m_verticalDecimations.Contains(freeMode.VerticalDecimation) == false)
                        {
                            m_verticalDecimations.Add(freeMode.VerticalDecimation);
                            m_cboVerticalDecimation.Items.Add(freeMode.VerticalDecimation.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores a selection after FillFormatComboBoxes: the wanted entry if it exists,
        /// otherwise the first entry, or -1 when the list is empty.
        /// </summary>
        private void SelectModeAndBinning(enUniColorCode colorCode, uint mode)
        {
            if (m_workingMode == WorkingMode.RealOnly)
            {
                if (m_modes.Contains(mode))
                {
                    m_cboModes.SelectedIndex = m_modes.IndexOf(mode);
                }
                else
                {
                    if (m_cboModes.Items.Count > 0)
                    {
                        m_cboModes.SelectedIndex = 0;
                    }
                    else
                    {
                        m_cboModes.SelectedIndex = -1;
                    }
                }
            }
            else if (m_workingMode == WorkingMode.VirtualOnly)
            {
                // Here mode is the packed decimation value, so the lookup recovers the pair to
                // select; both parts must exist in the rebuilt lists.
                FreeMode freeMode = GetFreeMode(colorCode, mode);

                if (freeMode != null
                    && m_horizontalDecimations.Contains(freeMode.HorizontalDecimation)
                    && m_verticalDecimations.Contains(freeMode.VerticalDecimation)
                )
                {
                    m_cboHorizontalDecimation.SelectedIndex = m_horizontalDecimations.IndexOf(freeMode.HorizontalDecimation);
                    m_cboVerticalDecimation.SelectedIndex = m_verticalDecimations.IndexOf(freeMode.VerticalDecimation);
                }
                else
                {
                    if (m_cboHorizontalDecimation.Items.Count > 0 && m_cboVerticalDecimation.Items.Count > 0)
                    {
                        m_cboHorizontalDecimation.SelectedIndex = 0;
                        m_cboVerticalDecimation.SelectedIndex = 0;
                    }
                    else
                    {
                        m_cboHorizontalDecimation.SelectedIndex = -1;
                        m_cboVerticalDecimation.SelectedIndex = -1;
                    }
                }
            }
            else
            {
                // if we have a missing enum item at all: invalid working mode, throw exception
                throw new Exception("Invalid value for working mode: " + m_workingMode);
            }
        }

        private void UpdateControls()
        {
            // Format choices are editable only with grabbing off, and the mode and decimation
            // lists also need more than one option; a single-entry list stays disabled.
            m_cboColors.Enabled = (m_camera.GrabbingState == GrabbingState.Off);

            m_cboModes.Enabled = (m_camera.GrabbingState == GrabbingState.Off) && (m_modes.Count > 1);
            m_cboHorizontalDecimation.Enabled = (m_camera.GrabbingState == GrabbingState.Off) && (m_horizontalDecimations.Count > 1);
            m_cboVerticalDecimation.Enabled = (m_camera.GrabbingState == GrabbingState.Off) && (m_verticalDecimations.Count > 1);

            // AOI control
            m_aoiControl.SizingEnabled = !m_camera.VideoManager.Enabled; // disable sizing if video is enabled
            // Sizing is always off while video is enabled. With grabbing off the AOI may grow or
            // shrink; while grabbing, a FireWire camera loses sizing entirely and any other camera
            // may only shrink.
            if (m_camera.GrabbingState == GrabbingState.Off)
            {
                m_aoiControl.SizingMode = AOISizingMode.GrowAndShrink;
            }
            else
            {
                // Grabbing (old API: FireWire) can only be adjusted in size, not be grown!
                if (m_camera is FireWireCamera)
                {
                    m_aoiControl.SizingEnabled = false;
                }
                else
                {
                    m_aoiControl.SizingMode = AOISizingMode.ShrinkOnly;
                }
            }

            // ToolTip for AOI Control
            if (m_camera.VideoManager.Enabled)
            {
                m_toolTipProvider.SetToolTip(m_aoiControl, "Sizing disabled while recording video.");
            }
            else
            {
                m_toolTipProvider.SetToolTip(m_aoiControl, "Use double-click to apply maximum resolution.");
            }

            // ToolTip for format settings
            enUniColorCode colorCode = GetSelectedColorCode();
            // Raw codes get a hint that points to debayering; any other code clears the tooltip
            // with an empty text.
            if (   colorCode == enUniColorCode.ColorCode_RAW8
                || colorCode == enUniColorCode.ColorCode_RAW12
                || colorCode == enUniColorCode.ColorCode_RAW16
            )
            {
                m_toolTipProvider.SetToolTip(m_cboColors, "Debayering options can be found on the Color tab.");
            }
            else
            {
                m_toolTipProvider.SetToolTip(m_cboColors, "");
            }
        }

        // overriden members

        // updates the GUI
        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            // Skips timer refreshes of writable cameras; every other reason, and timer ticks on a
            // read-only camera, copy the camera state into the controls.
            if (!((reason == UpdateValuesReason.Timer) && !m_camera.ReadOnly))
            {
                // Holds the flag so the index and AOI changes below send nothing back to the
                // camera; this path issues no PrepareFreeGrab or PrepareGrab.
                m_internalFormatChange = true;

                FreeMode curFreeMode = m_camera.UniCamera.CurFreeMode;
                m_cboColors.SelectedIndex = m_colorCodes.IndexOf(curFreeMode.ColorCode);
                FillFormatComboBoxes(curFreeMode.ColorCode);
                SelectModeAndBinning(curFreeMode.ColorCode, curFreeMode.Mode);

                FreeMode freeMode = curFreeMode;

                // update AOI control
                m_aoiControl.ImageSize = new Size((int)freeMode.Width, (int)freeMode.Height);
                // Follows the same order as UpdateFormatInfos: image size, then unit increments,
                // with the AOI last.
                m_aoiControl.Increment = new Rectangle((int)m_camera.UniCamera.FreeUnitPosH, (int)m_camera.UniCamera.FreeUnitPosV, (int)m_camera.UniCamera.FreeUnitSizeH, (int)m_camera.UniCamera.FreeUnitSizeV);

                // AOI must be last; it can change afterwards with a new AOI property (in EB mode)
                AOI aoi = m_camera.UniCamera.Aoi;
                m_aoiControl.AOI = new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height);

                m_internalFormatChange = false;

                // Runs after the flag is cleared, so the enabled states reflect the freshly filled
                // lists.
                UpdateControls();
            }
        }
    }
}
