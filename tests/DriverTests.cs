/*
 * Tests the GARVIDEX camera driver the way its host drives it, against the cameras listed for the
 * camera SDK. The driver is loaded once by reflection, and one shared Listener is attached as both
 * log and PnP listener. Each test then works through the INcDeviceDriver calls: small helpers wrap
 * ControlDevice, grab synchronous or asynchronous frames and close the driver's modal forms from a
 * second thread. The class constructor resets every camera before each test. Tests open a camera,
 * usually close it in a finally block, and restore any settings they change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using LanteRa.BaseTypes.DeviceDriver;
using Xunit;
using C = LanteRa.BaseTypes.DeviceDriver.NcDeviceControlSelectionCodeInfo;
using D = LanteRa.BaseTypes.DeviceDriver.NcDeviceDriverControlSelectionCodeInfo;
using S = LanteRa.BaseTypes.DeviceDriver.NcCameraDeviceDigitizeAsynchronousStateInfo;

/// <summary>
/// The GARVIDEX driver as its host uses it: loaded from GARVIDEXNcUni.NET.dll by the factory
/// attribute, with the simulated cameras of the SDK stand-in.
/// </summary>
[Collection("Simulated cameras")]
public class DriverTests
{
    /// <summary>Records what the driver sends to the host's log and PnP listeners.</summary>
    private class Listener : INcDeviceEventLogAccess, INcDevicePnPNotifications
    {
        /// <summary>
        /// Each entry is the message text only, so tests can check what was logged and in which
        /// order, but not at which level.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public readonly List<string> PnP = new List<string>();

        /// <summary>
        /// The driver may call these from its own threads while a test reads the lists, so every
        /// add and every read locks the list.
        /// </summary>
        public void AddAuditTrail(INcDeviceDriver sender, string message) { lock (Log) Log.Add(message); }
        public void AddDebugMessage(INcDeviceDriver sender, string message) { lock (Log) Log.Add(message); }
        public void AddError(INcDeviceDriver sender, string message) { lock (Log) Log.Add(message); }
        public void AddInformation(INcDeviceDriver sender, string message) { lock (Log) Log.Add(message); }
        public void AddWarning(INcDeviceDriver sender, string message) { lock (Log) Log.Add(message); }
        public void PnPEventInProgress(INcDeviceDriver sender, string eventName, string[] opened) { lock (PnP) PnP.Add(eventName); }
        /// <summary>
        /// The entry is the event id and the alias joined by one space, for example "TerminateEvent
        /// " followed by the alias, which is the form the PnP test searches for.
        /// </summary>
        public void PnPEventProcessed(INcDeviceDriver sender, NcDeviceDriverPnPEventIdentifier eventId, string alias) { lock (PnP) PnP.Add(eventId + " " + alias); }
    }

    /// <summary>
    /// Static initializers run in textual order, so Drv must be loaded before Alias uses it for
    /// Mono and Color.
    /// </summary>
    private static readonly INcDeviceDriver Drv = Load();
    private static readonly Listener Host = new Listener();
    /// <summary>
    /// The serial is compared with the decimal instance ids the driver reports, so 0x01002A31 is
    /// looked up as "16788017".
    /// </summary>
    private static readonly string Mono = Alias(0x01002A31);
    private static readonly string Color = Alias(0x0200C4F7);

    /// <summary>
    /// Loading from the test's base directory expects the driver DLL to be copied next to the
    /// tests.
    /// </summary>
    private static INcDeviceDriver Load()
    {
        Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GARVIDEXNcUni.NET.dll"));
        // Single throws unless exactly one type carries the factory attribute, so a missing or
        // duplicated factory fails every test at type load.
        Type factory = assembly.GetTypes().Single(t => t.IsDefined(typeof(NcDeviceDriverFactoryAttribute), false));
        // CreateInstance is called without arguments on a new factory object, as the host does.
        return (INcDeviceDriver)factory.GetMethod("CreateInstance").Invoke(Activator.CreateInstance(factory), null);
    }

    /// <summary>
    /// Walks the driver's device list and returns the alias whose instance id is the serial, or
    /// null if no listed camera has it.
    /// </summary>
    private static string Alias(int serial)
    {
        int count;
        Drv.GetDeviceCount(out count);
        string alias, name, instance;
        for (int i = 0; i < count; i++)
            if (Drv.GetDeviceInfo(i, out alias, out name, out instance) && instance == serial.ToString())
                return alias;
        return null;
    }

    /// <summary>
    /// Runs after the field initializers, so the driver and Host already exist; log and PnP
    /// listeners are both Host unless a test swaps them.
    /// </summary>
    static DriverTests()
    {
        Attach(D.AssignNcLogListener, Host);
        Attach(D.AssignNcPnPEventListener, Host);
    }

    /// <summary>Other tests leave the simulated cameras in other formats: each test starts from factory state.</summary>
    public DriverTests()
    {
        // Resetting runs before every test because tests change formats, gain and settings; each
        // camera is opened only for the reset command.
        foreach (UniCamera camera in UniControl.GetCameras())
        {
            camera.Open();
            camera.SetFeatureStatus(enUniFeature.eFEATURE_RESET, enUniFeatureState.eEXECUTE);
            camera.Close();
        }
    }

    private static bool Attach(D code, object data)
    {
        return Drv.ControlDriver(code, ref data);
    }

    /// <summary>
    /// The call's result is ignored and the possibly changed data object is returned, so this
    /// helper suits read codes whose answer comes back in data.
    /// </summary>
    private static object Dev(int id, C code, object data = null)
    {
        object dataEx = null;
        Drv.ControlDevice(id, code, ref data, ref dataEx);
        return data;
    }

    /// <summary>
    /// Same call as Dev, but the driver's success flag is returned and the answer in data is
    /// dropped.
    /// </summary>
    private static bool Ok(int id, C code, object data = null)
    {
        object dataEx = null;
        return Drv.ControlDevice(id, code, ref data, ref dataEx);
    }

    private static NcDeviceDriverError LastError()
    {
        NcDeviceDriverError err;
        string message;
        Drv.GetLastError(out err, out message);
        return err;
    }

    private static int Open(string alias)
    {
        int id;
        NcDeviceDriverError err;
        string message = alias;
        // Passes when the open succeeds, or when it fails with no error recorded; otherwise the
        // driver's error message becomes the assertion text.
        Assert.True(Drv.OpenDevice(alias, out id) || !Drv.GetLastError(out err, out message), message);
        return id;
    }

    private static byte[] Frame(int id)
    {
        // The buffer size is width × height × bytes per sample × planes; for example a 4 × 2 RGB
        // UInt16 frame needs 4 × 2 × 2 × 3 = 48 bytes.
        int planes = (NcCameraDeviceColorTypeInfo)Dev(id, C.CameraColorType) == NcCameraDeviceColorTypeInfo.RGB ? 3 : 1;
        int sample = (NcCameraDevicePixelDataTypeInfo)Dev(id, C.CameraPixelDataType) == NcCameraDevicePixelDataTypeInfo.UInt16 ? 2 : 1;
        object frame = new byte[(int)Dev(id, C.CameraFrameSizeX) * (int)Dev(id, C.CameraFrameSizeY) * sample * planes];
        Assert.True(Ok(id, C.CameraGetImageFrame, frame));
        return (byte[])frame;
    }

    private static byte[] Sync(int id)
    {
        Assert.True(Ok(id, C.CameraDigitizeSynchronous));
        return Frame(id);
    }

    private static byte[] Async(int id)
    {
        Assert.True(Ok(id, C.CameraBeginDigitizeAsynchronous));
        // Polls every 10 ms for at most 200 rounds, about 2 s, then completes the grab whatever
        // the state.
        for (int i = 0; i < 200 && (S)Dev(id, C.CameraAsynchronousState) == S.Active; i++)
            Thread.Sleep(10);
        Assert.True(Ok(id, C.CameraCompleteDigitizeAsynchronous));
        return Frame(id);
    }

    /// <summary>Runs action while a thread waits for the modal form it opens and ends it with result.</summary>
    private static void WithModal(Action action, DialogResult result, Action<Form> change = null)
    {
        // Forms open before the action are excluded, so only the dialog the action opens is
        // closed.
        List<Form> before = OpenForms();
        ManualResetEvent finished = new ManualResetEvent(false);
        Thread closer = new Thread(delegate ()
        {
            while (!finished.WaitOne(50))
            {
                // OpenForms is called from the closer thread, and may return an empty list when
                // the collection changes mid-read.
                Form form = OpenForms().FirstOrDefault(f => f.Modal && f.Visible && !before.Contains(f));
                if (form != null)
                {
                    if (change != null)
                        change(form);
                    // The form belongs to the thread running the action, so DialogResult is set
                    // through Invoke; setting it ends the form's modal loop and ShowDialog returns
                    // that result.
                    form.Invoke((Action)delegate { form.DialogResult = result; });
                    return;
                }
            }
        });
        closer.Start();
        try
        {
            action();
        }
        finally
        {
            // Set stops the polling even when the action opened no form; Join keeps the closer
            // thread from outliving the call.
            finished.Set();
            closer.Join();
        }
    }

    private static List<Form> OpenForms()
    {
        try
        {
            // Enumerating Application.OpenForms throws InvalidOperationException if a form opens
            // or closes meanwhile.
            return Application.OpenForms.Cast<Form>().ToList();
        }
        catch (InvalidOperationException)
        {
            return new List<Form>();    // the list changed meanwhile
        }
    }

    [Fact]
    public void ControlDriver_GivesVersionBillboardStatusAndRefusesUnknownCodes()
    {
        object data = null;
        Assert.True(Drv.ControlDriver(D.DriverVersion, ref data));
        Assert.Equal(new Version(1, 0, 0, 0), data);
        Assert.True(Drv.ControlDriver(D.Billboard, ref data) && data != null);
        Assert.True(Drv.ControlDriver(D.DeviceDriverStatus, ref data) && data != null);
        Assert.True(Drv.ControlDriver(D.SupportNcPnpEvents, ref data) && (int)data == 1);

        Assert.False(Attach((D)99, null));
        NcDeviceDriverError err;
        string message;
        // Reading the error returns true once and then false, so each failure can be read only
        // once.
        Assert.True(Drv.GetLastError(out err, out message));
        Assert.Equal(NcDeviceDriverError.CommandNotSupported, err);
        Assert.False(Drv.GetLastError(out err, out message));
        int id = Open(Mono);
        // Both an unknown device code and CameraUserCommand1 are refused.
        Assert.False(Ok(id, (C)99) || Ok(id, C.CameraUserCommand1));
        Drv.CloseDevice(id);
    }

    [Fact]
    public void LogMessagesWithoutListenerAreDeliveredInOrderWhenThePnPListenerIsAssigned()
    {
        Listener late = new Listener();
        // With no log listener, the driver keeps messages: a negative device index and an unknown
        // driver code each add one.
        Attach(D.AssignNcLogListener, null);
        string alias, name, instance;
        Drv.GetDeviceInfo(-1, out alias, out name, out instance);
        Attach((D)99, null);
        Attach(D.AssignNcLogListener, late);
        // Assigning a log listener alone does not hand over the kept messages.
        Assert.Empty(late.Log);
        Attach(D.AssignNcPnPEventListener, Host);
        // Assigning the PnP listener delivers both kept messages, in the order they arose.
        Assert.Equal(2, late.Log.Count);
        Assert.Contains("device index", late.Log[0]);
        Assert.Contains("doesn't support", late.Log[1]);
        // Restores Host as the log listener for the other tests.
        Attach(D.AssignNcLogListener, Host);
    }

    [Fact]
    public void DevicesAreCountedAndDescribed()
    {
        int count;
        Assert.True(Drv.GetDeviceCount(out count));
        List<string> aliases = new List<string>();
        string alias, name, instance;
        for (int i = 0; i < count; i++)
        {
            Assert.True(Drv.GetDeviceInfo(i, out alias, out name, out instance));
            // An alias is the device name with spaces turned to underscores, then an underscore
            // and the instance id; "Cam X" with id 42 gives "Cam_X_42".
            Assert.Equal(name.Replace(' ', '_') + "_" + instance, alias);
            aliases.Add(alias);
        }
        Assert.Contains(Mono, aliases);
        Assert.Contains(Color, aliases);
        // The first index past the end fails with NoMoreNcDevices.
        Assert.False(Drv.GetDeviceInfo(count, out alias, out name, out instance));
        Assert.Equal(NcDeviceDriverError.NoMoreNcDevices, LastError());
    }

    [Fact]
    public void OpenDevice_TakesTheSerialAfterTheLastUnderscore()
    {
        int id = Open(Mono);
        // The temporary device id is the camera's serial.
        Assert.Equal(0x01002A31, id);
        int again;
        // Only the text after the last underscore counts, so another name with the same serial
        // opens the same device; the call returns true yet records CommandFailed.
        Assert.True(Drv.OpenDevice("Other_Name_16788017", out again));
        Assert.Equal(id, again);
        Assert.Equal(NcDeviceDriverError.CommandFailed, LastError());
        Assert.True(Drv.CloseDevice(id));
        // Closing twice fails, and control codes on a closed id report DeviceNotOpen.
        Assert.False(Drv.CloseDevice(id));
        Assert.False(Ok(id, C.CameraFrameSizeX));
        Assert.Equal(NcDeviceDriverError.DeviceNotOpen, LastError());

        // An unknown serial, a name with no number and a negative number are all refused with
        // CommandFailed.
        foreach (string unknown in new[] { "SIM_12345", "NoSerial", "SIM_-1" })
        {
            Assert.False(Drv.OpenDevice(unknown, out id), unknown);
            Assert.Equal(NcDeviceDriverError.CommandFailed, LastError());
        }
        // A bare serial with no name and no underscore opens too.
        Assert.Equal(0x01002A31, id = Open("16788017"));
        Drv.CloseDevice(id);
    }

    [Fact]
    public void Digitizing_GivesANewFrameEachTime()
    {
        int id = Open(Mono);
        try
        {
            Assert.Equal(NcCameraDeviceBusTypeInfo.IEEE1394, Dev(id, C.CameraBusType));
            Assert.Equal(true, Dev(id, C.CameraSupportsAsynchronousDigitizing));
            // Synchronous and asynchronous grabs alternate so that every kind of neighbouring pair
            // is compared for a repeated frame.
            List<byte[]> frames = new List<byte[]> { Sync(id), Async(id), Async(id), Sync(id), Sync(id), Async(id) };
            for (int i = 1; i < frames.Count; i++)
                Assert.False(frames[i].SequenceEqual(frames[i - 1]), "frame " + i + " repeats the one before");
        }
        finally
        {
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void AsynchronousDigitizing_MovesThroughItsStates()
    {
        int id = Open(Color);
        try
        {
            Assert.Equal(S.Invalid, Dev(id, C.CameraAsynchronousState));
            // Completing a grab that was never begun throws out of ControlDevice rather than
            // returning false.
            Assert.ThrowsAny<Exception>(() => Ok(id, C.CameraCompleteDigitizeAsynchronous));
            Assert.True(Ok(id, C.CameraBeginDigitizeAsynchronous));
            Assert.Equal(S.Active, Dev(id, C.CameraAsynchronousState));
            // A second begin while one grab is active fails with CommandFailed.
            Assert.False(Ok(id, C.CameraBeginDigitizeAsynchronous));
            Assert.Equal(NcDeviceDriverError.CommandFailed, LastError());
            Assert.True(Ok(id, C.CameraAbortDigitizeAsynchronous));
            Assert.Equal(S.Invalid, Dev(id, C.CameraAsynchronousState));
            Async(id);
            Assert.Equal(S.Invalid, Dev(id, C.CameraAsynchronousState));

            // A completed grab stays Completed when the caller looks after the timeout.
            object name = "Timeout", value = 300;
            Assert.True(Drv.ControlDevice(id, C.SetDeviceProperyValue, ref name, ref value));
            Assert.True(Ok(id, C.CameraBeginDigitizeAsynchronous));
            for (int i = 0; i < 200 && (S)Dev(id, C.CameraAsynchronousState) == S.Active; i++)
                Thread.Sleep(10);
            // 600 ms is twice the 300 ms timeout, so the grab's result must outlive the timeout
            // once it has finished.
            Thread.Sleep(600);
            Assert.Equal(S.Completed, Dev(id, C.CameraAsynchronousState));
            Assert.True(Ok(id, C.CameraCompleteDigitizeAsynchronous));
        }
        finally
        {
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void Settings_AreExportedImportedAndInitialized()
    {
        int id = Open(Mono);
        string file = Path.GetTempFileName();
        try
        {
            string settings = (string)Dev(id, C.DeviceSettingsString);
            // Keeps the text up to the tiGain Value attribute and replaces its digits with 9;
            // Value="3" becomes Value="9".
            string gain9 = Regex.Replace(settings, "(\"tiGain\"[^>]*Value=\")\\d+", "${1}9");
            Assert.NotEqual(settings, gain9);
            Assert.True(Ok(id, C.CameraExportSettings, file));
            // The exported file holds exactly the settings string.
            Assert.Equal(settings, File.ReadAllText(file));
            double plain = Sync(id).Average(b => b);

            File.WriteAllText(file, gain9);
            Assert.True(Ok(id, C.CameraImportSettings, file));
            // A gain of 9 must raise the mean pixel value by more than 50 over the frame taken at
            // reset gain.
            Assert.True(Async(id).Average(b => b) > plain + 50);
            Assert.True(Ok(id, C.DeviceInit, ""));      // the camera's own reset
            Assert.Equal(settings, Dev(id, C.DeviceSettingsString));
            // After reset the brightness must come back to within 5 of the first frame.
            Assert.InRange(Sync(id).Average(b => b), plain - 5, plain + 5);
            // A non-empty string in DeviceInit is applied as the settings, and reading them back
            // gives that string exactly.
            Assert.True(Ok(id, C.DeviceInit, gain9));
            Assert.Equal(gain9, Dev(id, C.DeviceSettingsString));

            // A well-formed but empty configuration is refused, and the following grab must still
            // work.
            File.WriteAllText(file, "<IIDCConfig />");
            Assert.False(Ok(id, C.CameraImportSettings, file));
            Assert.Equal(NcDeviceDriverError.CommandFailed, LastError());
            Sync(id);
        }
        finally
        {
            File.Delete(file);
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void Settings_ThatFailToLoadLeaveTheNextReadWorking()
    {
        int id = Open(Mono);
        try
        {
            Assert.False(Ok(id, C.DeviceInit, "<IIDCConfig><broken"));
            Assert.Equal(NcDeviceDriverError.CommandFailed, LastError());
            // A failed load must not leave the camera unable to report its settings.
            Assert.True(Ok(id, C.DeviceSettingsString));
        }
        finally
        {
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void Timeout_IsReadAndSetThroughTheParameterCodes()
    {
        int id = Open(Mono);
        try
        {
            // Timeout is the only device parameter; it is a Range whose maximum is int.MaxValue.
            Assert.Equal(new[] { "Timeout" }, Dev(id, C.GetDeviceParameterList));
            object name = "Timeout", value = null;
            Assert.True(Drv.ControlDevice(id, C.GetDeviceProperyType, ref name, ref value));
            Assert.Equal(NcDevicePropertyTypeInfo.Range, value);
            Assert.True(Drv.ControlDevice(id, C.GetDeviceProperyValueMax, ref name, ref value));
            Assert.Equal(int.MaxValue, value);
            value = 500;
            Assert.True(Drv.ControlDevice(id, C.SetDeviceProperyValue, ref name, ref value));
            Assert.True(Drv.ControlDevice(id, C.GetDeviceProperyValueMin, ref name, ref value));
            Assert.Equal(500, value);
            Sync(id);
            name = "Gain";
            // A name that is not a device parameter fails with UnknownDeviceProperty.
            Assert.False(Drv.ControlDevice(id, C.SetDeviceProperyValue, ref name, ref value));
            Assert.Equal(NcDeviceDriverError.UnknownDeviceProperty, LastError());
        }
        finally
        {
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void PropertyDialog_IsModalAndOkKeepsWhileCancelRestores()
    {
        int id = Open(Mono);
        try
        {
            string before = (string)Dev(id, C.DeviceSettingsString);
            bool cancelled = false;
            Action<Form> gain = delegate (Form form)
            {
                // Sets gain 7 on the camera directly while the dialog is open, from the closer
                // thread, standing for a user's change in the dialog.
                UniControl.GetCameras().Single(c => c.SerialNumber == (uint)id).SetFeatureValue(enUniFeature.tiGain, 7);
            };
            // With Cancel the driver reports cancelled and puts back the settings from before the
            // dialog.
            WithModal(() => Assert.True(Drv.ShowDevicePropertyDialog(id, 0, out cancelled)), DialogResult.Cancel, gain);
            Assert.True(cancelled);
            Assert.Equal(before, Dev(id, C.DeviceSettingsString));
            Sync(id);

            // With OK the gain of 7 stays in the settings; they are then reset to the earlier
            // state.
            WithModal(() => Assert.True(Drv.ShowDevicePropertyDialog(id, 0, out cancelled)), DialogResult.OK, gain);
            Assert.False(cancelled);
            Assert.Matches("\"tiGain\"[^>]*Value=\"7\"", (string)Dev(id, C.DeviceSettingsString));
            Async(id);
            Assert.True(Ok(id, C.DeviceInit, before));
        }
        finally
        {
            Drv.CloseDevice(id);
        }
    }

    [Fact]
    public void PnP_ReportsARemovedCameraAndItsReturn()
    {
        // The camera list file comes from UNIAPI_CAMERAS, or else sits next to the SDK assembly;
        // rewriting it adds or removes cameras.
        string list = Environment.GetEnvironmentVariable("UNIAPI_CAMERAS")
            ?? Path.Combine(Path.GetDirectoryName(typeof(UniControl).Assembly.Location), "UniApiCameras.xml");
        string original = File.ReadAllText(list);
        int id = Open(Color);
        // Cleared so that the first entry checked later is the first event caused by this test.
        lock (Host.PnP) Host.PnP.Clear();
        try
        {
            // Removed while its property dialog is open: the dialog closes and reports the failure.
            Thread unplug = new Thread(delegate ()
            {
                // Waits up to 5 s for the property dialog, then removes every line naming the
                // colour camera's serial.
                SpinWait.SpinUntil(() => OpenForms().Any(f => f.Modal && f.Visible), 5000);
                File.WriteAllText(list, string.Join("\n", original.Split('\n').Where(l => !l.Contains("0x0200C4F7"))));
            });
            unplug.Start();
            bool cancelled;
            // The dialog closes on removal and the call returns false.
            Assert.False(Drv.ShowDevicePropertyDialog(id, 0, out cancelled));
            unplug.Join();
            Assert.True(SpinWait.SpinUntil(() => { lock (Host.PnP) return Host.PnP.Contains("TerminateEvent " + Color); }, 5000));
            // Once removed, the device is no longer open, so closing it fails.
            Assert.False(Drv.CloseDevice(id));
        }
        finally
        {
            // Writing the original list back makes the camera appear again, which the driver
            // reports as AddDevice.
            File.WriteAllText(list, original);
        }
        Assert.True(SpinWait.SpinUntil(() => { lock (Host.PnP) return Host.PnP.Contains("AddDevice " + Color); }, 5000));
        // The first event reported is the NodeListChange in-progress notice, before the removal's
        // TerminateEvent.
        Assert.Equal("NodeListChange", Host.PnP[0]);
        Sync(Open(Color));
        // Ids are serials, so the reopened camera has the same id and this closes it.
        Drv.CloseDevice(id);
    }

    [Fact]
    public void AboutBox_IsShownAndClosed()
    {
        string text = null;
        // The caption is read before the form is closed, while it is still open.
        WithModal(Drv.ShowDriverAboutDialog, DialogResult.OK, f => text = f.Text);
        Assert.Equal("About GARVIDEXNcUni.NET", text);
    }

    [Fact]
    public void Planes_FollowTheColourCode()
    {
        int id = Open(Color);
        string settings = (string)Dev(id, C.DeviceSettingsString);
        // Splitting on quotes puts each attribute value right after the piece ending in its name;
        // from ColorCode="ColorCode_RAW8" this takes ColorCode_RAW8.
        string code = settings.Split('"').SkipWhile(s => !s.EndsWith("ColorCode=")).ElementAt(1);
        try
        {
            foreach (string rgb in new[] { "ColorCode_BGR8", "ColorCode_RGBA32", "ColorCode_MONO8" })
            {
                // The whole settings string is reused with only the colour code swapped, then
                // applied with DeviceInit.
                Assert.True(Ok(id, C.DeviceInit, settings.Replace(code, rgb)), rgb);
                byte[] frame = Sync(id);
                int plane = (int)Dev(id, C.CameraFrameSizeX) * (int)Dev(id, C.CameraFrameSizeY);
                // Cuts the frame into width × height chunks and averages each; a 4 × 2 frame of 24
                // bytes gives three means.
                double[] means = Enumerable.Range(0, frame.Length / plane).Select(p => frame.Skip(p * plane).Take(plane).Average(b => (double)b)).ToArray();
                if (rgb == "ColorCode_MONO8")
                    Assert.Single(means);
                else    // the simulated scene is green, then red, then blue
                    Assert.True(means.Length == 3 && means[1] > means[0] && means[0] > means[2], rgb + ": " + string.Join(" ", means));
            }
        }
        finally
        {
            // Puts back the colour code read at the start, even when an assertion failed.
            Ok(id, C.DeviceInit, settings);
            Drv.CloseDevice(id);
        }
    }
}
