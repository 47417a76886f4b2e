using System.Windows.Forms;

namespace MiviRio
{
    partial class WhiteBalanceControl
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhiteBalanceControl));
            this.m_chkOnOff = new System.Windows.Forms.CheckBox();
            this.m_chkAuto = new System.Windows.Forms.CheckBox();
            this.m_buttonImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_chkOnce = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_udcTrbVrValue = new LorbeVia.UdcTrbControl();
            this.m_udcTrbUbValue = new LorbeVia.UdcTrbControl();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(30, 17);
            label1.Margin = new System.Windows.Forms.Padding(5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(22, 13);
            label1.TabIndex = 6;
            label1.Text = "UB";
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(30, 64);
            label2.Margin = new System.Windows.Forms.Padding(5);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(22, 13);
            label2.TabIndex = 6;
            label2.Text = "VR";
            // 
            // m_chkOnOff
            // 
            this.m_chkOnOff.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_chkOnOff.Checked = true;
            this.m_chkOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkOnOff.Location = new System.Drawing.Point(5, 40);
            this.m_chkOnOff.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkOnOff.Name = "m_chkOnOff";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkOnOff, 2);
            this.m_chkOnOff.Size = new System.Drawing.Size(15, 14);
            this.m_chkOnOff.TabIndex = 5;
            this.m_chkOnOff.UseVisualStyleBackColor = true;
            this.m_chkOnOff.CheckedChanged += new System.EventHandler(this.OnOnOffCheckedChanged);
            // 
            // m_chkAuto
            // 
            this.m_chkAuto.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_chkAuto.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_chkAuto.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_chkAuto.ImageIndex = 0;
            this.m_chkAuto.ImageList = this.m_buttonImageList;
            this.m_chkAuto.Location = new System.Drawing.Point(267, 36);
            this.m_chkAuto.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkAuto.Name = "m_chkAuto";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkAuto, 2);
            this.m_chkAuto.Size = new System.Drawing.Size(50, 23);
            this.m_chkAuto.TabIndex = 3;
            this.m_chkAuto.Text = "Auto";
            this.m_chkAuto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_chkAuto.UseVisualStyleBackColor = true;
            this.m_chkAuto.Click += new System.EventHandler(this.OnAutoClicked);
            // 
            // m_buttonImageList
            // 
            this.m_buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_buttonImageList.ImageStream")));
            this.m_buttonImageList.TransparentColor = System.Drawing.Color.White;
            this.m_buttonImageList.Images.SetKeyName(0, "LED_7x7_grey.bmp");
            this.m_buttonImageList.Images.SetKeyName(1, "LED_7x7_green.bmp");
            // 
            // m_chkOnce
            // 
            this.m_chkOnce.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_chkOnce.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_chkOnce.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_chkOnce.ImageIndex = 0;
            this.m_chkOnce.ImageList = this.m_buttonImageList;
            this.m_chkOnce.Location = new System.Drawing.Point(327, 36);
            this.m_chkOnce.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkOnce.Name = "m_chkOnce";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkOnce, 2);
            this.m_chkOnce.Size = new System.Drawing.Size(50, 23);
            this.m_chkOnce.TabIndex = 3;
            this.m_chkOnce.Text = "1x";
            this.m_chkOnce.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_chkOnce.UseVisualStyleBackColor = true;
            this.m_chkOnce.Click += new System.EventHandler(this.OnOnceClicked);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbVrValue, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_chkOnOff, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_chkOnce, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_chkAuto, 3, 0);
            this.tableLayoutPanel1.Controls.Add(label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(label2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbUbValue, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(382, 95);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // m_udcTrbVrValue
            // 
            this.m_udcTrbVrValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbVrValue.Label = null;
            this.m_udcTrbVrValue.Location = new System.Drawing.Point(60, 50);
            this.m_udcTrbVrValue.Maximum = 2147483647;
            this.m_udcTrbVrValue.Minimum = 0;
            this.m_udcTrbVrValue.Name = "m_udcTrbVrValue";
            this.m_udcTrbVrValue.Size = new System.Drawing.Size(199, 42);
            this.m_udcTrbVrValue.TabIndex = 8;
            this.m_udcTrbVrValue.Unit = null;
            this.m_udcTrbVrValue.Value = 0;
            this.m_udcTrbVrValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // m_udcTrbUbValue
            // 
            this.m_udcTrbUbValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbUbValue.Label = null;
            this.m_udcTrbUbValue.Location = new System.Drawing.Point(60, 3);
            this.m_udcTrbUbValue.Maximum = 2147483647;
            this.m_udcTrbUbValue.Minimum = 0;
            this.m_udcTrbUbValue.Name = "m_udcTrbUbValue";
            this.m_udcTrbUbValue.Size = new System.Drawing.Size(199, 41);
            this.m_udcTrbUbValue.TabIndex = 7;
            this.m_udcTrbUbValue.Unit = null;
            this.m_udcTrbUbValue.Value = 0;
            this.m_udcTrbUbValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // WhiteBalanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(382, 95);
            this.Name = "WhiteBalanceControl";
            this.Size = new System.Drawing.Size(382, 95);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    	protected LorbeVia.UdcTrbControl m_udcTrbVrValue;
    	protected LorbeVia.UdcTrbControl m_udcTrbUbValue;
       private System.Windows.Forms.ImageList m_buttonImageList;
        protected CheckBox m_chkAuto;
        protected CheckBox m_chkOnce;
        private TableLayoutPanel tableLayoutPanel1;
        protected Label m_label;
        protected CheckBox m_chkOnOff;
    }
}
