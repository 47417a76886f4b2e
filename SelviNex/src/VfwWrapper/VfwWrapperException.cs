/*
 * Carries the name and integer result of a failed native call and formats both, with the result's
 * looked-up message, in ToString.
 */
using System;
using System.Security.Permissions;
using System.Security;

namespace VfwWrapper
{
	public class VfwWrapperException : Exception
	{
		String m_nativeFunction;
		int m_nativeResult;

		public VfwWrapperException( String message, String nativeFunction, int nativeResult )
			: base( message )
		{
			m_nativeFunction = nativeFunction;
			m_nativeResult = nativeResult;
		}

		public override String ToString()
		{
			// X8 prints eight hex digits, two's complement for negatives, so -1 gives FFFFFFFF.
			return ( base.Message + " (in function " + m_nativeFunction + ", result=0x" + m_nativeResult.ToString("X8") + " '" + Win32.GetICErrorMessage(m_nativeResult) + "')" );
		}
	}
}
