namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class DlgInstallCaiNiaoPrint
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Button btnSetup;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtOauthUrl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel btnHelp;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.btnSetup = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.txtOauthUrl = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 2500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// btnSetup
			// 
			this.btnSetup.Location = new System.Drawing.Point(33, 43);
			this.btnSetup.Name = "btnSetup";
			this.btnSetup.Size = new System.Drawing.Size(129, 33);
			this.btnSetup.TabIndex = 0;
			this.btnSetup.Text = "点击安装";
			this.btnSetup.UseVisualStyleBackColor = true;
			this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label2.Location = new System.Drawing.Point(12, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(259, 12);
			this.label2.TabIndex = 13;
			this.label2.Text = "1、检测到本机尚未安装《菜鸟云打印组件》";
			// 
			// txtOauthUrl
			// 
			this.txtOauthUrl.BackColor = System.Drawing.SystemColors.Window;
			this.txtOauthUrl.Location = new System.Drawing.Point(33, 114);
			this.txtOauthUrl.Multiline = true;
			this.txtOauthUrl.Name = "txtOauthUrl";
			this.txtOauthUrl.ReadOnly = true;
			this.txtOauthUrl.Size = new System.Drawing.Size(315, 44);
			this.txtOauthUrl.TabIndex = 1;
			this.txtOauthUrl.Text = "https://cdn-cloudprint.cainiao.com/waybill-print/client/CNPrintSetup.exe";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label1.Location = new System.Drawing.Point(11, 93);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(298, 12);
			this.label1.TabIndex = 11;
			this.label1.Text = "2、如果无法自动安装，请复制下面的链接下载安装";
			// 
			// btnHelp
			// 
			this.btnHelp.AutoSize = true;
			this.btnHelp.Location = new System.Drawing.Point(30, 165);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(315, 14);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.TabStop = true;
			this.btnHelp.Text = "如安装过程中遇到问题，请点击查看菜鸟帮助手册";
			this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
			// 
			// DlgInstallCaiNiaoPrint
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(373, 197);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnSetup);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtOauthUrl);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("宋体", 10F);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgInstallCaiNiaoPrint";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "欢迎使用菜鸟云打印服务";
			this.Load += new System.EventHandler(this.DlgInstallCaiNiaoPrint_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInstallCaiNiaoPrint_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
