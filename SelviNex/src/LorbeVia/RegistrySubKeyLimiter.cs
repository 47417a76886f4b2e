using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;

namespace LorbeVia
{
    /// <summary>
    /// Utility class that makes sure a Registry key has no more than a certain
    /// amount of subkeys. When over the maximum amount of subkeys, the oldest subkeys are
    /// deleted.
    /// </summary>
    public class RegistrySubKeyLimiter : IDisposable
    {
        #region Private Types

        /// <summary>
        /// Contains the modification time and name for a subkey. This name and time pair is how
        /// we uniquely identify a subkey, so a list of these is sortable by modification
        /// time.
        /// 
        /// Note that this is very similar, but not the same as a <see cref="KeyValuePair<TKey,TValue>"/>.
        /// </summary>
        struct SubKeyListEntry : IComparable<SubKeyListEntry>
        {
            /// <summary>
            /// Initializes a new instance of <see cref="SubKeyListEntry"/> with the given modification time and subkey name.
            /// </summary>
            /// <param name="time">The modification time of the subkey.</param>
            /// <param name="name">The name of the subkey.</param>
            public SubKeyListEntry(DateTime time, string name)
            {
                m_time = time;
                m_name = name;
            }

            /// <summary>
            /// The modification time for a subkey.
            /// </summary>
            public DateTime Time { get { return m_time; } }

            /// <summary>
            /// The name of the subkey.
            /// </summary>
            public string Name { get { return m_name; } }

            /// <summary>
            /// Compares the modification time with another modification time.
            /// </summary>
            /// <param name="that">The object to compare to.</param>
            /// <returns>
            /// Less than zero if this instance is earlier than value. Zero if this instance is the same time as value. 
            /// Greater than zero if this instance is later than value.
            /// </returns>
            public int CompareTo(SubKeyListEntry that)
            {
                // Only the time is compared; equal times compare as equal, and List.Sort gives no
                // fixed order between them.
                return this.m_time.CompareTo(that.m_time);
            }

            private DateTime m_time;
            private string m_name;
        }
        #endregion

        #region Public API

        /// <summary>
        /// Initializes a new instance of <see cref="RegistrySubKeyLimiter"/> watching the given <paramref name="parentKeyPath"/>.
        /// </summary>
        /// <param name="hive">The registry hive for the watched key path.</param>
        /// <param name="parentKeyPath">The subkey path.</param>
        /// <param name="maxSubKeyCount">The maximum number of subkeys to allow.</param>
        public RegistrySubKeyLimiter(RegistryKey hive, string parentKeyPath, uint maxSubKeyCount)
        {
            m_hive = hive;
            m_parentKeyPath = parentKeyPath;
            m_maxSubKeyCount = maxSubKeyCount;

            // Remove any old stuff from the start
            // We do this now because the call to MonitorSubkeys() will put modification
            // times on the keys we want to leave.
            //
            RestrictSubKeyCount();

            // We always need to monitor the immediate subkeys
            //
            m_parentKeyMonitor = new RegistryKeyMonitor(m_hive.Name, parentKeyPath);
            // Subscribed before Start so no change raised at start-up is missed.
            m_parentKeyMonitor.RegistryKeyChanged += OnRegistry_ParentKeyChanged;
            m_parentKeyMonitor.Start();

            MonitorSubKeys();
        }

        ~RegistrySubKeyLimiter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Closes all connections to the hive held open by this instance of <see cref="RegistrySubKeyLimiter"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private Members

        /// <summary>
        /// The finalizer path leaves the monitors alone, since they may already have been
        /// finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_isDisposed)
            {
                if (disposing)
                {
                    m_parentKeyMonitor.Stop();

                    if (m_subKeyMonitor != null)
                    {
                        m_subKeyMonitor.Stop();
                    }
                }

                m_isDisposed = true;
            }
        }

