/*
 * Four-channel colour-balance panel built around a feature state (off, on, auto, once) and four
 * sliders. Each user action, whether the on/off box, the Auto and 1x buttons or a slider move,
 * goes through an event handler, then through RequestStateChange or a value property, and finally
 * out through StateChanged or one of the four per-channel value events. The State setter is the
 * one place that enables, checks and re-images the child controls. The Enabled flags for Auto and
 * 1x are stored, so that turning the feature off and back on restores what the host allowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;

namespace MiviRio {
    public partial class WhiteBalanceControlCyMg : UserControl {
        /// <summary>
        /// Raised with both the previous and the new state, so a listener can tell which transition
        /// happened.
        /// </summary>
        public delegate void StateChangedHandler(object sender, enUniFeatureState eOldState, enUniFeatureState eCurrState);
        public delegate void ValueChangedHandler(object sender, int value);

        /// <summary>
        /// Host-chosen permissions for each button; the State setter reads the Auto and 1x flags
        /// when entering ON, because OFF has disabled those buttons in the meantime.
        /// </summary>
        private bool m_bOnOffEnabled   = true;
        private bool m_bOnePushEnabled = true;
        private bool m_bAutoEnabled    = true;

        #region Construction
        
        public WhiteBalanceControlCyMg () {
            InitializeComponent();
        }

        #endregion

        #region Events

        [Category("Property Changed")]
        public event StateChangedHandler StateChanged;
        [Category("Property Changed")]
        public event ValueChangedHandler GrValueChanged;
        [Category("Property Changed")]
        public event ValueChangedHandler MgValueChanged;
        [Category("Property Changed")]
        public event ValueChangedHandler CyValueChanged;
        [Category("Property Changed")]
        public event ValueChangedHandler YeValueChanged;

        #endregion

        #region Properties

        [Category("Behavior")]
        public enUniFeatureState State {
            get { return m_eState; }
            set {
                // Assigning the current state does nothing and raises no event. m_eState starts as
                // OFF, so a first assignment of OFF leaves the child controls as the designer
                // built them.
                if ( value != m_eState ) {
                    enUniFeatureState eOldState = m_eState;
                    m_eState = value;
                    switch ( m_eState ) {
                        // Off: all four sliders and both buttons are disabled and show image 0.
                        // The on/off box itself is not touched here, so it stays usable to switch
                        // back on.
                        case enUniFeatureState.UF_FTR_STATE_OFF: {
                                m_udcTrbGrValue.Enabled = false;
                                m_udcTrbMgValue.Enabled = false;
                                m_udcTrbCyValue.Enabled = false;
                                m_udcTrbYeValue.Enabled = false;
                                m_chkAuto.Enabled = false;
                                m_chkOnce.Enabled = false;
                                m_chkAuto.Checked = false;
                                m_chkOnce.Checked = false;
                                m_chkAuto.ImageIndex = 0;
                                m_chkOnce.ImageIndex = 0;
                            }
                            break;
                        // On: sliders become editable, and Auto and 1x are enabled only as far as
                        // the stored AutoEnabled and OnePushEnabled flags allow.
                        case enUniFeatureState.UF_FTR_STATE_ON: {
                                m_udcTrbGrValue.Enabled = true;
                                m_udcTrbMgValue.Enabled = true;
                                m_udcTrbCyValue.Enabled = true;
                                m_udcTrbYeValue.Enabled = true;
                                m_chkAuto.Enabled = m_bAutoEnabled;
                                m_chkOnce.Enabled = m_bOnePushEnabled;
                                m_chkAuto.Checked = false;
                                m_chkOnce.Checked = false;
                                m_chkAuto.ImageIndex = 0;
                                m_chkOnce.ImageIndex = 0;
                            }
                            break;
                        // Auto lights the Auto button with image 1. It leaves m_chkAuto.Enabled as
                        // it was, so the button can still be clicked to leave auto.
                        case enUniFeatureState.UF_FTR_STATE_AUTO: {
                                m_udcTrbGrValue.Enabled = false;
                                m_udcTrbMgValue.Enabled = false;
                                m_udcTrbCyValue.Enabled = false;
                                m_udcTrbYeValue.Enabled = false;
                                m_chkOnce.Enabled = false;
                                m_chkAuto.Checked = true;
                                m_chkOnce.Checked = false;
                                m_chkAuto.ImageIndex = 1;
                                m_chkOnce.ImageIndex = 0;
                            }
                            break;
                        // Once locks every slider and both buttons until something assigns State
                        // again.
                        case enUniFeatureState.UF_FTR_STATE_ONCE: {
                                m_udcTrbGrValue.Enabled = false;
                                m_udcTrbMgValue.Enabled = false;
                                m_udcTrbCyValue.Enabled = false;
                                m_udcTrbYeValue.Enabled = false;
                                m_chkAuto.Enabled = false;
                                m_chkOnce.Enabled = false;
                                m_chkAuto.Checked = false;
                                m_chkOnce.Checked = true;
                                m_chkAuto.ImageIndex = 0;
                                m_chkOnce.ImageIndex = 1;
                            }
                            break;
                        // Other enum values update m_eState and still raise StateChanged, but
                        // leave the child controls unchanged.
                        default: {
                                break;
                            }
                    }
                    // Raised only after the child controls reflect the new state, so handlers that
                    // read them see the updated UI.
                    HandleStateChanged(eOldState);
                }
            }
        }
        
        /// <summary>
        /// Minimum and Maximum pass straight through to the sliders; the designer sets each range
        /// to 0 through 2147483647.
        /// </summary>
        [Category("Behavior")]
        public int GrMinimum {
            get { return m_udcTrbGrValue.Minimum; }
            set { m_udcTrbGrValue.Minimum = value; }
        }

        [Category("Behavior")]
        public int MgMinimum {
            get { return m_udcTrbMgValue.Minimum; }
            set { m_udcTrbMgValue.Minimum = value; }
        }

        [Category("Behavior")]
        public int CyMinimum {
            get { return m_udcTrbCyValue.Minimum; }
            set { m_udcTrbCyValue.Minimum = value; }
        }

        [Category("Behavior")]
        public int YeMinimum {
            get { return m_udcTrbYeValue.Minimum; }
            set { m_udcTrbYeValue.Minimum = value; }
        }
        
        [Category("Behavior")]
        public int GrMaximum {
            get { return m_udcTrbGrValue.Maximum; }
            set { m_udcTrbGrValue.Maximum = value; }
        }

        [Category("Behavior")]
        public int MgMaximum {
            get { return m_udcTrbMgValue.Maximum; }
            set { m_udcTrbMgValue.Maximum = value; }
        }

        [Category("Behavior")]
        public int CyMaximum {
            get { return m_udcTrbCyValue.Maximum; }
            set { m_udcTrbCyValue.Maximum = value; }
        }

        [Category("Behavior")]
        public int YeMaximum {
            get { return m_udcTrbYeValue.Maximum; }
            set { m_udcTrbYeValue.Maximum = value; }
        }
        
        [Category("Behavior")]
        public int GrValue {
            get { return m_udcTrbGrValue.Value; }
            set {
                // The slider is written only when it differs, which keeps OnValueChanged from
                // writing back into it. GrValueChanged is raised on every assignment, even when
                // the value is equal.
                if ( m_udcTrbGrValue.Value != value ) {
                    m_udcTrbGrValue.Value = value;
                }
                if ( GrValueChanged != null ) {
                    GrValueChanged(this, value);
                }
            }
        }

        [Category("Behavior")]
        public int MgValue {
            get { return m_udcTrbMgValue.Value; }
            set {
                if ( m_udcTrbMgValue.Value != value ) {
                    m_udcTrbMgValue.Value = value;
                }
                if ( MgValueChanged != null ) {
                    MgValueChanged(this, value);
                }
            }
        }

        [Category("Behavior")]
        public int CyValue {
            get { return m_udcTrbCyValue.Value; }
            set {
                if ( m_udcTrbCyValue.Value != value ) {
                    m_udcTrbCyValue.Value = value;
                }
                if ( CyValueChanged != null ) {
                    CyValueChanged(this, value);
                }
            }
        }

        [Category("Behavior")]
        public int YeValue {
            get { return m_udcTrbYeValue.Value; }
            set {
                if ( m_udcTrbYeValue.Value != value ) {
                    m_udcTrbYeValue.Value = value;
                }
                if ( YeValueChanged != null ) {
                    YeValueChanged(this, value);
                }
            }
        }

        /// <summary>
        /// An external caption that follows this control's Enabled; assigning a label copies the
        /// current Enabled state onto it at once.
        /// </summary>
        [Category("Behavior")]
        public Label Label {
            get { return m_label; }
            set {
                m_label = value;
                if ( m_label != null ) {
                    m_label.Enabled = Enabled;
                }
            }
        }

        [Category("Behavior")]
        public string GrLabelText {
            get { return m_lblGr.Text; }
            set { m_lblGr.Text = value; }
        }

        [Category("Behavior")]
        public string MgLabelText {
            get { return m_lblMg.Text; }
            set { m_lblMg.Text = value; }
        }

        [Category("Behavior")]
        public string CyLabelText {
            get { return m_lblCy.Text; }
            set { m_lblCy.Text = value; }
        }

        [Category("Behavior")]
        public string YeLabelText {
            get { return m_lblYe.Text; }
            set { m_lblYe.Text = value; }
        }

        [Category("Behavior")]
        public bool OnOffEnabled {
            // The getter reports the checkbox's live Enabled state, not the stored flag, so the
            // two can differ after a State change.
            get { return m_chkOnOff.Enabled; }
            set {
                m_bOnOffEnabled = value;
                m_chkOnOff.Enabled = value;
            }
        }

        [Category("Behavior")]
        public new bool Enabled {
            get { return base.Enabled; }
            set {
                if ( m_label != null ) {
                    m_label.Enabled = value;
                }
                base.Enabled = value;
            }
        }

        [Category("Behavior")]
        public bool OnePushEnabled {
            // After State has gone to OFF or ONCE this returns false even if the host allowed
            // one-push, since the getter reads the button's Enabled state.
            get { return m_chkOnce.Enabled; }
            set {
                m_bOnePushEnabled = value;
                m_chkOnce.Enabled = value;
            }
        }

        [Category("Behavior")]
        public bool AutoEnabled {
            get { return m_chkAuto.Enabled; }
            set {
                m_bAutoEnabled = value;
                m_chkAuto.Enabled = value;
            }
        }


        #endregion

        #region Control Events Handling

        /// <summary>
        /// The on/off box is the only control that can request ON or OFF directly; the new Checked
        /// value selects which one.
        /// </summary>
        private void OnOnOffCheckedChanged (object sender, EventArgs e) {
            if ( m_chkOnOff.Checked ) {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
            } else {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
            }
        }
        
        /// <summary>
        /// Routes a slider move to the matching property. Example: the Gr slider moves to 120, so
        /// GrValue is set to 120; the slider already holds 120, so it is not written again, and
        /// GrValueChanged(this, 120) is raised.
        /// </summary>
        private void OnValueChanged (object sender, int value) {
            if ( sender == m_udcTrbGrValue ) {
                GrValue = m_udcTrbGrValue.Value;
            } else
                if ( sender == m_udcTrbMgValue ) {
                    MgValue = m_udcTrbMgValue.Value;
                } else
                    if ( sender == m_udcTrbCyValue ) {
                        CyValue = m_udcTrbCyValue.Value;
                    } else
                        if ( sender == m_udcTrbYeValue ) {
                            YeValue = m_udcTrbYeValue.Value;
                        }
        }

        /// <summary>
        /// Click arrives after the button has toggled its own Checked. Checked means the user has
        /// just pressed Auto, so AUTO is requested.
        /// </summary>
        private void OnAutoClicked (object sender, EventArgs e) {
            if ( m_chkAuto.Checked ) {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_AUTO);
            } else {
                // The button was released, which leaves auto. It is re-checked, then ON or OFF is
                // requested to match the on/off box, and the State setter clears Checked again for
                // either state.
                m_chkAuto.Checked = true;
                if ( m_chkOnOff.Checked ) {
                    RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
                } else {
                    RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
                }
            }
        }

        private void OnOnceClicked (object sender, EventArgs e) {
            // Only a press counts; releasing 1x requests nothing. While in ONCE the button is
            // disabled, so it cannot be released by the user.
            if ( m_chkOnce.Checked ) {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_ONCE);
            }
        }

        #endregion

        #region Events Generation

        /// <summary>
        /// All state requests from the UI pass through here, so a derived class can override it to
        /// change how a request becomes State.
        /// </summary>
        protected virtual void RequestStateChange (enUniFeatureState eNewState) {
            State = eNewState;
        }

        /// <summary>
        /// Sends the old state and the now-current State to subscribers, and is skipped when none
        /// are attached.
        /// </summary>
        protected virtual void HandleStateChanged (enUniFeatureState eOldState) {
            if (
                null != StateChanged ) {
                StateChanged(this, eOldState, State);
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The optional external caption set through the Label property; it may be null, and every
        /// use of it checks for that first.
        /// </summary>
        protected Label m_label = null;
        /// <summary>
        /// The value that the State setter compares with and the State getter returns; it starts as
        /// OFF.
        /// </summary>
        private enUniFeatureState m_eState = enUniFeatureState.UF_FTR_STATE_OFF;

        #endregion

    }// class 
}// namespace MiviRio
