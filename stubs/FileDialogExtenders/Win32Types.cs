// Stand-in for the file-dialog extender library: the Win32Types enums its callers and
// Win32DataTypes.cs use.
using System;

namespace Win32Types
{
	public enum FileDialogType
	{
		OpenFileDlg,
		SaveFileDlg
	}

	/// <summary>
	/// View modes of the dialog's file list. The framework dialogs used by this stand-in have
	/// no view mode setting, so the value is only kept.
	/// </summary>
	public enum FolderViewMode
	{
		Default = 0x7028,
		Icon,
		SmallIcon,
		List,
		Details,
		Thumbnails,
		Title,
		Thumbstrip
	}

	/// <summary>
	/// SetWindowPos flags, as stored in WINDOWPOS.flags.
	/// </summary>
	[Flags]
	internal enum SWP_Flags
	{
		SWP_NOSIZE = 0x0001,
		SWP_NOMOVE = 0x0002,
		SWP_NOZORDER = 0x0004,
		SWP_NOACTIVATE = 0x0010,
		SWP_FRAMECHANGED = 0x0020,
		SWP_SHOWWINDOW = 0x0040,
		SWP_HIDEWINDOW = 0x0080,
		SWP_NOOWNERZORDER = 0x0200,

		SWP_DRAWFRAME = SWP_FRAMECHANGED,
		SWP_NOREPOSITION = SWP_NOOWNERZORDER
	}
}
