namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgWSSetting
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label labMobile;
        private System.Windows.Forms.TextBox txtMobile;
        private System.Windows.Forms.Label labTel;
        private System.Windows.Forms.TextBox txtTel;
        private System.Windows.Forms.Label labCompany;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.Label labProvince;
        private System.Windows.Forms.TextBox txtProvince;
        private System.Windows.Forms.Label labCity;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.Label labTown;
        private System.Windows.Forms.TextBox txtTown;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label labAddress;
        private System.Windows.Forms.Label labPostCode;
        private System.Windows.Forms.TextBox txtPostCode;
        private System.Windows.Forms.Label labKeywords;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.CheckBox chkWareExplainInDialog;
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labMobile = new System.Windows.Forms.Label();
            this.txtMobile = new System.Windows.Forms.TextBox();
            this.labTel = new System.Windows.Forms.Label();
            this.txtTel = new System.Windows.Forms.TextBox();
            this.labCompany = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.labProvince = new System.Windows.Forms.Label();
            this.txtProvince = new System.Windows.Forms.TextBox();
            this.labCity = new System.Windows.Forms.Label();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.labTown = new System.Windows.Forms.Label();
            this.txtTown = new System.Windows.Forms.TextBox();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.labAddress = new System.Windows.Forms.Label();
            this.labPostCode = new System.Windows.Forms.Label();
            this.txtPostCode = new System.Windows.Forms.TextBox();
            this.labKeywords = new System.Windows.Forms.Label();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.chkWareExplainInDialog = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtPostCode);
            this.groupBox1.Controls.Add(this.labPostCode);
            this.groupBox1.Controls.Add(this.labAddress);
            this.groupBox1.Controls.Add(this.txtAddress);
            this.groupBox1.Controls.Add(this.txtTown);
            this.groupBox1.Controls.Add(this.labTown);
            this.groupBox1.Controls.Add(this.txtCity);
            this.groupBox1.Controls.Add(this.labCity);
            this.groupBox1.Controls.Add(this.txtProvince);
            this.groupBox1.Controls.Add(this.labProvince);
            this.groupBox1.Controls.Add(this.txtCompany);
            this.groupBox1.Controls.Add(this.labCompany);
            this.groupBox1.Controls.Add(this.txtTel);
            this.groupBox1.Controls.Add(this.labTel);
            this.groupBox1.Controls.Add(this.txtMobile);
            this.groupBox1.Controls.Add(this.labMobile);
            this.groupBox1.Controls.Add(this.txtName);
            this.groupBox1.Controls.Add(this.labName);
            this.groupBox1.Text = "默认寄件人";
            this.groupBox1.Location = new System.Drawing.Point(12, 10);
            this.groupBox1.Size = new System.Drawing.Size(396, 186);
            this.groupBox1.Name = "groupBox1";
            // 
            // labName
            // 
            this.labName.AutoSize = true;
            this.labName.Text = "姓名";
            this.labName.Location = new System.Drawing.Point(14, 26);
            this.labName.Name = "labName";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(58, 22);
            this.txtName.Size = new System.Drawing.Size(134, 21);
            this.txtName.Name = "txtName";
            // 
            // labMobile
            // 
            this.labMobile.AutoSize = true;
            this.labMobile.Text = "手机";
            this.labMobile.Location = new System.Drawing.Point(206, 26);
            this.labMobile.Name = "labMobile";
            // 
            // txtMobile
            // 
            this.txtMobile.Location = new System.Drawing.Point(250, 22);
            this.txtMobile.Size = new System.Drawing.Size(134, 21);
            this.txtMobile.Name = "txtMobile";
            // 
            // labTel
            // 
            this.labTel.AutoSize = true;
            this.labTel.Text = "电话";
            this.labTel.Location = new System.Drawing.Point(14, 58);
            this.labTel.Name = "labTel";
            // 
            // txtTel
            // 
            this.txtTel.Location = new System.Drawing.Point(58, 54);
            this.txtTel.Size = new System.Drawing.Size(134, 21);
            this.txtTel.Name = "txtTel";
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.Text = "单位";
            this.labCompany.Location = new System.Drawing.Point(206, 58);
            this.labCompany.Name = "labCompany";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(250, 54);
            this.txtCompany.Size = new System.Drawing.Size(134, 21);
            this.txtCompany.Name = "txtCompany";
            // 
            // labProvince
            // 
            this.labProvince.AutoSize = true;
            this.labProvince.Text = "省份";
            this.labProvince.Location = new System.Drawing.Point(14, 90);
            this.labProvince.Name = "labProvince";
            // 
            // txtProvince
            // 
            this.txtProvince.Location = new System.Drawing.Point(58, 86);
            this.txtProvince.Size = new System.Drawing.Size(134, 21);
            this.txtProvince.Name = "txtProvince";
            // 
            // labCity
            // 
            this.labCity.AutoSize = true;
            this.labCity.Text = "城市";
            this.labCity.Location = new System.Drawing.Point(206, 90);
            this.labCity.Name = "labCity";
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(250, 86);
            this.txtCity.Size = new System.Drawing.Size(134, 21);
            this.txtCity.Name = "txtCity";
            // 
            // labTown
            // 
            this.labTown.AutoSize = true;
            this.labTown.Text = "区县";
            this.labTown.Location = new System.Drawing.Point(14, 122);
            this.labTown.Name = "labTown";
            // 
            // txtTown
            // 
            this.txtTown.Location = new System.Drawing.Point(58, 118);
            this.txtTown.Size = new System.Drawing.Size(134, 21);
            this.txtTown.Name = "txtTown";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(58, 150);
            this.txtAddress.Size = new System.Drawing.Size(326, 21);
            this.txtAddress.Name = "txtAddress";
            // 
            // labAddress
            // 
            this.labAddress.AutoSize = true;
            this.labAddress.Text = "地址";
            this.labAddress.Location = new System.Drawing.Point(14, 154);
            this.labAddress.Name = "labAddress";
            // 
            // labPostCode
            // 
            this.labPostCode.AutoSize = true;
            this.labPostCode.Text = "邮编";
            this.labPostCode.Location = new System.Drawing.Point(206, 122);
            this.labPostCode.Name = "labPostCode";
            // 
            // txtPostCode
            // 
            this.txtPostCode.Location = new System.Drawing.Point(250, 118);
            this.txtPostCode.Size = new System.Drawing.Size(134, 21);
            this.txtPostCode.Name = "txtPostCode";
            // 
            // labKeywords
            // 
            this.labKeywords.AutoSize = true;
            this.labKeywords.Text = "商品关键字（逗号分隔）";
            this.labKeywords.Location = new System.Drawing.Point(14, 206);
            this.labKeywords.Name = "labKeywords";
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(14, 224);
            this.txtKeywords.Size = new System.Drawing.Size(394, 40);
            this.txtKeywords.Multiline = true;
            this.txtKeywords.Name = "txtKeywords";
            // 
            // chkWareExplainInDialog
            // 
            this.chkWareExplainInDialog.AutoSize = true;
            this.chkWareExplainInDialog.Text = "点击商品清单时弹框编辑";
            this.chkWareExplainInDialog.Location = new System.Drawing.Point(14, 272);
            this.chkWareExplainInDialog.Name = "chkWareExplainInDialog";
            // 
            // btnOK
            // 
            this.btnOK.Text = "保存(&S)";
            this.btnOK.Location = new System.Drawing.Point(236, 298);
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Location = new System.Drawing.Point(328, 298);
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // DlgWSSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 336);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkWareExplainInDialog);
            this.Controls.Add(this.txtKeywords);
            this.Controls.Add(this.labKeywords);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgWSSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "微商打单设置";
            this.Load += new System.EventHandler(this.DlgWSSetting_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
