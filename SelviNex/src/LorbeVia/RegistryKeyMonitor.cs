/*
 * Watches one hive for changes to any of several registry keys through a WMI event query and
 * republishes each arrival as RegistryKeyChanged. The constructors build a WQL query against
 * root\default from the hive and key paths. The caller then starts the watcher through the
 * inherited ManagementEventWatcher methods. Each arrived event is wrapped in
 * RegistryKeyChangedEventArgs before handlers see it.
 */
namespace LorbeVia
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    using System.Management;
    using System.Windows.Forms;
    using System.Security.Principal;
    using Microsoft.Win32;

    /// <summary>
    /// This class can be used to receive notifications about registry key
    /// changes. It's not the most performant way, but it's quite simple to
    /// use. It only works on 2000 or higher, though, and need administrator
    /// privileges.
    /// 
    /// Once a registry key is changed, the RegistryKeyChanged event is raised.
    /// </summary>
    public class RegistryKeyMonitor : ManagementEventWatcher
    {
        #region Constants

        /// <summary>
        /// Doubled braces survive the first String.Format as a literal {0}, which a second format
        /// later fills with KeyPath.
        /// </summary>
        private const string conditionStringTemplate = "{{0}} = '{0}' OR ";
        private const string queryStringTemplate =
            "SELECT * FROM RegistryKeyChangeEvent " +
            "WHERE Hive = '{0}' AND ({1})";

        #endregion // Constants

        #region Events

        public event EventHandler<RegistryKeyChangedEventArgs>
            RegistryKeyChanged;

        #endregion // Events

        #region Constructors

        public RegistryKeyMonitor(string hive, string[] keyPaths)
        {
            Query.QueryLanguage = "WQL";
            Scope.Path.NamespacePath = @"root\default";
            Query.QueryString = BuildQueryString(hive, keyPaths);
            EventArrived += this.OnManagementEventWatcher_EventArrived;
        }

        public RegistryKeyMonitor(string hive, string keyPath)
            : this(hive, new string[] { keyPath })
        {
        }

        public RegistryKeyMonitor(RegistryKey hive, string[] keyPaths)
            : this(hive.Name, keyPaths)
        {
        }

        public RegistryKeyMonitor(RegistryKey hive, string keyPath)
            : this(hive.Name, new string[] { keyPath })
        {
        }

        #endregion // Constructors

        #region Helper Methods

        private string BuildQueryString(string hive, string[] keyPaths)
        {
            // HKEY_CURRENT_USER is rewritten as HKEY_USERS, with each path prefixed by the current
            // user's SID, before any escaping.
            SimulateHKeyCurrentUser(ref hive, ref keyPaths);
            string condition = this.BuildConditionString(keyPaths);
            // Example: hive HKEY_LOCAL_MACHINE with paths SOFTWARE\A and SOFTWARE\B gives WHERE
            // Hive = 'HKEY_LOCAL_MACHINE' AND (KeyPath = 'SOFTWARE\\A' OR KeyPath =
            // 'SOFTWARE\\B').
            condition = String.Format(condition, "KeyPath");
            string query = String.Format(queryStringTemplate,
                EscapeWqlString(hive), condition);
            return query;
        }

        private static string EscapeWqlString(string value)
        {
            if (value == null) {
                return "";
            }
            // Backslashes are doubled before quotes are escaped, so the backslash added in front
            // of a quote is not doubled again.
            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        private void SimulateHKeyCurrentUser(ref string hive,
            ref string[] keyPaths)
        {
            // The match is exact and case-sensitive, which the Name of Registry.CurrentUser
            // satisfies.
            if (hive.Equals(@"HKEY_CURRENT_USER")) {
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                hive = @"HKEY_USERS";
                for (int i = 0; i < keyPaths.Length; i++) {
                    keyPaths[i] = wi.User.Value + @"\" + keyPaths[i];
                }
            }
        }

        private string BuildConditionString(string[] keyPaths)
        {
            StringBuilder conditionString = new StringBuilder();
            foreach (string keyPath in keyPaths) {
                // Braces in a path are doubled so the later String.Format with KeyPath treats them
                // as literal text.
                string escapedKeyPath = EscapeWqlString(keyPath)
                    .Replace("{", "{{").Replace("}", "}}");
                conditionString.Append(
                    String.Format(conditionStringTemplate, escapedKeyPath));
            }
            // Drops the trailing " OR " after the last condition. keyPaths must hold at least one
            // entry, since with none the start index is negative and Remove throws.
            conditionString.Remove(conditionString.Length - " OR ".Length,
                " OR ".Length);

            return conditionString.ToString();
        }

        #endregion // Helper Methods

        #region Event Handlers

        private void OnManagementEventWatcher_EventArrived(object sender,
            EventArrivedEventArgs e)
        {
            // NewEvent carries the Hive, KeyPath and TIME_CREATED properties that the event args
            // read by name.
            RegistryKeyChangedEventArgs args =
                new RegistryKeyChangedEventArgs(e.NewEvent);

            if (this.RegistryKeyChanged != null) {
                this.RegistryKeyChanged(this, args);
            }
        }

        #endregion // Event Handlers
    }
}
