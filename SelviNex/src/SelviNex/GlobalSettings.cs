using Microsoft.Win32;

namespace SelviNex
{
  /// <summary>
  /// This class holds some global application settings.
  /// </summary>
  public class GlobalSettings
  {
    #region Constructor

    // We don't want somebody to accidentally create this class (only our Camera class should
    // be able to do so).
    internal GlobalSettings()
    { }

    #endregion // Constructor

    #region Properties

    /// <summary>
    /// Gets the grab timeout in milliseconds.
    /// </summary>
    public uint GrabTimeout
    {
      get { return m_grabTimeout; }
    }

    /// <summary>
    /// Gets the frame update interval in milliseconds.
    /// </summary>
    public uint FrameUpdateInterval
    {
      get { return m_frameUpdateInterval; }
    }

    /// <summary>
    /// Gets the counter update interval in milliseconds.
    /// </summary>
    public uint CounterUpdateInterval
    {
      get { return m_counterUpdateInterval; }
    }

    #endregion // Properties

    #region Public Methods

    /// <summary>
    /// Reads the application settings from the registry.
    /// </summary>
    public virtual void ReadFromRegistry()
    {
      // Open settings key.
      RegistryKey key = RegistryHelper.OpenSettingsKey();
      // With no settings key, all three take the built-in defaults; with a key, each missing value
      // falls back to the same number through GetValue, so keep both sets of defaults in sync.
      if (key == null)
      {
        // No settings yet: Take over default values.
        m_grabTimeout           = 500;
        // 40 ms between frame updates gives 1000 / 40 = 25 updates per second.
        m_frameUpdateInterval   = 40;
        m_counterUpdateInterval = 500;
        return;
      }

      // Grab timeout
      m_grabTimeout = System.Convert.ToUInt32(key.GetValue("GrabTimeout", 500));

      // Frame update interval
      m_frameUpdateInterval = System.Convert.ToUInt32(key.GetValue("FrameUpdateInterval", 40));

      // Counter Update Interval
      m_counterUpdateInterval = System.Convert.ToUInt32(key.GetValue("CounterUpdateInterval", 500));
    }

    /// <summary>
    /// Writes the application settings to the registry.
    /// </summary>
    public virtual void WriteToRegistry()
    {
      // Create settings key.
      RegistryKey key = RegistryHelper.CreateSettingsKey();

      // Grab timeout
      key.SetValue("GrabTimeout", m_grabTimeout, RegistryValueKind.DWord);

      // Frame update interval
      key.SetValue("FrameUpdateInterval", m_frameUpdateInterval, RegistryValueKind.DWord);

      // Counter update interval
      key.SetValue("CounterUpdateInterval", m_counterUpdateInterval, RegistryValueKind.DWord);
    }

    #endregion // Public Methods

    #region Member Variables

    /// <summary>
    /// All three stay 0 until ReadFromRegistry runs, because the constructor sets nothing.
    /// </summary>
    private uint m_grabTimeout;         // in ms
    private uint m_frameUpdateInterval; // in ms
    private uint m_counterUpdateInterval; // in ms

    #endregion // Member Variables
  }
}
