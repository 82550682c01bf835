namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmCategoryBasic
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labParent = new System.Windows.Forms.Label();
            this.txtParent = new System.Windows.Forms.TextBox();
            this.labName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labTemplate = new System.Windows.Forms.Label();
            this.cmbTemplate = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.labParent.AutoSize = true;
            this.labParent.Location = new System.Drawing.Point(16, 20);
            this.labParent.Text = "上级类别";
            this.txtParent.ReadOnly = true;
            this.txtParent.TabStop = false;
            this.txtParent.Location = new System.Drawing.Point(84, 16);
            this.txtParent.Name = "txtParent";
            this.txtParent.Size = new System.Drawing.Size(190, 21);
            this.labName.AutoSize = true;
            this.labName.Location = new System.Drawing.Point(16, 50);
            this.labName.Text = "类别名称";
            this.txtName.MaxLength = 64;
            this.txtName.Location = new System.Drawing.Point(84, 46);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(190, 21);
            this.txtName.TabIndex = 0;
            this.labTemplate.AutoSize = true;
            this.labTemplate.Location = new System.Drawing.Point(16, 80);
            this.labTemplate.Text = "产品模板";
            this.cmbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTemplate.Location = new System.Drawing.Point(84, 76);
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.Size = new System.Drawing.Size(190, 20);
            this.cmbTemplate.TabIndex = 1;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(118, 118);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(199, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(291, 155);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "类别资料";
            this.Controls.Add(this.labParent);
            this.Controls.Add(this.txtParent);
            this.Controls.Add(this.labName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labTemplate);
            this.Controls.Add(this.cmbTemplate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "FrmCategoryBasic";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected System.Windows.Forms.Label labParent;
        protected System.Windows.Forms.TextBox txtParent;
        protected System.Windows.Forms.Label labName;
        protected System.Windows.Forms.TextBox txtName;
        protected System.Windows.Forms.Label labTemplate;
        protected System.Windows.Forms.ComboBox cmbTemplate;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
    }
}
