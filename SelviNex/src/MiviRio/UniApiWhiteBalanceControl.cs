/*
 * Binds the white balance panel to a UniCamera's UB and VR white balance features. AttachCamera
 * stores the camera and loads ranges, values and status through UpdateValues. It then enables the
 * panel and its mode buttons according to the statuses the UB feature supports. Mode requests from
 * the panel reach the device through the RequestStateChange and HandleStateChanged overrides.
 * Slider edits are written back only in AutoUpdateMode while the state is ON, and the designer's
 * timer polls the device to refresh state and values. Every status read and write uses the UB
 * feature; VR has only a value.
 */
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;

namespace MiviRio
{
    public partial class UniApiWhiteBalanceControl : WhiteBalanceControl
    {
        #region Properties

        /// <summary>
        /// Null means no camera is attached; every device access below checks this first.
        /// </summary>
        protected UniCamera m_camera = null;

        /// <summary>
        /// When true, slider edits are written to the device, but only while State is ON. When
        /// false, the sliders change only the display.
        /// </summary>
        protected bool m_bAutoUpdateMode = false;

        [System.ComponentModel.Category("Behavior")]
        public bool AutoUpdateMode
        {
            get { return m_bAutoUpdateMode; }
            set { m_bAutoUpdateMode = value; }
        }
        
        protected bool m_bHideUnsupportedElements = false;

        [System.ComponentModel.Category("Behavior")]
        public bool HideUnsupportedElements
        {
            get { return m_bHideUnsupportedElements; }
            // Visibility is recomputed and the control repainted immediately, so the change takes
            // effect without attaching the camera again.
            set
            {
                m_bHideUnsupportedElements = value;
                UpdateVisibleStatus();
                Invalidate();
            }
        }

        #endregion

