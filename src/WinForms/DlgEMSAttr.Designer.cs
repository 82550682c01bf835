namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgEMSAttr
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPicPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtApplyTo;
        private System.Windows.Forms.Button btnApplyTo;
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
            this.txtName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPicPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtApplyTo = new System.Windows.Forms.TextBox();
            this.btnApplyTo = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "模板名称";
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Name = "label1";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(80, 14);
            this.txtName.Size = new System.Drawing.Size(240, 21);
            this.txtName.Name = "txtName";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "宽(厘米)";
            this.label2.Location = new System.Drawing.Point(14, 50);
            this.label2.Name = "label2";
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(80, 46);
            this.numWidth.Size = new System.Drawing.Size(80, 21);
            this.numWidth.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.numWidth.DecimalPlaces = 1;
            this.numWidth.Increment = new decimal(new int[] {1, 0, 0, 65536});
            this.numWidth.Name = "numWidth";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "高(厘米)";
            this.label3.Location = new System.Drawing.Point(176, 50);
            this.label3.Name = "label3";
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(240, 46);
            this.numHeight.Size = new System.Drawing.Size(80, 21);
            this.numHeight.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.numHeight.DecimalPlaces = 1;
            this.numHeight.Increment = new decimal(new int[] {1, 0, 0, 65536});
            this.numHeight.Name = "numHeight";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Text = "底图";
            this.label4.Location = new System.Drawing.Point(14, 82);
            this.label4.Name = "label4";
            // 
            // txtPicPath
            // 
            this.txtPicPath.Location = new System.Drawing.Point(80, 78);
            this.txtPicPath.Size = new System.Drawing.Size(190, 21);
            this.txtPicPath.Name = "txtPicPath";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Text = "...";
            this.btnBrowse.Location = new System.Drawing.Point(276, 77);
            this.btnBrowse.Size = new System.Drawing.Size(44, 23);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Text = "适用快递";
            this.label5.Location = new System.Drawing.Point(14, 114);
            this.label5.Name = "label5";
            // 
            // txtApplyTo
            // 
            this.txtApplyTo.Location = new System.Drawing.Point(80, 110);
            this.txtApplyTo.Size = new System.Drawing.Size(190, 21);
            this.txtApplyTo.ReadOnly = true;
            this.txtApplyTo.Name = "txtApplyTo";
            // 
            // btnApplyTo
            // 
            this.btnApplyTo.Text = "选择";
            this.btnApplyTo.Location = new System.Drawing.Point(276, 109);
            this.btnApplyTo.Size = new System.Drawing.Size(44, 23);
            this.btnApplyTo.Name = "btnApplyTo";
            this.btnApplyTo.Click += new System.EventHandler(this.btnApplyTo_Click);
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Location = new System.Drawing.Point(150, 156);
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Location = new System.Drawing.Point(240, 156);
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // DlgEMSAttr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 200);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApplyTo);
            this.Controls.Add(this.txtApplyTo);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtPicPath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numHeight);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgEMSAttr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新建快递单模板";
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
