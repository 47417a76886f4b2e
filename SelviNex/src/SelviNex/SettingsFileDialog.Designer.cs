using FileDialogExtenders;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;

namespace SelviNex
{

    internal class SettingsFileDialog : FileDialogControlBase
    {
        private const string SettingsFileExtension = "XML";
        private const string SettingsFileFilter = "Settings files (*.XML)|*.XML|All files (*.*)|*.*";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton m_rdbUseCameraId;
        private System.Windows.Forms.Label m_lblPrompt;
        private System.Windows.Forms.RadioButton m_rdbUseCameraTypeId;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_tbPreview;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_rdbUseCameraId = new System.Windows.Forms.RadioButton();
            this.m_lblPrompt = new System.Windows.Forms.Label();
            this.m_rdbUseCameraTypeId = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tbPreview = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_rdbUseCameraId
            // 
            this.m_rdbUseCameraId.AutoSize = true;
            this.m_rdbUseCameraId.Checked = true;
            this.m_rdbUseCameraId.Location = new System.Drawing.Point(3, 16);
            this.m_rdbUseCameraId.Name = "m_rdbUseCameraId";
            this.m_rdbUseCameraId.Size = new System.Drawing.Size(115, 17);
            this.m_rdbUseCameraId.TabIndex = 1;
            this.m_rdbUseCameraId.TabStop = true;
            this.m_rdbUseCameraId.Text = "exactly this camera";
            this.m_rdbUseCameraId.UseVisualStyleBackColor = true;
            // 
            // m_lblPrompt
            // 
            this.m_lblPrompt.AutoSize = true;
            this.m_lblPrompt.Location = new System.Drawing.Point(3, 0);
            this.m_lblPrompt.Name = "m_lblPrompt";
            this.m_lblPrompt.Size = new System.Drawing.Size(124, 13);
            this.m_lblPrompt.TabIndex = 0;
            this.m_lblPrompt.Text = "Load settings from file for";
            // 
            // m_rdbUseCameraTypeId
            // 
            this.m_rdbUseCameraTypeId.AutoSize = true;
            this.m_rdbUseCameraTypeId.Location = new System.Drawing.Point(3, 39);
            this.m_rdbUseCameraTypeId.Name = "m_rdbUseCameraTypeId";
            this.m_rdbUseCameraTypeId.Size = new System.Drawing.Size(132, 17);
            this.m_rdbUseCameraTypeId.TabIndex = 2;
            this.m_rdbUseCameraTypeId.Text = "all cameras of this type";
            this.m_rdbUseCameraTypeId.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 79);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 20, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Preview";
            // 
            // m_tbPreview
            // 
            this.m_tbPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tbPreview.Location = new System.Drawing.Point(3, 95);
            this.m_tbPreview.Multiline = true;
            this.m_tbPreview.Name = "m_tbPreview";
            this.m_tbPreview.ReadOnly = true;
            this.m_tbPreview.Size = new System.Drawing.Size(169, 50);
            this.m_tbPreview.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_lblPrompt, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_tbPreview, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.m_rdbUseCameraId, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.m_rdbUseCameraTypeId, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(175, 148);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // SettingsFileDialog
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(168, 168);
            this.Name = "SettingsFileDialog";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(195, 168);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private SettingsFileDialog(string filename, enUniSaveSettingsMode mode)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            FileDlgFileName = filename;

            FileDlgDefaultExt = SettingsFileExtension;
            FileDlgDefaultViewMode = Win32Types.FolderViewMode.Default;
            FileDlgEnableOkBtn = true;
            FileDlgFilter = SettingsFileFilter;
            FileDlgFilterIndex = 0;
            FileDlgStartLocation = FileDialogExtenders.AddonWindowLocation.Right;

            m_rdbUseCameraId.Checked = enUniSaveSettingsMode.UniSaveSettingsModeCameraId == mode;
            m_rdbUseCameraTypeId.Checked = enUniSaveSettingsMode.UniSaveSettingsModeCameraTypeId == mode;

