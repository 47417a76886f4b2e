/*
 * Holds debayering, multishot, buffer, bus-load and lookup-table-file settings and saves them to a
 * registry key or to an XML element. Setters are internal, so only the same assembly changes
 * values, and the readers fill the fields directly. Both stores use the same value names. In XML
 * each value is an AdditionalSetting child carrying a Name attribute and the value as text, found
 * by name on read with a default when absent. BusLoad is held in memory only; no reader or writer
 * handles it.
 */
using System;
using Microsoft.Win32;
using System.Xml;

namespace SelviNex
{
    public class AdditionalSettings
    {
        #region Private Fields

        /// <summary>
        /// Casting -1 gives a value outside the enum's named members that marks "no pattern
        /// chosen". It is the field's default and the fallback in both readers.
        /// </summary>
        private const AlliedVisionTech.UniFoundationNet.enUniBayerPattern UndefinedBayerPattern =
            unchecked((AlliedVisionTech.UniFoundationNet.enUniBayerPattern)(-1));

        private MiviRio.DebayerMethod m_debayerMethod;
        private AlliedVisionTech.UniFoundationNet.enUniBayerPattern m_debayerPattern =
            UndefinedBayerPattern;
        /// <summary>
        /// These defaults of 2 and 3 match the fallbacks used by ReadFromRegistry and ReadFromXml.
        /// </summary>
        private uint m_multishotCount = 2;
        private uint m_bufferCount = 3;
        private uint m_busLoad = 1000;

        private string m_lutFilename;
        private int m_lutFileColumnIndex;

        #endregion

        #region Constructors

        internal AdditionalSettings()
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Gets or sets Debayering method.
        /// </summary>
        public MiviRio.DebayerMethod DebayerMethod
        {
            get { return m_debayerMethod; }
            internal set { m_debayerMethod = value; }
        }

        /// <summary>
        /// Allows to get or set Debayer Pattern value.
        /// </summary>
        public AlliedVisionTech.UniFoundationNet.enUniBayerPattern DebayerPattern
        {
            get { return m_debayerPattern; }
            internal set { m_debayerPattern = value; }
        }

        /// <summary>
        /// Allows to get or set Multishot count.
        /// </summary>
        public uint MultishotCount
        {
            get { return m_multishotCount; }
            internal set
            {
                // Rejects 0 and 1. The readers assign the field directly, so this check runs only
                // through this setter.
                if (value < 2)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Multi shot value should be set to 2 at least.");
                }
                m_multishotCount = value;
            }
        }

        /// <summary>
        /// Allows to get or set Buffer count.
        /// </summary>
        public uint BufferCount
        {
            get { return m_bufferCount; }
            internal set { m_bufferCount = value; }
        }

        /// <summary>
        /// Allows to get or set Devices BusLoad.
        /// </summary>
        public uint BusLoad
        {
            get { return m_busLoad; }
            internal set { m_busLoad = value; }
        }



        public string LutFilename
        {
            get { return m_lutFilename; }
            internal set { m_lutFilename = value; }
        }

        public int LutFileColumnIndex
        {
            get { return m_lutFileColumnIndex; }
            internal set { m_lutFileColumnIndex = value; }
        }

        #endregion

        #region Public (protected) Members

        public virtual void ReadFromRegistry(RegistryKey regKey)
        {
            // Convert.ToUInt32 turns the boxed registry value into a uint; when the value is
            // missing, the boxed default 2 is used.
            m_multishotCount = Convert.ToUInt32(regKey.GetValue("MultishotCount", 2));
            m_bufferCount = Convert.ToUInt32(regKey.GetValue("FrameBufferCount", 3));
            // A missing value returns the boxed enum default, which the cast accepts as is. A
            // stored DWORD comes back as a boxed int and is unboxed straight to the enum.
            m_debayerMethod = (MiviRio.DebayerMethod)regKey.GetValue("DebayerMethod", MiviRio.DebayerMethod.E_DBM_NONE);
            m_debayerPattern = (AlliedVisionTech.UniFoundationNet.enUniBayerPattern)regKey.GetValue("DebayerPattern", UndefinedBayerPattern);

            m_lutFilename = Convert.ToString(regKey.GetValue("LutFilename", ""));
            m_lutFileColumnIndex = Convert.ToInt32(regKey.GetValue("LutFileColumnIndex", 0));
        }

