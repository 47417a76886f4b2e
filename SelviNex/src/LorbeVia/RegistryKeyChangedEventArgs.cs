/*
 * Copies the hive, key path and creation time out of a WMI registry change event into plain
 * read-only properties for event handlers.
 */
namespace LorbeVia
{
    using System;
    using System.Management;

    public class RegistryKeyChangedEventArgs : EventArgs
    {
// Variables
     private string m_hive;
     private string m_keyPath;
     private DateTime m_eventCreated;
// Constructors
        public RegistryKeyChangedEventArgs(ManagementBaseObject curObj)
        {
            m_hive = Convert.ToString(curObj["Hive"]);
            m_keyPath = Convert.ToString(curObj["KeyPath"]);
            // TIME_CREATED holds a Windows file time in 100-nanosecond ticks since 1601 UTC, which
            // FromFileTime converts to local time.
            m_eventCreated = DateTime.FromFileTime(
                Convert.ToInt64(curObj["TIME_CREATED"]));
        }

// Properties
        public string Hive {
            get {
                return m_hive;
            }
        }
        public string KeyPath {
            get {
                return m_keyPath;
            }
        }
        public DateTime EventCreated {
            get {
                return m_eventCreated;
            }
        }
    }
}
