/*
 * Binds the shutter control to a UniCamera. AttachCamera reads the shutter range, value and mode,
 * offers only the modes the camera reports, and subscribes to ValueChanged so slider moves reach
 * the camera in ON while AutoUpdateMode is set. Mode requests from the buttons go to the camera
 * first, and HandleStateChanged keeps the camera's mode equal to State. A timer runs only while
 * the control is visible and polls the camera to follow mode and value in the states where the
 * slider is not in use.
 */
using System;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;

namespace MiviRio
{
public class UniApiExtendedShutterControl : ExtendedShutterControl
{
    #region "Constructor/Destructor"
    public UniApiExtendedShutterControl()
    {
	    //This call is required by the Windows.Forms Designer.
	    InitializeComponent();
    }
    #endregion
    #region "Components"
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer m_updateTimer;
    #endregion

    #region "Fields"
    protected UniCamera m_camera = null;
    protected bool m_bAutoUpdateMode = false;
    protected bool m_bHideUnsupportedElements = false;
    #endregion

    #region "Interface"
    #region "Properties"
    [System.ComponentModel.Category("Behavior")]
    public bool AutoUpdateMode
    {
        get { return m_bAutoUpdateMode; }
        set { m_bAutoUpdateMode = value; }
    }

    [System.ComponentModel.Category("Behavior")]
    public bool HideUnsupportedElements
    {
        get { return m_bHideUnsupportedElements; }
        set
        {
            m_bHideUnsupportedElements = value;
            // Visibility is recomputed at once because it depends on this flag.
            UpdateVisibleStatus();
            Invalidate();
        }
    }
    #endregion