        #region Constructor
        public UniApiWhiteBalanceControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Attach camera for getting and setting values
        /// </summary>
        /// <param name="camera">UniCamera to be controlled</param>
        public void AttachCamera(UniCamera camera)
        {
            // UpdateValues runs before the value handlers are subscribed, so on a first attach the
            // values read from the camera are not written straight back. Its State assignment
            // reaches HandleStateChanged, which writes nothing because the status was just read
            // from the device.
            m_camera = camera;
            UpdateValues();
            if ((m_camera != null) && (m_camera.HasFeature(enUniFeature.WhiteBalanceUB)) && (m_camera.HasFeature(enUniFeature.WhiteBalanceVR)))
            {
                Enabled = true;
                // Button availability comes from the statuses the UB feature supports. On/Off
                // needs both ON and OFF.
                OnePushEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceUB, enUniFeatureState.UF_FTR_STATE_ONCE);
                AutoEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceUB, enUniFeatureState.UF_FTR_STATE_AUTO);
                OnOffEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceUB, enUniFeatureState.UF_FTR_STATE_ON) && m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceUB, enUniFeatureState.UF_FTR_STATE_OFF);
                UbValueChanged += OnUbValueChanged;
                VrValueChanged += OnVrValueChanged;
            }
            else
            {
                // Enabled is cleared first. Unchecking On/Off then raises CheckedChanged and
                // requests OFF, and the value resets raise the value events, all while the panel
                // is disabled, so the overrides and handlers send nothing to a camera.
                Enabled = false;
                m_chkOnOff.Checked = false;
                UbMinimum = 0;
                UbMaximum = 100;
                UbValue = 0;
                VrMinimum = 0;
                VrMaximum = 100;
                VrValue = 0;
            }
            UpdateVisibleStatus();
        }


        /// <summary>
        /// Get actual values and state from device  
        /// </summary>
        public void UpdateValues()
        {
            if ((m_camera != null) && (m_camera.HasFeature(enUniFeature.WhiteBalanceUB)) && (m_camera.HasFeature(enUniFeature.WhiteBalanceVR)))
            {
                UbMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceUB);
                UbMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceUB);
                UbValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceUB);

                VrMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceVR);
                VrMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceVR);
                VrValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceVR);

                // The panel's State is taken from the UB feature alone.
                State = m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB);
            }
        }

        #endregion

        #region Auto Update
        private void OnUpdateTimerTick(object sender, System.EventArgs e)
        {
            if ((m_camera != null) && Enabled)
            {
                // A UniControlException from any device call ends this tick quietly, and the next
                // tick tries again.
                try
                {
                    // Only AUTO and ONCE are re-read from the device, because RequestStateChange
                    // leaves a change out of those modes for this poll to apply.
                    if ((State == enUniFeatureState.UF_FTR_STATE_AUTO) || (State == enUniFeatureState.UF_FTR_STATE_ONCE))
                    {
                        State = m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB);
                    }

                    // The State setter disables both sliders in OFF, AUTO and ONCE, so values are
                    // refreshed from the device only then. The refresh cannot write back, because
                    // the value handlers require ON.
                    if ((m_udcTrbUbValue.Enabled == false) && (m_udcTrbVrValue.Enabled == false))
                    {
                        if (m_udcTrbUbValue.Visible || m_udcTrbVrValue.Visible)
                        {
                            UbValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceUB);
                            VrValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceVR);                            
                        }
                    }
                }
                catch (UniControlException)
                {
                }
            }
        }

        private void OnUbValueChanged(object sender, int value)
        {
            // Writes to the device only for an attached, enabled panel in AutoUpdateMode with
            // State ON.
            if((m_camera != null) && (Enabled) && (AutoUpdateMode) && (State == enUniFeatureState.UF_FTR_STATE_ON))
            {
                m_camera.SetFeatureValue(enUniFeature.WhiteBalanceUB, (uint)value);
            }
        }

        private void OnVrValueChanged(object sender, int value)
        {
            if((m_camera != null) && (Enabled) && (AutoUpdateMode) && (State == enUniFeatureState.UF_FTR_STATE_ON))
            {
                m_camera.SetFeatureValue(enUniFeature.WhiteBalanceVR, (uint)value);
            }
        }
        #endregion

        #region Overridden methods
        /// <summary>
        /// Request state change
        /// </summary>
        /// <param name="eNewState">New state</param>
        protected override void RequestStateChange(enUniFeatureState eNewState)
        {
            if(Enabled && (m_camera != null))
            {
                // The device is asked first. In AUTO or ONCE the local State is kept, so the
                // buttons show that mode until the timer reads the new status. For example,
                // unchecking Auto sends ON to the camera, and the next tick sees ON and switches
                // the panel to ON.
                m_camera.SetFeatureStatus(enUniFeature.WhiteBalanceUB, eNewState);
                if((State != enUniFeatureState.UF_FTR_STATE_AUTO) && (State != enUniFeatureState.UF_FTR_STATE_ONCE))
                {
                    State = eNewState;
                }
            }
        }

        protected override void HandleStateChanged(enUniFeatureState eOldState)
        {
            // State is sent only when it differs from the device's status. States that came from
            // RequestStateChange or from reading the device therefore cause no second write, while
            // a State assigned directly by calling code is sent to the camera.
            if((m_camera != null) && (m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB) != State))
            {
                m_camera.SetFeatureStatus(enUniFeature.WhiteBalanceUB, State);
            }            

            base.HandleStateChanged(eOldState);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// update visible status of the single elements
        /// </summary>
        private void UpdateVisibleStatus()
        {
            // With HideUnsupportedElements false, everything stays visible. With it true, the
            // sliders need an enabled panel. Each mode control also needs its OnOffEnabled,
            // AutoEnabled or OnePushEnabled value, which reads that button's current Enabled.
            m_chkOnOff.Visible = !m_bHideUnsupportedElements || (Enabled && OnOffEnabled);
            m_udcTrbUbValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_udcTrbVrValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_chkAuto.Visible = !m_bHideUnsupportedElements || (Enabled && AutoEnabled);
            m_chkOnce.Visible = !m_bHideUnsupportedElements || (Enabled && OnePushEnabled);
        }

        #endregion

    }
}
