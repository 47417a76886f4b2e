/*
 * Shows the live image stream of one Camera in a window and lets the user start and stop grabbing
 * (single, multi or continuous), save the current image, record video, load and save settings,
 * reset the camera, and open full-screen and histogram windows. Camera events can arrive off the
 * UI thread, so the handlers re-post themselves with BeginInvoke; the frame handlers keep a
 * counter so at most one such post is pending at a time. UpdateControls recomputes every enabled
 * and checked state from the grabbing state, m_initialImageShown and which child windows are open,
 * and it runs after almost every state change. The constructor subscribes to the camera events and
 * OnFormClosed removes them again; it also stores whether the histogram was open, and OnFormShown
 * reads that back. While the full-screen window exists, frames go to it and the picture box shows
 * the camera's idle image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Security;
using System.Diagnostics;
using System.Net.NetworkInformation;
using LorbeVia;
using MiviRio;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using AlliedVisionTech.UniControlNet;
using HistogramControl;
using Dalvador.Controls;

namespace SelviNex
{
    internal partial class CameraImageForm : Form, ICameraFormBase
    {
        #region Public Delegates

        /// <summary>
        /// Signature used by OnCameraLost to post a call to itself onto the UI thread.
        /// </summary>
        public delegate void OnCameraLostDelegate();

        #endregion

        #region Public Events

        /// <summary>
        /// Raised by OnCameraSettings with FormType.SettingsForm when the user picks Settings; if
        /// no handler is attached, that click does nothing.
        /// </summary>
        public event FormLinkClickedEventHandler OnFormLinkClicked;

        #endregion

        #region Public Properties (ICameraFormBase properties implementation)

        public Camera Camera
        {
            get { return m_camera; }
        }

        public Form Form
        {
            get { return this; }
        }

        public FormType FormType
        {
            get { return FormType.ImageForm; }
        }

        /// <summary>
        /// False while the full-screen window is open.
        /// </summary>
        public bool ShowAllowed
        {
            get { return m_imageFullScreenForm == null; }
        }

        /// <summary>
        /// True from construction until OnFormShown; OnFormClosed sets it back to true.
        /// </summary>
        public bool Closed
        {
            get { return m_closed; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// When enabling, only FormType.SettingsForm is accepted, and any other type throws. The
        /// separator and Settings entry are inserted right after the Reset item in the Camera menu
        /// and right after the save-image button on the toolbar. For example, if Reset sits at
        /// index 8, the separator goes to 9 and Settings to 10. When disabling, None and
        /// SettingsForm both remove the four items, and any other type throws.
        /// </summary>
        public void EnableFormLink(FormType formType, bool enable)
        {
            if (enable)
            {
                if (formType != FormType.SettingsForm)
                {
                    throw new Exception("It is not allowed to link to other form types than FormType.SettingsForm.");
                }
                // Positions are taken relative to existing items, so the inserts follow Reset and
                // the save button wherever they currently sit.
                int index = m_cameraToolStripMenuItem.DropDownItems.IndexOf(m_resetToolStripMenuItem);
                m_cameraToolStripMenuItem.DropDownItems.Insert(index + 1, m_sepSettingsMenuItem);
                m_cameraToolStripMenuItem.DropDownItems.Insert(index + 2, m_settingsToolStripMenuItem);
                index = m_toolStrip.Items.IndexOf(m_btnSaveImage);
                m_toolStrip.Items.Insert(index + 1, m_sepSettingsButton);
                m_toolStrip.Items.Insert(index + 2, m_btnSettings);
            }
            else
            {
                // None is handled the same as SettingsForm, so "no link" removes the settings
                // entries too.
                switch (formType)
                {
                    case FormType.None:
                    case FormType.SettingsForm:
                        m_cameraToolStripMenuItem.DropDownItems.Remove(m_settingsToolStripMenuItem);
                        m_cameraToolStripMenuItem.DropDownItems.Remove(m_sepSettingsMenuItem);
                        m_toolStrip.Items.Remove(m_btnSettings);
                        m_toolStrip.Items.Remove(m_sepSettingsButton);
                        break;
                    default:
                        throw new Exception("It is not allowed to remove a link to other form types than FormType.SettingsForm.");
                }
            }
        }

        /// <summary>
        /// Hides Form.ShowDialog, so the OK/Cancel row only becomes visible when the dialog is
        /// opened through this type. The constructor leaves those buttons hidden and disabled.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            this.PrepareModalDialog(true);
            return base.ShowDialog();
        }

        /// <summary>
        /// A modeless show through the interface keeps the OK/Cancel buttons hidden, as the
        /// constructor left them.
        /// </summary>
        void ICameraFormBase.Show()
        {
            base.Show();
        }

        void ICameraFormBase.Hide()
        {
            this.Hide();
        }

        void ICameraFormBase.Close()
        {
            this.Close();
        }
        #endregion

        #region Camera events handling

        /// <summary>
        /// The image source and event publisher; the form subscribes in the constructor and
        /// unsubscribes in OnFormClosed.
        /// </summary>
        private Camera m_camera;
        /// <summary>
        /// Non-null exactly while the full-screen window is open. OnFrameReady sends frames there
        /// instead of to the picture box, and OnFullScreenFormClosed resets it to null.
        /// </summary>
        private ImageFullScreenForm m_imageFullScreenForm = null;
        private HistogramControl.HistogramForm m_histogramForm = null;
        /// <summary>
        /// A single buffer reused for every frame; UpdateHistogram fills it through
        /// Camera.ProcessDisplayImageData.
        /// </summary>
        HistogramControl.HistogramHelper.HistogramData m_histogramData = new HistogramControl.HistogramHelper.HistogramData();
        /// <summary>
        /// Number of frame-ready posts still waiting on the UI queue. Zero means a new post may be
        /// queued, so a burst of frames collapses into one UI update.
        /// </summary>
        private uint m_nFrameReadyGuiEventCount = 0;
        /// <summary>
        /// Same role as m_nFrameReadyGuiEventCount, but for frame-counter updates.
        /// </summary>
        private uint m_nFrameCounterGuiEventCount = 0;
        private FormLocationHandler m_formLocationHandler;
        private FormLocationHandler m_histogramFormLocationHandler;
        /// <summary>
        /// True until the first real frame is displayed. While it is true, the idle image shows on
        /// white, the size-mode items are disabled and saving is disabled.
        /// </summary>
        private bool m_initialImageShown = true;
        private bool m_closed = true;
        private ToolTipProvider m_toolTipProvider = ToolTipProviderFactory.CreateToolTipProvider();
        /// <summary>
        /// Starts as the camera's full name with no folder or extension. Save As replaces it, and
        /// OnViewSaveImage may strip its extension.
        /// </summary>
        private string m_imageFilename = null;
        /// <summary>
        /// Null until the user has saved through Save As once. After that, OnViewSaveImage saves
        /// silently with this format.
        /// </summary>
        private ImageFormat m_imageFileFormat = null;
        private RecordingOptionsForm m_recordingOptionsForm = new RecordingOptionsForm();
        /// <summary>
        /// Non-null only while a conversion progress dialog exists;
        /// OnVideoConversionProgressTimer_Tick stops its timer once this is null.
        /// </summary>
        private ProgressForm m_videoConversionProgressForm = null;

        /// <summary>
        /// May be called from any thread. Off the UI thread it posts itself asynchronously and
        /// returns; on the UI thread it closes the form, which runs OnFormClosed and its
        /// unsubscribing.
        /// </summary>
        public void OnCameraLost()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnCameraLostDelegate(OnCameraLost));
            }
            else
            {
                this.Close();
            }
        }

        #endregion

        /// <summary>
        /// Frame events are subscribed first. The controls are then built, the recording indicator
        /// and the OK/Cancel row are hidden, and the idle image is shown in Zoom mode. The window
        /// position is restored, the remaining camera events are subscribed, and UpdateControls
        /// sets the initial states.
        /// </summary>
        internal CameraImageForm(Camera camera)
        {
            m_camera = camera;

            m_camera.FrameReadyEvent += new Camera.FrameReadyHandler(OnFrameReady);
            m_camera.FrameCounterChanged += new Camera.FrameCounterChangedHandler(OnFrameCounterChanged);

            this.InitializeComponent();
            // Stays hidden until OnVideoManager_RecordingStateChanged reports that recording is
            // running.
            this.m_recordVideoToolStripLabel.Visible = false;

            m_imageFilename = m_camera.FullName;
            m_toolTipProvider.SetToolTip(this.m_frameCountToolStripStatusValue, "Count of received good frames in relation to \r\nreceived dropped frames.");
            m_toolTipProvider.SetToolTip(this.m_frameRateToolStripStatusValue, "Current frames per second for received good \r\nframes in relation to frames per second \r\nfor total frames (incl. dropped frames).");
            m_toolTipProvider.SetToolTip(this.m_recordVideoToolStripLabel, "Recording video.");

            // Modeless by default; only the ShowDialog override reveals the buttons.
            this.PrepareModalDialog(false);
            this.m_pbCameraImage.Image = m_camera.IdleImage;
            // Zoom fits the idle image to the panel; the first frame in OnFrameReady switches to
            // CenterImage.
            this.ChangeSizeMode(PictureBoxSizeMode.Zoom);

            // The key is built from the camera and FormType, so each camera's image window
            // remembers its own position.
            this.m_formLocationHandler = new FormLocationHandler(RegistryHelper.Hive, RegistryHelper.GetCameraFormsSettingsKeyName(m_camera, this.FormType));
            this.m_formLocationHandler.HandleForm(this);

            this.m_camera.GrabbingStateChangedEvent += new Camera.GrabbingStateChangedHandler(OnGrabbingStateChanged);
            this.m_camera.DataBitRateChangedEvent += new Camera.DataBitRateChangedHandler(OnDataBitRateChangedEvent);
            this.m_camera.TriggerConfigurationChangedEvent += new Camera.TriggerConfigurationChangedHandler(OnTriggerConfigurationChangedEvent);
            this.m_camera.NetworkPacketSizeChangedEvent += new Camera.NetworkPacketSizeChangedHandler(OnNetworkPacketSizeChangedEvent);
            this.m_camera.VideoManager.EnabledChanged += new EventHandler(OnVideoManager_EnabledChanged);
            this.m_camera.VideoManager.RecordingStateChanged += new EventHandler(OnVideoManager_RecordingStateChanged);
            this.UpdateControls();
        }

        #region GUI events

        /// <summary>
        /// The picture box background is white while the idle image is shown and turns light gray
        /// once frames arrive.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            this.Text = m_camera.FullName;
            this.m_pbCameraImage.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Sets Enabled only when it differs, and only for menu items and Actions; any other object
        /// type is ignored.
        /// </summary>
        private void EnableControl(object ctrl, bool enable)
        {
            if (ctrl is ToolStripMenuItem)
            {
                if ((ctrl as ToolStripMenuItem).Enabled != enable)
                {
                    (ctrl as ToolStripMenuItem).Enabled = enable;
                }
            }
            else if (ctrl is Dalvador.Controls.Action)
            {
                if ((ctrl as Dalvador.Controls.Action).Enabled != enable)
                {
                    (ctrl as Dalvador.Controls.Action).Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Same pattern as EnableControl, for the Checked state.
        /// </summary>
        private void CheckControl(object ctrl, bool check)
        {
            if (ctrl is ToolStripMenuItem)
            {
                if ((ctrl as ToolStripMenuItem).Checked != check)
                {
                    (ctrl as ToolStripMenuItem).Checked = check;
                }
            }
            else if (ctrl is Dalvador.Controls.Action)
            {
                if ((ctrl as Dalvador.Controls.Action).Checked != check)
                {
                    (ctrl as Dalvador.Controls.Action).Checked = check;
                }
            }
        }

        /// <summary>
        /// Off the UI thread, the first frame posts this method and raises the counter to 1. Later
        /// frames are dropped until the post runs and lowers the counter to 0 again. For example,
        /// if frames A, B and C arrive quickly, only A queues a UI call, and that call shows the
        /// newest buffer.
        /// </summary>
        private void OnFrameReady()
        {
            if (InvokeRequired)
            {
                if (m_nFrameReadyGuiEventCount == 0)
                {
                    m_nFrameReadyGuiEventCount++;
                    BeginInvoke(new Camera.FrameReadyHandler(this.OnFrameReady));
                }
                return;
            }
            // On the first frame only: switch to a gray background and CenterImage, clear the
            // flag, and refresh controls so size modes and saving become available.
            if (m_initialImageShown)
            {
                this.m_pbCameraImage.BackColor = Color.LightGray;
                if (m_imageFullScreenForm != null)
                {
                    m_imageFullScreenForm.BackColor = Color.LightGray;
                }
                ChangeSizeMode(PictureBoxSizeMode.CenterImage);
                m_initialImageShown = false;
                UpdateControls();
            }
            // Runs on every displayed frame before DisplayBitmap is read and assigned.
            m_camera.SwapImageBuffer();
            // Frames go to whichever view is active; while in full screen, the picture box keeps
            // the idle image that OnViewFullScreen set.
            if (m_imageFullScreenForm == null)
            {
                m_pbCameraImage.Image = m_camera.DisplayBitmap;
            }
            else
            {
                m_imageFullScreenForm.Image = m_camera.DisplayBitmap;
            }
            // Does nothing unless the histogram window is open.
            UpdateHistogram();
            // Lets the next camera frame queue another UI call. The counter is a uint, and
            // OnGrabbingStateChanged resets it to 0 whenever grabbing starts.
            m_nFrameReadyGuiEventCount--;
        }

        /// <summary>
        /// Throttled the same way as OnFrameReady: at most one pending post, with extra
        /// notifications dropped until it runs.
        /// </summary>
        private void OnFrameCounterChanged()
        {
            if (InvokeRequired)
            {
                if (m_nFrameCounterGuiEventCount == 0)
                {
                    m_nFrameCounterGuiEventCount++;
                    BeginInvoke(new Camera.FrameCounterChangedHandler(this.OnFrameCounterChanged));
                }
                return;
            }
            UpdateFrameCounter();
            m_nFrameCounterGuiEventCount--;
        }

        /// <summary>
        /// Reopens the histogram only if the per-camera registry key exists and its "Open" value
        /// converts to true; a missing key or value leaves it closed.
        /// </summary>
        private void OnFormShown(object sender, EventArgs e)
        {
            m_closed = false;
            string name = GetHistogramFormRegistryKeyName();
            Microsoft.Win32.RegistryKey key = RegistryHelper.Hive.OpenSubKey(name);
            if (key != null)
            {
                if (Convert.ToBoolean(key.GetValue("Open", false)))
                {
                    OpenHistogramForm();
                }
            }
        }

        /// <summary>
        /// The "Open" flag (1 or 0) is written before the histogram is closed, because its closed
        /// handler sets m_histogramForm to null. The child windows are then closed and every camera
        /// and VideoManager handler is removed. Removing with a new delegate works because
        /// delegates compare equal by target and method.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            string name = GetHistogramFormRegistryKeyName();
            Microsoft.Win32.RegistryKey key = RegistryHelper.Hive.CreateSubKey(name);
            key.SetValue("Open", Convert.ToInt32(m_histogramForm != null));
            if (m_imageFullScreenForm != null)
            {
                m_imageFullScreenForm.Close();
            }
            if (m_histogramForm != null)
            {
                m_histogramForm.Close();
            }
            m_camera.FrameReadyEvent -= new Camera.FrameReadyHandler(OnFrameReady);
            m_camera.FrameCounterChanged -= new Camera.FrameCounterChangedHandler(OnFrameCounterChanged);
            m_camera.GrabbingStateChangedEvent -= new Camera.GrabbingStateChangedHandler(OnGrabbingStateChanged);
            m_camera.DataBitRateChangedEvent -= new Camera.DataBitRateChangedHandler(OnDataBitRateChangedEvent);
            m_camera.TriggerConfigurationChangedEvent -= new Camera.TriggerConfigurationChangedHandler(OnTriggerConfigurationChangedEvent);
            m_camera.NetworkPacketSizeChangedEvent -= new Camera.NetworkPacketSizeChangedHandler(OnNetworkPacketSizeChangedEvent);
            m_camera.VideoManager.EnabledChanged -= new EventHandler(OnVideoManager_EnabledChanged);
            m_camera.VideoManager.RecordingStateChanged -= new EventHandler(OnVideoManager_RecordingStateChanged);
            if (!m_closed)
            {
                m_closed = true;
            }
        }

        /// <summary>
        /// The full-screen and histogram windows follow this form's visibility, so hiding the image
        /// window hides them too.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (m_imageFullScreenForm != null)
            {
                m_imageFullScreenForm.Visible = this.Visible;
            }
            if (m_histogramForm != null)
            {
                m_histogramForm.Visible = this.Visible;
            }
        }

        /// <summary>
        /// Only one full-screen window can exist. It opens on the screen holding this form, falling
        /// back to the primary screen. It takes this form's title, current image, draw mode and a
        /// background matching whether a frame has arrived yet. Bounds are set after Show so the
        /// window covers the whole screen. The picture box then shows the idle image, since new
        /// frames now go to the full-screen window.
        /// </summary>
        private void OnViewFullScreen(object sender, EventArgs e)
        {
            if (m_imageFullScreenForm == null)
            {
                Screen screen = LorbeVia.FormsUtils.GetScreenOfForm(this);
                if (screen == null)
                {
                    screen = Screen.PrimaryScreen;
                }
                m_imageFullScreenForm = new ImageFullScreenForm();
                if (m_initialImageShown)
                {
                    m_imageFullScreenForm.BackColor = System.Drawing.Color.White;
                }
                else
                {
                    m_imageFullScreenForm.BackColor = Color.LightGray;
                }
                m_imageFullScreenForm.Text = this.Text;
                m_imageFullScreenForm.Image = m_pbCameraImage.Image as Bitmap;
                m_imageFullScreenForm.DrawMode = m_pbCameraImage.DrawMode;
                // These handlers copy the last image back and then release the window when the
                // user closes it.
                m_imageFullScreenForm.FormClosing += new FormClosingEventHandler(this.OnFullScreenFormClosing);
                m_imageFullScreenForm.FormClosed += new FormClosedEventHandler(this.OnFullScreenFormClosed);
                m_imageFullScreenForm.Show();
                m_imageFullScreenForm.Bounds = screen.Bounds;
                m_pbCameraImage.BackColor = System.Drawing.Color.White;
                m_pbCameraImage.Image = m_camera.IdleImage;
                UpdateControls();
            }
        }

        private void OnViewHistogram(object sender, EventArgs e)
        {
            OpenHistogramForm();
        }

        /// <summary>
        /// With no format chosen yet, this defers to Save As. For display data deeper than 8 bits
        /// in a non-TIFF format, the extension is stripped and Save As is shown so a matching
        /// format can be picked. For example, "D:\img\cam1.bmp" becomes "D:\img\cam1". Otherwise
        /// the image is written to the remembered file and format without a prompt.
        /// </summary>
        private void OnViewSaveImage(object sender, EventArgs e)
        {
            if (m_imageFileFormat == null)
            {
                OnViewSaveImageAs(sender, e);
            }
            else
            {
                if ((m_camera.DisplayFormatInfo.BitDepth > 8) && !m_imageFileFormat.Equals(ImageFormat.Tiff))
                {
                    m_imageFilename = System.IO.Path.GetDirectoryName(m_imageFilename) + @"\" + System.IO.Path.GetFileNameWithoutExtension(m_imageFilename);
                    OnViewSaveImageAs(sender, e);
                }
                else
                {
                    SaveImage();
                }
            }
        }

        /// <summary>
        /// Builds a new dialog each time, starting at the desktop. The filter list and preselected
        /// entry depend on the display bit depth and the last chosen format, and the file name is
        /// prefilled. On OK, the name is stored, the format is derived from the bit depth and the
        /// chosen name, and the image is saved; on Cancel nothing changes.
        /// </summary>
        private void OnViewSaveImageAs(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Save current image as";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlg.Filter = ImageFileFormats.GetDialogFilterString(this.m_camera.DisplayFormatInfo.BitDepth);
            dlg.FilterIndex = ImageFileFormats.GetDialogFilterIndex(this.m_camera.DisplayFormatInfo.BitDepth, this.m_imageFileFormat);
            dlg.FileName = m_imageFilename;
            dlg.AddExtension = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_imageFilename = dlg.FileName;
                m_imageFileFormat = ImageFileFormats.GetImageFormat(m_camera.DisplayFormatInfo.BitDepth, m_imageFilename);
                SaveImage();
            }
        }

        private void OnViewClose(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared by the free-run, multi-shot and one-shot actions. The sender is the button or
        /// menu item that was clicked, and the action provider maps it back to its Action. When
        /// idle, the image count is 1, the configured multishot count, or -1 for continuous, and an
        /// unmapped sender throws. While grabbing, clicking the action of the running mode stops
        /// grabbing, and any other action is ignored. For example, in Multi, multi-shot stops and
        /// one-shot does nothing.
        /// </summary>
        private void OnCameraStart(object sender, EventArgs e)
        {
            // If the sender is not a Component, the cast yields null and the action matches none
            // of the three.
            Dalvador.Controls.Action action = m_actionProvider.GetAction(sender as System.ComponentModel.Component);
            if (m_camera.GrabbingState == GrabbingState.Off)
            {
                int nImageCount;
                if (action == m_actStartSingleshot)
                {
                    nImageCount = 1;
                }
                else if (action == m_actStartMultishot)
                {
                    nImageCount = (int)m_camera.AdditionalSettings.MultishotCount;
                }
                else if (action == m_actStartContinuous)
                {
                    nImageCount = -1;
                }
                else
                {
                    throw new Exception("Invalid sender for " + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                this.m_camera.StartGrab(nImageCount);
            }
            else
            {
                if (((action == m_actStartSingleshot) && (m_camera.GrabbingState == GrabbingState.Single)) ||
                    ((action == m_actStartMultishot) && (m_camera.GrabbingState == GrabbingState.Multi)) ||
                    ((action == m_actStartContinuous) && (m_camera.GrabbingState == GrabbingState.Continuous)))
                {
                    this.m_camera.StopGrab();
                }
            }
        }

        private void OnCameraStop(object sender, EventArgs e)
        {
            this.m_camera.StopGrab();
        }

        /// <summary>
        /// Toggles VideoManager.Enabled. When no file name is set, it defaults to
        /// "&lt;desktop&gt;\&lt;camera full name&gt;.avi" before enabling.
        /// OnVideoManager_EnabledChanged mirrors the result into the action's check mark.
        /// </summary>
        private void OnRecordVideo(object sender, EventArgs e)
        {
            if (m_camera.VideoManager.Enabled)
            {
                m_camera.VideoManager.Enabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(m_camera.VideoManager.FileName))
                {
                    m_camera.VideoManager.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\" + m_camera.FullName + ".avi";
                }
                m_camera.VideoManager.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the same desktop default name, then preloads the dialog with the current path,
        /// temp directory and maximum temp size. Values are written back only on OK, and the path
        /// is made absolute with Path.GetFullPath.
        /// </summary>
        private void OnRecordingOptions_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_camera.VideoManager.FileName))
            {
                m_camera.VideoManager.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\" + m_camera.FullName + ".avi";
            }
            m_recordingOptionsForm.FilePath = m_camera.VideoManager.FileName;
            m_recordingOptionsForm.TemporaryDirectory = m_camera.VideoManager.TemporaryDirectory;
            m_recordingOptionsForm.MaxTemporaryFileSize = m_camera.VideoManager.MaxTemporaryFileSize;
            if (m_recordingOptionsForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                m_camera.VideoManager.FileName = Path.GetFullPath(m_recordingOptionsForm.FilePath);
                m_camera.VideoManager.TemporaryDirectory = m_recordingOptionsForm.TemporaryDirectory;
                m_camera.VideoManager.MaxTemporaryFileSize = m_recordingOptionsForm.MaxTemporaryFileSize;
            }
        }

        /// <summary>
        /// The original sender and arguments are forwarded in the event args so the receiver can
        /// see which control was used.
        /// </summary>
        private void OnCameraSettings(object sender, EventArgs e)
        {
            if (OnFormLinkClicked != null)
            {
                FormLinkClickedEventArgs args = new FormLinkClickedEventArgs(FormType.SettingsForm);
                args.InnerSender = sender;
                args.InnerEventArgs = e;
                OnFormLinkClicked(this, args);
            }
        }

        /// <summary>
        /// Executes the camera's reset feature and logs it. UpdateControls only enables this item
        /// when the camera is idle and supports the feature.
        /// </summary>
        private void OnCameraReset(object sender, EventArgs e)
        {
            this.m_camera.UniCamera.SetFeatureStatus(enUniFeature.eFEATURE_RESET, enUniFeatureState.eEXECUTE);
            SelviNexler.LogMessage(DateTime.Now, "Reset of camera '" + m_camera.FullName + "' initiated.");
        }

        /// <summary>
        /// A wait cursor covers the load. Any exception is reported as invalid file data, and the
        /// finally block restores the cursor.
        /// </summary>
        private void OnLoadSettings(object sender, EventArgs e)
        {
            SettingsFileDialog dlg = SettingsFileDialog.CreateLoadSettingsFileDialog(m_camera.SettingsFilename, m_camera.SettingsFileMode);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    m_camera.LoadSettings(dlg.FileDlgFileName, dlg.SettingsMode);
                }
                catch (Exception)
                {
                    string errMsg = string.Format("Unable to load camera settings from '{0}'.\nReason: File contains invalid data", dlg.FileDlgFileName);
                    MessageBox.Show(this, errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Only UniControlException is caught and shown with its message; other exceptions
        /// propagate, but the finally block still restores the cursor.
        /// </summary>
        private void OnSaveSettings(object sender, EventArgs e)
        {
            SettingsFileDialog dlg = SettingsFileDialog.CreateSaveSettingsFileDialog(m_camera.SettingsFilename, m_camera.SettingsFileMode);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    m_camera.SaveSettings(dlg.FileDlgFileName, dlg.SettingsMode);
                }
                catch (UniControlException uniEx)
                {
                    string errMsg = string.Format("Unable to save camera settings to '{0}'.\nReason: {1}", dlg.FileDlgFileName, uniEx.Message);
                    MessageBox.Show(this, errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Runs before the window is disposed, so the main picture box takes over its background
        /// and last frame instead of reverting to the idle image.
        /// </summary>
        private void OnFullScreenFormClosing(object sender, FormClosingEventArgs e)
        {
            m_pbCameraImage.BackColor = m_imageFullScreenForm.BackColor;
            m_pbCameraImage.Image = m_imageFullScreenForm.Image as Bitmap;
        }

        /// <summary>
        /// Setting the field to null sends frames back to the picture box and lets UpdateControls
        /// re-enable the full-screen action.
        /// </summary>
        private void OnFullScreenFormClosed(object sender, FormClosedEventArgs e)
        {
            m_imageFullScreenForm.Dispose();
            m_imageFullScreenForm = null;
            UpdateControls();
        }

        /// <summary>
        /// Setting the field to null stops histogram updates, and UpdateControls re-enables the
        /// Histogram menu item.
        /// </summary>
        private void OnHistogramFormClosed(object sender, FormClosedEventArgs e)
        {
            m_histogramForm.Dispose();
            m_histogramForm = null;
            UpdateControls();
        }

        /// <summary>
        /// Both items use CheckOnClick, so a click can leave both checked or both unchecked.
        /// UpdateControls re-derives both check marks from the actual DrawMode. For example,
        /// clicking an already checked Direct unchecks it, and then UpdateControls checks it again.
        /// </summary>
        private void OnDrawModeClicked(object sender, EventArgs e)
        {
            if (sender == m_directDrawToolStripMenuItem)
            {
                m_pbCameraImage.DrawMode = LorbeVia.DrawMode.Direct;
            }
            else if (sender == m_smoothDrawToolStripMenuItem)
            {
                m_pbCameraImage.DrawMode = LorbeVia.DrawMode.Smooth;
            }
            UpdateControls();
        }

        /// <summary>
        /// ChangeSizeMode ends in UpdateControls, which fixes the three CheckOnClick marks to match
        /// the mode actually set.
        /// </summary>
        private void OnSizeModeClicked(object sender, EventArgs e)
        {
            if (sender == m_centerImageToolStripMenuItem)
            {
                this.ChangeSizeMode(PictureBoxSizeMode.CenterImage);
            }
            else if (sender == m_stretchImageToolStripMenuItem)
            {
                this.ChangeSizeMode(PictureBoxSizeMode.StretchImage);
            }
            else if (sender == m_zoomImageToolStripMenuItem)
            {
                this.ChangeSizeMode(PictureBoxSizeMode.Zoom);
            }
        }

        /// <summary>
        /// Only CenterImage positions the picture box by hand; the other modes dock it to fill. The
        /// offset is clamped at 0 so a larger image starts top-left and the panel scrolls. For
        /// example, a 659-pixel-wide panel gives X = 169 for a 320-wide image, and for a 1280-wide
        /// image the result of -310 becomes 0.
        /// </summary>
        private void OnImagePanelSizeChanged(object sender, EventArgs e)
        {
            if (this.m_pbCameraImage.SizeMode == PictureBoxSizeMode.CenterImage)
            {
                System.Drawing.Point imageLocation = new System.Drawing.Point();
                imageLocation.X = (m_imageDisplayPanel.ClientSize.Width - m_pbCameraImage.Size.Width) / 2;
                imageLocation.Y = (m_imageDisplayPanel.ClientSize.Height - m_pbCameraImage.Size.Height) / 2;
                if (imageLocation.X < 0)
                {
                    imageLocation.X = 0;
                }
                if (imageLocation.Y < 0)
                {
                    imageLocation.Y = 0;
                }
                m_pbCameraImage.Location = imageLocation;
            }
        }

        /// <summary>
        /// Resizing the picture box, as ChangeSizeMode does for CenterImage, re-centers it in the
        /// panel.
        /// </summary>
        private void OnCameraImageSizeChanged(object sender, EventArgs e)
        {
            OnImagePanelSizeChanged(null, null);
        }

        /// <summary>
        /// Posted to the UI thread when raised elsewhere. The histogram's continuous mode follows
        /// whether grabbing is continuous. Off and Stopping only refresh the controls.
        /// </summary>
        private void OnGrabbingStateChanged(GrabbingState state)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Camera.GrabbingStateChangedHandler(OnGrabbingStateChanged), state);
                return;
            }
            if (m_histogramForm != null)
            {
                // Tracks the grabbing state while the histogram window is open; OpenHistogramForm
                // sets the same flag for windows opened mid-grab.
                m_histogramForm.HistogramControl.ContinuousMode = (state == GrabbingState.Continuous);
            }
            switch (state)
            {
                case GrabbingState.Off:
                    break;
                case GrabbingState.Stopping:
                    break;
                default:
                    // after grabbing started
                    m_nFrameReadyGuiEventCount = 0;
                    m_nFrameCounterGuiEventCount = 0;
                    // Re-applying the current mode makes CenterImage take the current image width
                    // and height, which may have changed since the last grab.
                    ChangeSizeMode(m_pbCameraImage.SizeMode); // re-size image if necessary
                    break;
            }
            UpdateControls();
        }

        /// <summary>
        /// Refreshes the controls, which recomputes the speed-grade text from DataBitRate.
        /// </summary>
        private void OnDataBitRateChangedEvent(enUniDataBitRate dataBitRate)
        {
            UpdateControls();
        }

        /// <summary>
        /// Refreshes the controls, which rebuilds the warning that shows when the external trigger
        /// is active.
        /// </summary>
        private void OnTriggerConfigurationChangedEvent(TriggerCtrlInfo triggerInfo)
        {
            UpdateControls();
        }

        /// <summary>
        /// Refreshes the controls, which rechecks the packet size against the adapter MTU for the
        /// warning icon.
        /// </summary>
        private void OnNetworkPacketSizeChangedEvent(uint networkPacketSize)
        {
            UpdateControls();
        }

        private void OnVideoManager_EnabledChanged(object sender, EventArgs e)
        {
            this.m_actRecordVideo.Checked = m_camera.VideoManager.Enabled;
        }

        /// <summary>
        /// Posted to the UI thread when needed. The Record menu item is disabled while recording,
        /// and the indicator label is shown and enabled so the blink timer toggles it. DiskFull and
        /// Converting stop the blinking with the image left visible. Converting replaces any
        /// earlier progress dialog, sets its range to 0..1000, starts the progress timer and shows
        /// the dialog modally. If the dialog returns Abort, recording is aborted. The Off state
        /// later closes the dialog, which ends that modal call.
        /// </summary>
        private void OnVideoManager_RecordingStateChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(OnVideoManager_RecordingStateChanged));
            }
            else
            {
                this.m_recordVideoToolStripMenuItem.Enabled = !m_camera.VideoManager.Recording;
                this.m_recordVideoToolStripLabel.Visible = m_camera.VideoManager.Recording;
                this.m_recordVideoToolStripLabel.Enabled = m_camera.VideoManager.Recording;
                switch (m_camera.VideoManager.RecordingState)
                {
                    case VideoManagerRecordingState.Recording:
                        SelviNexler.LogMessage(DateTime.Now, this.m_camera.FullName + ": Recording video started.");
                        break;
                    case VideoManagerRecordingState.DiskFull:
                        SelviNexler.LogMessage(DateTime.Now, this.m_camera.FullName + ": Recording stopped, because disk full or max. size of temporary file reached.");
                        m_recordVideoToolStripLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
                        this.m_recordBlinkTimer.Enabled = false;
                        break;
                    case VideoManagerRecordingState.Converting:
                        m_recordVideoToolStripLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
                        this.m_recordBlinkTimer.Enabled = false;
                        if (m_videoConversionProgressForm != null)
                        {
                            m_videoConversionProgressForm.Close();
                            m_videoConversionProgressForm.Dispose();
                            m_videoConversionProgressForm = null;
                        }
                        m_videoConversionProgressForm = new ProgressForm();
                        m_videoConversionProgressForm.Text = "Recording video";
                        m_videoConversionProgressForm.Message.Text = "Converting recorded data to AVI.\nPlease wait...";
                        m_videoConversionProgressForm.ProgressBar.Minimum = 0;
                        m_videoConversionProgressForm.ProgressBar.Maximum = 1000;
                        m_videoConversionProgressTimer.Enabled = true;
                        // Blocks this handler until the dialog closes; posted events, including
                        // the later Off state, still run inside its message loop.
                        DialogResult res = m_videoConversionProgressForm.ShowDialog();
                        if (res == System.Windows.Forms.DialogResult.Abort)
                        {
                            m_camera.VideoManager.AbortRecording();
                        }
                        break;
                    case VideoManagerRecordingState.Off:
                        if (m_videoConversionProgressForm != null)
                        {
                            m_videoConversionProgressTimer.Enabled = false;
                            m_videoConversionProgressForm.Close();
                            m_videoConversionProgressForm.Dispose();
                            m_videoConversionProgressForm = null;
                        }
                        SelviNexler.LogMessage(DateTime.Now, this.m_camera.FullName + ": Recording video ended.");
                        break;
                    case VideoManagerRecordingState.Error:
                        Trace.WriteLine(this.m_camera.FullName + ": Error while recording video");
                        Trace.IndentLevel++;
                        // The full exception goes to the trace at one extra indent level; the log
                        // gets only its message.
                        Trace.WriteLine(m_camera.VideoManager.LastException.ToString());
                        Trace.IndentLevel--;
                        SelviNexler.LogMessage(DateTime.Now, this.m_camera.FullName + ": Error while recording video (" + m_camera.VideoManager.LastException.Message + ").");
                        m_camera.VideoManager.AbortRecording();
                        break;
                }
            }
        }

        /// <summary>
        /// Lays out the image panel again when the form is resized, so the docked or centered
        /// picture box follows the new size.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            m_imageDisplayPanel.PerformLayout();
        }

        /// <summary>
        /// The timer ticks every 500 ms from startup, but it only toggles between image and nothing
        /// while the label is enabled, which is while recording. So the indicator blinks once per
        /// second.
        /// </summary>
        private void OnRecordBlinkTimer_Tick(object sender, EventArgs e)
        {
            if (this.m_recordVideoToolStripLabel.Enabled)
            {
                if (m_recordVideoToolStripLabel.DisplayStyle == ToolStripItemDisplayStyle.Image)
                {
                    this.m_recordVideoToolStripLabel.DisplayStyle = ToolStripItemDisplayStyle.None;
                }
                else
                {
                    this.m_recordVideoToolStripLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
                }
            }
        }

        /// <summary>
        /// PercentConverted is scaled by 10 to the 0..1000 bar range; for example, 42.5 becomes
        /// 425. The timer turns itself off once the dialog reference is null.
        /// </summary>
        private void OnVideoConversionProgressTimer_Tick(object sender, EventArgs e)
        {
            if (m_videoConversionProgressForm != null)
            {
                int progress = (int)(m_camera.VideoManager.PercentConverted * 10.0);
                m_videoConversionProgressForm.ProgressBar.Value = progress;
            }
            else
            {
                this.m_videoConversionProgressTimer.Enabled = false;
            }
        }
        #endregion

        #region privates
        /// <summary>
        /// The space key clicks the free-run button, which goes through OnCameraStart and so starts
        /// or stops continuous grabbing. The character is still passed on to the base class.
        /// </summary>
        protected override bool ProcessDialogChar(char charCode)
        {
            if (charCode == ' ')
            {
                this.m_btnContinuousShot.PerformClick();
            }
            return base.ProcessDialogChar(charCode);
        }

        /// <summary>
        /// A null text from the camera keeps the previous value. Refresh repaints the status strip
        /// immediately, not at the next idle paint.
        /// </summary>
        private void UpdateFrameCounter()
        {
            string txtBuf = m_camera.GetFrameCountText();
            if (txtBuf != null) m_frameCountToolStripStatusValue.Text = txtBuf;
            txtBuf = m_camera.GetFramesPerSecondText();
            if (txtBuf != null) m_frameRateToolStripStatusValue.Text = txtBuf;
            m_statusStrip.Refresh();
        }

        /// <summary>
        /// CenterImage sizes the picture box to the camera image, undocks it and lets the panel
        /// scroll; the size change fires the re-centering. Stretch and Zoom dock it to fill the
        /// panel with scrolling off. UpdateControls then refreshes the check marks.
        /// </summary>
        private void ChangeSizeMode(PictureBoxSizeMode newMode)
        {
            this.m_pbCameraImage.SizeMode = newMode;
            if (this.m_pbCameraImage.SizeMode == PictureBoxSizeMode.CenterImage)
            {
                this.m_pbCameraImage.Size = new System.Drawing.Size(m_camera.CurrentImageWidth, m_camera.CurrentImageHeight);
                this.m_pbCameraImage.Dock = DockStyle.None;
                this.m_imageDisplayPanel.AutoScroll = true;
            }
            else
            {
                this.m_pbCameraImage.Dock = DockStyle.Fill;
                this.m_imageDisplayPanel.AutoScroll = false;
            }
            UpdateControls();
        }

        /// <summary>
        /// Controls both visibility and Enabled, so in modeless use the hidden buttons cannot
        /// respond to Enter or Escape as accept or cancel.
        /// </summary>
        private void PrepareModalDialog(bool modal)
        {
            this.m_btnOk.Enabled = modal;
            this.m_btnCancel.Enabled = modal;
            this.m_btnOk.Visible = modal;
            this.m_btnCancel.Visible = modal;
        }

        /// <summary>
        /// 8-bit data is saved as the display bitmap in the chosen format; deeper data is written
        /// as TIFF from a raw copy of the display buffer. The copy, format info and size are taken
        /// once, before the retry loop, so every retry writes the same image. On failure, a partly
        /// written file is deleted and the user picks Retry, which tries the same name again, or
        /// Cancel, which gives up.
        /// </summary>
        private void SaveImage()
        {
            if (m_camera.DisplayFormatInfo.BitDepth == 8)
            {
                Bitmap bitmap = m_camera.DisplayBitmap;
                while (true)
                {
                    try
                    {
                        bitmap.Save(m_imageFilename, m_imageFileFormat);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (File.Exists(m_imageFilename))
                        {
                            File.Delete(m_imageFilename);
                        }
                        if (MessageBox.Show(this, "Error saving image to file!\r\n\r\nDetails:\r\n" + ex.Message, "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                byte[] imageDataCopy = m_camera.GetDisplayImageDataCopy();
                UniTransportFormatInfo formatInfo = m_camera.DisplayFormatInfo;
                System.Drawing.Size imageSize = m_camera.DisplayImageSize;
                while (true)
                {
                    try
                    {
                        WriteTiff16(m_imageFilename, imageSize, imageDataCopy, formatInfo);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (File.Exists(m_imageFilename))
                        {
                            File.Delete(m_imageFilename);
                        }
                        if (MessageBox.Show(this, "Error saving image to file!\r\n\r\nDetails:\r\n" + ex.Message, "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create replaces an existing file. The using block closes the writer and stream
        /// even if encoding throws, so SaveImage can delete the partial file.
        /// </summary>
        private void WriteTiff16(string filename, System.Drawing.Size imageSize, byte[] imageData, UniTransportFormatInfo formatInfo)
        {
            using (BinaryWriter writer = new BinaryWriter(new FileStream(filename, FileMode.Create, FileAccess.Write)))
            {
                TiffEncoder tiffEncoder = new TiffEncoder(imageSize, formatInfo, imageData, m_camera.FullName);
                tiffEncoder.Write(writer);
            }
        }

        /// <summary>
        /// Reads the IPv4 MTU of the adapter the camera uses. Any failure, such as no interface or
        /// no IPv4 properties, returns uint.MaxValue, so the packet-size warning in UpdateControls
        /// can never trigger.
        /// </summary>
        private uint GetMtuSize()
        {
            uint mtuSize;
            try
            {
                NetworkInterface network = m_camera.GetNetworkInterface();
                IPInterfaceProperties ipProperties = network.GetIPProperties();
                IPv4InterfaceProperties ipv4Properties = ipProperties.GetIPv4Properties();
                mtuSize = (uint)ipv4Properties.Mtu;
                Trace.WriteLine(this.GetType().Name + "[" + this.GetHashCode() + "]" + "." + MethodInfo.GetCurrentMethod().Name + ": MTU size is " + mtuSize);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(this.GetType().Name + "[" + this.GetHashCode() + "]" + "." + MethodInfo.GetCurrentMethod().Name + ": set MTU size to maximum, because exception raised\n" + ex.ToString());
                mtuSize = uint.MaxValue;
            }
            return mtuSize;
        }

        /// <summary>
        /// A per-camera sub-key that holds the "Open" flag. The histogram window and its location
        /// handler also use it.
        /// </summary>
        private string GetHistogramFormRegistryKeyName()
        {
            return RegistryHelper.GetCameraSettingsKeyName(m_camera) + @"\HistogramForm";
        }

        /// <summary>
        /// Opens at most one histogram window, with its title, its own stored position and a closed
        /// handler. If a frame has already been shown, it is filled at once and set to continuous
        /// mode when grabbing continuously. UpdateControls then disables the Histogram menu item.
        /// </summary>
        private void OpenHistogramForm()
        {
            if (m_histogramForm == null)
            {
                string registryKeyName = GetHistogramFormRegistryKeyName();
                m_histogramForm = new HistogramForm(registryKeyName);
                m_histogramForm.Text = "Histogram - " + m_camera.FullName;
                m_histogramFormLocationHandler = new FormLocationHandler(RegistryHelper.Hive, registryKeyName);
                m_histogramFormLocationHandler.HandleForm(m_histogramForm);
                if (!m_initialImageShown)
                {
                    this.UpdateHistogram();
                    if (m_camera.GrabbingState == GrabbingState.Continuous)
                    {
                        m_histogramForm.HistogramControl.ContinuousMode = true;
                    }
                }
                m_histogramForm.FormClosed += new FormClosedEventHandler(this.OnHistogramFormClosed);
                m_histogramForm.Show();
                UpdateControls();
            }
        }

        /// <summary>
        /// The current display image is processed into the shared m_histogramData. The control then
        /// gets the format, the debayer method and the data rows with their maximum Y value.
        /// </summary>
        private void UpdateHistogram()
        {
            if (m_histogramForm != null)
            {
                m_camera.ProcessDisplayImageData(new Camera.ImageProcessDelegate(HistogramControl.HistogramHelper.CalculateHistogram), m_histogramData);
                if (m_histogramData != null)
                {
                    m_histogramForm.HistogramControl.FormatInfo = m_camera.DisplayFormatInfo;
                    m_histogramForm.HistogramControl.DebayerMethod = m_histogramData.DebayerMethod;
                    m_histogramForm.HistogramControl.UpdateDataRows(m_histogramData.DataRows, m_histogramData.MaxYValue);
                }
                else
                {
                    m_histogramForm.HistogramControl.FormatInfo = null;
                    m_histogramForm.HistogramControl.DebayerMethod = DebayerMethod.E_DBM_NONE;
                    m_histogramForm.HistogramControl.UpdateDataRows(null, 0);
                }
            }
        }

        /// <summary>
        /// This is the single place that derives UI state. Each start action is enabled when idle
        /// or in its own mode, so it acts as its own stop, and it is checked while that mode runs.
        /// Recording, recording options, settings load and save, and image saving need the Off
        /// state, and saving also needs a frame. If a UniControlException occurs, it is traced and
        /// the statements after it keep their previous values.
        /// </summary>
        private void UpdateControls()
        {
            try
            {
                GrabbingState state = m_camera.GrabbingState;

                this.m_actViewFullScreen.Enabled = m_imageFullScreenForm == null;

                this.m_viewHistogramToolStripMenuItem.Enabled = m_histogramForm == null;

                // For example, in Multi state only multi-shot and Stop stay enabled, and free-run
                // and one-shot are greyed out.
                this.m_actStartContinuous.Enabled = (state == GrabbingState.Continuous) || (state == GrabbingState.Off);
                this.m_actStartContinuous.Checked = state == GrabbingState.Continuous;
                this.m_actStartMultishot.Enabled = (state == GrabbingState.Multi) || (state == GrabbingState.Off);
                this.m_actStartMultishot.Checked = state == GrabbingState.Multi;
                this.m_actStartSingleshot.Enabled = (state == GrabbingState.Single) || (state == GrabbingState.Off);
                this.m_actStartSingleshot.Checked = state == GrabbingState.Single;
                this.m_actStop.Enabled = state != GrabbingState.Off;

                this.m_actRecordVideo.Enabled = state == GrabbingState.Off;
                this.m_recordingOptionsToolStripMenuItem.Enabled = state == GrabbingState.Off;

                this.m_actLoadSettings.Enabled = (state == GrabbingState.Off);
                this.m_actSaveSettings.Enabled = (state == GrabbingState.Off);

                this.m_directDrawToolStripMenuItem.Checked = (m_pbCameraImage.DrawMode == LorbeVia.DrawMode.Direct);
                this.m_smoothDrawToolStripMenuItem.Checked = (m_pbCameraImage.DrawMode == LorbeVia.DrawMode.Smooth);

                // Size modes stay locked until a frame arrives, because the idle image is always
                // shown in Zoom.
                this.m_centerImageToolStripMenuItem.Enabled = !m_initialImageShown;
                this.m_stretchImageToolStripMenuItem.Enabled = !m_initialImageShown;
                this.m_zoomImageToolStripMenuItem.Enabled = !m_initialImageShown;

                this.m_centerImageToolStripMenuItem.Checked = !m_initialImageShown && (m_pbCameraImage.SizeMode == PictureBoxSizeMode.CenterImage);
                this.m_stretchImageToolStripMenuItem.Checked = !m_initialImageShown && (m_pbCameraImage.SizeMode == PictureBoxSizeMode.StretchImage);
                this.m_zoomImageToolStripMenuItem.Checked = !m_initialImageShown && (m_pbCameraImage.SizeMode == PictureBoxSizeMode.Zoom);

                this.m_actSaveImage.Enabled = !m_initialImageShown && (state == GrabbingState.Off);
                // Save As follows the same rule as the save-image action.
                this.m_saveImageAsToolStripMenuItem.Enabled = m_actSaveImage.Enabled;

                // reset button is only enabled if
                //  - if camera is idle
                //  - RESET feature exists
                //  - EXECUTE state is supported
                this.m_resetToolStripMenuItem.Enabled = (state == GrabbingState.Off) && m_camera.UniCamera.HasFeature(enUniFeature.eFEATURE_RESET) && m_camera.UniCamera.HasFeatureStatus(enUniFeature.eFEATURE_RESET, enUniFeatureState.eEXECUTE);

                // show warnings in toolstrip
                string warnings = null;
                // The packet-size check runs only for cameras that have this feature. For example,
                // a packet size of 9000 with an adapter MTU of 1500 adds the warning.
                if (m_camera.UniCamera.HasFeature(enUniFeature.GevSCPSPacketSize))
                {
                    uint packetSize = m_camera.UniCamera.GetFeatureValue(enUniFeature.GevSCPSPacketSize);
                    uint mtuSize = GetMtuSize();
                    if (packetSize > mtuSize)
                    {
                        if (!string.IsNullOrEmpty(warnings)) warnings += "\r\n";
                        warnings += "No images might be received,\r\nbecause current network packet size (" + packetSize + ")\r\nexceeds MTU size (" + mtuSize + ") of the connected adapter.";
                    }
                }
                TriggerCtrlInfo triggerInfo = m_camera.Trigger;
                if (triggerInfo != null)
                {
                    if (triggerInfo.Active)
                    {
                        if (!string.IsNullOrEmpty(warnings)) warnings += "\r\n";
                        warnings += "External trigger enabled.";
                    }
                }
                // Warnings are joined with line breaks into one tooltip; the icon is hidden when
                // there are none.
                if (!string.IsNullOrEmpty(warnings))
                {
                    m_toolTipProvider.SetToolTip(m_warningsToolStripStatusLabel, warnings);
                    m_warningsToolStripStatusLabel.Visible = true;
                }
                else
                {
                    m_warningsToolStripStatusLabel.Visible = false;
                }
                m_speedGradeToolStripStatusValue.Text = SelviNex.Camera.GetDataBitRateString(m_camera.DataBitRate);
            }
            catch (UniControlException uniEx)
            {
                Trace.WriteLine(uniEx);
            }
        }

        #endregion

        /// <summary>
        /// Before closing, only continuous grabbing is stopped; single and multi grabs are left
        /// running.
        /// </summary>
        private void CameraImageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_camera.GrabbingState == GrabbingState.Continuous)
            {
                if (m_camera != null)
                {
                    m_camera.StopGrab();
                }
            }
        }
    }
}
