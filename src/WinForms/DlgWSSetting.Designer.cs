namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgWSSetting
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.pnlFields = new System.Windows.Forms.TableLayoutPanel();
            this.labSenderName = new System.Windows.Forms.Label();
            this.txtSenderName = new System.Windows.Forms.TextBox();
            this.labSenderMobile = new System.Windows.Forms.Label();
            this.txtSenderMobile = new System.Windows.Forms.TextBox();
            this.labSenderTel = new System.Windows.Forms.Label();
            this.txtSenderTel = new System.Windows.Forms.TextBox();
            this.labSenderCompany = new System.Windows.Forms.Label();
            this.txtSenderCompany = new System.Windows.Forms.TextBox();
            this.labSenderProvince = new System.Windows.Forms.Label();
            this.txtSenderProvince = new System.Windows.Forms.TextBox();
            this.labSenderCity = new System.Windows.Forms.Label();
            this.txtSenderCity = new System.Windows.Forms.TextBox();
            this.labSenderTown = new System.Windows.Forms.Label();
            this.txtSenderTown = new System.Windows.Forms.TextBox();
            this.labSenderAddress = new System.Windows.Forms.Label();
            this.txtSenderAddress = new System.Windows.Forms.TextBox();
            this.labSenderPostCode = new System.Windows.Forms.Label();
            this.txtSenderPostCode = new System.Windows.Forms.TextBox();
            this.labWareKeywords = new System.Windows.Forms.Label();
            this.txtWareKeywords = new System.Windows.Forms.TextBox();
            this.chkAutoFill = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFields
            // 
            this.pnlFields.ColumnCount = 2;
            this.pnlFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlFields.Location = new System.Drawing.Point(8, 8);
            this.pnlFields.Name = "pnlFields";
            this.pnlFields.RowCount = 11;
            this.pnlFields.Size = new System.Drawing.Size(360, 297);
            this.labSenderName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderName.AutoSize = true;
            this.labSenderName.Text = "寄件人：";
            this.txtSenderName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderName.Name = "txtSenderName";
            this.pnlFields.Controls.Add(this.labSenderName, 0, 0);
            this.pnlFields.Controls.Add(this.txtSenderName, 1, 0);
            this.labSenderMobile.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderMobile.AutoSize = true;
            this.labSenderMobile.Text = "手机：";
            this.txtSenderMobile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderMobile.Name = "txtSenderMobile";
            this.pnlFields.Controls.Add(this.labSenderMobile, 0, 1);
            this.pnlFields.Controls.Add(this.txtSenderMobile, 1, 1);
            this.labSenderTel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderTel.AutoSize = true;
            this.labSenderTel.Text = "电话：";
            this.txtSenderTel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderTel.Name = "txtSenderTel";
            this.pnlFields.Controls.Add(this.labSenderTel, 0, 2);
            this.pnlFields.Controls.Add(this.txtSenderTel, 1, 2);
            this.labSenderCompany.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderCompany.AutoSize = true;
            this.labSenderCompany.Text = "单位：";
            this.txtSenderCompany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderCompany.Name = "txtSenderCompany";
            this.pnlFields.Controls.Add(this.labSenderCompany, 0, 3);
            this.pnlFields.Controls.Add(this.txtSenderCompany, 1, 3);
            this.labSenderProvince.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderProvince.AutoSize = true;
            this.labSenderProvince.Text = "省：";
            this.txtSenderProvince.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderProvince.Name = "txtSenderProvince";
            this.pnlFields.Controls.Add(this.labSenderProvince, 0, 4);
            this.pnlFields.Controls.Add(this.txtSenderProvince, 1, 4);
            this.labSenderCity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderCity.AutoSize = true;
            this.labSenderCity.Text = "市：";
            this.txtSenderCity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderCity.Name = "txtSenderCity";
            this.pnlFields.Controls.Add(this.labSenderCity, 0, 5);
            this.pnlFields.Controls.Add(this.txtSenderCity, 1, 5);
            this.labSenderTown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderTown.AutoSize = true;
            this.labSenderTown.Text = "区县：";
            this.txtSenderTown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderTown.Name = "txtSenderTown";
            this.pnlFields.Controls.Add(this.labSenderTown, 0, 6);
            this.pnlFields.Controls.Add(this.txtSenderTown, 1, 6);
            this.labSenderAddress.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderAddress.AutoSize = true;
            this.labSenderAddress.Text = "详细地址：";
            this.txtSenderAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderAddress.Name = "txtSenderAddress";
            this.pnlFields.Controls.Add(this.labSenderAddress, 0, 7);
            this.pnlFields.Controls.Add(this.txtSenderAddress, 1, 7);
            this.labSenderPostCode.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labSenderPostCode.AutoSize = true;
            this.labSenderPostCode.Text = "邮编：";
            this.txtSenderPostCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderPostCode.Name = "txtSenderPostCode";
            this.pnlFields.Controls.Add(this.labSenderPostCode, 0, 8);
            this.pnlFields.Controls.Add(this.txtSenderPostCode, 1, 8);
            this.labWareKeywords.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labWareKeywords.AutoSize = true;
            this.labWareKeywords.Text = "商品关键词：";
            this.txtWareKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtWareKeywords.Name = "txtWareKeywords";
            this.pnlFields.Controls.Add(this.labWareKeywords, 0, 9);
            this.pnlFields.Controls.Add(this.txtWareKeywords, 1, 9);
            this.chkAutoFill.AutoSize = true;
            this.chkAutoFill.Text = "没有识别出寄件人时自动填写";
            this.pnlFields.Controls.Add(this.chkAutoFill, 1, 10);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(188, 313);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 27);
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(280, 313);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 27);
            this.btnCancel.Text = "取消(&C)";
            // 
            // DlgWSSetting
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(376, 349);
            this.Controls.Add(this.pnlFields);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgWSSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "微商打单设置";
            this.Load += new System.EventHandler(this.DlgWSSetting_Load);
            this.pnlFields.ResumeLayout(false);
            this.pnlFields.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel pnlFields;
        private System.Windows.Forms.Label labSenderName;
        private System.Windows.Forms.TextBox txtSenderName;
        private System.Windows.Forms.Label labSenderMobile;
        private System.Windows.Forms.TextBox txtSenderMobile;
        private System.Windows.Forms.Label labSenderTel;
        private System.Windows.Forms.TextBox txtSenderTel;
        private System.Windows.Forms.Label labSenderCompany;
        private System.Windows.Forms.TextBox txtSenderCompany;
        private System.Windows.Forms.Label labSenderProvince;
        private System.Windows.Forms.TextBox txtSenderProvince;
        private System.Windows.Forms.Label labSenderCity;
        private System.Windows.Forms.TextBox txtSenderCity;
        private System.Windows.Forms.Label labSenderTown;
        private System.Windows.Forms.TextBox txtSenderTown;
        private System.Windows.Forms.Label labSenderAddress;
        private System.Windows.Forms.TextBox txtSenderAddress;
        private System.Windows.Forms.Label labSenderPostCode;
        private System.Windows.Forms.TextBox txtSenderPostCode;
        private System.Windows.Forms.Label labWareKeywords;
        private System.Windows.Forms.TextBox txtWareKeywords;
        private System.Windows.Forms.CheckBox chkAutoFill;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
