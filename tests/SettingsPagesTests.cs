/*
 * Drives the settings window end to end. Each test opens the window for a simulated camera through
 * SelviNexler and operates the page controls as a user would: setting values, raising protected
 * click and mouse handlers by reflection, and answering modal dialogs from a timer. It then reads
 * the camera's features back. WithSettings brackets every job with a factory reset and waits until
 * all camera windows have closed, and WithCameras swaps the camera list through UNIAPI_CAMERAS for
 * cameras outside the default list. The Jobs region checks that each page reaches the camera; the
 * Rules region checks limits, refusals and layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniDataNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using LorbeVia;
using MiviRio;
using SelviNex;
using Xunit;

// The settings window and its ten pages as the example program opens them: SelviNexler shows the
// CameraSettingsForm of a simulated camera (stubs/UniApi); the tests use its controls as a user
// would and check the camera and the image window.
[Collection("Simulated cameras")]
public class SettingsPagesTests
{
    private const uint Mono = 0x01002A31;    // SIM-F145B, FireWire, 12 bit mono
    private const uint Color = 0x0200C4F7;   // SIM-G125C, GigE, 12 bit RGGB

    #region Helpers

    private static Form[] Forms()
    {
        // The open forms are copied into an array, so callers can enumerate them while windows
        // open or close.
        while (true)
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { }   // changed while copied
        }
    }

    private static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Processes window messages every 10 ms until the condition holds, so work queued by the
        // code under test runs on this thread; the wait fails after 10 seconds.
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 10000, "Timed out.");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static IEnumerable<Control> All(Control parent)
    {
        // Depth-first, each control before its descendants, so Get returns the first match in that
        // order; pages are child Forms and are found the same way.
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    private static T Get<T>(Control parent, string name) where T : Control
    {
        return All(parent).OfType<T>().First(c => c.Name == name);
    }

    private static UdcTrbControl Slider(Control feature)
    {
        return Get<UdcTrbControl>(feature, "m_udcTrbControl");
    }

    private static RadioButton[] Selectors(Form settings)
    {
        return Get<FlowLayoutPanel>(settings, "m_selectorPanel").Controls.OfType<RadioButton>().ToArray();
    }

    private static string Shown(Form settings)
    {
        // Pages are Forms placed inside the settings window; exactly one must be visible, or
        // Single throws.
        return All(settings).OfType<Form>().Single(p => p.Visible).Text;
    }

    /// <summary>Shows a page with its selector button and returns it.</summary>
    private static Form Page(Form settings, string text)
    {
        // No messages are pumped between checking the selector and the lookup, so the page switch
        // must happen within the Checked change.
        Selectors(settings).Single(r => r.Text == text).Checked = true;
        return All(settings).OfType<Form>().Single(p => p.Visible);
    }

    private static ToolStripItem Item(Form form, string name)
    {
        Func<ToolStripItemCollection, IEnumerable<ToolStripItem>> flat = null;
        // The delegate is declared first and assigned afterwards so that it can call itself for
        // drop-down items of any depth.
        flat = items => items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem ? flat(((ToolStripDropDownItem)i).DropDownItems) : new ToolStripItem[0]));
        return All(form).OfType<ToolStrip>().SelectMany(s => flat(s.Items)).First(i => i.Name == name);
    }

    private static Form ImageForm()
    {
        return Forms().FirstOrDefault(f => f.GetType().Name == "CameraImageForm" && f.Visible);
    }

    /// <summary>Raises a protected event method (OnClick, OnMouseWheel, ...) as the user's input does.</summary>
    private static void Raise(Control control, string method, EventArgs e)
    {
        // The overload is chosen by the runtime type of e, and the handler is invoked directly, as
        // a user's input would reach it.
        control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    private static void Click(Control control)
    {
        Raise(control, "OnClick", EventArgs.Empty);
    }

    private static Rectangle Aoi(UniCamera camera)
    {
        AOI aoi = camera.Aoi;
        return new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height);
    }

    /// <summary>Resets the camera to its factory state, as the image window's Reset does.</summary>
    private static void Reset(UniCamera camera, Action<UniCamera> prepare = null)
    {
        // An externally controlled camera is skipped: Open fails on it, as the read-only test
        // shows while it polls.
        if (camera.IsControlledExternally)
            return;
        camera.Open();
        camera.SetFeatureStatus(enUniFeature.eFEATURE_RESET, enUniFeatureState.eEXECUTE);
        // prepare runs after the reset and before the window opens, so a test can start from a
        // changed factory state.
        if (prepare != null)
            prepare(camera);
        camera.Close();
    }

    /// <summary>
    /// Opens the settings window of a camera, with the image window enabled, and runs the job. The
    /// camera starts from its factory state and is left in it.
    /// </summary>
    private static void WithSettings(uint serial, Action<SelviNexler, Form, UniCamera> job, Action<UniCamera> prepare = null)
    {
        UniCamera camera = UniControl.GetCameras().First(c => c.SerialNumber == serial);
        Reset(camera, prepare);
        using (SelviNexler selviNexler = new SelviNexler(serial))
        {
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            // The image window is enabled but not opened; tests open it with the settings window's
            // image button.
            selviNexler.EnabledFormTypes = FormType.SettingsForm | FormType.ImageForm;
            selviNexler.Show();
            try
            {
                job(selviNexler, Forms().Single(f => f.GetType().Name == "CameraSettingsForm"), camera);
            }
            finally
            {
                // Grabbing stops before the window closes. Messages are then pumped until every
                // form whose type name starts with Camera is gone, so the next test's lookups find
                // none of them.
                selviNexler.StopGrabbing();
                selviNexler.Close();
                Pump(() => !Forms().Any(f => f.GetType().Name.StartsWith("Camera")));
            }
        }
        // The second reset omits prepare and returns the camera to its plain factory state.
        Reset(camera);
    }

    private static string CameraList(string cameras)
    {
        // The file name is fixed, so each call overwrites the same list; this lets a running test
        // change the cameras while the variable still points to the file.
        string path = Path.Combine(Path.GetTempPath(), "SettingsPagesTests.xml");
        File.WriteAllText(path, "<UniApiCameras>" + cameras + "</UniApiCameras>");
        return path;
    }

    /// <summary>Runs the job with the stand-in listing only the given cameras.</summary>
    private static void WithCameras(string cameras, Action job)
    {
        // Release comes before each change of the variable, so GetCameras reads the replaced list
        // inside the job and the default list afterwards.
        UniControl.Release();
        Environment.SetEnvironmentVariable("UNIAPI_CAMERAS", CameraList(cameras));
        try
        {
            job();
        }
        finally
        {
            UniControl.Release();
            // The variable is cleared rather than restored, which leaves the default list for
            // later tests.
            Environment.SetEnvironmentVariable("UNIAPI_CAMERAS", null);
        }
    }

    /// <summary>
    /// Runs the action while a timer answers the modal windows it opens, in order; message boxes
    /// are closed and their texts returned.
    /// </summary>
    private static List<string> Answering(Action act, params Action<Form>[] answers)
    {
        List<string> boxes = new List<string>();
        HashSet<Form> seen = new HashSet<Form>();
        Exception error = null;
        int next = 0;
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            // The timer ticks on the UI thread, which keeps running inside the modal loops that
            // act starts, so each dialog is seen as it appears. seen.Add handles each form once:
            // ordinary dialogs take the next answer in order, and message boxes only have their
            // text read.
            timer.Tick += delegate
            {
                foreach (Form form in Forms().Where(f => f.Modal && f.Visible && seen.Add(f)))
                {
                    try
                    {
                        if (form.GetType().Name != "MessageBoxForm")
                            answers[next++](form);
                        else
                            boxes.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    }
                    catch (Exception ex)
                    {
                        // Only the first failure is kept, including running out of answers when
                        // more dialogs open than were given. The dialog is then closed so that act
                        // can return, and the failure is rethrown afterwards.
                        error = error ?? ex;
                    }
                    if (form.GetType().Name == "MessageBoxForm" || error != null)
                        form.Close();
                }
            };
            timer.Start();
            act();
        }
        if (error != null)
            throw new Exception("Answering failed.", error);
        return boxes;
    }

    /// <summary>Answers the framework's file dialog and then the column panel of the LUT file dialog.</summary>
    private static Action<Form>[] ChooseLutFile(string path, Action<ComboBox, Label> panel)
    {
        return new Action<Form>[]
        {
            dialog =>
            {
                // The exact ComboBox type with DropDown style picks the editable file name box and
                // skips derived combo boxes in the dialog.
                All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            },
            form =>
            {
                panel(Get<ComboBox>(form, "m_cboColumn"), Get<Label>(form, "m_lblMaxValueWarning"));
                ((Button)form.AcceptButton).PerformClick();
            }
        };
    }

    /// <summary>A LUT file with an index column and a level column for 12 bit.</summary>
    private static string Csv(string name, Func<int, int> level)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        // Writes 4096 rows, indices 0 to 4095, one for each 12-bit level, with a semicolon between
        // the columns; level i => 0 gives the rows 0;0 to 4095;0.
        File.WriteAllLines(path, new[] { "Index;Level" }.Concat(Enumerable.Range(0, 4096).Select(i => i + ";" + level(i))));
        return path;
    }

    /// <summary>Takes one image and waits until the camera is idle again.</summary>
    private static byte[] GrabOne(SelviNexler selviNexler, Form settings)
    {
        selviNexler.GrabSingleImage();
        UniTransportFormatInfo info; Size size; byte[] data;
        uint good = 0, dropped;
        // A count of 1 alone is not enough: the colour box is disabled while grabbing, so its
        // being enabled again shows that the camera is idle.
        Pump(() => { selviNexler.GetReceivedImagesCount(out good, out dropped); return good == 1 && Get<ComboBox>(settings, "m_cboColors").Enabled; });
        selviNexler.GetImageData(out info, out size, out data);
        return data;
    }

    #endregion

    #region Jobs

    [Fact]
    public void Window_SwitchesPagesAndOpensTheLiveImage()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Assert.Equal(new[] { "Format/Size", "Exposure", "Color", "Auto Function", "Gamma / LUT", "Image Processing", "Trigger", "Image Transport", "User profiles", "Register" },
                Selectors(settings).Select(r => r.Text));
            Assert.Equal("Format/Size", Shown(settings));
            Page(settings, "Trigger");
            // The wheel reaches the whole tab control, as from a focused page; only over the selectors does it switch.
            Control selectors = Get<FlowLayoutPanel>(settings, "m_selectorPanel"), tabs = Get<FeatureTabControl>(settings, "m_featureTabControl");
            Cursor.Position = selectors.PointToScreen(new Point(5, 5));
            // A delta of -120, one notch, moves one page on, from Trigger to Image Transport;
            // +240, two notches, moves two back to Image Processing.
            Raise(tabs, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal("Image Transport", Shown(settings));
            Raise(tabs, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 240));
            Assert.Equal("Image Processing", Shown(settings));
            // With the cursor 20 pixels right of the selector panel, the wheel must leave the page
            // unchanged.
            Cursor.Position = selectors.PointToScreen(new Point(selectors.Width + 20, 5));
            Raise(tabs, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal("Image Processing", Shown(settings));

            // The OK button is hidden when the window is not shown as a dialog.
            Assert.False(Get<Button>(settings, "m_btnOk").Visible);
            Assert.Null(ImageForm());
            Item(settings, "m_btnImage").PerformClick();
            Assert.NotNull(ImageForm());
        });
    }

    [Fact]
    public void Window_InDialogModeOkKeepsAndCancelDropsTheChanges()
    {
        UniCamera camera = UniControl.GetCameras().First(c => c.SerialNumber == Mono);
        // Reads the gain through a separate open and close of the camera, outside the settings
        // window.
        Func<uint> gain = () => { camera.Open(); try { return camera.GetFeatureValue(enUniFeature.tiGain); } finally { camera.Close(); } };
        using (SelviNexler selviNexler = new SelviNexler(Mono))
        {
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            Form previous = null;
            Func<string, bool> setGainAndAnswer = button =>
            {
                Exception error = null;
                // ShowDialog blocks this thread in the modal loop, so a second thread finds the
                // new settings window, waits for it and then operates it on the UI thread through
                // Invoke.
                Thread answer = new Thread(() =>
                {
                    Form settings = null;
                    try
                    {
                        Stopwatch watch = Stopwatch.StartNew();
                        // previous excludes the earlier round's window, which may still be listed,
                        // and a created handle is needed before Invoke can be used.
                        while ((settings = Forms().FirstOrDefault(f => f.GetType().Name == "CameraSettingsForm" && f != previous && f.Visible && f.IsHandleCreated)) == null)
                        {
                            Assert.True(watch.ElapsedMilliseconds < 10000, "No settings window.");
                            Thread.Sleep(50);
                        }
                        previous = settings;
                        Thread.Sleep(300);   // the dialog may still be laying out when first seen
                        settings.Invoke(new MethodInvoker(() =>
                        {
                            Assert.True(Get<Button>(settings, "m_btnOk").Visible && Get<Button>(settings, "m_btnCancel").Visible);
                            // Sets gain 17 on the Exposure page and then presses OK or Cancel,
                            // which ends ShowDialog with the matching result.
                            Slider(Get<Control>(Page(settings, "Exposure"), "m_ctrlGain")).Value = 17;
                            Get<Button>(settings, button).PerformClick();
                        }));
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                        if (settings != null)   // end the modal loop, so the failure is reported
                            settings.BeginInvoke(new MethodInvoker(settings.Close));
                    }
                });
                answer.Start();
                bool result = selviNexler.ShowDialog();
                // Join comes before the assertion, so an error set on the other thread is seen
                // here.
                answer.Join();
                Assert.Null(error);
                return result;
            };

            Reset(camera);
            // Cancel must leave the factory gain 0 and OK must keep 17; each round opens a fresh
            // settings window.
            Assert.False(setGainAndAnswer("m_btnCancel"));
            Assert.Equal(0u, gain());
            Assert.True(setGainAndAnswer("m_btnOk"));
            Assert.Equal(17u, gain());
            Reset(camera);
        }
    }

    [Fact]
    public void Window_ReadOnlyCameraOnlyShowsAndRefreshes()
    {
        // {0} lets the same camera be listed with or without the ControlledExternally attribute.
        const string camera = "<Camera Serial='0x0300AA01' Model='SIM-G125C' Interface='GigE' Color='RGGB'{0} />";
        WithCameras(string.Format(camera, " ControlledExternally='true'"), () => WithSettings(0x0300AA01, (selviNexler, settings, uniCamera) =>
        {
            // For an externally controlled camera only the Register page is enabled, and its Write
            // button is disabled, but a read must still succeed.
            Assert.Equal(new[] { "Register" }, All(settings).OfType<Form>().Where(p => p.Enabled).Select(p => p.Text));
            Form register = Page(settings, "Register");
            Assert.False(Get<Button>(register, "m_btnWrite").Enabled);
            Get<Button>(register, "m_btnRead").PerformClick();
            Assert.NotEqual("Error", Get<DataGridView>(register, "m_dgvHistory").Rows[0].Cells[3].Value);

            // The controlling application changes the gain; the page shows it within a second.
            UdcTrbControl gain = Slider(Get<Control>(Page(settings, "Exposure"), "m_ctrlGain"));
            // Rewrites the list that the variable points to, without the attribute. Open keeps
            // failing until the change takes effect; then the test writes gain 9 as the
            // controlling side would and reopens the camera read-only.
            CameraList(string.Format(camera, ""));
            Pump(() => { try { uniCamera.Open(); return true; } catch (UniControlException) { return false; } });
            uniCamera.SetFeatureValue(enUniFeature.tiGain, 9);
            uniCamera.OpenReadOnly();
            // Pump fails after 10 seconds if the slider never reaches 9.
            Pump(() => gain.Value == 9);
        }));
    }

    [Fact]
    public void Format_ColorCodeModeBinningAndAoiReachTheCamera()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Format/Size");
            ComboBox colors = Get<ComboBox>(page, "m_cboColors"), modes = Get<ComboBox>(page, "m_cboModes");
            NumericUpDown x = Get<NumericUpDown>(page, "m_udcXPos"), width = Get<NumericUpDown>(page, "m_udcWidth");
            // The mono camera offers three colour codes; index 1 with mode 1 gives MONO16 at
            // 512x384.
            Assert.Equal(new[] { "ColorCode_MONO8", "ColorCode_MONO16", "ColorCode_MONO12_PACKED" }, colors.Items.Cast<string>());
            colors.SelectedIndex = 1;
            modes.SelectedIndex = 1;
            Assert.Equal(enUniColorCode.ColorCode_MONO16, camera.CurColorCodeEn);
            Assert.Equal(1u, (uint)camera.CurDcamMode);
            Assert.Equal("512x384", Get<Label>(page, "m_lblResolution").Text);

            // Width is set before X so that the moved AOI still fits the 512-pixel width: 100 +
            // 200 = 300.
            width.Value = 200;
            x.Value = 100;
            Assert.Equal(new Rectangle(100, 0, 200, 384), Aoi(camera));
            AOIControl aoi = Get<AOIControl>(page, "m_aoiControl");
            // A double-click on the AOI editor restores the full 512x384 area.
            Raise(aoi, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0));
            Assert.Equal(new Rectangle(0, 0, 512, 384), Aoi(camera));

            // While grabbing, a drag moves the AOI on the camera as the mouse moves (1394: no sizing).
            width.Value = 256;
            selviNexler.StartContinuousGrabbing();
            Pump(() => !colors.Enabled);
            Assert.False(modes.Enabled || width.Enabled);
            aoi.Refresh();
            // m_recClientAOI is the AOI's rectangle in control coordinates after the Refresh, so
            // the mouse events below can hit its centre.
            Rectangle shown = (Rectangle)typeof(AOIControl).GetField("m_recClientAOI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(aoi);
            Point grip = new Point(shown.X + shown.Width / 2, shown.Y + shown.Height / 2);
            Raise(aoi, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, grip.X, grip.Y, 0));
            // Moving by half the shown width shifts the AOI by about half of 256, that is 128
            // sensor pixels from x 0; the range allows for increments and scaling.
            Raise(aoi, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, grip.X + shown.Width / 2, grip.Y, 0));
            Assert.InRange(Aoi(camera).X, 96, 160);
            Assert.Equal(new Size(256, 384), Aoi(camera).Size);
            Raise(aoi, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, grip.X + shown.Width / 2, grip.Y, 0));
        });
        WithCameras("<Camera Serial='0x0300AA03' Model='SIM-G125V' Interface='GigE' VirtualModes='true' />", () => WithSettings(0x0300AA03, (selviNexler, settings, camera) =>
        {
            // Virtual modes are chosen by their horizontal and vertical binning.
            Form page = Page(settings, "Format/Size");
            ComboBox horizontal = Get<ComboBox>(page, "m_cboHorizontalDecimation");
            Assert.False(Get<ComboBox>(page, "m_cboModes").Enabled);
            Assert.Equal(new[] { "1", "2" }, horizontal.Items.Cast<string>());
            horizontal.SelectedIndex = 1;
            // Horizontal binning 2 halves the width to 320, and the vertical choice then halves
            // the height, giving 320x240.
            Assert.Equal(0x1002001u, (uint)camera.CurDcamMode);
            Assert.Equal(new Rectangle(0, 0, 320, 480), Aoi(camera));
            Get<ComboBox>(page, "m_cboVerticalDecimation").SelectedIndex = 1;
            Assert.Equal("320x240", Get<Label>(page, "m_lblResolution").Text);
        }));
    }

    [Fact]
    public void Exposure_ValuesAutoOnePushAndOnOffReachTheCamera()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Exposure");
            Control gain = Get<Control>(page, "m_ctrlGain"), grey = Get<Control>(page, "m_ctrlTargetGreyLevel"), shutter = Get<Control>(page, "m_ctrlShutter");
            // Each slider change reaches the camera at once, with no apply step.
            Slider(gain).Value = 12;
            Slider(Get<Control>(page, "m_ctrlBrightness")).Value = 100;
            Assert.Equal(new[] { 12u, 100u }, new[] { camera.GetFeatureValue(enUniFeature.tiGain), camera.GetFeatureValue(enUniFeature.tiBrightness) });
            // Click raises OnClick as a user click does; the first click switches the gain to
            // auto, the second back to manual (ON).
            Click(Get<CheckBox>(gain, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.tiGain));
            Click(Get<CheckBox>(gain, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.tiGain));
            Assert.False(Get<CheckBox>(grey, "m_chkAuto").Enabled || Get<CheckBox>(grey, "m_chkOnce").Enabled);   // value only

            // One-push runs in the camera and ends in manual mode, which the control then shows.
            Slider(shutter).Value = 80000;
            Assert.Equal(80000u, camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER));
            Click(Get<CheckBox>(shutter, "m_chkOnce"));
            // The slider is disabled while one-push runs and enabled again when the camera has
            // finished.
            Pump(() => Slider(shutter).Enabled);
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE));
            Assert.NotEqual(80000u, camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER));

            // While grabbing in auto mode the shown value follows the camera.
            Slider(shutter).Value = 80000;
            Click(Get<CheckBox>(shutter, "m_chkAuto"));
            selviNexler.StartContinuousGrabbing();
            // In auto mode during continuous grabbing the camera moves the shutter away from
            // 80000, and the slider must follow it below 40000.
            Pump(() => Slider(shutter).Value < 40000);
        });
    }

    [Fact]
    public void Color_WhiteBalanceHueSaturationMatrixAndDebayer()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Color");
            // The CyMg control on the CyGM camera below is also named control, so the type selects
            // the right one.
            Control balance = Get<UniApiWhiteBalanceControl>(page, "control");
            Get<UdcTrbControl>(balance, "m_udcTrbUbValue").Value = 300;
            Get<UdcTrbControl>(balance, "m_udcTrbVrValue").Value = 400;
            Assert.Equal(new[] { 300u, 400u }, new[] { camera.GetFeatureValue(enUniFeature.WhiteBalanceUB), camera.GetFeatureValue(enUniFeature.WhiteBalanceVR) });
            Click(Get<CheckBox>(balance, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB));

            // Hue, saturation and the matrix, with the sample photo before and after them.
            PictureBox before = Get<PictureBox>(page, "m_pbOriginalImage"), after = Get<PictureBox>(page, "m_pbTransformedImage");
            // The sample photo is taken before hue and saturation are switched on, to check later
            // that it has been replaced.
            Image greyed = before.Image;
            Control hueSaturation = Get<UniApiHSControl>(page, "m_hueSaturationControl"), matrix = Get<UniApiCCMControl>(page, "m_ccmControl");
            Click(Get<CheckBox>(hueSaturation, "m_chkOnOff"));
            Get<NumericUpDown>(hueSaturation, "m_nudHueValue").Value = 20;
            Get<NumericUpDown>(hueSaturation, "m_nudSaturationValue").Value = 150;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_SATURATION));
            Assert.Equal(20f, camera.HueValue);
            Assert.Equal(150u, camera.GetFeatureValue(enUniFeature.UF_FEATURE_COLOR_SATURATION));
            // Switching on and setting values replaces the original sample image and shows a
            // separate transformed one.
            Assert.NotSame(greyed, before.Image);
            Assert.NotSame(before.Image, after.Image);
            Click(Get<CheckBox>(matrix, "m_chkOnOff"));
            // The RG box maps to matrix coefficient (0, 1).
            Get<NumericUpDown>(matrix, "m_nudRG").Value = 200;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_CORRECTION));
            Assert.Equal(200, camera.ColorCorrectionMatrix.GetCoefficient(0, 1));

            // RAW8: the image window shows the raw image, or colour with a debayer method, from the next grab.
            Item(settings, "m_btnImage").PerformClick();
            PictureBoxEx picture = Get<PictureBoxEx>(ImageForm(), "m_pbCameraImage");
            ComboBox method = Get<ComboBox>(page, "m_cboDebayerMethod"), pattern = Get<ComboBox>(page, "m_cboDebayerPattern");
            // Method index 0 shows the raw image, so the pattern box is disabled and the picture
            // stays 8-bit indexed.
            method.SelectedIndex = 0;
            Assert.False(pattern.Enabled);
            GrabOne(selviNexler, settings);
            Assert.Equal(PixelFormat.Format8bppIndexed, picture.Image.PixelFormat);
            method.SelectedIndex = 3;
            pattern.SelectedIndex = 2;
            // A changed method takes effect only with the next grab, so the picture stays 8-bit
            // indexed until GrabOne.
            Assert.Equal(PixelFormat.Format8bppIndexed, picture.Image.PixelFormat);
            GrabOne(selviNexler, settings);
            Assert.Equal(PixelFormat.Format24bppRgb, picture.Image.PixelFormat);
            method.SelectedIndex = 0;   // stored per camera; left as found
        });
        WithCameras("<Camera Serial='0x0300AA02' Model='SIM-F145C' Interface='1394' Color='CYGM' />", () => WithSettings(0x0300AA02, (selviNexler, settings, camera) =>
        {
            // A CyGM camera gets the four-channel white balance control, with its own slider for
            // each channel.
            Control balance = Get<UniApiWhiteBalanceControlCyMg>(Page(settings, "Color"), "control");
            string[] channels = { "Gr", "Mg", "Cy", "Ye" };
            for (int i = 0; i < 4; i++)
                Get<UdcTrbControl>(balance, "m_udcTrb" + channels[i] + "Value").Value = 300 + i;
            Assert.Equal(new[] { 300u, 301u, 302u, 303u },
                new[] { enUniFeature.WhiteBalanceGr, enUniFeature.WhiteBalanceMg, enUniFeature.WhiteBalanceCy, enUniFeature.WhiteBalanceYe }.Select(camera.GetFeatureValue));
        }));
    }

    [Fact]
    public void Color_DebayeredFramesArePaintedInTheImageWindow()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            ComboBox method = Get<ComboBox>(Page(settings, "Color"), "m_cboDebayerMethod");
            method.SelectedIndex = 3;
            Item(settings, "m_btnImage").PerformClick();
            PictureBox picture = Get<PictureBox>(ImageForm(), "m_pbCameraImage");
            GrabOne(selviNexler, settings);
            method.SelectedIndex = 0;   // stored per camera; left as found
            // Refresh paints at once, so the screen can be read right away.
            picture.Refresh();
            // The screen shows the frame, not the box's light grey.
            using (Bitmap screen = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(screen))
                    graphics.CopyFromScreen(picture.PointToScreen(new Point(8, 8)), Point.Empty, screen.Size);
                Assert.NotEqual(picture.BackColor.ToArgb(), screen.GetPixel(0, 0).ToArgb());
            }
        });
    }

    [Fact]
    public void AutoFunction_AoiDisplayAndShutterRangeReachTheCamera()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Auto Function");
            CheckBox on = Get<CheckBox>(page, "m_chkOnOff"), show = Get<CheckBox>(page, "m_chkShowImage");
            // On sets the AOI width feature to Activate, and showing the AOI changes it to
            // DisplayInImg.
            Click(on);
            Assert.Equal(enUniFeatureState.FST_Activate, camera.GetFeatureStatus(enUniFeature.FID_AutoFunctionAOIWidth));
            Click(show);
            Assert.Equal(enUniFeatureState.FST_DisplayInImg, camera.GetFeatureStatus(enUniFeature.FID_AutoFunctionAOIWidth));
            // The camera takes width and X in steps: 401 becomes 400 and 33 becomes 32.
            Get<NumericUpDown>(page, "m_udcWidth").Value = 401;
            Get<NumericUpDown>(page, "m_udcXPos").Value = 33;
            Assert.Equal(new[] { 32u, 400u }, new[] { enUniFeature.FID_AutoFunctionAOIOffsetX, enUniFeature.FID_AutoFunctionAOIWidth }.Select(camera.GetFeatureValue));

            NumericUpDown low = Get<NumericUpDown>(page, "m_nudAutoShutterLow"), high = Get<NumericUpDown>(page, "m_nudAutoShutterHigh");
            high.Value = 20000;
            low.Value = 30000;   // kept at the upper limit
            Assert.Equal(20000u, camera.GetFeatureValue(enUniFeature.FID_AutoFunctionShutterLowerLimit));
            camera.SetFeatureValue(enUniFeature.eUNI_ID_SHUTTER, 15000);
            // The button copies the current shutter value, 15000, into the lower limit; the upper
            // limit stays 20000.
            Get<Button>(page, "m_btnAutoShutterMinFromShutter").PerformClick();   // "Current"
            Assert.Equal(new[] { 15000u, 20000u }, new[] { enUniFeature.FID_AutoFunctionShutterLowerLimit, enUniFeature.FID_AutoFunctionShutterUpperLimit }.Select(camera.GetFeatureValue));

            Click(on);
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.FID_AutoFunctionAOIWidth));
            Assert.False(show.Enabled);
        });
    }

    [Fact]
    public void Lut_GammaLutNumberCsvFileAndFlash()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Gamma / LUT");
            // PerformClick on the radio buttons switches between gamma, LUT and off, as a user
            // would.
            Get<RadioButton>(page, "m_rdbGamma").PerformClick();
            Get<UdcTrbControl>(page, "m_udcTrbGamma").Value = 180;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.GAMMA));
            Assert.Equal(180u, camera.GetFeatureValue(enUniFeature.GAMMA));
            Get<RadioButton>(page, "m_rdbLut").PerformClick();
            // Choosing LUT 1 switches gamma off and activates the camera's LUT at position 1.
            Get<NumericUpDown>(page, "m_udcLutNumber").Value = 1;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.GAMMA));
            Assert.True(camera.LutActivated);
            Assert.Equal(1u, camera.LutCurPos);

            // A LUT that maps every level to 0 gives a black image.
            Assert.Empty(Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(),
                ChooseLutFile(Csv("black.csv", i => 0), (column, warning) =>
                {
                    // The column box lists the CSV header names and preselects Level; all-zero
                    // levels raise no maximum-value warning.
                    Assert.Equal(new[] { "Index", "Level" }, column.Items.Cast<string>());
                    Assert.Equal(1, column.SelectedIndex);
                    Assert.False(warning.Visible);
                })));
            // Assert.Empty above means no message box appeared, and every byte of the next frame
            // must be 0.
            Assert.All(GrabOne(selviNexler, settings), b => Assert.Equal(0, b));

            // Saved to flash, overwritten by an identity LUT, and loaded back.
            Get<Button>(page, "m_btnLutSave").PerformClick();
            // An identity LUT maps level i to i, so the frame has nonzero bytes; after Load from
            // flash every byte is 0 again.
            Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(), ChooseLutFile(Csv("identity.csv", i => i), (column, warning) => { }));
            Assert.Contains(GrabOne(selviNexler, settings), b => b != 0);
            Get<Button>(page, "m_btnLutLoad").PerformClick();
            Assert.All(GrabOne(selviNexler, settings), b => Assert.Equal(0, b));

            Get<RadioButton>(page, "m_rdbOff").PerformClick();
            Assert.False(camera.LutActivated);
        });
    }

    [Fact]
    public void Processing_SharpnessReachesTheCamera()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Control sharpness = Get<Control>(Page(settings, "Image Processing"), "m_ctrlSharpness");
            // Sharpness starts off after the factory reset, and its slider stays disabled until
            // the feature is on.
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.eUF_SHARPNESS));
            // The box shows the feature off, so one click switches it on.
            Assert.False(Get<CheckBox>(sharpness, "m_chkOnOff").Checked);
            Assert.False(Slider(sharpness).Enabled);
            Click(Get<CheckBox>(sharpness, "m_chkOnOff"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.eUF_SHARPNESS));
            // Changing the value must keep the feature on.
            Slider(sharpness).Value = 3;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.eUF_SHARPNESS));
            Assert.Equal(3u, camera.GetFeatureValue(enUniFeature.eUF_SHARPNESS));
        });
    }

    [Fact]
    public void Trigger_ModePolarityPinMultiShotAndOutputs()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            // The image window is opened first, because its status bar carries the trigger
            // warning.
            Item(settings, "m_btnImage").PerformClick();
            Form page = Page(settings, "Trigger");
            ComboBox mode = Get<ComboBox>(page, "m_cboTriggerMode"), polarity = Get<ComboBox>(page, "m_cboTriggerPolarity");
            ToolStripItem warning = Item(ImageForm(), "m_warningsToolStripStatusLabel");   // "External trigger enabled."
            Assert.False(warning.Visible);
            // Mode index 2 gives Trigger.Mode 1, polarity index 1 (High active) sets Invert, and
            // pin index 1 makes input 1 the trigger and turns input 0 off.
            mode.SelectedIndex = 2;
            polarity.SelectedIndex = 1;
            Get<ComboBox>(page, "m_cboTriggerPin").SelectedIndex = 1;
            Assert.True(camera.Trigger.Active && camera.Trigger.Invert && warning.Visible);
            Assert.Equal(1u, camera.Trigger.Mode);
            Assert.Equal(new[] { "Low active", "High active" }, polarity.Items.Cast<string>());
            Assert.Equal(new[] { enInputMode.Off, enInputMode.Trigger }, new[] { camera.InputPin[0].InputMode, camera.InputPin[1].InputMode });
            mode.SelectedIndex = 0;
            Assert.False(camera.Trigger.Active || warning.Visible);

            NumericUpDown count = Get<NumericUpDown>(page, "m_nudMultishotCounter");
            count.Value = 4;
            // Starts a multi-shot from the image window; the trigger mode box is disabled while it
            // runs, so its re-enabling marks the end.
            Item(ImageForm(), "m_multiShotToolStripMenuItem").PerformClick();
            uint good = 0, dropped;
            Pump(() => { selviNexler.GetReceivedImagesCount(out good, out dropped); return mode.Enabled; });
            Assert.Equal(4u, good);
            count.Value = 2;   // stored per camera; left as found

            DataGridView outputs = Get<DataGridView>(page, "m_dgvOutputPins");
            Assert.Equal(camera.OutputPin.Count, outputs.Rows.Count);
            Action<int, string> choose = (column, text) =>
            {
                // Edits a combo box cell of output row 0 as a user would: select the cell, open
                // the editor, pick the item and commit.
                outputs.CurrentCell = outputs.Rows[0].Cells[column];
                outputs.BeginEdit(false);
                ((ComboBox)outputs.EditingControl).SelectedItem = text;
                outputs.EndEdit();
            };
            choose(1, "UserOutput");
            Assert.Equal(enOutputMode.UserOutput, camera.OutputPin[0].OutputMode);
            Assert.Equal("Inactive", outputs.Rows[0].Cells[3].Value);
            // A click on column 4 of a UserOutput row switches the pin on, and column 3 then shows
            // Active.
            Raise(outputs, "OnCellClick", new DataGridViewCellEventArgs(4, 0));
            Assert.True(camera.OutputPin[0].State);
            Assert.Equal("Active", outputs.Rows[0].Cells[3].Value);
            choose(2, "Yes");
            Assert.True(camera.OutputPin[0].Polarity);
        });
    }

    [Fact]
    public void Transport_SpeedBuffersBusLoadAndPacketSize()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Item(settings, "m_btnImage").PerformClick();
            Form page = Page(settings, "Image Transport");
            ListBox speed = Get<ListBox>(page, "m_lbBusSpeed");
            Assert.Equal(new[] { "S100", "S200", "S400", "S800" }, speed.Items.Cast<string>());
            // Index 1 selects S200, which the image window's status bar must show as well.
            speed.SelectedIndex = 1;
            Assert.Equal((enUniDataBitRate)1, camera.DataBitRate);
            Assert.Equal("S200", Item(ImageForm(), "m_speedGradeToolStripStatusValue").Text);

            Get<UdcTrbControl>(page, "m_udcTrbFrameBufferCount").Value = 7;
            Get<UdcTrbControl>(page, "m_udcTrbBusLoad").Value = 500;
            Assert.Equal(new[] { "65.54", "8.19", "1024" },   // 2048 B * 8 kHz * 8 bit * 0.5
                new[] { "m_lblCurrentSpeedBit", "m_lblCurrentSpeedByte", "m_lbl1394PacketSizeValue" }.Select(n => Get<Label>(page, n).Text));
            selviNexler.StartContinuousGrabbing();
            // During grabbing the camera's bus load reaches the set value 500.
            Pump(() => camera.CurrentBusLoad == 500);
        });
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Item(settings, "m_btnImage").PerformClick();
            Slider(Get<Control>(Page(settings, "Image Transport"), "m_ctrlNetworkPacketSize")).Value = 9000;
            Assert.Equal(9000u, camera.GetFeatureValue(enUniFeature.GevSCPSPacketSize));
            // Finds the host adapter whose MAC, written with colons, equals the camera's
            // HostMACAddress. The warning must show exactly when that adapter's IPv4 MTU is below
            // the 9000-byte packet.
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(a => camera.HostMACAddress == BitConverter.ToString(a.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':'));
            Assert.Equal(adapter != null && adapter.GetIPProperties().GetIPv4Properties().Mtu < 9000, Item(ImageForm(), "m_warningsToolStripStatusLabel").Visible);
        });
    }

    [Fact]
    public void Profiles_SaveLoadAndDefaultReturnAtOnce()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "User profiles");
            ComboBox channel = Get<ComboBox>(page, "m_cboChannelNumber");
            Assert.Equal(new[] { "Factory", "1", "2", "3" }, channel.Items.Cast<string>());
            // Save starts disabled on the Factory entry; it must be enabled for channel 2, or the
            // gain below would not come back as 7.
            Assert.False(Get<Button>(page, "m_btnSave").Enabled);
            channel.SelectedIndex = 2;
            camera.SetFeatureValue(enUniFeature.tiGain, 7);
            Stopwatch watch = Stopwatch.StartNew();
            Get<Button>(page, "m_btnSave").PerformClick();
            camera.SetFeatureValue(enUniFeature.tiGain, 3);
            Get<Button>(page, "m_btnLoad").PerformClick();
            Get<Button>(page, "m_btnDefault").PerformClick();
            Assert.True(watch.ElapsedMilliseconds < 3000, "A profile operation waited for the time-out.");
            // After Load the gain is 7 again, and channel 2 is the camera's current profile.
            Assert.Equal(7u, camera.GetFeatureValue(enUniFeature.tiGain));
            Assert.Equal(2u, camera.UserProfile_Current);
            channel.SelectedIndex = 0;   // power-up default: factory, as found
            Get<Button>(page, "m_btnDefault").PerformClick();
            // The Exposure page must show the loaded gain 7 rather than an earlier value.
            Assert.Equal(7, Slider(Get<Control>(Page(settings, "Exposure"), "m_ctrlGain")).Value);
        });
    }

    [Fact]
    public void Profiles_LoadShowsTheLoadedTrigger()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Item(settings, "m_btnImage").PerformClick();
            ComboBox mode = Get<ComboBox>(Page(settings, "Trigger"), "m_cboTriggerMode");
            Form page = Page(settings, "User profiles");
            // Edge mode is saved to profile 1 and the mode is then set back to Internal; loading
            // the profile must update both the mode box and the image window's trigger warning.
            mode.SelectedIndex = 1;   // Edge mode
            Get<ComboBox>(page, "m_cboChannelNumber").SelectedIndex = 1;
            Get<Button>(page, "m_btnSave").PerformClick();
            mode.SelectedIndex = 0;   // Internal
            Get<Button>(page, "m_btnLoad").PerformClick();
            Assert.Equal(1, mode.SelectedIndex);
            Assert.True(Item(ImageForm(), "m_warningsToolStripStatusLabel").Visible);   // "External trigger enabled."
        });
    }

    [Fact]
    public void Register_PickEditReadWriteAndReuse()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Register");
            ComboBox name = Get<ComboBox>(page, "m_cboName");
            NumericUpDown address = Get<NumericUpDown>(page, "m_udcAddress"), dec = Get<NumericUpDown>(page, "m_udcDecimalValue"), hex = Get<NumericUpDown>(page, "m_udcHexValue");
            BinaryTextBox binary = Get<BinaryTextBox>(page, "m_udcBinaryValue");
            // Picking a name fills in the address, and entering an address selects the matching
            // name or none.
            name.SelectedItem = "TRIGGER";
            Assert.Equal((decimal)0xF0F00830u, address.Value);
            address.Value = 0;
            Assert.Equal(-1, name.SelectedIndex);
            address.Value = 0xF0F00830;
            Assert.Equal("TRIGGER", name.Text);

            // The three value boxes stay in step: hex 1F is 31, binary 101 is 00000005, and
            // decimal 2181038080 is 0x82000000.
            hex.Text = "1F";
            Assert.Equal(31m, dec.Value);
            Assert.Equal(31u, binary.Value);
            binary.Text = "101";
            Assert.Equal("00000005", hex.Text);
            dec.Text = "2181038080";
            Assert.Equal(0x82000000u, binary.Value);

            Get<Button>(page, "m_btnWrite").PerformClick();
            Assert.Equal(0x82000000u, camera.GetRegister(0xF0F00830));
            address.Value = 0;
            // History is listed newest first, so after the write and the read, row 1 is the write;
            // double-clicking it restores its name and value.
            Get<Button>(page, "m_btnRead").PerformClick();
            DataGridView history = Get<DataGridView>(page, "m_dgvHistory");
            Assert.Equal(new[] { "r", "w" }, history.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));
            Raise(history, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 1));
            Assert.Equal("TRIGGER", name.Text);
            Assert.Equal((decimal)0x82000000u, dec.Value);
        });
    }

    #endregion

    #region Rules

    [Fact]
    public void Format_AoiSnapsToIncrementsStaysInsideAndOnlyShrinksWhileGrabbing()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Format/Size");
            NumericUpDown x = Get<NumericUpDown>(page, "m_udcXPos"), width = Get<NumericUpDown>(page, "m_udcWidth");
            width.Value = 643;
            x.Value = 33;
            Assert.Equal(new Rectangle(32, 0, 640, 960), Aoi(camera));   // units of 4
            x.Value = 700;   // would leave the sensor
            // The refused X is not clamped: the box goes back to 32 and the camera's AOI stays the
            // same.
            Assert.Equal(32m, x.Value);
            Assert.Equal(new Rectangle(32, 0, 640, 960), Aoi(camera));

            selviNexler.StartContinuousGrabbing();
            Pump(() => !Get<ComboBox>(page, "m_cboColors").Enabled);
            Assert.Equal(640m, width.Maximum);   // GigE may only shrink while grabbing
            // Shrinking is still allowed while grabbing and reaches the camera.
            width.Value = 320;
            Assert.Equal(320, Aoi(camera).Width);
        });
    }

    [Fact]
    public void Format_ColorListShowsEachEntryInFull()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            ComboBox colors = Get<ComboBox>(Page(settings, "Format/Size"), "m_cboColors");
            int longest = colors.Items.Cast<string>().Max(item => TextRenderer.MeasureText(item, colors.Font).Width);
            // The combo's width less a scroll bar's width must hold the longest entry as measured
            // in the combo's font, and the open list must be at least that wide.
            Assert.True(colors.Width - SystemInformation.VerticalScrollBarWidth >= longest, colors.Width + " < " + longest);
            Assert.True(colors.DropDownWidth >= longest, colors.DropDownWidth + " < " + longest);
        });
    }

    [Fact]
    public void Color_HueSaturationLeavesTheMatrixUncovered()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Color");
            Control hueSaturation = Get<UniApiHSControl>(page, "m_hueSaturationControl"), matrix = Get<UniApiCCMControl>(page, "m_ccmControl");
            Assert.True(hueSaturation.Bottom <= matrix.Top, hueSaturation.Bounds + " covers " + matrix.Bounds);
        });
    }

    [Fact]
    public void Trigger_OnlyOneInputStaysATriggerInput()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            // prepare below sets every input to trigger with inverted polarity before the window
            // opens; the window must leave only input 0 as a trigger, with its polarity false.
            Assert.Equal(new[] { enInputMode.Trigger, enInputMode.Off }, new[] { camera.InputPin[0].InputMode, camera.InputPin[1].InputMode });
            Assert.False(camera.InputPin[0].Polarity);
        }, camera =>
        {
            for (int i = 0; i < camera.InputPin.Count; i++)
            {
                InputCtrlInfo input = camera.InputPin[i];
                input.InputMode = enInputMode.Trigger;
                input.Polarity = true;
                camera.InputPin[i] = input;
            }
        });
    }

    [Fact]
    public void Trigger_OutputModeTheCameraRefusesIsReverted()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            DataGridView outputs = Get<DataGridView>(Page(settings, "Trigger"), "m_dgvOutputPins");
            outputs.CurrentCell = outputs.Rows[1].Cells[1];
            outputs.BeginEdit(false);
            ComboBox mode = (ComboBox)outputs.EditingControl;
            // Selecting the item commits it, while Answering closes the message box that the
            // refusal opens.
            List<string> boxes = Answering(() => mode.SelectedItem = "TriggerReady");   // 1394 pins have no TriggerReady
            outputs.EndEdit();
            Assert.Equal(new[] { "The selected mode is not supported by this camera!" }, boxes);
            Assert.Equal(enOutputMode.Off, camera.OutputPin[1].OutputMode);
            // The camera keeps Off, and the cell shows Off again.
            Assert.Equal("Off", outputs.Rows[1].Cells[1].Value);
        });
    }

    [Fact]
    public void Lut_CsvWithBadContentIsRefused()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Gamma / LUT");
            Get<RadioButton>(page, "m_rdbLut").PerformClick();
            // Every level is 0 except the last, 5000, which exceeds the 12-bit maximum of 4095.
            string bad = Csv("too-high.csv", i => i < 4095 ? 0 : 5000);
            List<string> boxes = Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(),
                ChooseLutFile(bad, (column, warning) => Assert.Contains("maximum value 5000", warning.Visible ? warning.Text : "")));
            Assert.Equal(new[] { "Unable to load LUT file from '" + bad + "'.\nReason: File contains invalid value(s)" }, boxes);
            Assert.Contains(GrabOne(selviNexler, settings), b => b != 0);   // the LUT is unchanged
        });
    }

    [Fact]
    public void Lut_NumberBoxHasAUsableSize()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Gamma / LUT");
            Get<RadioButton>(page, "m_rdbLut").PerformClick();
            NumericUpDown number = Get<NumericUpDown>(page, "m_udcLutNumber");
            Assert.True(number.Width >= 40 && number.Height >= number.PreferredHeight, number.Size.ToString());
            // The spin buttons leave the number in view.
            Control text = number.Controls.OfType<TextBox>().Single();
            // The inner TextBox must end before the spin buttons, the only other child, begin.
            Assert.True(text.Right <= number.Controls.Cast<Control>().Single(c => c != text).Left);
        });
    }

    [Fact]
    public void Profiles_ErrorCodeOfTheCameraIsShown()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "User profiles");
            Get<ComboBox>(page, "m_cboChannelNumber").SelectedIndex = 3;   // holds no profile
            List<string> boxes = Answering(() => Get<Button>(page, "m_btnDefault").PerformClick());
            // The message must carry the camera's error code.
            Assert.Equal(new[] { "Error setting default user profile: error=2" }, boxes);
        });
    }

    #endregion
}
