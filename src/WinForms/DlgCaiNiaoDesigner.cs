/*
 * Shows and saves the print options for one CaiNiao waybill template. Callers set CpName,
 * Template, TemplateFile, AppKey and Printer before showing it. On load, the controls are filled
 * from Template and UserSetting. The design button opens either a local custom-template form or
 * the cloud-print templates page, then closes the dialog with OK. The configuration button asks
 * the local CaiNiao print component to open its printer settings. Every close, whatever the
 * button, writes the template option to a per-organisation file and persists three user settings,
 * so TemplateFile must be set whenever Template is.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Entities;
using System.Drawing;
using System.Data.SqlClient;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgCaiNiaoDesigner : Form
    {
        private string cpCode = string.Empty;
        public string CpCode
        {
            get { return cpCode; }
            set { cpCode = value; }
        }


        private string cpName = string.Empty;
        public string CpName
        {
            get { return cpName; }
            set { cpName = value; }
        }

        CaiNiaoPrintSetting template = null;
        public CaiNiaoPrintSetting Template
        {
            get { return template; }
            set { template = value; }
        }

        /// <summary>
        /// Template file name ending in ".cnt", from which the per-organisation save path is
        /// derived on closing.
        /// </summary>
        private string templateFile;
        public string TemplateFile
        {
            get { return templateFile; }
            set { templateFile = value; }
        }

        /// <summary>
        /// The value "AL" selects the local custom-template form; any other value is put into the
        /// cloud-print URL query.
        /// </summary>
        private string appKey = string.Empty;
        public string AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }


        /// <summary>
        /// Printer name inserted into the printerConfig command sent to the print component.
        /// </summary>
        private string printer = string.Empty;
        public string Printer
        {
            get { return printer; }
            set { printer = value; }
        }

        /// <summary>
        /// Set to true whenever the design button is clicked, so the caller can read it after
        /// ShowDialog returns.
        /// </summary>
        private bool hadDesignTemplate = false;
        public bool HadDesignTemplate
        {
            get { return hadDesignTemplate; }
            set { hadDesignTemplate = value; }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox chkOrderWareExplainBreak;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnConfing;
        private System.Windows.Forms.CheckBox chkCNPrintLimit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown txtCNPrintLimit;
        private System.Windows.Forms.CheckBox chkUseLocalSenderInfoForCaiNiao;
        private System.Windows.Forms.Label label100;
        private System.Windows.Forms.Label label47;
        private FormatTextBox txtGoodsDescription;

        public DlgCaiNiaoDesigner()
        {
            InitializeComponent();

            this.Disposed += new EventHandler(DlgCaiNiaoDesigner_Disposed);
        }
        private void Form2_Load(object sender, EventArgs e)
        {
            // Without operation 1404 only the design button is disabled; the options stay editable
            // and are still saved on close.
            if (!Utility.CheckOperation(1404))
            {
                btnSave.Enabled = false;
            }
            // NumericUpDown throws ArgumentOutOfRangeException if the stored limit lies outside
            // the designer range of 1 to 9999.
            txtCNPrintLimit.Value = UserSetting.CNPrintLimit;
            InitTemplate();
        }

        private void InitTemplate()
        {
            // With no template, the caption keeps its designer text and the line-break checkbox
            // stays unchecked; the user settings are still loaded.
            if (Template != null)
            {
                this.Text = this.Template.TemplateName + " - " + CpName;
                chkOrderWareExplainBreak.Checked = Template.OrderWareExplainBreak;
            }
            chkUseLocalSenderInfoForCaiNiao.Checked = UserSetting.UseLocalSenderInfoForCaiNiao;
            txtGoodsDescription.Text = UserSetting.GoodsDescription;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {

            if ("AL".Equals(AppKey))
            {
                new FrmCustomTemplates() { Platform = "AL", PlatformName = "阿里电子面单" }.ShowDialog(this);
            }
            else
            {
                Utility.OpenWebUrl(
                string.Format("https://cloudprint.cainiao.com/cloudprint/templates.htm?identity=seller&appKey={0}",
                AppKey));
            }
            // Set whether or not the user actually designs anything; setting DialogResult closes
            // the modal dialog, which runs the FormClosing save.
            HadDesignTemplate = true;
            DialogResult = DialogResult.OK;

        }

        private void btnConfing_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from loading the library, testing the connection or sending is
                // swallowed, so the instruction message below always appears.
                CainiaoPrinterManager.InitLibrary();
                if (CainiaoPrinterManager.TestConnect())
                {
                    // The command is built as a JSON string; requestID uses the "N" GUID format,
                    // 32 hex digits without hyphens.
                    CainiaoPrinterManager.Send("{\"cmd\":\"printerConfig\",\"printer\":\"" + Printer + "\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}");
                }
            }
            catch (Exception)
            {
            }

            MessageBox.Show("请打开菜鸟打印组件,点菜单:打印机--》打印选项 进行设置.");
        }

        private void DlgCaiNiaoDesigner_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        private void DlgCaiNiaoDesigner_Disposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every close path (design button, close box, Alt+F4), so the settings are saved
        /// even when nothing was designed.
        /// </summary>
        private void DlgCaiNiaoDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Template != null)
            {
                Template.OrderWareExplainBreak = chkOrderWareExplainBreak.Checked;
                // Every ".cnt" in the name is replaced; for example, "a.cnt" with OrganId 5
                // becomes "a_5.cnt" under the Reports folder beside the executable.
                string templateFile = this.TemplateFile.Replace(".cnt", "_" + Utility.Ticket.OrganId + ".cnt");
                string appPath = Application.StartupPath + "/Reports/" + templateFile;
                try
                {
                    // A save failure is only logged, so the dialog still closes and the user
                    // settings below are still stored.
                    Template.SaveTo(appPath);
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            // The decimal Value goes through a string to int; for example, 10 becomes "10", then
            // 10. The 1 to 9999 range always fits an int.
            UserSetting.CNPrintLimit = int.Parse(txtCNPrintLimit.Value + "");
            UserSetting.SaveSettingValue("CNPrintLimit", UserSetting.CNPrintLimit);

            UserSetting.UseLocalSenderInfoForCaiNiao = chkUseLocalSenderInfoForCaiNiao.Checked;
            UserSetting.SaveSettingValue("UseLocalSenderInfoForCaiNiao", UserSetting.UseLocalSenderInfoForCaiNiao);

            UserSetting.GoodsDescription = txtGoodsDescription.Text;
            UserSetting.SaveSettingValue("GoodsDescription", UserSetting.GoodsDescription);

        }

        /// <summary>
        /// Grouping cannot be turned off: unchecking shows the warning and re-checks the box. The
        /// second CheckedChanged sees Checked true, so it does not loop.
        /// </summary>
        private void chkCNPrintLimit_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkCNPrintLimit.Checked)
            {
                MessageBox.Show("为了避免打印机发热，须使用任务分组。");
                chkCNPrintLimit.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: grouping starts checked with a default limit of 10, and Load and
        /// FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSave = new System.Windows.Forms.Button();
            this.chkOrderWareExplainBreak = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtCNPrintLimit = new System.Windows.Forms.NumericUpDown();
            this.chkCNPrintLimit = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnConfing = new System.Windows.Forms.Button();
            this.chkUseLocalSenderInfoForCaiNiao = new System.Windows.Forms.CheckBox();
            this.label100 = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.txtGoodsDescription = new FormatTextBox();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCNPrintLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(24, 24);
            this.btnSave.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnSave.Size = new System.Drawing.Size(458, 68);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "菜鸟云模板设计(&D)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkOrderWareExplainBreak
            // 
            this.chkOrderWareExplainBreak.AutoSize = true;
            this.chkOrderWareExplainBreak.Location = new System.Drawing.Point(22, 88);
            this.chkOrderWareExplainBreak.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkOrderWareExplainBreak.Name = "chkOrderWareExplainBreak";
            this.chkOrderWareExplainBreak.Size = new System.Drawing.Size(330, 28);
            this.chkOrderWareExplainBreak.TabIndex = 0;
            this.chkOrderWareExplainBreak.Text = "物件说明里，每行一条商品";
            this.chkOrderWareExplainBreak.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label47);
            this.groupBox3.Controls.Add(this.txtGoodsDescription);
            this.groupBox3.Controls.Add(this.txtCNPrintLimit);
            this.groupBox3.Controls.Add(this.chkCNPrintLimit);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.btnConfing);
            this.groupBox3.Controls.Add(this.chkUseLocalSenderInfoForCaiNiao);
            this.groupBox3.Controls.Add(this.chkOrderWareExplainBreak);
            this.groupBox3.Controls.Add(this.label100);
            this.groupBox3.Location = new System.Drawing.Point(24, 118);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox3.Size = new System.Drawing.Size(458, 332);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "打印选项";
            // 
            // txtCNPrintLimit
            // 
            this.txtCNPrintLimit.Location = new System.Drawing.Point(280, 126);
            this.txtCNPrintLimit.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtCNPrintLimit.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.txtCNPrintLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtCNPrintLimit.Name = "txtCNPrintLimit";
            this.txtCNPrintLimit.Size = new System.Drawing.Size(80, 35);
            this.txtCNPrintLimit.TabIndex = 5;
            this.txtCNPrintLimit.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // chkCNPrintLimit
            // 
            this.chkCNPrintLimit.AutoSize = true;
            this.chkCNPrintLimit.Checked = true;
            this.chkCNPrintLimit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCNPrintLimit.Location = new System.Drawing.Point(22, 130);
            this.chkCNPrintLimit.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkCNPrintLimit.Name = "chkCNPrintLimit";
            this.chkCNPrintLimit.Size = new System.Drawing.Size(378, 28);
            this.chkCNPrintLimit.TabIndex = 18;
            this.chkCNPrintLimit.Text = "打印任务分组，每组        单";
            this.chkCNPrintLimit.UseVisualStyleBackColor = true;
            this.chkCNPrintLimit.CheckedChanged += new System.EventHandler(this.chkCNPrintLimit_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 88);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 24);
            this.label1.TabIndex = 16;
            // 
            // btnConfing
            // 
            this.btnConfing.Location = new System.Drawing.Point(22, 237);
            this.btnConfing.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.btnConfing.Name = "btnConfing";
            this.btnConfing.Size = new System.Drawing.Size(384, 68);
            this.btnConfing.TabIndex = 15;
            this.btnConfing.Text = "偏移设置与打印选项(&S)";
            this.btnConfing.UseVisualStyleBackColor = true;
            this.btnConfing.Click += new System.EventHandler(this.btnConfing_Click);
            // 
            // chkUseLocalSenderInfoForCaiNiao
            // 
            this.chkUseLocalSenderInfoForCaiNiao.AutoSize = true;
            this.chkUseLocalSenderInfoForCaiNiao.Location = new System.Drawing.Point(22, 44);
            this.chkUseLocalSenderInfoForCaiNiao.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkUseLocalSenderInfoForCaiNiao.Name = "chkUseLocalSenderInfoForCaiNiao";
            this.chkUseLocalSenderInfoForCaiNiao.Size = new System.Drawing.Size(354, 28);
            this.chkUseLocalSenderInfoForCaiNiao.TabIndex = 0;
            this.chkUseLocalSenderInfoForCaiNiao.Text = "使用银狐里的寄件(发货)地址";
            this.chkUseLocalSenderInfoForCaiNiao.UseVisualStyleBackColor = true;
            // 
            // label100
            // 
            this.label100.AutoSize = true;
            this.label100.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label100.Location = new System.Drawing.Point(251, 182);
            this.label100.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label100.Name = "label100";
            this.label100.Size = new System.Drawing.Size(190, 24);
            this.label100.TabIndex = 20;
            this.label100.Text = "(如:服装，水果)";
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(18, 182);
            this.label47.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(82, 24);
            this.label47.TabIndex = 19;
            this.label47.Text = "托寄物";
            // 
            // txtGoodsDescription
            // 
            this.txtGoodsDescription.Location = new System.Drawing.Point(103, 176);
            this.txtGoodsDescription.Margin = new System.Windows.Forms.Padding(6);
            this.txtGoodsDescription.Match = "";
            this.txtGoodsDescription.MatchMessage = "格式错误，请重输";
            this.txtGoodsDescription.MustInput = false;
            this.txtGoodsDescription.Name = "txtGoodsDescription";
            this.txtGoodsDescription.NoInputMessage = "请输入";
            this.txtGoodsDescription.Size = new System.Drawing.Size(146, 35);
            this.txtGoodsDescription.TabIndex = 21;
            // 
            // DlgCaiNiaoDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 480);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnSave);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCaiNiaoDesigner";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "菜鸟电子面单模板设计 - ";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgCaiNiaoDesigner_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgCaiNiaoDesigner_FormClosing);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCNPrintLimit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
