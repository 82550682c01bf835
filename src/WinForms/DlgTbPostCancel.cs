/*
 * Lets the user pick one cancellation reason, plus an optional note, and applies it to every
 * request in a caller-supplied list, sending one cancel call per entry through the given
 * TopClient. The constructor stores the client and the list. Load fills the reason list and the
 * count label. OK calls PostCancel, which runs the calls on a BackgroundWorker. DoWork counts
 * successes in the shared success field and collects distinct error messages. ProgressChanged
 * updates the progress bar from that count, and RunWorkerCompleted reports the outcome and closes
 * with OK when no errors came back or at least one cancel succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgTbPostCancel : Form
    {
        private IContainer components;
        /// <summary>
        /// DoWork changes these entries in place, writing the reason fields or the remark onto the
        /// caller's objects before each send.
        /// </summary>
        private List<QianniuDeliveryOrderCancelRequest.CpCancelTopRequestDomain> requestDataList;
        private Trans.TopClient client;
        /// <summary>
        /// Counts the requests whose response reported Model true; PostCancel resets it to zero and
        /// the Success property exposes it.
        /// </summary>
        private int success;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtMemo = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.labTotalCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbReason = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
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
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 212);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(608, 140);
            this.pnlButtonBar.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(84, 12);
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
            // txtMemo
            // 
            this.txtMemo.Location = new System.Drawing.Point(157, 131);
            this.txtMemo.Margin = new System.Windows.Forms.Padding(6);
            this.txtMemo.Match = "";
            this.txtMemo.MatchMessage = "格式错误，请重输";
            this.txtMemo.MaxLength = 1000;
            this.txtMemo.Multiline = true;
            this.txtMemo.MustInput = false;
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.NoInputMessage = "请输入";
            this.txtMemo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMemo.Size = new System.Drawing.Size(408, 65);
            this.txtMemo.TabIndex = 2;
            // 
            // labTotalCount
            // 
            this.labTotalCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.labTotalCount.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTotalCount.ForeColor = System.Drawing.Color.Red;
            this.labTotalCount.Location = new System.Drawing.Point(0, 0);
            this.labTotalCount.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotalCount.Name = "labTotalCount";
            this.labTotalCount.Size = new System.Drawing.Size(608, 76);
            this.labTotalCount.TabIndex = 0;
            this.labTotalCount.Text = "本次共选择了 {0} 个包裹";
            this.labTotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 24);
            this.label1.TabIndex = 12;
            this.label1.Text = "取消原因：";
            // 
            // cmbReason
            // 
            this.cmbReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReason.FormattingEnabled = true;
            this.cmbReason.Location = new System.Drawing.Point(157, 87);
            this.cmbReason.Margin = new System.Windows.Forms.Padding(6);
            this.cmbReason.Name = "cmbPlatform";
            this.cmbReason.Size = new System.Drawing.Size(408, 32);
            this.cmbReason.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(38, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 24);
            this.label2.TabIndex = 12;
            this.label2.Text = "其他补充：";
            // 
            // DlgTbPostCancel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(608, 352);
            this.Controls.Add(this.txtMemo);
            this.Controls.Add(this.cmbReason);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.labTotalCount);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgTbPostCancel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "淘宝寄件-取消寄件";
            this.Load += new System.EventHandler(this.DlgTbPostCancel_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private FormatTextBox txtMemo;

        private Label labTotalCount;
        private Label label1;
        protected ComboBox cmbReason;
        private Label label2;

        public int Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// Enter-as-Tab handling is hooked up only when the user setting is on; KeyPreview lets the
        /// form see keys before the focused control does.
        /// </summary>
        public DlgTbPostCancel(Trans.TopClient client, List<QianniuDeliveryOrderCancelRequest.CpCancelTopRequestDomain> requestDataList)
        {
            InitializeComponent();

            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += Utility.Form_KeyPress;
            }

            this.client = client;
            this.requestDataList = requestDataList;
        }

        private void DlgTbPostCancel_Load(object sender, EventArgs e)
        {
            // The label text set in InitializeComponent holds a {0} placeholder, which is replaced
            // here with the list count, e.g. 3 entries gives the number 3.
            labTotalCount.Text = string.Format(labTotalCount.Text, requestDataList.Count);

            //原因
            List<Option> options = new List<Option>();
            options.Add(new Option("60", "不想寄了"));
            options.Add(new Option("83", "信息填错了(需修改取件时间/地址等)"));
            options.Add(new Option("11", "联系不上快递员"));
            options.Add(new Option("72", "快递员未准时上门取件"));
            options.Add(new Option("112", "快递员不愿意上楼/上门取件"));
            options.Add(new Option("74", "快递员服务态度不好"));
            options.Add(new Option("8", "快递员多收费"));
            options.Add(new Option("110", "快递员反馈因运力紧张暂无法揽收"));
            options.Add(new Option("15", "不是我要的快递"));
            options.Add(new Option("71", "我觉得价格有点贵"));
            // Value "0" is the free-text choice, and both btnOK_Click and DoWork treat it
            // specially.
            options.Add(new Option("0", "其他原因(在下面补充填写)"));
            cmbReason.DisplayMember = "Text";
            cmbReason.ValueMember = "Value";
            cmbReason.DataSource = options;
            // Preselecting the first reason means SelectedItem is already set when OK is clicked.
            cmbReason.SelectedIndex = 0;

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            var option = cmbReason.SelectedItem as Option;
            // The free-text choice needs a non-blank note, so the dialog stays open and focuses
            // the note box instead of sending.
            if (option.Value.Equals("0") && string.IsNullOrEmpty(txtMemo.Text.Trim()))
            {
                MessageBox.Show("请填写补充内容");
                txtMemo.Focus();
                return;
            }
            // The note is trimmed here, so DoWork receives the remark without surrounding
            // whitespace.
            PostCancel(option.Value, option.Text, txtMemo.Text.Trim());
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 执行取消寄件
        /// </summary>
        public void PostCancel(string reason_code, string reason, string remark)
        {
            // The bar's maximum is the request count, matching the i + 1 values that DoWork
            // reports.
            Utility.ShowProgressBar(this, requestDataList.Count, "正在准备...");

            BackgroundWorker requestMemoWorker = new BackgroundWorker();
            requestMemoWorker = new BackgroundWorker();
            requestMemoWorker.WorkerSupportsCancellation = true;
            requestMemoWorker.DoWork += new DoWorkEventHandler(requestMemoWorker_DoWork);
            requestMemoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMemoWorker_RunWorkerCompleted);
            requestMemoWorker.WorkerReportsProgress = true;
            requestMemoWorker.ProgressChanged += new ProgressChangedEventHandler(requestMemoWorker_ProgressChanged);

            // Clearing success before the worker starts makes each run count from zero.
            success = 0;
            // The three strings travel to DoWork as one array in the order code, text, remark.
            string[] args = new string[] { reason_code, reason, remark };
            requestMemoWorker.RunWorkerAsync(args);
        }

        void requestMemoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string reason_code = args[0];
            string reason = args[1];
            string remark = args[2];

            List<string> errors = new List<string>();

            for (int i = 0; i < requestDataList.Count; i++)
            {
                var request = new QianniuDeliveryOrderCancelRequest();
                var requestData = requestDataList[i];
                // With code "0" only Remark is set, and ReasonCode and Reason keep whatever the
                // entry already held; otherwise the chosen code and text are set and Remark is
                // left as it was.
                if (reason_code.Equals("0"))
                {
                    requestData.Remark = remark;
                }
                else
                {
                    requestData.ReasonCode = reason_code;
                    requestData.Reason = reason;
                }
                
                request.ParamCpCancelTopRequest_ = requestData;

                var response = client.Request<QianniuDeliveryOrderCancelResponse>(request);

                // Each kind of failure adds its message only once, so errors holds distinct
                // messages rather than one line per failed request; e.g. five unreachable-service
                // failures give one line.
                if (response == null)
                {
                    string msg1 = "无法访问淘宝服务";
                    if (!errors.Contains(msg1))
                    {
                        errors.Add(msg1);
                    }
                }
                else if (response.IsError)
                {
                    string msg1 = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msg1))
                    {
                        // When there is no sub-message, the top-level message and the sub-code are
                        // joined with a comma.
                        msg1 = response.ErrMsg + "," + response.SubErrCode;
                    }
                    msg1 = "取消寄件出错：" + msg1;
                    if (!errors.Contains(msg1))
                    {
                        errors.Add(msg1);
                    }
                }
                else if (!string.IsNullOrEmpty(response.Result.ResErrMsg))
                {
                    string msg1 = "取消寄件出错：" + response.Result.ResErrMsg;
                    if (!errors.Contains(msg1))
                    {
                        errors.Add(msg1);
                    }
                }
                else if (response.Result.Model)
                {
                    this.Success += 1;
                }
                else
                {
                    string msg1 = "取消寄件失败";
                    if (!errors.Contains(msg1))
                    {
                        errors.Add(msg1);
                    }
                }
                
                var worker = sender as BackgroundWorker;
                // The reported value is the 1-based count of processed entries, not a percentage;
                // the handler does not read the false user state.
                worker.ReportProgress(i + 1, false);
            }

            e.Result = errors;
        }

        void requestMemoWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The dialog may close while the worker is still running, so updates to a disposed
            // form are skipped.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.ProgressPercentage < 0 && e.ProgressPercentage > requestDataList.Count)
            {
                return;
            }

            Utility.SetProgressBar(this, e.ProgressPercentage, "正在批量取消寄件，已成功 " + this.Success + " 个...");
        }

        void requestMemoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);

            // An exception that escapes DoWork arrives here as e.Error, and the dialog then stays
            // open.
            if (e.Error != null)
            {
                MessageBox.Show("取消寄件失败，错误信息：\n" + e.Error.Message);
                return;
            }

            List<string> errors = e.Result as List<string>;
            // No collected errors means every request succeeded, so the dialog closes with OK and
            // shows no message.
            if (errors == null || errors.Count <= 0)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            // With errors and no successes the dialog stays open. With some successes it shows a
            // summary and closes with OK, where the failed count is the list count minus success,
            // e.g. 5 sent and 3 succeeded gives 2.
            if (this.Success <= 0)
            {
                MessageBox.Show("取消寄件失败，错误信息：\n" + PrintErrorLines(errors));
            }
            else
            {
                MessageBox.Show(string.Format("取消寄件完成，已成功{0}个，失败{1}个：\n", this.Success, requestDataList.Count - success) + PrintErrorLines(errors));
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Joins the messages one per line, each followed by a newline.
        /// </summary>
        private string PrintErrorLines(List<string> errors)
        {
            StringBuilder sb = new StringBuilder();
            foreach(string error in errors)
            {
                sb.AppendLine(error);
            }
            return sb.ToString();
        }

    }
}
