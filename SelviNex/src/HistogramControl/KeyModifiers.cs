using System;

namespace HistogramControl
{
	/// <summary>
	/// The modifier keys held down while the mouse wheel turns.
	/// </summary>
	[Flags]
	public enum KeyModifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4
	}
}
