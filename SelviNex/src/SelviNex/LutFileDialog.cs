/*
 * Supplies the extra panel of a Load LUT file dialog that lets the user pick a CSV file and one of
 * its columns, and warns when that column holds values above a given maximum. The dialog's
 * file-name event stores the path and refills the column list from the file's first line. Any
 * change of the selected column, by the user or by code, rescans the whole file for that column's
 * largest value and shows or hides the warning. A folder change clears the stored path and
 * disables the column controls. Lines are split on semicolons first, and on commas only when that
 * gives one field or none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SelviNex
{
    internal class LutFileDialog : FileDialogExtenders.FileDialogControlBase
    {
        private const string LutFileExtension = "csv";
        private const string LutFileFilter = "LUT files (*.csv)|*.csv|All files (*.*)|*.*";

        /// <summary>
        /// Upper bound for LUT values, given by the caller; it is used only to decide whether the
        /// warning label is shown.
        /// </summary>
        private uint m_maxAllowedValue;

        /// <summary>
        /// Path the column scan reads. The constructor leaves it null, a file name event sets it
        /// and a folder event clears it.
        /// </summary>
        private string m_selectedFilename;

        /// <summary>
        /// Each field is a double-quoted run or a run without separators, and the first field is
        /// followed by any number of separator-plus-field repeats, each adding one capture to its
        /// group. A field must hold at least one character, so the repeats stop at an empty field:
        /// "a,,b" yields only "a".
        /// </summary>
        readonly Regex RegExComma = new Regex(@"(?:(""[^\n""]+"")|([^,\n]+))(?:,(?:(""[^\n""]+"")|([^,\n]+)))*", RegexOptions.Compiled);
        readonly Regex RegExSemiColon = new Regex(@"(?:(""[^\n""]+"")|([^;\n]+))(?:;(?:(""[^\n""]+"")|([^;\n]+)))*", RegexOptions.Compiled);

        private LutFileDialog(string filename, int columnIndex, uint maxAllowedValue)
        {
            InitializeComponent();

            m_maxAllowedValue = maxAllowedValue;

            FileDlgFileName = filename;
            FileDlgDefaultExt = LutFileExtension;
            FileDlgDefaultViewMode = Win32Types.FolderViewMode.Default;
            FileDlgEnableOkBtn = true;
            FileDlgFilter = LutFileFilter;
            FileDlgFilterIndex = 0; // CSV
            FileDlgStartLocation = FileDialogExtenders.AddonWindowLocation.Right;

            // The combo is filled before the requested index is applied because the range check
            // needs the item count; an index that is out of range, including one past the columns
            // of this file, leaves nothing selected.
            UpdateColumnNames(filename);
            // Update the selected index now that the combo box has been filled
            if (0 <= columnIndex && columnIndex < m_cboColumn.Items.Count)
            {
                m_cboColumn.SelectedIndex = columnIndex;
            }
            else
            {
                m_cboColumn.SelectedIndex = -1;
            }

            this.EventFileNameChanged += new FileDialogExtenders.FileDialogControlBase.PathChangedEventHandler(OnDialogFileNameChanged);
            this.EventFolderNameChanged += new FileDialogExtenders.FileDialogControlBase.PathChangedEventHandler(OnDialogFolderNameChanged);
        }

        /// <summary>
        /// The constructor is private, so this factory sets the open-dialog mode and the
        /// existing-file check on every instance made outside the class.
        /// </summary>
        internal static LutFileDialog CreateLoadLutFileDialog(string filename, int columnIndex, uint maxAllowedValue)
        {
            LutFileDialog fileDlg = new LutFileDialog(filename, columnIndex, maxAllowedValue);
            fileDlg.FileDlgCaption = "Load LUT file";
            fileDlg.FileDlgCheckFileExists = true; // Load
            fileDlg.FileDlgType = Win32Types.FileDialogType.OpenFileDlg; // Load
            return fileDlg;
        }

        internal int ColumnIndex
        {
            get { return m_cboColumn.SelectedIndex; }
        }

        private void OnDialogFileNameChanged(IWin32Window sender, String fileName)
        {
            // Stored before the refill because UpdateColumnNames sets SelectedIndex, and the
            // change handler reads this path to scan for the maximum.
            m_selectedFilename = fileName;
            UpdateColumnNames(fileName);
        }

        private void OnDialogFolderNameChanged(IWin32Window sender, String folderName)
        {
            m_selectedFilename = null;
            m_lblColumn.Enabled = false;
            m_cboColumn.Enabled = false;
        }

        private void OnColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When dirctories are selected, 'SelectedIndex' is -1.
            if (m_cboColumn.SelectedIndex < 0)
            {
                m_lblMaxValueWarning.Visible = false;
                return;
            }
            // E.g. with a limit of 255 and a column whose largest entry is 300, the warning names
            // both numbers; a largest entry of 255 hides it.
            uint maxPixelValue = GetMaximumValueFromFile(m_selectedFilename, m_cboColumn.SelectedIndex);
            if (maxPixelValue > m_maxAllowedValue)
            {
                m_lblMaxValueWarning.Text = "Warning: the maximum value " + maxPixelValue + " in this column exceeds the allowed maximum " + m_maxAllowedValue + "!";
                m_lblMaxValueWarning.Visible = true;
            }
            else
            {
                m_lblMaxValueWarning.Visible = false;
            }
        }

        private void UpdateColumnNames(string fileName)
        {
            string[] columnNames = ReadColumnNamesFromFile(fileName);

            m_cboColumn.Items.Clear();
            m_cboColumn.Items.AddRange(columnNames);
            if (m_cboColumn.Items.Count == 0)
            {
                m_cboColumn.SelectedIndex = -1; // No name
            }
            else if (m_cboColumn.Items.Count == 1)
            {
                m_cboColumn.SelectedIndex = 0; // One name
            }
            else
            {
                m_cboColumn.SelectedIndex = 1; // One is normally a column of index numbers
            }

            // With one column or none there is nothing to choose, so the controls are enabled only
            // for two or more.
            m_lblColumn.Enabled = (m_cboColumn.Items.Count > 1);
            m_cboColumn.Enabled = (m_cboColumn.Items.Count > 1);
        }

        private string[] ReadColumnNamesFromFile(string filename)
        {
            List<string> columnNames = new List<string>();
            // Empty paths, missing files, devices, encrypted files and directories are not opened
            // and give an empty list.
            if (!String.IsNullOrEmpty(filename) && File.Exists(filename) &&
                (File.GetAttributes(filename) & (FileAttributes.Device | FileAttributes.Encrypted | FileAttributes.Directory)) == 0)
            {
                try
                {
                    using (StreamReader fs = new StreamReader(filename))
                    {
                        // Only the first line decides the names, so a file whose first line has a
                        // single field yields no columns.
                        string line = fs.ReadLine();
                        if (line != null)
                        {
                            // Trying semicolons first keeps a decimal comma such as "1,5" inside
                            // its field when fields are separated by semicolons.
                            var entries = ParseLine(line, RegExSemiColon);
                            if (entries.Length <=1)
                                entries = ParseLine(line, RegExComma);

                            if (entries.Length > 1)
                            {
                                bool isHeaderLine = false;
                                foreach (var entree in entries)
                                {
                                    double tempfloat;
                                    // The line counts as a header as soon as one field parses as a
                                    // number in neither the current culture nor en-US; e.g.
                                    // "Index;Red" is a header and "0;12.5" is data.
                                    if (!double.TryParse(entree, NumberStyles.Float, CultureInfo.CurrentCulture, out tempfloat)
                                     && !double.TryParse(entree, NumberStyles.Float, new CultureInfo("en-US"), out tempfloat))
                                    {
                                        isHeaderLine = true;
                                        break;
                                    }
                                }

                                // Header names are used as they stand, so a quoted header keeps
                                // its quote characters.
                                if (isHeaderLine)
                                {
                                    foreach (string terms in entries)
                                    {
                                        columnNames.Add(terms);
                                    }
                                }
                                else
                                {                 
                                    for (int i = 0; i < entries.Length; ++i)
                                    {
                                        // Data without a header gets names by position: three
                                        // fields give Column A, Column B and Column C.
                                        columnNames.Add("Column " + (char)('A' + i));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return columnNames.ToArray();
        }

        private uint GetMaximumValueFromFile(string filename, int columnIndex)
        {
            uint maximumPixelValue = 0;
            if (!String.IsNullOrEmpty(filename) && File.Exists(filename) &&
                (File.GetAttributes(filename) & (FileAttributes.Device | FileAttributes.Encrypted | FileAttributes.Directory)) == 0)
            {
                try
                {
                    // Every line is scanned, header included. Header text fails both number parses
                    // and is skipped, as are lines with too few fields for the column.
                    string[] lines = File.ReadAllLines(filename);

                    for (int i = 0; i < lines.Length; ++i)
                    {
                        var line = lines[i];
                        if (!String.IsNullOrEmpty(line))
                        {
                            var entries = ParseLine(line, RegExSemiColon);
                            if (entries.Length <= 1)
                                entries = ParseLine(line, RegExComma);

                            if (entries.Length > columnIndex)
                            {
                                double tempDouble;
                                if (double.TryParse(entries[columnIndex], System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out tempDouble) ||
                                    double.TryParse(entries[columnIndex], NumberStyles.Float, new CultureInfo("en-US"), out tempDouble))
                                {
                                    try
                                    {
                                        // Convert rounds to the nearest integer, with halves to
                                        // even, so 254.5 gives 254 and 255.5 gives 256. Values
                                        // below -0.5 or above the uint range throw
                                        // OverflowException and are skipped.
                                        uint pixelValue = Convert.ToUInt32(tempDouble);
                                        if (pixelValue > maximumPixelValue)
                                        {
                                            maximumPixelValue = pixelValue;
                                        }
                                    }
                                    catch (OverflowException) { }
                                }
                            }
                        }
                    }
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }

            // Returns 0 when the file can't be read or holds no parsable value, and 0 never raises
            // the warning.
            return maximumPixelValue;
        }

        /// <summary>
        /// Only the first match is taken, but because the pattern repeats its separator-plus-field
        /// part, one match spans the whole run of fields. E.g. "\"x\";5;7" gives "\"x\"" from group
        /// 1 and "5" and "7" from group 4. A line with no match yields an empty array.
        /// </summary>
        private string[] ParseLine(string line, Regex regEx)
        {
            List<string> terms = new List<string>();

            var res = regEx.Match(line);
            // Group 0 is the whole match, so the fields start at group 1. The captures of all
            // groups are sorted by position so the fields come back in line order.
            var captures = new List<Capture>();
            for (var n = 1; n < res.Groups.Count; ++n)
            {
                foreach (Capture capture in res.Groups[n].Captures)
                {
                    captures.Add(capture);
                }
            }
            captures.Sort((a, b) => a.Index.CompareTo(b.Index));
            foreach (Capture capture in captures)
            {
                terms.Add(capture.Value);
            }

            return terms.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Places the column label, the column combo and the warning label in the first three
        /// auto-sized rows of a one-column table, and the fourth row takes the remaining height.
        /// The combo is a drop-down list, so only names read from the file can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblColumn = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_cboColumn = new System.Windows.Forms.ComboBox();
            this.m_lblMaxValueWarning = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblColumn
            // 
            this.m_lblColumn.AutoSize = true;
            this.m_lblColumn.Location = new System.Drawing.Point(3, 0);
            this.m_lblColumn.Name = "m_lblColumn";
            this.m_lblColumn.Size = new System.Drawing.Size(42, 13);
            this.m_lblColumn.TabIndex = 0;
            this.m_lblColumn.Text = "Column";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_lblColumn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_cboColumn, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_lblMaxValueWarning, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(148, 148);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // m_cboColumn
            // 
            this.m_cboColumn.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_cboColumn.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cboColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboColumn.FormattingEnabled = true;
            this.m_cboColumn.Location = new System.Drawing.Point(3, 16);
            this.m_cboColumn.Name = "m_cboColumn";
            this.m_cboColumn.Size = new System.Drawing.Size(142, 21);
            this.m_cboColumn.TabIndex = 1;
            this.m_cboColumn.SelectedIndexChanged += new System.EventHandler(this.OnColumn_SelectedIndexChanged);
            // 
            // m_lblMaxValueWarning
            // 
            this.m_lblMaxValueWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblMaxValueWarning.AutoSize = true;
            this.m_lblMaxValueWarning.Location = new System.Drawing.Point(3, 53);
            this.m_lblMaxValueWarning.Margin = new System.Windows.Forms.Padding(3, 13, 3, 13);
            this.m_lblMaxValueWarning.Name = "m_lblMaxValueWarning";
            this.m_lblMaxValueWarning.Size = new System.Drawing.Size(142, 13);
            this.m_lblMaxValueWarning.TabIndex = 2;
            this.m_lblMaxValueWarning.Text = "LUT";
            this.m_lblMaxValueWarning.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // LutFileDialog
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(168, 168);
            this.Name = "LutFileDialog";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(168, 168);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Private member variables

        private IContainer components;
        private System.Windows.Forms.Label m_lblColumn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox m_cboColumn;
        private Label m_lblMaxValueWarning;

        #endregion
    }
}
