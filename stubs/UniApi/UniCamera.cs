// Stand-in for the camera SDK: one simulated FireWire or GigE camera, as listed in the camera list
// file (see UniControl). Frames are computed by a worker thread; features, registers, settings and
// profiles live in memory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using System.Threading;
using AlliedVisionTech.UniDataNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

namespace AlliedVisionTech.UniControlNet
{
    /// <summary>Input pins of a camera: reads and writes go to the camera.</summary>
    public class InputPinCollection
    {
        private readonly UniCamera m_camera;
        internal readonly List<InputCtrlInfo> Pins = new List<InputCtrlInfo>();

        internal InputPinCollection(UniCamera camera, int count)
        {
            m_camera = camera;
            for (int i = 0; i < count; i++)
                Pins.Add(new InputCtrlInfo());
        }

        public int Count { get { return Pins.Count; } }

        public InputCtrlInfo this[int index]
        {
            get { lock (m_camera.Lock) { m_camera.CheckOpen(false); return Pins[m_camera.CheckIndex(index, Count)].Clone(); } }
            set { lock (m_camera.Lock) { m_camera.CheckOpen(true); Pins[m_camera.CheckIndex(index, Count)] = value.Clone(); } }
        }
    }

    /// <summary>Output pins of a camera: reads and writes go to the camera.</summary>
    public class OutputPinCollection
    {
        private readonly UniCamera m_camera;
        private readonly enOutputMode[] m_modes;
        internal readonly List<OutputCtrlInfo> Pins = new List<OutputCtrlInfo>();

        internal OutputPinCollection(UniCamera camera, int count, params enOutputMode[] modes)
        {
            m_camera = camera;
            m_modes = modes;
            for (int i = 0; i < count; i++)
                Pins.Add(new OutputCtrlInfo { OutputMode = enOutputMode.Off });
        }

        public int Count { get { return Pins.Count; } }

        public OutputCtrlInfo this[int index]
        {
            get { lock (m_camera.Lock) { m_camera.CheckOpen(false); return Pins[m_camera.CheckIndex(index, Count)].Clone(); } }
            set
            {
                lock (m_camera.Lock)
                {
                    m_camera.CheckOpen(true);
                    int i = m_camera.CheckIndex(index, Count);
                    if (Array.IndexOf(m_modes, value.OutputMode) < 0)
                        throw m_camera.Refuse(UniReturnCode.NotAvailable, "output mode " + value.OutputMode + " not supported");
                    Pins[i] = value.Clone();
                }
            }
        }
    }

    public partial class UniCamera
    {
        #region Fields

        private static readonly uint[] s_packetSizes = { 1024, 2048, 4096, 8192 };
        private const uint UserProfileCount = 3;
        private const uint LutTables = 2;

        internal readonly object Lock = new object();
        private SimCameraConfig m_config;
        private bool m_plugged = true;
        private bool m_open;
        private bool m_readOnly;

        // format
        private uint m_format = 7;
        private uint m_mode;
        private enUniColorCode m_colorCode;
        private AOI m_aoi;
        private uint m_bufferCount = 3;
        private uint m_busLoad = 1000;
        private int m_dataBitRate = 2;
        private double m_fixedRate;

        // registers, trigger, pins, colour, LUT, profiles
        private readonly Dictionary<uint, uint> m_registers = new Dictionary<uint, uint>();
        private TriggerCtrlInfo m_trigger = new TriggerCtrlInfo();
        private InputPinCollection m_inputPins;
        private OutputPinCollection m_outputPins;
        private ColorCorrectionMatrix m_colorMatrix = new ColorCorrectionMatrix();
        private float m_hue;
        private ushort[][] m_luts;
        private ushort[][] m_lutFlash;
        private uint m_lutPos;
        private bool m_lutActivated;
        private readonly string[] m_profiles = new string[UserProfileCount + 1];
        private uint m_profileCurrent;
        private uint m_profileDefault;
        private uint m_profileError;
        private Timer m_profileTimer;
        private Timer m_onceTimer;

        // acquisition
        private Thread m_worker;
        private bool m_grabbing;
        private bool m_stopRequested;
        private uint m_shotsLeft;       // 0 = continuous
        private int m_softTriggers;
        private uint m_frameNumber;
        private byte[] m_frame;
        private FrameLayout m_frameLayout;
        private int m_unfetched;

        #endregion

        internal UniCamera(SimCameraConfig config)
        {
            m_config = config;
            m_luts = new ushort[LutTables][];
            m_lutFlash = new ushort[LutTables][];
            for (int i = 0; i < LutTables; i++)
                m_luts[i] = m_lutFlash[i] = IdentityLut();
            m_inputPins = new InputPinCollection(this, 2);
            m_outputPins = config.GigE
                ? new OutputPinCollection(this, 2, enOutputMode.Off, enOutputMode.UserOutput, enOutputMode.Exposing, enOutputMode.TriggerReady)
                : new OutputPinCollection(this, 3, enOutputMode.Off, enOutputMode.UserOutput, enOutputMode.Exposing, enOutputMode.Strobe);
            CreateFeatures();
            ResetCamera();
        }

        #region Events

        public event Action OnFrameReady;
        public event Action OnFrameDropped;
        public event Action OnFrameError;

        #endregion

        #region Plugging, opening, identity

