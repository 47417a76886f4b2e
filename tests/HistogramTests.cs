/*
 * Checks the histogram calculation and the histogram form against frames from simulated cameras.
 * Calculate opens a camera, grabs one frame, runs HistogramHelper.CalculateHistogram on it, checks
 * that the first row counts every pixel and closes the camera again. The tests then put those rows
 * into a HistogramForm and check axis ranges, repainting, wheel zoom and export to file and
 * clipboard. Forms that are shown are driven by pumping this thread's message loop with
 * Application.DoEvents, so no separate UI thread is needed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using HistogramControl;
using MiviRio;
using Xunit;

/// <summary>
/// Tests in one xUnit collection run one after another, so only one of them holds a simulated
/// camera at a time.
/// </summary>
[Collection("Simulated cameras")]
public class HistogramTests
{
    /// <summary>Takes a full frame and computes its histogram as the image window does.</summary>
    private static HistogramHelper.HistogramData Calculate(string model, enUniColorCode colorCode, out UniTransportFormatInfo info,
        DebayerMethod debayerMethod = DebayerMethod.E_DBM_NONE)
    {
        UniCamera camera = SimulatedCameras.Open(model);
        // The camera is closed in finally, so a throwing Grab or a failed assertion still releases
        // it for the next test.
        try
        {
            info = new UniTransportFormatInfo();
            // Width and height start at zero and are set by Grab through ref.
            uint width = 0, height = 0, frameNumber;
            byte[] frame = SimulatedCameras.Grab(camera, colorCode, info, ref width, ref height, out frameNumber);
            HistogramHelper.HistogramData data = new HistogramHelper.HistogramData();
            // The Bayer pattern is taken from the info Grab filled, so debayering uses the layout
            // the frame was delivered with.
            HistogramHelper.CalculateHistogram(width, height, info, debayerMethod, info.BayerPattern, frame, data);
            // The comparison is done in uint, and it holds only if each pixel of the frame lands
            // in exactly one bin of the first row.
            Assert.Equal(width * height, data.DataRows[0].PixelCount);
            return data;
        }
        finally
        {
            camera.Close();
        }
    }

    [Fact]
    public void Histogram_IsComputedFromMonoAndRawBayerFrames()
    {
        // Both sources carry 12 significant bits: a 16-bit mono frame and an undebayered 12-bit
        // raw Bayer frame. Each is expected to give one row of 4096 bins.
        foreach (var source in new[] { Tuple.Create(SimulatedCameras.Mono, enUniColorCode.ColorCode_MONO16),
            Tuple.Create(SimulatedCameras.Color, enUniColorCode.ColorCode_RAW12) })
        {
            UniTransportFormatInfo info;
            HistogramHelper.HistogramData data = Calculate(source.Item1, source.Item2, out info);

            HistogramDataRow row = Assert.Single(data.DataRows);
            Assert.Equal(4096u, row.ValueCount);
            // Every bin is read through ValueAt. The sum is taken in long, so a large frame cannot
            // overflow before it is compared with PixelCount.
            uint[] bins = Enumerable.Range(0, 4096).Select(i => row.ValueAt((uint)i)).ToArray();
            Assert.Equal(row.PixelCount, (uint)bins.Sum(b => (long)b));
            // The scene has 256 levels a sensor colour; a misread sample lands between them.
            Assert.InRange(bins.Count(b => b > 0), 200, 3 * 256);
            // MaxYValue must equal the tallest bin, because the control takes it as the top of its
            // y axis below.
            Assert.Equal(data.MaxYValue, bins.Max());

            using (HistogramForm form = new HistogramForm("Histogram"))
            {
                // The x range follows the bit depth in the format: 12 bits give 4096 bins, so MaxX
                // is 4095, the last index.
                form.HistogramControl.FormatInfo = info;
                form.HistogramControl.UpdateDataRows(data.DataRows, data.MaxYValue);
                Assert.Equal(4095, form.HistogramControl.MaxX);
                Assert.Equal((int)data.MaxYValue, form.HistogramControl.MaxY);
            }
        }

        // Debayered, a raw frame gives Blue, Green and Red rows of 8-bit samples, alike from 8 and 12 bits.
        double[] means = null;
        // The loop runs for RAW8 and then RAW12. After the first pass, means holds that pass's
        // averages, so the second pass is checked against them within one level.
        foreach (enUniColorCode raw in new[] { enUniColorCode.ColorCode_RAW8, enUniColorCode.ColorCode_RAW12 })
        {
            UniTransportFormatInfo info;
            HistogramHelper.HistogramData data = Calculate(SimulatedCameras.Color, raw, out info, DebayerMethod.E_DBM_LCAAV);
            Assert.Equal(new[] { "Blue", "Green", "Red" }, data.DataRows.Select(r => r.Name));
            // Debayered rows have 256 bins whatever the raw depth, and each row still adds up to
            // its own PixelCount.
            Assert.All(data.DataRows, r => Assert.Equal(r.PixelCount, (uint)Enumerable.Range(0, 256).Sum(i => (long)r.ValueAt((uint)i))));
            double[] rowMeans = data.DataRows.Select(r => r.AverageValue).ToArray();
            // The condition skips the comparison on the first pass, while means is still null.
            for (int i = 0; means != null && i < 3; i++)
                Assert.InRange(rowMeans[i], means[i] - 1, means[i] + 1);
            means = rowMeans;
        }
    }

    [Fact]
    public void Histogram_Rgb8RowsFollowTheBytesColours()
    {
        // Four identical pixels with the bytes 200, 100, 50 in memory order make a 2 x 2 frame of
        // 12 bytes.
        byte[] frame = Enumerable.Repeat(new byte[] { 200, 100, 50 }, 4).SelectMany(p => p).ToArray();
        // The Bayer pattern is passed as -1 and reaches the helper unchanged through
        // info.BayerPattern.
        UniTransportFormatInfo info = new UniTransportFormatInfo(enUniColorCode.ColorCode_RGB8, enUniAlignment.LsbAligned, 8, enUniEndianness.BigEndian, (enUniBayerPattern)(-1));
        HistogramHelper.HistogramData data = new HistogramHelper.HistogramData();
        HistogramHelper.CalculateHistogram(2, 2, info, DebayerMethod.E_DBM_NONE, info.BayerPattern, frame, data);
        // MaximumIndex is the bin holding the most pixels. With all four pixels alike, Red must
        // peak at 200 (the first byte) and Blue at 50 (the third); reading the bytes in the other
        // order would swap the two.
        Assert.Equal(200u, data.DataRows.Single(r => r.Name == "Red").MaximumIndex);
        Assert.Equal(50u, data.DataRows.Single(r => r.Name == "Blue").MaximumIndex);
    }

    [Fact]
    public void Histogram_ShownDiagramIsRepaintedWithNewData()
    {
        UniTransportFormatInfo info;
        // The frame is computed before the form exists, so only the data update below can bring
        // rows to the diagram.
        HistogramHelper.HistogramData data = Calculate(SimulatedCameras.Mono, enUniColorCode.ColorCode_MONO8, out info);
        using (HistogramForm form = new HistogramForm("Histogram"))
        {
            form.Show();
            form.HistogramControl.FormatInfo = info;
            // An empty update first lets the shown diagram settle with no rows. A paint seen later
            // can then come only from the real data.
            form.HistogramControl.UpdateDataRows(new HistogramDataRow[0], 0);
            // About 300 ms of pumping lets the form finish its first layout and paints before the
            // Paint handler is attached.
            for (int i = 0; i < 30; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            bool painted = false;
            // Each paint records whether the control had rows at that moment, so a paint of the
            // empty state leaves painted false.
            form.Controls.Find("m_lineDiagram", true).Single().Paint += delegate { painted = form.HistogramControl.HasDataRows; };

            form.HistogramControl.UpdateDataRows(data.DataRows, data.MaxYValue);
            // The test pumps for up to about a second until a paint with rows is seen. Nothing
            // here invalidates the diagram, so the update itself must trigger the repaint.
            for (int i = 0; i < 100 && !painted; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(painted);
        }
    }

    [Fact]
    public void Histogram_WheelOverTheXAxisZoomsIt()
    {
        UniTransportFormatInfo info;
        HistogramHelper.HistogramData data = Calculate(SimulatedCameras.Mono, enUniColorCode.ColorCode_MONO8, out info);
        using (HistogramForm form = new HistogramForm("Histogram"))
        {
            form.Show();
            form.HistogramControl.FormatInfo = info;
            form.HistogramControl.UpdateDataRows(data.DataRows, data.MaxYValue);
            // This is ZoomX before a single wheel notch.
            float zoom = form.HistogramControl.ZoomX;

            // As Mono gives it: the wheel reaches the histogram control with e.Location relative to the x axis under the pointer.
            Control xAxis = form.Controls.Find("m_xAxisControl", true).Single();
            // The cursor is also moved over the x axis, so the screen pointer and the event
            // location point at the same place.
            Cursor.Position = xAxis.PointToScreen(new Point(xAxis.Width / 2, 5));
            // OnMouseWheel is protected, so it is called through reflection. A delta of 120 is one
            // wheel notch and must multiply ZoomX by 1.5, compared to three decimals.
            typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.HistogramControl,
                new object[] { new MouseEventArgs(MouseButtons.None, 0, xAxis.Width / 2, 5, 120) });
            Assert.Equal(zoom * 1.5, form.HistogramControl.ZoomX, 3);
        }
    }

    [Fact]
    public void Histogram_IsSavedThroughItsFileDialog()
    {
        UniTransportFormatInfo info;
        HistogramHelper.HistogramData data = Calculate(SimulatedCameras.Mono, enUniColorCode.ColorCode_MONO8, out info);
        // A new GUID name keeps the file from colliding with one left by an earlier run.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        using (HistogramForm form = new HistogramForm("Histogram"))
        using (Timer user = new Timer())
        {
            form.Show();
            form.HistogramControl.FormatInfo = info;
            form.HistogramControl.UpdateDataRows(data.DataRows, data.MaxYValue);

            // The user types the file name into the file dialog and confirms it, then confirms
            // the separator panel with its defaults.
            user.Interval = 200;
            // The timer ticks on this thread's message loop, which keeps running inside the modal
            // dialogs, so its ticks can answer each dialog in turn while PerformClick below is
            // blocked.
            user.Tick += delegate
            {
                // The newest open form is taken as the dialog. While only the histogram form is
                // open, the tick returns and waits for the next one.
                Form dialog = Application.OpenForms.Cast<Form>().Last();
                if (dialog == form)
                    return;
                // Only a combo box still showing the default name Histogram gets the path. The
                // separator panel shown next is just accepted with its defaults.
                foreach (ComboBox fileName in dialog.Controls.OfType<ComboBox>().Where(c => c.Text == "Histogram"))
                    fileName.Text = path;
                dialog.AcceptButton.PerformClick();
            };
            // PerformClick returns only once both modal windows have been accepted; the timer is
            // then disposed with the using block.
            user.Start();
            ((Button)form.Controls.Find("m_btnSave", true).Single()).PerformClick();
        }

        // The file uses CRLF line ends. 257 lines are the header plus one line for each of the 256
        // MONO8 bins.
        string[] lines = File.ReadAllText(path).Split(new[] { "\r\n" }, StringSplitOptions.None);
        File.Delete(path);
        Assert.Equal(257, lines.Length);
        Assert.Equal("Index,Y", lines[0]);
        // Each line holds the bin index and its count, separated by the comma the default
        // separator panel gives.
        for (uint i = 0; i < 256; i++)
            Assert.Equal(i + "," + data.DataRows[0].ValueAt(i), lines[i + 1]);

        // With the green row hidden, the header names only the rows whose values follow.
        data = Calculate(SimulatedCameras.Color, enUniColorCode.ColorCode_RGB8, out info);
        using (HistogramForm form = new HistogramForm("Histogram"))
        {
            form.Show();
            form.HistogramControl.FormatInfo = info;
            form.HistogramControl.UpdateDataRows(data.DataRows, data.MaxYValue);
            ((CheckBox)form.Controls.Find("m_chbGreen", true).Single()).Checked = false;
            ((Button)form.Controls.Find("m_btnCopy", true).Single()).PerformClick();
            // Copy puts tab-separated text on the clipboard. With Green unchecked, only Blue and
            // Red follow the index, so each data line has three fields.
            lines = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
        }
        Assert.Equal("Index\tBlue\tRed", lines[0]);
        Assert.Equal(3, lines[1].Split('\t').Length);
    }
}
