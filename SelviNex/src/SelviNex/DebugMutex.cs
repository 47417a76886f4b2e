using System.Diagnostics;
using System.Threading;

namespace SelviNex
{
    /// <summary>
    /// A named cross-thread lock. Lock returns a token that Release takes back; in debug builds
    /// the owner is traced.
    /// </summary>
    internal class DebugMutex
    {
        private readonly string m_name;
        private readonly object m_sync = new object();

        public DebugMutex(string name)
        {
            m_name = name;
        }

        public object Lock()
        {
            Monitor.Enter(m_sync);
            Debug.WriteLine(m_name + " locked by thread " + Thread.CurrentThread.ManagedThreadId);
            return m_sync;
        }

        public void Release(object lockToken)
        {
            Debug.WriteLine(m_name + " released by thread " + Thread.CurrentThread.ManagedThreadId);
            Monitor.Exit(lockToken);
        }
    }
}
