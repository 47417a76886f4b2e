namespace LorbeVia
{
    partial class IPv4AddressControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_tbByte1 = new System.Windows.Forms.MaskedTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tbByte0 = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_tbByte2 = new System.Windows.Forms.MaskedTextBox();
            this.m_tbByte3 = new System.Windows.Forms.MaskedTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.m_tbByte1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_tbByte0, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_tbByte2, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_tbByte3, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(131, 26);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // m_tbByte1
            // 
            this.m_tbByte1.AllowPromptAsInput = false;
            this.m_tbByte1.Culture = new System.Globalization.CultureInfo("");
            this.m_tbByte1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_tbByte1.Location = new System.Drawing.Point(34, 3);
            this.m_tbByte1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_tbByte1.Mask = "999";
            this.m_tbByte1.Name = "m_tbByte1";
            this.m_tbByte1.PromptChar = ' ';
            this.m_tbByte1.Size = new System.Drawing.Size(26, 20);
            this.m_tbByte1.TabIndex = 2;
            this.m_tbByte1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_tbByte1.TextChanged += new System.EventHandler(this.OnTextBox_TextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.Location = new System.Drawing.Point(26, 6);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(8, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = ".";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_tbByte0
            // 
            this.m_tbByte0.AllowPromptAsInput = false;
            this.m_tbByte0.Culture = new System.Globalization.CultureInfo("");
            this.m_tbByte0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tbByte0.Location = new System.Drawing.Point(0, 3);
            this.m_tbByte0.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_tbByte0.Mask = "999";
            this.m_tbByte0.Name = "m_tbByte0";
            this.m_tbByte0.PromptChar = ' ';
            this.m_tbByte0.Size = new System.Drawing.Size(26, 20);
            this.m_tbByte0.TabIndex = 0;
            this.m_tbByte0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_tbByte0.TextChanged += new System.EventHandler(this.OnTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.Location = new System.Drawing.Point(60, 6);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(8, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = ".";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.Location = new System.Drawing.Point(94, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(8, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = ".";
            // 
            // m_tbByte2
            // 
            this.m_tbByte2.AllowPromptAsInput = false;
            this.m_tbByte2.Culture = new System.Globalization.CultureInfo("");
            this.m_tbByte2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tbByte2.Location = new System.Drawing.Point(68, 3);
            this.m_tbByte2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_tbByte2.Mask = "999";
            this.m_tbByte2.Name = "m_tbByte2";
            this.m_tbByte2.PromptChar = ' ';
            this.m_tbByte2.Size = new System.Drawing.Size(26, 20);
            this.m_tbByte2.TabIndex = 4;
            this.m_tbByte2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_tbByte2.TextChanged += new System.EventHandler(this.OnTextBox_TextChanged);
            // 
            // m_tbByte3
            // 
            this.m_tbByte3.AllowPromptAsInput = false;
            this.m_tbByte3.Culture = new System.Globalization.CultureInfo("");
            this.m_tbByte3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tbByte3.Location = new System.Drawing.Point(102, 3);
            this.m_tbByte3.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_tbByte3.Mask = "999";
            this.m_tbByte3.Name = "m_tbByte3";
            this.m_tbByte3.PromptChar = ' ';
            this.m_tbByte3.Size = new System.Drawing.Size(29, 20);
            this.m_tbByte3.TabIndex = 6;
            this.m_tbByte3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_tbByte3.TextChanged += new System.EventHandler(this.OnTextBox_TextChanged);
            // 
            // IPv4AddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(131, 26);
            this.Name = "IPv4AddressControl";
            this.Size = new System.Drawing.Size(131, 26);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.MaskedTextBox m_tbByte1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox m_tbByte0;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MaskedTextBox m_tbByte2;
        private System.Windows.Forms.MaskedTextBox m_tbByte3;
    }
}