        private void RestrictSubKeyCount()
        {
            // This is an extra paranoid lock to avoid any possible cycles of the same
            // class
            //
            m_internalRegistryChange = true;

            // CreateSubKey makes the parent key if absent and opens it writable, which
            // DeleteSubKeyTree needs.
            RegistryKey k = m_hive.CreateSubKey(m_parentKeyPath);
            string[] subKeys = k.GetSubKeyNames();

            // Nothing is read or deleted while the count is within the maximum.
            if (subKeys.Length > m_maxSubKeyCount)
            {
                // We have to delete some subkeys. To do so we make a list of all subkeys
                // by modification time, and delete the oldest until we reach the max 
                // count
                //
                List<SubKeyListEntry> subkeyList = new List<SubKeyListEntry>();

                foreach (string subKeyName in subKeys)
                {
                    RegistryKey subKey = k.OpenSubKey(subKeyName);

                    // Get the last modified time stored in the subkey
                    DateTime time = GetModificationTime(subKey);
                    subkeyList.Add(new SubKeyListEntry(time, subKeyName));

                    subKey.Close();
                }

                // Sorting by time
                subkeyList.Sort();

                // Delete the oldest subkeys until we're at the maximum
                //
                for (int i = 0; i < subKeys.Length - m_maxSubKeyCount; i++)
                {
                    k.DeleteSubKeyTree(subkeyList[i].Name);
                }
            }

            k.Close();
            m_internalRegistryChange = false;
        }

        private void MonitorSubKeys()
        {
            // Create a list of all key paths to watch for changes to modification
            // times
            //
            List<string> subKeyPaths = new List<string>();

            // Collects every descendant, not just immediate subkeys, so a change at any depth is
            // reported.
            AddSubkeyPaths(m_parentKeyPath, subKeyPaths);

            // If there are no keys to watch, we don't need to make a monitor
            //
            if (subKeyPaths.Count > 0)
            {
                // One monitor covers all collected paths; it is replaced whenever the parent key
                // changes.
                m_subKeyMonitor = new RegistryKeyMonitor(m_hive.Name, subKeyPaths.ToArray());
                m_subKeyMonitor.RegistryKeyChanged += OnRegistry_SubKeyChanged;
                m_subKeyMonitor.Start();
            }
        }

