/*
 * Managed copies of the Win32 POINT, RECT and WINDOWPOS structures with sequential layout, so
 * their fields keep native order for marshalling. DebuggerStepThrough makes the debugger step over
 * their small members. RECT adds location, size and text helpers.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Security;
using System.Resources;

namespace Win32Types
{
	#region POINT

	[StructLayout(LayoutKind.Sequential)]
	[System.Diagnostics.DebuggerStepThrough]
	internal struct POINT
	{
		public int x;
		public int y;

		public POINT(int x, int y) { this.x = x; this.y = y; }

		public POINT(Point point)
		{
			this.x = point.X;
			this.y = point.Y;
		}
	}

	#endregion POINT

	#region RECT

	[StructLayout(LayoutKind.Sequential)]
	[System.Diagnostics.DebuggerStepThrough]
	internal struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;


		public POINT Location
		{
			get { return new POINT(this.left, this.top); }
			set
			{
				// Moving the location keeps the size, e.g. left 10, right 50 and new x 30 give
				// right 50 - (10 - 30) = 70, so the width stays 40.
				this.right -= (this.left - value.x);
				this.bottom -= (this.top - value.y);
				this.left = value.x;
				this.top = value.y;
			}
		}

		internal uint Width
		{
			// The absolute difference keeps the width positive even when right is less than left.
			get { return (uint)Math.Abs(this.right - this.left); }
			set { this.right = this.left + (int)value; }
		}

		internal uint Height
		{
			get { return (uint)Math.Abs(this.bottom - this.top); }
			set { this.bottom = this.top + (int)value; }
		}

		public override string ToString()
		{
			return this.left + ":" + this.top + ":" + this.right + ":" + this.bottom;
		}
	}

	#endregion RECT

	#region WINDOWPOS

	[System.Diagnostics.DebuggerStepThrough]
	[StructLayout(LayoutKind.Sequential)]
	internal struct WINDOWPOS
	{
		public IntPtr hwnd; //HWND
		public IntPtr hwndAfter; //HWND
		public int x;					   // long
		public int y;					   // long
		public int cx;					   // long
		public int cy;					   // long
		/// <summary>
		/// The flags are cast to SWP_Flags so ToString shows flag names instead of a number.
		/// </summary>
		public uint flags;				 // UINT (SWP_Flags)

		public override string ToString()
		{
			return
				this.x + ":" +
				this.y + ":" +
				this.cx + ":" +
				this.cy + ":" +
				((SWP_Flags)this.flags).ToString();
		}
	}

	#endregion WINDOWPOS
}
