/*
 * Provides a white balance panel with UB and VR sliders, an On/Off checkbox and Auto and 1x
 * buttons, all driven by one feature state. User actions go to the virtual RequestStateChange,
 * which here just assigns State. The State setter then enables, checks and marks the controls for
 * the new mode and calls the virtual HandleStateChanged, which raises StateChanged. The Ub and Vr
 * properties forward ranges and values to the sliders and raise UbValueChanged and VrValueChanged.
 * Subclasses override the two virtual methods to tie the panel to a device.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;
using LorbeVia;

namespace MiviRio
{
    public partial class WhiteBalanceControl : UserControl
    {
        #region Events
        
        public delegate void StateChangedHandler(object sender, enUniFeatureState eOldState, enUniFeatureState eCurrState);
        public delegate void ValueChangedHandler(object sender, int value);

        [Category("Property Changed")]
    	public event StateChangedHandler StateChanged;
    	[Category("Property Changed")]
    	public event ValueChangedHandler UbValueChanged;
        [Category("Property Changed")]
    	public event ValueChangedHandler VrValueChanged;
       #endregion

    	#region Properties
        /// <summary>
        /// State starts at OFF, while the designer leaves the sliders enabled and On/Off checked.
        /// The setter acts only on a change, so the controls keep the designer settings until State
        /// first leaves OFF.
        /// </summary>
        private enUniFeatureState m_eState = enUniFeatureState.UF_FTR_STATE_OFF;

        [Category("Behavior")]
        public enUniFeatureState State
        {
            get { return m_eState; }
            set
            {
                // Assigning the current state again does nothing: no controls are updated and
                // HandleStateChanged is not called.
                if(value != m_eState)
                {
                    enUniFeatureState eTmpOldState = m_eState;
                    m_eState = value;

                    // Image 1 goes on the button of the active mode and image 0 on the others. The
                    // On/Off checkbox is not touched here. A value outside these four cases
                    // changes no control but still reaches HandleStateChanged.
                    switch(m_eState)
                    {
                        case enUniFeatureState.UF_FTR_STATE_OFF:
                    	{
                    		m_udcTrbUbValue.Enabled = false;
                    		m_udcTrbVrValue.Enabled = false;

                            m_chkAuto.Enabled = false;
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = false;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 0;

                            break;
                    	}
                    	case enUniFeatureState.UF_FTR_STATE_ON:
                    	{
                    		m_udcTrbUbValue.Enabled = true;
                    		m_udcTrbVrValue.Enabled = true;

                            // ON restores the mode buttons from the stored support flags rather
                            // than enabling them outright.
                            m_chkAuto.Enabled = m_bAutoEnabled;
                            m_chkOnce.Enabled = m_bOnePushEnabled;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = false;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 0;

                            break;
                    	}
                    	case enUniFeatureState.UF_FTR_STATE_AUTO:
                    	{
                    		m_udcTrbUbValue.Enabled = false;
                    		m_udcTrbVrValue.Enabled = false;

                            // m_chkAuto.Enabled is left as it was, so in AUTO the Auto button can
                            // still be clicked to leave the mode while 1x is locked.
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = true;
                            m_chkOnce.Checked = false;
                            m_chkAuto.ImageIndex = 1;
                            m_chkOnce.ImageIndex = 0;

                            break;
                    	}
                    	case enUniFeatureState.UF_FTR_STATE_ONCE:
                    	{
                    		m_udcTrbUbValue.Enabled = false;
                    		m_udcTrbVrValue.Enabled = false;

                            // Both buttons are locked in ONCE, so the panel leaves it only through
                            // a new State assignment or an On/Off request.
                            m_chkAuto.Enabled = false;
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = true;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 1;

                            break;
                    	}
                    }
                   
                   // Runs after the controls show the new state, and receives the previous state.
                   HandleStateChanged(eTmpOldState);
                }
            }
        }

        [Category("Behavior")]
        public int UbMinimum
        {
            get { return m_udcTrbUbValue.Minimum; }
            set { m_udcTrbUbValue.Minimum = value; }
        }

        [Category("Behavior")]
        public int VrMinimum
        {
            get { return m_udcTrbVrValue.Minimum; }
            set { m_udcTrbVrValue.Minimum = value; }
        }
  
        [Category("Behavior")]
        public int UbMaximum
        {
            get { return m_udcTrbUbValue.Maximum; }
            set { m_udcTrbUbValue.Maximum = value; }
        }

        [Category("Behavior")]
        public int VrMaximum
        {
            get { return m_udcTrbVrValue.Maximum; }
            set { m_udcTrbVrValue.Maximum = value; }
        }

        [Category("Behavior")]
        public int UbValue
        {
            get { return m_udcTrbUbValue.Value; }
            set
            {
                // Because of the equality check, a set coming back from the slider's ValueChanged
                // handler does not write the slider again. UbValueChanged is raised on every set,
                // even when the value is unchanged, so subscribers also hear values assigned in
                // code.
                if (m_udcTrbUbValue.Value != value)
                {
                    m_udcTrbUbValue.Value = value;
                }

                if (UbValueChanged != null)
                {
                    UbValueChanged(this, value);
                }
            }
        }

        [Category("Behavior")]
        public int VrValue
        {
            get { return m_udcTrbVrValue.Value; }
            set
            {
                // As with UbValue, the slider is written only on a change, but VrValueChanged
                // fires on every set.
                if (m_udcTrbVrValue.Value != value)
                { 
                    m_udcTrbVrValue.Value = value;
                }
                if (VrValueChanged != null)
                {
                    VrValueChanged(this, value);
                }
            }
        }


    	[Category("Behavior")]
		public Label Label
    	{
			get { return m_label; }
    		// The attached label takes the panel's current Enabled at once and then follows it
    		// through the Enabled setter.
    		set { m_label = value; if(m_label != null) m_label.Enabled = Enabled; }
    	}

        private bool m_bOnOffEnabled = true;

        [Category("Behavior")]
        public bool OnOffEnabled
        {
            // The getter reports the checkbox's current Enabled, not the stored field.
            get { return m_chkOnOff.Enabled; }
            set
            {
                m_bOnOffEnabled = value;
                m_chkOnOff.Enabled = value;
            }
        }
    
    	/// <summary>
    	/// Hides Control.Enabled with new, so the setter runs only when the caller's static type is
    	/// this class or a subclass. A call through a Control reference changes the panel but not
    	/// the label.
    	/// </summary>
    	[Category("Behavior")]
    	public new bool Enabled
    	{
			get { return base.Enabled; }
    		set
    		{
    			if(m_label != null)
						m_label.Enabled = value;

    			base.Enabled = value;
    		}
    	}

        private bool m_bOnePushEnabled = true;

        [Category("Behavior")]
        public bool OnePushEnabled
        {
            // The getter returns the 1x button's current Enabled, which the State setter also
            // changes (false in AUTO and ONCE). m_bOnePushEnabled keeps the value set here so that
            // ON can re-enable the button.
            get { return m_chkOnce.Enabled; }
            set
            {
                m_bOnePushEnabled = value;
                m_chkOnce.Enabled = value;
            }
        }

        private bool m_bAutoEnabled = true;
    
    	[Category("Behavior")]
        public bool AutoEnabled
        {
            // As with OnePushEnabled, the getter reflects the Auto button as it is now, and
            // m_bAutoEnabled is what ON restores.
            get { return m_chkAuto.Enabled; }
            set
            {
                m_bAutoEnabled = value;
                m_chkAuto.Enabled = value;
            }
        }

    	#endregion

        #region Constructor

    	public WhiteBalanceControl()
        {
            InitializeComponent();
        }

        #endregion

        #region GUI Event Handlers

        /// <summary>
        /// Checking requests ON and unchecking requests OFF. The request goes through the virtual
        /// RequestStateChange, so a subclass decides whether State changes at once.
        /// </summary>
        private void OnOnOffCheckedChanged(object sender, EventArgs e)
        {
            if(m_chkOnOff.Checked)
            {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
            }
            else
            {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
            }
        }

    	/// <summary>
    	/// This handler is shared by both sliders. The sender selects the property, and the
    	/// slider's current Value is read again instead of the argument being used.
    	/// </summary>
    	private void OnValueChanged(object sender, int value)
        {
            if(sender == m_udcTrbUbValue)
            {
                UbValue = m_udcTrbUbValue.Value;
            }
            else if(sender == m_udcTrbVrValue)
            {
                VrValue = m_udcTrbVrValue.Value;
            }
        }

        private void OnAutoClicked(object sender, EventArgs e)
        {
            // The checkbox has already toggled when Click arrives. From unchecked, it requests
            // AUTO. From checked, it is checked again, keeping the button pressed until a State
            // change clears it, and ON or OFF is requested according to the On/Off checkbox.
            if(m_chkAuto.Checked)
            {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_AUTO);
            }
            else
            {
                m_chkAuto.Checked = true;
                if(m_chkOnOff.Checked)
                {
                    RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
                }            
                else
                {
                    RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
                }
            }
        }

        private void OnOnceClicked(object sender, EventArgs e)
        {
            // Only a click that checks the button requests ONCE; an unchecking click requests
            // nothing.
            if(m_chkOnce.Checked)
            {
               RequestStateChange(enUniFeatureState.UF_FTR_STATE_ONCE);
            }
        }
            
        #endregion

        #region Public Members

        /// <summary>
        /// Request state change
        /// </summary>
        /// <param name="eNewState">New state</param>
        protected virtual void RequestStateChange(enUniFeatureState eNewState)
        {
            // Applies the state directly; the device override asks the camera first and may defer
            // the change.
            State = eNewState;
        }


        /// <summary>
        /// Handle state change
        /// </summary>
        /// <param name="eOldState">Old state</param>
        protected virtual void HandleStateChanged(enUniFeatureState eOldState)
        {
            // Reports the old state and the now-current State. The device-side override calls this
            // after its own work, so the event still fires.
            if(StateChanged != null)
            {
                StateChanged(this, eOldState, State);
            }
        }

        #endregion
    }
}
