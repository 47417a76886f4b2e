/*
 * A Windows Forms page that shows and edits a camera's trigger mode, trigger polarity and trigger
 * input pin, its multishot count, and the mode, inversion and state of each output pin. The
 * constructor fills the choice lists and corrects the camera first: an active trigger with an
 * unlisted mode is switched off, and at most one input pin is left in Trigger mode, with pin 0
 * chosen when none is. It then builds one grid row per output pin and calls UpdateValuesFromCamera
 * before it attaches the trigger combo handlers, so filling the combos does not write anything
 * back to the camera. Each handler reads the camera's info struct, changes it, assigns it back,
 * and then calls UpdateControls to redraw the combos from the camera. Two flags share the work of
 * telling user edits from refreshes: m_inUpdate for the trigger combos and
 * m_internalOutputPinChange for the output pin grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniDataNet;
using LorbeVia;

namespace SelviNex
{
    /// <summary>
    /// Class for configuring the trigger settings.
    /// </summary>
    internal class SettingsTriggerPage
        : CameraPageBase
    {
        #region Private member variables

        /// <summary>
        /// The numeric trigger mode codes written to TriggerCtrlInfo.Mode; trigger mode combo
        /// indices 1, 2 and 3 map to these members in declaration order.
        /// </summary>
        private enum TriggerMode
        {
            EdgeMode        = 0,
            LevelMode       = 1,
            BulkMode        = 15,
        }

#pragma warning disable 1591

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox m_cboTriggerMode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cboTriggerPin;
        private System.Windows.Forms.ComboBox m_cboTriggerPolarity;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
#pragma warning restore 1591

        /// <summary>
        /// Index into the camera's InputPin list, and also the selected index of m_cboTriggerPin,
        /// because the pin entries are added in pin order.
        /// </summary>
        private int m_triggerPin;
        /// <summary>
        /// True while UpdateControls sets combo selections, so the SelectedIndexChanged handlers
        /// skip writing to the camera.
        /// </summary>
        private bool m_inUpdate;
        /// <summary>
        /// True while UpdateValuesFromCamera fills the grid; the output pin combo handler then only
        /// redraws the row and does not assign to the camera.
        /// </summary>
        private bool m_internalOutputPinChange;
        private LorbeVia.NumericUpDownEx m_nudMultishotCounter;
        private System.Windows.Forms.Label m_lblOutputPins;
        private System.Windows.Forms.DataGridView m_dgvOutputPins;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_PinNumber;
        private System.Windows.Forms.DataGridViewComboBoxColumn Col_Mode;
        private System.Windows.Forms.DataGridViewComboBoxColumn Col_Invert;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_State;
        private LorbeVia.DataGridViewDisableButtonColumn Col_Toggle;

        #endregion Private member variables


        #region Constructor

        /// <summary>Creates an instance of SettingsTriggerPage</summary>
        ///
        /// <param name="camera">the camera object</param>
        internal SettingsTriggerPage(Camera camera)
            : base(camera)
        {

            InitializeComponent();

            // The item order must match both the switch in OnTriggerMode_SelectedIndexChanged and
            // the one in UpdateControls: 0 Internal (trigger inactive), 1 Edge, 2 Level, 3 Bulk.
            m_cboTriggerMode.Items.AddRange( new string[]{ "Internal", "Edge mode", "Level mode", "Bulk mode" } );
            // One 1-based label per input pin, so entry i stands for InputPin[i]; with 3 pins the
            // entries are "Input 1" to "Input 3".
            for( uint i= 0;i < m_camera.UniCamera.InputPin.Count;i++ ) {
                m_cboTriggerPin.Items.Add( "Input " + (i+1) );
            }

            TriggerCtrlInfo info = m_camera.Trigger;
            if( info != null )
            {
                // An active trigger whose mode is none of the three enum codes cannot be shown in
                // the combo, so it is made inactive; the change is written only when the camera is
                // writable.
                if( info.Active &&
                    info.Mode != (uint)TriggerMode.EdgeMode &&
                    info.Mode != (uint)TriggerMode.LevelMode &&
                    info.Mode != (uint)TriggerMode.BulkMode )
                {
                    info.Active = false;
                    if( !m_camera.ReadOnly )
                        m_camera.Trigger = info;
                }
                // int.MaxValue means no trigger pin has been found yet. The first input pin in
                // Trigger mode becomes the trigger pin and any later ones are switched Off, so at
                // most one pin stays a trigger input. A read-only camera is only shown, never written.
                m_triggerPin = int.MaxValue;
                for( int i = 0;i < m_camera.UniCamera.InputPin.Count;i++ ) {
                    InputCtrlInfo ipci = m_camera.UniCamera.InputPin[i];
                    if( ipci.InputMode == enInputMode.Trigger ) {
                        if( m_triggerPin >= m_camera.UniCamera.InputPin.Count ) {
                            m_triggerPin = i;
                        }
                        else {
                            ipci.InputMode = enInputMode.Off;
                        }
                        // The polarity of every pin found in Trigger mode is cleared, including
                        // the pin that is kept.
                        ipci.Polarity = false;
                        if( !m_camera.ReadOnly )
                            m_camera.UniCamera.InputPin[ i ] = ipci;
                    }
                }
                // No pin was in Trigger mode, so pin 0 becomes the trigger input. With zero input
                // pins, m_triggerPin stays int.MaxValue.
                if( m_triggerPin >= m_camera.UniCamera.InputPin.Count && m_camera.UniCamera.InputPin.Count > 0 ) {
                    m_triggerPin = 0;
                    InputCtrlInfo ipci = m_camera.UniCamera.InputPin[ m_triggerPin ];
                    ipci.InputMode = enInputMode.Trigger;
                    if( !m_camera.ReadOnly )
                        m_camera.UniCamera.InputPin[ m_triggerPin ] = ipci;
                }
            }

            // The Mode column lists every enOutputMode name except Unknown, in enum order.
            // Positions in this list are what the cell Tag stores and what the fallback loop walks
            // through.
            foreach( enOutputMode mode in Enum.GetValues( typeof( enOutputMode ) ) ) {
                if( mode != enOutputMode.Unknown ) {
                    Col_Mode.Items.Add( mode.ToString() );
                }
            }
            // OnOutputPinsComboBox_SelectedIndexChanged and UpdateValuesFromCamera compare against
            // these exact strings.
            Col_Invert.Items.Add( "No" );
            Col_Invert.Items.Add( "Yes" );

            // A camera without output pins gets no rows, and both the grid and its label are
            // disabled.
            if( m_camera.UniCamera.OutputPin.Count == 0 ) {
                m_dgvOutputPins.Enabled = false;
                m_lblOutputPins.Enabled = m_dgvOutputPins.Enabled;
            }
            else {
                for( uint i = 0;i < m_camera.UniCamera.OutputPin.Count;i++ ) {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells( m_dgvOutputPins );
                    // Cells are addressed by each column's DisplayIndex. This equals the cell
                    // index only while the columns keep the order they were added in. The pin
                    // number is shown 1-based.
                    row.Cells[Col_PinNumber.DisplayIndex].Value = i + 1;
                    row.Cells[Col_Toggle.DisplayIndex].Value = "Toggle";
                    m_dgvOutputPins.Rows.Add( row );
                }
            }
            // This runs before the trigger handlers are attached, so the selections made while
            // populating do not change the camera.
            UpdateValuesFromCamera( UpdateValuesReason.Init );            

            m_cboTriggerMode.SelectedIndexChanged += OnTriggerMode_SelectedIndexChanged;
            m_cboTriggerPolarity.SelectedIndexChanged += OnTriggerPolarity_SelectedIndexChanged;
            m_cboTriggerPin.SelectedIndexChanged += OnTriggerPin_SelectedIndexChanged;
        }
        
        #endregion

        #region Private methods

        #region Event handling

        //-----------
        // Event handlers for physical camera inputs

        private void OnTriggerMode_SelectedIndexChanged( object sender, EventArgs e )
        {
            // The handler skips changes made by UpdateControls and changes made while the page is
            // disabled.
            if( !m_inUpdate && (this.Enabled) )
            {
                TriggerCtrlInfo info = m_camera.Trigger;
        			
                // Internal only clears Active and leaves the previous Mode value in place.
                switch( m_cboTriggerMode.SelectedIndex )
                {
                    case 0:
                        info.Active = false;
                        break;
                    case 1:
                        info.Active = true;
                        info.Mode = (uint)TriggerMode.EdgeMode;
                        break;
                    case 2:
                        info.Active = true;
                        info.Mode = (uint)TriggerMode.LevelMode;
                        break;
                    case 3:
                        info.Active = true;
                        info.Mode = (uint)TriggerMode.BulkMode;
                        break;
                }
                m_camera.Trigger = info;
                // Redraws the page so the polarity labels and the enabled state follow the new
                // mode.
                UpdateControls();
            }
        }

        private void OnTriggerPolarity_SelectedIndexChanged( object sender, EventArgs e )
        {
            if( !m_inUpdate && (this.Enabled) )
            {
                TriggerCtrlInfo info = m_camera.Trigger;
                // Index 0 ("Falling" or "Low active") means no inversion, and index 1 means
                // inverted.
                info.Invert = ( m_cboTriggerPolarity.SelectedIndex != 0 );
                m_camera.Trigger = info;
                UpdateControls();
            }
        }

        private void OnTriggerPin_SelectedIndexChanged(object sender,EventArgs e)
        {
            if (!m_inUpdate && this.Enabled)
            {
                // The old trigger pin is set to Off before the new one is set to Trigger, so only
                // one input stays a trigger. The new index is taken from the combo, whose entries
                // follow pin order.
                InputCtrlInfo ipci = m_camera.UniCamera.InputPin[m_triggerPin];
                ipci.InputMode = enInputMode.Off;
                m_camera.UniCamera.InputPin[m_triggerPin] = ipci;
                m_triggerPin = m_cboTriggerPin.SelectedIndex;
                ipci = m_camera.UniCamera.InputPin[m_triggerPin];
                ipci.InputMode = enInputMode.Trigger;
                m_camera.UniCamera.InputPin[ m_triggerPin ] = ipci;

                UpdateControls();
            }
        }

       
        /// <summary>
        /// Entering a Mode or Invert cell starts editing at once and drops the list down, so one
        /// click is enough to choose a value.
        /// </summary>
        private void OnOutputPins_CellEnter( object sender, DataGridViewCellEventArgs e ) {
            if( e.RowIndex >= 0 ) {
                if( e.ColumnIndex == Col_Mode.DisplayIndex || e.ColumnIndex == Col_Invert.DisplayIndex ) {
                    m_dgvOutputPins.BeginEdit( false );
                    if( m_dgvOutputPins.EditingControl != null && 
                        m_dgvOutputPins.EditingControl is ComboBox )
                    {
                        ComboBox comboBox = (ComboBox)m_dgvOutputPins.EditingControl;
                        comboBox.DroppedDown = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only pins in UserOutput mode can be toggled. Their State is inverted on the camera and
        /// the row is redrawn.
        /// </summary>
        private void OnOutputPins_CellClick( object sender, DataGridViewCellEventArgs e ) {
            if( e.RowIndex >= 0 && e.ColumnIndex == Col_Toggle.DisplayIndex ) {
                OutputCtrlInfo info = m_camera.UniCamera.OutputPin[ e.RowIndex ];
                if( info.OutputMode == enOutputMode.UserOutput ) {
                    info.State = !info.State;
                    m_camera.UniCamera.OutputPin[ e.RowIndex ] = info;
                    UpdateOutputPinRow( e.RowIndex );
                }
            }
        }

        /// <summary>
        /// The grid reuses its editing ComboBox from cell to cell. Removing the handler before
        /// adding it keeps it attached only once, so it does not fire several times for one change.
        /// </summary>
        private void OnOutputPins_EditingControlShowing( object sender, DataGridViewEditingControlShowingEventArgs e ) {
            int row = m_dgvOutputPins.CurrentCell.RowIndex;
            int col = m_dgvOutputPins.CurrentCell.ColumnIndex;

            if( col == Col_Mode.DisplayIndex || col == Col_Invert.DisplayIndex ) {
                ComboBox cb = (ComboBox)e.Control;
                cb.SelectedIndexChanged -= OnOutputPinsComboBox_SelectedIndexChanged;
                cb.SelectedIndexChanged += OnOutputPinsComboBox_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Grid data errors are only written to the trace output.
        /// </summary>
        private void OnOutputPins_DataError( object sender, DataGridViewDataErrorEventArgs e ) {
            Trace.WriteLine( "Error in output pin configuration:" );
            Trace.Indent();
            Trace.WriteLine( "Row: " + e.RowIndex + " / column: " + e.ColumnIndex );
            Trace.WriteLine( "Context: " + e.Context );
            Trace.WriteLine( "Exception:" );
            Trace.WriteLine( e.Exception.ToString() );
            Trace.WriteLine( e.Exception.StackTrace.ToString() );
            Trace.Unindent();
        }

        /// <summary>
        /// The current cell tells which row and column the shared editing ComboBox belongs to.
        /// </summary>
        private void OnOutputPinsComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            ComboBox comboBox = (ComboBox)sender;
            int rowIdx = m_dgvOutputPins.CurrentCell.RowIndex;
            int colIdx = m_dgvOutputPins.CurrentCell.ColumnIndex;
            if( colIdx == Col_Mode.DisplayIndex ) {
                string sMode = (string)comboBox.SelectedItem;
                DataGridViewRow row = m_dgvOutputPins.Rows[rowIdx];
                OutputCtrlInfo info = m_camera.UniCamera.OutputPin[ rowIdx ];
                // The selected text is an enum name taken from Col_Mode, so parsing it gives back
                // the mode.
                info.OutputMode = (enOutputMode)Enum.Parse( typeof( enOutputMode ), sMode );
                // During a refresh the mode is only displayed. Otherwise the camera may reject it
                // with UniControlException.
                if( !m_internalOutputPinChange ) {
                    try {
                        m_camera.UniCamera.OutputPin[ rowIdx ] = info;
                        // The Tag keeps the index of the last mode the camera accepted, so a
                        // rejected choice can be undone.
                        row.Cells[Col_Mode.DisplayIndex].Tag = comboBox.SelectedIndex;
                    }
                    catch( UniControlException ex ) {
                        Trace.WriteLine( "Exception setting output pin mode:" );
                        Trace.Indent();
                        Trace.WriteLine( ex.ToString() );
                        Trace.Unindent();
                        MessageBox.Show( "The selected mode is not supported by this camera!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                        // fallback/undo
                        int tag = (int)row.Cells[Col_Mode.DisplayIndex].Tag;
                        if( tag == -1 ) {
                            // default mode for output pin not yet set, find a suitable fallback mode
                            int i = 0;
                            for( ;i < Col_Mode.Items.Count;i++ ) {
                                string tmpMode = (string)Col_Mode.Items[i];
                                info.OutputMode = (enOutputMode)Enum.Parse( typeof( enOutputMode ), tmpMode );
                                try {
                                    m_camera.UniCamera.OutputPin[ rowIdx ] = info;
                                    break;
                                }
                                catch( UniControlException ) {
                                }
                            }
                            // Setting SelectedIndex fires this handler again with the restored
                            // mode. That mode has already been accepted, so the second pass writes
                            // it again and updates the Tag.
                            comboBox.SelectedIndex = i;
                            row.Cells[Col_Mode.DisplayIndex].Tag = i;
                        }
                        else {
                            comboBox.SelectedIndex = tag;
                        }
                    }
                }
                UpdateOutputPinRow( rowIdx );
            }
            else if( colIdx == Col_Invert.DisplayIndex ) {
                string sInvert = (string)comboBox.SelectedItem;
                DataGridViewRow row = m_dgvOutputPins.Rows[rowIdx];
                // "Yes" maps to inverted polarity, and any other text to not inverted.
                bool invert = ( sInvert == "Yes" ? true : false );
                OutputCtrlInfo info = m_camera.UniCamera.OutputPin[ rowIdx ];
                // When the user changes the polarity, State is flipped along with it. During a
                // refresh only the local copy's Polarity changes and nothing is written.
                if( info.Polarity != invert ) {
                    info.Polarity = invert;
                    if( !m_internalOutputPinChange ) {
                        info.State = !info.State;
                    }
                }
                if( !m_internalOutputPinChange ) {
                    m_camera.UniCamera.OutputPin[ rowIdx ] = info;
                }
                UpdateOutputPinRow( rowIdx );
            }
        }

        private void OnMultishotCounter_ValueChanged( object sender, EventArgs e ) {
            // Converts the decimal value to uint. The designer limits it to the range 2 to 65535.
            m_camera.AdditionalSettings.MultishotCount = (uint)m_nudMultishotCounter.Value;
        }

        #endregion Event handling


        #region Overwritten methods

        // Disable page when grabbing
        protected override void OnGrabbingStateChangedEvent(GrabbingState state)
        {
            // UpdateControls disables the page whenever grabbing is not Off.
            base.OnGrabbingStateChangedEvent(state);
            UpdateControls();
        }

        protected override void UpdateValuesFromCamera( UpdateValuesReason reason ) {
            base.UpdateValuesFromCamera( reason );

            // Setting Value can raise ValueChanged, which writes the same count back to
            // AdditionalSettings.
            m_nudMultishotCounter.Value = m_camera.AdditionalSettings.MultishotCount;

            // update output pins...
            m_internalOutputPinChange = true;
            // Row i shows OutputPin[i], so this relies on the constructor having created one row
            // per pin.
            for( int i = 0;i < m_camera.UniCamera.OutputPin.Count;i++ ) {
                OutputCtrlInfo info = m_camera.UniCamera.OutputPin[ i ];
                DataGridViewRow row = m_dgvOutputPins.Rows[i];
                // Unknown is not in the Mode list, so the cell is left empty instead of holding a
                // value the combo cell cannot show.
                if( info.OutputMode == enOutputMode.Unknown ) {
                    row.Cells[Col_Mode.DisplayIndex].Value = null;
                }
                else {
                    row.Cells[Col_Mode.DisplayIndex].Value = info.OutputMode.ToString();
                }
                // The index of the camera's mode in Col_Mode, or -1 if it is not listed; for
                // example UserOutput gives its position in the enum order without Unknown.
                int tag = -1;     // default mode for output pin not yet set
                for( int j = 0;j < Col_Mode.Items.Count;j++ ) {
                    string mode = (string)Col_Mode.Items[ j ];
                    if( mode == info.OutputMode.ToString() ) {
                        tag = j;
                        break;
                    }
                }
                row.Cells[Col_Mode.DisplayIndex].Tag = tag;
                row.Cells[Col_Invert.DisplayIndex].Value = ( info.Polarity ? "Yes" : "No" );
                UpdateOutputPinRow( i );
            }

            UpdateControls();
            // Cleared only after UpdateControls, so every programmatic change made during the
            // refresh is seen as internal.
            m_internalOutputPinChange = false;
        }
    
        #endregion // Overwritten methods

        // Enable/Disable GUI elements
        protected void UpdateControls()
        {
            // Guards every SelectedIndex assignment below from writing back to the camera through
            // the handlers.
            m_inUpdate = true;

            // While grabbing, the page is disabled and the combos are not refreshed at all. A
            // read-only camera also disables the page, but its values are still shown.
            if(m_camera.GrabbingState != GrabbingState.Off )
            {
                this.Enabled = false;
            }
            else
            {
                if (m_camera.ReadOnly)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }

                // With at least one input pin, the combos mirror the camera's trigger. Otherwise
                // they are reset to Internal/Falling and disabled.
                if (m_camera != null &&
                     m_camera.UniCamera.InputPin.Count >= 1)
                {
                    TriggerCtrlInfo info = m_camera.Trigger;
                    if (info != null)
                    {
                        // Enable Controls
                        if (info.Active)
                        {
                            // An active trigger with an unknown mode code is shown as Internal.
                            switch (info.Mode)
                            {
                                case (uint)TriggerMode.EdgeMode:
                                    m_cboTriggerMode.SelectedIndex = 1;
                                    break;
                                case (uint)TriggerMode.LevelMode:
                                    m_cboTriggerMode.SelectedIndex = 2;
                                    break;
                                case (uint)TriggerMode.BulkMode:
                                    m_cboTriggerMode.SelectedIndex = 3;
                                    break;
                                default:
                                    m_cboTriggerMode.SelectedIndex = 0;
                                    break;
                            }
                        }
                        else
                        {
                            m_cboTriggerMode.SelectedIndex = 0;
                        }
                        m_cboTriggerMode.Enabled = true;
                        // The polarity list is rebuilt on every refresh because its labels depend
                        // on the mode: level mode uses active-low/high wording, and all other
                        // modes use edge wording. In both lists, index 1 means inverted.
                        m_cboTriggerPolarity.Items.Clear();
                        if (info.Active && info.Mode == (uint)TriggerMode.LevelMode)
                        {
                            m_cboTriggerPolarity.Items.AddRange(new string[] { "Low active", "High active" });
                        }
                        else
                        {
                            m_cboTriggerPolarity.Items.AddRange(new string[] { "Falling", "Rising" });
                        }
                        // An inactive trigger always shows index 0, whatever Invert holds.
                        m_cboTriggerPolarity.SelectedIndex = info.Active && info.Invert ? 1 : 0;
                        m_cboTriggerPolarity.Enabled = info.Active;
                        
                        // Polarity and pin choices can be changed only while the trigger is
                        // active.
                        m_cboTriggerPin.SelectedIndex = m_triggerPin;
                        m_cboTriggerPin.Enabled = info.Active;
                    }
                    else
                    {
                        // With no trigger info from the camera, the whole page is disabled.
                        this.Enabled = false;
                    }
                }
                else
                {
                    m_cboTriggerMode.SelectedIndex = 0;
                    m_cboTriggerMode.Enabled = false;
                    m_cboTriggerPolarity.Items.Clear();
                    m_cboTriggerPolarity.Items.AddRange(new string[] { "Falling", "Rising" });
                    m_cboTriggerPolarity.SelectedIndex = 0;
                    m_cboTriggerPolarity.Enabled = false;
                    m_cboTriggerPin.Enabled = false;
                }
                
            }
            m_inUpdate = false;
        }

        /// <summary>
        /// The State text and an enabled Toggle button appear only for pins in UserOutput mode.
        /// Other modes show an empty state and a disabled button.
        /// </summary>
        private void UpdateOutputPinRow( int pinIx ) {
            DataGridViewRow row = m_dgvOutputPins.Rows[pinIx];
            OutputCtrlInfo info = m_camera.UniCamera.OutputPin[ pinIx ];
            if( info.OutputMode == enOutputMode.UserOutput ) {
                row.Cells[Col_State.DisplayIndex].Value = ( info.State ? "Active" : "Inactive" );
                DataGridViewDisableButtonCell btn = (DataGridViewDisableButtonCell)row.Cells[Col_Toggle.DisplayIndex];
                btn.Enabled = true;
            }
            else {
                row.Cells[Col_State.DisplayIndex].Value = "";
                DataGridViewDisableButtonCell btn = (DataGridViewDisableButtonCell)row.Cells[Col_Toggle.DisplayIndex];
                btn.Enabled = false;
            }
        }

        #endregion Private methods

        #region Windows Forms designer variables

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Frees the components container created by the designer code, if there is one, before
            // the base class disposes the rest.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_cboTriggerMode = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_cboTriggerPolarity = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cboTriggerPin = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_nudMultishotCounter = new LorbeVia.NumericUpDownEx();
            this.m_lblOutputPins = new System.Windows.Forms.Label();
            this.m_dgvOutputPins = new System.Windows.Forms.DataGridView();
            this.Col_PinNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_Mode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Col_Invert = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Col_State = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_Toggle = new LorbeVia.DataGridViewDisableButtonColumn();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudMultishotCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvOutputPins)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cboTriggerMode
            // 
            this.m_cboTriggerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboTriggerMode.FormattingEnabled = true;
            this.m_cboTriggerMode.Location = new System.Drawing.Point(106, 3);
            this.m_cboTriggerMode.Name = "m_cboTriggerMode";
            this.m_cboTriggerMode.Size = new System.Drawing.Size(103, 21);
            this.m_cboTriggerMode.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.m_cboTriggerMode, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_cboTriggerPolarity, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_cboTriggerPin, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_nudMultishotCounter, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_lblOutputPins, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_dgvOutputPins, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(508, 344);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // m_cboTriggerPolarity
            // 
            this.m_cboTriggerPolarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboTriggerPolarity.FormattingEnabled = true;
            this.m_cboTriggerPolarity.Location = new System.Drawing.Point(263, 3);
            this.m_cboTriggerPolarity.Name = "m_cboTriggerPolarity";
            this.m_cboTriggerPolarity.Size = new System.Drawing.Size(103, 21);
            this.m_cboTriggerPolarity.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Trigger &mode";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(216, 7);
            this.label3.Margin = new System.Windows.Forms.Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "&Polarity";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(373, 7);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(22, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "P&in";
            // 
            // m_cboTriggerPin
            // 
            this.m_cboTriggerPin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboTriggerPin.FormattingEnabled = true;
            this.m_cboTriggerPin.Location = new System.Drawing.Point(401, 3);
            this.m_cboTriggerPin.Name = "m_cboTriggerPin";
            this.m_cboTriggerPin.Size = new System.Drawing.Size(104, 21);
            this.m_cboTriggerPin.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 33);
            this.label4.Margin = new System.Windows.Forms.Padding(3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Multishot &counter";
            // 
            // m_nudMultishotCounter
            // 
            this.m_nudMultishotCounter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_nudMultishotCounter.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudMultishotCounter.Location = new System.Drawing.Point(106, 30);
            this.m_nudMultishotCounter.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_nudMultishotCounter.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.m_nudMultishotCounter.Name = "m_nudMultishotCounter";
            this.m_nudMultishotCounter.Size = new System.Drawing.Size(55, 20);
            this.m_nudMultishotCounter.StepSize = ((uint)(1u));
            this.m_nudMultishotCounter.TabIndex = 4;
            this.m_nudMultishotCounter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudMultishotCounter.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.m_nudMultishotCounter.ValueChanged += OnMultishotCounter_ValueChanged;
            // 
            // m_lblOutputPins
            // 
            this.m_lblOutputPins.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblOutputPins.AutoSize = true;
            this.m_lblOutputPins.Location = new System.Drawing.Point(3, 110);
            this.m_lblOutputPins.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblOutputPins.Name = "m_lblOutputPins";
            this.m_lblOutputPins.Size = new System.Drawing.Size(61, 13);
            this.m_lblOutputPins.TabIndex = 0;
            this.m_lblOutputPins.Text = "Output pins";
            // 
            // m_dgvOutputPins
            // 
            this.m_dgvOutputPins.AllowUserToAddRows = false;
            this.m_dgvOutputPins.AllowUserToDeleteRows = false;
            this.m_dgvOutputPins.AllowUserToResizeColumns = false;
            this.m_dgvOutputPins.AllowUserToResizeRows = false;
            this.m_dgvOutputPins.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.m_dgvOutputPins.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvOutputPins.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_PinNumber,
            this.Col_Mode,
            this.Col_Invert,
            this.Col_State,
            this.Col_Toggle});
            this.tableLayoutPanel1.SetColumnSpan(this.m_dgvOutputPins, 5);
            this.m_dgvOutputPins.Location = new System.Drawing.Point(106, 56);
            this.m_dgvOutputPins.MultiSelect = false;
            this.m_dgvOutputPins.Name = "m_dgvOutputPins";
            this.m_dgvOutputPins.RowHeadersVisible = false;
            this.m_dgvOutputPins.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.m_dgvOutputPins.Size = new System.Drawing.Size(328, 121);
            this.m_dgvOutputPins.TabIndex = 5;
            this.m_dgvOutputPins.CellClick += OnOutputPins_CellClick;
            this.m_dgvOutputPins.EditingControlShowing += OnOutputPins_EditingControlShowing;
            this.m_dgvOutputPins.DataError += OnOutputPins_DataError;
            this.m_dgvOutputPins.CellEnter += OnOutputPins_CellEnter;
            // 
            // Col_PinNumber
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = null;
            this.Col_PinNumber.DefaultCellStyle = dataGridViewCellStyle1;
            this.Col_PinNumber.HeaderText = "Pin";
            this.Col_PinNumber.Name = "Col_PinNumber";
            this.Col_PinNumber.ReadOnly = true;
            this.Col_PinNumber.Width = 30;
            // 
            // Col_Mode
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Col_Mode.DefaultCellStyle = dataGridViewCellStyle2;
            this.Col_Mode.HeaderText = "Mode";
            this.Col_Mode.Name = "Col_Mode";
            this.Col_Mode.Width = 120;
            // 
            // Col_Invert
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Col_Invert.DefaultCellStyle = dataGridViewCellStyle3;
            this.Col_Invert.HeaderText = "Invert";
            this.Col_Invert.Name = "Col_Invert";
            this.Col_Invert.Width = 50;
            // 
            // Col_State
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Col_State.DefaultCellStyle = dataGridViewCellStyle4;
            this.Col_State.HeaderText = "State";
            this.Col_State.Name = "Col_State";
            this.Col_State.ReadOnly = true;
            this.Col_State.Width = 50;
            // 
            // Col_Toggle
            // 
            this.Col_Toggle.HeaderText = "";
            this.Col_Toggle.Name = "Col_Toggle";
            this.Col_Toggle.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Col_Toggle.Width = 75;
            // 
            // SettingsTriggerPage
            // 
            this.ClientSize = new System.Drawing.Size(514, 350);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(514, 60);
            this.Name = "SettingsTriggerPage";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "Trigger";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudMultishotCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvOutputPins)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion // Windows Forms designer variables
    }
}
