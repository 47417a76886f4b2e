// Stand-in for the camera SDK: settings files and user profiles of a simulated camera.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using AlliedVisionTech.UniDataNet;
using AlliedVisionTech.UniFoundationNet;

namespace AlliedVisionTech.UniControlNet
{
    public partial class UniCamera
    {
        #region Settings files

        /// <summary>
        /// Writes the camera's settings as XML: root IIDCConfig with one IIDCCamera (1394) or
        /// GigECamera element. The serial (GUID) is written unless the file is meant for every
        /// camera of the model.
        /// </summary>
        public void SaveSettings(string fileName, enUniSaveSettingsMode mode)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("IIDCConfig");
            doc.AppendChild(root);
            lock (Lock)
            {
                CheckOpen(false);
                root.AppendChild(WriteSettings(doc, mode != enUniSaveSettingsMode.UniSaveSettingsModeCameraTypeId));
            }
            try
            {
                doc.Save(fileName);
            }
            catch (Exception ex)
            {
                throw Refuse(UniReturnCode.BadData, "cannot write " + fileName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Applies a file written by SaveSettings. Other elements (such as an application's own
        /// section) are ignored. "This camera" files load only on the camera whose serial they hold,
        /// model files on every camera of the model.
        /// </summary>
        public void LoadSettings(string fileName, enUniSaveSettingsMode mode)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
            }
            catch (Exception ex)
            {
                throw Refuse(UniReturnCode.BadData, "cannot read " + fileName + ": " + ex.Message);
            }
            lock (Lock)
            {
                CheckOpen(true);
                CheckIdle();
                if (doc.DocumentElement.Name != "IIDCConfig")
                    throw Refuse(UniReturnCode.BadData, fileName + " is no camera settings file");
                XmlElement match = null;
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement el = node as XmlElement;
                    if (el == null || el.Name != ElementName)
                        continue;
                    if (mode == enUniSaveSettingsMode.UNI_SAVE_MODE_ALWAYS
                        || (el.GetAttribute("Model") == m_config.Model
                            && (mode == enUniSaveSettingsMode.UniSaveSettingsModeCameraTypeId || GuidMatches(el))))
                    {
                        match = el;
                        break;
                    }
                }
                if (match == null)
                    throw Refuse(UniReturnCode.BadData, fileName + " holds no settings for " + m_config.Model + " #" + m_config.Serial
                        + (mode == enUniSaveSettingsMode.UniSaveSettingsModeCameraId ? " (this camera)" : ""));
                ApplySettings(match);
            }
        }

        private string ElementName { get { return m_config.GigE ? "GigECamera" : "IIDCCamera"; } }

