/*
 * Binds a four-channel (Gr, Mg, Cy, Ye) white balance control to a UniCamera. AttachCamera must be
 * called first: until then m_camera is null, and UpdateValues, the timer and the write paths do
 * nothing. Once attached, the camera's ranges, values and the Gr feature's status are copied into
 * the control. The designer-created timer then polls status and values. Slider changes reach the
 * camera through WriteValue, and state changes through RequestStateChange and HandleStateChanged,
 * both of which always address the Gr feature.
 */
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;

namespace MiviRio
{
    /// <summary>
    /// White balance of a CyMg camera: the four-channel twin of UniApiWhiteBalanceControl. The
    /// green channel's feature carries the state of the whole white balance.
    /// </summary>
    public partial class UniApiWhiteBalanceControlCyMg : WhiteBalanceControlCyMg
    {
        #region Properties

        /// <summary>
        /// Stays null until AttachCamera; every camera access below checks it, directly or through
        /// HasWhiteBalance.
        /// </summary>
        protected UniCamera m_camera = null;

        /// <summary>
        /// Defaults to false, so slider edits are never sent to the camera until a host sets
        /// AutoUpdateMode.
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
            set
            {
                // The visibility rules in UpdateVisibleStatus read this field, so it is stored
                // before they are re-evaluated.
                m_bHideUnsupportedElements = value;
                UpdateVisibleStatus();
                Invalidate();
            }
        }

        #endregion