        private void OnRegistry_ParentKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // Ignore change if we're making it internally
            //
            if (!m_internalRegistryChange)
            {
                // Set so the timestamp writes and deletions below are not handled as outside
                // changes.
                m_internalRegistryChange = true;

                // Unregister events for all subkeys, because we're maybe adding new ones up
                // to the max, which we don't need to monitor.
                // 
                if (m_subKeyMonitor != null)
                {
                    // Stopped before stamping so our own writes to subkeys raise no events;
                    // MonitorSubKeys rebuilds it afterwards.
                    m_subKeyMonitor.Stop();
                }

                // If any new subkeys are made, put the modification time on them as well
                //
                RegistryKey k = m_hive.CreateSubKey(m_parentKeyPath);
                string[] subKeys = k.GetSubKeyNames();

                foreach (string subKeyName in subKeys)
                {
                    // Opened writable because a new subkey gets its timestamp written here.
                    RegistryKey subKey = k.CreateSubKey(subKeyName);

                    // See if this key is new by checking for the timestamp value
                    //
                    object o = subKey.GetValue(timeValueName);
                    // A missing timestamp value marks a subkey that appeared since the last pass.
                    if (o == null)
                    {
                        // New subkeys are stamped now, so they rank newest and survive the
                        // restriction that follows.
                        UpdateModificationTime(subKey);
                    }

                    subKey.Close();
                }

                k.Close();

                // Remember to do the actual removal of oldest subkeys
                //
                RestrictSubKeyCount();

                // Recreate the monitor for the new set of subkeys
                //
                MonitorSubKeys();

                m_internalRegistryChange = false;
            }
        }

        private void OnRegistry_SubKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // Ignore change if we're making it internally
            //
            if (!m_internalRegistryChange)
            {
                // Get the file path relative to the parent key path
                //
                int parentKeyIndex = e.KeyPath.IndexOf(m_parentKeyPath);
                // IndexOf rather than StartsWith, so a prefix ahead of the parent path in KeyPath
                // is tolerated.
                if (parentKeyIndex < 0)
                {
                    throw new Exception("Changed subkey '" + e.KeyPath + "' does not contain parent key '" + m_parentKeyPath + "'.");
                }

                // Move index past the parent key path and following '\'
                //
                parentKeyIndex += m_parentKeyPath.Length;
                // Example: parent "Software\App\Recent" and KeyPath
                // "...\Software\App\Recent\Item1\Sub" leave the index on 'I', the next '\' ends
                // the name, giving "Item1".
                if (e.KeyPath[parentKeyIndex] == '\\')
                {
                    parentKeyIndex++;
                }

                // Get the index of the next '\' after the parent key path, that means
                // the end of the immediate subkey name. If there is no next '\' it means
                // the event was sent from the immediate subkey itself.
                //
                int subKeyNameEndIndex = e.KeyPath.IndexOf('\\', parentKeyIndex);
                if (subKeyNameEndIndex < 0)
                {
                    subKeyNameEndIndex = e.KeyPath.Length;
                }

                // Retrive the name of the immediate subkey that sent the change
                //
                string subKeyName = e.KeyPath.Substring(parentKeyIndex, subKeyNameEndIndex - parentKeyIndex);

                // Now we change its timestamp
                //
                m_internalRegistryChange = true;
                // A change at any depth stamps the immediate subkey that owns it, so deep edits
                // also refresh its age; the key is opened writable for SetValue.
                RegistryKey subKey = m_hive.OpenSubKey(m_parentKeyPath + "\\" + subKeyName, true);
                if (subKey != null)
                {
                    UpdateModificationTime(subKey);
                    subKey.Close();
                }
                m_internalRegistryChange = false;
            }
        }

        private void AddSubkeyPaths(string parentKeyPath, List<string> subKeyPaths)
        {
            // OpenSubKey returns null for a missing key, which then adds no paths.
            RegistryKey parentKey = m_hive.OpenSubKey(parentKeyPath);

            if (parentKey == null)
            {
                return;
            }

            string[] subKeyNames = parentKey.GetSubKeyNames();

            foreach (string subKeyName in subKeyNames)
            {
                string subKeyPath = parentKeyPath + @"\" + subKeyName;

                subKeyPaths.Add(subKeyPath);

                // Recursively add subkeys of the subkeys
                //
                AddSubkeyPaths(subKeyPath, subKeyPaths);
            }
        }

        private DateTime GetModificationTime(RegistryKey regKey)
        {
            // GetValue returns null when the value is absent, which is handled as no timestamp.
            string modificationString = (string)regKey.GetValue(timeValueName);
            DateTime modificationTime;

            // If there isn't one yet, set it to 0.
            //
            if (String.IsNullOrEmpty(modificationString))
            {
                // Ticks 0 is the earliest DateTime, so subkeys with no stamp or an unreadable one
                // sort first and are deleted first.
                modificationTime = new DateTime(0);
            }
            else
            {
                try
                {
                    // Must use the same culture as UpdateModificationTime, or the stored text will
                    // not read back.
                    modificationTime = DateTime.Parse(modificationString, new CultureInfo("en-US"));
                }
                catch (FormatException)
                {
                    modificationTime = new DateTime(0);
                }
            }

            return modificationTime;
        }

        private void UpdateModificationTime(RegistryKey regKey)
        {
            // Local time in the en-US "G" pattern, which stops at whole seconds, so two changes in
            // the same second tie.
            regKey.SetValue(timeValueName, DateTime.Now.ToString("G", new CultureInfo("en-US")));
        }

        /// <summary>
        /// Shared by reader and writer; any subkey value with this name is treated as the stamp.
        /// </summary>
        const string timeValueName = "LastModificationTime";

        bool m_isDisposed;
        RegistryKey m_hive;
        string m_parentKeyPath;
        uint m_maxSubKeyCount;

        RegistryKeyMonitor m_parentKeyMonitor;
        RegistryKeyMonitor m_subKeyMonitor;

        bool m_internalRegistryChange;
        #endregion
    }
}
