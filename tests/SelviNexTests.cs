/*
 * Drives SelviNexler end to end against simulated cameras. Each test opens a camera by its id,
 * shows its windows, clicks menu items, presses keys and answers dialogs, then checks the camera
 * state, the files written or the log. Pump runs the test thread's message loop until a condition
 * holds. Find and Item locate controls and tool strip items by text. Answer handles modal dialogs
 * from a background thread and runs each action on the dialog's own thread. Tests that change the
 * colour code or the simulated camera list set it back before they end, so later tests in the
 * collection see the defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using SelviNex;
using Xunit;

// SelviNex as a program uses it: SelviNexler opens a simulated camera (stubs/UniApi) and shows
// its windows; the tests click their menus and answer their dialogs.
[Collection("SelviNex")]
public class SelviNexTests
{
    private const uint MonoCamera = 0x01002A31;    // SIM-F145B, FireWire, 12 bit mono
    private const uint ColorCamera = 0x0200C4F7;   // SIM-G125C, GigE, 12 bit Bayer

    #region Helpers

    /// <summary>
    /// The condition is checked before any pumping, so one that already holds returns at once.
    /// After that, pumping continues in 10 ms steps. Once timeoutMs has passed, the assertion fails
    /// with a message naming where the caller waited, taken from CallerLineNumber.
    /// </summary>
    private static void Pump(Func<bool> done, int timeoutMs = 10000, [CallerLineNumber] int line = 0)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < timeoutMs, "Timed out at line " + line + ".");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static Form[] OpenForms()
    {
        // Answer's thread reads Application.OpenForms while forms open and close on the UI thread.
        // A copy that throws InvalidOperationException is simply retried until one succeeds.
        while (true)
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { }   // changed while copied
        }
    }

    /// <summary>
    /// This returns the first visible form whose type name equals the key or whose title starts
    /// with it, or null. Hidden forms are ignored, so a window that was only hidden counts as gone.
    /// </summary>
    private static Form FindForm(string typeOrText)
    {
        return OpenForms().FirstOrDefault(f => f.Visible && (f.GetType().Name == typeOrText || f.Text.StartsWith(typeOrText)));
    }

    /// <summary>
    /// Answers the forms that show next, in order, from another thread, so that modal dialogs
    /// can be answered: each step waits for a new visible form whose type name or title starts
    /// with its key and runs on that form's thread (a null action only waits for the form). The
    /// returned action joins and rethrows.
    /// </summary>
    private static Action Answer(params (string key, Action<Form> act)[] steps)
    {
        // before grows with each form found, so a later step never takes a form an earlier step
        // already answered. initial stays the snapshot taken at call time and decides which forms
        // to close after a failure.
        Form[] before = OpenForms(), initial = before;
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            try
            {
                foreach (var step in steps)
                {
                    Form form;
                    Stopwatch watch = Stopwatch.StartNew();
                    // A matching form must also have its handle created, because Invoke cannot
                    // reach a form that has no window yet.
                    while ((form = OpenForms().FirstOrDefault(f => !before.Contains(f) && f.Visible && f.IsHandleCreated
                        && (f.GetType().Name == step.key || f.Text.StartsWith(step.key)))) == null)
                    {
                        // Each step waits at most 15 seconds, counted from when that step starts
                        // looking.
                        if (watch.ElapsedMilliseconds > 15000)
                            throw new TimeoutException(step.key + " did not show.");
                        Thread.Sleep(50);
                    }
                    before = before.Concat(new[] { form }).ToArray();
                    // A dialog may still be recreating its window when first seen.
                    for (int tries = 0; step.act != null; tries++)
                    {
                        // A half-second pause before each try gives the dialog time to finish
                        // showing. With a null action the loop never runs, so the step only waits
                        // for the form.
                        Thread.Sleep(500);
                        // The action runs through Invoke on the form's own thread. An
                        // InvalidOperationException is retried only while the handle is gone and
                        // fewer than 20 tries have been made; any other failure ends all the
                        // steps.
                        try { form.Invoke(new MethodInvoker(() => step.act(form))); break; }
                        catch (InvalidOperationException) when (tries < 20 && !form.IsHandleCreated) { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is stored here, including a failed assertion inside an action, so
                // the test thread can rethrow it.
                error = ex;
                // End the modal loops left open, so that the failure is reported instead of hanging.
                foreach (Form open in OpenForms().Where(f => !initial.Contains(f) && f.IsHandleCreated))
                    open.BeginInvoke(new MethodInvoker(open.Close));
            }
        });
        // As a background thread, a hung step cannot keep the test process alive.
        thread.IsBackground = true;
        thread.Start();
        // The caller must run this action after the call that opens the dialogs has returned. It
        // waits for every step and rethrows a stored error wrapped, so the failure is raised on
        // the test thread.
        return () => { thread.Join(); if (error != null) throw new Exception("Answering the dialogs failed.", error); };
    }

    /// <summary>
    /// AcceptButton must be a Button: the cast throws for any other kind, and the call fails when
    /// none is set.
    /// </summary>
    private static void Accept(Form dialog)
    {
        ((Button)dialog.AcceptButton).PerformClick();
    }

    /// <summary>
    /// The search is depth first: each child is tested before its own children, and the first match
    /// in that order wins. It returns null when nothing matches.
    /// </summary>
    private static T Find<T>(Control parent, Func<T, bool> match) where T : class
    {
        foreach (Control c in parent.Controls)
        {
            T t = c as T;
            if (t != null && match(t))
                return t;
            T inner = Find(c, match);
            if (inner != null)
                return inner;
        }
        return null;
    }

    private static ToolStripItem Item(Form form, string text)
    {
        return Item<ToolStripItem>(form, text);
    }

    /// <summary>
    /// search is declared as null first so the lambda can call itself for nested drop-down items.
    /// Find serves only to visit every ToolStrip: its match stores that strip's result, so the walk
    /// stops at the first strip holding the item. Texts must match exactly, including the &amp;
    /// marker.
    /// </summary>
    private static T Item<T>(Form form, string text) where T : ToolStripItem
    {
        Func<ToolStripItemCollection, T> search = null;
        search = items =>
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text == text && item is T)
                    return (T)item;
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                T inner = dropDown != null ? search(dropDown.DropDownItems) : null;
                if (inner != null)
                    return inner;
            }
            return null;
        };
        T found = null;
        Find<ToolStrip>(form, strip => (found = search(strip.Items)) != null);
        return found;
    }

    /// <summary>
    /// A missing or disabled item fails the test before anything is clicked.
    /// </summary>
    private static void Click(Form form, string text)
    {
        ToolStripItem item = Item(form, text);
        Assert.True(item != null && item.Enabled, text + " is not there or not enabled.");
        item.PerformClick();
    }

    /// <summary>Presses a key as the message loop hands it on: to the focused control first.</summary>
    private static void Press(Form form, Keys key, char character)
    {
        // When no control is active, the form itself receives the key.
        Control focused = form.ActiveControl ?? form;
        Message down = Message.Create(focused.Handle, 0x0100, (IntPtr)key, IntPtr.Zero);
        // The key message goes first. The character message follows only if PreProcessMessage did
        // not report the key as handled and a character other than '\0' was given; Escape, for
        // example, sends the key alone.
        if (!focused.PreProcessMessage(ref down) && character != '\0')
        {
            Message typed = Message.Create(focused.Handle, 0x0102, (IntPtr)character, IntPtr.Zero);
            focused.PreProcessMessage(ref typed);
        }
    }

    /// <summary>
    /// The button must be visible and match the text exactly. When none does, Find returns null and
    /// the click throws.
    /// </summary>
    private static void ClickButton(Form form, string text)
    {
        Find<Button>(form, b => b.Text == text && b.Visible).PerformClick();
    }

    /// <summary>Answers a framework file dialog with the given file.</summary>
    private static Action<Form> ChooseFile(string path)
    {
        return dialog =>
        {
            // The file name box is taken as the first combo box in DropDown style. The filter list
            // is a DropDownList, as the save test below relies on, so it is passed over.
            Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Accept(dialog);
        };
    }

    /// <summary>
    /// frames is compared with the running total that Good returns. For example, after One-shot
    /// gave 1 image, Multi-shot with frames 2 is satisfied at a total of 2. Stop must be enabled
    /// after free-run and disabled after the finite modes.
    /// </summary>
    private static void Grab(Form imageForm, string action, SelviNexler selviNexler, uint frames, [CallerLineNumber] int line = 0)
    {
        Click(imageForm, action);
        // A finite shot stops by itself; free-run keeps going.
        Pump(() => Good(selviNexler) >= frames && Item(imageForm, "Sto&p").Enabled == (action == "&Free-run"), 10000, line);
    }

    /// <summary>
    /// Only the good count is returned; the dropped count is discarded.
    /// </summary>
    private static uint Good(SelviNexler selviNexler)
    {
        uint good, dropped;
        selviNexler.GetReceivedImagesCount(out good, out dropped);
        return good;
    }

    /// <summary>
    /// Test files go to a shared SelviNexTests folder under the temp path, which is created when it
    /// is missing. Names are fixed, so each test deletes its file before use.
    /// </summary>
    private static string Temp(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "SelviNexTests");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    /// <summary>Sets the colour code and returns the one before.</summary>
    private static enUniColorCode SetColorCode(SelviNexler selviNexler, enUniColorCode colorCode)
    {
        AOI aoi; Size sensor; uint mode, busLoad; enUniColorCode old;
        // The whole format is read first and written back with only the colour code changed, so
        // the AOI, mode and bus load stay as they were.
        selviNexler.GetCameraFormatParameter(out aoi, out sensor, out mode, out old, out busLoad);
        selviNexler.SetCameraFormatParameter(aoi, mode, colorCode, busLoad);
        return old;
    }

    #endregion

    #region Jobs

    [Fact]
    public void Api_ShowsGrabsReadsAndCloses()
    {
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            // closedId stays 0 until PrimaryFormClosed reports the id of the camera whose primary
            // window closed.
            uint closedId = 0;
            selviNexler.PrimaryFormClosed += id => closedId = id;
            // Before Show there is no image window, so its title is null.
            Assert.Null(selviNexler.GetFormTitle(FormType.ImageForm));
            selviNexler.Show();
            Assert.Equal("SIM-F145B (#0016788017)", selviNexler.GetFormTitle(FormType.ImageForm));

            selviNexler.GrabSingleImage();
            UniTransportFormatInfo info = null; Size size = Size.Empty; byte[] data = null;
            // The image may arrive after GrabSingleImage returns, so the test pumps until
            // GetImageData hands out a buffer.
            Pump(() => { selviNexler.GetImageData(out info, out size, out data); return data != null; });
            Assert.Equal(new Size(1024, 768), size);
            // The buffer holds exactly the frame: at 16 bits per pixel, 1024 * 768 * 16 / 8 =
            // 1572864 bytes.
            Assert.Equal(size.Width * size.Height * UniTransform.GetBitsPerPixel(info.ColorCode) / 8, data.Length);
            Assert.Equal(1u, Good(selviNexler));

            selviNexler.StartContinuousGrabbing();
            Pump(() => Good(selviNexler) >= 3);
            selviNexler.StopGrabbing();

            AOI aoi; Size sensor; uint mode, busLoad; enUniColorCode colorCode;
            selviNexler.GetCameraFormatParameter(out aoi, out sensor, out mode, out colorCode, out busLoad);
            // The AOI is set and read back, then the full sensor AOI is restored so the rest of
            // the test sees the whole frame.
            selviNexler.SetCameraFormatParameter(new AOI(new Rectangle(8, 8, 640, 480)), mode, colorCode, busLoad);
            selviNexler.GetCameraFormatParameter(out aoi, out sensor, out mode, out colorCode, out busLoad);
            Assert.Equal(new Rectangle(8, 8, 640, 480), new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height));
            Assert.Equal(new Size(1024, 768), sensor);
            selviNexler.SetCameraFormatParameter(new AOI(new Rectangle(Point.Empty, sensor)), mode, colorCode, busLoad);

            // The register value written here must still be readable after the refused dialog call
            // below.
            selviNexler.WriteRegister(0xF1000200, 0x1234);
            // The dialog is refused while the shown camera is open, and that camera stays in use.
            Assert.Equal("Configuration dialog can not be shown while the camera is open.", Assert.ThrowsAny<Exception>(() => selviNexler.ShowDialog()).Message);
            Assert.Equal(0x1234u, selviNexler.ReadRegister(0xF1000200));

            // Hide leaves no visible image window, and a second Show brings it back before Close
            // raises PrimaryFormClosed.
            selviNexler.Hide();
            Assert.Null(FindForm("CameraImageForm"));
            selviNexler.Show();
            selviNexler.Close();
            Pump(() => closedId != 0);
            Assert.Equal(MonoCamera, closedId);
        }
    }

    [Fact]
    public void Api_UnknownSerialIsReported()
    {
        // Id 42 matches no simulated camera.
        using (SelviNexler selviNexler = new SelviNexler(42))
        {
            // Show throws a general message, while ErrorMessage keeps the cause.
            Exception ex = Assert.ThrowsAny<Exception>(() => selviNexler.Show());
            Assert.Equal("Creating camera for ID 42 failed.", ex.Message);
            Assert.Equal("Camera with ID 42 not found.", selviNexler.ErrorMessage);
            // The dialog thread reports it too, and does not end the program.
            Exception crash = null;
            // Anything escaping on another thread would reach this handler. It is removed in
            // finally so later tests do not inherit it.
            UnhandledExceptionEventHandler handler = (sender, e) => crash = (Exception)e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += handler;
            try
            {
                Assert.False(selviNexler.ShowDialog());
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= handler;
            }
            Assert.Null(crash);
            Assert.Equal("Camera with ID 42 not found.", selviNexler.ErrorMessage);
        }
    }

    [Fact]
    public void Api_ShowDialogKeepsSettingsOnOkAndRestoresThemOnCancel()
    {
        using (SelviNexler selviNexler = new SelviNexler(ColorCamera))
        {
            // These are the settings as first read. They are compared after Cancel and set back at
            // the end.
            string original = selviNexler.CameraSettings;
            // The answer thread shrinks the AOI to 320 x 240 from inside the open dialog and then
            // clicks the given button. ShowDialog blocks until that click, and join rethrows any
            // failure from the answer thread.
            Func<string, string, bool> shrinkAndAnswer = (primaryForm, button) =>
            {
                Action join = Answer((primaryForm, form =>
                {
                    AOI aoi; Size sensor; uint mode, busLoad; enUniColorCode colorCode;
                    selviNexler.GetCameraFormatParameter(out aoi, out sensor, out mode, out colorCode, out busLoad);
                    selviNexler.SetCameraFormatParameter(new AOI(new Rectangle(0, 0, 320, 240)), mode, colorCode, busLoad);
                    ClickButton(form, button);
                }));
                bool result = selviNexler.ShowDialog();
                join();
                return result;
            };

            Assert.False(shrinkAndAnswer("CameraImageForm", "Cancel"));
            // UpdateSettingsFromCamera re-reads the camera, so equality shows that Cancel undid
            // the 320 x 240 change.
            selviNexler.UpdateSettingsFromCamera();
            Assert.Equal(original, selviNexler.CameraSettings);

            // The settings window as the dialog, as the driver shows it.
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            Assert.True(shrinkAndAnswer("CameraSettingsForm", "OK"));
            // After OK the settings keep the shrunk width.
            Assert.Contains("Width=\"320\"", selviNexler.CameraSettings);

            // The settings string set back is what the camera then holds.
            selviNexler.CameraSettings = original;
            selviNexler.UpdateSettingsFromCamera();
            Assert.Equal(original, selviNexler.CameraSettings);
            // An empty settings string is rejected rather than applied.
            Assert.Throws<ArgumentException>(() => selviNexler.CameraSettings = "");
        }
    }

    [Fact]
    public void Api_ShowDialogFirstPageCanBeEdited()
    {
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            bool enabled = false;
            // enabled is written on the dialog's thread and read only after join, once that thread
            // has finished.
            Action join = Answer(("CameraSettingsForm", form =>
            {
                enabled = Find<ComboBox>(form, c => c.Name == "m_cboColors").Enabled;
                ClickButton(form, "Cancel");
            }));
            selviNexler.ShowDialog();
            join();
            Assert.True(enabled);
        }
    }

    [Fact]
    public void ImageForm_GrabModesViewsAndStatusBar()
    {
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.Show();
            Form form = FindForm("CameraImageForm");
            // The first picture box in the form is the one showing frames.
            PictureBox picture = Find<PictureBox>(form, p => true);
            Size idle = picture.Image.Size;   // the logo until the first frame
            // Center is disabled while only the logo shows, and it is checked once a frame has
            // arrived.
            Assert.False(Item(form, "&Center").Enabled);

            Grab(form, "&One-shot", selviNexler, 1);
            Assert.Equal(new Size(1024, 768), picture.Image.Size);
            Assert.True(Item<ToolStripMenuItem>(form, "&Center").Checked);
            Grab(form, "&Multi-shot", selviNexler, 2);

            // Space starts and stops free-run.
            Press(form, Keys.Space, ' ');
            // Free-run has started once its item is checked and the total has grown past the 2
            // from Multi-shot.
            Pump(() => Good(selviNexler) >= 3 && Item<ToolStripMenuItem>(form, "&Free-run").Checked);
            StatusStrip status = Find<StatusStrip>(form, s => true);
            // The status texts are joined with spaces and must show a frame count followed by a
            // frame rate starting with a digit.
            Pump(() => System.Text.RegularExpressions.Regex.IsMatch(string.Join(" ", status.Items.Cast<ToolStripItem>().Select(i => i.Text)), @"Frame count: +\d+ Frame rate: +\d"));
            Click(form, "Sto&p");
            // Stop is pumped until it is disabled, because free-run ends asynchronously.
            Pump(() => !Item(form, "Sto&p").Enabled);

            Click(form, "&Zoom");
            Assert.Equal(PictureBoxSizeMode.Zoom, picture.SizeMode);
            Click(form, "&Smooth");
            Assert.True(Item<ToolStripMenuItem>(form, "&Smooth").Checked);

            Click(form, "&Full screen");
            Form fullScreen = FindForm("ImageFullScreenForm");
            // While the full-screen window shows the frames, the image window's picture box falls
            // back to the logo. Escape closes the full-screen window, and the frame comes back.
            Assert.Equal(idle, picture.Image.Size);
            Press(fullScreen, Keys.Escape, '\0');
            Pump(() => fullScreen.IsDisposed);
            Assert.Equal(new Size(1024, 768), picture.Image.Size);

            Click(form, "&Histogram");
            Form histogram = FindForm("HistogramForm");
            // Histogram stays disabled while its window is open and is enabled again once that
            // window closes.
            Assert.False(Item(form, "&Histogram").Enabled);
            histogram.Close();
            Assert.True(Item(form, "&Histogram").Enabled);
            selviNexler.Close();
        }
    }

    [Fact]
    public void ImageForm_RecordsVideoToAvi()
    {
        string avi = Temp("video.avi");
        File.Delete(avi);
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            List<string> log = new List<string>();
            // LogMessageEvent is static, so the handler is removed in finally to keep later tests
            // from adding to this list.
            SelviNexler.LogMessageEventHandler logger = (time, message) => log.Add(message);
            SelviNexler.LogMessageEvent += logger;
            try
            {
                selviNexler.Show();
                Form form = FindForm("CameraImageForm");
                Action join = Answer(("Recording options", dialog =>
                {
                    Find<TextBox>(dialog, t => t.Text.EndsWith(".avi")).Text = avi;
                    ClickButton(dialog, "OK");
                }));
                // Recording options opens a modal dialog, so Click returns only after the answer
                // thread has clicked OK.
                Click(form, "Recording options");
                join();

                // Recording is armed first. The frames then come from a free-run of at least five
                // good images.
                Click(form, "Record &video");
                Grab(form, "&Free-run", selviNexler, 5);
                join = Answer(("Recording video", null));   // the conversion's progress dialog
                Click(form, "Sto&p");
                // The AVI is finished after Stop. The test waits up to 30 seconds for the log line
                // that ends it, and join confirms the progress dialog appeared.
                Pump(() => log.Any(m => m.EndsWith("Recording video ended.")), 30000);
                join();
            }
            finally
            {
                SelviNexler.LogMessageEvent -= logger;
            }
            selviNexler.Close();
        }
        // An AVI file is a RIFF file: the tag RIFF, a four-byte size, then the form type AVI with
        // a trailing space.
        byte[] header = File.ReadAllBytes(avi).Take(12).ToArray();
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(header, 0, 4));
        Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(header, 8, 4));
    }

    [Fact]
    public void ImageForm_RecordingOptionsRefuseABlankVideoFile()
    {
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.Show();
            // Abort is only a starting value. It is overwritten with the dialog's result right
            // after OK is clicked.
            DialogResult result = DialogResult.Abort;
            Action join = Answer(("Recording options", dialog =>
            {
                // A name of one space must leave the result at None, keeping the dialog open;
                // Cancel then closes it.
                Find<TextBox>(dialog, t => t.Text.EndsWith(".avi")).Text = " ";
                ClickButton(dialog, "OK");
                result = dialog.DialogResult;
                ClickButton(dialog, "Cancel");
            }));
            Click(FindForm("CameraImageForm"), "Recording options");
            join();
            Assert.Equal(DialogResult.None, result);
            selviNexler.Close();
        }
    }

    [Fact]
    public void ImageForm_SavesEightBitImagesAndSixteenBitTiff()
    {
        string png = Temp("image.png"), tiff = Temp("image.tiff");
        enUniColorCode original;
        File.Delete(png);
        File.Delete(tiff);
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.Show();
            // MONO8 gives an 8-bit frame that can be saved as PNG. The earlier code is kept so it
            // can be restored at the end.
            original = SetColorCode(selviNexler, enUniColorCode.ColorCode_MONO8);
            Form form = FindForm("CameraImageForm");
            Grab(form, "&One-shot", selviNexler, 1);
            // The answer is set up before the click, because Save image blocks in its modal file
            // dialog until answered.
            Action join = Answer(("Save current image as", ChooseFile(png)));
            Click(form, "Save &image");
            join();
            using (Bitmap saved = new Bitmap(png))
                Assert.Equal(new Size(1024, 768), saved.Size);

            // A deeper image is offered as TIFF only, whatever was chosen before.
            selviNexler.Close();
            // The colour code is changed after Close, so the second instance opens the camera
            // already at MONO16.
            SetColorCode(selviNexler, enUniColorCode.ColorCode_MONO16);
        }
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.Show();
            Form form = FindForm("CameraImageForm");
            Grab(form, "&One-shot", selviNexler, 1);
            string filter = null;
            // The filter selected in the dialog's DropDownList is recorded before the file is
            // chosen.
            Action join = Answer(("Save current image as", dialog => { filter = Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDownList && c.Text.Contains("(*.")).Text; ChooseFile(tiff)(dialog); }));
            Click(form, "Save image &as");
            join();
            Assert.StartsWith("Tag Image File Format", filter);
            byte[] file = File.ReadAllBytes(tiff);
            // A little-endian TIFF starts with II and the two-byte value 42. More than 1024 * 768
            // * 2 bytes shows the pixels kept 16 bits, and the camera title must appear within the
            // first 512 bytes.
            Assert.Equal(new byte[] { (byte)'I', (byte)'I', 42, 0 }, file.Take(4).ToArray());
            Assert.True(file.Length > 1024 * 768 * 2);
            Assert.Contains("SIM-F145B (#0016788017)", System.Text.Encoding.ASCII.GetString(file, 0, 512));
            // This restores the colour code read before the 8-bit part of the test.
            SetColorCode(selviNexler, original);
            selviNexler.Close();
        }
    }

    [Fact]
    public void ImageForm_WritesAndReadsSettingsFiles()
    {
        string file = Temp("settings.xml");
        File.Delete(file);
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            selviNexler.Show();
            Form form = FindForm("CameraImageForm");
            // Saving shows the file dialog and then a second window whose title starts with the
            // same text followed by a dash; that window is accepted.
            Action join = Answer(("Save camera settings file", ChooseFile(file)), ("Save camera settings file - ", Accept));
            Click(form, "&Write settings");
            join();
            string saved = File.ReadAllText(file);
            // The serial number written here is what later ties the file to this camera.
            Assert.Contains("SerialNumber=\"0016788017\"", saved);

            // Read back with the external trigger on: the status bar warns of it, until the
            // settings as saved are read again.
            ToolStripItem warning = Find<StatusStrip>(form, s => true).Items["m_warningsToolStripStatusLabel"];
            foreach (bool trigger in new[] { true, false })
            {
                // bool turns into True or False, which matches the file's own casing. The
                // replacement therefore sets the trigger on the first pass and leaves it off on
                // the second.
                File.WriteAllText(file, saved.Replace("<Trigger Active=\"False\"", "<Trigger Active=\"" + trigger + "\""));
                join = Answer(("Load camera settings file", ChooseFile(file)), ("Load camera settings file - ", Accept));
                Click(form, "&Read settings");
                join();
                Assert.Null(FindForm("Error"));
                // The warning label is visible exactly when the file just read had the trigger on.
                Assert.Equal(trigger, warning.Visible);
            }
            selviNexler.Close();
        }

        // Without the settings window to re-read the camera, the status bar still shows the bus
        // speed of each file read, not the one before it.
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            // With only the image window enabled, the status bar can take the bus speed only from
            // the file that was read.
            selviNexler.EnabledFormTypes = FormType.ImageForm;
            selviNexler.Show();
            Form form = FindForm("CameraImageForm");
            ToolStripItem speed = Find<StatusStrip>(form, s => true).Items["m_speedGradeToolStripStatusValue"];
            string saved = File.ReadAllText(file);
            foreach (int rate in new[] { 1, 2 })
            {
                // The regex replaces a one-digit DataBitRate. A rate of 1 must show S200, and 2
                // must show S400.
                File.WriteAllText(file, Regex.Replace(saved, "DataBitRate=\"\\d\"", "DataBitRate=\"" + rate + "\""));
                Action join = Answer(("Load camera settings file", ChooseFile(file)), ("Load camera settings file - ", Accept));
                Click(form, "&Read settings");
                join();
                Assert.Equal(rate == 1 ? "S200" : "S400", speed.Text);
            }
            selviNexler.Close();
        }

        // A file written for exactly that camera is refused by another one.
        using (SelviNexler selviNexler = new SelviNexler(ColorCamera))
        {
            selviNexler.Show();
            Form form = FindForm("CameraImageForm");
            // The answer thread closes the Error box itself, and join fails unless all three
            // windows appear in that order.
            Action join = Answer(("Load camera settings file", ChooseFile(file)), ("Load camera settings file - ", Accept), ("Error", box => box.Close()));
            Click(form, "&Read settings");
            join();
            selviNexler.Close();
        }
    }


    [Fact]
    public void ImageForm_LinksSettingsResetsAndRemembersItsPlace()
    {
        List<string> log = new List<string>();
        SelviNexler.LogMessageEventHandler logger = (time, message) => log.Add(message);
        SelviNexler.LogMessageEvent += logger;
        try
        {
            using (SelviNexler selviNexler = new SelviNexler(ColorCamera))
            {
                selviNexler.Show();
                Form form = FindForm("CameraImageForm");
                Click(form, "Rese&t");
                // Reset writes a log line naming the colour camera's model and serial number.
                Assert.Contains("Reset of camera 'SIM-G125C (#0033604855)' initiated.", log);

                Click(form, "&Settings");
                Form settings = FindForm("CameraSettingsForm");
                // The settings window carries the same title as the image window.
                Assert.Equal(form.Text, selviNexler.GetFormTitle(FormType.SettingsForm));
                // The image window is moved before Close so the next instance can check that its
                // place was remembered.
                form.Location = new Point(150, 90);
                selviNexler.Close();
                // Closing the primary image window also disposes the settings window.
                Assert.True(settings.IsDisposed);
            }
            using (SelviNexler selviNexler = new SelviNexler(ColorCamera))
            {
                // Both come back: the image window where it was, the settings window as it was open.
                selviNexler.AutoShow = true;
                // With AutoShow on, Show reopens every window that was open at the last Close, not
                // just the primary one.
                selviNexler.Show();
                Assert.Equal(new Point(150, 90), FindForm("CameraImageForm").Location);
                Assert.NotNull(FindForm("CameraSettingsForm"));
                selviNexler.Close();
            }
        }
        finally
        {
            SelviNexler.LogMessageEvent -= logger;
        }
    }

    [Fact]
    public void ImageForm_ClosesWhenTheCameraIsUnplugged()
    {
        // The simulated camera list is UniApiCameras.xml next to the control library's assembly.
        // Its text is kept so it can be written back.
        string list = Path.Combine(Path.GetDirectoryName(typeof(UniControl).Assembly.Location), "UniApiCameras.xml");
        string original = File.ReadAllText(list);
        const uint serial = 0x0300BEEF;
        try
        {
            // The extra camera entry is added just before the closing tag. Pump waits until
            // GetCameras lists that serial.
            File.WriteAllText(list, original.Replace("</UniApiCameras>",
                "<Camera Serial=\"0x0300BEEF\" Model=\"SIM-F145B\" Interface=\"1394\" Width=\"640\" Height=\"480\" Depth=\"8\" Color=\"Mono\" FrameRate=\"30\" /></UniApiCameras>"));
            Pump(() => UniControl.GetCameras().Any(c => c.SerialNumber == serial));
            using (SelviNexler selviNexler = new SelviNexler(serial))
            {
                uint closedId = 0;
                selviNexler.PrimaryFormClosed += id => closedId = id;
                selviNexler.Show();
                // Writing the original list back removes the camera. Its image window must then
                // close and raise PrimaryFormClosed with that serial.
                File.WriteAllText(list, original);
                Pump(() => closedId == serial);
                Assert.Null(FindForm("CameraImageForm"));
            }
        }
        finally
        {
            // The list is written back again in finally, in case an assertion failed while the
            // extra camera was present.
            File.WriteAllText(list, original);
        }
    }

    #endregion

    #region Rules

    [Fact]
    public void FormManager_PrimaryAndEnabledFormsDecideTheWindows()
    {
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            // None is rejected as the primary form type, but only when Show is called.
            selviNexler.PrimaryFormType = FormType.None;
            Assert.Equal("Invalid type None for PrimaryFormType", Assert.ThrowsAny<Exception>(() => selviNexler.Show()).Message);
        }
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            // Without the settings form the image window has no link to it.
            selviNexler.EnabledFormTypes = FormType.ImageForm;
            selviNexler.Show();
            // Item returns null here because the Settings menu entry is absent.
            Assert.Null(Item(FindForm("CameraImageForm"), "&Settings"));
            selviNexler.Close();
        }
        using (SelviNexler selviNexler = new SelviNexler(MonoCamera))
        {
            uint closedId = 0;
            selviNexler.PrimaryFormClosed += id => closedId = id;
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            selviNexler.Show();
            Form settings = FindForm("CameraSettingsForm");
            // With the settings window as primary, its OK button is hidden.
            Assert.False(Find<Button>(settings, b => b.Text == "OK").Visible);
            Click(settings, "Live &image");
            Form image = FindForm("CameraImageForm");

            // A secondary window only hides; closing the primary closes both.
            image.Close();
            // The image window is neither visible nor disposed, and closedId still 0 shows no
            // primary close was reported.
            Assert.False(image.Visible || image.IsDisposed);
            Assert.Equal(0u, closedId);
            settings.Close();
            // Closing the primary raises the event with the camera id and disposes the hidden
            // image window as well.
            Pump(() => closedId == MonoCamera);
            Assert.True(image.IsDisposed);
        }
    }

    #endregion
}
