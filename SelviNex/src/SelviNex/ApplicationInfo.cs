using System.Reflection;
using System.Windows.Forms;

namespace SelviNex
{
    /// <summary>
    /// Holds the application's name and the registry key name under which its settings are stored.
    /// </summary>
    public class ApplicationInfo
    {
        #region Private Fields

        private string m_name;
        private string m_registryKeyName;

        #endregion

        #region Constructors

        public ApplicationInfo(string name, string registryKeyName)
        {
            m_name = name;
            m_registryKeyName = registryKeyName;
        }

        public ApplicationInfo()
            : this("", "")
        {
            // Name must be set before RegistryKeyName, which is built from it. For example,
            // company name C and assembly name App give the key "C\App". A host that is not a
            // managed program has no entry assembly; this library's name stands in for it.
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            Name = entryAssembly.GetName().Name;
            RegistryKeyName = Application.CompanyName + "\\" + Name;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Allows to get or set application name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Allows to get or set registry key name that is used 
        /// to store application settings.
        /// </summary>
        public string RegistryKeyName
        {
            get { return m_registryKeyName; }
            set { m_registryKeyName = value; }
        }

        #endregion
    }

}
