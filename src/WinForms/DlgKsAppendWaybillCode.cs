/*
 * Dialog that shows one order's id and receiver name, lets the user choose a logistics company and
 * enter a waybill number, and uploads them in the background. OK validates the inputs, then Update
 * starts a BackgroundWorker. Its DoWork calls KuaiShouUtil.LogisticsAppend for sellers whose nick
 * starts with "KS:", and its completion handler reports success or the returned error text. Trade
 * must be assigned before the form loads.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgKsAppendWaybillCode : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtExpressCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labOrderId;
        private System.Windows.Forms.Label labReceiverName;

        private Top.Api.Domain.Trade trade;

        /// <summary>
        /// Must be set before the dialog is shown, because both Load and the background work read
        /// it.
        /// </summary>
        public Top.Api.Domain.Trade Trade
        {
            get { return trade; }
            set { trade = value; }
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
        /// Designer layout. The two value labels hold placeholder text until Load replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtExpressCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labOrderId = new System.Windows.Forms.Label();
            this.labReceiverName = new System.Windows.Forms.Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 207);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(502, 140);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(31, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
            this.btnOK.TabIndex = 11;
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
            this.btnCancel.Location = new System.Drawing.Point(240, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cmbCompany
            // 
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.FormattingEnabled = true;
            this.cmbCompany.Location = new System.Drawing.Point(153, 109);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(280, 32);
            this.cmbCompany.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(53, 173);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(106, 24);
            this.label5.TabIndex = 7;
            this.label5.Text = "运单号：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(29, 115);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 24);
            this.label4.TabIndex = 6;
            this.label4.Text = "物流公司：";
            // 
            // txtExpressCode
            // 
            this.txtExpressCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtExpressCode.Location = new System.Drawing.Point(153, 167);
            this.txtExpressCode.Margin = new System.Windows.Forms.Padding(6);
            this.txtExpressCode.Name = "txtExpressCode";
            this.txtExpressCode.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtExpressCode.Size = new System.Drawing.Size(280, 35);
            this.txtExpressCode.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 26);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 24);
            this.label1.TabIndex = 6;
            this.label1.Text = "订单编号：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(52, 70);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 6;
            this.label2.Text = "收件人：";
            // 
            // labOrderId
            // 
            this.labOrderId.AutoSize = true;
            this.labOrderId.Location = new System.Drawing.Point(158, 26);
            this.labOrderId.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrderId.Name = "labOrderId";
            this.labOrderId.Size = new System.Drawing.Size(58, 24);
            this.labOrderId.TabIndex = 6;
            this.labOrderId.Text = "小明";
            // 
            // labReceiverName
            // 
            this.labReceiverName.AutoSize = true;
            this.labReceiverName.Location = new System.Drawing.Point(158, 70);
            this.labReceiverName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labReceiverName.Name = "labReceiverName";
            this.labReceiverName.Size = new System.Drawing.Size(58, 24);
            this.labReceiverName.TabIndex = 6;
            this.labReceiverName.Text = "小明";
            // 
            // DlgKsAppendWaybillCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(502, 347);
            this.Controls.Add(this.cmbCompany);
            this.Controls.Add(this.labReceiverName);
            this.Controls.Add(this.labOrderId);
            this.Controls.Add(this.txtExpressCode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgKsAppendWaybillCode";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "追加运单号";
            this.Load += new System.EventHandler(this.DlgKsAppendWaybillCode_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DlgKsAppendWaybillCode()
        {
            InitializeComponent();

            // The combo lists AppCache.EnableLogisticsCompanyList, showing Name and returning Code
            // as SelectedValue, which btnOK_Click passes on as the company code.
            cmbCompany.DataSource = AppCache.EnableLogisticsCompanyList;
            cmbCompany.DisplayMember = "Name";
            cmbCompany.ValueMember = "Code";

            // With UseEnterForTab, KeyPreview lets the form see key presses before the focused
            // control, so Utility.Form_KeyPress can handle them.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        private void DlgKsAppendWaybillCode_Load(object sender, EventArgs e)
        {
            labOrderId.Text = trade.Tid.ToString();
            labReceiverName.Text = trade.ReceiverName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbCompany.SelectedValue == null)
            {
                MessageBox.Show("请选择物流公司");
                cmbCompany.Focus();
                return;
            }
            else if (txtExpressCode.Text.Length <= 0)
            {
                MessageBox.Show("请输入运单号");
                txtExpressCode.Focus();
                return;
            }
            else if (txtExpressCode.Text.Trim().Length < 8)
            {
                // The emptiness check uses the raw text, so whitespace-only input passes it and is
                // caught here. For example, "   " has length 3 but trims to 0, below the
                // 8-character minimum.
                MessageBox.Show("请输入正确的运单号");
                txtExpressCode.Focus();
                return;
            }

            // The trimmed number is sent, and the dialog stays open until the upload completes.
            Update(trade.Tid, cmbCompany.SelectedValue.ToString(), txtExpressCode.Text.Trim());
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the dialog when it is shown modally.
            DialogResult = DialogResult.Cancel;
        }

        private System.ComponentModel.BackgroundWorker requestUploadExtraLogisticsWorker;

        public void Update(long orderId, string company_code, string code)
        {
            // A click during an earlier upload only requests cancellation of the old worker; a new
            // worker is started regardless.
            if (requestUploadExtraLogisticsWorker != null)
            {
                requestUploadExtraLogisticsWorker.CancelAsync();
            }

            Utility.ShowWait(this, null);

            requestUploadExtraLogisticsWorker = new System.ComponentModel.BackgroundWorker();
            requestUploadExtraLogisticsWorker.WorkerSupportsCancellation = true;
            requestUploadExtraLogisticsWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestUploadExtraLogisticsWorker_DoWork);
            requestUploadExtraLogisticsWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestUploadExtraLogisticsWorker_RunWorkerCompleted);
            // Argument order matters: DoWork reads the company code at index 1, the number at 2
            // and the seller nick at 3. Index 0 is not read, and DoWork uses trade.Tid instead.
            requestUploadExtraLogisticsWorker.RunWorkerAsync(new object[] { orderId, company_code, code, trade.SellerNick });
        }

        void requestUploadExtraLogisticsWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            object[] pars = e.Argument as object[];

            string sellerNick = (string)pars[3];

            // Only nicks with the "KS:" prefix are uploaded. Any other nick leaves Result null,
            // which the completion handler shows as success.
            if (sellerNick.StartsWith("KS:"))
            {
                //快手
                var setting = AppCache.FindTaobaoStatus(sellerNick);
                string result = null;
                if (setting != null)
                {
                    string company_code = pars[1] as string;
                    string packageId = pars[2] as string;
                    result = KuaiShouUtil.LogisticsAppend(sellerNick, setting.SessionKey, trade.Tid, company_code, packageId);
                }
                else
                {
                    result = "店铺未绑定，请重新绑定";
                }

                // A null or empty result leaves Result null and counts as success; any other text
                // is shown as the error.
                if (!String.IsNullOrEmpty(result))
                {
                    e.Result = result;
                }
            }
        }

        void requestUploadExtraLogisticsWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The form may be closed before the worker finishes, and then nothing is shown.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            // An exception thrown in DoWork takes precedence over the returned text.
            string errorText = e.Error != null ? e.Error.Message : e.Result as string;
            if (errorText == null)
            {
                MessageBox.Show("运单号上传成功.");
                // Closes the dialog with OK only on success. On error it stays open for another
                // try.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(errorText);
            }
        }
    }
}
