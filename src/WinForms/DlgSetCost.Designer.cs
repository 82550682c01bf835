namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgSetCost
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
            this.label1 = new System.Windows.Forms.Label();
            this.labStock = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labOldCost = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCost = new FormatTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.labMoney = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 20);
            this.label1.Text = "当前库存";
            this.labStock.AutoSize = true;
            this.labStock.Location = new System.Drawing.Point(90, 20);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 46);
            this.label2.Text = "原成本价";
            this.labOldCost.AutoSize = true;
            this.labOldCost.Location = new System.Drawing.Point(90, 46);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 72);
            this.label3.Text = "新成本价";
            this.txtCost.Match = "num+";
            this.txtCost.MatchMessage = "请输入数字";
            this.txtCost.Location = new System.Drawing.Point(90, 68);
            this.txtCost.Name = "txtCost";
            this.txtCost.Size = new System.Drawing.Size(120, 21);
            this.txtCost.TabIndex = 0;
            this.txtCost.TextChanged += new System.EventHandler(this.txtCost_TextChanged);
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 100);
            this.label4.Text = "库存金额";
            this.labMoney.AutoSize = true;
            this.labMoney.Location = new System.Drawing.Point(90, 100);
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(104, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(185, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消(&C)";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(280, 166);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "重设成本";
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labStock);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labOldCost);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtCost);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labMoney);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "DlgSetCost";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labStock;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labOldCost;
        private System.Windows.Forms.Label label3;
        private FormatTextBox txtCost;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labMoney;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
