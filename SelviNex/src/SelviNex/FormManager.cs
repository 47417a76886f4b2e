/*
 * Manages up to two windows for one camera: the primary form sits in slot 0 and an optional
 * secondary form in slot 1, both built by CreateForms from PrimaryFormType and the
 * EnabledFormTypes flags. Show or ShowDialog builds the pair. A link click on either form brings
 * the other one up. Closing the primary saves each secondary's visibility to the registry as
 * "Open" and then closes the secondaries, while closing a secondary on its own only hides it. Once
 * every form reports Closed, PrimaryFormClosed fires with the camera id, and a static node-list
 * subscription tells the primary form when the camera's serial number is no longer listed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SelviNex
{
    /// <summary>
    /// Manages multiple camera forms.
    /// </summary>
    internal class FormManager : IDisposable
    {
        #region Instance Variables
        /// <summary>
        /// Raised from OnFormClosed only after every non-null form reports Closed, and it passes
        /// the camera's Id.
        /// </summary>
        internal event SelviNexler.FormClosedEventHandler PrimaryFormClosed;

        /// <summary>
        /// Slot 0 is the primary form and slot 1 is the secondary or null. The array itself is null
        /// until CreateForms runs, and again after ShowDialog finishes or Dispose runs.
        /// </summary>
        private ICameraFormBase[] m_cameraForms;
        private Camera m_camera;
        private FormType m_primaryFormType = FormType.ImageForm;
        /// <summary>
        /// This is a flags value. CreateForms clears the ImageForm bit here for externally
        /// controlled cameras, and the bit stays cleared for later calls.
        /// </summary>
        private FormType m_enabledFormTypes = FormType.ImageForm | FormType.SettingsForm;

        private bool m_isDisposed;
        /// <summary>
        /// Set while the primary is closing, so that OnFormClosing lets secondary forms really
        /// close instead of hiding them and cancelling.
        /// </summary>
        private bool m_forceClose;
        /// <summary>
        /// When true, Show reopens each secondary whose registry "Open" value was saved as nonzero
        /// when the primary last closed.
        /// </summary>
        private bool m_autoShow;
        #endregion

        #region Constructor / Destructor / Dispose
        /// <summary>
        /// The handler is attached to a static event, so this instance stays referenced by it until
        /// Dispose(true) removes the handler.
        /// </summary>
        internal FormManager()
        {
            // subscribe to uniapi events
            AlliedVisionTech.UniControlNet.UniControl.OnNodeListChanged += OnNodeListChanged;
        }

        ~FormManager()
        {
            // Passing false only sets the disposed flag; neither the forms nor the static event
            // subscription are touched on this path.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Properties
        internal FormType PrimaryFormType
        {
            get { return m_primaryFormType; }
            set { m_primaryFormType = value; }
        }

        internal FormType EnabledFormTypes
        {
            get { return m_enabledFormTypes; }
            set { m_enabledFormTypes = value; }
        }

        internal Camera Camera
        {
            get { return m_camera; }
            set
            {
                // Existing forms were built with the current camera, so replacing it while they
                // exist is refused; setting the same camera again, as a repeated Show does, is not.
                if (m_cameraForms != null && value != m_camera)
                    throw new Exception("Camera must not be set while forms are open.");
                
                m_camera = value;
            }
        }

        public bool AutoShow
        {
            get { return m_autoShow; }
            set { m_autoShow = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns slot 0 when formType equals the primary type and slot 1 for any other value,
        /// even a type that is not enabled, so the result can be null. For example, with
        /// SettingsForm as primary, asking for ImageForm gives slot 1.
        /// </summary>
        internal ICameraFormBase GetForm(FormType formType)
        {
            if (m_cameraForms == null)
            {
                Trace.WriteLine(this.GetType().Name + "[" + this.GetHashCode() + "]." + System.Reflection.MethodInfo.GetCurrentMethod().Name + ": no camera forms created.");
                return null;
            }

            if (m_primaryFormType == formType)
                return m_cameraForms[0];
            else
                return m_cameraForms[1];
        }

        /// <summary>
        /// Builds a fresh pair and runs the primary modally. The finally block also runs when
        /// CreateForms throws, and it clears both the forms and the camera, so Camera must be set
        /// again before the next call.
        /// </summary>
        internal DialogResult ShowDialog()
        {
            if (m_camera == null)
                throw new Exception("Dialog can not be shown without a camera.");

            if (m_cameraForms != null)
                throw new Exception("Dialog can not be shown while forms are open.");

            try
            {
                CreateForms();

                return m_cameraForms[0].ShowDialog();
            }
            finally
            {
                // The array can still be null here if CreateForms threw before allocating it.
                if (m_cameraForms != null)
                {
                    foreach (ICameraFormBase form in m_cameraForms)
                    {
                        if (form != null)
                        {
                            form.OnFormLinkClicked -= OnFormLinkClicked;
                            form.Form.FormClosing -= OnFormClosing;
                            form.Form.FormClosed -= OnFormClosed;
                            form.Dispose();
                        }
                    }
                }
                m_cameraForms = null;
                m_camera = null;
            }
        }

        /// <summary>
        /// Reuses existing forms, so a repeated call only shows them again and does not rebuild
        /// them.
        /// </summary>
        internal void Show()
        {
            if (m_cameraForms == null)
                CreateForms();

            m_cameraForms[0].Show();

            if (m_autoShow)
            {
                for (int i = 1; i < m_cameraForms.Length; ++i)
                {
                    if (m_cameraForms[i] != null)
                    {
                        // A missing key leaves the form hidden. A missing "Open" value converts to
                        // false, and the stored value 1 converts to true.
                        Microsoft.Win32.RegistryKey cameraFormSettingsKey = RegistryHelper.OpenCameraFormsSettingsKey(m_camera, m_cameraForms[i].FormType);
                        if (cameraFormSettingsKey != null)
                        {
                            if (Convert.ToBoolean(cameraFormSettingsKey.GetValue("Open")))
                                ShowSecondaryForm(m_cameraForms[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws before forms exist. Hidden forms keep their state and can be shown again through
        /// Show.
        /// </summary>
        internal void Hide()
        {
            if (m_cameraForms == null)
                throw new Exception("Can not hide forms (forms have not been shown yet).");

            foreach (ICameraFormBase form in m_cameraForms)
            {
                if (form != null)
                    form.Hide();
            }
        }

        /// <summary>
        /// Closing only the primary is enough, because OnFormClosing for the primary then closes
        /// each secondary.
        /// </summary>
        internal void Close()
        {
            if (m_cameraForms == null)
                throw new Exception("Can not close forms (forms have not been shown yet).");

            m_cameraForms[0].Close();
        }

        private void CreateForms()
        {
            // Any exception while reading the external-control flag is swallowed, and the camera
            // is then treated as not externally controlled.
            bool isExternallyControlled = false;
            try
            {
                isExternallyControlled = m_camera.UniCamera.IsControlledExternally;
            }
            catch (Exception)
            { }

            // if camera is externally controlled do not create the image form
            if (isExternallyControlled)
            {
                if ((m_enabledFormTypes & FormType.ImageForm) != 0)
                    m_enabledFormTypes &= ~FormType.ImageForm;

                // For example, primary ImageForm with ImageForm|SettingsForm enabled on an
                // externally controlled camera ends up as primary SettingsForm with no secondary,
                // because the ImageForm bit was just removed.
                if (m_primaryFormType == FormType.ImageForm)
                {
                    if ((m_enabledFormTypes & FormType.SettingsForm) != 0)
                        m_primaryFormType = FormType.SettingsForm;
                    else
                        throw new Exception("Can not show image form for externally controlled cameras and another form is not enabled.");
                }
            }

            // The length is always 2, and slot 1 stays null when the other form type is not
            // enabled.
            m_cameraForms = new ICameraFormBase[2];

            // create form instances
            switch (m_primaryFormType)
            {
                case FormType.ImageForm:
                    m_cameraForms[0] = new CameraImageForm(m_camera);

                    if ((m_enabledFormTypes & FormType.SettingsForm) != 0)
                        m_cameraForms[1] = new CameraSettingsForm(m_camera);
                    break;

                case FormType.SettingsForm:
                    m_cameraForms[0] = new CameraSettingsForm(m_camera);

                    if ((m_enabledFormTypes & FormType.ImageForm) != 0)
                        m_cameraForms[1] = new CameraImageForm(m_camera);
                    break;

                default:
                    throw new Exception("Invalid type " + m_primaryFormType + " for PrimaryFormType");
            }

            // set the forms to link to each other
            if (m_cameraForms[1] == null)
            {
                // With no partner, the primary's link is switched off using FormType.None;
                // otherwise each form is pointed at the other's type.
                m_cameraForms[0].EnableFormLink(FormType.None, false);
            }
            else
            {
                m_cameraForms[0].EnableFormLink(m_cameraForms[1].FormType, true);
                m_cameraForms[1].EnableFormLink(m_cameraForms[0].FormType, true);
            }

            // subscribe to form linked event and closed event
            foreach (ICameraFormBase form in m_cameraForms)
            {
                // These subscriptions are undone in ShowDialog's finally block. Dispose disposes
                // the forms without removing them.
                if (form != null)
                {
                    form.OnFormLinkClicked += OnFormLinkClicked;
                    form.Form.FormClosing += OnFormClosing;
                    form.Form.FormClosed += OnFormClosed;
                }
            }
        }

        /// <summary>
        /// Serves both link clicks and AutoShow. Restoring a minimized window first makes
        /// BringToFront actually put it on screen.
        /// </summary>
        private void ShowSecondaryForm(ICameraFormBase form)
        {
            // prevent that child forms can cause the application to close
            m_forceClose = false;

            // A null form arrives from GetForm when slot 1 is empty. ShowAllowed lets the form
            // itself decline to be shown.
            if (form == null || !form.ShowAllowed)
                return;

            // if minimized set back to normal state
            if (form.Form.WindowState == FormWindowState.Minimized)
                form.Form.WindowState = FormWindowState.Normal;

            form.Form.Show();
            form.Form.BringToFront();
        }

        /// <summary>
        /// Guarded by m_isDisposed, so repeated calls do nothing. Managed forms and the static
        /// handler are released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed)
            {
                if (disposing)
                {
                    if (m_cameraForms != null)
                    {
                        for (int i = 0; i < m_cameraForms.Length; ++i)
                        {
                            if (m_cameraForms[i] != null)
                            {
                                m_cameraForms[i].Dispose();
                                m_cameraForms[i] = null;
                            }
                        }
                        m_cameraForms = null;
                    }
                    AlliedVisionTech.UniControlNet.UniControl.OnNodeListChanged -= OnNodeListChanged;
                }
                m_isDisposed = true;
            }
        }

        /// <summary>
        /// Clicks from either form go through GetForm, so a link back to the primary type resolves
        /// to slot 0.
        /// </summary>
        private void OnFormLinkClicked(ICameraFormBase sender, FormLinkClickedEventArgs e)
        {
            ICameraFormBase destinationForm = GetForm(e.DestinationFormType);
            ShowSecondaryForm(destinationForm);
        }

        /// <summary>
        /// The sender is the closing WinForms form. It matches slot 0 only when that same object is
        /// the ICameraFormBase held there.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            ICameraFormBase form = sender as ICameraFormBase;

            // if closing form is primary form close everything else
            if (form == m_cameraForms[0])
            {
                for (int i = 1; i < m_cameraForms.Length; ++i)
                {
                    ICameraFormBase f = m_cameraForms[i];
                    if (f != null)
                    {
                        // Create is used so the key exists. Visibility is stored as 1 or 0, which
                        // Show reads back when AutoShow is on.
                        Microsoft.Win32.RegistryKey cameraFormSettingsKey = RegistryHelper.CreateCameraFormsSettingsKey(m_camera, f.FormType);
                        cameraFormSettingsKey.SetValue("Open", Convert.ToInt32(f.Form.Visible));
                    }
                }

                // close all other open windows
                m_forceClose = true;
                // Because m_forceClose was set just before, each secondary's own FormClosing skips
                // the hide-and-cancel branch and really closes.
                for (int i = 1; i < m_cameraForms.Length; ++i)
                {
                    if (m_cameraForms[i] != null)
                        m_cameraForms[i].Close();
                }
            }
            else if (!m_forceClose)
            {
                // only hide secondary forms
                form.Form.Hide();
                // Cancelling keeps the secondary alive and hidden, so a later link click can show
                // it again.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs once for each closed form. The event fires only after the last one, so a
        /// primary-close cascade raises it once.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            bool allFormsClosed = true;
            foreach (ICameraFormBase cameraForm in m_cameraForms)
            {
                if (cameraForm != null && !cameraForm.Closed)
                {
                    allFormsClosed = false;
                    break;
                }
            }

            if (allFormsClosed && PrimaryFormClosed != null)
            {
                // Cleared here so the next Show starts with secondaries that hide instead of
                // closing.
                m_forceClose = false;
                PrimaryFormClosed(m_camera.Id);
            }
        }

        /// <summary>
        /// Handler for the static node-list event. It reads the current camera's serial number and
        /// scans the fresh camera list for it.
        /// </summary>
        private void OnNodeListChanged()
        {
            if (m_camera != null)
            {
                uint serial = m_camera.UniCamera.SerialNumber;

                Trace.WriteLine(this.GetType().Name + "[" + this.GetHashCode() + "]." + System.Reflection.MethodInfo.GetCurrentMethod().Name);

                // only inform primary form because closing it will also close any secondary forms.
                bool cameraFound = false;

                // A linear scan compares serial numbers only, so the camera counts as present if
                // any listed camera has the same serial.
                AlliedVisionTech.UniControlNet.UniCamera[] cameras = AlliedVisionTech.UniControlNet.UniControl.GetCameras();
                foreach (AlliedVisionTech.UniControlNet.UniCamera camera in cameras)
                {
                    if (camera.SerialNumber == serial)
                    {
                        cameraFound = true;
                        break;
                    }
                }

                if (!cameraFound && m_cameraForms != null && m_cameraForms[0] != null)
                    m_cameraForms[0].OnCameraLost();

            }
        }
        #endregion
    }
}
