/*
 * Base form for camera settings pages that keeps displayed values in step with a Camera. The
 * camera constructor subscribes to the camera's grabbing-state and settings-loaded events, then
 * arms a one-second WinForms timer. Derived pages override UpdateValuesFromCamera to refresh their
 * controls; the reason argument tells them what triggered the refresh. The timer runs only while
 * the form is visible and the camera is read-only or grabbing. Dispose removes both event
 * subscriptions.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.Windows.Forms;

namespace SelviNex
{
  /// <summary>
  /// Base form for camera settings pages.
  /// </summary>
  class CameraPageBase : System.Windows.Forms.Form
  {
    protected enum UpdateValuesReason
    {
      Init,
      SettingsLoaded,
      Timer
    }

    protected internal Camera m_camera;
    protected System.Drawing.Image m_image;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.Timer m_updateTimer;

    internal CameraPageBase(Camera camera)
    {
      m_camera = camera;
      m_camera.GrabbingStateChangedEvent += new Camera.GrabbingStateChangedHandler(OnGrabbingStateChangedEventInternal);
      m_camera.SettingsLoadedEvent += new Camera.SettingsLoadedHandler(OnSettingsLoadedEvent);
      InitializeComponent();
      // A read-only camera disables the page's controls, but the timer still runs for it, so its
      // values keep refreshing.
      Enabled = !m_camera.ReadOnly;

      // Must follow InitializeComponent, because m_updateTimer is only created there.
      EnableUpdateTimer();
    }

    /// <summary>
    /// Designer path: no camera, no event subscriptions and no timer start.
    /// </summary>
    protected CameraPageBase()
    {
      //
      // Required for Windows Form Designer support
      //
      m_camera = null;

      InitializeComponent();
    }

    public System.Drawing.Image Image
    {
      get
      {
        return m_image;
      }
      set
      {
        m_image = value;
      }
    }

    protected virtual void UpdateValuesFromCamera(UpdateValuesReason reason)
    {
    }

    private void OnGrabbingStateChangedEventInternal(GrabbingState state)
    {
      // Camera events may arrive off the UI thread; BeginInvoke re-enters this method
      // asynchronously on the form's thread before the timer or controls are touched.
      if (InvokeRequired)
      {
        BeginInvoke(new Camera.GrabbingStateChangedHandler(OnGrabbingStateChangedEventInternal), new object[] { state });
        return;
      }
      EnableUpdateTimer();
      OnGrabbingStateChangedEvent(state);
    }

    protected virtual void OnGrabbingStateChangedEvent(GrabbingState state)
    {
    }

    private void OnSettingsLoadedEvent()
    {
      UpdateValuesFromCamera(UpdateValuesReason.SettingsLoaded);
    }

    private void OnUpdateTimerInternal(object sender, EventArgs e)
    {
      // Hidden or minimized pages skip the refresh even while the timer ticks.
      if (Visible && WindowState != System.Windows.Forms.FormWindowState.Minimized)
      {
        OnUpdateTimer(sender, e);
      }
    }

    protected virtual void OnUpdateTimer(object sender, EventArgs e)
    {
      UpdateValuesFromCamera(UpdateValuesReason.Timer);
    }

    protected void OnVisibleChanged(object sender, EventArgs e)
    {
      EnableUpdateTimer();
    }

    private void EnableUpdateTimer()
    {
      if (!DesignMode)
      {
        // Example: visible, not read-only, GrabbingState Off gives a disabled timer; when grabbing
        // starts, the state event re-runs this and enables it.
        m_updateTimer.Enabled = Visible && (m_camera.ReadOnly || m_camera.GrabbingState != GrabbingState.Off);
      }
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Null only for designer-built pages; removing a fresh delegate works because delegates
        // compare by target and method.
        if (m_camera != null)
        {
          m_camera.GrabbingStateChangedEvent -= new Camera.GrabbingStateChangedHandler(OnGrabbingStateChangedEventInternal);
          m_camera.SettingsLoadedEvent -= new Camera.SettingsLoadedHandler(OnSettingsLoadedEvent);
        }
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_updateTimer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      //
      // m_updateTimer
      //
      this.m_updateTimer.Interval = 1000;
      this.m_updateTimer.Tick += new System.EventHandler(this.OnUpdateTimerInternal);
      //
      // CameraPageBase
      //
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "CameraPageBase";
      this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