        #region Constructor
        public UniApiWhiteBalanceControlCyMg()
        {
            // The timer is created here with Enabled = true, so it ticks before any camera is
            // attached; OnUpdateTimerTick ignores those ticks.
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
            // Values and state are read before the handlers are subscribed, so the values read
            // from the camera are not written straight back.
            m_camera = camera;
            // Reads nothing unless all four features exist, so a camera missing any of them falls
            // into the else branch below.
            UpdateValues();
            if (HasWhiteBalance())
            {
                Enabled = true;
                OnePushEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceGr, enUniFeatureState.UF_FTR_STATE_ONCE);
                AutoEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceGr, enUniFeatureState.UF_FTR_STATE_AUTO);
                // The On/Off checkbox is usable only when the camera supports both the ON and the
                // OFF status on the Gr feature.
                OnOffEnabled = m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceGr, enUniFeatureState.UF_FTR_STATE_ON) && m_camera.HasFeatureStatus(enUniFeature.WhiteBalanceGr, enUniFeatureState.UF_FTR_STATE_OFF);
                GrValueChanged += OnGrValueChanged;
                MgValueChanged += OnMgValueChanged;
                CyValueChanged += OnCyValueChanged;
                YeValueChanged += OnYeValueChanged;
            }
            else
            {
                // An unsupported camera leaves all four sliders on a neutral 0..100 range at 0 and
                // the On/Off box unchecked.
                Enabled = false;
                m_chkOnOff.Checked = false;
                GrMinimum = 0;
                GrMaximum = 100;
                GrValue = 0;
                MgMinimum = 0;
                MgMaximum = 100;
                MgValue = 0;
                CyMinimum = 0;
                CyMaximum = 100;
                CyValue = 0;
                YeMinimum = 0;
                YeMaximum = 100;
                YeValue = 0;
            }
            // Runs after Enabled and the OnePush/Auto/OnOff flags are set, because the visibility
            // rules depend on them.
            UpdateVisibleStatus();
        }

        /// <summary>
        /// Get actual values and state from device  
        /// </summary>
        public void UpdateValues()
        {
            if (HasWhiteBalance())
            {
                GrMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceGr);
                GrMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceGr);
                GrValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceGr);

                MgMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceMg);
                MgMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceMg);
                MgValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceMg);

                CyMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceCy);
                CyMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceCy);
                CyValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceCy);

                YeMinimum = (int)m_camera.GetFeatureMin(enUniFeature.WhiteBalanceYe);
                YeMaximum = (int)m_camera.GetFeatureMax(enUniFeature.WhiteBalanceYe);
                YeValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceYe);

                // The whole control's state mirrors the Gr feature's status only; the other three
                // channels' statuses are not read.
                State = m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr);
            }
        }

        #endregion

        #region Auto Update
        private void OnUpdateTimerTick(object sender, System.EventArgs e)
        {
            // Skips ticks before AttachCamera and ticks on a control disabled for lack of white
            // balance.
            if ((m_camera != null) && Enabled)
            {
                try
                {
                    // Only Auto and OnePush are polled, since the camera can leave these by
                    // itself.
                    if ((State == enUniFeatureState.UF_FTR_STATE_AUTO) || (State == enUniFeatureState.UF_FTR_STATE_ONCE))
                    {
                        // A camera that finished OnePush or was switched out of Auto reports a new
                        // status here, and State follows it.
                        State = m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr);
                    }

                    // The sliders are disabled in every state except manual, so values being
                    // edited are never overwritten by the poll.
                    if (!m_udcTrbGrValue.Enabled && !m_udcTrbMgValue.Enabled && !m_udcTrbCyValue.Enabled && !m_udcTrbYeValue.Enabled)
                    {
                        // When every slider is hidden, the four value reads are skipped, which
                        // saves camera calls.
                        if (m_udcTrbGrValue.Visible || m_udcTrbMgValue.Visible || m_udcTrbCyValue.Visible || m_udcTrbYeValue.Visible)
                        {
                            GrValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceGr);
                            MgValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceMg);
                            CyValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceCy);
                            YeValue = (int)m_camera.GetFeatureValue(enUniFeature.WhiteBalanceYe);
                        }
                    }
                }
                catch (UniControlException)
                {
                }
            }
        }

        private void OnGrValueChanged(object sender, int value)
        {
            WriteValue(enUniFeature.WhiteBalanceGr, value);
        }

        private void OnMgValueChanged(object sender, int value)
        {
            WriteValue(enUniFeature.WhiteBalanceMg, value);
        }

        private void OnCyValueChanged(object sender, int value)
        {
            WriteValue(enUniFeature.WhiteBalanceCy, value);
        }

        private void OnYeValueChanged(object sender, int value)
        {
            WriteValue(enUniFeature.WhiteBalanceYe, value);
        }

        /// <summary>
        /// Writes happen only in manual state with AutoUpdateMode set, so values refreshed by the
        /// timer in Auto or OnePush are not written back.
        /// </summary>
        private void WriteValue(enUniFeature feature, int value)
        {
            if ((m_camera != null) && (Enabled) && (AutoUpdateMode) && (State == enUniFeatureState.UF_FTR_STATE_ON))
            {
                // The int slider value is passed to the camera as uint.
                m_camera.SetFeatureValue(feature, (uint)value);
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
            if (Enabled && (m_camera != null))
            {
                // The camera is told first. For example, going from ON to AUTO sets State to AUTO
                // at once, while going from AUTO to ON leaves State at AUTO until the timer reads
                // ON from the camera.
                m_camera.SetFeatureStatus(enUniFeature.WhiteBalanceGr, eNewState);
                // In Auto or OnePush the local state follows the camera on the next timer tick.
                if ((State != enUniFeatureState.UF_FTR_STATE_AUTO) && (State != enUniFeatureState.UF_FTR_STATE_ONCE))
                {
                    State = eNewState;
                }
            }
        }

        protected override void HandleStateChanged(enUniFeatureState eOldState)
        {
            // Writes only when the camera's status differs. A State just read from the camera
            // therefore causes no redundant write, but a State changed locally is pushed to the Gr
            // feature.
            if ((m_camera != null) && (m_camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr) != State))
            {
                m_camera.SetFeatureStatus(enUniFeature.WhiteBalanceGr, State);
            }

            base.HandleStateChanged(eOldState);
        }

        #endregion

        #region Helpers

        private bool HasWhiteBalance()
        {
            // Requires all four channel features, so a camera with only some of them gets a
            // disabled control.
            return (m_camera != null) && m_camera.HasFeature(enUniFeature.WhiteBalanceGr) && m_camera.HasFeature(enUniFeature.WhiteBalanceMg)
                && m_camera.HasFeature(enUniFeature.WhiteBalanceCy) && m_camera.HasFeature(enUniFeature.WhiteBalanceYe);
        }

        /// <summary>
        /// update visible status of the single elements
        /// </summary>
        private void UpdateVisibleStatus()
        {
            // With hiding off, every element is shown. With hiding on, an element appears only
            // when the control is enabled and, for the checkboxes, the matching status is
            // supported: an enabled camera without Auto support hides m_chkAuto.
            m_chkOnOff.Visible = !m_bHideUnsupportedElements || (Enabled && OnOffEnabled);
            m_udcTrbGrValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_udcTrbMgValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_udcTrbCyValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_udcTrbYeValue.Visible = !m_bHideUnsupportedElements || Enabled;
            m_chkAuto.Visible = !m_bHideUnsupportedElements || (Enabled && AutoEnabled);
            m_chkOnce.Visible = !m_bHideUnsupportedElements || (Enabled && OnePushEnabled);
        }

        #endregion

    }
}
