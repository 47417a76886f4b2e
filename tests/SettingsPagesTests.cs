using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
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
        while (true)
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { }   // changed while copied
        }
    }

    private static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 10000, "Timed out.");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    private static IEnumerable<Control> All(Control parent)
    {
        foreach (Control c in parent.Controls)
        {
            yield return c;
            foreach (Control inner in All(c))
                yield return inner;
        }
    }

    private static T Get<T>(Control parent, string name) where T : Control
    {
        return All(parent).OfType<T>().First(c => c.Name == name);
    }

    private static RadioButton[] Selectors(Form settings)
    {
        return Get<FlowLayoutPanel>(settings, "m_selectorPanel").Controls.OfType<RadioButton>().ToArray();
    }

    /// <summary>Shows a page with its selector button and returns it.</summary>
    private static Form Page(Form settings, string text)
    {
        Selectors(settings).Single(r => r.Text == text).Checked = true;
        return All(settings).OfType<Form>().Single(p => p.Visible);
    }

    private static ToolStripItem Item(Form form, string name)
    {
        Func<ToolStripItemCollection, IEnumerable<ToolStripItem>> flat = null;
        flat = items => items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem ? flat(((ToolStripDropDownItem)i).DropDownItems) : new ToolStripItem[0]));
        return All(form).OfType<ToolStrip>().SelectMany(s => flat(s.Items)).First(i => i.Name == name);
    }

    /// <summary>Raises a protected event method (OnClick, OnMouseWheel, ...) as the user's input does.</summary>
    private static void Raise(Control control, string method, EventArgs e)
    {
        control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    private static void Click(Control control)
    {
        Raise(control, "OnClick", EventArgs.Empty);
    }

    private static Form ImageForm()
    {
        return Forms().FirstOrDefault(f => f.GetType().Name == "CameraImageForm" && f.Visible);
    }

    private static Rectangle Aoi(UniCamera camera)
    {
        AOI aoi = camera.Aoi;
        return new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height);
    }

    /// <summary>Opens the settings window of a camera, with the image window enabled, and runs the job.</summary>
    private static void WithSettings(uint serial, Action<SelviNexler, Form, UniCamera> job, Action<UniCamera> prepare = null)
    {
        // The camera starts from its factory state, as after the image window's Reset.
        UniCamera camera = UniControl.GetCameras().First(c => c.SerialNumber == serial);
        camera.Open();
        camera.SetFeatureStatus(enUniFeature.eFEATURE_RESET, enUniFeatureState.eEXECUTE);
        if (prepare != null)
            prepare(camera);
        camera.Close();
        using (SelviNexler selviNexler = new SelviNexler(serial))
        {
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            selviNexler.EnabledFormTypes = FormType.SettingsForm | FormType.ImageForm;
            selviNexler.Show();
            try
            {
                job(selviNexler, Forms().Single(f => f.GetType().Name == "CameraSettingsForm"), camera);
            }
            finally
            {
                selviNexler.StopGrabbing();
                selviNexler.Close();
                Pump(() => !Forms().Any(f => f.GetType().Name.StartsWith("Camera")));
            }
        }
    }

    /// <summary>Runs the job with the stand-in listing only the given cameras.</summary>
    private static void WithCameras(string cameras, Action job)
    {
        string path = Path.Combine(Path.GetTempPath(), "SettingsPagesTests.xml");
        File.WriteAllText(path, "<UniApiCameras>" + cameras + "</UniApiCameras>");
        UniControl.Release();
        Environment.SetEnvironmentVariable("UNIAPI_CAMERAS", path);
        try
        {
            job();
        }
        finally
        {
            UniControl.Release();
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
            timer.Tick += delegate
            {
                foreach (Form form in Forms().Where(f => f.Modal && f.Visible && seen.Add(f)))
                {
                    try
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            boxes.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                            form.Close();
                        }
                        else
                            answers[next++](form);
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        form.Close();
                    }
                }
            };
            timer.Start();
            act();
        }
        if (error != null)
            throw new Exception("Answering failed.", error);
        return boxes;
    }

    /// <summary>Answers the framework's file dialog and then the panel of the LUT file dialog.</summary>
    private static Action<Form>[] ChooseLutFile(string path, Action<ComboBox, Label> panel)
    {
        return new Action<Form>[]
        {
            dialog =>
            {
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

    private static string Csv(string name, Func<int, int> value)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        File.WriteAllLines(path, new[] { "Index;Level" }.Concat(Enumerable.Range(0, 4096).Select(i => i + ";" + value(i))));
        return path;
    }

    /// <summary>Takes one image and waits until the camera is idle again.</summary>
    private static byte[] GrabOne(SelviNexler selviNexler, Form settings)
    {
        selviNexler.GrabSingleImage();
        UniTransportFormatInfo info; Size size; byte[] data = null;
        uint good = 0, dropped;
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
            Assert.Equal("Format/Size", All(settings).OfType<Form>().Single(p => p.Visible).Text);
            Assert.Equal("Trigger", Page(settings, "Trigger").Text);

            Control selectors = Get<FlowLayoutPanel>(settings, "m_selectorPanel");
            Raise(selectors, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal("Image Transport", All(settings).OfType<Form>().Single(p => p.Visible).Text);
            Raise(selectors, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 240));
            Assert.Equal("Image Processing", All(settings).OfType<Form>().Single(p => p.Visible).Text);

            Assert.False(Get<Button>(settings, "m_btnOk").Visible);
            Assert.Null(ImageForm());
            Item(settings, "m_btnImage").PerformClick();
            Assert.NotNull(ImageForm());
        });
    }

    [Fact]
    public void Window_InDialogModeOkKeepsAndCancelDropsTheChanges()
    {
        using (SelviNexler selviNexler = new SelviNexler(Mono))
        {
            selviNexler.PrimaryFormType = FormType.SettingsForm;
            selviNexler.EnabledFormTypes = FormType.SettingsForm;
            Func<string, bool> setGainAndAnswer = button =>
            {
                Exception error = null;
                Thread answer = new Thread(() =>
                {
                    try
                    {
                        Form settings = null;
                        Stopwatch watch = Stopwatch.StartNew();
                        while ((settings = Forms().FirstOrDefault(f => f.GetType().Name == "CameraSettingsForm" && f.Visible && f.IsHandleCreated)) == null)
                        {
                            Assert.True(watch.ElapsedMilliseconds < 10000, "No settings window.");
                            Thread.Sleep(50);
                        }
                        settings.Invoke(new MethodInvoker(() =>
                        {
                            Assert.True(Get<Button>(settings, "m_btnOk").Visible && Get<Button>(settings, "m_btnCancel").Visible);
                            Control gain = All(Page(settings, "Exposure")).First(c => c.Name == "m_ctrlGain");
                            Get<UdcTrbControl>(gain, "m_udcTrbControl").Value = 17;
                            Get<Button>(settings, button).PerformClick();
                        }));
                    }
                    catch (Exception ex) { error = ex; }
                });
                answer.Start();
                bool result = selviNexler.ShowDialog();
                answer.Join();
                Assert.Null(error);
                return result;
            };

            UniCamera camera = UniControl.GetCameras().First(c => c.SerialNumber == Mono);
            Func<uint> gainNow = () => { camera.Open(); try { return camera.GetFeatureValue(enUniFeature.tiGain); } finally { camera.Close(); } };
            uint before = gainNow();
            Assert.False(setGainAndAnswer("m_btnCancel"));
            Assert.Equal(before, gainNow());
            Assert.True(setGainAndAnswer("m_btnOk"));
            Assert.Equal(17u, gainNow());
        }
    }

    [Fact]
    public void Format_ColorCodeModeAndAoiReachTheCamera()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Format/Size");
            ComboBox colors = Get<ComboBox>(page, "m_cboColors"), modes = Get<ComboBox>(page, "m_cboModes");
            Assert.Equal(new[] { "ColorCode_MONO8", "ColorCode_MONO16", "ColorCode_MONO12_PACKED" }, colors.Items.Cast<string>());
            colors.SelectedIndex = 1;
            Assert.Equal(enUniColorCode.ColorCode_MONO16, camera.CurColorCodeEn);
            modes.SelectedIndex = 1;
            Assert.Equal(1u, (uint)camera.CurDcamMode);
            Assert.Equal("512x384", Get<Label>(page, "m_lblResolution").Text);

            Get<NumericUpDown>(page, "m_udcWidth").Value = 200;
            Get<NumericUpDown>(page, "m_udcXPos").Value = 100;
            Assert.Equal(new Rectangle(100, 0, 200, 384), Aoi(camera));
            Raise(Get<AOIControl>(page, "m_aoiControl"), "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0));
            Assert.Equal(new Rectangle(0, 0, 512, 384), Aoi(camera));

            Get<NumericUpDown>(page, "m_udcWidth").Value = 256;
            Get<NumericUpDown>(page, "m_udcXPos").Value = 0;
            selviNexler.StartContinuousGrabbing();
            Pump(() => !colors.Enabled);
            Assert.False(modes.Enabled || Get<NumericUpDown>(page, "m_udcWidth").Enabled);   // 1394: no sizing while grabbing
            Get<NumericUpDown>(page, "m_udcXPos").Value = 100;
            Assert.Equal(new Rectangle(100, 0, 256, 384), Aoi(camera));
        });
    }

    [Fact]
    public void Exposure_ValuesAutoOnePushAndOnOffReachTheCamera()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Exposure");
            UniApiFeatureControl gain = Get<UniApiFeatureControl>(page, "m_ctrlGain");
            Get<UdcTrbControl>(gain, "m_udcTrbControl").Value = 12;
            Assert.Equal(12u, camera.GetFeatureValue(enUniFeature.tiGain));
            Click(Get<CheckBox>(gain, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.tiGain));
            Click(Get<CheckBox>(gain, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.tiGain));
            UniApiFeatureControl grey = Get<UniApiFeatureControl>(page, "m_ctrlTargetGreyLevel");
            Assert.False(Get<CheckBox>(grey, "m_chkAuto").Enabled || Get<CheckBox>(grey, "m_chkOnce").Enabled);   // offered: value only
            Get<UdcTrbControl>(Get<UniApiFeatureControl>(page, "m_ctrlBrightness"), "m_udcTrbControl").Value = 100;
            Assert.Equal(100u, camera.GetFeatureValue(enUniFeature.tiBrightness));

            // One-push runs in the camera and ends in manual mode, which the control then shows.
            Control shutter = Get<Control>(page, "m_ctrlShutter");
            Get<UdcTrbControl>(shutter, "m_udcTrbControl").Value = 80000;
            Assert.Equal(80000u, camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER));
            Click(Get<CheckBox>(shutter, "m_chkOnce"));
            Pump(() => Get<UdcTrbControl>(shutter, "m_udcTrbControl").Enabled);
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE));
            Assert.NotEqual(80000u, camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER));

            // While grabbing in auto mode the shown value follows the camera.
            Get<UdcTrbControl>(shutter, "m_udcTrbControl").Value = 80000;
            Click(Get<CheckBox>(shutter, "m_chkAuto"));
            selviNexler.StartContinuousGrabbing();
            Pump(() => Get<UdcTrbControl>(shutter, "m_udcTrbControl").Value < 40000);
        });
    }

    [Fact]
    public void Color_WhiteBalanceHueSaturationMatrixAndDebayer()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Color");
            Control balance = Get<UniApiWhiteBalanceControl>(page, "control");
            Get<UdcTrbControl>(balance, "m_udcTrbUbValue").Value = 300;
            Get<UdcTrbControl>(balance, "m_udcTrbVrValue").Value = 400;
            Assert.Equal(new[] { 300u, 400u }, new[] { camera.GetFeatureValue(enUniFeature.WhiteBalanceUB), camera.GetFeatureValue(enUniFeature.WhiteBalanceVR) });
            Click(Get<CheckBox>(balance, "m_chkAuto"));
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB));

            PictureBox before = Get<PictureBox>(page, "m_pbOriginalImage"), after = Get<PictureBox>(page, "m_pbTransformedImage");
            Image greyed = before.Image;
            UniApiHSControl hueSaturation = Get<UniApiHSControl>(page, "m_hueSaturationControl");
            Click(Get<CheckBox>(hueSaturation, "m_chkOnOff"));
            Get<NumericUpDown>(hueSaturation, "m_nudHueValue").Value = 20;
            Get<NumericUpDown>(hueSaturation, "m_nudSaturationValue").Value = 150;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_SATURATION));
            Assert.Equal(20f, camera.HueValue);
            Assert.Equal(150u, camera.GetFeatureValue(enUniFeature.UF_FEATURE_COLOR_SATURATION));
            Assert.NotSame(greyed, before.Image);
            Assert.NotSame(before.Image, after.Image);

            UniApiCCMControl matrix = Get<UniApiCCMControl>(page, "m_ccmControl");
            Click(Get<CheckBox>(matrix, "m_chkOnOff"));
            Get<NumericUpDown>(matrix, "m_nudRG").Value = 200;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_CORRECTION));
            Assert.Equal(200, camera.ColorCorrectionMatrix.GetCoefficient(0, 1));

            // RAW8: the image window shows the raw image, or colour with a debayer method, from the next grab.
            Item(settings, "m_btnImage").PerformClick();
            PictureBox picture = Get<PictureBox>(ImageForm(), "m_pbCameraImage");
            ComboBox method = Get<ComboBox>(page, "m_cboDebayerMethod"), pattern = Get<ComboBox>(page, "m_cboDebayerPattern");
            method.SelectedIndex = 0;
            Assert.False(pattern.Enabled);
            GrabOne(selviNexler, settings);
            Assert.Equal(PixelFormat.Format8bppIndexed, picture.Image.PixelFormat);
            method.SelectedIndex = 3;
            pattern.SelectedIndex = 2;
            Assert.Equal(PixelFormat.Format8bppIndexed, picture.Image.PixelFormat);   // not before the next grab
            GrabOne(selviNexler, settings);
            Assert.Equal(PixelFormat.Format24bppRgb, picture.Image.PixelFormat);
        });
    }

    [Fact]
    public void AutoFunction_AoiDisplayAndShutterRangeReachTheCamera()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Auto Function");
            CheckBox on = Get<CheckBox>(page, "m_chkOnOff"), show = Get<CheckBox>(page, "m_chkShowImage");
            Click(on);
            Assert.Equal(enUniFeatureState.FST_Activate, camera.GetFeatureStatus(enUniFeature.FID_AutoFunctionAOIWidth));
            Click(show);
            Assert.Equal(enUniFeatureState.FST_DisplayInImg, camera.GetFeatureStatus(enUniFeature.FID_AutoFunctionAOIWidth));

            Get<NumericUpDown>(page, "m_udcWidth").Value = 401;
            Get<NumericUpDown>(page, "m_udcXPos").Value = 33;
            Assert.Equal(new[] { 32u, 400u }, new[] { camera.GetFeatureValue(enUniFeature.FID_AutoFunctionAOIOffsetX), camera.GetFeatureValue(enUniFeature.FID_AutoFunctionAOIWidth) });

            NumericUpDown low = Get<NumericUpDown>(page, "m_nudAutoShutterLow"), high = Get<NumericUpDown>(page, "m_nudAutoShutterHigh");
            high.Value = 20000;
            low.Value = 30000;   // kept below the upper limit
            Assert.Equal(new[] { 20000u, 20000u }, new[] { camera.GetFeatureValue(enUniFeature.FID_AutoFunctionShutterLowerLimit), camera.GetFeatureValue(enUniFeature.FID_AutoFunctionShutterUpperLimit) });
            camera.SetFeatureValue(enUniFeature.eUNI_ID_SHUTTER, 15000);
            Get<Button>(page, "m_btnAutoShutterMinFromShutter").PerformClick();
            Assert.Equal(15000u, camera.GetFeatureValue(enUniFeature.FID_AutoFunctionShutterLowerLimit));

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
            Get<RadioButton>(page, "m_rdbGamma").PerformClick();
            Get<UdcTrbControl>(page, "m_udcTrbGamma").Value = 180;
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.GAMMA));
            Assert.Equal(180u, camera.GetFeatureValue(enUniFeature.GAMMA));

            Get<RadioButton>(page, "m_rdbLut").PerformClick();
            Assert.True(camera.LutActivated);
            Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.GAMMA));
            Get<NumericUpDown>(page, "m_udcLutNumber").Value = 1;
            Assert.Equal(1u, camera.LutCurPos);

            // A LUT that maps every level to 0 gives a black image.
            List<string> boxes = Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(),
                ChooseLutFile(Csv("black.csv", i => 0), (column, warning) =>
                {
                    Assert.Equal(new[] { "Index", "Level" }, column.Items.Cast<string>());
                    Assert.Equal(1, column.SelectedIndex);
                    Assert.False(warning.Visible);
                }));
            Assert.Empty(boxes);
            Assert.All(GrabOne(selviNexler, settings), b => Assert.Equal(0, b));

            // Saved to flash, overwritten by an identity LUT, and loaded back.
            Get<Button>(page, "m_btnLutSave").PerformClick();
            Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(),
                ChooseLutFile(Csv("identity.csv", i => i), (column, warning) => { }));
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
            UniApiFeatureControl sharpness = Get<UniApiFeatureControl>(Page(settings, "Image Processing"), "m_ctrlSharpness");
            Assert.False(Get<UdcTrbControl>(sharpness, "m_udcTrbControl").Enabled);   // off
            Click(Get<CheckBox>(sharpness, "m_chkOnOff"));
            if (camera.GetFeatureStatus(enUniFeature.eUF_SHARPNESS) != enUniFeatureState.UF_FTR_STATE_ON)
                Click(Get<CheckBox>(sharpness, "m_chkOnOff"));
            Get<UdcTrbControl>(sharpness, "m_udcTrbControl").Value = 3;
            Assert.Equal(3u, camera.GetFeatureValue(enUniFeature.eUF_SHARPNESS));
        });
    }

    [Fact]
    public void Trigger_ModePolarityPinMultiShotAndOutputs()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Item(settings, "m_btnImage").PerformClick();
            Form page = Page(settings, "Trigger");
            ComboBox mode = Get<ComboBox>(page, "m_cboTriggerMode"), polarity = Get<ComboBox>(page, "m_cboTriggerPolarity"), pin = Get<ComboBox>(page, "m_cboTriggerPin");
            ToolStripItem warning = Item(ImageForm(), "m_warningsToolStripStatusLabel");
            Assert.False(warning.Visible);
            mode.SelectedIndex = 2;
            Assert.True(camera.Trigger.Active);
            Assert.Equal(1u, camera.Trigger.Mode);
            Assert.Equal(new[] { "Low active", "High active" }, polarity.Items.Cast<string>());
            Assert.True(warning.Visible);   // "External trigger enabled."
            polarity.SelectedIndex = 1;
            Assert.True(camera.Trigger.Invert);
            pin.SelectedIndex = 1;
            Assert.Equal(new[] { enInputMode.Off, enInputMode.Trigger }, new[] { camera.InputPin[0].InputMode, camera.InputPin[1].InputMode });
            mode.SelectedIndex = 0;
            Assert.False(camera.Trigger.Active || warning.Visible);

            Get<NumericUpDown>(page, "m_nudMultishotCounter").Value = 4;
            Item(ImageForm(), "m_multiShotToolStripMenuItem").PerformClick();
            uint good = 0, dropped;
            Pump(() => { selviNexler.GetReceivedImagesCount(out good, out dropped); return mode.Enabled; });
            Assert.Equal(4u, good);

            DataGridView outputs = Get<DataGridView>(page, "m_dgvOutputPins");
            Assert.Equal(camera.OutputPin.Count, outputs.Rows.Count);
            Action<int, int, string> choose = (row, column, text) =>
            {
                outputs.CurrentCell = outputs.Rows[row].Cells[column];
                outputs.BeginEdit(false);
                ((ComboBox)outputs.EditingControl).SelectedItem = text;
                outputs.EndEdit();
            };
            choose(0, 1, "UserOutput");
            Assert.Equal(enOutputMode.UserOutput, camera.OutputPin[0].OutputMode);
            Assert.Equal("Inactive", outputs.Rows[0].Cells[3].Value);
            Raise(outputs, "OnCellClick", new DataGridViewCellEventArgs(4, 0));
            Assert.True(camera.OutputPin[0].State);
            Assert.Equal("Active", outputs.Rows[0].Cells[3].Value);
            choose(0, 2, "Yes");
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
            speed.SelectedIndex = 1;
            Assert.Equal((enUniDataBitRate)1, camera.DataBitRate);
            Assert.Equal("S200", Item(ImageForm(), "m_speedGradeToolStripStatusValue").Text);

            Get<UdcTrbControl>(page, "m_udcTrbFrameBufferCount").Value = 7;
            Get<UdcTrbControl>(page, "m_udcTrbBusLoad").Value = 500;
            Assert.Equal("65.54", Get<Label>(page, "m_lblCurrentSpeedBit").Text);    // 2048 B * 8 kHz * 8 bit * 0.5
            Assert.Equal("8.19", Get<Label>(page, "m_lblCurrentSpeedByte").Text);
            Assert.Equal("1024", Get<Label>(page, "m_lbl1394PacketSizeValue").Text);
            selviNexler.StartContinuousGrabbing();
            Pump(() => camera.CurrentBusLoad == 500);
        });
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Item(settings, "m_btnImage").PerformClick();
            UniApiFeatureControl packetSize = Get<UniApiFeatureControl>(Page(settings, "Image Transport"), "m_ctrlNetworkPacketSize");
            Get<UdcTrbControl>(packetSize, "m_udcTrbControl").Value = 9000;
            Assert.Equal(9000u, camera.GetFeatureValue(enUniFeature.GevSCPSPacketSize));
            Assert.Contains("exceeds MTU size", Item(ImageForm(), "m_warningsToolStripStatusLabel").ToolTipText);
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
            Assert.False(Get<Button>(page, "m_btnSave").Enabled);
            channel.SelectedIndex = 2;
            camera.SetFeatureValue(enUniFeature.tiGain, 7);
            Stopwatch watch = Stopwatch.StartNew();
            Get<Button>(page, "m_btnSave").PerformClick();
            camera.SetFeatureValue(enUniFeature.tiGain, 3);
            Get<Button>(page, "m_btnLoad").PerformClick();
            Get<Button>(page, "m_btnDefault").PerformClick();
            Assert.True(watch.ElapsedMilliseconds < 3000, "A profile operation waited for the time-out.");
            Assert.Equal(7u, camera.GetFeatureValue(enUniFeature.tiGain));
            Assert.Equal(7, Get<UdcTrbControl>(Get<UniApiFeatureControl>(Page(settings, "Exposure"), "m_ctrlGain"), "m_udcTrbControl").Value);
            Assert.Equal(2u, camera.UserProfile_Current);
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
            name.SelectedItem = "TRIGGER";
            Assert.Equal((decimal)0xF0F00830u, address.Value);
            address.Value = 0;
            Assert.Equal(-1, name.SelectedIndex);
            address.Value = 0xF0F00830;
            Assert.Equal("TRIGGER", name.Text);

            hex.Text = "1F";
            Assert.Equal(31m, dec.Value);
            Assert.Equal(31u, binary.Value);
            binary.Text = "101";
            Assert.Equal("00000005", hex.Text);
            dec.Text = "2181038080";   // 0x82000000
            Assert.Equal(0x82000000u, binary.Value);

            Get<Button>(page, "m_btnWrite").PerformClick();
            Assert.Equal(0x82000000u, camera.GetRegister(0xF0F00830));
            address.Value = 0;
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
            Assert.Equal(32m, x.Value);
            Assert.Equal(new Rectangle(32, 0, 640, 960), Aoi(camera));

            selviNexler.StartContinuousGrabbing();
            Pump(() => !Get<ComboBox>(page, "m_cboColors").Enabled);
            Assert.Equal(640m, width.Maximum);   // GigE may only shrink while grabbing
            width.Value = 320;
            Assert.Equal(320, Aoi(camera).Width);
        });
    }

    [Fact]
    public void Trigger_OnlyOneInputStaysATriggerInput()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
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
            List<string> boxes = Answering(() => mode.SelectedItem = "TriggerReady");   // 1394 pins have no TriggerReady
            outputs.EndEdit();
            Assert.Equal(new[] { "The selected mode is not supported by this camera!" }, boxes);
            Assert.Equal(enOutputMode.Off, camera.OutputPin[1].OutputMode);
            Assert.Equal("Off", outputs.Rows[1].Cells[1].Value);
        });
    }

    [Fact]
    public void Lut_CsvWithBadContentIsRefused()
    {
        WithSettings(Color, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "Gamma / LUT");
            Get<RadioButton>(page, "m_rdbLut").PerformClick();
            string tooHigh = Csv("too-high.csv", i => 2 * i);
            List<string> boxes = Answering(() => Get<Button>(page, "m_btnLutLoadFromCsv").PerformClick(),
                ChooseLutFile(tooHigh, (column, warning) =>
                {
                    Assert.True(warning.Visible);
                    Assert.Contains("8190", warning.Text);
                }));
            Assert.Equal(new[] { "Unable to load LUT file from '" + tooHigh + "'.\nReason: File contains invalid value(s)" }, boxes);
            Assert.DoesNotContain(tooHigh, selviNexler.CameraSettings);   // not remembered
        });
    }

    [Fact]
    public void Profiles_ErrorCodeOfTheCameraIsShown()
    {
        WithSettings(Mono, (selviNexler, settings, camera) =>
        {
            Form page = Page(settings, "User profiles");
            Get<ComboBox>(page, "m_cboChannelNumber").SelectedIndex = 1;
            List<string> boxes = Answering(() => Get<Button>(page, "m_btnSave").PerformClick());
            Assert.Equal(new[] { "Error saving user profile: error=1" }, boxes);
        });
    }

    #endregion
}
