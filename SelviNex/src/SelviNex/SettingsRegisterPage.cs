/*
 * A Windows Forms page for reading and writing a camera's registers. The register is picked by
 * name in a drop-down or by address in a hex box, and each choice updates the other through the
 * RegisterAddress setter. One 32-bit value is shown in decimal, hex and binary views, which the
 * change handlers keep in step. Two flags, m_updateAddress and m_updateValue, are cleared while
 * controls are set in code, so their change events do not echo back. Read and Write go through
 * m_camera.UniCamera and add a row to a newest-first history grid, and double-clicking a row
 * restores its address and value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using LorbeVia;


namespace SelviNex
{
    #region Class SettingsRegisterPage

    /// <summary>
    /// The camera comes from the base class as m_camera and supplies the register name list, the
    /// name-address lookups and the read-only flag.
    /// </summary>
    internal class SettingsRegisterPage : CameraPageBase
    {
        #region Constructors

        internal SettingsRegisterPage(Camera camera)
          : base(camera)
        {
            // InitializeComponent has to run first, because every line after it uses the controls
            // it creates.
            InitializeComponent();
            string[] names = m_camera.GetRegisterNames();
            // The names are sorted so the drop-down and its append auto-complete list them
            // alphabetically.
            Array.Sort(names);
            // Items are added one at a time in sorted order, so the list order matches the result
            // of Array.Sort.
            foreach (string name in names)
            {
                m_cboName.Items.Add(name);
            }

            // Both setters run here so all three value views and the name list match from the
            // start. The name list shows the register at address 0 if the camera has one, and is
            // cleared if not.
            RegisterValue = 0;
            RegisterAddress = 0;
            // The address steps in units of 4, in line with the designer Increment and the Maximum
            // of uint.MaxValue - 3.
            m_udcAddress.StepSize = 4;

            // A placeholder tooltip is set here, and the timer replaces it once bits are selected.
            m_toolTipProvider.SetToolTip(m_udcBinaryValue, "Dummy");

            // These two handlers are attached in code rather than in the designer. They react to
            // TextChanged, so the other views follow each keystroke and not only committed values.
            m_udcDecimalValue.TextChanged += new System.EventHandler(OnDecimalValueTextChanged);
            m_udcHexValue.TextChanged += new System.EventHandler(OnHexValueTextChanged);

            // On a read-only camera, reading and browsing still work. Only the value editors and
            // the Write button are disabled.
            if (m_camera.ReadOnly)
            {
                // The page itself stays enabled, so the name list, the address box, Read and the
                // history grid stay usable.
                Enabled = true;
                m_udcDecimalValue.Enabled = false;
                m_udcHexValue.Enabled = false;
                m_udcBinaryValue.Enabled = false;
                m_btnWrite.Enabled = false;
            }
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// A name picked by the user is looked up to its address, and the RegisterAddress setter
        /// then shows that address. While the setter changes SelectedIndex itself, m_updateAddress
        /// is false and this handler does nothing.
        /// </summary>
        private void OnNameSelectedValueChanged(object sender, System.EventArgs e)
        {
            if (m_updateAddress)
            {
                RegisterAddress = m_camera.GetRegisterAddress(m_cboName.Text);
            }
        }

        /// <summary>
        /// Passing the box's own value back through RegisterAddress re-syncs the name list. For
        /// example, stepping to an address with no name clears the selection.
        /// </summary>
        private void OnAddressValueChanged(object sender, System.EventArgs e)
        {
            if (m_updateAddress)
            {
                RegisterAddress = (uint)m_udcAddress.Value;
            }
        }

        /// <summary>
        /// The binary box is the source here, and the decimal and hex views are overwritten from
        /// the bits it holds.
        /// </summary>
        private void OnBinaryTextBoxTextChanged(object sender, System.EventArgs e)
        {
            if (m_updateValue)
            {
                string trimmedText = m_udcBinaryValue.Text;

                uint valueInt = 0;

                // Only '0' and '1' count, so mask spaces and any other characters are skipped.
                // Each kept bit shifts the value left by one, so for the 32-bit mask a string
                // beyond 32 bits would lose its high bits. For example "0000 0000 ... 0000 1010"
                // gives 10.
                for (int i = 0; i < trimmedText.Length; i++)
                {
                    if ((trimmedText[i] == '0') || (trimmedText[i] == '1'))
                    {
                        valueInt <<= 1;
                        if (trimmedText[i] == '1')
                        {
                            valueInt |= 1;
                        }
                    }
                }

                // The flag is cleared so that setting the decimal and hex controls does not raise
                // their TextChanged handlers back into this one.
                m_updateValue = false;
                m_udcDecimalValue.Value = (decimal)valueInt;
                m_udcHexValue.Value = (decimal)valueInt;
                m_updateValue = true;
            }
        }

        /// <summary>
        /// Typing in the decimal box updates the hex and binary views.
        /// </summary>
        private void OnDecimalValueTextChanged(object sender, System.EventArgs e)
        {
            if (m_updateValue)
            {
                try
                {
                    // A partly typed or empty decimal text raises FormatException, and a value
                    // above uint.MaxValue raises OverflowException. Both are swallowed, so the
                    // other views keep their last good value until the text parses.
                    uint valueInt = uint.Parse(m_udcDecimalValue.Text.ToUpper());

                    m_updateValue = false;
                    m_udcHexValue.Value = (decimal)valueInt;
                    m_udcBinaryValue.Value = valueInt;
                    m_updateValue = true;
                }

                catch (FormatException)
                {
                    // ignore error
                }
                catch (OverflowException)
                {
                    // ignore error
                }
            }
        }

        /// <summary>
        /// Typing in the hex box updates the decimal and binary views, using the same guard and the
        /// same parse-error handling as the decimal handler.
        /// </summary>
        private void OnHexValueTextChanged(object sender, System.EventArgs e)
        {
            if (m_updateValue)
            {
                try
                {
                    uint valueInt;
                    // Empty hex text counts as 0 rather than a parse error, so clearing the box
                    // resets the decimal and binary views.
                    if (String.IsNullOrEmpty(m_udcHexValue.Text))
                    {
                        valueInt = 0;
                    }
                    else
                    {
                        // Parsing as HexNumber accepts no "0x" prefix. Anything longer than eight
                        // hex digits overflows and is ignored below.
                        valueInt = uint.Parse(m_udcHexValue.Text.ToUpper(), NumberStyles.HexNumber);
                    }

                    m_updateValue = false;
                    m_udcDecimalValue.Value = (decimal)valueInt;
                    m_udcBinaryValue.Value = valueInt;
                    m_updateValue = true;
                }

                catch (FormatException)
                {
                    // ignore error
                }
                catch (OverflowException)
                {
                    // ignore error
                }
            }
        }

        /// <summary>
        /// Reads the register at the current address into all three value views and logs the read
        /// as an "r" row.
        /// </summary>
        private void OnReadClick(object sender, System.EventArgs e)
        {
            uint address = RegisterAddress;
            // If the read fails, value stays 0, and that 0 is what the history row's Tag stores
            // even though the row shows "Error".
            uint value = 0;

            string[] item = new string[4];
            // The counter is incremented before use, so the first entry is numbered 1. Reads and
            // writes share one sequence.
            item[0] = (++m_historyNumber).ToString();
            item[1] = "r";
            // X8 gives eight upper-case hex digits, so address 0x1000 is shown as "00001000".
            item[2] = String.Format("{0:X8}", address);

            try
            {
                value = m_camera.UniCamera.GetRegister(address);
                // Setting RegisterValue fills all three views with the read value while
                // m_updateValue is false, so their handlers do not fire.
                RegisterValue = value;
                item[3] = String.Format("{0:X8}", RegisterValue);
            }
            catch (UniControlException)
            {
                item[3] = "Error";
            }

            // New entries go in at row 0, so the history lists the newest access first, and the
            // row index used just after always refers to the row added here.
            m_dgvHistory.Rows.Insert(0, item);
            m_dgvHistory.Rows[0].Tag = new HistoryData(address, value);
            m_dgvHistory.Rows[0].Selected = true;
        }

        /// <summary>
        /// Writes the current value to the current address and logs the write as a "w" row. The
        /// camera is called even if the same value was just read.
        /// </summary>
        private void OnWriteClick(object sender, System.EventArgs e)
        {
            uint address = RegisterAddress;
            // The value written is whatever the decimal control holds, which the other two views
            // feed through their change handlers.
            uint value = RegisterValue;

            string[] item = new string[4];
            item[0] = (++m_historyNumber).ToString();
            item[1] = "w";
            item[2] = String.Format("{0:X8}", address);

            try
            {
                // If the write fails, the row shows "Error", but its Tag still keeps the value
                // that was attempted.
                m_camera.UniCamera.SetRegister(address, value);
                item[3] = String.Format("{0:X8}", value);
            }
            catch (UniControlException)
            {
                item[3] = "Error";
            }

            m_dgvHistory.Rows.Insert(0, item);
            m_dgvHistory.Rows[0].Tag = new HistoryData(address, value);
            m_dgvHistory.Rows[0].Selected = true;
        }

        /// <summary>
        /// A double-click on the header row gives RowIndex -1. That row is skipped because it has
        /// no HistoryData tag.
        /// </summary>
        private void OnHistoryDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row with RowIndex 0 or more always has a HistoryData tag, because both Read and
            // Write set a tag on every row they insert.
            if (e.RowIndex >= 0)
            {
                // Only the controls are restored from the row. The camera is not read again, so
                // the restored value is the one logged, not the live register.
                HistoryData historyData = (HistoryData)m_dgvHistory.Rows[e.RowIndex].Tag;

                RegisterAddress = historyData.Address;
                RegisterValue = historyData.Value;
            }
        }

        /// <summary>
        /// This runs every 500 ms and shows the selected bits of the binary box as decimal and hex
        /// in a tooltip. Spaces from the mask are removed before converting.
        /// </summary>
        private void OnTimer_Tick(object sender, System.EventArgs e)
        {
            // Each selected bit in the mask text is '0' or '1', so after spaces are removed the
            // string can be parsed in base 2.
            string selText = m_udcBinaryValue.SelectedText.Replace(" ", "");

            if (String.IsNullOrEmpty(selText))
            {
                m_toolTipProvider.SetToolTip(m_udcBinaryValue, "");
                return;
            }

            // For example, a selection of "1010" gives 10, which is shown as "10 (0x0A)".
            uint dec = Convert.ToUInt32(selText, 2);
            int length;
            // The hex text is padded to 2, 4 or 8 digits depending on how many bits are selected.
            // For example, 12 selected bits gives 4 digits, so 0b101 is shown as "5 (0x0005)".
            if (selText.Length > 16)
            {
                length = 8;
            }
            else if (selText.Length > 8)
            {
                length = 4;
            }
            else
            {
                length = 2;
            }
            string hex = dec.ToString("X").ToUpper().PadLeft(length, '0');
            string tooltip = "" + dec + " (0x" + hex + ")";

            // The tooltip is reset only when its text changes, so the timer does not keep
            // re-setting an unchanged tooltip.
            if (m_toolTipProvider.GetToolTip(m_udcBinaryValue) != tooltip)
            {
                m_toolTipProvider.SetToolTip(m_udcBinaryValue, tooltip);
            }
        }

        #endregion


        #region Private properties

        /// <summary>
        /// The address box is the single store for the current address. The setter also moves the
        /// name list to the matching register name.
        /// </summary>
        private uint RegisterAddress
        {
            get
            {
                // The box's range ends at uint.MaxValue - 3, so this cast always fits.
                return (uint)m_udcAddress.Value;
            }
            set
            {
                // Likewise, m_updateAddress is cleared while the address box and name list are
                // changed together. Otherwise setting SelectedIndex would fire
                // OnNameSelectedValueChanged, which would look the address up again by name.
                m_updateAddress = false;

                m_udcAddress.Value = value;
                // GetRegisterName returns null for an address that has no name, and that case is
                // handled below.
                string name = m_camera.GetRegisterName(value);
                if (name != null)
                {
                    // The name was added to the list in the constructor, so an exact search finds
                    // its index.
                    int index = m_cboName.FindStringExact(name);
                    m_cboName.SelectedIndex = index;
                }
                else
                {
                    // An address with no register name clears the name list instead of leaving a
                    // stale name shown.
                    m_cboName.SelectedIndex = -1;
                }

                m_updateAddress = true;
            }
        }

        /// <summary>
        /// The decimal box is the single store for the value. Its range is 0 to uint.MaxValue, so
        /// the cast in the getter always fits.
        /// </summary>
        private uint RegisterValue
        {
            get
            {
                return (uint)m_udcDecimalValue.Value;
            }
            set
            {
                // All three views are set together while the flag is false, so none of their
                // change handlers parses a half-updated state.
                m_updateValue = false;

                m_udcDecimalValue.Value = value;
                m_udcHexValue.Value = value;
                m_udcBinaryValue.Value = value;

                m_updateValue = true;
            }
        }

        #endregion


        #region Private fields

        /// <summary>
        /// The constructor and the timer share this tooltip provider, and only the binary box is
        /// given tooltips.
        /// </summary>
        private ToolTipProvider m_toolTipProvider = ToolTipProviderFactory.CreateToolTipProvider();

        #endregion


        #region Private attributes

        /// <summary>
        /// When true, user changes to the name list or the address box are acted on. The
        /// RegisterAddress setter sets it to false for the time it changes both.
        /// </summary>
        private bool m_updateAddress = true;
        /// <summary>
        /// When true, a text change in any value view updates the other two. It is cleared during
        /// every update made in code, so changes do not loop.
        /// </summary>
        private bool m_updateValue = true;
        /// <summary>
        /// Counts the history rows inserted so far. It is used only for the "#" column.
        /// </summary>
        private uint m_historyNumber;

        /// <summary>
        /// Attached as the Tag of each history row, so that a double-click can restore that row's
        /// address and value.
        /// </summary>
        private class HistoryData
        {
            /// <summary>
            /// Keeps a copy of the numbers, so a later change in the controls does not alter a
            /// logged row.
            /// </summary>
            public HistoryData(uint address, uint value)
            {
                m_address = address;
                m_value = value;
            }

            public uint Address
            {
                get
                {
                    return m_address;
                }
                set
                {
                    m_address = value;
                }
            }

            public uint Value
            {
                get
                {
                    return m_value;
                }
                set
                {
                    m_value = value;
                }
            }

            private uint m_address;
            private uint m_value;
        }


        #endregion

        #region Auto-Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The timer was created inside the components container, so disposing the container
            // also stops its ticks.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_lblGain = new System.Windows.Forms.Label();
            this.m_lblShutter = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cboName = new System.Windows.Forms.ComboBox();
            this.m_dgvHistory = new System.Windows.Forms.DataGridView();
            this.m_colNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colReadWrite = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_udcDecimalValue = new LorbeVia.NumericUpDownEx();
            this.m_udcAddress = new LorbeVia.HexUpDown();
            this.m_udcBinaryValue = new LorbeVia.BinaryTextBox();
            this.m_btnRead = new System.Windows.Forms.Button();
            this.m_btnWrite = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.m_udcHexValue = new LorbeVia.HexUpDown();
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcDecimalValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcHexValue)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblGain
            // 
            this.m_lblGain.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblGain.AutoSize = true;
            this.m_lblGain.Location = new System.Drawing.Point(3, 33);
            this.m_lblGain.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblGain.Name = "m_lblGain";
            this.m_lblGain.Size = new System.Drawing.Size(33, 13);
            this.m_lblGain.TabIndex = 0;
            this.m_lblGain.Text = "&Data:";
            // 
            // m_lblShutter
            // 
            this.m_lblShutter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblShutter.AutoSize = true;
            this.m_lblShutter.Location = new System.Drawing.Point(3, 7);
            this.m_lblShutter.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblShutter.Name = "m_lblShutter";
            this.m_lblShutter.Size = new System.Drawing.Size(49, 13);
            this.m_lblShutter.TabIndex = 0;
            this.m_lblShutter.Text = "&Register:";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 113);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&History:";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 33);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "decimal";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(58, 85);
            this.label3.Margin = new System.Windows.Forms.Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "binary";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(264, 7);
            this.label4.Margin = new System.Windows.Forms.Padding(3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "&Address:";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(this.m_lblGain, 0, 1);
            tableLayoutPanel1.Controls.Add(this.m_lblShutter, 0, 0);
            tableLayoutPanel1.Controls.Add(this.label1, 0, 4);
            tableLayoutPanel1.Controls.Add(this.label2, 1, 1);
            tableLayoutPanel1.Controls.Add(this.label3, 1, 3);
            tableLayoutPanel1.Controls.Add(this.label4, 3, 0);
            tableLayoutPanel1.Controls.Add(this.m_cboName, 1, 0);
            tableLayoutPanel1.Controls.Add(this.m_dgvHistory, 1, 4);
            tableLayoutPanel1.Controls.Add(this.m_udcDecimalValue, 2, 1);
            tableLayoutPanel1.Controls.Add(this.m_udcAddress, 4, 0);
            tableLayoutPanel1.Controls.Add(this.m_udcBinaryValue, 2, 3);
            tableLayoutPanel1.Controls.Add(this.m_btnRead, 4, 4);
            tableLayoutPanel1.Controls.Add(this.m_btnWrite, 4, 5);
            tableLayoutPanel1.Controls.Add(this.label5, 1, 2);
            tableLayoutPanel1.Controls.Add(this.m_udcHexValue, 2, 2);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(420, 281);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // m_cboName
            // 
            this.m_cboName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_cboName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.m_cboName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            tableLayoutPanel1.SetColumnSpan(this.m_cboName, 2);
            this.m_cboName.DropDownHeight = 300;
            this.m_cboName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboName.FormattingEnabled = true;
            this.m_cboName.IntegralHeight = false;
            this.m_cboName.Location = new System.Drawing.Point(58, 3);
            this.m_cboName.Name = "m_cboName";
            this.m_cboName.Size = new System.Drawing.Size(200, 21);
            this.m_cboName.TabIndex = 2;
            this.m_cboName.SelectedValueChanged += new System.EventHandler(this.OnNameSelectedValueChanged);
            // 
            // m_dgvHistory
            // 
            this.m_dgvHistory.AllowUserToAddRows = false;
            this.m_dgvHistory.AllowUserToDeleteRows = false;
            this.m_dgvHistory.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dgvHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.m_dgvHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colNumber,
            this.m_colReadWrite,
            this.m_colAddress,
            this.m_colValue});
            tableLayoutPanel1.SetColumnSpan(this.m_dgvHistory, 3);
            this.m_dgvHistory.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_dgvHistory.Location = new System.Drawing.Point(58, 108);
            this.m_dgvHistory.MultiSelect = false;
            this.m_dgvHistory.Name = "m_dgvHistory";
            this.m_dgvHistory.ReadOnly = true;
            this.m_dgvHistory.RowHeadersVisible = false;
            this.m_dgvHistory.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            tableLayoutPanel1.SetRowSpan(this.m_dgvHistory, 2);
            this.m_dgvHistory.RowTemplate.Height = 20;
            this.m_dgvHistory.RowTemplate.ReadOnly = true;
            this.m_dgvHistory.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dgvHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvHistory.Size = new System.Drawing.Size(261, 170);
            this.m_dgvHistory.TabIndex = 1;
            this.m_dgvHistory.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnHistoryDoubleClick);
            // 
            // m_colNumber
            // 
            this.m_colNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.m_colNumber.DefaultCellStyle = dataGridViewCellStyle1;
            this.m_colNumber.HeaderText = "#";
            this.m_colNumber.Name = "m_colNumber";
            this.m_colNumber.ReadOnly = true;
            this.m_colNumber.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_colNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.m_colNumber.Width = 30;
            // 
            // m_colReadWrite
            // 
            this.m_colReadWrite.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.m_colReadWrite.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_colReadWrite.HeaderText = "r/w";
            this.m_colReadWrite.Name = "m_colReadWrite";
            this.m_colReadWrite.ReadOnly = true;
            this.m_colReadWrite.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_colReadWrite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.m_colReadWrite.Width = 30;
            // 
            // m_colAddress
            // 
            this.m_colAddress.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.m_colAddress.DefaultCellStyle = dataGridViewCellStyle3;
            this.m_colAddress.HeaderText = "Address";
            this.m_colAddress.Name = "m_colAddress";
            this.m_colAddress.ReadOnly = true;
            this.m_colAddress.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_colAddress.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.m_colAddress.Width = 80;
            // 
            // m_colValue
            // 
            this.m_colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.m_colValue.DefaultCellStyle = dataGridViewCellStyle4;
            this.m_colValue.HeaderText = "Value";
            this.m_colValue.Name = "m_colValue";
            this.m_colValue.ReadOnly = true;
            this.m_colValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_udcDecimalValue
            // 
            this.m_udcDecimalValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_udcDecimalValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_udcDecimalValue.Location = new System.Drawing.Point(107, 30);
            this.m_udcDecimalValue.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.m_udcDecimalValue.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_udcDecimalValue.Name = "m_udcDecimalValue";
            this.m_udcDecimalValue.Size = new System.Drawing.Size(80, 20);
            this.m_udcDecimalValue.StepSize = ((uint)(1u));
            this.m_udcDecimalValue.TabIndex = 3;
            this.m_udcDecimalValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_udcDecimalValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // m_udcAddress
            // 
            this.m_udcAddress.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_udcAddress.DecimalPlaces = 8;
            this.m_udcAddress.Increment = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.m_udcAddress.Location = new System.Drawing.Point(325, 3);
            this.m_udcAddress.Maximum = new decimal(new int[] {
            -4,
            0,
            0,
            0});
            this.m_udcAddress.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_udcAddress.Name = "m_udcAddress";
            this.m_udcAddress.Size = new System.Drawing.Size(80, 20);
            this.m_udcAddress.StepSize = ((uint)(1u));
            this.m_udcAddress.TabIndex = 4;
            this.m_udcAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_udcAddress.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_udcAddress.ValueChanged += new System.EventHandler(this.OnAddressValueChanged);
            // 
            // m_udcBinaryValue
            // 
            this.m_udcBinaryValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            tableLayoutPanel1.SetColumnSpan(this.m_udcBinaryValue, 3);
            this.m_udcBinaryValue.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.m_udcBinaryValue.Location = new System.Drawing.Point(107, 82);
            this.m_udcBinaryValue.Mask = "0000 0000 0000 0000 0000 0000 0000 0000";
            this.m_udcBinaryValue.Name = "m_udcBinaryValue";
            this.m_udcBinaryValue.Size = new System.Drawing.Size(223, 20);
            this.m_udcBinaryValue.TabIndex = 5;
            this.m_udcBinaryValue.Text = "00000000000000000000000000000000";
            this.m_udcBinaryValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_udcBinaryValue.Value = ((uint)(0u));
            this.m_udcBinaryValue.TextChanged += new System.EventHandler(this.OnBinaryTextBoxTextChanged);
            // 
            // m_btnRead
            // 
            this.m_btnRead.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_btnRead.Location = new System.Drawing.Point(325, 108);
            this.m_btnRead.Name = "m_btnRead";
            this.m_btnRead.Size = new System.Drawing.Size(75, 23);
            this.m_btnRead.TabIndex = 6;
            this.m_btnRead.Text = "Read";
            this.m_btnRead.UseVisualStyleBackColor = true;
            this.m_btnRead.Click += new System.EventHandler(this.OnReadClick);
            // 
            // m_btnWrite
            // 
            this.m_btnWrite.Location = new System.Drawing.Point(325, 137);
            this.m_btnWrite.Name = "m_btnWrite";
            this.m_btnWrite.Size = new System.Drawing.Size(75, 23);
            this.m_btnWrite.TabIndex = 6;
            this.m_btnWrite.Text = "Write";
            this.m_btnWrite.UseVisualStyleBackColor = true;
            this.m_btnWrite.Click += new System.EventHandler(this.OnWriteClick);
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(58, 59);
            this.label5.Margin = new System.Windows.Forms.Padding(3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(24, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "hex";
            // 
            // m_udcHexValue
            // 
            this.m_udcHexValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_udcHexValue.DecimalPlaces = 8;
            this.m_udcHexValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_udcHexValue.Location = new System.Drawing.Point(107, 56);
            this.m_udcHexValue.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.m_udcHexValue.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_udcHexValue.Name = "m_udcHexValue";
            this.m_udcHexValue.Size = new System.Drawing.Size(80, 20);
            this.m_udcHexValue.StepSize = ((uint)(1u));
            this.m_udcHexValue.TabIndex = 4;
            this.m_udcHexValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_udcHexValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // m_timer
            // 
            this.m_timer.Enabled = true;
            this.m_timer.Interval = 500;
            this.m_timer.Tick += new System.EventHandler(this.OnTimer_Tick);
            // 
            // SettingsRegisterPage
            // 
            this.ClientSize = new System.Drawing.Size(426, 287);
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(426, 287);
            this.Name = "SettingsRegisterPage";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "Register";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcDecimalValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_udcHexValue)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Holds the designer components that need disposal, including m_timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblGain;
        private System.Windows.Forms.Label m_lblShutter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DataGridView m_dgvHistory;
        private System.Windows.Forms.ComboBox m_cboName;
        /// <summary>
        /// The designer sets StepSize 1 and the range 0 to uint.MaxValue here, so every 32-bit
        /// register value can be entered.
        /// </summary>
        private LorbeVia.NumericUpDownEx m_udcDecimalValue;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The binary box uses a 32-digit mask in groups of four. Its TextChanged handler and the
        /// timer both work on this text.
        /// </summary>
        private LorbeVia.BinaryTextBox m_udcBinaryValue;
        private System.Windows.Forms.Button m_btnRead;
        private System.Windows.Forms.Button m_btnWrite;
        /// <summary>
        /// The address box uses Increment 4 and a Maximum of uint.MaxValue - 3, set in the
        /// designer, and its ValueChanged event feeds OnAddressValueChanged.
        /// </summary>
        private LorbeVia.HexUpDown m_udcAddress;
        private LorbeVia.HexUpDown m_udcHexValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colReadWrite;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colValue;
        /// <summary>
        /// Enabled in the designer with a 500 ms interval. It starts once the page is created and
        /// runs until disposal.
        /// </summary>
        private System.Windows.Forms.Timer m_timer;

        #endregion
    }

    #endregion
}