            EventFileNameChanged += OnDialogFileNameChanged;
            EventFolderNameChanged += OnDialogFolderNameChanged;
        }

        internal static SettingsFileDialog CreateLoadSettingsFileDialog(string filename, enUniSaveSettingsMode mode)
        {
            SettingsFileDialog result = new SettingsFileDialog(filename, mode);

            // Caption shown as the title of the Open File dialog box.
            result.FileDlgCaption = "Load camera settings file";

            result.FileDlgCheckFileExists = true;

            result.FileDlgType = Win32Types.FileDialogType.OpenFileDlg;

            result.m_lblPrompt.Text = "Load settings from file for";

            return result;
        }

        internal static SettingsFileDialog CreateSaveSettingsFileDialog(string filename, enUniSaveSettingsMode mode)
        {
            SettingsFileDialog result = new SettingsFileDialog(filename, mode);

            // Caption shown as the title of the Save File dialog box.
            result.FileDlgCaption = "Save camera settings file";

            result.FileDlgCheckFileExists = false;

            result.FileDlgType = Win32Types.FileDialogType.SaveFileDlg;

            result.FileDlgOverwritePrompt = false;

            result.m_lblPrompt.Text = "Save settings to file for";

            return result;
        }

        internal enUniSaveSettingsMode SettingsMode
        {
            get
            {
                return m_rdbUseCameraId.Checked ? enUniSaveSettingsMode.UniSaveSettingsModeCameraId :
                    enUniSaveSettingsMode.UniSaveSettingsModeCameraTypeId;
            }
        }

        private void OnDialogFileNameChanged(IWin32Window sender, string fileName)
        {
            m_tbPreview.Text = "";
            try
            {
                if (String.IsNullOrEmpty(fileName))
                    throw new Exception();

                FileAttributes flagsMask = FileAttributes.Directory | FileAttributes.Device |
                    FileAttributes.Offline | FileAttributes.Encrypted;
                FileInfo fileInfo = new FileInfo(fileName);
                if (0 != (fileInfo.Attributes & flagsMask))
                    throw new Exception();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(fileName);
                string xPathIidcQuery = "/IIDCConfig/IIDCCamera";
                XmlNodeList iidcCameraNodes = doc.SelectNodes(xPathIidcQuery);
                string xPathGigeQuery = "/IIDCConfig/GigECamera";
                XmlNodeList gigeCameraNodes = doc.SelectNodes(xPathGigeQuery);

                List<XmlNode> allCameraNodes = new List<XmlNode>();
                foreach (XmlNode node in iidcCameraNodes) allCameraNodes.Add(node);
                foreach (XmlNode node in gigeCameraNodes) allCameraNodes.Add(node);

                if (0 == allCameraNodes.Count)
                    throw new XmlException();

                foreach(XmlNode node in allCameraNodes)
                {
                    if (!String.IsNullOrEmpty(m_tbPreview.Text))
                        m_tbPreview.Text += "\r\n";
                    XmlAttribute modelNameAttribute =
                        (XmlAttribute)node.Attributes.GetNamedItem("Model");
                    if (null == modelNameAttribute)
                        throw new XmlException();
                    m_tbPreview.Text += modelNameAttribute.Value;

                    XmlAttribute guidAttribute =
                        (XmlAttribute)node.Attributes.GetNamedItem("GUID");
                    if (null != guidAttribute)
                    {
                        ulong guid = Convert.ToUInt64(guidAttribute.Value, 16);
                        uint serialNumber = (uint)(guid & 0xFFFFFFFFul);
                        m_tbPreview.Text += " (#" + serialNumber + ")";
                    }
                }
            }
            catch (XmlException)
            {
                m_tbPreview.Text = "<Invalid camera settings file.>";
            }
            catch (IOException)
            {
                m_tbPreview.Text = "<Unable to read this file.>";
            }
            catch (Exception)
            {
                // Swallow the rest.
            }
        }

        private void OnDialogFolderNameChanged(IWin32Window sender, string folderName)
        {
            m_tbPreview.Text = "";
        }
    }
}
