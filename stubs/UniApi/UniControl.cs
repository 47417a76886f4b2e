// Stand-in for the camera SDK: camera discovery from a camera list file, and the SDK's exception.
// The list file is named by the environment variable UNIAPI_CAMERAS, else UniApiCameras.xml beside
// this assembly. Editing the file while a program runs plugs or unplugs cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace AlliedVisionTech.UniControlNet
{
    /// <summary>Raised where a device or the SDK refuses a request.</summary>
    public class UniControlException : Exception
    {
        private readonly uint m_returnCode;

        public UniControlException()
            : this(0, 0x88000000u)
        {
        }

        public UniControlException(uint cameraId, uint returnCode)
            : this(cameraId, returnCode, null)
        {
        }

        internal UniControlException(uint cameraId, uint returnCode, string message)
            : base(string.Format("Camera {0}: {1} (0x{2:X8})", cameraId, message ?? "request refused", returnCode))
        {
            m_returnCode = returnCode;
        }

        public uint ReturnCode { get { return m_returnCode; } }
    }

    /// <summary>Return codes of the simulated cameras.</summary>
    internal static class UniReturnCode
    {
        public const uint NotAvailable = 0x88000001u;
        public const uint OutOfRange = 0x88000002u;
        public const uint NotOpen = 0x88000003u;
        public const uint ReadOnly = 0x88000004u;
        public const uint NotReachable = 0x88000005u;
        public const uint Busy = 0x88000006u;
        public const uint BadData = 0x88000007u;
        public const uint Timeout = 0x88000008u;
        public const uint UnknownCamera = 0x88000010u;
    }

    /// <summary>Lists the simulated cameras and reports when the list changes.</summary>
    public static class UniControl
    {
        /// <summary>Environment variable naming the camera list file.</summary>
        internal const string CameraListVariable = "UNIAPI_CAMERAS";

        private static readonly object s_lock = new object();
        private static readonly Dictionary<uint, UniCamera> s_known = new Dictionary<uint, UniCamera>();
        private static List<UniCamera> s_present = null;
        private static FileSystemWatcher s_watcher;
        private static Timer s_reloadTimer;

        /// <summary>Raised after a camera was plugged or unplugged.</summary>
        public static event Action OnNodeListChanged;

        public static void Init()
        {
            lock (s_lock)
            {
                EnsureLoaded();
            }
        }

        public static void Release()
        {
            lock (s_lock)
            {
                if (s_watcher != null)
                {
                    s_watcher.Dispose();
                    s_watcher = null;
                }
                if (s_reloadTimer != null)
                {
                    // Called from a finalizer at exit, Mono can no longer start the timers' thread.
                    if (!Environment.HasShutdownStarted)
                        s_reloadTimer.Dispose();
                    s_reloadTimer = null;
                }
                foreach (UniCamera camera in s_known.Values)
                    camera.Close();
                s_present = null;
            }
        }

        public static UniCamera[] GetCameras()
        {
            lock (s_lock)
            {
                EnsureLoaded();
                return s_present.ToArray();
            }
        }

        internal static string CameraListPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(CameraListVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetDirectoryName(typeof(UniControl).Assembly.Location), "UniApiCameras.xml");
                return Path.GetFullPath(path);
            }
        }

        private static void EnsureLoaded()
        {
            if (s_present != null)
                return;
            string path = CameraListPath;
            s_present = new List<UniCamera>();
            Reload(path);
            try
            {
                s_reloadTimer = new Timer(delegate { OnListFileChanged(path); });
                s_watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
                FileSystemEventHandler changed = delegate { s_reloadTimer.Change(200, Timeout.Infinite); };
                s_watcher.Changed += changed;
                s_watcher.Created += changed;
                s_watcher.Deleted += changed;
                s_watcher.Renamed += delegate { s_reloadTimer.Change(200, Timeout.Infinite); };
                s_watcher.EnableRaisingEvents = true;
            }
            catch (Exception)
            {
                // Without a watchable folder the list stays as read.
            }
        }

        private static void OnListFileChanged(string path)
        {
            bool changed;
            lock (s_lock)
            {
                if (s_present == null)
                    return;
                changed = Reload(path);
            }
            Action handler = OnNodeListChanged;
            if (changed && handler != null)
                handler();
        }

        /// <summary>Reads the list file; returns whether cameras came or went.</summary>
        private static bool Reload(string path)
        {
            List<SimCameraConfig> configs;
            try
            {
                configs = SimCameraConfig.ReadList(path);
            }
            catch (IOException)
            {
                return false;   // being written; the watcher fires again
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (XmlException)
            {
                return false;   // half written; keep the old list
            }

            List<UniCamera> present = new List<UniCamera>();
            foreach (SimCameraConfig config in configs)
            {
                UniCamera camera;
                if (!s_known.TryGetValue(config.Serial, out camera))
                {
                    camera = new UniCamera(config);
                    s_known[config.Serial] = camera;
                }
                else
                {
                    camera.Replug(config);
                }
                present.Add(camera);
            }

            bool changed = present.Count != s_present.Count;
            foreach (UniCamera camera in s_present)
            {
                if (!present.Contains(camera))
                {
                    camera.Unplug();
                    changed = true;
                }
            }
            s_present = present;
            return changed;
        }
    }

    /// <summary>One camera entry of the camera list file.</summary>
    internal class SimCameraConfig
    {
        public uint Serial;
        public string Model;
        public bool GigE;
        public uint Width;
        public uint Height;
        public uint Depth;
        /// <summary>-1 for a monochrome sensor, else the enUniBayerPattern value.</summary>
        public int Pattern;
        public double FrameRate;
        public bool Reachable;
        public bool ControlledExternally;
        public string HostMac;
        public bool VirtualModes;

        private static readonly string[] s_patternNames = { "RGGB", "GBRG", "GRBG", "BGGR", "CYGM", "GMCY", "CYMG", "MGCY" };

        public bool IsColor { get { return Pattern >= 0; } }
        public bool IsCyMg { get { return Pattern >= 4; } }

        public static List<SimCameraConfig> ReadList(string path)
        {
            List<SimCameraConfig> list = new List<SimCameraConfig>();
            if (!File.Exists(path))
                return list;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                doc.Load(stream);
            foreach (XmlElement el in doc.DocumentElement.SelectNodes("Camera"))
            {
                SimCameraConfig config = new SimCameraConfig();
                config.Serial = ParseUInt(el.GetAttribute("Serial"));
                config.Model = el.GetAttribute("Model");
                config.GigE = string.Equals(el.GetAttribute("Interface"), "GigE", StringComparison.OrdinalIgnoreCase);
                config.Width = ParseUInt(Attr(el, "Width", "640")) & ~3u;
                config.Height = ParseUInt(Attr(el, "Height", "480")) & ~1u;
                config.Depth = Math.Max(8, Math.Min(16, ParseUInt(Attr(el, "Depth", "8"))));
                config.Pattern = Array.IndexOf(s_patternNames, Attr(el, "Color", "Mono").ToUpperInvariant());
                config.FrameRate = double.Parse(Attr(el, "FrameRate", "15"), System.Globalization.CultureInfo.InvariantCulture);
                config.Reachable = Attr(el, "Reachable", "true") != "false";
                config.ControlledExternally = Attr(el, "ControlledExternally", "false") == "true";
                config.HostMac = el.GetAttribute("HostMac");
                config.VirtualModes = Attr(el, "VirtualModes", "false") == "true";
                list.Add(config);
            }
            return list;
        }

        private static string Attr(XmlElement el, string name, string fallback)
        {
            return el.HasAttribute(name) ? el.GetAttribute(name) : fallback;
        }

        private static uint ParseUInt(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return Convert.ToUInt32(text.Substring(2), 16);
            return uint.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
