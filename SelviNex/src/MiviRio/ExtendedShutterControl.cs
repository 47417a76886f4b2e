/*
 * Presents a shutter feature as a UserControl with an on/off box, a unit selector, a slider, and
 * two button-style boxes for automatic and one-push modes. The State property is where every mode
 * change enables, checks and lights these controls. The on/off and Auto boxes request changes
 * through RequestStateChange, while the one-push box sets State directly. HandleStateChanged then
 * raises StateChanged. Value, Minimum and Maximum are held in absolute units, and the slider shows
 * them divided by the selected unit's multiplier. The m_valueChangedByGUI flag keeps slider-driven
 * and outside value changes from feeding back into each other.
 */
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniControlNet;

namespace MiviRio
{

public class ExtendedShutterControl : System.Windows.Forms.UserControl
{
    #region "GUI Init"
    #region "Constructor/Destructor"
    /// <summary>
    /// Selecting the first unit below moves the index off -1, so OnUnitsIndexChanged already runs
    /// here: it names the slider unit and sets its bounds from the default range 0 to 100. The
    /// items added must keep the order of the UNIT_IX_ constants and UNIT_MULTIPLIERS.
    /// </summary>
    public ExtendedShutterControl()
    {
	    //This call is required by the Windows.Forms Designer.
	    InitializeComponent();

        //Fill ComboBox for Units
        m_cbUnits.Items.AddRange(UNIT_STRINGS as object[]);
        //Init to first unit entry "absolute"
        m_cbUnits.SelectedIndex = 0;
        //Parts start as in the initial OFF state
        m_cbUnits.Enabled = false;
        // These mirror the OFF branch of the State setter, which cannot be used here because
        // m_eState already starts as OFF and assigning the same state does nothing; the on/off box
        // stays enabled so the feature can be switched on.
        m_udcTrbControl.Enabled = false;
        m_chkAuto.Enabled = false;
        m_chkOnce.Enabled = false;
    }

    //Fields
    bool m_bOnOffEnabled = true;
    /// <summary>
    /// Capability flags are kept apart from the controls because the State setter disables Auto and
    /// one-push outside ON, and the ON branch needs these values to re-enable only what is allowed.
    /// </summary>
    bool m_bOnePushEnabled = true;
    bool m_bAutoEnabled = true;

    //UserControl overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
	    if (disposing && components != null)
	    {
		    components.Dispose();
	    }
	    base.Dispose(disposing);
    }
    #endregion

    #region "Components"
    //Required by the Windows.Forms Designer
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList m_buttonImageList;
    protected System.Windows.Forms.CheckBox m_chkAuto;
    protected System.Windows.Forms.CheckBox m_chkOnOff;
    protected System.Windows.Forms.CheckBox m_chkOnce;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.ComboBox m_cbUnits;
    #endregion

    #region "Constants"
    /// <summary>
    /// Indexes into UNIT_STRINGS, UNIT_MULTIPLIERS and the unit combo box; absolute and µs share
    /// multiplier 1, but only absolute shows the full Minimum..Maximum range without the 1..999
    /// clamp.
    /// </summary>
    const int UNIT_IX_ABSOLUTE = 0;
    const int UNIT_IX_MICROSECS = 1;
    const int UNIT_IX_MILLISECS = 2;
    const int UNIT_IX_SECONDS = 3;
    #endregion

    protected LorbeVia.UdcTrbControl m_udcTrbControl;

