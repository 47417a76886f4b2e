using System;
using System.Windows.Forms;

namespace SelviNex
{
    partial class SettingsProfilePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblSerialNumberLabel = new System.Windows.Forms.Label();
            this.m_cboChannelNumber = new System.Windows.Forms.ComboBox();
            this.m_btnSave = new System.Windows.Forms.Button();
            this.m_btnLoad = new System.Windows.Forms.Button();
            this.m_btnDefault = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_lblSerialNumberLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_cboChannelNumber, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_btnSave, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_btnLoad, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_btnDefault, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(423, 31);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // m_lblSerialNumberLabel
            // 
            this.m_lblSerialNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_lblSerialNumberLabel.AutoSize = true;
            this.m_lblSerialNumberLabel.Location = new System.Drawing.Point(3, 8);
            this.m_lblSerialNumberLabel.Name = "m_lblSerialNumberLabel";
            this.m_lblSerialNumberLabel.Size = new System.Drawing.Size(84, 13);
            this.m_lblSerialNumberLabel.TabIndex = 0;
            this.m_lblSerialNumberLabel.Text = "Channel number";
            // 
            // m_cboChannelNumber
            // 
            this.m_cboChannelNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cboChannelNumber.FormattingEnabled = true;
            this.m_cboChannelNumber.Location = new System.Drawing.Point(106, 3);
            this.m_cboChannelNumber.Name = "m_cboChannelNumber";
            this.m_cboChannelNumber.Size = new System.Drawing.Size(69, 21);
            this.m_cboChannelNumber.TabIndex = 1;
            // 
            // m_btnSave
            // 
            this.m_btnSave.Location = new System.Drawing.Point(181, 3);
            this.m_btnSave.Name = "m_btnSave";
            this.m_btnSave.Size = new System.Drawing.Size(75, 23);
            this.m_btnSave.TabIndex = 2;
            this.m_btnSave.Text = "&Save";
            this.m_btnSave.UseVisualStyleBackColor = true;
            this.m_btnSave.Click += new System.EventHandler(this.OnSave_Click);
            // 
            // m_btnLoad
            // 
            this.m_btnLoad.Location = new System.Drawing.Point(262, 3);
            this.m_btnLoad.Name = "m_btnLoad";
            this.m_btnLoad.Size = new System.Drawing.Size(75, 23);
            this.m_btnLoad.TabIndex = 2;
            this.m_btnLoad.Text = "&Load";
            this.m_btnLoad.UseVisualStyleBackColor = true;
            this.m_btnLoad.Click += new System.EventHandler(this.OnLoad_Click);
            // 
            // m_btnDefault
            // 
            this.m_btnDefault.Location = new System.Drawing.Point(343, 3);
            this.m_btnDefault.Name = "m_btnDefault";
            this.m_btnDefault.Size = new System.Drawing.Size(75, 23);
            this.m_btnDefault.TabIndex = 2;
            this.m_btnDefault.Text = "&Default";
            this.m_btnDefault.UseVisualStyleBackColor = true;
            this.m_btnDefault.Click += new System.EventHandler(this.OnDefault_Click);
            // 
            // SettingsProfilePage
            // 
            this.ClientSize = new System.Drawing.Size(429, 37);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(429, 37);
            this.Name = "SettingsProfilePage";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "User profiles";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label m_lblSerialNumberLabel;
        private System.Windows.Forms.ComboBox m_cboChannelNumber;
        private System.Windows.Forms.Button m_btnSave;
        private System.Windows.Forms.Button m_btnLoad;
        private System.Windows.Forms.Button m_btnDefault;

    }
}
