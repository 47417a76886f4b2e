using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace LorbeVia
{
    /// <summary>
    /// A button column whose buttons can be disabled one by one.
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    /// <summary>
    /// A button cell that paints a greyed button while it is not Enabled.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        private bool m_enabled = true;

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue,
            string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (m_enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue,
                    errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // Background and border as usual, then a flat disabled button with grey text.
            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
                using (SolidBrush brush = new SolidBrush(cellStyle.BackColor))
                {
                    graphics.FillRectangle(brush, cellBounds);
                }
            }
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }

            Rectangle buttonArea = cellBounds;
            Rectangle borderWidths = BorderWidths(advancedBorderStyle);
            buttonArea.X += borderWidths.X;
            buttonArea.Y += borderWidths.Y;
            buttonArea.Width -= borderWidths.X + borderWidths.Width;
            buttonArea.Height -= borderWidths.Y + borderWidths.Height;
            ButtonRenderer.DrawButton(graphics, buttonArea, PushButtonState.Disabled);

            string text = formattedValue as string;
            if (text != null)
            {
                TextRenderer.DrawText(graphics, text, cellStyle.Font, buttonArea, SystemColors.GrayText);
            }
        }
    }
}