        public virtual void WriteToRegistry(RegistryKey regKey)
        {
            regKey.SetValue("MultishotCount", m_multishotCount, RegistryValueKind.DWord);
            regKey.SetValue("FrameBufferCount", m_bufferCount, RegistryValueKind.DWord);
            regKey.SetValue("DebayerMethod", m_debayerMethod, RegistryValueKind.DWord); // value is signed integer
            regKey.SetValue("DebayerPattern", m_debayerPattern, RegistryValueKind.DWord); // value is signed integer

            // A null file name is written as an empty string, since the registry needs a value
            // here.
            regKey.SetValue("LutFilename", m_lutFilename == null ? "" : m_lutFilename, RegistryValueKind.String);
            regKey.SetValue("LutFileColumnIndex", m_lutFileColumnIndex, RegistryValueKind.DWord);
        }

        public virtual void ReadFromXml(XmlElement parentElement)
        {
            // XML text is parsed, so defaults are strings; the enum defaults go through int to
            // text, such as "-1" for the undefined pattern.
            m_multishotCount = Convert.ToUInt32(GetAdditionalSetting(parentElement, "MultishotCount", "2"));
            m_bufferCount = Convert.ToUInt32(GetAdditionalSetting(parentElement, "FrameBufferCount", "3"));
            m_debayerMethod = (MiviRio.DebayerMethod)Convert.ToInt32(GetAdditionalSetting(parentElement, "DebayerMethod", ((int)MiviRio.DebayerMethod.E_DBM_NONE).ToString()));
            m_debayerPattern = (AlliedVisionTech.UniFoundationNet.enUniBayerPattern)Convert.ToInt32(GetAdditionalSetting(parentElement, "DebayerPattern", ((int)UndefinedBayerPattern).ToString()));

            m_lutFilename = GetAdditionalSetting(parentElement, "LutFilename", "");
            m_lutFileColumnIndex = Convert.ToInt32(GetAdditionalSetting(parentElement, "LutFileColumnIndex", "0"));
        }

        public virtual void WriteToXml(XmlElement parentElement)
        {
            // Elements are only appended. Writing twice to one parent leaves duplicate entries,
            // and the reader then takes the first match.
            AddAdditionalSetting(parentElement, "MultishotCount", m_multishotCount);
            AddAdditionalSetting(parentElement, "FrameBufferCount", m_bufferCount);
            AddAdditionalSetting(parentElement, "DebayerMethod", (int)m_debayerMethod);
            AddAdditionalSetting(parentElement, "DebayerPattern", (int)m_debayerPattern);

            AddAdditionalSetting(parentElement, "LutFilename", m_lutFilename);
            AddAdditionalSetting(parentElement, "LutFileColumnIndex", m_lutFileColumnIndex);
        }

        #endregion

        #region Private Helpers

        // Additional operations for reading/writing AdditionalSettings element

        private string GetAdditionalSetting(XmlElement parentNode, string name, string defaultValue)
        {
            // Only direct children are searched, and non-element nodes such as text or comments
            // are skipped.
            foreach (XmlNode childNode in parentNode.ChildNodes)
            {
                if (childNode is XmlElement)
                {
                    XmlElement element = childNode as XmlElement;
                    if ((element.Name == "AdditionalSetting") && (element.GetAttribute("Name") == name))
                    {
                        // The first matching element wins. An empty element yields "", which
                        // numeric settings then fail to parse, while LutFilename keeps it as an
                        // empty name.
                        return element.InnerText;
                    }
                }
            }
            return defaultValue;
        }

        private void AddAdditionalSetting(XmlElement parentNode, string name, object value)
        {
            // The element is created from the parent's own document so that AppendChild can attach
            // it.
            XmlElement addSetting = parentNode.OwnerDocument.CreateElement("AdditionalSetting");
            addSetting.SetAttribute("Name", name);
            // Null becomes an empty element. For example, a null LutFilename is written as "" and
            // read back as "", not null.
            addSetting.InnerText = (value == null) ? "" : value.ToString();
            parentNode.AppendChild(addSetting);
        }

        #endregion
    }
}
