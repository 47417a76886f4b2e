/*
 * Shows a vertical tab strip: each page is a form embedded in the right-hand content panel, paired
 * with a button-style radio selector in a fixed left column. AddPage wraps the form in a TabPage,
 * builds a TabSelector for it, adds both to their panels and resizes the selectors. Checking a
 * selector routes through SelectedPage, which hides the old form and shows the new one. m_pages
 * and m_selectors are filled together, so index i in one always matches index i in the other. The
 * mouse wheel over the selector column steps between pages, and selectors paint their own rounded
 * 3D borders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorbeVia
{
    public class FeatureTabControl : UserControl
    {
        public FeatureTabControl()
        {
            InitializeComponent();

            // MouseWheel is hooked on the whole control: Windows passes a wheel event over the
            // selector panel up to it, and Mono sends wheel events to the focused control and its
            // parents, which leaves the panel out while a page holds the focus.
            this.MouseWheel += this.OnSelectorPanelMouseWheel;
        }

        [Browsable(false),
        DefaultValue(-1)]
        public int SelectedPage
        {
            get { return m_currPageIx; }
            // Throws when no pages exist, since every index fails the range check. Setting Checked
            // re-enters through OnSelectorCheckedChanged with the same index; the nested call
            // hides and re-shows the same form, which is harmless. RadioButton auto-check then
            // unchecks the sibling selectors, and the handler ignores those events.
            set
            {
                if ((value < 0) || (value >= m_pages.Count))
                    throw new IndexOutOfRangeException("Invalid page number " + value + " (max. is " + m_pages.Count + ")");

                // -1 means no form has been shown yet, so there is nothing to hide.
                if (m_currPageIx >= 0)
                    m_pages[m_currPageIx].Form.Hide();

                m_currPageIx = value;
                m_selectors[m_currPageIx].Checked = true;

                // The content panel scrolls only when its client area is smaller than the shown
                // form's MinimumSize.
                m_pages[m_currPageIx].Form.Show();

                // Set scroll range in content panel so that only one scrollbar appears on each request
                m_contentPanel.AutoScrollMinSize = m_pages[m_currPageIx].Form.MinimumSize;
            }
        }

        /// <summary>
        /// The selector then shows only the form's Text.
        /// </summary>
        public void AddPage(Form form)
        {
            AddPage(form, null);
        }

        /// <summary>
        /// The new page is not selected, so SelectedPage stays -1 until the caller sets it or the
        /// user clicks a selector. The form's Text is read once, when the selector is built.
        /// </summary>
        public void AddPage(Form form, Bitmap bitmap)
        {
            // Create a new page from the given properties
            TabPage page = new TabPage(form, bitmap);

            // Update the list of pages
            m_pages.Add(page);

            // Create a new selector
            TabSelector selector = new TabSelector(page);
            // Subscribed before the selector joins the panel, so the first check is already routed
            // to SelectedPage.
            selector.CheckedChanged += this.OnSelectorCheckedChanged;

            // Put the selector in the selector panel
            m_selectorPanel.Controls.Add(selector);
            // Appended right after m_pages.Add, which keeps the two lists index-aligned.
            m_selectors.Add(selector);

            // Put the form in the content panel
            m_contentPanel.Controls.Add(page.Form);

            // Resize the page form parent container panels
            RecalcLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel m_contentPanel;
        private FlowLayoutPanel m_selectorPanel;

        /// <summary>
        /// Column 0 is a fixed 140 pixels for selectors and column 1 takes the remaining width. The
        /// selector panel stacks top-down without wrapping and scrolls vertically. Its
        /// ClientSizeChanged refits selector widths, for example when a scrollbar appears and
        /// narrows the client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.m_contentPanel = new Panel();
            this.m_selectorPanel = new FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_contentPanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_selectorPanel, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(317, 228);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // m_contentPanel
            // 
            this.m_contentPanel.BorderStyle = BorderStyle.Fixed3D;
            this.m_contentPanel.Dock = DockStyle.Fill;
            this.m_contentPanel.Location = new Point(140, 0);
            this.m_contentPanel.Margin = new Padding(0);
            this.m_contentPanel.Name = "m_contentPanel";
            this.m_contentPanel.Size = new Size(177, 228);
            this.m_contentPanel.TabIndex = 1;
            // 
            // m_selectorPanel
            // 
            this.m_selectorPanel.AutoScroll = true;
            this.m_selectorPanel.Dock = DockStyle.Fill;
            this.m_selectorPanel.FlowDirection = FlowDirection.TopDown;
            this.m_selectorPanel.Location = new Point(0, 0);
            this.m_selectorPanel.Margin = new Padding(0);
            this.m_selectorPanel.Name = "m_selectorPanel";
            this.m_selectorPanel.Size = new Size(140, 228);
            this.m_selectorPanel.TabIndex = 2;
            this.m_selectorPanel.WrapContents = false;
            this.m_selectorPanel.ClientSizeChanged += new EventHandler(this.OnSelectorPanelClientSizeChanged);
            // 
            // FeatureTabControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "FeatureTabControl";
            this.Size = new Size(317, 228);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Pages in insertion order; nothing removes entries.
        /// </summary>
        private List<TabPage> m_pages = new List<TabPage>();
        /// <summary>
        /// Parallel to m_pages; the position of a selector is the page number it selects.
        /// </summary>
        private List<TabSelector> m_selectors = new List<TabSelector>();
        /// <summary>
        /// Stays -1 until the first successful SelectedPage set.
        /// </summary>
        private int m_currPageIx = -1;

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Called when a new selector is selected (different from unselected)
        /// </summary>
        private void OnSelectorCheckedChanged(object sender, EventArgs e)
        {
            // Uncheck events are ignored; only the newly checked selector changes the page.
            TabSelector selector = (TabSelector)sender;
            if (selector.Checked)
            {
                int pageIx = m_selectors.IndexOf(selector);
                SelectedPage = pageIx;
            }
        }
        private void OnSelectorPanelClientSizeChanged(object sender, EventArgs e)
        {
            RecalcLayout();
        }
        /// <summary>
        /// The handler is attached to the whole control, so the cursor position is tested against
        /// the selector panel's client area. Requiring m_currPageIx &gt;= 0 also guarantees at
        /// least one page.
        /// </summary>
        private void OnSelectorPanelMouseWheel(object sender, MouseEventArgs e)
        {
            // This method scrolls the selected pages when the user actuates the wheel
            // of the mouse over the selector panel which contains no scroll bars.
            if ((m_currPageIx >= 0) && m_selectorPanel.ClientRectangle.Contains(m_selectorPanel.PointToClient(Cursor.Position)))
            {
                // Calculate the relative speed of mouse scroll
                int relativeWheelDelta;
                // Wheel up gives a positive Delta. With the usual step of 120, Delta 120 yields -1
                // (one page up) and -240 yields +2. Integer division truncates, so a partial notch
                // such as 60 yields 0 and reselects the current page.
                relativeWheelDelta = -e.Delta / SystemInformation.MouseWheelScrollDelta;

                // Calculate the new page which has been requested
                int newPage = m_currPageIx + relativeWheelDelta;
                // Clamps instead of wrapping: with 3 pages at index 2, a +2 step gives 4, which
                // becomes 2.
                if (newPage < 0)
                    newPage = 0;
                else if (newPage >= m_pages.Count)
                    newPage = m_pages.Count - 1;

                // Finally select the new page
                SelectedPage = newPage;
            }
        }
        /// <summary>
        /// Adjust the selector widths to fit the selector panel
        /// </summary>
        private void RecalcLayout()
        {
            // Recalculate selector width to fit inside the selector panel
            Size selectorPanelSize = m_selectorPanel.ClientSize;
            // Each selector fills the client width minus its own margins. With Margin 1 on each
            // side, a 140-pixel client gives 138-pixel selectors; heights are left unchanged.
            int selectorWidth = selectorPanelSize.Width;
            foreach (Control ctrl in m_selectorPanel.Controls)
                ctrl.Width = selectorWidth - ctrl.Margin.Left - ctrl.Margin.Right;
        }

        #endregion

        #region Private Structures

        class TabPage
        {
            /// <summary>
            /// Setting TopLevel to false is what allows the form to be added to
            /// m_contentPanel.Controls; WinForms rejects a top-level form as a child control.
            /// </summary>
            public TabPage(Form form, Bitmap bitmap)
            {
                m_form = form;
                m_bitmap = bitmap;

                // Prepare the form to be placed inside a panel (no borders - or they'll double..)
                m_form.TopLevel = false;
            }

            public Form Form { get { return m_form; } }
            public Bitmap Bitmap
            {
                get { return m_bitmap; }
                set { m_bitmap = value; }
            }

            private Form m_form;
            private Bitmap m_bitmap;
        }

        /// <summary>
        /// Because all selectors share one parent panel, RadioButton auto-check keeps at most one
        /// checked.
        /// </summary>
        class TabSelector : RadioButton
        {
            public TabSelector(TabPage page)
            {
                m_page = page;

                // Type of control
                Appearance = System.Windows.Forms.Appearance.Button;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0; // Use custom way of drawing flat button (round shapes, centered text, etc)

                // Layout
                Text = m_page.Form.Text;
                // Needed so the widths set by RecalcLayout are not overridden by automatic sizing.
                AutoSize = false;
                Margin = new Padding(1);
                Padding = new Padding(0);

                // With no bitmap, the Image properties keep their defaults.
                if (m_page.Bitmap != null)
                {
                    Image = m_page.Bitmap;
                    ImageAlign = ContentAlignment.MiddleLeft;
                    TextImageRelation = TextImageRelation.ImageBeforeText;
                }

                // Visual Effects
                UseVisualStyleBackColor = true; // Allows to change background color
            }

            private TabPage m_page;

            /// <summary>
            /// The base paints the flat button first, and the rounded border is drawn over it.
            /// </summary>
            protected override void OnPaint(PaintEventArgs pevent)
            {
                base.OnPaint(pevent);

                if (Checked)
                {
                    Brush brush = new SolidBrush(BackColor);
                    // Covers the square corners outside the rounded outline with BackColor, so the
                    // checked button looks rounded before the sunken border is drawn.
                    FillOuterRoundedRectangle(pevent.Graphics, brush, ClientRectangle, 4);
                    DrawRoundBorder3D(pevent.Graphics, ClientRectangle, 4, Border3DStyle.Sunken);
                }
                else
                {
                    DrawRoundBorder3D(pevent.Graphics, ClientRectangle, 4, Border3DStyle.Raised);
                }
            }

            #region Rounded Shape Drawing

            /// <summary>
            /// Each corner is a closed figure: a line along one edge from the corner, an arc of the
            /// radius, then a line back to the corner. Filling it paints only the sliver between
            /// the square corner and the arc. For example, with radius 4 the top-left arc sits in
            /// an 8x8 box at (Left, Top) and sweeps from 180 to 270 degrees. Right and bottom arcs
            /// are offset by 1 because Right and Bottom lie one pixel past the last pixel.
            /// </summary>
            private void FillOuterRoundedRectangle(Graphics g, Brush b, Rectangle r, int radius)
            {
                //Left, Top
                GraphicsPath path1 = new GraphicsPath();
                path1.AddLine(r.Left, r.Top, r.Left, r.Top + radius);
                path1.AddArc(r.Left, r.Top, radius * 2, radius * 2, 180, 90);
                path1.AddLine(r.Left + radius, r.Top, r.Left, r.Top);
                path1.CloseFigure();
                g.FillPath(b, path1);
                //Right, Top
                GraphicsPath path2 = new GraphicsPath();
                path2.AddLine(r.Right, r.Top, r.Right - radius, r.Top);
                path2.AddArc(r.Right - 1 - 2 * radius, r.Top, radius * 2, radius * 2, 270, 90);
                path2.AddLine(r.Right, r.Top + radius, r.Right, r.Top);
                path2.CloseFigure();
                g.FillPath(b, path2);
                //Right, Bottom
                GraphicsPath path3 = new GraphicsPath();
                path3.AddLine(r.Right, r.Bottom, r.Right, r.Bottom - radius);
                path3.AddArc(r.Right - 1 - 2 * radius, r.Bottom - 1 - 2 * radius, radius * 2, radius * 2, 0, 90);
                path3.AddLine(r.Right - radius, r.Bottom, r.Right, r.Bottom);
                path3.CloseFigure();
                g.FillPath(b, path3);
                //Left, Bottom
                GraphicsPath path4 = new GraphicsPath();
                path4.AddLine(r.Left, r.Bottom, r.Left + radius, r.Bottom);
                path4.AddArc(r.Left, r.Bottom - 1 - 2 * radius, radius * 2, radius * 2, 90, 90);
                path4.AddLine(r.Left, r.Bottom - radius, r.Left, r.Bottom);
                path4.CloseFigure();
                g.FillPath(b, path4);

                path4.Dispose();
            }

            private void DrawRoundBorder3D(Graphics graphics, Rectangle rect, int radius, Border3DStyle border3DStyle)
            {

                // Raised lights the top-left and shades the bottom-right; Sunken swaps the two
                // pens. Any other style throws before anything is drawn.
                switch (border3DStyle)
                {
                    case Border3DStyle.Raised:
                        DrawRoundRectangle(graphics, SystemPens.ControlLightLight, SystemPens.ControlDark, rect, radius);
                        break;
                    case Border3DStyle.Sunken:
                        DrawRoundRectangle(graphics, SystemPens.ControlDark, SystemPens.ControlLightLight, rect, radius);
                        break;
                    default:
                        throw new ArgumentException("Only Sunken or Raised is supported!", "border3DStyle");
                }

                // The inner ring sits one pixel inside the outer one with radius one less; for
                // example, a 138x23 rect with radius 4 becomes 136x21 with radius 3.
                rect.Inflate(-1, -1);
                switch (border3DStyle)
                {
                    case Border3DStyle.Raised:
                        DrawRoundRectangle(graphics, SystemPens.ControlLight, SystemPens.ControlDarkDark, rect, radius - 1);
                        break;
                    case Border3DStyle.Sunken:
                        DrawRoundRectangle(graphics, SystemPens.ControlDarkDark, SystemPens.ControlLight, rect, radius - 1);
                        break;
                    default:
                        throw new ArgumentException("Only Sunken or Raised is supported!", "border3DStyle");
                }
            }

            /// <summary>
            /// The left and top edges and their corner arcs use leftTopPen; the right and bottom
            /// use rightBottomPen. The straight lines start and end radius pixels from each corner
            /// so they meet the arcs, and the -1 offsets keep the outline within the last pixel row
            /// and column.
            /// </summary>
            private void DrawRoundRectangle(Graphics graphics, Pen leftTopPen, Pen rightBottomPen, Rectangle rect, int radius)
            {
                //Left, Bottom
                graphics.DrawArc(leftTopPen, rect.Left, rect.Bottom - 1 - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                graphics.DrawLine(leftTopPen, rect.Left, rect.Bottom - 1 - radius, rect.Left, rect.Top + radius);
                //Left, Top
                graphics.DrawArc(leftTopPen, rect.Left, rect.Top, 2 * radius, 2 * radius, 180, 90);
                graphics.DrawLine(leftTopPen, rect.Left + radius, rect.Top, rect.Right - 1 - radius, rect.Top);
                //Right, Top
                graphics.DrawArc(rightBottomPen, rect.Right - 1 - 2 * radius, rect.Top, 2 * radius, 2 * radius, 270, 90);
                graphics.DrawLine(rightBottomPen, rect.Right - 1, rect.Top + radius, rect.Right - 1, rect.Bottom - 1 - radius);
                //Right, Bottom
                graphics.DrawArc(rightBottomPen, rect.Right - 1 - 2 * radius, rect.Bottom - 1 - 2 * radius, 2 * radius, 2 * radius, 0, 90);
                graphics.DrawLine(rightBottomPen, rect.Right - 1 - radius, rect.Bottom - 1, rect.Left + radius, rect.Bottom - 1);

            }

            #endregion
        }

        #endregion
    }
}
