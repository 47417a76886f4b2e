/*
 * A WinForms user control for editing a 3×3 colour correction matrix whose integer coefficients
 * use 1000 for a factor of 1, with an on/off checkbox and a reset button. The nine numeric editors
 * sit in a jagged array indexed [destination][source]. Each edit refreshes the per-destination row
 * sums, redraws a transformed hue strip through TransformColor, and raises CoefficientChanged with
 * the indices found by searching that array. Public properties reach the editors through
 * GetCoefficient and SetCoefficient, which swap their (source, destination) arguments into that
 * layout. The constructor must build the arrays before any bitmap is drawn, because TransformColor
 * reads the editors through them.
 */
namespace LorbeVia {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// The designer code gives each coefficient editor a range of -2000 to 2000 with step 1, so a
    /// coefficient can scale a channel by between -2 and 2.
    /// </summary>
    public class CCMControl : UserControl {
        #region MemberVariables
        /// <summary>
        /// Besides the 10-pixel gap between the table and each colour bar, this constant also
        /// supplies some label margins, one label's tab index and the first acceleration step, so
        /// changing it changes all of these.
        /// </summary>
        private const int InnerPadding = 10;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel m_tlpMatrix;
        private NumericUpDownEx m_nudRR;
        private NumericUpDownEx m_nudGR;
        private NumericUpDownEx m_nudBR;
        private NumericUpDownEx m_nudRG;
        private NumericUpDownEx m_nudGG;
        private NumericUpDownEx m_nudBG;
        private NumericUpDownEx m_nudRB;
        private NumericUpDownEx m_nudGB;
        private NumericUpDownEx m_nudBB;
        private Label m_lblRR;
        private Label m_lblGR;
        private Label m_lblBR;
        private Label m_lblRG;
        private Label m_lblRB;
        private Label m_lblGG;
        private Label m_lblGB;
        private Label m_lblBG;
        private Label m_lblBB;
        private Label m_lblSumRed;
        private Label m_lblSumGreen;
        private Label m_lblSumBlue;
        private CheckBox m_chkOnOff;
        private Button m_btnReset;

        /// <summary>
        /// Height in pixels of both colour bitmaps and both bar rectangles; the constructor creates
        /// the bitmaps with it, so it must be positive before then.
        /// </summary>
        private int m_colorBarHeight = 20;
        /// <summary>
        /// Remembers whether the reset button may be enabled, so switching the checkbox back on
        /// only re-enables the button when this allows it.
        /// </summary>
        private bool m_resetEnabled = true;
        /// <summary>
        /// Same role as the reset flag, but for the coefficient labels, editors and sum labels.
        /// </summary>
        private bool m_matrixEnabled = true;
        /// <summary>
        /// Indexed [destination][source]: row 0 holds the labels for red output, and column 1
        /// within it is the green input.
        /// </summary>
        private Label[][] m_lblCoefficient;
        /// <summary>
        /// Same [destination][source] layout as the label array; TransformColor, the row sums and
        /// the index search all depend on it.
        /// </summary>
        private NumericUpDownEx[][] m_nudCoefficient;
        /// <summary>
        /// One sum label per destination row, in red, green, blue order.
        /// </summary>
        private Label[] m_lblSum;

        /// <summary>
        /// Computed by CalculateControlRectangles from the table's bottom edge and the current
        /// margin.
        /// </summary>
        private Rectangle m_originalColorBarRect;
        private Rectangle m_transformedColorBarRect;

        /// <summary>
        /// Both strips are 256*6 = 1536 pixels wide and ColorBarHeight tall; the original is drawn
        /// once per creation, the transformed one again after every coefficient change.
        /// </summary>
        private Bitmap m_originalColorsBitmap;
        private Bitmap m_transformedColorsBitmap;
        #endregion MemberVariables