    //NOTE: The following procedure is required by the Windows.Forms Designer
    //It can be modified using the Windows.Forms Designer.
    //Do not modify it using the code editor.
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedShutterControl));
        this.m_buttonImageList = new System.Windows.Forms.ImageList(this.components);
        this.m_chkOnOff = new System.Windows.Forms.CheckBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.m_chkOnce = new System.Windows.Forms.CheckBox();
        this.m_chkAuto = new System.Windows.Forms.CheckBox();
        this.m_udcTrbControl = new LorbeVia.UdcTrbControl();
        this.m_cbUnits = new System.Windows.Forms.ComboBox();
        this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        //
        //m_buttonImageList
        //
        this.m_buttonImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("m_buttonImageList.ImageStream");
        this.m_buttonImageList.TransparentColor = System.Drawing.Color.White;
        this.m_buttonImageList.Images.SetKeyName(0, "LED_7x7_grey.bmp");
        this.m_buttonImageList.Images.SetKeyName(1, "LED_7x7_green.bmp");
        //
        //m_chkOnOff
        //
        this.m_chkOnOff.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.m_chkOnOff.Checked = false;
        this.m_chkOnOff.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.m_chkOnOff.Location = new System.Drawing.Point(5, 18);
        this.m_chkOnOff.Margin = new System.Windows.Forms.Padding(5);
        this.m_chkOnOff.Name = "m_chkOnOff";
        this.m_chkOnOff.Size = new System.Drawing.Size(15, 14);
        this.m_chkOnOff.TabIndex = 5;
        this.m_chkOnOff.UseVisualStyleBackColor = true;
        this.m_chkOnOff.CheckedChanged += this.OnOnOffCheckedChanged;
        //
        //tableLayoutPanel1
        //
        this.tableLayoutPanel1.ColumnCount = 5;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.m_chkOnce, 4, 0);
        this.tableLayoutPanel1.Controls.Add(this.m_chkAuto, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.m_chkOnOff, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.m_udcTrbControl, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.m_cbUnits, 1, 0);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 1;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.Size = new System.Drawing.Size(522, 50);
        this.tableLayoutPanel1.TabIndex = 2;
        //
        //m_chkOnce
        //
        this.m_chkOnce.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.m_chkOnce.Appearance = System.Windows.Forms.Appearance.Button;
        this.m_chkOnce.ImageAlign = System.Drawing.ContentAlignment.TopRight;
        this.m_chkOnce.ImageIndex = 0;
        this.m_chkOnce.ImageList = this.m_buttonImageList;
        this.m_chkOnce.Location = new System.Drawing.Point(467, 14);
        this.m_chkOnce.Margin = new System.Windows.Forms.Padding(5);
        this.m_chkOnce.Name = "m_chkOnce";
        this.m_chkOnce.Size = new System.Drawing.Size(50, 22);
        this.m_chkOnce.TabIndex = 3;
        this.m_chkOnce.Text = "1x";
        this.m_chkOnce.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.m_toolTip.SetToolTip(this.m_chkOnce, "To change the limits, please go to Auto Function tab ");
        this.m_chkOnce.UseVisualStyleBackColor = true;
        this.m_chkOnce.Click += this.OnOnceClicked;
        //
        //m_chkAuto
        //
        this.m_chkAuto.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.m_chkAuto.Appearance = System.Windows.Forms.Appearance.Button;
        this.m_chkAuto.ImageAlign = System.Drawing.ContentAlignment.TopRight;
        this.m_chkAuto.ImageIndex = 0;
        this.m_chkAuto.ImageList = this.m_buttonImageList;
        this.m_chkAuto.Location = new System.Drawing.Point(407, 14);
        this.m_chkAuto.Margin = new System.Windows.Forms.Padding(5);
        this.m_chkAuto.Name = "m_chkAuto";
        this.m_chkAuto.Size = new System.Drawing.Size(50, 22);
        this.m_chkAuto.TabIndex = 3;
        this.m_chkAuto.Text = "Auto";
        this.m_chkAuto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.m_toolTip.SetToolTip(this.m_chkAuto, "To change the limits, please go to Auto Function tab ");
        this.m_chkAuto.UseVisualStyleBackColor = true;
        this.m_chkAuto.Click += this.OnAutoClicked;
        //
        //m_udcTrbControl
        //
        this.m_udcTrbControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_udcTrbControl.Label = null;
        this.m_udcTrbControl.Location = new System.Drawing.Point(101, 3);
        this.m_udcTrbControl.Maximum = int.MaxValue;
        this.m_udcTrbControl.Minimum = 0;
        this.m_udcTrbControl.Name = "m_udcTrbControl";
        this.m_udcTrbControl.Size = new System.Drawing.Size(298, 44);
        this.m_udcTrbControl.TabIndex = 6;
        this.m_udcTrbControl.Unit = null;
        this.m_udcTrbControl.Value = 0;
        this.m_udcTrbControl.ValueChanged += this.OnSliderValueChanged;
        //
        //m_cbUnits
        //
        this.m_cbUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.m_cbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_cbUnits.FormattingEnabled = true;
        this.m_cbUnits.Location = new System.Drawing.Point(28, 14);
        this.m_cbUnits.MaxDropDownItems = 4;
        this.m_cbUnits.Name = "m_cbUnits";
        this.m_cbUnits.Size = new System.Drawing.Size(67, 21);
        this.m_cbUnits.TabIndex = 7;
        this.m_cbUnits.SelectedIndexChanged += this.OnUnitsIndexChanged;
        //
        //ExtendedShutterControl
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanel1);
        this.MinimumSize = new System.Drawing.Size(522, 50);
        this.Name = "ExtendedShutterControl";
        this.Size = new System.Drawing.Size(522, 50);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    #region "Interface"
    #region "State Property changed eventing"
    public delegate void StateChangedHandler(object sender, enUniFeatureState eOldState, enUniFeatureState eCurrState);

    [System.ComponentModel.Category("Property Changed")]
    public event StateChangedHandler StateChanged;
    #endregion
    #region "Value Property changed eventing"
    public delegate void ValueChangedHandler(object sender, int value);

    [System.ComponentModel.Category("Property Changed")]
    public event ValueChangedHandler ValueChanged;
    #endregion
    #region "Properties"
    [System.ComponentModel.Category("Behavior")]
    public enUniFeatureState State {
        get { return m_eState; }
        set {
                // Assigning the current state does nothing: no control is refreshed and no
                // StateChanged event fires.
                if (!(value == m_eState)) {
                    enUniFeatureState eTempState = m_eState;
                    m_eState = value;
                    // The handler is detached while the on/off box is set from code; otherwise the
                    // change would call RequestStateChange from inside this setter.
                    m_chkOnOff.CheckedChanged -= this.OnOnOffCheckedChanged;
                    m_chkOnOff.Checked = (m_eState != enUniFeatureState.UF_FTR_STATE_OFF);
                    m_chkOnOff.CheckedChanged += this.OnOnOffCheckedChanged;
                    // Image 0 is the grey LED and 1 the green one, per the image list keys; a
                    // state with no case leaves the controls as they were but still raises the
                    // change below.
                    switch (m_eState) {
                        case enUniFeatureState.UF_FTR_STATE_OFF:
                            m_cbUnits.Enabled = false;
                            m_udcTrbControl.Enabled = false;
                            m_chkAuto.Enabled = false;
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = false;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 0;
                            break;
                        case enUniFeatureState.UF_FTR_STATE_ON:
                            m_cbUnits.Enabled = true;
                            m_udcTrbControl.Enabled = true;
                            m_chkAuto.Enabled = m_bAutoEnabled;
                            m_chkOnce.Enabled = m_bOnePushEnabled;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = false;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 0;
                            break;
                        // The Auto button's Enabled is left untouched so it can be clicked again
                        // to leave automatic mode; the unit returns to absolute so the disabled
                        // slider shows the raw value.
                        case enUniFeatureState.UF_FTR_STATE_AUTO:
                            m_cbUnits.Enabled = false;
                            m_udcTrbControl.Enabled = false;
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = true;
                            m_chkOnce.Checked = false;
                            m_cbUnits.SelectedIndex = UNIT_IX_ABSOLUTE;
                            m_chkAuto.ImageIndex = 1;
                            m_chkOnce.ImageIndex = 0;
                            break;
                        case enUniFeatureState.UF_FTR_STATE_ONCE:
                            m_cbUnits.Enabled = false;
                            m_udcTrbControl.Enabled = false;
                            m_chkAuto.Enabled = false;
                            m_chkOnce.Enabled = false;
                            m_chkAuto.Checked = false;
                            m_chkOnce.Checked = true;
                            m_cbUnits.SelectedIndex = UNIT_IX_ABSOLUTE;
                            m_chkAuto.ImageIndex = 0;
                            m_chkOnce.ImageIndex = 1;
                            break;
                    }
                    // The old state is passed so an override can act on the transition, such as
                    // AUTO to ON.
                    HandleStateChanged(eTempState);
                }
            }
    }

    [System.ComponentModel.Category("Behavior")]
    public System.Int32 Minimum
    {
        get { return m_minimum; }
        set
        {
            m_minimum = value;
            // Changing a bound forces the absolute unit first, so UpdateSliderBounds copies the
            // limits unscaled.
            m_cbUnits.SelectedIndex = UNIT_IX_ABSOLUTE;
            UpdateSliderBounds();
        }
    }

    [System.ComponentModel.Category("Behavior")]
    public System.Int32 Maximum
    {
        get { return m_maximum; }
        set 
        {
            m_maximum = value;
            m_cbUnits.SelectedIndex = UNIT_IX_ABSOLUTE;
            UpdateSliderBounds();
        }
    }

    [System.ComponentModel.Category("Behavior")]
    public System.Int32 Value
    {
        get { return m_value; }
        set 
        {
            if (m_value != value)
            {
                m_value = value;
                // Outside assignments reset the unit to absolute and copy the value into the
                // slider; when the flag is set, the change came from the slider, which already
                // holds the scaled value and must not be overwritten.
                if (m_valueChangedByGUI == false)
                {
                    m_cbUnits.SelectedIndex = UNIT_IX_ABSOLUTE;
                    UpdateSliderBounds();
                    if (m_udcTrbControl.Value != value)
                    {
                        m_udcTrbControl.Value = value;
                    }
                }
                // ValueChanged fires for both kinds of change, but only when the value actually
                // differs.
                if ((ValueChanged != null))
                {
                    ValueChanged(this, value);
                }
            }
        }
    }

    private System.Windows.Forms.Label m_label;
    [System.ComponentModel.Category("Behavior")]
    public System.Windows.Forms.Label Label
    {
        get { return m_label; }
        set {
            m_label = value;
            if ((m_label != null))
            {
                m_label.Enabled = this.Enabled;
            }
        }
    }

    /// <summary>
    /// This hides rather than overrides Control.Enabled, so the label follows only when Enabled is
    /// set through this type or a derived one.
    /// </summary>
    [System.ComponentModel.Category("Behavior")]
    public new System.Boolean Enabled
    {
        get { return base.Enabled; }
        set
        {
            if ((m_label != null))
            {
                m_label.Enabled = value;
            }
            base.Enabled = value;
        }
    }

    [System.ComponentModel.Category("Behavior")]
    public bool OnOffEnabled
    {
        // These getters read the control's current Enabled, which the State setter also changes,
        // not the stored flag; for example, AutoEnabled reads false while OFF even if Auto was
        // allowed.
        get {
            return m_chkOnOff.Enabled;
        }
        set {
            m_bOnOffEnabled = value;
            m_chkOnOff.Enabled = value;
        }
    }
    
    [System.ComponentModel.Category("Behavior")]
    public bool OnePushEnabled
    {
        get {
            return m_chkOnce.Enabled;
        }
        set {
            m_bOnePushEnabled = value;
            m_chkOnce.Enabled = value;
        }
    }

    [System.ComponentModel.Category("Behavior")]
    public bool AutoEnabled
    {
        get {
            return m_chkAuto.Enabled;
        }
        set {
            m_bAutoEnabled = value;
            m_chkAuto.Enabled = value;
        }
    }

    #endregion
    #endregion

    #region "Members"
    //Fields
    private enUniFeatureState m_eState = enUniFeatureState.UF_FTR_STATE_OFF;
    private int m_minimum = 0;
    private int m_maximum = 100;
    private int m_value = 0;

    //Constants    
    private readonly string[] UNIT_STRINGS = new string[] { "absolute", "µs", "ms", "s" };
    /// <summary>
    /// Converts slider steps to absolute units per unit index: with ms selected, a slider value of
    /// 5 becomes Value 5000.
    /// </summary>
    private readonly int[] UNIT_MULTIPLIERS = new int[] { 1, 1, 1000, 1000000 };
        /// <summary>
        /// Set while a slider or unit change is written back to Value, so the Value setter leaves
        /// the unit and slider alone and OnSliderValueChanged does not re-enter.
        /// </summary>
        private bool m_valueChangedByGUI;
        private System.Windows.Forms.ToolTip m_toolTip;

    //Event Handlers
    private void OnOnOffCheckedChanged(object sender, System.EventArgs e) {//Handles m_chkOnOff.CheckedChanged
        if (m_chkOnOff.Checked) {
            RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
        }
        else {
            RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
        }
    }

    private void OnSliderValueChanged(object sender, int value)
    {
        // Slider moves made while the flag is set, as inside OnUnitsIndexChanged, are skipped
        // because that method rebuilds Value itself afterwards.
        if (m_valueChangedByGUI == false)
        {
            m_valueChangedByGUI = true;
            Value = m_udcTrbControl.Value * UNIT_MULTIPLIERS[m_cbUnits.SelectedIndex];
            m_valueChangedByGUI = false;
        }
    }

    /// <summary>
    /// A CheckBox toggles before Click is raised, so an unchecked box here means an active Auto
    /// button was clicked.
    /// </summary>
    private void OnAutoClicked(object sender, System.EventArgs e) {//Handles m_chkAuto.Click
        if (m_chkAuto.Checked) {
            RequestStateChange(enUniFeatureState.UF_FTR_STATE_AUTO);
        }
        else {
            //user can´t set auto-checkbox to false, because this is equal to manual
            m_chkAuto.Checked = true;

            // Leaving Auto returns to ON or OFF, following the on/off box; if the state then
            // changes, the State setter unchecks Auto again.
            if (m_chkOnOff.Checked) {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_ON);
            }
            else {
                RequestStateChange(enUniFeatureState.UF_FTR_STATE_OFF);
            }
        }
    }
    
    private void OnOnceClicked(object sender, System.EventArgs e) {//Handles m_chkOnce.Click
        // One-push sets State directly instead of calling RequestStateChange, so an override sees
        // it only in HandleStateChanged.
        if (m_chkOnce.Checked) {
            State = enUniFeatureState.UF_FTR_STATE_ONCE;
        }
    }

    private void OnUnitsIndexChanged(object sender, System.EventArgs e)
    {
        string sUnit;
        int iIdx = m_cbUnits.SelectedIndex;

        //"absolute" entry -> take the µs minimum and maximum for slider bounds
        if (iIdx == UNIT_IX_ABSOLUTE)
        {
            sUnit = UNIT_STRINGS[UNIT_IX_MICROSECS];
        }
        else
        {
            sUnit = UNIT_STRINGS[iIdx];
        }
        m_udcTrbControl.Unit = sUnit;

        // The flag stays set while bounds and slider value are recomputed, so the slider moves
        // they cause are ignored; Value is then rebuilt once from the scaled slider. For example,
        // Value 1500 with ms selected gives slider 1, and Value becomes 1000.
        m_valueChangedByGUI = true;
        UpdateSliderBounds();
        UpdateSliderValue();
        Value = m_udcTrbControl.Value * UNIT_MULTIPLIERS[m_cbUnits.SelectedIndex];
        m_valueChangedByGUI = false;
    }

    /// <summary>
    /// The base version applies the request at once; the camera-bound subclass sends it to the
    /// camera first.
    /// </summary>
    protected virtual void RequestStateChange(enUniFeatureState eNewState) {
        State = eNewState;
    }
    protected virtual void HandleStateChanged(enUniFeatureState eOldState) {
        if ((StateChanged != null))
        {
            StateChanged(this, eOldState, State);
        }
    }
    #endregion

    #region "Helpers"
    private void UpdateSliderBounds()
    {
        int iIdx = m_cbUnits.SelectedIndex;
        int iCurrValue = m_udcTrbControl.Value;

        if (iIdx == UNIT_IX_ABSOLUTE)
        {
            m_udcTrbControl.Minimum = Minimum;
            m_udcTrbControl.Maximum = Maximum;
        }else{
            // Scaled bounds are held to 1..999. For example, with Minimum 10, Maximum 2000000 and
            // ms selected, 10/1000 = 0 gives 1, and 2000000/1000 = 2000 gives 999.
            if (Minimum/UNIT_MULTIPLIERS[iIdx] < 1)
            {
                m_udcTrbControl.Minimum = 1;//lower bound are 1µs
            }
            else
            {
                m_udcTrbControl.Minimum = Minimum / UNIT_MULTIPLIERS[iIdx];
            }
            if (Maximum/UNIT_MULTIPLIERS[iIdx] >= 1000)
            {
                m_udcTrbControl.Maximum = 999;//upper bound are 999µs, ms, s
            }
            else
            {
                m_udcTrbControl.Maximum = Maximum / UNIT_MULTIPLIERS[iIdx];
            }
        }

        // If the new bounds moved the slider's value, it is fed back through OnSliderValueChanged,
        // which updates Value only while the flag is clear.
        int iNewValue = m_udcTrbControl.Value;
        if (iCurrValue != iNewValue)
        {
            OnSliderValueChanged(null, iNewValue);
        }
    }
    private void UpdateSliderValue()
    {
        int iIdx = m_cbUnits.SelectedIndex;

        if (iIdx == UNIT_IX_ABSOLUTE)
        {
            m_udcTrbControl.Value = Value;
            return;
        }
        // Integer division truncates, and the result is held to the same 1..999 range as the
        // scaled bounds.
        int iNewValue = Value/UNIT_MULTIPLIERS[iIdx];
        if (iNewValue < 1)
        {
            m_udcTrbControl.Value = 1;
            return;
        }
        else if (iNewValue >= 1000)
        {
            m_udcTrbControl.Value = 999;
            return;
        }else{
            m_udcTrbControl.Value = iNewValue;
        }
    }
    #endregion
}
}
