namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgLabelAttr
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labFont;
        private System.Windows.Forms.Button btnFont;
        private System.Windows.Forms.CheckBox chkCodebar;
        private System.Windows.Forms.CheckBox chkSingleLine;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labFont = new System.Windows.Forms.Label();
            this.btnFont = new System.Windows.Forms.Button();
            this.chkCodebar = new System.Windows.Forms.CheckBox();
            this.chkSingleLine = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "文字";
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Name = "label1";
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(80, 14);
            this.txtValue.Size = new System.Drawing.Size(240, 40);
            this.txtValue.Multiline = true;
            this.txtValue.Name = "txtValue";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "字体";
            this.label2.Location = new System.Drawing.Point(14, 66);
            this.label2.Name = "label2";
            // 
            // labFont
            // 
            this.labFont.Location = new System.Drawing.Point(80, 66);
            this.labFont.Size = new System.Drawing.Size(180, 14);
            this.labFont.Name = "labFont";
            // 
            // btnFont
            // 
            this.btnFont.Text = "字体...";
            this.btnFont.Location = new System.Drawing.Point(266, 61);
            this.btnFont.Size = new System.Drawing.Size(54, 23);
            this.btnFont.Name = "btnFont";
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // chkCodebar
            // 
            this.chkCodebar.AutoSize = true;
            this.chkCodebar.Text = "打印为条码";
            this.chkCodebar.Location = new System.Drawing.Point(80, 92);
            this.chkCodebar.Name = "chkCodebar";
            // 
            // chkSingleLine
            // 
            this.chkSingleLine.AutoSize = true;
            this.chkSingleLine.Text = "单行显示";
            this.chkSingleLine.Location = new System.Drawing.Point(200, 92);
            this.chkSingleLine.Visible = false;
            this.chkSingleLine.Name = "chkSingleLine";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "宽(毫米)";
            this.label3.Location = new System.Drawing.Point(14, 124);
            this.label3.Name = "label3";
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(80, 120);
            this.numWidth.Size = new System.Drawing.Size(80, 21);
            this.numWidth.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.numWidth.DecimalPlaces = 0;
            this.numWidth.Name = "numWidth";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Text = "高(毫米)";
            this.label4.Location = new System.Drawing.Point(176, 124);
            this.label4.Name = "label4";
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(240, 120);
            this.numHeight.Size = new System.Drawing.Size(80, 21);
            this.numHeight.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.numHeight.DecimalPlaces = 0;
            this.numHeight.Name = "numHeight";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Text = "宽为 0 时自动大小";
            this.label5.Location = new System.Drawing.Point(80, 148);
            this.label5.Name = "label5";
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Location = new System.Drawing.Point(150, 172);
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Location = new System.Drawing.Point(240, 172);
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // DlgLabelAttr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 210);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numHeight);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkSingleLine);
            this.Controls.Add(this.chkCodebar);
            this.Controls.Add(this.btnFont);
            this.Controls.Add(this.labFont);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgLabelAttr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "标签属性";
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