        #region Construction and Destruction
        /// <summary>
        /// Order matters here: InitializeComponent creates the editors, the arrays then gather
        /// them, and only then can the bitmaps be drawn, because drawing the transformed strip
        /// reads the editors through m_nudCoefficient.
        /// </summary>
        public CCMControl() {
            InitializeComponent();

            m_lblCoefficient = new Label[][] { 
                new Label[] { m_lblRR, m_lblGR, m_lblBR },
                new Label[] { m_lblRG, m_lblGG, m_lblBG },
                new Label[] { m_lblRB, m_lblGB, m_lblBB }
            };

            m_nudCoefficient = new NumericUpDownEx[][] { 
                new NumericUpDownEx[] { m_nudRR, m_nudGR, m_nudBR },
                new NumericUpDownEx[] { m_nudRG, m_nudGG, m_nudBG },
                new NumericUpDownEx[] { m_nudRB, m_nudGB, m_nudBB }
            };

            m_lblSum = new Label[] { m_lblSumRed, m_lblSumGreen, m_lblSumBlue };

            // While an arrow is held, the step grows to 10 after 2 seconds and to 100 after 5
            // seconds, so crossing the full -2000..2000 range takes seconds rather than minutes.
            foreach (NumericUpDownEx[] AX in m_nudCoefficient) {
                foreach (NumericUpDownEx X in AX) {
                    X.Accelerations.Clear();
                    X.Accelerations.AddRange(new NumericUpDownAcceleration[] {
                        new NumericUpDownAcceleration(2, (decimal)InnerPadding),
                        new NumericUpDownAcceleration(5, (decimal)100),
                    });
                }
            }

            // Rectangles depend on the table's position, so they are computed after
            // InitializeComponent has laid it out.
            CalculateControlRectangles();
            CreateOriginalColorsBitmap();
            CreateTransformedColorsBitmap();

            // The tooltip states the same scale that TransformColor divides by.
            ToolTip tt = new ToolTip();
            tt.SetToolTip(m_nudRR, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudGR, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudBR, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudRG, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudGG, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudBG, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudRB, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudGB, "A number of 1000 equals a color correction coefficient of 1");
            tt.SetToolTip(m_nudBB, "A number of 1000 equals a color correction coefficient of 1");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_tlpMatrix = new System.Windows.Forms.TableLayoutPanel();
            this.m_nudRR = new NumericUpDownEx();
            this.m_nudGR = new NumericUpDownEx();
            this.m_lblRR = new System.Windows.Forms.Label();
            this.m_lblGR = new System.Windows.Forms.Label();
            this.m_lblBR = new System.Windows.Forms.Label();
            this.m_nudBR = new NumericUpDownEx();
            this.m_nudRG = new NumericUpDownEx();
            this.m_nudRB = new NumericUpDownEx();
            this.m_lblRG = new System.Windows.Forms.Label();
            this.m_lblRB = new System.Windows.Forms.Label();
            this.m_lblGG = new System.Windows.Forms.Label();
            this.m_lblGB = new System.Windows.Forms.Label();
            this.m_nudGG = new NumericUpDownEx();
            this.m_nudGB = new NumericUpDownEx();
            this.m_lblBG = new System.Windows.Forms.Label();
            this.m_lblBB = new System.Windows.Forms.Label();
            this.m_nudBG = new NumericUpDownEx();
            this.m_nudBB = new NumericUpDownEx();
            this.m_lblSumRed = new System.Windows.Forms.Label();
            this.m_lblSumGreen = new System.Windows.Forms.Label();
            this.m_lblSumBlue = new System.Windows.Forms.Label();
            this.m_chkOnOff = new System.Windows.Forms.CheckBox();
            this.m_btnReset = new System.Windows.Forms.Button();
            this.m_tlpMatrix.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBB)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tlpMatrix
            // 
            this.m_tlpMatrix.ColumnCount = 8;
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpMatrix.Controls.Add(this.m_nudRR, 2, 0);
            this.m_tlpMatrix.Controls.Add(this.m_nudGR, 4, 0);
            this.m_tlpMatrix.Controls.Add(this.m_lblRR, 1, 0);
            this.m_tlpMatrix.Controls.Add(this.m_lblGR, 3, 0);
            this.m_tlpMatrix.Controls.Add(this.m_lblBR, 5, 0);
            this.m_tlpMatrix.Controls.Add(this.m_nudBR, 6, 0);
            this.m_tlpMatrix.Controls.Add(this.m_nudRG, 2, 1);
            this.m_tlpMatrix.Controls.Add(this.m_nudRB, 2, 2);
            this.m_tlpMatrix.Controls.Add(this.m_lblRG, 1, 1);
            this.m_tlpMatrix.Controls.Add(this.m_lblRB, 1, 2);
            this.m_tlpMatrix.Controls.Add(this.m_lblGG, 3, 1);
            this.m_tlpMatrix.Controls.Add(this.m_lblGB, 3, 2);
            this.m_tlpMatrix.Controls.Add(this.m_nudGG, 4, 1);
            this.m_tlpMatrix.Controls.Add(this.m_nudGB, 4, 2);
            this.m_tlpMatrix.Controls.Add(this.m_lblBG, 5, 1);
            this.m_tlpMatrix.Controls.Add(this.m_lblBB, 5, 2);
            this.m_tlpMatrix.Controls.Add(this.m_nudBG, 6, 1);
            this.m_tlpMatrix.Controls.Add(this.m_nudBB, 6, 2);
            this.m_tlpMatrix.Controls.Add(this.m_lblSumRed, 7, 0);
            this.m_tlpMatrix.Controls.Add(this.m_lblSumGreen, 7, 1);
            this.m_tlpMatrix.Controls.Add(this.m_lblSumBlue, 7, 2);
            this.m_tlpMatrix.Controls.Add(this.m_chkOnOff, 0, 0);
            this.m_tlpMatrix.Controls.Add(this.m_btnReset, 0, 2);
            this.m_tlpMatrix.Location = new System.Drawing.Point(3, 3);
            this.m_tlpMatrix.Name = "m_tlpMatrix";
            this.m_tlpMatrix.RowCount = 3;
            this.m_tlpMatrix.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMatrix.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMatrix.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpMatrix.Size = new System.Drawing.Size(432, 101);
            this.m_tlpMatrix.TabIndex = 0;
            // 
            // m_nudRR
            // 
            this.m_nudRR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudRR.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudRR.Location = new System.Drawing.Point(113, 3);
            this.m_nudRR.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudRR.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudRR.Name = "m_nudRR";
            this.m_nudRR.Size = new System.Drawing.Size(50, 20);
            this.m_nudRR.StepSize = ((uint)(1u));
            this.m_nudRR.TabIndex = 1;
            this.m_nudRR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudRR.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nudRR.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_nudGR
            // 
            this.m_nudGR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudGR.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudGR.Location = new System.Drawing.Point(211, 3);
            this.m_nudGR.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.m_nudGR.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudGR.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudGR.Name = "m_nudGR";
            this.m_nudGR.Size = new System.Drawing.Size(50, 20);
            this.m_nudGR.StepSize = ((uint)(1u));
            this.m_nudGR.TabIndex = 3;
            this.m_nudGR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudGR.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudGR.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_lblRR
            // 
            this.m_lblRR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblRR.AutoSize = true;
            this.m_lblRR.Location = new System.Drawing.Point(85, 6);
            this.m_lblRR.Name = "m_lblRR";
            this.m_lblRR.Size = new System.Drawing.Size(20, 13);
            this.m_lblRR.TabIndex = 0;
            this.m_lblRR.Text = "Crr";
            // 
            // m_lblGR
            // 
            this.m_lblGR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblGR.AutoSize = true;
            this.m_lblGR.Location = new System.Drawing.Point(180, 6);
            this.m_lblGR.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.m_lblGR.Name = "m_lblGR";
            this.m_lblGR.Size = new System.Drawing.Size(23, 13);
            this.m_lblGR.TabIndex = 2;
            this.m_lblGR.Text = "Cgr";
            // 
            // m_lblBR
            // 
            this.m_lblBR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblBR.AutoSize = true;
            this.m_lblBR.Location = new System.Drawing.Point(278, 6);
            this.m_lblBR.Name = "m_lblBR";
            this.m_lblBR.Size = new System.Drawing.Size(23, 13);
            this.m_lblBR.TabIndex = 4;
            this.m_lblBR.Text = "Cbr";
            // 
            // m_nudBR
            // 
            this.m_nudBR.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudBR.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudBR.Location = new System.Drawing.Point(309, 3);
            this.m_nudBR.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudBR.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudBR.Name = "m_nudBR";
            this.m_nudBR.Size = new System.Drawing.Size(50, 20);
            this.m_nudBR.StepSize = ((uint)(1u));
            this.m_nudBR.TabIndex = 5;
            this.m_nudBR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudBR.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudBR.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_nudRG
            // 
            this.m_nudRG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudRG.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudRG.Location = new System.Drawing.Point(113, 39);
            this.m_nudRG.Margin = new System.Windows.Forms.Padding(3, 13, 3, 13);
            this.m_nudRG.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudRG.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudRG.Name = "m_nudRG";
            this.m_nudRG.Size = new System.Drawing.Size(50, 20);
            this.m_nudRG.StepSize = ((uint)(1u));
            this.m_nudRG.TabIndex = 7;
            this.m_nudRG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudRG.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudRG.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_nudRB
            // 
            this.m_nudRB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudRB.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudRB.Location = new System.Drawing.Point(113, 76);
            this.m_nudRB.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudRB.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudRB.Name = "m_nudRB";
            this.m_nudRB.Size = new System.Drawing.Size(50, 20);
            this.m_nudRB.StepSize = ((uint)(1u));
            this.m_nudRB.TabIndex = 13;
            this.m_nudRB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudRB.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudRB.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_lblRG
            // 
            this.m_lblRG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblRG.AutoSize = true;
            this.m_lblRG.Location = new System.Drawing.Point(84, 42);
            this.m_lblRG.Margin = new System.Windows.Forms.Padding(3, CCMControl.InnerPadding, 3, CCMControl.InnerPadding);
            this.m_lblRG.Name = "m_lblRG";
            this.m_lblRG.Size = new System.Drawing.Size(23, 13);
            this.m_lblRG.TabIndex = 6;
            this.m_lblRG.Text = "Crg";
            // 
            // m_lblRB
            // 
            this.m_lblRB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblRB.AutoSize = true;
            this.m_lblRB.Location = new System.Drawing.Point(84, 80);
            this.m_lblRB.Name = "m_lblRB";
            this.m_lblRB.Size = new System.Drawing.Size(23, 13);
            this.m_lblRB.TabIndex = 12;
            this.m_lblRB.Text = "Crb";
            // 
            // m_lblGG
            // 
            this.m_lblGG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblGG.AutoSize = true;
            this.m_lblGG.Location = new System.Drawing.Point(179, 42);
            this.m_lblGG.Margin = new System.Windows.Forms.Padding(13, CCMControl.InnerPadding, 3, CCMControl.InnerPadding);
            this.m_lblGG.Name = "m_lblGG";
            this.m_lblGG.Size = new System.Drawing.Size(26, 13);
            this.m_lblGG.TabIndex = 8;
            this.m_lblGG.Text = "Cgg";
            // 
            // m_lblGB
            // 
            this.m_lblGB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblGB.AutoSize = true;
            this.m_lblGB.Location = new System.Drawing.Point(179, 80);
            this.m_lblGB.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.m_lblGB.Name = "m_lblGB";
            this.m_lblGB.Size = new System.Drawing.Size(26, 13);
            this.m_lblGB.TabIndex = 14;
            this.m_lblGB.Text = "Cgb";
            // 
            // m_nudGG
            // 
            this.m_nudGG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudGG.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudGG.Location = new System.Drawing.Point(211, 39);
            this.m_nudGG.Margin = new System.Windows.Forms.Padding(3, 13, 13, 13);
            this.m_nudGG.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudGG.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudGG.Name = "m_nudGG";
            this.m_nudGG.Size = new System.Drawing.Size(50, 20);
            this.m_nudGG.StepSize = ((uint)(1u));
            this.m_nudGG.TabIndex = 9;
            this.m_nudGG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudGG.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nudGG.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_nudGB
            // 
            this.m_nudGB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudGB.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudGB.Location = new System.Drawing.Point(211, 76);
            this.m_nudGB.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.m_nudGB.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudGB.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudGB.Name = "m_nudGB";
            this.m_nudGB.Size = new System.Drawing.Size(50, 20);
            this.m_nudGB.StepSize = ((uint)(1u));
            this.m_nudGB.TabIndex = 15;
            this.m_nudGB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudGB.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudGB.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_lblBG
            // 
            this.m_lblBG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblBG.AutoSize = true;
            this.m_lblBG.Location = new System.Drawing.Point(277, 42);
            this.m_lblBG.Margin = new System.Windows.Forms.Padding(3, CCMControl.InnerPadding, 3, CCMControl.InnerPadding);
            this.m_lblBG.Name = "m_lblBG";
            this.m_lblBG.Size = new System.Drawing.Size(26, 13);
            this.m_lblBG.TabIndex = CCMControl.InnerPadding;
            this.m_lblBG.Text = "Cbg";
            // 
            // m_lblBB
            // 
            this.m_lblBB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblBB.AutoSize = true;
            this.m_lblBB.Location = new System.Drawing.Point(277, 80);
            this.m_lblBB.Name = "m_lblBB";
            this.m_lblBB.Size = new System.Drawing.Size(26, 13);
            this.m_lblBB.TabIndex = 16;
            this.m_lblBB.Text = "Cbb";
            // 
            // m_nudBG
            // 
            this.m_nudBG.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudBG.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudBG.Location = new System.Drawing.Point(309, 39);
            this.m_nudBG.Margin = new System.Windows.Forms.Padding(3, 13, 3, 13);
            this.m_nudBG.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudBG.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudBG.Name = "m_nudBG";
            this.m_nudBG.Size = new System.Drawing.Size(50, 20);
            this.m_nudBG.StepSize = ((uint)(1u));
            this.m_nudBG.TabIndex = 11;
            this.m_nudBG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudBG.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_nudBG.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_nudBB
            // 
            this.m_nudBB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudBB.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudBB.Location = new System.Drawing.Point(309, 76);
            this.m_nudBB.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_nudBB.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            -2147483648});
            this.m_nudBB.Name = "m_nudBB";
            this.m_nudBB.Size = new System.Drawing.Size(50, 20);
            this.m_nudBB.StepSize = ((uint)(1u));
            this.m_nudBB.TabIndex = 17;
            this.m_nudBB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudBB.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nudBB.ValueChanged += new System.EventHandler(this.OnCCM_ValueChanged);
            // 
            // m_lblSumRed
            // 
            this.m_lblSumRed.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblSumRed.AutoSize = true;
            this.m_lblSumRed.Location = new System.Drawing.Point(365, 6);
            this.m_lblSumRed.Name = "m_lblSumRed";
            this.m_lblSumRed.Size = new System.Drawing.Size(62, 13);
            this.m_lblSumRed.TabIndex = 18;
            this.m_lblSumRed.Text = "sum = 1000";
            // 
            // m_lblSumGreen
            // 
            this.m_lblSumGreen.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblSumGreen.AutoSize = true;
            this.m_lblSumGreen.Location = new System.Drawing.Point(365, 42);
            this.m_lblSumGreen.Name = "m_lblSumGreen";
            this.m_lblSumGreen.Size = new System.Drawing.Size(62, 13);
            this.m_lblSumGreen.TabIndex = 18;
            this.m_lblSumGreen.Text = "sum = 1000";
            // 
            // m_lblSumBlue
            // 
            this.m_lblSumBlue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblSumBlue.AutoSize = true;
            this.m_lblSumBlue.Location = new System.Drawing.Point(365, 80);
            this.m_lblSumBlue.Name = "m_lblSumBlue";
            this.m_lblSumBlue.Size = new System.Drawing.Size(62, 13);
            this.m_lblSumBlue.TabIndex = 18;
            this.m_lblSumBlue.Text = "sum = 1000";
            // 
            // m_chkOnOff
            // 
            this.m_chkOnOff.AutoSize = true;
            this.m_chkOnOff.Checked = true;
            this.m_chkOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkOnOff.Location = new System.Drawing.Point(3, 3);
            this.m_chkOnOff.Name = "m_chkOnOff";
            this.m_chkOnOff.Size = new System.Drawing.Size(15, 14);
            this.m_chkOnOff.TabIndex = 19;
            this.m_chkOnOff.UseVisualStyleBackColor = true;
            this.m_chkOnOff.CheckedChanged += new System.EventHandler(this.OnOnOff_CheckedChanged);
            // 
            // m_btnReset
            // 
            this.m_btnReset.Location = new System.Drawing.Point(3, 75);
            this.m_btnReset.Name = "m_btnReset";
            this.m_btnReset.Size = new System.Drawing.Size(75, 23);
            this.m_btnReset.TabIndex = 20;
            this.m_btnReset.Text = "Reset";
            this.m_btnReset.UseVisualStyleBackColor = true;
            this.m_btnReset.Click += new System.EventHandler(this.OnReset_Click);
            // 
            // CCMControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tlpMatrix);
            this.MinimumSize = new System.Drawing.Size(438, 109);
            this.Name = "CCMControl";
            this.Size = new System.Drawing.Size(438, 109);
            this.m_tlpMatrix.ResumeLayout(false);
            this.m_tlpMatrix.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudRB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudGB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudBB)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion Construction and Destruction
        #region Public events

        /// <summary>
        /// Signature of delegates which handles the event which will be
        /// raised after a coefficient has been changed via the control.
        /// </summary>
        /// <param name="sender">
        /// The control, which has raised the event.
        /// </param>
        /// <param name="e">
        /// Parameters for the event.
        /// </param>
        public delegate void CoefficientChangedEventHandler(
            object sender,
            CoefficientChangedEventArgs e);

        /// <summary>
        /// This event will be raised after a coefficient has been changed via
        /// the control.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public event CoefficientChangedEventHandler CoefficientChanged;

        /// <summary>
        /// This event is raised when the ColorCorrection matrix was
        /// switched on or off.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public event EventHandler OnOffChanged;

        #endregion Public events
        #region Public properties

        /// <summary>
        /// The setter rebuilds both bitmaps at the new height and repaints.
        /// </summary>
        [DefaultValue(20)]
        [Category("Appearance")]
        public int ColorBarHeight {
            get { return m_colorBarHeight; }
            set {
                m_colorBarHeight = value;
                CreateOriginalColorsBitmap();
                CreateTransformedColorsBitmap();
                Invalidate();
            }
        }

        /// <summary>
        /// The getter reads only the red-to-red editor, relying on the setter keeping all nine
        /// editors at the same bound.
        /// </summary>
        [DefaultValue(-2000)]
        [Category("Appearance")]
        public int Minimum {
            get {
                return (int)m_nudCoefficient[0][0].Minimum;
            }
            set {
                foreach (NumericUpDownEx[] AX in m_nudCoefficient) {
                    foreach (NumericUpDownEx X in AX) {
                        X.Minimum = value;
                    }
                }
            }
        }

        /// <summary>
        /// Like Minimum, read from one editor but written to all nine.
        /// </summary>
        [DefaultValue(2000)]
        [Category("Appearance")]
        public int Maximum {
            get {
                return (int)m_nudCoefficient[0][0].Maximum;
            }
            set {
                foreach (NumericUpDownEx[] AX in m_nudCoefficient) {
                    foreach (NumericUpDownEx X in AX) {
                        X.Maximum = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other enable flags, there is no backing field; the checkbox's own Enabled
        /// state is the value.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool OnOffEnabled {
            get {
                return m_chkOnOff.Enabled;
            }
            set {
                m_chkOnOff.Enabled = value;
            }
        }

        /// <summary>
        /// Also applied to the button at once; OnOnOff_CheckedChanged consults the stored flag
        /// before turning the button on or off.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool ResetEnabled {
            get {
                return m_resetEnabled;
            }
            set {
                m_resetEnabled = value;
                m_btnReset.Enabled = value;
            }
        }

        /// <summary>
        /// Enables or disables the matrix immediately; the checkbox handler afterwards follows the
        /// checkbox only while this is true.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool MatrixEnabled {
            get {
                return m_matrixEnabled;
            }
            set {
                m_matrixEnabled = value;
                EnableMatrix(value);
            }
        }

        /// <summary>
        /// Setting this raises OnOffChanged even when the value is unchanged. A real change also
        /// fires the checkbox's CheckedChanged, which updates enabling and calls OnOnOffChanged as
        /// well.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool IsOn {
            get { return m_chkOnOff.Checked; }
            set {
                m_chkOnOff.Checked = value;
                OnOnOffChanged();
            }
        }

        /// <summary>
        /// Indices are 0 = red, 1 = green, 2 = blue; anything outside 0..2 fails on the array
        /// access.
        /// </summary>
        [Category("Misc")]
        public int this[int srcColorIx, int dstColorIx] {
            get { return GetCoefficient(srcColorIx, dstColorIx); }
            set { SetCoefficient(srcColorIx, dstColorIx, value); }
        }

        /// <summary>
        /// In these named accessors the first letter is the source and the second the destination:
        /// GRValue is green's contribution to red, stored at m_nudCoefficient[0][1].
        /// </summary>
        [DefaultValue(1000)]
        [Category("Misc")]
        public int RRValue {
            get {
                return GetCoefficient(0, 0);
            }
            set {
                SetCoefficient(0, 0, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int GRValue {
            get {
                return GetCoefficient(1, 0);
            }
            set {
                SetCoefficient(1, 0, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int BRValue {
            get {
                return GetCoefficient(2, 0);
            }
            set {
                SetCoefficient(2, 0, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int RGValue {
            get {
                return GetCoefficient(0, 1);
            }
            set {
                SetCoefficient(0, 1, value);
            }
        }

        [DefaultValue(1000)]
        [Category("Misc")]
        public int GGValue {
            get {
                return GetCoefficient(1, 1);
            }
            set {
                SetCoefficient(1, 1, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int BGValue {
            get {
                return GetCoefficient(2, 1);
            }
            set {
                SetCoefficient(2, 1, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int RBValue {
            get {
                return GetCoefficient(0, 2);
            }
            set {
                SetCoefficient(0, 2, value);
            }
        }

        [DefaultValue(0)]
        [Category("Misc")]
        public int GBValue {
            get {
                return GetCoefficient(1, 2);
            }
            set {
                SetCoefficient(1, 2, value);
            }
        }

        [DefaultValue(1000)]
        [Category("Misc")]
        public int BBValue {
            get {
                return GetCoefficient(2, 2);
            }
            set {
                SetCoefficient(2, 2, value);
            }
        }

        /// <summary>
        /// Derived from the table's current size plus the control's margin, e.g. 432×101 with a
        /// margin of 3 on each side gives 438×107. Assigned values, including the designer's, are
        /// discarded.
        /// </summary>
        public override Size MinimumSize {
            get {
                return new Size(
                    m_tlpMatrix.Width  + Margin.Horizontal,
                    m_tlpMatrix.Height + Margin.Vertical);
            }
            set {
                //ignore!
            }
        }

        #endregion Public properties
        #region Public functions

        /// <summary>
        /// Transforms the original color to the corresponding 'corrected'
        /// one using the ColorCorrection matrix.
        /// </summary>
        /// <returns>
        /// The corrected color.
        /// </returns>
        public Color TransformColor(Color originalColor) {
            // Each output channel is one row of the matrix dotted with (R, G, B). The decimal sum
            // is cast to int and then integer-divided by 1000, which truncates toward zero.
            // Example: row [800, 200, 0] with R=200, G=100 gives (160000+20000)/1000 = 180.
            int red   = (int)(
                m_nudCoefficient[0][0].Value * originalColor.R +
                m_nudCoefficient[0][1].Value * originalColor.G +
                m_nudCoefficient[0][2].Value * originalColor.B) / 1000;
            int green = (int)(
                m_nudCoefficient[1][0].Value * originalColor.R +
                m_nudCoefficient[1][1].Value * originalColor.G +
                m_nudCoefficient[1][2].Value * originalColor.B) / 1000;
            int blue  = (int)(
                m_nudCoefficient[2][0].Value * originalColor.R +
                m_nudCoefficient[2][1].Value * originalColor.G +
                m_nudCoefficient[2][2].Value * originalColor.B) / 1000;

            // Results are clamped to 0..255, because negative coefficients or sums above 1000
            // leave the byte range: 2000×255/1000 = 510 becomes 255, and -500×255/1000 = -127
            // becomes 0.
            red   = Math.Max(0, Math.Min(red,   255));
            green = Math.Max(0, Math.Min(green, 255));
            blue  = Math.Max(0, Math.Min(blue,  255));

            return Color.FromArgb(red, green, blue);
        }

        #endregion Public functions
        #region Protected functions

        protected override void OnPaint(PaintEventArgs e) {
            Graphics graph = e.Graphics;
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            // Keeps the table at the top-left margin corner, so the bar rectangles below it follow
            // any resize.
            m_tlpMatrix.Location = new Point(
                this.Margin.Left,
                this.Margin.Top);
            CalculateControlRectangles();
            Invalidate();
        }

        /// <summary>
        /// A margin change moves the table and both bar rectangles, just as a resize does.
        /// </summary>
        protected override void OnMarginChanged(EventArgs e) {
            base.OnMarginChanged(e);
            m_tlpMatrix.Location = new Point(
                this.Margin.Left,
                this.Margin.Top);
            CalculateControlRectangles();
            Invalidate();
        }

        /// <summary>
        /// This function is called when the ON/OFF ColorCorrection of the
        /// checkbox has been changed.
        /// </summary>
        private void OnOnOff_CheckedChanged(object sender, EventArgs e) {
            // Unchecking disables the editors and the reset button, but only those parts whose
            // enable flag is set; parts turned off through MatrixEnabled or ResetEnabled stay off
            // when the checkbox is checked again.
            if (MatrixEnabled) {
                EnableMatrix(m_chkOnOff.Checked);
            }
            if (ResetEnabled) {
                m_btnReset.Enabled = m_chkOnOff.Checked;
            }

            Invalidate();
            OnOnOffChanged();
        }

        /// <summary>
        /// Shared by all nine editors, so sender must be one of them; the cast and the index lookup
        /// both rely on this.
        /// </summary>
        private void OnCCM_ValueChanged(object sender, EventArgs e) {
            int index1, index2, sum;
            // Sums run across a destination row, i.e. the source contributions to one output
            // channel. The identity default gives 1000 for each row, meaning a white input keeps
            // that channel at full strength.
            for(index1 = 0; index1 < 3; ++index1) {
                sum = 0;
                for(index2 = 0; index2 < 3; ++index2) {
                    sum += (int)m_nudCoefficient[index1][index2].Value;
                }
                m_lblSum[index1].Text = "sum = " + sum;
            }

            // Recolours all 1536 × ColorBarHeight pixels with the new matrix on every single edit.
            DrawBitmap(m_transformedColorsBitmap, true);
            Invalidate();

            int srcColorIx, dstColorIx;
            // The editor is mapped back to its (source, destination) pair, so subscribers learn
            // which coefficient changed without knowing the controls.
            GetSourceColorIndices((NumericUpDownEx)sender, out srcColorIx,out dstColorIx);
            OnCoefficientChanged(srcColorIx, dstColorIx);
        }

        protected virtual void OnReset_Click(object sender, System.EventArgs e) {
        }

        /// <summary>
        /// Raises the event only when there is at least one subscriber; otherwise nothing happens.
        /// </summary>
        protected virtual void OnOnOffChanged() {
            if (OnOffChanged != null) {
                OnOffChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when a coefficient has been changed.
        /// Raises the CoefficientChanged event.
        /// </summary>
        /// <param name="sourceColorIndex">
        /// The source color index of the changed coefficient.
        /// </param>
        /// <param name="destinationColorIndex">
        /// The destination color index of the changed coefficient.
        /// </param>
        protected virtual void OnCoefficientChanged(int sourceColorIndex, int destinationColorIndex) {
            // The event arguments carry the indices in (source, destination) order, matching the
            // indexer.
            if (CoefficientChanged != null) {
                CoefficientChanged(this, new CoefficientChangedEventArgs(sourceColorIndex, destinationColorIndex));
            }
        }

        /// <summary>
        /// Get the value of one of the CCM coefficients ("color intensities").
        /// </summary>
        /// <param name="srcColorIx">
        /// The number/index of the source color of the coefficient.
        /// </param>
        /// <param name="dstColorIx">
        /// The number/index of the destination color of the coefficient.
        /// </param>
        /// <returns>
        /// Returns the value of the coefficient.
        /// </returns>
        protected int GetCoefficient(int srcColorIx, int dstColorIx) {
            // The arguments arrive as (source, destination) but the array is
            // [destination][source], hence the swapped order.
            return (int)m_nudCoefficient[dstColorIx][srcColorIx].Value;
        }

        /// <summary>
        /// Set the value of one of the CCM coefficients ("color intensities").
        /// If the coefficient is changed, the function raised the event
        /// CoefficientChanged.  
        /// </summary>
        /// <param name="srcColorIx">
        /// The number/index of the source color of the coefficient.
        /// </param>
        /// <param name="dstColorIx">
        /// The number/index of the destination color of the coefficient.
        /// </param>
        /// <param name="value">
        /// The new value of the coefficient.
        /// </param>
        protected void SetCoefficient(int srcColorIx, int dstColorIx, int value) {
            // Raises CoefficientChanged here even if the value was already equal. A value that
            // actually differs also triggers OnCCM_ValueChanged, which refreshes the sums and the
            // strip and raises the event itself.
            m_nudCoefficient[dstColorIx][srcColorIx].Value = value;
            OnCoefficientChanged(srcColorIx, dstColorIx);
        }

        #endregion Protected functions
        #region private functions

        /// <summary>
        /// (Re)Calculates the rectangles for the original and transformed color bars.
        /// </summary>
        private void CalculateControlRectangles() {
            // With the table at (3,3) and 101 px high, a margin of 3 and a client width of 438,
            // the original bar is at y=114, 432 wide and 20 high. The transformed bar follows 10
            // px lower, at y=144.
            m_originalColorBarRect = new Rectangle(
                Margin.Left,
                m_tlpMatrix.Bottom + CCMControl.InnerPadding,
                ClientRectangle.Width - Margin.Horizontal,
                ColorBarHeight);

            m_transformedColorBarRect = new Rectangle(
                Margin.Left,
                m_originalColorBarRect.Bottom + CCMControl.InnerPadding,
                ClientRectangle.Width - Margin.Horizontal,
                ColorBarHeight);
        }

        /// <summary>
        /// (Re)Creates the original colors bitmap.
        /// Call function when bitmap size (ColorBarHeight) was
        /// changed or was not yet created/initialized.
        /// </summary>
        private void CreateOriginalColorsBitmap() {
            // Disposing the previous bitmap first keeps each height change from leaving an
            // unreleased GDI+ bitmap behind.
            if (m_originalColorsBitmap != null) {
                m_originalColorsBitmap.Dispose();
            }
            // 256 columns for each of the six hue ramps; DrawBitmap depends on this width and
            // throws for anything wider.
            m_originalColorsBitmap = new Bitmap(256*6, ColorBarHeight, PixelFormat.Format24bppRgb);
            DrawBitmap(m_originalColorsBitmap, false);
        }

        /// <summary>
        /// (Re)Creates the transformed colors bitmap.
        /// Call function when bitmap size (ColorBarHeight) was
        /// changed or was not yet created/initialized.
        /// </summary>
        private void CreateTransformedColorsBitmap() {
            // Same disposal and sizing as the original strip; only the drawing pass differs.
            if (m_transformedColorsBitmap != null) {
                m_transformedColorsBitmap.Dispose();
            }
            m_transformedColorsBitmap = new Bitmap(256*6, ColorBarHeight, PixelFormat.Format24bppRgb);
            DrawBitmap(m_transformedColorsBitmap, true);
        }

        /// <summary>
        /// Draws the colors of the given bitmap.
        /// </summary>
        /// <param name="bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name="withTransform">
        /// If true, the colors will be transformed (before drawing)
        /// by the color correction matrix; If false, the colors will
        /// be drawn as is.
        /// </param>
        private void DrawBitmap(Bitmap bitmap, bool withTransform) {
            // Each column gets one colour, and six 256-wide ramps walk the hue circle: red to
            // yellow, to green, to cyan, to blue, to magenta, and back toward red. Example: x=300
            // gives seg 1, val 44, so (211, 255, 0).
            for (int x = 0; x < bitmap.Width; x++) {
                int seg = x / 256;
                int val = x % 256;

                Color color;
                switch (seg) {
                    case 0:
                        color = Color.FromArgb(255, val, 0);
                        break;
                    case 1:
                        color = Color.FromArgb(255-val, 255, 0);
                        break;
                    case 2:
                        color = Color.FromArgb(0, 255, val);
                        break;
                    case 3:
                        color = Color.FromArgb(0, 255-val, 255);
                        break;
                    case 4:
                        color = Color.FromArgb(val, 0, 255);
                        break;
                    case 5:
                        color = Color.FromArgb(255, 0, 255-val);
                        break;
                    default:
                        // Reached only when the bitmap is wider than 1536 pixels.
                        throw new InvalidOperationException("Only 6 segments allowed!");
                }

                if (withTransform) {
                    color = TransformColor(color);
                }

                // A column is uniform, so the colour is computed once and set on every row of it.
                for (int y = 0; y < bitmap.Height; y++) {
                    bitmap.SetPixel(x, y, color);
                }
            }
        }

        /// <summary>
        /// Toggles labels, editors and sum labels together, so the sums always grey out with their
        /// row.
        /// </summary>
        private void EnableMatrix(bool enable) {
            for (int i = 0; i < m_nudCoefficient.Length; i++) {
                for (int j = 0; j < m_nudCoefficient[0].Length; j++) {
                    m_lblCoefficient[i][j].Enabled = enable;
                    m_nudCoefficient[i][j].Enabled = enable;
                }
                m_lblSum[i].Enabled = enable;
            }
        }

        private void GetSourceColorIndices(
            NumericUpDownEx control, 
            out int sourceColorIndex, 
            out int destinationColorIndex) {
            sourceColorIndex      = -1;
            destinationColorIndex = -1;

            // The outer loop runs over rows (destination), the inner over columns (source). A
            // match breaks the inner loop with sourceColorIndex still below 3, and that is the
            // signal for the outer break.
            for (destinationColorIndex = 0; destinationColorIndex < m_nudCoefficient.Length; destinationColorIndex++) {
                for (sourceColorIndex = 0; sourceColorIndex < m_nudCoefficient[0].Length; sourceColorIndex++) {
                    if (m_nudCoefficient[destinationColorIndex][sourceColorIndex] == control) {
                        break;
                    }
                }
                // With no match in this row the inner loop ends at 3, so the search moves on to
                // the next row.
                if (sourceColorIndex < m_nudCoefficient[0].Length) {
                    break;
                }
            }

            // If no editor matched, both loops run to completion and destinationColorIndex ends at
            // 3, so the control is rejected. Example: m_nudBG is found at row 1, column 2, giving
            // destination 1 and source 2.
            if ((destinationColorIndex >= m_nudCoefficient.Length) ||
                (sourceColorIndex >= m_nudCoefficient[0].Length)) {
                throw new ArgumentException("The given control is not used for a coefficient.", "control");
            }

        }

        #endregion private functions
    }
}