    #region "Methods"
    public void AttachCamera(UniCamera camera)
    {
        m_camera = camera;
        // UpdateValues runs before the enabling below and does nothing unless the camera has both
        // shutter features.
        UpdateValues();
                if ((m_camera != null) && m_camera.HasFeature(enUniFeature.eUNI_ID_SHUTTER_MODE) && m_camera.HasFeature(enUniFeature.eUNI_ID_SHUTTER))
                {
            Enabled = true;
            // Each button is offered only if the camera lists that mode; the on/off box needs both
            // ON and OFF.
            OnePushEnabled = m_camera.HasFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, enUniFeatureState.UF_FTR_STATE_ONCE);
            AutoEnabled = m_camera.HasFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, enUniFeatureState.UF_FTR_STATE_AUTO);
            OnOffEnabled = (m_camera.HasFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, enUniFeatureState.UF_FTR_STATE_ON) 
                            && m_camera.HasFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, enUniFeatureState.UF_FTR_STATE_OFF));
            ValueChanged += this.OnSliderValueChanged;
        }
        else
        {
            Enabled = false;
                    // Clearing the box runs OnOnOffCheckedChanged, but with the control already
                    // disabled the overridden RequestStateChange does nothing, so State is left as
                    // it was.
                    m_chkOnOff.Checked = false;
            Minimum = 0;
            Maximum = 100;
            Value = 0;
        }
        UpdateVisibleStatus();
    }
        private void OnUpdateTimerTick(object sender, EventArgs e)
        {
            // A tick while hidden stops the timer, and OnVisibleChanged restarts it when the
            // control is shown again.
            if (Visible) {
                if (m_camera != null && Enabled)
                    try {
                        // The mode is reread only in AUTO or ONCE, where the camera rather than
                        // the user sets it.
                        if (State == enUniFeatureState.UF_FTR_STATE_AUTO || State == enUniFeatureState.UF_FTR_STATE_ONCE) {
                            State = m_camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE);
                        }
                        // A disabled slider is not being moved by the user, so the camera's
                        // current value is shown; polling errors are dropped and the next tick
                        // tries again.
                        if (!m_udcTrbControl.Enabled && m_udcTrbControl.Visible) {
                            Value = (int)m_camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER);
                        }
                    }
                    catch (UniControlException) {
                    }
            }
            else
                m_updateTimer.Enabled = false;
        }

        private void OnSliderValueChanged(object sender, int value)
    {//Handles ValueChanged
        // Writes reach the camera only in ON; in other states slider changes stay local.
        if ((m_camera != null) && Enabled && AutoUpdateMode)
        {
            if (State == enUniFeatureState.UF_FTR_STATE_ON)
            {
                m_camera.SetFeatureValue(enUniFeature.eUNI_ID_SHUTTER, (uint)value);
            }
        }
    }
        #region "Helpers"
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            m_updateTimer.Enabled = Visible;
        }
        #endregion
        private void UpdateVisibleStatus()
        {
            // With hiding off, every element shows; with it on, an element shows only if the
            // control is enabled and that mode is offered, and since those getters read the
            // controls' Enabled, the result also depends on State.
            m_chkOnOff.Visible = !m_bHideUnsupportedElements || (Enabled && OnOffEnabled);
            m_udcTrbControl.Visible = !m_bHideUnsupportedElements || Enabled;
            m_chkAuto.Visible = !m_bHideUnsupportedElements || (Enabled && AutoEnabled);
            m_chkOnce.Visible = !m_bHideUnsupportedElements || (Enabled && OnePushEnabled);
        }
    public void UpdateValues()
    {
                if (m_camera != null && m_camera.HasFeature(enUniFeature.eUNI_ID_SHUTTER_MODE) 
                && m_camera.HasFeature(enUniFeature.eUNI_ID_SHUTTER))
        {
            // Minimum and Maximum reset the unit to absolute before Value is copied. State is set
            // last, so if it leaves AUTO or ONCE, HandleStateChanged writes back the value just
            // read.
            Minimum = (int)m_camera.GetFeatureMin(enUniFeature.eUNI_ID_SHUTTER);
            Maximum = (int)m_camera.GetFeatureMax(enUniFeature.eUNI_ID_SHUTTER);
            Value = (int)m_camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER);
            State = m_camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE);
        }
    }
    #endregion
    #endregion

    #region "Overrides"
    #region "Changes by user"
    protected override void RequestStateChange(enUniFeatureState eNewState)
    {//Called by OnOnOffCheckedChanged, OnAutoClicked or OnOnceClicked
        // The camera always gets the request, but from AUTO or ONCE the local State is left as is;
        // the timer, which rereads the mode in those states, picks up the camera's mode on a later
        // tick.
        if (Enabled && m_camera != null)
        {
            m_camera.SetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, eNewState);

            if (State != enUniFeatureState.UF_FTR_STATE_AUTO && State != enUniFeatureState.UF_FTR_STATE_ONCE)
            {//If not ONE_PUSH or AUTO here, the request is done, we update the state
                State = eNewState;
            }
                    
        }
    }

        protected override void HandleStateChanged(enUniFeatureState eOldState)
    {//Called by OnOnOffCheckedChanged, OnAutoClicked or OnOnceClicked after RequestStateChange
        if (m_camera != null)
        {
            // The mode is resent only if the camera reports a different one, which covers
            // one-push, set by OnOnceClicked without RequestStateChange.
            if (m_camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE) != State)
            {
                m_camera.SetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE, State);
            }

            //If ONE_PUSH or AUTO, a manual change is done in the end
            if (eOldState == enUniFeatureState.UF_FTR_STATE_AUTO || eOldState == enUniFeatureState.UF_FTR_STATE_ONCE)
            {// from ONE_PUSH or AUTO to ON_OFF or Manual, the value to the new Manual value
                if (State == enUniFeatureState.UF_FTR_STATE_ON || State == enUniFeatureState.UF_FTR_STATE_OFF)
                {//from ONE_PUSH or AUTO to ON_OFF/MANUAL, set the Slider value to camera
                    m_camera.SetFeatureValue(enUniFeature.eUNI_ID_SHUTTER, (uint)Value);
                }
            }
        }
        base.HandleStateChanged(eOldState);
    }
    #endregion
    #region "Cleanup"
    protected override void Dispose(bool disposing)
    {
	    if (disposing && components != null)
	    {
		    components.Dispose();
	    }
	    base.Dispose(disposing);
        }
        #endregion
        #endregion
        #region "Windows Form Designer generated code "
        /// <summary>
        /// Runs after the base designer code; Maximum set to int.MaxValue widens the slider range
        /// before any camera is attached, and the timer starts enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //m_updateTimer
                //
            this.m_updateTimer.Enabled = true;
            this.m_updateTimer.Tick += this.OnUpdateTimerTick;
            //UniApiExtendedShutterControl
                //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Maximum = int.MaxValue;
            this.Name = "UniApiExtendedShutterControl";
            this.Size = new System.Drawing.Size(522, 78);
            this.VisibleChanged += this.OnVisibleChanged;
            this.ResumeLayout(false);

        }
    #endregion
}
}
