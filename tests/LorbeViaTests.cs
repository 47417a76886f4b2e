/*
 * Exercises single LorbeVia controls without a camera: hex and binary number boxes, a number box
 * paired with a slider, HSL colour conversion, the hue box, IPv4 entry, the AOI editor with its
 * four buddy boxes, a grid button column and a picture box with two draw modes. Most tests set
 * properties or child controls and read back value and text. Tests that need focus or layout place
 * the control on a shown Form, and the drawing tests render with DrawToBitmap and sample pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using LorbeVia;
using Xunit;

public class LorbeViaTests
{
    [Fact]
    public void HexUpDown_ShowsAndParsesEightHexDigitsOverUintRange()
    {
        HexUpDown hex = new HexUpDown();
        hex.DecimalPlaces = 8;
        hex.Maximum = uint.MaxValue;

        // With DecimalPlaces at 8 the value is shown as eight zero-padded hex digits, so 0x1A
        // reads 0000001A.
        hex.Value = 0x1A;
        Assert.Equal("0000001A", hex.Text);
        hex.Value = uint.MaxValue;
        Assert.Equal("FFFFFFFF", hex.Text);

        hex.Text = "80000001";
        Assert.Equal((decimal)0x80000001u, hex.Value);
        Assert.Equal("80000001", hex.Text);
    }

    [Fact]
    public void HexUpDown_TypedAddressSnapsToStepSize()
    {
        HexUpDown address = new HexUpDown();
        address.DecimalPlaces = 8;
        address.Increment = 4;
        address.Maximum = uint.MaxValue - 3;
        address.StepSize = 4;

        // Typed text is read as hex and clamped: FFFFFFFF exceeds Maximum and becomes FFFFFFFC,
        // already a multiple of 4. Then 13 hex is 19, snapped down to 16 (0x10), and UpButton adds
        // Increment 4, giving 20, shown as 00000014.
        address.Text = "ffffffff";
        Assert.Equal(uint.MaxValue - 3, address.Value);
        address.Text = "13";
        Assert.Equal(16m, address.Value);
        address.UpButton();
        Assert.Equal("00000014", address.Text);
    }

    [Fact]
    public void HexUpDown_AddressTypedAndLeftSnapsToStepSize()
    {
        using (Form form = new Form())
        {
            HexUpDown address = new HexUpDown { DecimalPlaces = 8, Maximum = uint.MaxValue - 3, StepSize = 4 };
            Button next = new Button();
            form.Controls.AddRange(new Control[] { address, next });
            form.Show();
            address.Focus();
            // Writing into the inner TextBox bypasses the Text property, so the value is only
            // taken when focus moves to the button: 0x46 is 70, snapped down to 68, which is 0x44.
            address.Controls.OfType<TextBox>().Single().Text = "F0F08046";   // typed, then the field is left
            next.Select();
            Assert.Equal((decimal)0xF0F08044u, address.Value);
            Assert.Equal("F0F08044", address.Text);
        }
    }

    [Fact]
    public void UdcTrbControl_KeepsNumberAndSliderInStepAndRaisesValueChanged()
    {
        UdcTrbControl control = new UdcTrbControl();
        control.Maximum = int.MaxValue;
        NumericUpDown number = control.Controls.OfType<NumericUpDown>().Single();
        TrackBar slider = control.Controls.OfType<TrackBar>().Single();
        object sender = null;
        int raised = -1, count = 0;
        control.ValueChanged += (s, v) => { sender = s; raised = v; count++; };

        // 2000000000 checks that the slider carries the full int range, not a scaled one; both
        // children and the event must report the exact number.
        control.Value = 2000000000;
        Assert.Equal(2000000000, slider.Value);
        Assert.Equal(2000000000m, number.Value);
        Assert.Same(control, sender);
        Assert.Equal(2000000000, raised);

        slider.Value = 5;
        Assert.Equal(5, control.Value);
        Assert.Equal(5m, number.Value);
        Assert.Equal(5, raised);

        number.Value = 7;
        Assert.Equal(7, slider.Value);
        // One change each from control, slider and box gives exactly three events; updates echoed
        // between the two children must not raise more.
        Assert.Equal(3, count);

        // A new range clamps the value and reports it; a value outside the range throws.
        control.Minimum = 10;
        Assert.Equal(10, control.Value);
        Assert.Equal(10, slider.Value);
        Assert.Equal(10, raised);
        Assert.Throws<ArgumentOutOfRangeException>(() => control.Value = 9);
    }

    [Fact]
    public void UdcTrbControl_ShownTakesWideRange()
    {
        using (Form form = new Form())
        {
            UdcTrbControl control = new UdcTrbControl();
            control.Maximum = 10;
            control.Value = 5;
            form.Controls.Add(control);
            form.Show();
            // Mono's slider redraws at once on each change; ticks far under a pixel apart hang it.
            TrackBar slider = control.Controls.OfType<TrackBar>().Single();
            // The handler runs on every redraw during the range change and fails if the slider
            // would have more than 100 ticks, so TickFrequency must grow with the range: for 0 to
            // int.MaxValue it must be at least 21474837.
            InvalidateEventHandler ticks = delegate { Assert.InRange((long)slider.Maximum - slider.Minimum, 0, 100L * slider.TickFrequency); };
            slider.Invalidated += ticks;
            try { control.Maximum = int.MaxValue; }
            finally { slider.Invalidated -= ticks; }
            Application.DoEvents();
            Assert.Equal(5, control.Value);
        }
    }

    [Fact]
    public void HSLColor_WrapsHueAndClampsSaturation()
    {
        // HSControl draws its wheel from hue degrees and saturation up to 2.0.
        Assert.Equal(Color.FromArgb(255, 0, 0), new HSLColor(360.0, 2.0, 0.5).Color);
        Assert.Equal(Color.FromArgb(0, 0, 255), new HSLColor(-120.0, 1.0, 0.5).Color);

        // SettingsColorPage shifts the hue and scales the saturation of each pixel.
        HSLColor hsl = new HSLColor(Color.FromArgb(100, 50, 50));
        hsl.Hue = hsl.Hue + 480.0;
        Assert.Equal(120.0, hsl.Hue, 6);
        hsl.Saturation = hsl.Saturation * 4.0;
        Assert.Equal(1.0, hsl.Saturation);
        Assert.Equal(Color.FromArgb(0, 150, 0), hsl.Color);
    }

    [Fact]
    public void HSControl_HueBoxStopsAtTheDefaultLimits()
    {
        HSControl control = new HSControl();
        NumericUpDown hue = (NumericUpDown)control.Controls.Find("m_nudHueValue", true).Single();
        // The test expects 60 to be the box's default upper limit, so UpButton leaves both the box
        // and HueValue at 60.
        hue.Value = 60;
        hue.UpButton();
        Assert.Equal(60f, control.HueValue);
    }

    [Fact]
    public void IPv4AddressControl_ReadsAGroupWithLeadingZerosAsDecimal()
    {
        IPv4AddressControl address = new IPv4AddressControl();
        address.Value = IPAddress.Parse("169.254.1.20");
        // Typing 010 into the third group must give 10, not the octal reading 8.
        address.Controls.Find("m_tbByte2", true).Single().Text = "010";
        Assert.Equal(IPAddress.Parse("169.254.10.20"), address.Value);
    }

    [Fact]
    public void AOIControl_PaintsSensorBrushInBackColorAndLimitsShrinkOnly()
    {
        AOIControl aoi = new AOIControl();
        aoi.Size = new Size(64, 48);
        aoi.AOIBackColor = Color.FromArgb(255, 0, 0, 255);
        NumericUpDownEx x = new NumericUpDownEx(), y = new NumericUpDownEx();
        NumericUpDownEx width = new NumericUpDownEx(), height = new NumericUpDownEx();
        aoi.AttachBuddies(x, y, width, height);
        // The buddies receive the AOI's values and limits. With a width limit of 640, as seen
        // under GrowAndShrink below, a 320x240 AOI covers only the upper-left part of the 64x48
        // control, so pixel (50, 40) shows the area outside it, painted in AOIBackColor.
        aoi.AOI = new Rectangle(0, 0, 320, 240);

        using (Bitmap bitmap = new Bitmap(64, 48))
        {
            aoi.DrawToBitmap(bitmap, new Rectangle(0, 0, 64, 48));
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), bitmap.GetPixel(50, 40));
        }

        // ShrinkOnly caps the width buddy at the current width, 320: a wider AOI is cut to 320,
        // while a narrower one passes and updates the buddy. GrowAndShrink restores the full 640.
        aoi.SizingMode = AOISizingMode.ShrinkOnly;
        Assert.Equal(320m, width.Maximum);
        aoi.AOI = new Rectangle(0, 0, 400, 240);
        Assert.Equal(320, aoi.AOI.Width);
        aoi.AOI = new Rectangle(0, 0, 160, 240);
        Assert.Equal(160m, width.Value);

        aoi.SizingMode = AOISizingMode.GrowAndShrink;
        Assert.Equal(640m, width.Maximum);
    }

    private class TypingBinaryTextBox : BinaryTextBox
    {
        public void Type(string keys)
        {
            foreach (char c in keys)
            {
                // OnKeyPress is protected, so this subclass feeds characters in the way keyboard
                // input does.
                OnKeyPress(new KeyPressEventArgs(c));
            }
        }
    }

    [Fact]
    public void BinaryTextBox_ShowsValueAsThirtyTwoBitsMsbFirstAndTakesOnlyBits()
    {
        TypingBinaryTextBox box = new TypingBinaryTextBox();
        box.InsertKeyMode = InsertKeyMode.Overwrite;
        box.Mask = "0000 0000 0000 0000 0000 0000 0000 0000";
        box.Value = 0x8000000Au;
        Assert.Equal("1000 0000 0000 0000 0000 0000 0000 1010", box.Text);
        Assert.Equal(0x8000000Au, box.Value);

        box.Value = 0;
        box.SelectionStart = 0;
        // In overwrite mode from position 0, the two 1s are taken and the 9 and 2 are refused, so
        // the bits read 11 followed by zeros: 0xC0000000.
        box.Type("1921");
        Assert.Equal(0xC0000000u, box.Value);
    }

    [Fact]
    public void DataGridViewDisableButtonColumn_RowsGetDisableButtonCells()
    {
        DataGridView grid = new DataGridView();
        grid.Columns.Add(new DataGridViewDisableButtonColumn());
        grid.Rows.Add(2);
        DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)grid.Rows[0].Cells[0];
        Assert.True(cell.Enabled);
        cell.Enabled = false;
        // Clone must carry Enabled over, because the grid creates each row's cells by cloning the
        // column's cell template.
        Assert.False(((DataGridViewDisableButtonCell)cell.Clone()).Enabled);
    }

    [Fact]
    public void PictureBoxEx_DirectKeepsPixelsAndSmoothInterpolates()
    {
        using (Bitmap image = new Bitmap(2, 1))
        using (Bitmap target = new Bitmap(40, 10))
        {
            image.SetPixel(0, 0, Color.Black);
            image.SetPixel(1, 0, Color.White);
            PictureBoxEx box = new PictureBoxEx();
            box.Size = target.Size;
            box.SizeMode = PictureBoxSizeMode.StretchImage;
            box.Image = image;

            box.DrawToBitmap(target, new Rectangle(Point.Empty, target.Size));
            // A 2x1 image stretched to 40 columns has its black/white boundary at x = 20, so in
            // the initial draw mode x = 18 must be exactly opaque black, compared as a plain ARGB
            // value.
            Assert.Equal(Color.FromArgb(0, 0, 0), Color.FromArgb(target.GetPixel(18, 5).ToArgb()));

            box.DrawMode = LorbeVia.DrawMode.Smooth;
            box.DrawToBitmap(target, new Rectangle(Point.Empty, target.Size));
            Color mixed = target.GetPixel(18, 5);
            // Smooth mode blends neighbouring source pixels, so the same point must be neither
            // black nor white.
            Assert.InRange(mixed.R, 1, 254);
        }
    }
}