        private bool GuidMatches(XmlElement el)
        {
            ulong guid;
            return el.HasAttribute("GUID") && ulong.TryParse(el.GetAttribute("GUID"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out guid)
                && (uint)guid == m_config.Serial;
        }

        private XmlElement WriteSettings(XmlDocument doc, bool withGuid)
        {
            XmlElement camera = doc.CreateElement(ElementName);
            camera.SetAttribute("Model", m_config.Model);
            if (withGuid)
                camera.SetAttribute("GUID", ((ulong)m_config.Serial).ToString("X16"));

            XmlElement format = Child(camera, "Format");
            format.SetAttribute("Format", Text(m_format));
            format.SetAttribute("Mode", Text(m_mode));
            format.SetAttribute("ColorCode", m_colorCode.ToString());
            format.SetAttribute("Left", Text(m_aoi.Left));
            format.SetAttribute("Top", Text(m_aoi.Top));
            format.SetAttribute("Width", Text(m_aoi.Width));
            format.SetAttribute("Height", Text(m_aoi.Height));
            format.SetAttribute("BusLoad", Text(m_busLoad));
            format.SetAttribute("DataBitRate", Text((uint)m_dataBitRate));

            foreach (SimFeature f in m_features.Values)
            {
                if (!f.Persist)
                    continue;
                XmlElement feature = Child(camera, "Feature");
                feature.SetAttribute("Name", f.Id.ToString());
                enUniFeatureState state = f.State == enUniFeatureState.UF_FTR_STATE_ONCE ? enUniFeatureState.UF_FTR_STATE_ON : f.State;
                feature.SetAttribute("State", state.ToString());
                feature.SetAttribute("Value", Text(f.Value));
            }
            if (m_features.ContainsKey(enUniFeature.UF_FEATURE_COLOR_HUE))
                Child(camera, "Hue").SetAttribute("Value", m_hue.ToString(CultureInfo.InvariantCulture));
            if (m_features.ContainsKey(enUniFeature.UF_FEATURE_COLOR_CORRECTION))
            {
                XmlElement matrix = Child(camera, "ColorCorrection");
                for (int s = 0; s < 3; s++)
                    for (int d = 0; d < 3; d++)
                        matrix.SetAttribute("C" + s + d, m_colorMatrix.GetCoefficient(s, d).ToString(CultureInfo.InvariantCulture));
            }
            XmlElement lut = Child(camera, "Lut");
            lut.SetAttribute("Activated", m_lutActivated.ToString());
            lut.SetAttribute("Position", Text(m_lutPos));

            XmlElement trigger = Child(camera, "Trigger");
            trigger.SetAttribute("Active", m_trigger.Active.ToString());
            trigger.SetAttribute("Mode", Text(m_trigger.Mode));
            trigger.SetAttribute("Invert", m_trigger.Invert.ToString());
            foreach (InputCtrlInfo pin in m_inputPins.Pins)
            {
                XmlElement el = Child(camera, "InputPin");
                el.SetAttribute("Mode", pin.InputMode.ToString());
                el.SetAttribute("Polarity", pin.Polarity.ToString());
            }
            foreach (OutputCtrlInfo pin in m_outputPins.Pins)
            {
                XmlElement el = Child(camera, "OutputPin");
                el.SetAttribute("Mode", pin.OutputMode.ToString());
                el.SetAttribute("Polarity", pin.Polarity.ToString());
                el.SetAttribute("State", pin.State.ToString());
            }
            return camera;
        }

        /// <summary>Applies a settings element; call under Lock. Bad content is refused.</summary>
        private void ApplySettings(XmlElement camera)
        {
            try
            {
                XmlElement format = (XmlElement)camera.SelectSingleNode("Format");
                if (format != null)
                {
                    uint dataBitRate = UInt(format, "DataBitRate");
                    if (!m_config.GigE && dataBitRate <= (uint)DataBitRateMax)
                        m_dataBitRate = (int)dataBitRate;
                    if (UInt(format, "Format") == 7)
                        SelectFreeMode(UInt(format, "Mode"), Parse<enUniColorCode>(format.GetAttribute("ColorCode")), true);
                    else
                        PrepareFixedGrab(UInt(format, "Format"), UInt(format, "Mode"), enUniFrameRate.UNI_FRATE_1_875);
                    m_aoi = FitAoi(UInt(format, "Left"), UInt(format, "Top"), UInt(format, "Width"), UInt(format, "Height"));
                    m_busLoad = Math.Max(10, Math.Min(1000u, UInt(format, "BusLoad")));
                }
                foreach (XmlElement el in camera.SelectNodes("Feature"))
                {
                    SimFeature f;
                    if (!m_features.TryGetValue(Parse<enUniFeature>(el.GetAttribute("Name")), out f) || !f.Persist)
                        continue;   // a feature this camera lacks
                    uint value = UInt(el, "Value");
                    enUniFeatureState state = Parse<enUniFeatureState>(el.GetAttribute("State"));
                    if (value < f.Min || value > f.Max || !f.Supports(state))
                        throw new FormatException(f.Id + ": state " + state + ", value " + value + " not possible");
                    f.Value = value;
                    f.State = state;
                }
                XmlElement hue = (XmlElement)camera.SelectSingleNode("Hue");
                if (hue != null && m_features.ContainsKey(enUniFeature.UF_FEATURE_COLOR_HUE))
                    m_hue = Math.Max(HueMin, Math.Min(HueMax, float.Parse(hue.GetAttribute("Value"), CultureInfo.InvariantCulture)));
                XmlElement matrix = (XmlElement)camera.SelectSingleNode("ColorCorrection");
                if (matrix != null && m_features.ContainsKey(enUniFeature.UF_FEATURE_COLOR_CORRECTION))
                {
                    ColorCorrectionMatrix ccm = new ColorCorrectionMatrix();
                    for (int s = 0; s < 3; s++)
                        for (int d = 0; d < 3; d++)
                            ccm.SetCoefficient(s, d, int.Parse(matrix.GetAttribute("C" + s + d), CultureInfo.InvariantCulture));
                    m_colorMatrix = ccm;
                }
                XmlElement lut = (XmlElement)camera.SelectSingleNode("Lut");
                if (lut != null)
                {
                    m_lutPos = Math.Min(LutTables - 1, UInt(lut, "Position"));
                    m_features[enUniFeature.LUT].Value = m_lutPos;
                    m_lutActivated = bool.Parse(lut.GetAttribute("Activated"));
                }
                XmlElement trigger = (XmlElement)camera.SelectSingleNode("Trigger");
                if (trigger != null)
                {
                    m_trigger = new TriggerCtrlInfo();
                    m_trigger.Active = bool.Parse(trigger.GetAttribute("Active"));
                    m_trigger.Mode = UInt(trigger, "Mode");
                    m_trigger.Invert = bool.Parse(trigger.GetAttribute("Invert"));
                }
                XmlNodeList inputs = camera.SelectNodes("InputPin");
                for (int i = 0; i < inputs.Count && i < m_inputPins.Count; i++)
                {
                    XmlElement el = (XmlElement)inputs[i];
                    m_inputPins.Pins[i] = new InputCtrlInfo { InputMode = Parse<enInputMode>(el.GetAttribute("Mode")), Polarity = bool.Parse(el.GetAttribute("Polarity")) };
                }
                XmlNodeList outputs = camera.SelectNodes("OutputPin");
                for (int i = 0; i < outputs.Count && i < m_outputPins.Count; i++)
                {
                    XmlElement el = (XmlElement)outputs[i];
                    m_outputPins.Pins[i] = new OutputCtrlInfo
                    {
                        OutputMode = Parse<enOutputMode>(el.GetAttribute("Mode")),
                        Polarity = bool.Parse(el.GetAttribute("Polarity")),
                        State = bool.Parse(el.GetAttribute("State")),
                    };
                }
            }
            catch (Exception ex)
            {
                if (ex is UniControlException)
                    throw;
                throw Refuse(UniReturnCode.BadData, "invalid settings: " + ex.Message);
            }
        }

        private static XmlElement Child(XmlElement parent, string name)
        {
            XmlElement el = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(el);
            return el;
        }

        private static string Text(uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static uint UInt(XmlElement el, string name)
        {
            return uint.Parse(el.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static T Parse<T>(string text)
        {
            return (T)Enum.Parse(typeof(T), text);
        }

        #endregion

        #region User profiles

        public uint UserProfile_Count { get { return UserProfileCount; } }
        public uint UserProfile_Current { get { lock (Lock) return m_profileCurrent; } }
        /// <summary>0 = OK, 1 = the channel cannot be written, 2 = the channel holds no profile.</summary>
        public uint UserProfile_ErrorStatus { get { lock (Lock) return m_profileError; } }

        /// <summary>Stores the settings in a channel (1..Count); runs for a while in the camera.</summary>
        public void UserProfile_Save(uint channel)
        {
            lock (Lock)
            {
                BeginProfileOperation();
                if (channel == 0 || channel > UserProfileCount)
                {
                    m_profileError = 1;
                    return;
                }
                string snapshot = WriteSettings(new XmlDocument(), true).OuterXml;
                StartProfileTimer(delegate
                {
                    m_profiles[channel] = snapshot;
                    m_profileCurrent = channel;
                });
            }
        }

        /// <summary>Loads a channel; 0 is the factory setting.</summary>
        public void UserProfile_Load(uint channel)
        {
            lock (Lock)
            {
                BeginProfileOperation();
                if (channel > UserProfileCount || (channel != 0 && m_profiles[channel] == null))
                {
                    m_profileError = 2;
                    return;
                }
                CheckIdle();
                StartProfileTimer(delegate
                {
                    if (channel == 0)
                        ResetCamera();
                    else
                        ApplySnapshot(m_profiles[channel]);
                    m_profileCurrent = channel;
                });
            }
        }

        private void BeginProfileOperation()
        {
            CheckOpen(true);
            if (m_profileTimer != null)
                throw Refuse(UniReturnCode.Busy, "a user profile operation is running");
            m_profileError = 0;
        }

        private void StartProfileTimer(Action work)
        {
            m_profileTimer = new Timer(delegate
            {
                lock (Lock)
                {
                    try
                    {
                        work();
                    }
                    catch (UniControlException)
                    {
                        m_profileError = 3;
                    }
                    m_profileTimer.Dispose();
                    m_profileTimer = null;
                }
            });
            m_profileTimer.Change(300, Timeout.Infinite);
        }

        private void ApplySnapshot(string snapshot)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(snapshot);
            ApplySettings(doc.DocumentElement);
        }

        #endregion
    }
}
