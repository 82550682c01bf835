/*
 * A dialog for adding a shared waybill branch. The user picks a logistics company and a shop. The
 * shop value's prefix decides which platform is queried in the background for that shop's waybill
 * branch accounts, and the results fill the site list. Choosing a site copies its code, name,
 * balance and address into read-only boxes, and the user then types a contact, a phone number and
 * a note. OK builds a PublishBranch, serializes it to JSON and posts it to the HTTP server,
 * closing with DialogResult.OK on success. The sellerNick field is written by each search worker
 * and read by its completion handler for messages and token refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;


using System.Windows.Forms;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.DY;


namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Modal dialog whose PublishBranch property holds the record that was submitted, once the
    /// dialog has closed with OK.
    /// </summary>
    public class DlgPublishBranchAdd : BasicForm
    {
        /// <summary>
        /// InitializeComponent here never assigns this container, so the null check in Dispose is
        /// what keeps disposal from failing.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Province, city and district boxes are read-only and are filled only by
        /// cmbSite_SelectedIndexChanged from the first shipping address of the chosen site.
        /// </summary>
        protected FormatTextBox txtDistrict;
        protected FormatTextBox txtCity;
        protected FormatTextBox txtProvince;
        protected System.Windows.Forms.TextBox txtNote;
        protected System.Windows.Forms.TextBox txtPhone;
        protected System.Windows.Forms.TextBox txtContact;
        protected System.Windows.Forms.TextBox txtAddress;
        /// <summary>
        /// Read-only, and set from the selected site's BranchCode; the search methods clear it.
        /// </summary>
        protected System.Windows.Forms.TextBox txtBranchCode;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labCP;
        private System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Its Value is the logistics company code passed to every waybill search, and its Text
        /// appears in messages and as the bracketed prefix of the branch name.
        /// </summary>
        protected System.Windows.Forms.ComboBox cmbCP;
        /// <summary>
        /// Items are WaybillBranchAccount objects added directly rather than through DataSource, so
        /// each search can call Items.Clear and refill the list.
        /// </summary>
        protected System.Windows.Forms.ComboBox cmbSite;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Values are shop nicks; a "PD:" or "DY:" prefix routes the search to the PDD or DY code
        /// paths.
        /// </summary>
        protected System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.TextBox txtBranchName;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Shows the selected site's remaining waybill quantity; it is not included in the
        /// submitted record.
        /// </summary>
        protected System.Windows.Forms.TextBox txtQuantity;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDistrict = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtCity = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtProvince = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.txtContact = new System.Windows.Forms.TextBox();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.txtBranchCode = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labCP = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbCP = new System.Windows.Forms.ComboBox();
            this.cmbSite = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBranchName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtQuantity = new System.Windows.Forms.TextBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDistrict
            // 
            this.txtDistrict.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDistrict.Location = new System.Drawing.Point(268, 150);
            this.txtDistrict.Match = "";
            this.txtDistrict.MatchMessage = "格式错误，请重输";
            this.txtDistrict.MustInput = false;
            this.txtDistrict.Name = "txtDistrict";
            this.txtDistrict.NoInputMessage = "请输入";
            this.txtDistrict.ReadOnly = true;
            this.txtDistrict.Size = new System.Drawing.Size(47, 21);
            this.txtDistrict.TabIndex = 8;
            // 
            // txtCity
            // 
            this.txtCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCity.Location = new System.Drawing.Point(171, 150);
            this.txtCity.Match = "";
            this.txtCity.MatchMessage = "格式错误，请重输";
            this.txtCity.MustInput = false;
            this.txtCity.Name = "txtCity";
            this.txtCity.NoInputMessage = "请输入";
            this.txtCity.ReadOnly = true;
            this.txtCity.Size = new System.Drawing.Size(49, 21);
            this.txtCity.TabIndex = 7;
            // 
            // txtProvince
            // 
            this.txtProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtProvince.Location = new System.Drawing.Point(98, 150);
            this.txtProvince.Match = "";
            this.txtProvince.MatchMessage = "格式错误，请重输";
            this.txtProvince.MustInput = false;
            this.txtProvince.Name = "txtProvince";
            this.txtProvince.NoInputMessage = "请输入";
            this.txtProvince.ReadOnly = true;
            this.txtProvince.Size = new System.Drawing.Size(47, 21);
            this.txtProvince.TabIndex = 6;
            // 
            // txtNote
            // 
            this.txtNote.BackColor = System.Drawing.SystemColors.Window;
            this.txtNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNote.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtNote.Location = new System.Drawing.Point(98, 258);
            this.txtNote.MaxLength = 256;
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(217, 60);
            this.txtNote.TabIndex = 12;
            // 
            // txtPhone
            // 
            this.txtPhone.BackColor = System.Drawing.SystemColors.Window;
            this.txtPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPhone.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPhone.Location = new System.Drawing.Point(98, 230);
            this.txtPhone.MaxLength = 128;
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(217, 21);
            this.txtPhone.TabIndex = 11;
            // 
            // txtContact
            // 
            this.txtContact.BackColor = System.Drawing.SystemColors.Window;
            this.txtContact.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContact.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtContact.Location = new System.Drawing.Point(98, 204);
            this.txtContact.MaxLength = 128;
            this.txtContact.Name = "txtContact";
            this.txtContact.Size = new System.Drawing.Size(217, 21);
            this.txtContact.TabIndex = 10;
            // 
            // txtAddress
            // 
            this.txtAddress.BackColor = System.Drawing.SystemColors.Control;
            this.txtAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAddress.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAddress.Location = new System.Drawing.Point(98, 176);
            this.txtAddress.MaxLength = 128;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.ReadOnly = true;
            this.txtAddress.Size = new System.Drawing.Size(217, 21);
            this.txtAddress.TabIndex = 9;
            // 
            // txtBranchCode
            // 
            this.txtBranchCode.BackColor = System.Drawing.SystemColors.Control;
            this.txtBranchCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBranchCode.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBranchCode.Location = new System.Drawing.Point(98, 102);
            this.txtBranchCode.MaxLength = 128;
            this.txtBranchCode.Name = "txtBranchCode";
            this.txtBranchCode.ReadOnly = true;
            this.txtBranchCode.Size = new System.Drawing.Size(88, 21);
            this.txtBranchCode.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(39, 280);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 12);
            this.label10.TabIndex = 31;
            this.label10.Text = "说明";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(39, 232);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 30;
            this.label7.Text = "联系电话";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(39, 206);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 28;
            this.label6.Text = "联系人";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(39, 178);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 25;
            this.label5.Text = "街道地址";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(223, 154);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(41, 12);
            this.label13.TabIndex = 27;
            this.label13.Text = "区/县";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(153, 154);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(16, 12);
            this.label12.TabIndex = 38;
            this.label12.Text = "市";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(60, 154);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(32, 12);
            this.label11.TabIndex = 37;
            this.label11.Text = "省份";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(39, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = "网点代码";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(39, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 34;
            this.label2.Text = "选择网点";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labCP
            // 
            this.labCP.Location = new System.Drawing.Point(39, 27);
            this.labCP.Name = "labCP";
            this.labCP.Size = new System.Drawing.Size(53, 12);
            this.labCP.TabIndex = 35;
            this.labCP.Text = "物流公司";
            this.labCP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 321);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Size = new System.Drawing.Size(380, 70);
            this.pnlButtonBar.TabIndex = 43;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(81, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbCP
            // 
            this.cmbCP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCP.FormattingEnabled = true;
            this.cmbCP.Location = new System.Drawing.Point(98, 26);
            this.cmbCP.Name = "cmbCP";
            this.cmbCP.Size = new System.Drawing.Size(218, 20);
            this.cmbCP.TabIndex = 0;
            this.cmbCP.SelectedIndexChanged += new System.EventHandler(this.cmbCP_SelectedIndexChanged);
            // 
            // cmbSite
            // 
            this.cmbSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSite.FormattingEnabled = true;
            this.cmbSite.Location = new System.Drawing.Point(98, 78);
            this.cmbSite.Name = "cmbSite";
            this.cmbSite.Size = new System.Drawing.Size(218, 20);
            this.cmbSite.TabIndex = 2;
            this.cmbSite.SelectedIndexChanged += new System.EventHandler(this.cmbSite_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(39, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 35;
            this.label4.Text = "店铺名称";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(98, 51);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(218, 20);
            this.cmbShop.TabIndex = 1;
            this.cmbShop.SelectedIndexChanged += new System.EventHandler(this.cmbShop_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(39, 128);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 33;
            this.label1.Text = "网点名称";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtBranchName
            // 
            this.txtBranchName.BackColor = System.Drawing.SystemColors.Control;
            this.txtBranchName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBranchName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBranchName.Location = new System.Drawing.Point(98, 126);
            this.txtBranchName.MaxLength = 128;
            this.txtBranchName.Name = "txtBranchName";
            this.txtBranchName.ReadOnly = true;
            this.txtBranchName.Size = new System.Drawing.Size(217, 21);
            this.txtBranchName.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(195, 106);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 33;
            this.label8.Text = "面单余额";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtQuantity
            // 
            this.txtQuantity.BackColor = System.Drawing.SystemColors.Window;
            this.txtQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtQuantity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtQuantity.ForeColor = System.Drawing.Color.Blue;
            this.txtQuantity.Location = new System.Drawing.Point(254, 104);
            this.txtQuantity.MaxLength = 128;
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.ReadOnly = true;
            this.txtQuantity.Size = new System.Drawing.Size(61, 21);
            this.txtQuantity.TabIndex = 4;
            // 
            // DlgPublishBranchAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(380, 391);
            this.Controls.Add(this.cmbSite);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.cmbCP);
            this.Controls.Add(this.txtDistrict);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.txtProvince);
            this.Controls.Add(this.txtNote);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.txtContact);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.txtBranchName);
            this.Controls.Add(this.txtQuantity);
            this.Controls.Add(this.txtBranchCode);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labCP);
            this.Controls.Add(this.pnlButtonBar);
            this.Name = "DlgPublishBranchAdd";
            this.Text = "新增超享网点";
            this.Load += new System.EventHandler(this.DlgPublishBranchAdd_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Null until OK passes validation. Each OK click replaces it with a new object before the
        /// request is sent.
        /// </summary>
        private PublishBranch publishBranch;
        /// <summary>
        /// Assigned on the worker thread by each search and read afterwards by the completion
        /// handler. For a PDD no-shop entry it holds the value with the leading "PD:" removed.
        /// </summary>
        private string sellerNick;
        public PublishBranch PublishBranch
        {
            get { return publishBranch; }
            set { publishBranch = value; }
        }

        /// <summary>
        /// Maps the "PD:"-prefixed no-shop entry that the constructor adds to its access token,
        /// which the PDD worker uses in place of a session key.
        /// </summary>
        private Dictionary<string, string> pddNoShopTokenSet = new Dictionary<string, string>();
        public DlgPublishBranchAdd()
        {
            this.InitializeComponent();
            this.InitializeLastSize();

            this.cmbCP.DisplayMember = "Text";
            this.cmbCP.ValueMember = "Value";
            // Setting DataSource and SelectedIndex can raise SelectedIndexChanged, which reaches
            // ShopSelected. cmbShop has no items yet at that point, so its SelectedItem is null
            // and no search starts.
            this.cmbCP.DataSource = PublishBranchUtil.LogisticsOptionList;
            this.cmbCP.SelectedIndex = 0;

            List<Option> shopList = new List<Option>();
            // The placeholder has an empty value, and ShopSelected skips empty values, so nothing
            // is queried until a real shop is picked.
            shopList.Add(new Option("", "选择有面单的店铺"));
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList)
            {
                // Only shops whose Platform is 1 or less, 8 or 11 are offered. The nick serves as
                // both the value and the text.
                if (status.Platform <= 1 || status.Platform == 8 || status.Platform == 11)
                {
                    shopList.Add(new Option(status.Nick, status.Nick));
                }
            }
            PDDBase pddBase = PDDBase.CreateInstance("ZTO");
            // A PDD identity that is not tied to a shop gets its own entry. For example,
            // UniformIdentityOtherShop "无店:A" becomes the value "PD:无店:A". That value contains
            // ":无店:", which is what the PDD worker checks for before using the token stored here.
            if (pddBase.UniformIdentity && pddBase.UniformIdentityOtherShop != null && pddBase.UniformIdentityOtherShop.StartsWith("无店:"))
            {
                string shop = "PD:" + pddBase.UniformIdentityOtherShop;
                shopList.Add(new Option(shop, shop));
                pddNoShopTokenSet[shop] = pddBase.NoShopAccessToken;
            }

            this.cmbShop.DisplayMember = "Text";
            this.cmbShop.ValueMember = "Value";
            this.cmbShop.DataSource = shopList;
            // Selecting the placeholder at index 0 leaves the site list empty until the user
            // chooses a shop.
            this.cmbShop.SelectedIndex = 0;
        }

        /// <summary>
        /// Empty Load handler; all setup happens in the constructor.
        /// </summary>
        private void DlgPublishBranchAdd_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is built or sent unless a site is selected and both contact and phone are
            // non-empty.
            if (this.checkData())
            {
                // The wait indicator stays up until requestListWorker_RunWorkerCompleted calls
                // CancelWait.
                Utility.ShowWait(this, null);
                this.publishBranch = new PublishBranch();

                Option shop = cmbShop.SelectedItem as Option;
                // Maps the shop value's prefix to the Platform number: "PD:" gives 8, "DY:" gives
                // 11, "JD:" gives 2, and anything else, including plain nicks, gives 1.
                if (shop.Value.StartsWith("PD:"))
                {
                    this.publishBranch.Platform = 8;
                }
                else if (shop.Value.StartsWith("DY:"))
                {
                    this.publishBranch.Platform = 11;
                }
                else
                    if (shop.Value.StartsWith("JD:"))
                    {
                        this.publishBranch.Platform = 2;
                    }
                    else
                    {
                        this.publishBranch.Platform = 1;
                    }
                // ShopName keeps the full combo value, including any prefix.
                this.publishBranch.ShopName = shop.Value;
                Option cp = this.cmbCP.SelectedItem as Option;
                this.publishBranch.CpCode = cp.Value;
                // Branch and address fields come from the selected site through the read-only
                // boxes; only contact, phone and note are typed by the user.
                this.publishBranch.BranchCode = this.txtBranchCode.Text;
                this.publishBranch.BranchName = this.txtBranchName.Text;
                this.publishBranch.Province = this.txtProvince.Text;
                this.publishBranch.City = this.txtCity.Text;
                this.publishBranch.Town = this.txtDistrict.Text;
                this.publishBranch.Address = this.txtAddress.Text;
                this.publishBranch.Contact = this.txtContact.Text;
                this.publishBranch.Phone = this.txtPhone.Text;
                this.publishBranch.Note = this.txtNote.Text;

                BackgroundWorker requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                // The record is passed to the worker as a JSON string, so the background thread
                // does not touch any controls.
                requestListWorker.RunWorkerAsync(this.publishBranch.ToJSONString());
            }
        }

        /// <summary>
        /// Runs on a background thread. It posts the service name, the action and the JSON record
        /// as form fields, then packages the response body and HTTP status into a ResponseResult
        /// for the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trans.MyWebClient client = new Trans.MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection arguments = new System.Collections.Specialized.NameValueCollection();
            arguments.Add("service", "RdsService");
            arguments.Add("action", "AddPublishBranch");
            arguments.Add("param1", e.Argument as string);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), arguments);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request was running; touching a disposed
            // form would throw.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError t = null;
            // A 200 response can still carry an error in its body. ParseError returning null is
            // the only success case, and setting DialogResult then closes the modal dialog.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                t = Utility.ParseError(result.Text);
                if (t == null)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }
                Utility.ShowError(t);
            }
            else
            {
                // On a non-OK status the error is built from the status code, and the dialog stays
                // open so the user can retry.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// 检查数据
        /// </summary>
        /// <returns></returns>
        private bool checkData()
        {
            // Checks run in order and stop at the first failure, so only one message is shown.
            // Branch and address fields are not checked because they come from the selected site.
            if (this.cmbSite.SelectedItem == null)
            {
                MessageBox.Show("请选择物流网点");
                return false;
            }
            if (this.txtContact.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtContact, "请输入联系人", true);
                return false;
            }
            if (this.txtPhone.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtPhone, "请输入联系电话", true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The site list depends on both the company and the shop, so a change to either one
        /// re-runs the search.
        /// </summary>
        private void cmbCP_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShopSelected();
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShopSelected();
        }

        /// <summary>
        /// Does nothing for a null or empty shop value, such as the placeholder. "PD:" and "DY:"
        /// values go to their own searches, and every other value goes to the Cainiao search
        /// through the Taobao API.
        /// </summary>
        private void ShopSelected()
        {
            Option shopOption = cmbShop.SelectedItem as Option;
            if (shopOption != null && shopOption.Value.Length > 0)
            {
                Option cpOption = this.cmbCP.SelectedItem as Option;
                if (shopOption.Value.StartsWith("PD:"))
                {
                    this.PddWaybillSearch(cpOption.Value, shopOption.Value);
                }
                else if (shopOption.Value.StartsWith("DY:"))
                {
                    this.DYWaybillSearch(cpOption.Value, shopOption.Value);
                }
                else
                {
                    this.WlbWaybillSearch(cpOption.Value, shopOption.Value);
                }
            }
        }

        /// <summary>
        /// 查找菜鸟电子面单
        /// </summary>
        /// <param name="cp"></param>
        /// <param name="shop"></param>
        private void WlbWaybillSearch(string cp, string shop)
        {
            // Clears the previous search's sites and address boxes before the asynchronous query,
            // so old values are not shown next to a new company or shop.
            Utility.ShowWait(this, null);
            this.cmbSite.Items.Clear();
            this.txtBranchCode.Text = string.Empty;
            this.txtBranchName.Text = string.Empty;
            this.txtProvince.Text = string.Empty;
            this.txtCity.Text = string.Empty;
            this.txtDistrict.Text = string.Empty;
            this.txtAddress.Text = string.Empty;

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(wlbWaybillSearchWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(wlbWaybillSearchWorker_RunWorkerCompleted);
            // The worker reads the company code from index 0 and the shop value from index 1.
            requestListWorker.RunWorkerAsync(new string[] { cp, shop });
        }

        private void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string cpCode = args[0];
            string sellerNick = args[1];
            WlbBase wlb = WlbBase.CreateInstance(cpCode);
            // A company with no WlbBase is reported as a bare response carrying code 4004, not the
            // two-element array. The completion handler tells the two shapes apart.
            if (wlb == null)
            {
                CainiaoWaybillIiSearchResponse re2 = new CainiaoWaybillIiSearchResponse();
                re2.ErrCode = "4004";
                re2.SubErrCode = "菜鸟";
                re2.SubErrMsg = "尚未支持该物流公司";
                e.Result = re2;
                return;
            }
            // The app key, secret and session are looked up per seller nick, so each shop queries
            // with its own authorization.
            Trans.TopClient client = new Trans.TopClient(Utility.GetTaobaoAppKey(sellerNick), Utility.GetTaoBaoAppSecret(sellerNick), Utility.GetSessionKey(sellerNick));
            CainiaoWaybillIiSearchRequest req = new CainiaoWaybillIiSearchRequest();
            // The search uses the parent company code, while the brand filter in the completion
            // handler uses wlb.BrandCode.
            req.CpCode = wlb.ParentCpCode;
            //fwsy 随意选择一个物流公司进行查询
            if ("FWSY".Equals(wlb.CpCode))
            {
                req.CpCode = "LE09252050";
            }

            CainiaoWaybillIiSearchResponse re = client.Request<CainiaoWaybillIiSearchResponse>(req);
            this.sellerNick = sellerNick;
            // Success is returned as a pair: the WlbBase, which the handler needs for brand
            // filtering, and the raw response.
            e.Result = new object[] { wlb, re };
        }

        private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            if (e.Result != null)
            {
                object[] arr = e.Result as object[];
                WlbBase wlb = arr != null ? arr[0] as WlbBase : null;
                // When the result is not an array, the bare error response from the DoWork failure
                // path is taken directly and wlb stays null.
                CainiaoWaybillIiSearchResponse re = arr != null ? arr[1] as CainiaoWaybillIiSearchResponse : e.Result as CainiaoWaybillIiSearchResponse;
                // A usable result needs no error flag and at least one subscription. Only the
                // first subscription's branch accounts are read.
                if (!re.IsError && re.WaybillApplySubscriptionCols != null && re.WaybillApplySubscriptionCols.Count > 0)
                {
                    this.cmbSite.Items.Clear();
                    this.cmbSite.ValueMember = "BranchCode";
                    this.cmbSite.DisplayMember = "CpCode";
                    if (re.WaybillApplySubscriptionCols[0].BranchAccountCols != null)
                    {
                        foreach (CainiaoWaybillIiSearchResponse.WaybillBranchAccountDomain d in re.WaybillApplySubscriptionCols[0].BranchAccountCols)
                        {
                            //fwsy 修正品牌代码
                            if ("FWSY".Equals(wlb.CpCode)) d.BrandCode = "FW";

                            // Keeps accounts that have no brand code or whose brand code matches
                            // the company's.
                            if (string.IsNullOrEmpty(d.BrandCode) || wlb.BrandCode.Equals(d.BrandCode))
                            {
                                // One site entry is made per shipping address. An account with
                                // three addresses gives three entries that share its BranchCode
                                // and Quantity.
                                foreach (CainiaoWaybillIiSearchResponse.AddressDtoDomain ad in d.ShippAddressCols)
                                {
                                    WaybillBranchAccount wba = new WaybillBranchAccount();
                                    wba.BranchCode = d.BranchCode;
                                    // CpCode is reused as the display text. It concatenates the
                                    // same four parts that SelectedWLSite builds from the address
                                    // (Area holds District), so a saved default can match it
                                    // exactly.
                                    wba.CpCode = ad.City + ad.District + ad.Town + ad.Detail;
                                    wba.Quantity = d.Quantity;
                                    wba.BranchName = d.BranchName;
                                    if (string.IsNullOrEmpty(wba.BranchName))
                                    {
                                        // When the account has no name, district plus detail is
                                        // used, so the branch name box is never left blank for
                                        // lack of a name.
                                        wba.BranchName = ad.District + ad.Detail;
                                    }
                                    wba.ShippAddressCols = new List<WaybillAddress>();
                                    WaybillAddress site = new WaybillAddress();
                                    site.Province = ad.Province;
                                    site.City = ad.City;
                                    site.Area = ad.District;
                                    site.Town = ad.Town;
                                    site.AddressDetail = ad.Detail;
                                    wba.ShippAddressCols.Add(site);
                                    this.cmbSite.Items.Add(wba);
                                }
                            }
                        }
                        // Preselecting a site raises cmbSite_SelectedIndexChanged, which fills the
                        // read-only boxes straight away.
                        this.SelectedWLSite(this.cmbSite, UserSetting.DefaultWLBBranchCode);
                    }
                }
                else if (re != null)
                {
                    // The error branches are tried in order: a sub-account permission error, error
                    // code 27 for lost authorization, a successful response with no subscriptions,
                    // and finally any other error with its sub-code and message.
                    if ("subuser.has-no-permission".Equals(re.SubErrCode))
                    {
                        MessageBox.Show("抱歉，请使用主旺旺登录淘宝重新授权本应用");
                    }
                    else if ("27".Equals(re.ErrCode))
                    {
                        MessageBox.Show("抱歉，" + this.sellerNick + " 授权已失效或已更新，有两种可能：\n1、在其他电脑重新授权了，导致这边授权失效，重启银狐可解决.\n2、如重启银狐还未解决，说明授权已过期，请去淘宝后台授权.");
                    }
                    else if (!re.IsError && re.WaybillApplySubscriptionCols == null)
                    {
                        Option wp = this.cmbCP.SelectedItem as Option;
                        MessageBox.Show("抱歉，" + this.sellerNick + " 尚未开通" + wp.Text + "电子面单服务");
                    }
                    else
                    {
                        MessageBox.Show("检测电子面单服务时出错：" + re.SubErrCode + "," + re.SubErrMsg);
                    }
                }
            }
            else
            {
                // A null result means the worker produced nothing at all, which is reported as the
                // Taobao service being unreachable.
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        /// <summary>
        /// Looks for the first entry whose first address concatenates (City + Area + Town +
        /// AddressDetail) to the given value. PDD and DY entries never set Town, and a null
        /// concatenates as empty, so for example "A市B区C路" matches City "A市", Area "B区", Detail
        /// "C路".
        /// </summary>
        private void SelectedWLSite(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                WaybillBranchAccount item = cmb.Items[i] as WaybillBranchAccount;
                string tmp = item.ShippAddressCols[0].City + item.ShippAddressCols[0].Area + item.ShippAddressCols[0].Town + item.ShippAddressCols[0].AddressDetail;
                if (value.Equals(tmp))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            // Falls back to the first entry when nothing matches. An empty list is left with no
            // selection.
            if (cmb.Items.Count > 0)
            {
                cmb.SelectedIndex = 0;
            }
            return;
        }


        /// <summary>
        /// 查找拼多多电子面单账户
        /// </summary>
        /// <param name="cp"></param>
        /// <param name="shop"></param>
        private void PddWaybillSearch(string cp, string shop)
        {
            // Clears the previous results just as the Cainiao search does, before starting the PDD
            // worker.
            Utility.ShowWait(this, null);
            this.cmbSite.Items.Clear();
            this.txtBranchCode.Text = string.Empty;
            this.txtBranchName.Text = string.Empty;
            this.txtProvince.Text = string.Empty;
            this.txtCity.Text = string.Empty;
            this.txtDistrict.Text = string.Empty;
            this.txtAddress.Text = string.Empty;

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(pddWaybillSearchWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(pddWaybillSearchWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync(new string[] { cp, shop });
        }

        private void pddWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string cpCode = args[0];
            string sellerNick = args[1];

            ResponseError err = null;
            string accessToken = Utility.GetSessionKey(sellerNick);
            // For the no-shop entry the stored token replaces the session key, and the first three
            // characters ("PD:") are dropped. "PD:无店:A" becomes "无店:A", which the refresh logic
            // later recognizes by its prefix.
            if (sellerNick.Contains(":无店:"))
            {
                accessToken = pddNoShopTokenSet[sellerNick];
                sellerNick = sellerNick.Substring(3);
            }

            PDDBase pdd = PDDBase.CreateInstance(cpCode);
            // A company with no PDD support becomes a ResponseError with code 4004, which the
            // completion handler shows through its generic error branch.
            if (pdd == null)
            {
                err = new ResponseError();
                err.Error = "4004";
                err.Message = "拼多多尚未支持该物流公司";
                e.Result = err;
                return;
            }
            // The search reports failure through err. The result is set to either the list or the
            // error, never both.
            List<PinDuoDuoUtil.PddBranchAccount> list = PinDuoDuoUtil.RequestWaybillSearch(sellerNick, accessToken, pdd.WpCode, out err);
            this.sellerNick = sellerNick;
            if (err == null)
            {
                e.Result = list;
            }
            else
            {
                e.Result = err;
            }
        }

        private void pddWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            Option op = cmbCP.SelectedItem as Option;

            if (e.Result == null)
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 尚未开通" + op.Text + "拼多多电子面单服务。");
                return;
            }
            if (e.Result is List<PinDuoDuoUtil.PddBranchAccount>)
            {
                List<PinDuoDuoUtil.PddBranchAccount> result = e.Result as List<PinDuoDuoUtil.PddBranchAccount>;
                if (result != null && result.Count > 0)
                {
                    this.cmbSite.Items.Clear();
                    this.cmbSite.ValueMember = "BranchCode";
                    this.cmbSite.DisplayMember = "CpCode";
                    foreach (PinDuoDuoUtil.PddBranchAccount d in result)
                    {
                        WaybillBranchAccount wba = new WaybillBranchAccount();
                        wba.BranchCode = d.BranchCode;
                        // Unlike the Cainiao display text this one has no town part, which matches
                        // SelectedWLSite because Town is never set on these addresses.
                        wba.CpCode = d.City + d.District + d.Detail;
                        wba.Quantity = d.Quantity;
                        wba.BranchName = d.BranchName;
                        if (string.IsNullOrEmpty(wba.BranchName))
                        {
                            wba.BranchName = d.District + d.Detail;
                        }
                        wba.ShippAddressCols = new List<WaybillAddress>();
                        WaybillAddress wa = new WaybillAddress();
                        // Removes a trailing "市" from the province, so "上海市" becomes "上海".
                        if (d.Province != null && d.Province.EndsWith("市"))
                        {
                            d.Province = d.Province.Remove(d.Province.Length - 1);
                        }
                        wa.Province = d.Province;
                        wa.City = d.City;
                        wa.Area = d.District;
                        wa.AddressDetail = d.Detail;
                        wba.ShippAddressCols.Add(wa);
                        this.cmbSite.Items.Add(wba);
                    }

                    // A per-company default stored under "P-" plus the company code takes priority
                    // over the general PDD default branch.
                    if (UserSetting.DefaultELogisticsBranch.ContainsKey("P-" + this.cmbCP.SelectedValue))
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["P-" + this.cmbCP.SelectedValue]);
                    }
                    else
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultPddBranchCode);
                    }
                    return;
                }
                // An empty list shows the message and sets DialogResult to Cancel, which closes
                // the dialog.
                MessageBox.Show("抱歉，" + this.sellerNick + " 尚未开通" + op.Text + "拼多多电子面单服务。");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                bool? tokenRefreshed = null;
                ResponseError err = e.Result as ResponseError;
                // Error 10019 triggers one token refresh, but only for shops with a session; the
                // no-shop identity is skipped and goes straight to the re-authorize message.
                if ("10019".Equals(err.Error))
                {
                    if (tokenRefreshed == null && !this.sellerNick.StartsWith("无店:"))
                    {
                        string accessToken = Utility.GetSessionKey(this.sellerNick);
                        tokenRefreshed = PinDuoDuoUtil.RefreshTokenOk(this.sellerNick, ref accessToken);
                    }
                    if (tokenRefreshed != null && (bool)tokenRefreshed)
                    {
                        // After a successful refresh the search runs again with the same company
                        // and the shop value the worker stored.
                        this.PddWaybillSearch(op.Value, this.sellerNick);
                    }
                    else
                    {
                        tokenRefreshed = false;
                        MessageBox.Show("抱歉，" + this.sellerNick + " 授权已失效，请重新授权");
                    }
                }
                else
                {
                    MessageBox.Show("检测电子面单服务时出错：" + err.Message);
                }
            }
        }

        /// <summary>
        /// 查找抖店电子面单
        /// </summary>
        /// <param name="cp"></param>
        /// <param name="shop"></param>
        private void DYWaybillSearch(string cp, string shop)
        {
            // Clears the previous results the same way as the other two searches, before starting
            // the DY worker.
            Utility.ShowWait(this, null);
            this.cmbSite.Items.Clear();
            txtBranchCode.Text = string.Empty;
            txtBranchName.Text = string.Empty;
            txtProvince.Text = string.Empty;
            txtCity.Text = string.Empty;
            txtDistrict.Text = string.Empty;
            txtAddress.Text = string.Empty;

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(dyWaybillSearchWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dyWaybillSearchWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync(new string[] { cp, shop });
        }

        private void dyWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string cpCode = args[0];
            string sellerNick = args[1];

            ResponseError err = null;
            // The DY search uses the shop's session key directly; there is no no-shop token path
            // here.
            string accessToken = Utility.GetSessionKey(sellerNick);

            DYBase dy = DYBase.CreateInstance(cpCode);
            // Unsupported companies produce a ResponseError with code 4004, shown by the
            // completion handler's error branch.
            if (dy == null)
            {
                err = new ResponseError();
                err.Error = "4004";
                err.Message = "抖店尚未支持该物流公司";
                e.Result = err;
                return;
            }
            string message = null;
            // Any failure text from the site list request comes back through message.
            List<DouYinUtil.DyBranchAccount> list = DouYinUtil.RequestLogisticsSiteList(accessToken, dy.WpCode, out message);
            this.sellerNick = sellerNick;
            if (err == null)
            {
                e.Result = list;
            }
            else
            {
                err.Error = "5004";
                err.Message = message;
                e.Result = err;
            }
        }

        private void dyWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            Option op = cmbCP.SelectedItem as Option;

            if (e.Result == null)
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 尚未开通" + op.Text + "抖店电子面单服务。");
                return;
            }
            if (e.Result is List<DouYinUtil.DyBranchAccount>)
            {
                List<DouYinUtil.DyBranchAccount> result = e.Result as List<DouYinUtil.DyBranchAccount>;
                if (result != null && result.Count > 0)
                {
                    this.cmbSite.Items.Clear();
                    this.cmbSite.ValueMember = "BranchCode";
                    this.cmbSite.DisplayMember = "CpCode";
                    foreach (DouYinUtil.DyBranchAccount d in result)
                    {
                        WaybillBranchAccount wba = new WaybillBranchAccount();
                        wba.BranchCode = d.BranchCode;
                        wba.CpCode = d.City + d.District + d.Detail;
                        wba.Quantity = d.Quantity;
                        wba.BranchName = d.BranchName;
                        if (string.IsNullOrEmpty(wba.BranchName))
                        {
                            wba.BranchName = d.District + d.Detail;
                        }
                        wba.ShippAddressCols = new List<WaybillAddress>();
                        WaybillAddress wa = new WaybillAddress();
                        // The same trailing "市" trimming as the PDD handler, so provinces are
                        // stored the same way for both platforms.
                        if (d.Province != null && d.Province.EndsWith("市"))
                        {
                            d.Province = d.Province.Remove(d.Province.Length - 1);
                        }
                        wa.Province = d.Province;
                        wa.City = d.City;
                        wa.Area = d.District;
                        wa.AddressDetail = d.Detail;
                        wba.ShippAddressCols.Add(wa);
                        this.cmbSite.Items.Add(wba);
                    }

                    // Looks up a per-company default under the "D-" key. Without one it falls back
                    // to the PDD default branch code.
                    if (UserSetting.DefaultELogisticsBranch.ContainsKey("D-" + this.cmbCP.SelectedValue))
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["D-" + this.cmbCP.SelectedValue]);
                    }
                    else
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultPddBranchCode);
                    }
                    return;
                }
                // An empty DY site list closes the dialog with Cancel after the message, as the
                // PDD handler does.
                MessageBox.Show("抱歉，" + this.sellerNick + " 尚未开通" + op.Text + "抖店电子面单服务。");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                ResponseError err = e.Result as ResponseError;
                MessageBox.Show("检测电子面单服务时出错：" + err.Message);
            }
        }

        private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null while the list is being cleared and refilled, so the boxes keep their cleared
            // values until a site is chosen.
            WaybillBranchAccount site = this.cmbSite.SelectedItem as WaybillBranchAccount;
            if (site != null)
            {
                this.txtBranchCode.Text = site.BranchCode;
                Option op = cmbCP.SelectedItem as Option;
                // The company text is prepended in brackets, e.g. "[X]Branch", and that prefixed
                // text is what btnOK_Click saves as BranchName.
                this.txtBranchName.Text = "[" + op.Text + "]" + site.BranchName;
                this.txtQuantity.Text = site.Quantity.ToString();
                // Only the first shipping address is used; every entry built by the search
                // handlers has exactly one.
                this.txtProvince.Text = site.ShippAddressCols[0].Province;
                this.txtCity.Text = site.ShippAddressCols[0].City;
                this.txtDistrict.Text = site.ShippAddressCols[0].Area;
                this.txtAddress.Text = site.ShippAddressCols[0].AddressDetail;
                // Focus moves to the contact box, the first field checkData requires the user to
                // fill.
                this.txtContact.Focus();
            }
        }
    }
}
