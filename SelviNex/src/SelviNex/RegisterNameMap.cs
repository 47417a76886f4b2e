using System.Collections.Generic;

namespace SelviNex
{
    /// <summary>
    /// Maps register names to addresses and back. Several names may share one address; the name
    /// added first is returned for it.
    /// </summary>
    internal class RegisterNameMap
    {
        private Dictionary<string, uint> m_addresses = new Dictionary<string, uint>();
        private Dictionary<uint, string> m_names = new Dictionary<uint, string>();

        public RegisterNameMap()
        {
        }

        public void Add(string name, uint address)
        {
            m_addresses[name] = address;
            if (!m_names.ContainsKey(address))
                m_names.Add(address, name);
        }

        /// <summary>
        /// Returns null for an unknown address.
        /// </summary>
        public string GetName(uint address)
        {
            string name;
            m_names.TryGetValue(address, out name);
            return name;
        }

        public uint GetAddress(string name)
        {
            return m_addresses[name];
        }

        /// <summary>
        /// Returns a new array, which the caller may sort.
        /// </summary>
        public string[] GetNames()
        {
            return new List<string>(m_addresses.Keys).ToArray();
        }
    }
}
