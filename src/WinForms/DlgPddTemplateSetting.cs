/*
 * A settings dialog for an electronic waybill template. On load it fills its controls from the
 * caller-supplied TemplateSetting and from UserSetting, and on every close it writes them back.
 * The caller sets CpName, TemplateSetting and TemplateFile before showing it. The design button
 * opens a web page, then sets HadDesignTemplate and DialogResult to OK, which closes a modally
 * shown dialog. Closing saves the template to a per-organisation copy under the Reports folder,
 * then persists the print grouping size, the sender-address choice and the goods description
 * through UserSetting.SaveSettingValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Evmenia.DranoNo.Windows.Reports.WLB;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgPddTemplateSetting : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox chkOrderWareExplainBreak;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnConfing;
        private System.Windows.Forms.CheckBox chkCNPrintLimit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown txtCNPrintLimit;
        private System.Windows.Forms.CheckBox chkUseLocalSenderInfoForCaiNiao;
        private System.Windows.Forms.Label label47;
        private FormatTextBox txtGoodsDescription;
        private Label label100;

        #region 变量定义

        private string cpCode = string.Empty;
        private string cpName = string.Empty;
        /// <summary>
        /// Supplied by the caller. When null, the title and the line-break option keep their
        /// designer defaults, and nothing is saved to a template file on close.
        /// </summary>
        private CaiNiaoPrintSetting templateSetting;
        /// <summary>
        /// A relative file name ending in .cnt, from which closing derives the
        /// organisation-specific file.
        /// </summary>
        private string templateFile;
        private string printer = string.Empty;
        private bool hadDesignTemplate;

        #endregion

        #region 属性

        public string CpCode
        {
            get { return cpCode; }
            set { cpCode = value; }
        }

        public string CpName
        {
            get { return cpName; }
            set { cpName = value; }
        }

        public CaiNiaoPrintSetting TemplateSetting
        {
            get { return this.templateSetting; }
            set { this.templateSetting = value; }
        }

        public string TemplateFile
        {
            get { return templateFile; }
            set { templateFile = value; }
        }

        public string Printer
        {
            get { return printer; }
            set { printer = value; }
        }

        /// <summary>
        /// Only the design button sets this to true, so the caller can tell whether the design page
        /// was opened.
        /// </summary>
        public bool HadDesignTemplate { get => hadDesignTemplate; set => hadDesignTemplate = value; }
        #endregion



        #region 构造函数

        public DlgPddTemplateSetting()
        {
            InitializeComponent();
            this.Disposed += new EventHandler(DlgPddTemplateSetting_Disposed);
        }

        #endregion

        #region 窗体设计

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.label47 = new System.Windows.Forms.Label();
            this.txtGoodsDescription = new FormatTextBox();
            this.label100 = new System.Windows.Forms.Label();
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
            this.btnSave.Text = "拼多多云模板设计(&D)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkOrderWareExplainBreak
            // 
            this.chkOrderWareExplainBreak.AutoSize = true;
            this.chkOrderWareExplainBreak.Location = new System.Drawing.Point(24, 84);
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
            this.groupBox3.Controls.Add(this.label100);
            this.groupBox3.Controls.Add(this.txtCNPrintLimit);
            this.groupBox3.Controls.Add(this.chkCNPrintLimit);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.btnConfing);
            this.groupBox3.Controls.Add(this.chkUseLocalSenderInfoForCaiNiao);
            this.groupBox3.Controls.Add(this.chkOrderWareExplainBreak);
            this.groupBox3.Location = new System.Drawing.Point(24, 118);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.groupBox3.Size = new System.Drawing.Size(458, 302);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "打印选项";
            // 
            // txtCNPrintLimit
            // 
            this.txtCNPrintLimit.Location = new System.Drawing.Point(282, 122);
            this.txtCNPrintLimit.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtCNPrintLimit.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.txtCNPrintLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.txtCNPrintLimit.Name = "txtCNPrintLimit";
            this.txtCNPrintLimit.Size = new System.Drawing.Size(80, 35);
            this.txtCNPrintLimit.TabIndex = 5;
            this.txtCNPrintLimit.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // chkCNPrintLimit
            // 
            this.chkCNPrintLimit.AutoSize = true;
            this.chkCNPrintLimit.Checked = true;
            this.chkCNPrintLimit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCNPrintLimit.Location = new System.Drawing.Point(24, 126);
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
            this.btnConfing.Location = new System.Drawing.Point(24, 222);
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
            this.chkUseLocalSenderInfoForCaiNiao.Location = new System.Drawing.Point(24, 40);
            this.chkUseLocalSenderInfoForCaiNiao.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkUseLocalSenderInfoForCaiNiao.Name = "chkUseLocalSenderInfoForCaiNiao";
            this.chkUseLocalSenderInfoForCaiNiao.Size = new System.Drawing.Size(354, 28);
            this.chkUseLocalSenderInfoForCaiNiao.TabIndex = 0;
            this.chkUseLocalSenderInfoForCaiNiao.Text = "使用银狐里的寄件(发货)地址";
            this.chkUseLocalSenderInfoForCaiNiao.UseVisualStyleBackColor = true;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(18, 173);
            this.label47.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(82, 24);
            this.label47.TabIndex = 22;
            this.label47.Text = "托寄物";
            // 
            // txtGoodsDescription
            // 
            this.txtGoodsDescription.Location = new System.Drawing.Point(103, 167);
            this.txtGoodsDescription.Margin = new System.Windows.Forms.Padding(6);
            this.txtGoodsDescription.Match = "";
            this.txtGoodsDescription.MatchMessage = "格式错误，请重输";
            this.txtGoodsDescription.MustInput = false;
            this.txtGoodsDescription.Name = "txtGoodsDescription";
            this.txtGoodsDescription.NoInputMessage = "请输入";
            this.txtGoodsDescription.Size = new System.Drawing.Size(146, 35);
            this.txtGoodsDescription.TabIndex = 24;
            // 
            // label100
            // 
            this.label100.AutoSize = true;
            this.label100.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label100.Location = new System.Drawing.Point(251, 173);
            this.label100.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label100.Name = "label100";
            this.label100.Size = new System.Drawing.Size(190, 24);
            this.label100.TabIndex = 23;
            this.label100.Text = "(如:服装，水果)";
            // 
            // DlgPddTemplateSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 451);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnSave);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgPddTemplateSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "拼多多电子面单模板设计 - ";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgPddTemplateSetting_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgPddTemplateSetting_FormClosing);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCNPrintLimit)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region 窗口加载

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void Form2_Load(object sender, System.EventArgs e)
        {
            // Without operation permission 1404 the design button is disabled, but the rest of the
            // dialog still loads and saves.
            if (!Utility.CheckOperation(1404))
            {
                this.btnSave.Enabled = false;
            }

            // NumericUpDown throws if the stored value lies outside its range of 1 to 9999, so
            // UserSetting.CNPrintLimit must stay within it.
            this.txtCNPrintLimit.Value = UserSetting.CNPrintLimit;
            this.InitTemplate();
        }

        private void InitTemplate()
        {
            if (this.TemplateSetting != null)
            {
                // The title becomes the template name plus CpName, replacing the designer's
                // default text.
                this.Text = TemplateSetting.TemplateName + " - " + this.CpName;
                this.chkOrderWareExplainBreak.Checked = TemplateSetting.OrderWareExplainBreak;
            }

            this.chkUseLocalSenderInfoForCaiNiao.Checked = UserSetting.UseLocalSenderInfoForCaiNiao;
            this.txtGoodsDescription.Text = UserSetting.GoodsDescription;
        }
        #endregion

        #region 打印控件
        protected virtual void btnSave_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl(String.Format("https://mms.pinduoduo.com/waybill/?identity=seller&appKey={0}", "YOUR_PDD_APP_KEY"));
            // Setting DialogResult closes a modal dialog, which runs FormClosing and so saves the
            // options too.
            this.HadDesignTemplate = true;
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region 关闭窗口
        private void DlgPddTemplateSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DlgPddTemplateSetting_Disposed(object sender, EventArgs e)
        {

        }

        #endregion
        private void DlgPddTemplateSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Both values are needed to build the target path. Without either, the template is
            // left unsaved, but the user settings below are still written.
            if (this.TemplateSetting != null && this.TemplateFile != null)
            {
                this.TemplateSetting.OrderWareExplainBreak = this.chkOrderWareExplainBreak.Checked;

                // Every ".cnt" in the name gains the organisation id. For example, "a.cnt" with
                // OrganId 5 becomes "a_5.cnt" and is saved as StartupPath/Reports/a_5.cnt.
                string newTemplateFile = this.TemplateFile.Replace(".cnt", "_" + Utility.Ticket.OrganId + ".cnt");
                string file = System.Windows.Forms.Application.StartupPath + "/Reports/" + newTemplateFile;
                try
                {
                    // A failed save is only logged, so the dialog still closes and the user
                    // settings are still stored.
                    this.TemplateSetting.SaveTo(file);
                }
                catch (Exception err) { Utility.WriteLine(err.ToString()); }
            }


            // These three options are stored on every close, whatever the DialogResult, so closing
            // without designing still keeps them.
            UserSetting.CNPrintLimit = int.Parse(this.txtCNPrintLimit.Value.ToString());
            UserSetting.SaveSettingValue("CNPrintLimit", UserSetting.CNPrintLimit);

            UserSetting.UseLocalSenderInfoForCaiNiao = this.chkUseLocalSenderInfoForCaiNiao.Checked;
            UserSetting.SaveSettingValue("UseLocalSenderInfoForCaiNiao", UserSetting.UseLocalSenderInfoForCaiNiao);

            UserSetting.GoodsDescription = this.txtGoodsDescription.Text;
            UserSetting.SaveSettingValue("GoodsDescription", UserSetting.GoodsDescription);
        }

        protected virtual void btnConfing_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请打开拼多多打印组件,点菜单:打印机--》打印选项 进行设置.");
        }

        private void chkCNPrintLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Grouping cannot be switched off. Unchecking shows a warning and rechecks the box,
            // which raises this handler again with Checked true, so the second call does nothing.
            if (this.chkCNPrintLimit.Checked == false)
            {
                MessageBox.Show("为了避免打印机发热，须使用任务分组。");
                this.chkCNPrintLimit.Checked = true;
            }
        }
    }
}
