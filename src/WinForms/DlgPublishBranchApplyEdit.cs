/*
 * A dialog that shows one branch application read-only in disabled drop-downs and lets the user
 * edit only its contact name and phone. The constructor fills the platform and carrier lists, and
 * Load then selects and fills values from PublishBranchApply, so that property must be set before
 * the form is shown. OK checks both text boxes, then a BackgroundWorker posts the apply id,
 * contact and phone to the server. On success the completion handler copies the new values into
 * the entity and sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using System.Net;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgPublishBranchApplyEdit : BasicForm
    {
        private IContainer components;
        protected TextBox txtPhone;
        protected TextBox txtContact;
        private Label label7;
        private Label label6;
        private Label label2;
        private Label labCP;
        private TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        protected ComboBox cmbCP;
        protected ComboBox cmbSite;
        private Label label4;
        protected ComboBox cmbShop;
        private ComboBox cmbTown;
        private ComboBox cmbCity;
        private ComboBox cmbProvince;
        private Label label1;
        private Label label3;
        private Label label5;
        protected ComboBox cmbPlatform;
        private Label label9;

        /// <summary>
        /// Backing field for PublishBranchApply. Load and the completion handler read it both
        /// directly and through the property.
        /// </summary>
        private PublishBranchApply publishBranchApply;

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
            this.txtPhone = new TextBox();
            this.txtContact = new TextBox();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label2 = new Label();
            this.labCP = new Label();
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.cmbCP = new ComboBox();
            this.cmbSite = new ComboBox();
            this.label4 = new Label();
            this.cmbShop = new ComboBox();
            this.cmbTown = new ComboBox();
            this.cmbCity = new ComboBox();
            this.cmbProvince = new ComboBox();
            this.label1 = new Label();
            this.label3 = new Label();
            this.label5 = new Label();
            this.cmbPlatform = new ComboBox();
            this.label9 = new Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPhone
            // 
            this.txtPhone.BackColor = SystemColors.Window;
            this.txtPhone.BorderStyle = BorderStyle.FixedSingle;
            this.txtPhone.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.txtPhone.Location = new Point(196, 456);
            this.txtPhone.Margin = new Padding(6);
            this.txtPhone.MaxLength = 128;
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new Size(432, 35);
            this.txtPhone.TabIndex = 11;
            // 
            // txtContact
            // 
            this.txtContact.BackColor = SystemColors.Window;
            this.txtContact.BorderStyle = BorderStyle.FixedSingle;
            this.txtContact.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.txtContact.Location = new Point(196, 404);
            this.txtContact.Margin = new Padding(6);
            this.txtContact.MaxLength = 128;
            this.txtContact.Name = "txtContact";
            this.txtContact.Size = new Size(432, 35);
            this.txtContact.TabIndex = 10;
            // 
            // label7
            // 
            this.label7.Location = new Point(78, 460);
            this.label7.Margin = new Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(106, 24);
            this.label7.TabIndex = 30;
            this.label7.Text = "联系电话";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.Location = new Point(78, 408);
            this.label6.Margin = new Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(106, 24);
            this.label6.TabIndex = 28;
            this.label6.Text = "联系人";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new Point(78, 348);
            this.label2.Margin = new Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(106, 24);
            this.label2.TabIndex = 34;
            this.label2.Text = "选择网点";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labCP
            // 
            this.labCP.Location = new Point(78, 100);
            this.labCP.Margin = new Padding(6, 0, 6, 0);
            this.labCP.Name = "labCP";
            this.labCP.Size = new Size(106, 24);
            this.labCP.TabIndex = 35;
            this.labCP.Text = "物流公司";
            this.labCP.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(0, 509);
            this.pnlButtonBar.Margin = new Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Size = new Size(760, 140);
            this.pnlButtonBar.TabIndex = 43;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(160, 12);
            this.flowLayoutPanel1.Margin = new Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Resources.icon_Check;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(20, 20);
            this.btnOK.Margin = new Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(180, 76);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = Resources.icon_undo;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(240, 20);
            this.btnCancel.Margin = new Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(180, 76);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbCP
            // 
            this.cmbCP.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCP.Enabled = false;
            this.cmbCP.FormattingEnabled = true;
            this.cmbCP.Location = new Point(196, 96);
            this.cmbCP.Margin = new Padding(6);
            this.cmbCP.Name = "cmbCP";
            this.cmbCP.Size = new Size(432, 32);
            this.cmbCP.TabIndex = 0;
            // 
            // cmbSite
            // 
            this.cmbSite.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSite.Enabled = false;
            this.cmbSite.FormattingEnabled = true;
            this.cmbSite.Location = new Point(196, 348);
            this.cmbSite.Margin = new Padding(6);
            this.cmbSite.Name = "cmbSite";
            this.cmbSite.Size = new Size(432, 32);
            this.cmbSite.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Location = new Point(78, 296);
            this.label4.Margin = new Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(106, 24);
            this.label4.TabIndex = 35;
            this.label4.Text = "供应商";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbShop.Enabled = false;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new Point(196, 294);
            this.cmbShop.Margin = new Padding(6);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new Size(432, 32);
            this.cmbShop.TabIndex = 1;
            // 
            // cmbTown
            // 
            this.cmbTown.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTown.Enabled = false;
            this.cmbTown.FormattingEnabled = true;
            this.cmbTown.Location = new Point(196, 244);
            this.cmbTown.Margin = new Padding(6);
            this.cmbTown.Name = "cmbTown";
            this.cmbTown.Size = new Size(432, 32);
            this.cmbTown.TabIndex = 69;
            // 
            // cmbCity
            // 
            this.cmbCity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCity.Enabled = false;
            this.cmbCity.FormattingEnabled = true;
            this.cmbCity.Location = new Point(196, 196);
            this.cmbCity.Margin = new Padding(6);
            this.cmbCity.Name = "cmbCity";
            this.cmbCity.Size = new Size(432, 32);
            this.cmbCity.TabIndex = 70;
            // 
            // cmbProvince
            // 
            this.cmbProvince.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbProvince.Enabled = false;
            this.cmbProvince.FormattingEnabled = true;
            this.cmbProvince.Location = new Point(196, 144);
            this.cmbProvince.Margin = new Padding(6);
            this.cmbProvince.Name = "cmbProvince";
            this.cmbProvince.Size = new Size(432, 32);
            this.cmbProvince.TabIndex = 68;
            // 
            // label1
            // 
            this.label1.Location = new Point(78, 148);
            this.label1.Margin = new Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(106, 24);
            this.label1.TabIndex = 35;
            this.label1.Text = "发件地省";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new Point(78, 198);
            this.label3.Margin = new Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(106, 24);
            this.label3.TabIndex = 35;
            this.label3.Text = "市";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Location = new Point(78, 246);
            this.label5.Margin = new Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(106, 24);
            this.label5.TabIndex = 35;
            this.label5.Text = "区/县";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // cmbPlatform
            // 
            this.cmbPlatform.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPlatform.Enabled = false;
            this.cmbPlatform.FormattingEnabled = true;
            this.cmbPlatform.Location = new Point(196, 48);
            this.cmbPlatform.Margin = new Padding(6);
            this.cmbPlatform.Name = "cmbPlatform";
            this.cmbPlatform.Size = new Size(432, 32);
            this.cmbPlatform.TabIndex = 71;
            // 
            // label9
            // 
            this.label9.Location = new Point(78, 52);
            this.label9.Margin = new Padding(6, 0, 6, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(106, 24);
            this.label9.TabIndex = 72;
            this.label9.Text = "平台";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            // 
            // DlgPublishBranchApplyEdit
            // 
            this.AutoScaleDimensions = new SizeF(12F, 24F);
            this.ClientSize = new Size(760, 649);
            this.Controls.Add(this.cmbPlatform);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cmbTown);
            this.Controls.Add(this.cmbCity);
            this.Controls.Add(this.cmbProvince);
            this.Controls.Add(this.cmbSite);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.cmbCP);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.txtContact);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labCP);
            this.Controls.Add(this.pnlButtonBar);
            this.Margin = new Padding(6);
            this.MaximizeBox = false;
            this.Name = "DlgPublishBranchApplyEdit";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "超享面单网点商家资料修改";
            this.Load += new EventHandler(this.DlgPublishBranchApplyEdit_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public PublishBranchApply PublishBranchApply
        {
            get { return publishBranchApply; }
            set { publishBranchApply = value; }
        }

        public DlgPublishBranchApplyEdit()
        {
            InitializeComponent();
            InitializeLastSize();

            // Platform choices carry string values, so they can be matched against
            // Platform.ToString() in Load.
            List<Option> l = new List<Option>();

            l.Add(new Option("1", "菜鸟"));
            l.Add(new Option("8", "拼多多"));
            l.Add(new Option("11", "抖店"));
            cmbPlatform.DisplayMember = "Text";
            cmbPlatform.ValueMember = "Value";
            cmbPlatform.DataSource = l;


            cmbCP.DisplayMember = "Text";
            cmbCP.ValueMember = "Value";
            cmbCP.DataSource = PublishBranchUtil.LogisticsOptionList;
        }

        private void DlgPublishBranchApplyEdit_Load(object sender, EventArgs e)
        {
            // A value with no matching option falls back to the first item. For example, Platform
            // 8 gives "8", which selects index 1.
            SelectedComboxItem(cmbPlatform, PublishBranchApply.Platform.ToString());
            SelectedComboxItem(cmbCP, PublishBranchApply.CpCode);

            // Each read-only field gets a one-item list and index 0. A DropDownList combo can
            // display only an item from its list, so this is how the stored text is shown.
            cmbProvince.Items.Add(PublishBranchApply.Province);
            cmbProvince.SelectedIndex = 0;
            cmbCity.Items.Add(PublishBranchApply.City);
            cmbCity.SelectedIndex = 0;
            cmbTown.Items.Add(PublishBranchApply.Town);
            cmbTown.SelectedIndex = 0;
            cmbShop.Items.Add(PublishBranchApply.ShopName);
            cmbShop.SelectedIndex = 0;
            cmbSite.Items.Add(PublishBranchApply.BranchName);
            cmbSite.SelectedIndex = 0;

            txtContact.Text = publishBranchApply.Contact;
            txtPhone.Text = publishBranchApply.Phone;
        }

        /// <summary>
        /// 选择Combox中对应的Value
        /// </summary>
        /// <param name="cmb"></param>
        /// <param name="value"></param>
        private void SelectedComboxItem(ComboBox cmb, string value)
        {
            // With a DataSource bound, Items holds the bound Option objects, so each is read as an
            // Option.
            for (int i = 0; i < cmb.Items.Count; ++i)
            {
                Option option = cmb.Items[i] as Option;
                // string.Equals is an ordinal, case-sensitive match. A null value never matches
                // and so falls through to the first-item default.
                if (option.Value.Equals(value))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            if (cmb.Items.Count > 0)
            {
                cmb.SelectedIndex = 0;
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                Utility.ShowWait(this, null);

                // 发送数据到后台服务以便更新资料
                BackgroundWorker requestAddWorker = new BackgroundWorker();
                requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                // The texts are captured here on the UI thread because DoWork runs on a worker
                // thread and does not read the controls. The array order becomes param1 to param3.
                requestAddWorker.RunWorkerAsync(new object[] { 
                    publishBranchApply.ApplyId,
                    txtContact.Text,
                    txtPhone.Text
                    });
            }
        }

        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] parameters = e.Argument as object[];
            // The form posts a service name, an action and three positional parameters to the
            // address from GetHttpServerAddress. The response text and status are packed into a
            // ResponseResult for the completion handler.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "RdsService");
            nvc.Add("action", "UpdatePublishBranchApply");
            nvc.Add("param1", parameters[0].ToString());
            nvc.Add("param2", parameters[1].ToString());
            nvc.Add("param3", parameters[2].ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may already be closed, for example by Cancel, while the request runs.
            // Returning here avoids touching disposed controls, and CancelWait is skipped as well.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult responseResult = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            // There are two failure paths. A non-OK status is turned into an error from the status
            // code. An OK status whose body parses to an error is also shown as a failure.
            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(responseResult.Text);
                if (error == null)
                {
                    // The entity is changed only after the server accepts the edit, so the caller
                    // sees new values only with DialogResult.OK. Setting DialogResult also closes
                    // the modal dialog.
                    PublishBranchApply.Contact = txtContact.Text;
                    PublishBranchApply.Phone = txtPhone.Text;
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(responseResult.Status));
            }
        }

        /// <summary>
        /// 检核修改数据
        /// </summary>
        /// <returns></returns>
        private bool checkData()
        {
            // Only empty text is rejected, and whitespace-only input passes. Contact is checked
            // before phone, and the first empty field gets the tooltip and stops the check.
            if (txtContact.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtContact, "请输入联系人", true);
                return false;
            }
            if (txtPhone.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtPhone, "请输入联系电话", true);
                return false;
            }
            return true;
        }
    }
}
