namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgTopOrderDecrypt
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
            this.components = new System.ComponentModel.Container();
            this.btnDecrypt = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.txtPage = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labProgressMsg = new System.Windows.Forms.Label();
            this.labProgress = new System.Windows.Forms.Label();
            this.pnlDecrypting = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCopy = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labTitle = new System.Windows.Forms.Label();
            this.pnlAlert = new System.Windows.Forms.Panel();
            this.pnlDecrypting.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlAlert.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDecrypt
            // 
            this.btnDecrypt.Location = new System.Drawing.Point(78, 144);
            this.btnDecrypt.Name = "btnDecrypt";
            this.btnDecrypt.Size = new System.Drawing.Size(372, 54);
            this.btnDecrypt.TabIndex = 0;
            this.btnDecrypt.Text = "已知晓，继续打开网页端解密";
            this.btnDecrypt.UseVisualStyleBackColor = true;
            this.btnDecrypt.Click += new System.EventHandler(this.btnDecrypt_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // txtPage
            // 
            this.txtPage.BackColor = System.Drawing.SystemColors.Window;
            this.txtPage.Location = new System.Drawing.Point(13, 194);
            this.txtPage.Name = "txtPage";
            this.txtPage.ReadOnly = true;
            this.txtPage.Size = new System.Drawing.Size(647, 35);
            this.txtPage.TabIndex = 1;
            this.txtPage.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 46);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(462, 26);
            this.progressBar1.TabIndex = 2;
            // 
            // labProgressMsg
            // 
            this.labProgressMsg.AutoSize = true;
            this.labProgressMsg.Location = new System.Drawing.Point(11, 83);
            this.labProgressMsg.Name = "labProgressMsg";
            this.labProgressMsg.Size = new System.Drawing.Size(466, 24);
            this.labProgressMsg.TabIndex = 3;
            this.labProgressMsg.Text = "如长时间无响应，请查看网页是否正常运行";
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(483, 46);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(46, 24);
            this.labProgress.TabIndex = 4;
            this.labProgress.Text = "0/0";
            // 
            // pnlDecrypting
            // 
            this.pnlDecrypting.Controls.Add(this.label4);
            this.pnlDecrypting.Controls.Add(this.btnCopy);
            this.pnlDecrypting.Controls.Add(this.progressBar1);
            this.pnlDecrypting.Controls.Add(this.txtPage);
            this.pnlDecrypting.Controls.Add(this.labProgress);
            this.pnlDecrypting.Controls.Add(this.labProgressMsg);
            this.pnlDecrypting.Location = new System.Drawing.Point(10, 20);
            this.pnlDecrypting.Name = "pnlDecrypting";
            this.pnlDecrypting.Size = new System.Drawing.Size(688, 240);
            this.pnlDecrypting.TabIndex = 5;
            this.pnlDecrypting.TabStop = false;
            this.pnlDecrypting.Text = "正在进行网页端解密";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 124);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(178, 24);
            this.label4.TabIndex = 6;
            this.label4.Text = "如没有弹出网页";
            // 
            // btnCopy
            // 
            this.btnCopy.AutoSize = true;
            this.btnCopy.Location = new System.Drawing.Point(12, 161);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(298, 24);
            this.btnCopy.TabIndex = 5;
            this.btnCopy.TabStop = true;
            this.btnCopy.Text = "点击复制网址手动打开网页";
            this.btnCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCopy_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(234)))));
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnDecrypt);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(679, 240);
            this.panel1.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F);
            this.label3.Location = new System.Drawing.Point(76, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(586, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = "2.请遵守《数据安全法》和平台管控要求，禁止泄漏。";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F);
            this.label2.Location = new System.Drawing.Point(75, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(538, 24);
            this.label2.TabIndex = 2;
            this.label2.Text = "1.通过网页端进行解密，将会消耗店铺解密额度。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_eye24;
            this.pictureBox1.Location = new System.Drawing.Point(14, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(54, 47);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.labTitle.Location = new System.Drawing.Point(74, 13);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(418, 30);
            this.labTitle.TabIndex = 0;
            this.labTitle.Text = "发现{0}个淘宝/天猫加密订单";
            // 
            // pnlAlert
            // 
            this.pnlAlert.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.pnlAlert.Controls.Add(this.panel1);
            this.pnlAlert.Location = new System.Drawing.Point(10, 10);
            this.pnlAlert.Name = "pnlAlert";
            this.pnlAlert.Padding = new System.Windows.Forms.Padding(2);
            this.pnlAlert.Size = new System.Drawing.Size(683, 244);
            this.pnlAlert.TabIndex = 7;
            // 
            // DlgTopOrderDecrypt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 284);
            this.Controls.Add(this.pnlDecrypting);
            this.Controls.Add(this.pnlAlert);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgTopOrderDecrypt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "淘宝/天猫订单解密等待";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgTopOrderDecrypt_FormClosed);
            this.pnlDecrypting.ResumeLayout(false);
            this.pnlDecrypting.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlAlert.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnDecrypt;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox txtPage;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labProgressMsg;
        private System.Windows.Forms.Label labProgress;
        private System.Windows.Forms.GroupBox pnlDecrypting;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlAlert;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel btnCopy;
    }
}
