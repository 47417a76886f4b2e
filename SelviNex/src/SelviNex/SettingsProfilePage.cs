/*
 * Shows a page for a camera's user profiles: a drop-down of profile channels and buttons that save
 * to, load from or set as default the selected channel. Index 0 of the drop-down is the factory
 * entry and each later index is a profile channel number, so the selected index is passed straight
 * to the camera calls. The page disables itself while grabbing is active, for read-only cameras,
 * and when profile features fail or are absent. Camera errors from the buttons are shown in a
 * message box that prefers the camera's numeric profile error status.
 */
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using System;
using System.Windows.Forms;

namespace SelviNex
{
    internal partial class SettingsProfilePage : CameraPageBase
    {
        internal SettingsProfilePage(Camera camera)
            : base(camera)
        {
            InitializeComponent();

            try
            {
                // handle `Non UserSet capable`
                if (m_camera.UniCamera.HasFeature(enUniFeature.enUCC_FEAT_UserProfile))
                {
                    // Putting the factory entry first makes each combo index equal its channel
                    // number; with a count of 3 the items are Factory, 1, 2, 3, and choosing "2"
                    // gives index 2.
                    m_cboChannelNumber.Items.Add("Factory");
                    uint count = m_camera.UniCamera.UserProfile_Count;
                    for (uint i = 1; i <= count; ++i)
                        m_cboChannelNumber.Items.Add(String.Empty + i);
                }
                else
                { // uni user profiles not supported
                    Enabled = false;
                }
            }
            catch (UniControlException)
            {
                Enabled = false;
            }

            // The initial read selects the camera's current profile before the selection handler
            // is attached, so that assignment does not also raise the handler.
            UpdateValuesFromCamera(UpdateValuesReason.Init);

            m_cboChannelNumber.SelectedIndexChanged +=
                new EventHandler(OnChannelNumber_SelectedIndexChanged);
        }

        private void OnChannelNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnSave_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // The selected index is used directly as the channel number, with 0 meaning the
                // factory settings.
                m_camera.SaveUserProfile((uint)m_cboChannelNumber.SelectedIndex);
            }
            catch (UniControlException exc)
            {
                ShowErrorMessage("Error saving user profile",
                    exc.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnLoad_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                m_camera.LoadUserProfile((uint)m_cboChannelNumber.SelectedIndex);
            }
            catch (UniControlException exc)
            {
                ShowErrorMessage("Error loading user profile",
                    exc.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnDefault_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                m_camera.SetDefaultUserProfile((uint)m_cboChannelNumber.SelectedIndex);
            }
            catch (UniControlException exc)
            {
                ShowErrorMessage("Error setting default user profile",
                    exc.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        protected override void OnGrabbingStateChangedEvent(GrabbingState state)
        {
            base.OnGrabbingStateChangedEvent(state);
            UpdateControls();
        }

        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            // On timer ticks the selection is refreshed only for read-only cameras, so on a
            // writable camera the user's choice is not overwritten between ticks.
            if (reason != UpdateValuesReason.Timer || m_camera.ReadOnly)
            {
                try
                {
                    m_cboChannelNumber.SelectedIndex = (int)m_camera.UniCamera.UserProfile_Current;
                }
                catch (UniControlException)
                {
                    Enabled = false;
                }

                UpdateControls();
            }
        }

        protected void UpdateControls()
        {
            // Profiles can be changed only while grabbing is off and the camera is writable;
            // otherwise the whole page is disabled and the Save button state is left as it was.
            if (m_camera.GrabbingState != GrabbingState.Off ||
                m_camera.ReadOnly)
            {
                Enabled = false;
                return;
            }
            else
            {
                Enabled = true;
            }

            try
            {
                // A profile count of zero is routed into the catch below, which disables the page
                // just as a camera failure would.
                if (0 == m_camera.UniCamera.UserProfile_Count)
                    throw new UniControlException();
                // Saving is not offered for the factory entry at index 0, while Load and Default
                // stay enabled for it.
                m_btnSave.Enabled = (m_cboChannelNumber.SelectedIndex != 0) /* Camera's factory settings. */;
            }
            catch(UniControlException)
            {
                Enabled = false;
            }
        }

        private void ShowErrorMessage(string prefix, string simpleErrorMessage)
        {
            uint error;
            string errorMessage;
            try
            {
                // A nonzero profile error status replaces the exception text with its numeric
                // code; if the status cannot be read, the exception message is shown instead.
                error = m_camera.UniCamera.UserProfile_ErrorStatus;
                if (0 != error)
                    errorMessage = prefix + ": error=" + error;
                else
                    errorMessage = prefix + ":\n" + simpleErrorMessage;
            }
            catch (UniControlException)
            {
                errorMessage = prefix + ":\n" + simpleErrorMessage;
            }

            MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }
}