        internal void Replug(SimCameraConfig config)
        {
            lock (Lock)
            {
                bool sensorChanged = config.Width != m_config.Width || config.Height != m_config.Height ||
                    config.Depth != m_config.Depth || config.Pattern != m_config.Pattern || config.GigE != m_config.GigE || config.VirtualModes != m_config.VirtualModes;
                m_config = config;
                m_plugged = true;
                if (sensorChanged)
                {
                    StopWorker();
                    CreateFeatures();
                    ResetCamera();
                }
            }
        }

        internal void Unplug()
        {
            bool wasGrabbing;
            lock (Lock)
            {
                wasGrabbing = m_grabbing;
                m_plugged = false;
                StopWorker();
            }
            if (wasGrabbing)
                Raise(OnFrameError);
        }

        public void Open()
        {
            lock (Lock)
            {
                CheckReachable();
                if (m_config.ControlledExternally)
                    throw Refuse(UniReturnCode.ReadOnly, "camera is controlled by another application");
                m_open = true;
                m_readOnly = false;
            }
        }

        public void OpenReadOnly()
        {
            lock (Lock)
            {
                CheckReachable();
                if (!m_config.GigE)
                    throw Refuse(UniReturnCode.NotAvailable, "read-only access needs a GigE camera");
                m_open = true;
                m_readOnly = true;
            }
        }

        public void Close()
        {
            lock (Lock)
            {
                StopWorker();
                m_open = false;
                m_readOnly = false;
            }
        }

