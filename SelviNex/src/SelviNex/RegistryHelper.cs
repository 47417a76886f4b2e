/*
 * Builds registry key paths under the current user's hive and opens or creates settings keys at
 * three levels: application settings, one camera, and one form type of that camera. Each path
 * extends the one above it, so camera keys sit under Settings\Cameras and form keys under their
 * camera's key.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace SelviNex
{
	/// <summary>
	/// Helper for working with Windows registry.
	/// </summary>
	public class RegistryHelper
	{
		public const int MaxCameraInfosInRegistry = 10;

		/// <summary>
		/// The constructor is private because every member is static, so no instance is ever
		/// needed.
		/// </summary>
		private RegistryHelper()
		{
		}

		#region Properties

		public static RegistryKey Hive
		{
			get { return Registry.CurrentUser; }
		}

		public static string SettingsKeyName
		{
			get { return "Software\\" + SelviNexler.ApplicationInfo.RegistryKeyName + "\\Settings"; }
		}

		public static string CamerasSettingsKeyName
		{
			get { return SettingsKeyName + @"\Cameras"; }
		}

		#endregion // Properties

		#region Methods

		internal static string GetCameraSettingsKeyName(Camera camera)
		{
			// The camera's FullName becomes the key segment, so two cameras with equal names share
			// one key.
			return CamerasSettingsKeyName + @"\" + camera.FullName;
		}

		internal static string GetCameraFormsSettingsKeyName(Camera camera, FormType formType)
		{
			return GetCameraSettingsKeyName(camera) + @"\" + formType;
		}

		/// <summary>
		/// OpenSubKey opens the key read-only and returns null when it is missing, while
		/// CreateSubKey creates any missing keys and opens for writing. The caller owns and
		/// disposes the returned key.
		/// </summary>
		public static RegistryKey OpenSettingsKey()
		{
			return Hive.OpenSubKey(SettingsKeyName);
		}

		public static RegistryKey CreateSettingsKey()
		{
			return Hive.CreateSubKey(SettingsKeyName);
		}

		internal static RegistryKey OpenCameraSettingsKey(Camera camera)
		{
			return Hive.OpenSubKey(GetCameraSettingsKeyName(camera));
		}

		internal static RegistryKey CreateCameraSettingsKey(Camera camera)
		{
			return Hive.CreateSubKey(GetCameraSettingsKeyName(camera));
		}

		internal static RegistryKey OpenCameraFormsSettingsKey(Camera camera, FormType formType)
		{
			return Hive.OpenSubKey(GetCameraFormsSettingsKeyName(camera, formType));
		}

		internal static RegistryKey CreateCameraFormsSettingsKey(Camera camera, FormType formType)
		{
			return Hive.CreateSubKey(GetCameraFormsSettingsKeyName(camera, formType));
		}

		#endregion // Methods
	}
} // namespace SelviNex
