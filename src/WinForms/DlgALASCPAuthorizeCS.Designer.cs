namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgALASCPAuthorizeCS
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnBegin;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private FormatTextBox txtAuthCode;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;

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
            this.components = new System.ComponentModel.Container();
            this.btnBegin = new System.Windows.Forms.Button();
            this.labMessage = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtAuthCode = new FormatTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBegin
            // 
            this.btnBegin.Location = new System.Drawing.Point(59, 43);
            this.btnBegin.Name = "btnBegin";
            this.btnBegin.Size = new System.Drawing.Size(208, 37);
            this.btnBegin.TabIndex = 0;
            this.btnBegin.Text = "登录阿里淘工厂，获取授权码(&G)";
            this.btnBegin.UseVisualStyleBackColor = true;
            this.btnBegin.Click += new System.EventHandler(this.btnBegin_Click);
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Font = new System.Drawing.Font("宋体", 10F);
            this.labMessage.ForeColor = System.Drawing.Color.DarkRed;
            this.labMessage.Location = new System.Drawing.Point(14, 18);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(252, 14);
            this.labMessage.TabIndex = 10;
            this.labMessage.Text = "请用店铺\"{0}\"登录，对应用进行授权！";
            // 
            // timer1
            // 
            this.timer1.Interval = 1500;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 89);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "第二步：输入所得到的授权码：";
            // 
            // btnOK
            // 
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(35, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(130, 37);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定授权(&A)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnBegin);
            this.groupBox1.Controls.Add(this.btnCopy);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(6, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(345, 162);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(284, 107);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(52, 42);
            this.btnCopy.TabIndex = 0;
            this.btnCopy.Text = "粘贴";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "第一步：";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(182, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(130, 37);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取 消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtAuthCode
            // 
            this.txtAuthCode.Location = new System.Drawing.Point(19, 107);
            this.txtAuthCode.Match = "";
            this.txtAuthCode.MatchMessage = "格式错误，请重输";
            this.txtAuthCode.Multiline = true;
            this.txtAuthCode.MustInput = false;
            this.txtAuthCode.Name = "txtAuthCode";
            this.txtAuthCode.NoInputMessage = "请输入";
            this.txtAuthCode.Size = new System.Drawing.Size(269, 43);
            this.txtAuthCode.TabIndex = 1;
            this.txtAuthCode.TextChanged += new System.EventHandler(this.txtAuthCode_TextChanged);
            // 
            // DlgALASCPAuthorizeCS
            // 
            this.AcceptButton = this.btnBegin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(361, 215);
            this.Controls.Add(this.txtAuthCode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Icon = Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgALASCPAuthorizeCS";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "银狐库存管家 - 请您授权";
            this.Load += new System.EventHandler(this.DlgALASCPAuthorizeCS_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