        public bool IsOpenedReadOnly { get { lock (Lock) return m_open && m_readOnly; } }
        public bool IsReachable { get { lock (Lock) return m_plugged && m_config.Reachable; } }
        public bool IsControlledExternally { get { lock (Lock) { CheckReachable(); return m_config.ControlledExternally; } } }
        public uint SerialNumber { get { return m_config.Serial; } }
        /// <summary>0x4000 under the 0xC000 mask marks a GigE camera.</summary>
        public uint ExtraInfo { get { return m_config.GigE ? 0x4000u : 0x8000u; } }
        public string ModelName { get { return m_config.Model; } }
        /// <summary>The adapter named in the camera list, else the host's first network adapter that is up.</summary>
        public string HostMACAddress
        {
            get
            {
                if (!m_config.GigE || !string.IsNullOrEmpty(m_config.HostMac))
                    return m_config.GigE ? m_config.HostMac : null;
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = adapter.GetPhysicalAddress().GetAddressBytes();
                    if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6)
                        return BitConverter.ToString(mac).Replace('-', ':');
                }
                return null;
            }
        }

        public string GetInfoString(enUniCameraInfo info)
        {
            switch (info)
            {
                case enUniCameraInfo.CAMERA_INFO_MODEL_NAME:
                    return m_config.Model;
                case enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE:
                    return m_config.GigE ? "GigE" : "IEEE 1394";
                case enUniCameraInfo.enCamInfo_FactoryProgrammedSerialNumber:
                    return m_config.Serial.ToString("D10");
                default:
                    return GetInfo(info).ToString();
            }
        }

        public uint GetInfo(enUniCameraInfo info)
        {
            switch (info)
            {
                case enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE:
                    return (uint)InterfaceType;
                case enUniCameraInfo.UCAM_INFO_BAYER_COLOR:
                    return (uint)m_config.Pattern;
                default:
                    throw Refuse(UniReturnCode.NotAvailable, "no numeric value for " + info);
            }
        }

        private enUniInterfaceType InterfaceType
        {
            get { return m_config.GigE ? enUniInterfaceType.IFC_GIGE : enUniInterfaceType.IFC_1394; }
        }

        #endregion

        #region Sensor and format

        public uint MaxImageWidth { get { return m_config.Width; } }
        public uint MaxImageHeight { get { return m_config.Height; } }
        public uint MaxImageDepth { get { return m_config.Depth; } }
        public enUniBayerPattern BayerPattern { get { return (enUniBayerPattern)m_config.Pattern; } }
        public enUniEndianness ImageEndianness { get { return enUniEndianness.BigEndian; } }
        public enUniAlignment ImageAlignment { get { return enUniAlignment.LsbAligned; } }
        public uint CurImageWidth { get { lock (Lock) return m_aoi.Width; } }
        public uint CurImageHeight { get { lock (Lock) return m_aoi.Height; } }
        public uint CurImageDepth { get { lock (Lock) return SampleDepth(m_colorCode) > 8 ? m_config.Depth : 8u; } }
        public enUniColorCode CurColorCodeEn { get { lock (Lock) return m_colorCode; } }
        public uint CurColorCode { get { lock (Lock) return (uint)m_colorCode; } }
        public enUniDCamMode CurDcamMode { get { lock (Lock) return (enUniDCamMode)m_mode; } }
        public enUniDCamFormat CurDcamFormat { get { lock (Lock) return (enUniDCamFormat)m_format; } }
        public uint FixedFormat { get { lock (Lock) return m_format; } }
        public uint FixedMode { get { lock (Lock) return m_mode; } }

        public PixelFormat GrabPixelFormat()
        {
            lock (Lock)
                return BitmapFormat(m_colorCode);
        }

        /// <summary>
        /// Format-7 modes: 0 = full sensor, 1 = 2x2 binning; or, on a camera listed with
        /// VirtualModes="true", the virtual modes 0x1000000 | h &lt;&lt; 12 | v of h x v binning (1 or 2 each).
        /// </summary>
        private uint[] Modes
        {
            get { return m_config.VirtualModes ? new[] { 0x1001001u, 0x1001002u, 0x1002001u, 0x1002002u } : new[] { 0u, 1u }; }
        }

        private static uint Binning(uint mode, bool vertical)
        {
            return (mode & 0x1000000u) == 0 ? mode + 1 : vertical ? mode & 0xFFFu : mode >> 12 & 0xFFFu;
        }

        private FreeMode ModeOf(uint mode, enUniColorCode code, uint width, uint height)
        {
            bool isVirtual = (mode & 0x1000000u) != 0;
            return new FreeMode(mode, code, width, height, isVirtual ? Binning(mode, false) : 1, isVirtual ? Binning(mode, true) : 1);
        }

        /// <summary>The Format-7 modes, each with its colour codes.</summary>
        public FreeMode[] FreeModes
        {
            get
            {
                List<FreeMode> modes = new List<FreeMode>();
                foreach (uint mode in Modes)
                    foreach (enUniColorCode code in ModeColorCodes(mode))
                        modes.Add(ModeOf(mode, code, ModeWidthF7(mode), ModeHeightF7(mode)));
                return modes.ToArray();
            }
        }

        public FreeMode CurFreeMode
        {
            get
            {
                lock (Lock)
                    return ModeOf(m_mode, m_colorCode, ModeWidth(m_mode), ModeHeight(m_mode));
            }
        }

        private List<enUniColorCode> ModeColorCodes(uint mode)
        {
            List<enUniColorCode> codes = new List<enUniColorCode>();
            bool deep = m_config.Depth > 8;
            if (mode == 1 || !m_config.IsColor)
            {
                codes.Add(enUniColorCode.ColorCode_MONO8);
                if (deep)
                    codes.Add(enUniColorCode.ColorCode_MONO16);
                if (m_config.Depth >= 12 && !m_config.IsColor)
                    codes.Add(enUniColorCode.ColorCode_MONO12_PACKED);
                return codes;
            }
            codes.Add(enUniColorCode.ColorCode_RAW8);
            if (m_config.Depth >= 12 && !m_config.IsCyMg)
                codes.Add(enUniColorCode.ColorCode_RAW12);
            if (deep)
                codes.Add(enUniColorCode.ColorCode_RAW16);
            codes.Add(enUniColorCode.ColorCode_MONO8);
            codes.Add(enUniColorCode.ColorCode_RGB8);
            codes.Add(enUniColorCode.ColorCode_YUV422);
            if (!m_config.IsCyMg)
            {
                codes.Add(enUniColorCode.ColorCode_BGR8);
                codes.Add(enUniColorCode.ColorCode_YUV411);
                codes.Add(enUniColorCode.ColorCode_YUV444);
                codes.Add(enUniColorCode.ColorCode_RGBA32);
                if (deep)
                    codes.Add(enUniColorCode.ColorCode_RGB16);
            }
            return codes;
        }

        private uint ModeWidth(uint mode)
        {
            return m_format != 7 ? m_aoi.Width : ModeWidthF7(mode);
        }

        private uint ModeHeight(uint mode)
        {
            return m_format != 7 ? m_aoi.Height : ModeHeightF7(mode);
        }

        public uint FreeUnitPosH { get { return 4; } }
        public uint FreeUnitPosV { get { return 2; } }
        public uint FreeUnitSizeH { get { return 4; } }
        public uint FreeUnitSizeV { get { return 2; } }
        public uint FreeWidth { get { lock (Lock) return ModeWidth(m_mode); } }

        /// <summary>Bus bandwidth (per mille) not taken by the other grabbing cameras on the same bus.</summary>
        public uint FreeBandwidth
        {
            get
            {
                uint used = 0;
                foreach (UniCamera other in UniControl.GetCameras())
                {
                    if (other != this && other.m_config.GigE == m_config.GigE && other.m_grabbing)
                        used += other.m_busLoad;
                }
                return used >= 1000 ? 0 : 1000 - used;
            }
        }

        public uint CurrentBusLoad { get { lock (Lock) return m_busLoad; } }

        public AOI Aoi
        {
            get { lock (Lock) return m_aoi.Clone(); }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    AOI aoi = FitAoi(value.Left, value.Top, value.Width, value.Height);
                    if (m_grabbing && (aoi.Width * aoi.Height > m_aoi.Width * m_aoi.Height))
                        throw Refuse(UniReturnCode.Busy, "the AOI cannot grow while grabbing");
                    m_aoi = aoi;
                }
            }
        }

        public void SetAOIPosition(ref uint x, ref uint y)
        {
            lock (Lock)
            {
                CheckOpen(true);
                m_aoi = FitAoi(x, y, m_aoi.Width, m_aoi.Height);
                x = m_aoi.Left;
                y = m_aoi.Top;
            }
        }

        /// <summary>Rounds to the AOI units and fits the area into the current mode.</summary>
        private AOI FitAoi(uint left, uint top, uint width, uint height)
        {
            uint maxW = ModeWidth(m_mode), maxH = ModeHeight(m_mode);
            width = Math.Max(FreeUnitSizeH, Math.Min(maxW, width / FreeUnitSizeH * FreeUnitSizeH));
            height = Math.Max(FreeUnitSizeV, Math.Min(maxH, height / FreeUnitSizeV * FreeUnitSizeV));
            left = Math.Min(maxW - width, left / FreeUnitPosH * FreeUnitPosH);
            top = Math.Min(maxH - height, top / FreeUnitPosV * FreeUnitPosV);
            return new AOI(new Rectangle((int)left, (int)top, (int)width, (int)height));
        }

        public void PrepareFreeGrab(FreeMode mode)
        {
            uint m = mode.Mode, w = uint.MaxValue, h = uint.MaxValue;
            enUniColorCode cc = mode.ColorCode;
            lock (Lock)
            {
                if (m == m_mode && m_format == 7)
                {
                    w = m_aoi.Width;
                    h = m_aoi.Height;
                }
                SelectFreeMode(m, cc, true);
                m_aoi = FitAoi(m_aoi.Left, m_aoi.Top, w, h);
            }
        }

        public void PrepareFreeGrab(ref uint mode, ref enUniColorCode colorCode, ref uint width, ref uint height)
        {
            lock (Lock)
            {
                SelectFreeMode(mode, colorCode, false);
                m_aoi = FitAoi(m_aoi.Left, m_aoi.Top, width, height);
                mode = m_mode;
                colorCode = m_colorCode;
                width = m_aoi.Width;
                height = m_aoi.Height;
            }
        }

        public void PrepareFreeGrab(ref uint mode, ref enUniColorCode colorCode, ref uint width, ref uint height,
            ref uint bufferCount, ref uint xOffset, ref uint yOffset, ref uint busLoad)
        {
            lock (Lock)
            {
                SelectFreeMode(mode, colorCode, false);
                m_aoi = FitAoi(xOffset, yOffset, width, height);
                m_bufferCount = Math.Max(1, Math.Min(32u, bufferCount));
                m_busLoad = Math.Max(10, Math.Min(1000u, busLoad));
                mode = m_mode;
                colorCode = m_colorCode;
                width = m_aoi.Width;
                height = m_aoi.Height;
                xOffset = m_aoi.Left;
                yOffset = m_aoi.Top;
                bufferCount = m_bufferCount;
                busLoad = m_busLoad;
            }
        }

        /// <summary>Switches to a Format-7 mode; a colour code the mode lacks is refused or replaced.</summary>
        private void SelectFreeMode(uint mode, enUniColorCode colorCode, bool strict)
        {
            CheckOpen(true);
            CheckIdle();
            if (Array.IndexOf(Modes, mode) < 0)
                throw Refuse(UniReturnCode.OutOfRange, "Format 7 mode " + mode + " not available");
            List<enUniColorCode> codes = ModeColorCodes(mode);
            if (!codes.Contains(colorCode))
            {
                if (strict)
                    throw Refuse(UniReturnCode.OutOfRange, "colour code " + colorCode + " not available in mode " + mode);
                colorCode = codes[0];
            }
            if (mode != m_mode || m_format != 7)
                m_aoi = new AOI(new Rectangle(0, 0, (int)ModeWidthF7(mode), (int)ModeHeightF7(mode)));
            m_format = 7;
            m_mode = mode;
            m_colorCode = colorCode;
        }

        private uint ModeWidthF7(uint mode) { return m_config.Width / Binning(mode, false) & ~3u; }
        private uint ModeHeightF7(uint mode) { return m_config.Height / Binning(mode, true) & ~1u; }

        /// <summary>Format 0 modes of the IIDC standard: width, height, colour code.</summary>
        private static readonly object[][] s_format0 =
        {
            new object[] { 160, 120, enUniColorCode.ColorCode_YUV444 },
            new object[] { 320, 240, enUniColorCode.ColorCode_YUV422 },
            new object[] { 640, 480, enUniColorCode.ColorCode_YUV411 },
            new object[] { 640, 480, enUniColorCode.ColorCode_YUV422 },
            new object[] { 640, 480, enUniColorCode.ColorCode_RGB8 },
            new object[] { 640, 480, enUniColorCode.ColorCode_MONO8 },
            new object[] { 640, 480, enUniColorCode.ColorCode_MONO16 },
        };

        public void PrepareFixedGrab(uint format, uint mode, enUniFrameRate rate)
        {
            lock (Lock)
            {
                CheckOpen(true);
                CheckIdle();
                if (m_config.GigE || format != 0 || mode >= s_format0.Length)
                    throw Refuse(UniReturnCode.NotAvailable, "format " + format + " mode " + mode + " not available");
                int w = (int)s_format0[mode][0], h = (int)s_format0[mode][1];
                enUniColorCode cc = (enUniColorCode)s_format0[mode][2];
                if (w > m_config.Width || h > m_config.Height || (IsColorLayout(cc) && !m_config.IsColor)
                    || (cc == enUniColorCode.ColorCode_MONO16 && m_config.Depth == 8))
                    throw Refuse(UniReturnCode.NotAvailable, "format " + format + " mode " + mode + " not available");
                double fps = 1.875 * (1 << (int)rate);
                if ((int)rate < 0 || (int)rate > 7 || fps > m_config.FrameRate)
                    throw Refuse(UniReturnCode.OutOfRange, "frame rate " + rate + " not available");
                m_format = 0;
                m_mode = mode;
                m_colorCode = cc;
                m_fixedRate = fps;
                m_aoi = new AOI(new Rectangle((int)(m_config.Width - w) / 2 & ~3, (int)(m_config.Height - h) / 2 & ~1, w, h));
            }
        }

        public enUniDataBitRate DataBitRate
        {
            get
            {
                lock (Lock)
                {
                    CheckOpen(false);
                    return m_config.GigE ? enUniDataBitRate.PI_FB_2G4 : (enUniDataBitRate)m_dataBitRate;
                }
            }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    if (m_config.GigE ? value != enUniDataBitRate.PI_FB_2G4 : ((int)value < 0 || value > DataBitRateMax))
                        throw Refuse(UniReturnCode.OutOfRange, "data bit rate " + value + " not available");
                    CheckIdle();
                    if (!m_config.GigE)
                        m_dataBitRate = (int)value;
                }
            }
        }

        public enUniDataBitRate DataBitRateMax
        {
            get { return m_config.GigE ? enUniDataBitRate.PI_FB_2G4 : (enUniDataBitRate)3; }
        }

        #endregion

        #region Acquisition

        public void GrabStart(uint timeout)
        {
            StartWorker(0);
        }

        public void MultiShotStart(uint count)
        {
            if (count == 0)
                throw Refuse(UniReturnCode.OutOfRange, "a multi-shot needs at least one frame");
            StartWorker(count);
        }

        public void GrabStop(enUniStopOption option)
        {
            lock (Lock)
                StopWorker();
        }

        public void MultiShotStop()
        {
            lock (Lock)
                StopWorker();
        }

        public void GetNativeImageEx(byte[] buffer, UniTransportFormatInfo info, ref uint frameNumber, uint timeout)
        {
            FrameLayout layout;
            uint number;
            byte[] frame = TakeFrame(timeout, out layout, out number);
            CopyFrame(frame, buffer);
            info.Set(layout.ColorCode, enUniAlignment.LsbAligned, layout.Depth, enUniEndianness.BigEndian, (enUniBayerPattern)m_config.Pattern);
            frameNumber = number;
        }

        public void GetNativeImage(byte[] buffer, uint timeout)
        {
            FrameLayout layout;
            uint number;
            CopyFrame(TakeFrame(timeout, out layout, out number), buffer);
        }

        public void GetImage(Bitmap bitmap, uint timeout)
        {
            FrameLayout layout;
            uint number;
            byte[] frame = TakeFrame(timeout, out layout, out number);
            FrameToBitmap(frame, layout, bitmap);
        }

        private void CopyFrame(byte[] frame, byte[] buffer)
        {
            if (buffer.Length < frame.Length)
                throw Refuse(UniReturnCode.OutOfRange, "buffer of " + buffer.Length + " bytes is too small for " + frame.Length);
            Buffer.BlockCopy(frame, 0, buffer, 0, frame.Length);
        }

        /// <summary>The newest frame not fetched yet, waiting up to timeout ms for one.</summary>
        private byte[] TakeFrame(uint timeout, out FrameLayout layout, out uint number)
        {
            lock (Lock)
            {
                CheckOpen(false);
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                while (m_unfetched == 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (!m_grabbing || left <= TimeSpan.Zero)
                        throw Refuse(UniReturnCode.Timeout, "no frame");
                    Monitor.Wait(Lock, left);
                }
                m_unfetched = 0;
                layout = m_frameLayout;
                number = m_frameNumber;
                return m_frame;
            }
        }

        private void StartWorker(uint shots)
        {
            lock (Lock)
            {
                CheckOpen(true);
                if (m_grabbing)
                    throw Refuse(UniReturnCode.Busy, "already grabbing");
                m_grabbing = true;
                m_stopRequested = false;
                m_shotsLeft = shots;
                m_softTriggers = 0;
                m_unfetched = 0;
                m_worker = new Thread(WorkerLoop);
                m_worker.IsBackground = true;
                m_worker.Name = "UniApi camera " + m_config.Serial;
                m_worker.Start();
            }
        }

        /// <summary>Stops the worker; call under Lock. Does nothing when idle.</summary>
        private void StopWorker()
        {
            if (!m_grabbing)
                return;
            m_stopRequested = true;
            m_grabbing = false;
            Monitor.PulseAll(Lock);
            Thread worker = m_worker;
            m_worker = null;
            if (worker != null && worker != Thread.CurrentThread)
            {
                // The worker may be inside an event handler that waits for this thread, so it is
                // given a moment and otherwise left to finish on its own.
                Monitor.Exit(Lock);
                try { worker.Join(1000); }
                finally { Monitor.Enter(Lock); }
            }
        }

        /// <summary>Frames free-run unless a trigger, the GigE software trigger or 1394 one-shot mode is set.</summary>
        private bool FreeRunning
        {
            get
            {
                if (m_trigger.Active)
                    return false;
                if (m_config.GigE)
                    return (Register(0x00013410) & 0x80000000u) == 0;
                return FeatureOn(enUniFeature.UNI_FEATURE_FRAMERATE);
            }
        }

        /// <summary>Frames per second the frame rate setting and the bandwidth allow.</summary>
        private double FrameRate
        {
            get
            {
                double fps = m_format == 7 ? FeatureValue(enUniFeature.UNI_FEATURE_FRAMERATE, (uint)m_config.FrameRate) : m_fixedRate;
                double frameBytes = Math.Max(1.0, (double)m_aoi.Width * m_aoi.Height * UniTransform.GetBitsPerPixel(m_colorCode) / 8);
                double bytesPerSecond = m_config.GigE ? 125e6 * m_busLoad / 1000 : BytesPerPacket * 8000.0;
                return Math.Max(0.5, Math.Min(fps, bytesPerSecond / frameBytes));
            }
        }

        private uint BytesPerPacket
        {
            get { return Math.Max(4, s_packetSizes[m_dataBitRate] * m_busLoad / 1000 / 4 * 4); }
        }

        private void WorkerLoop()
        {
            DateTime next = DateTime.UtcNow;
            while (true)
            {
                Action handler;
                lock (Lock)
                {
                    // wait for the next frame time or a software trigger
                    while (!m_stopRequested)
                    {
                        if (m_softTriggers > 0)
                        {
                            m_softTriggers--;
                            break;
                        }
                        TimeSpan wait = next - DateTime.UtcNow;
                        if (FreeRunning && wait <= TimeSpan.Zero)
                            break;
                        Monitor.Wait(Lock, FreeRunning ? wait : TimeSpan.FromMilliseconds(100));
                    }
                    if (m_stopRequested || Thread.CurrentThread != m_worker)
                        return;
                    next = DateTime.UtcNow.AddSeconds(1.0 / FrameRate);

                    RunAutoFunctions(false);
                    m_frameNumber++;
                    handler = OnFrameReady;
                    if (m_unfetched >= m_bufferCount)
                    {
                        handler = OnFrameDropped;   // all buffers still hold unfetched frames
                    }
                    else
                    {
                        m_frame = RenderFrame(m_frameNumber, out m_frameLayout);
                        m_unfetched++;
                        Monitor.PulseAll(Lock);
                    }
                    if (m_shotsLeft > 0 && --m_shotsLeft == 0)
                    {
                        m_grabbing = false;
                        m_worker = null;
                    }
                }
                Raise(handler);
                lock (Lock)
                {
                    if (m_worker != Thread.CurrentThread)
                        return;
                }
            }
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
                handler();
        }

        /// <summary>A software trigger: one frame when grabbing.</summary>
        private void SoftTrigger()
        {
            if (m_grabbing)
            {
                m_softTriggers++;
                Monitor.PulseAll(Lock);
            }
        }

        #endregion

        #region Registers

        private uint Register(uint address)
        {
            uint value;
            return m_registers.TryGetValue(address, out value) ? value : 0;
        }

        public uint GetRegister(uint address)
        {
            lock (Lock)
            {
                CheckOpen(false);
                CheckAddress(address);
                if (!m_config.GigE && address >= 0xF0F08044 && address <= 0xF0F0F044 && (address - 0xF0F08044) % 0x1000 == 0)
                {
                    // BYTE_PER_PACKET of a Format-7 mode: packet size in use, and the recommended size
                    uint recommended = s_packetSizes[m_dataBitRate];
                    return (BytesPerPacket << 16) | recommended;
                }
                return Register(address);
            }
        }

        public void SetRegister(uint address, uint value)
        {
            lock (Lock)
            {
                CheckOpen(true);
                CheckAddress(address);
                if (m_config.GigE)
                {
                    if (address == 0x00013160)
                    {
                        if ((value & 1) != 0)
                            SoftTrigger();
                        value = 0;
                    }
                }
                else if (address == 0xF0F00000)
                {
                    if ((value & 0x80000000u) != 0)
                        InitializeCamera();
                    value &= 0x7FFFFFFFu;   // INITIALIZE clears itself
                }
                else if (address == 0xF0F0061C)
                {
                    if ((value & 0x80000000u) != 0)
                        SoftTrigger();      // ONE_SHOT
                    value &= 0x7FFFFFFFu;
                }
                else if (address >= 0xF0F08044 && address <= 0xF0F0F044 && (address - 0xF0F08044) % 0x1000 == 0)
                {
                    CheckIdle();
                    uint packet = value >> 16;
                    m_busLoad = Math.Max(10, Math.Min(1000u, packet * 1000 / s_packetSizes[m_dataBitRate]));
                    return;
                }
                m_registers[address] = value;
            }
        }

        public void ReadBlock(uint address, uint[] data)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] = GetRegister(address + (uint)(4 * i));
        }

        public void WriteBlock(uint address, uint[] data)
        {
            for (int i = 0; i < data.Length; i++)
                SetRegister(address + (uint)(4 * i), data[i]);
        }

        private void CheckAddress(uint address)
        {
            if ((address & 3) != 0)
                throw Refuse(UniReturnCode.OutOfRange, string.Format("register address 0x{0:X8} is not aligned", address));
        }

        #endregion

        #region Features

        public bool HasFeature(enUniFeature feature)
        {
            return m_features.ContainsKey(feature);
        }

        public bool HasFeatureStatus(enUniFeature feature, enUniFeatureState state)
        {
            SimFeature f;
            lock (Lock)
                return m_features.TryGetValue(feature, out f) && f.Supports(state);
        }

        public enUniFeatureState GetFeatureStatus(enUniFeature feature)
        {
            lock (Lock)
            {
                CheckOpen(false);
                SimFeature f = Feature(feature);
                if (feature == enUniFeature.enUCC_FEAT_UserProfile)
                    return m_profileTimer != null ? enUniFeatureState.enFeatureState_Available : enUniFeatureState.UF_FTR_STATE_ON;
                if (feature == enUniFeature.LUT)
                    return m_lutActivated ? enUniFeatureState.UF_FTR_STATE_ON : enUniFeatureState.UF_FTR_STATE_OFF;
                return f.State;
            }
        }

        public void SetFeatureStatus(enUniFeature feature, enUniFeatureState state)
        {
            lock (Lock)
            {
                CheckOpen(true);
                SimFeature f = Feature(feature);
                if (!f.Supports(state))
                    throw Refuse(UniReturnCode.NotAvailable, "feature " + feature + " has no state " + state);
                switch (state)
                {
                    case enUniFeatureState.eEXECUTE:
                        StopWorker();
                        ResetCamera();
                        return;
                    case enUniFeatureState.enLoadLUT:
                        m_luts[m_lutPos] = (ushort[])m_lutFlash[m_lutPos].Clone();
                        return;
                    case enUniFeatureState.enSaveLUT:
                        m_lutFlash[m_lutPos] = (ushort[])m_luts[m_lutPos].Clone();
                        return;
                    case enUniFeatureState.enFeatureState_ReadOnly:
                        if (feature == enUniFeature.enUCC_FEAT_UserProfile)
                        {
                            m_profileError = f.Value != 0 && m_profiles[f.Value] == null ? 2u : 0u;
                            if (m_profileError != 0)
                                throw Refuse(UniReturnCode.NotAvailable, "user profile " + f.Value + " holds no settings");
                            m_profileDefault = f.Value;   // power-up channel
                            return;
                        }
                        break;
                }
                if (feature == enUniFeature.LUT)
                {
                    m_lutActivated = state == enUniFeatureState.UF_FTR_STATE_ON;
                    return;
                }
                f.State = state;
                if (state == enUniFeatureState.UF_FTR_STATE_ONCE)
                {
                    if (feature == enUniFeature.UF_FEATURE_COLOR_CORRECTION)
                        m_colorMatrix = new ColorCorrectionMatrix();
                    else
                        RunAutoFunctions(true);
                    // A one-push action ends by itself and leaves the feature in manual mode.
                    if (m_onceTimer == null)
                        m_onceTimer = new Timer(EndOnce);
                    m_onceTimer.Change(200, Timeout.Infinite);
                }
            }
        }

        private void EndOnce(object state)
        {
            lock (Lock)
            {
                foreach (SimFeature f in m_features.Values)
                {
                    if (f.StateOwner == null && f.State == enUniFeatureState.UF_FTR_STATE_ONCE)
                        f.State = enUniFeatureState.UF_FTR_STATE_ON;
                }
            }
        }

        public uint GetFeatureValue(enUniFeature feature)
        {
            lock (Lock)
            {
                CheckOpen(false);
                if (feature == enUniFeature.LUT)
                    return m_lutPos;
                return Feature(feature).Value;
            }
        }

        public uint GetFeatureMin(enUniFeature feature)
        {
            lock (Lock)
                return Feature(feature).Min;
        }

        public uint GetFeatureMax(enUniFeature feature)
        {
            lock (Lock)
                return Feature(feature).Max;
        }

        public void SetFeatureValue(enUniFeature feature, uint value)
        {
            lock (Lock)
            {
                CheckOpen(true);
                SimFeature f = Feature(feature);
                if (value < f.Min || value > f.Max)
                    throw Refuse(UniReturnCode.OutOfRange, string.Format("{0} = {1} is outside {2}..{3}", feature, value, f.Min, f.Max));
                if (f.Min == f.Max && f.Persist == false)
                    throw Refuse(UniReturnCode.ReadOnly, "feature " + feature + " is read-only");
                if (feature == enUniFeature.LUT)
                    m_lutPos = value;
                f.Value = value;
            }
        }

        #endregion

        #region Trigger, pins, colour

        public TriggerCtrlInfo Trigger
        {
            get { lock (Lock) { CheckOpen(false); return m_trigger.Clone(); } }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    if (value == null || !(value.Mode <= 5 || value.Mode == 14 || value.Mode == 15))
                        throw Refuse(UniReturnCode.OutOfRange, "trigger mode not available");
                    m_trigger = value.Clone();
                    Monitor.PulseAll(Lock);
                }
            }
        }

        public InputPinCollection InputPin { get { return m_inputPins; } }
        public OutputPinCollection OutputPin { get { return m_outputPins; } }

        public ColorCorrectionMatrix ColorCorrectionMatrix
        {
            get
            {
                lock (Lock)
                {
                    CheckOpen(false);
                    Feature(enUniFeature.UF_FEATURE_COLOR_CORRECTION);
                    return m_colorMatrix.Clone();
                }
            }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    Feature(enUniFeature.UF_FEATURE_COLOR_CORRECTION);
                    m_colorMatrix = value.Clone();
                }
            }
        }

        public float HueMin { get { return -40f; } }
        public float HueMax { get { return 40f; } }

        public float HueValue
        {
            get { lock (Lock) { CheckOpen(false); Feature(enUniFeature.UF_FEATURE_COLOR_HUE); return m_hue; } }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    Feature(enUniFeature.UF_FEATURE_COLOR_HUE);
                    if (value < HueMin || value > HueMax)
                        throw Refuse(UniReturnCode.OutOfRange, "hue " + value + " is outside " + HueMin + ".." + HueMax);
                    m_hue = (float)Math.Round(value);    // whole degrees
                }
            }
        }

        #endregion

        #region LUT

        public bool HasLut { get { return true; } }
        public uint LutCount { get { return LutTables; } }
        public uint LutValueCount { get { return 1u << (int)m_config.Depth; } }
        public uint LutMaxValue { get { return (1u << (int)m_config.Depth) - 1; } }

        public bool LutActivated
        {
            get { lock (Lock) return m_lutActivated; }
            set { lock (Lock) { CheckOpen(true); m_lutActivated = value; } }
        }

        public uint LutCurPos
        {
            get { lock (Lock) return m_lutPos; }
            set
            {
                lock (Lock)
                {
                    CheckOpen(true);
                    if (value >= LutCount)
                        throw Refuse(UniReturnCode.OutOfRange, "LUT " + value + " not available");
                    m_lutPos = value;
                    m_features[enUniFeature.LUT].Value = value;
                }
            }
        }

        private ushort[] IdentityLut()
        {
            ushort[] lut = new ushort[1 << (int)m_config.Depth];
            for (int i = 0; i < lut.Length; i++)
                lut[i] = (ushort)i;
            return lut;
        }

        /// <summary>
        /// Loads one column (0-based) of a CSV file into LUT lutIndex: one value per line, fields
        /// separated by ';' or ','; a first line that is not a number is a header.
        /// </summary>
        public void LutLoadFromCSV(string fileName, uint lutIndex, uint columnIndex)
        {
            string[] lines;
            try
            {
                lines = System.IO.File.ReadAllLines(fileName);
            }
            catch (Exception ex)
            {
                throw Refuse(UniReturnCode.BadData, "cannot read " + fileName + ": " + ex.Message);
            }
            lock (Lock)
            {
                CheckOpen(true);
                if (lutIndex >= LutCount)
                    throw Refuse(UniReturnCode.OutOfRange, "LUT " + lutIndex + " not available");
                List<ushort> values = new List<ushort>();
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    if (line.Length == 0)
                        continue;
                    string[] fields = line.Split(';');
                    if (fields.Length <= 1)
                        fields = line.Split(',');
                    double value = 0;
                    bool number = columnIndex < fields.Length && double.TryParse(fields[columnIndex].Trim(),
                        System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                    if (!number && values.Count == 0 && i == 0)
                        continue;   // header
                    if (!number || value < 0 || value > LutMaxValue)
                        throw Refuse(UniReturnCode.BadData, string.Format("{0}, line {1}: no value 0..{2} in column {3}", fileName, i + 1, LutMaxValue, columnIndex));
                    values.Add((ushort)Math.Round(value));
                }
                if (values.Count != LutValueCount)
                    throw Refuse(UniReturnCode.BadData, string.Format("{0} holds {1} values, the LUT needs {2}", fileName, values.Count, LutValueCount));
                m_luts[lutIndex] = values.ToArray();
            }
        }

        #endregion

        #region Helpers

        internal Exception Refuse(uint returnCode, string message)
        {
            return new UniControlException(m_config.Serial, returnCode, message);
        }

        private void CheckReachable()
        {
            if (!m_plugged || !m_config.Reachable)
                throw Refuse(UniReturnCode.NotReachable, "camera not reachable");
        }

        /// <summary>Refuses access to a closed or unplugged camera, and writes through a read-only connection.</summary>
        internal void CheckOpen(bool write)
        {
            CheckReachable();
            if (!m_open)
                throw Refuse(UniReturnCode.NotOpen, "camera not open");
            if (write && m_readOnly)
                throw Refuse(UniReturnCode.ReadOnly, "camera opened read-only");
        }

        private void CheckIdle()
        {
            if (m_grabbing)
                throw Refuse(UniReturnCode.Busy, "camera is grabbing");
        }

        internal int CheckIndex(int index, int count)
        {
            if (index < 0 || index >= count)
                throw Refuse(UniReturnCode.OutOfRange, "pin " + index + " not available");
            return index;
        }

        /// <summary>Factory state: features, format, trigger, pins, LUTs.</summary>
        private void ResetCamera()
        {
            ResetFeatures();
            m_format = 7;
            m_mode = Modes[0];
            m_colorCode = ModeColorCodes(m_mode)[0];
            m_aoi = new AOI(new Rectangle(0, 0, (int)m_config.Width, (int)m_config.Height));
            m_busLoad = 1000;
            m_dataBitRate = 2;
            m_trigger = new TriggerCtrlInfo();
            for (int i = 0; i < m_inputPins.Count; i++)
                m_inputPins.Pins[i] = new InputCtrlInfo();
            for (int i = 0; i < m_outputPins.Count; i++)
                m_outputPins.Pins[i] = new OutputCtrlInfo { OutputMode = enOutputMode.Off };
            for (int i = 0; i < LutTables; i++)
                m_luts[i] = IdentityLut();
            m_lutPos = 0;
        }

        /// <summary>INITIALIZE: the camera restarts as at power-up, with its default user profile.</summary>
        private void InitializeCamera()
        {
            StopWorker();
            ResetCamera();
            if (m_profileDefault != 0 && m_profiles[m_profileDefault] != null)
                ApplySnapshot(m_profiles[m_profileDefault]);
        }

        #endregion
    }
}
