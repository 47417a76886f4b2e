namespace MiviRio {
    partial class WhiteBalanceControlCyMg {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose (bool disposing) {
            if ( disposing && (components != null) ) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent () {
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhiteBalanceControlCyMg));
            this.m_lblGr = new System.Windows.Forms.Label();
            this.m_lblMg = new System.Windows.Forms.Label();
            this.m_lblCy = new System.Windows.Forms.Label();
            this.m_lblYe = new System.Windows.Forms.Label();
            this.m_chkOnOff = new System.Windows.Forms.CheckBox();
            this.m_chkAuto = new System.Windows.Forms.CheckBox();
            this.m_buttonImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_chkOnce = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_udcTrbCyValue = new LorbeVia.UdcTrbControl();
            this.m_udcTrbMgValue = new LorbeVia.UdcTrbControl();
            this.m_udcTrbGrValue = new LorbeVia.UdcTrbControl();
            this.m_udcTrbYeValue = new LorbeVia.UdcTrbControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblGr
            // 
            this.m_lblGr.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblGr.AutoSize = true;
            this.m_lblGr.Location = new System.Drawing.Point(36, 10);
            this.m_lblGr.Margin = new System.Windows.Forms.Padding(5);
            this.m_lblGr.Name = "m_lblGr";
            this.m_lblGr.Size = new System.Drawing.Size(36, 26);
            this.m_lblGr.TabIndex = 6;
            this.m_lblGr.Text = "Green\r\nCyan";
            this.m_lblGr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblMg
            // 
            this.m_lblMg.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblMg.AutoSize = true;
            this.m_lblMg.Location = new System.Drawing.Point(30, 58);
            this.m_lblMg.Margin = new System.Windows.Forms.Padding(5);
            this.m_lblMg.Name = "m_lblMg";
            this.m_lblMg.Size = new System.Drawing.Size(49, 26);
            this.m_lblMg.TabIndex = 6;
            this.m_lblMg.Text = "Magenta\r\nYellow";
            this.m_lblMg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblCy
            // 
            this.m_lblCy.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblCy.AutoSize = true;
            this.m_lblCy.Location = new System.Drawing.Point(30, 106);
            this.m_lblCy.Margin = new System.Windows.Forms.Padding(5);
            this.m_lblCy.Name = "m_lblCy";
            this.m_lblCy.Size = new System.Drawing.Size(49, 26);
            this.m_lblCy.TabIndex = 6;
            this.m_lblCy.Text = "Cyan\r\nMagenta";
            this.m_lblCy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblYe
            // 
            this.m_lblYe.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblYe.AutoSize = true;
            this.m_lblYe.Location = new System.Drawing.Point(35, 154);
            this.m_lblYe.Margin = new System.Windows.Forms.Padding(5);
            this.m_lblYe.Name = "m_lblYe";
            this.m_lblYe.Size = new System.Drawing.Size(38, 26);
            this.m_lblYe.TabIndex = 6;
            this.m_lblYe.Text = "Yellow\r\nGreen";
            this.m_lblYe.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_chkOnOff
            // 
            this.m_chkOnOff.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_chkOnOff.Checked = true;
            this.m_chkOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkOnOff.Location = new System.Drawing.Point(5, 88);
            this.m_chkOnOff.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkOnOff.Name = "m_chkOnOff";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkOnOff, 4);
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
            this.m_chkAuto.Location = new System.Drawing.Point(267, 84);
            this.m_chkAuto.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkAuto.Name = "m_chkAuto";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkAuto, 4);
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
            this.m_chkOnce.Location = new System.Drawing.Point(327, 84);
            this.m_chkOnce.Margin = new System.Windows.Forms.Padding(5);
            this.m_chkOnce.Name = "m_chkOnce";
            this.tableLayoutPanel1.SetRowSpan(this.m_chkOnce, 4);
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
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbCyValue, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbMgValue, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbGrValue, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_udcTrbYeValue, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.m_chkOnOff, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_chkOnce, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_chkAuto, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblGr, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblMg, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_lblCy, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_lblYe, 1, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(382, 191);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // m_udcTrbCyValue
            // 
            this.m_udcTrbCyValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbCyValue.Label = null;
            this.m_udcTrbCyValue.Location = new System.Drawing.Point(87, 98);
            this.m_udcTrbCyValue.Maximum = 2147483647;
            this.m_udcTrbCyValue.Minimum = 0;
            this.m_udcTrbCyValue.Name = "m_udcTrbCyValue";
            this.m_udcTrbCyValue.Size = new System.Drawing.Size(172, 42);
            this.m_udcTrbCyValue.TabIndex = 9;
            this.m_udcTrbCyValue.Unit = null;
            this.m_udcTrbCyValue.Value = 0;
            this.m_udcTrbCyValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // m_udcTrbMgValue
            // 
            this.m_udcTrbMgValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbMgValue.Label = null;
            this.m_udcTrbMgValue.Location = new System.Drawing.Point(87, 50);
            this.m_udcTrbMgValue.Maximum = 2147483647;
            this.m_udcTrbMgValue.Minimum = 0;
            this.m_udcTrbMgValue.Name = "m_udcTrbMgValue";
            this.m_udcTrbMgValue.Size = new System.Drawing.Size(172, 42);
            this.m_udcTrbMgValue.TabIndex = 8;
            this.m_udcTrbMgValue.Unit = null;
            this.m_udcTrbMgValue.Value = 0;
            this.m_udcTrbMgValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // m_udcTrbGrValue
            // 
            this.m_udcTrbGrValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbGrValue.Label = null;
            this.m_udcTrbGrValue.Location = new System.Drawing.Point(87, 3);
            this.m_udcTrbGrValue.Maximum = 2147483647;
            this.m_udcTrbGrValue.Minimum = 0;
            this.m_udcTrbGrValue.Name = "m_udcTrbGrValue";
            this.m_udcTrbGrValue.Size = new System.Drawing.Size(172, 41);
            this.m_udcTrbGrValue.TabIndex = 7;
            this.m_udcTrbGrValue.Unit = null;
            this.m_udcTrbGrValue.Value = 0;
            this.m_udcTrbGrValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // m_udcTrbYeValue
            // 
            this.m_udcTrbYeValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_udcTrbYeValue.Label = null;
            this.m_udcTrbYeValue.Location = new System.Drawing.Point(87, 146);
            this.m_udcTrbYeValue.Maximum = 2147483647;
            this.m_udcTrbYeValue.Minimum = 0;
            this.m_udcTrbYeValue.Name = "m_udcTrbYeValue";
            this.m_udcTrbYeValue.Size = new System.Drawing.Size(172, 42);
            this.m_udcTrbYeValue.TabIndex = 10;
            this.m_udcTrbYeValue.Unit = null;
            this.m_udcTrbYeValue.Value = 0;
            this.m_udcTrbYeValue.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
            // 
            // WhiteBalanceControlCyMg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(382, 191);
            this.Name = "WhiteBalanceControlCyMg";
            this.Size = new System.Drawing.Size(382, 191);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.CheckBox m_chkAuto;
        protected System.Windows.Forms.CheckBox m_chkOnOff;
        protected System.Windows.Forms.CheckBox m_chkOnce;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected LorbeVia.UdcTrbControl m_udcTrbMgValue;
        protected LorbeVia.UdcTrbControl m_udcTrbGrValue;
        protected LorbeVia.UdcTrbControl m_udcTrbCyValue;
        protected LorbeVia.UdcTrbControl m_udcTrbYeValue;
        private System.Windows.Forms.ImageList m_buttonImageList;
        private System.Windows.Forms.Label m_lblGr;
        private System.Windows.Forms.Label m_lblMg;
        private System.Windows.Forms.Label m_lblCy;
        private System.Windows.Forms.Label m_lblYe;
    }	
}// namespace MiviRio
