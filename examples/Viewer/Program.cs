using System;
using System.Globalization;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using SelviNex;

namespace Viewer
{
    /// <summary>
    /// Shows the image window of one camera, with the settings window linked to it, and ends when
    /// the windows close. Usage: Viewer.exe [serial], decimal or 0x-hex; default is the first
    /// camera the SDK lists.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            uint serial;
            if (args.Length > 0)
            {
                string text = args[0];
                bool hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
                serial = uint.Parse(hex ? text.Substring(2) : text, hex ? NumberStyles.HexNumber : NumberStyles.Integer);
            }
            else
            {
                UniCamera[] cameras = UniControl.GetCameras();
                if (cameras.Length == 0)
                {
                    Console.Error.WriteLine("No camera found.");
                    return 1;
                }
                serial = cameras[0].SerialNumber;
            }

            SelviNexler.LogMessageEvent += delegate(DateTime time, string message)
            {
                Console.WriteLine(time.ToString("T") + " " + message);
            };
            using (SelviNexler selviNexler = new SelviNexler(serial))
            {
                selviNexler.PrimaryFormType = FormType.ImageForm;
                selviNexler.EnabledFormTypes = FormType.ImageForm | FormType.SettingsForm;
                selviNexler.AutoShow = true;
                selviNexler.PrimaryFormClosed += delegate(uint cameraId) { Application.ExitThread(); };
                try
                {
                    selviNexler.Show();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message + " " + selviNexler.ErrorMessage);
                    return 1;
                }
                Application.Run();
            }
            return 0;
        }
    }
}
