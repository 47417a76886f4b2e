/*
 * Loads a native library through kernel32 and looks up exported functions by name. The constructor
 * throws if loading fails. GetProcAddress uses the stored handle, and the finalizer frees it after
 * garbage collection.
 */
using System;
using System.Runtime.InteropServices;

namespace MiviRio
{
    public class LibraryHandle
    {
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(String dllToLoad);

        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr hModule, String procedureName);

        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr hModule);

        public LibraryHandle(String strFileName)
        {
            m_hLibHandle =  LoadLibrary(strFileName);
            if (IntPtr.Zero == m_hLibHandle)
            {
                throw new Exception("Could not load library."); 
            }
        }
        ~LibraryHandle()
        {
            if (IntPtr.Zero != m_hLibHandle)
            {
                FreeLibrary(m_hLibHandle);
                m_hLibHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Throws rather than returning zero when the name is not exported, so a returned pointer
        /// is never IntPtr.Zero.
        /// </summary>
        public IntPtr GetProcAddress(String strProcName)
        {
            if (IntPtr.Zero == m_hLibHandle)
            { throw new Exception("No library handle available.");}

           

            IntPtr pProc;
            // The two-argument call goes to the kernel32 import, not back to this method.
            pProc = GetProcAddress(m_hLibHandle, strProcName);
            if (IntPtr.Zero == pProc)
            { throw new Exception("Could not get proc address.");}
            return pProc;
        }

        private IntPtr m_hLibHandle=IntPtr.Zero;
    }
}
