/*
 * Dialog that sends waybill codes, typed in or imported from Excel, to the HTTP server's recycle
 * action and shows each code's outcome in a grid. Codes are pulled from free text by ParseCodes or
 * collected into ImportItems by the import callbacks. They are capped at 2000 and confirmed, then
 * written as pending rows by BindRecord before SubmitRecycle starts a background worker. The
 * worker posts the codes in groups of 100 through SubmitRecycleService and reports each group's
 * records, which the UI thread matches back to grid rows through the row Tag. The courier list
 * comes from AppCache and is loaded on a second worker when the cache is empty.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgRecycleWaybill : BasicForm
    {
        /// <summary>
        /// Codes gathered by dialog_OnImport during one Excel import; cleared before each import
        /// dialog opens and read after it closes.
        /// </summary>
        List<string> ImportItems = new List<string>();

        public DlgRecycleWaybill()
        {
            InitializeComponent();

            this.Width = 980;

            InitializeLastSize();

            // Platform values are numeric strings because btnSubmit_Click and btnImport_Click pass
            // them through int.Parse; selecting index 0 means a platform is always chosen once the
            // list is bound.
            List<Option> list = new List<Option>();
            list.Add(new Option("1", "菜鸟"));
            list.Add(new Option("8", "拼多多"));
            list.Add(new Option("11", "抖店"));
            cmbPlatform.DisplayMember = "Text";
            cmbPlatform.ValueMember = "Value";
            cmbPlatform.DataSource = list;
            cmbPlatform.SelectedIndex = 0;

            // When the cache is already filled the courier combo is bound at once; otherwise it
            // stays empty until the background load completes.
            if(AppCache.LogisticsCompanyList != null)
            {
                BindCompany();
            }
            else
            {
                LoadCompanyData();
            }
        }

        private void DlgRecycleWaybill_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Fills the courier combo from AppCache.EnableLogisticsCompanyList, keeping only codes
        /// that PublishBranchUtil.ContainsCode accepts, with the code as value and the name as
        /// text. An empty result leaves no selection, and both submit paths then stop with a
        /// message.
        /// </summary>
        private void BindCompany()
        {
            List<Option> list = new List<Option>();
            foreach (Top.Api.Domain.LogisticsCompany lc in AppCache.EnableLogisticsCompanyList)
            {
                if (PublishBranchUtil.ContainsCode(lc.Code))
                {
                    list.Add(new Option(lc.Code, lc.Name));
                }
            }
            cmbCP.DisplayMember = "Text";
            cmbCP.ValueMember = "Value";
            cmbCP.DataSource = list;
            if (list.Count > 0)
            {
                cmbCP.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows the wait overlay and fetches the courier list off the UI thread; the overlay is
        /// removed in requestCompanyWorker_RunWorkerCompleted.
        /// </summary>
        public void LoadCompanyData()
        {
            Utility.ShowWait(this, "请稍候...");
            BackgroundWorker requestCompanyWorker = new BackgroundWorker();
            requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
            requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            requestCompanyWorker.RunWorkerAsync();
        }

        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may be closed before the fetch ends, so nothing is touched on a disposed
            // form.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            // A null result leaves both the cache and the combo unchanged; a filled result is
            // cached so later instances of this dialog bind directly in the constructor.
            if (e.Result != null)
            {
                AppCache.LogisticsCompanyList = e.Result as List<Top.Api.Domain.LogisticsCompany>;
                BindCompany();
            }
        }



        /// <summary>
        /// Recounts on every edit. Going over 2000 only turns the label red; the hard limit is
        /// enforced in btnSubmit_Click.
        /// </summary>
        private void txtWaybillCode_TextChanged(object sender, EventArgs e)
        {
            List<string> items = ParseCodes(txtWaybillCode.Text);
            labCount.Text = string.Format("已输入{0}个运单号，一次最多上传2000个运单", items.Count);
            if (items.Count > 2000)
            {
                labCount.ForeColor = Color.Red;
            }
            else
            {
                labCount.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Returns every run of 10 or more letters, digits or hyphens; any other character
        /// separates codes, and duplicates are kept. Text of 10 characters or fewer yields an empty
        /// list without scanning. Example: "AB12345678, 9876543210X" gives two codes, of 10 and 11
        /// characters.
        /// </summary>
        private List<string> ParseCodes(string text)
        {
            List<string> codes = new List<string>();
            if(text.Length > 10)
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[A-Za-z0-9-]{10,}");
                System.Text.RegularExpressions.MatchCollection matches = reg.Matches(text);
                foreach (System.Text.RegularExpressions.Match match in matches)
                {
                    codes.Add(match.Value);
                }
            }
            return codes;
        }



        private void btnClear_Click(object sender, EventArgs e)
        {
            this.txtWaybillCode.Clear();
        }

        /// <summary>
        /// Checks run in this order: more than 2000 codes, no codes, then no courier selected; each
        /// shows a message and returns without changing the grid.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            List<string> codes = ParseCodes(txtWaybillCode.Text);
            if(codes.Count > 2000)
            {
                MessageBox.Show("超过2000个面单，请分批处理");
                return;
            }
            if (codes.Count <= 0)
            {
                MessageBox.Show("请先输入运单号");
                return;
            }
            Option cpOption = cmbCP.SelectedItem as Option;
            if(cpOption == null)
            {
                MessageBox.Show("请选择物流公司");
                return;
            }
            Option soOption = cmbPlatform.SelectedItem as Option;
            string msg = string.Format("平台:{0}\t物流公司:{1}\n共回收{2}个面单，确认无误请点确定按钮", soOption.Text,cpOption.Text, codes.Count);
            if (Utility.ShowConfirmDialog(msg))
            {
                // BindRecord has to run before SubmitRecycle, because progress updates find rows
                // by their Tag and compute the percentage from the grid's row count.
                BindRecord(codes, soOption.Text);
                SubmitRecycle(codes, int.Parse(soOption.Value), cpOption.Value);
            }
        }

        /// <summary>
        /// Replaces the grid contents with one pending row per code. The value array follows the
        /// column order: code, platform text, branch code, cancel date, status text. The code is
        /// also stored in the row Tag for FindRow.
        /// </summary>
        private void BindRecord(List<string> codes, string platform)
        {
            grdRecords.Rows.Clear();
            foreach(string code in codes)
            {
                object[] values = new object[grdRecords.Columns.Count];
                values[0] = code;
                values[1] = platform;
                values[2] = null;
                values[3] = null;
                values[4] = "正在执行...";
                int i = grdRecords.Rows.Add(values);
                grdRecords.Rows[i].Tag = code;
            }
        }

        /// <summary>
        /// Draws the 1-based row number into the row header, offset 12 and 5 pixels from the row's
        /// top-left corner, using the row's inherited font or the grid's default font.
        /// </summary>
        private void grdRecords_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {

                String sCount = e.RowIndex.ToString();//行的索引值 
                int intCount = 0;
                intCount = Convert.ToInt32(sCount) + 1;
                String realRowIndex = intCount.ToString();//行真正的索引值



                e.Graphics.DrawString(realRowIndex, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b,
            e.RowBounds.Location.X + 12,
            e.RowBounds.Location.Y + 5);

            }

        }

        /// <summary>
        /// Locks the three action buttons until requestImportWorker_RunWorkerCompleted, so the
        /// reused worker cannot be started again while it is busy. The progress bar maximum is the
        /// number of codes, not 100.
        /// </summary>
        private void SubmitRecycle(List<string> codes, int platform, string cpCode)
        {
            btnSubmit.Enabled = false;
            btnImport.Enabled = false;
            btnClear.Enabled = false;

            this.labProgressMsg.Text = string.Format("正在执行回收，共{0}个，已完成{1}个...", codes.Count, 0);
            this.progressBar1.Visible = true;
            this.progressBar1.Maximum = codes.Count;
            this.labProgress.Visible = true;

            this.progressBar1.Value = 0;
            this.labProgress.Text = "0%";

            // The worker is created and wired once, on first use, and then reused for later
            // submissions.
            if (requestImportWorker == null)
            {
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);                
            }
            // The argument order platform, courier code, code list must match the casts in
            // requestImportWorker_DoWork.
            requestImportWorker.RunWorkerAsync(new object[] { platform , cpCode , codes});
        }

        private BackgroundWorker requestImportWorker;

        /// <summary>
        /// Runs off the UI thread. It splits the codes into groups of up to 100 and submits each
        /// group in turn. After each group it reports the running count of processed codes as the
        /// progress value, together with that group's records.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int itemCount = 0;
            int errorNum = 0;

            object[] param = e.Argument as object[];
            int platform = (int)param[0];
            string cpCode = (string)param[1];
            List<string> allCodes = param[2] as List<string>;


            List<List<string>> groups = new List<List<string>>();
            // For 100 codes or fewer the caller's list is used as the only group. Otherwise, for
            // example, 250 codes give groups of 100, 100 and 50: at i=200 only 50 remain.
            if (allCodes.Count <= 100)
            {
                groups.Add(allCodes);
            }
            else
            {
                for (int i = 0; i < allCodes.Count; i += 100)
                {
                    int count = 100;
                    if (allCodes.Count - i < 100)
                    {
                        count = allCodes.Count - i;
                    }
                    List<string> group = new List<string>();
                    group.AddRange(allCodes.GetRange(i, count));
                    groups.Add(group);
                }
            }

            foreach (List<string> group in groups)
            {
                string error = null;
                List<WaybillCodeRecord> result = SubmitRecycleService(platform,cpCode,group, out error);
                // A failed request turns every code of the group into a record whose Goods holds
                // the error message, so each of those rows shows the message in red.
                if (error != null)
                {
                    result = new List<WaybillCodeRecord>();
                    foreach (string code in group)
                    {
                        WaybillCodeRecord item = new WaybillCodeRecord();
                        item = new WaybillCodeRecord();


                        item.WaybillCode = code;
                        item.Goods = error;
                        result.Add(item);
                    }
                }
                else
                {
                    foreach (WaybillCodeRecord wr in result)
                    {
                        // errorNum counts records with empty Goods, which the grid shows as
                        // success; it is reported as the third number of the final message.
                        if (string.IsNullOrEmpty(wr.Goods))
                        {
                            errorNum++;
                        }
                    }
                }
                itemCount += group.Count;
                this.requestImportWorker.ReportProgress(itemCount, result);
            }
            // The result holds the total code count, the processed count and the count from
            // errorNum, in that order, as read by requestImportWorker_RunWorkerCompleted.
            e.Result = new int[] { allCodes.Count, itemCount,errorNum };
        }
        /// <summary>
        /// The progress value is a code count, not a percentage. It is clamped to the bar maximum,
        /// and the label percentage is computed from it; for example, 100 of 250 rows gives 40%.
        /// </summary>
        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            List<WaybillCodeRecord> items = e.UserState as List<WaybillCodeRecord>;
            if (e.ProgressPercentage < this.progressBar1.Maximum)
            {
                this.progressBar1.Value = e.ProgressPercentage;
            }
            else
            {
                this.progressBar1.Value = this.progressBar1.Maximum;
            }
            int percent = (int)(e.ProgressPercentage * 100f / grdRecords.Rows.Count);
            this.labProgress.Text = percent + "%";
            this.labProgress.Refresh();
            this.labProgressMsg.Text = string.Format("正在执行回收，共{0}个，已完成{1}个...", grdRecords.Rows.Count, e.ProgressPercentage);
            this.labProgressMsg.Refresh();


            foreach (WaybillCodeRecord wr in items)
            {
                DataGridViewRow row = FindRow(wr.WaybillCode);
                if (row != null)
                {
                    row.Cells["colBranchCode"].Value = wr.BranchCode;
                    // Dates not later than ten years before AppCache.SystemTime, such as an unset
                    // default, leave the cancel-date cell blank.
                    if (wr.CancelDate > AppCache.SystemTime.AddYears(-10))
                    {
                        row.Cells["colCancelDate"].Value = wr.CancelDate.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    // Empty Goods means success, shown in blue; any other text is shown as the
                    // failure reason in red.
                    if(string.IsNullOrEmpty(wr.Goods))
                    {
                        row.Cells["colResult"].Value = "回收成功";
                        row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = wr.Goods;
                        row.Cells["colResult"].Style.ForeColor = Color.Red;
                    }
                    
                }
            }

        }

        /// <summary>
        /// Linear search over row Tags. When a code appears more than once, only the first matching
        /// row is returned, so later duplicates keep their pending text.
        /// </summary>
        private DataGridViewRow FindRow(string code)
        {
            for (int i = 0; i < grdRecords.Rows.Count; i++)
            {
                if (code.Equals(grdRecords.Rows[i].Tag))
                {
                    return grdRecords.Rows[i];
                }
            }
            return null;
        }

        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                Utility.CancelProgressBar(this);

                btnSubmit.Enabled = true;
                btnImport.Enabled = true;
                btnClear.Enabled = true;

                int[] result = e.Result as int[];

                this.labProgressMsg.Text = string.Format("执行结束，共{0}个，已完成{1}个，成功{2}个。", result[0], result[1],result[2]);
            }
        }

        /// <summary>
        /// Joins the group with commas and posts it as form fields to the server address. A 200
        /// response that Utility.ParseError reads as no error is parsed into records. Any other
        /// outcome sets errorMessage and returns null.
        /// </summary>
        private static List<WaybillCodeRecord> SubmitRecycleService(int platform, string cpCode, List<string> group,out string errorMessage)
        {
            errorMessage = null;
            System.Text.StringBuilder builderCode = new System.Text.StringBuilder();
            foreach (string code in group)
            {
                if (builderCode.Length > 0)
                {
                    builderCode.Append(",");
                }
                builderCode.Append(code);
            }
            {
                MyWebClient webClient = new MyWebClient();
                webClient.Encoding = System.Text.Encoding.UTF8;
                {
                    NameValueCollection reqParams = new NameValueCollection();
                    reqParams.Add("service", "RdsService");
                    reqParams.Add("action", "RecycleWaybillCode");
                    reqParams.Add("param1", platform.ToString());
                    reqParams.Add("param2", cpCode);
                    reqParams.Add("param3", builderCode.ToString());
                    {
                        ResponseResult result = new ResponseResult();
                        result.Text = webClient.Post(Utility.GetHttpServerAddress(), reqParams);
                        result.Status = webClient.StatusCode;
                        webClient = null;
                        {
                            ResponseError error = null;
                            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
                            {
                                error = Utility.ParseError(result.Text);
                                if (error == null)
                                {
                                    return WaybillCodeRecord.ParseJSONArray(result.Text);
                                }
                                else
                                {
                                    errorMessage = error.Message;
                                }
                            }
                            else
                            {
                                error = Utility.ParseError(result.Status);
                                errorMessage = error.Message;
                            }
                            return null;
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Requires a courier before opening the import dialog. The dialog is modal and fills
        /// ImportItems through dialog_OnImport; afterwards the same 2000 and empty checks as manual
        /// submission apply, but only if the dialog reports successful rows.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            Option cpOption = cmbCP.SelectedItem as Option;
            if (cpOption == null)
            {
                MessageBox.Show("请先选择物流公司");
                return;
            }

            DlgImportExcel dialog = new DlgImportExcel();
            dialog.MinColumnCount = 1;
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Code", "运单号", true));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);

            ImportItems.Clear();

            dialog.ShowDialog();

            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                List<string> items = ImportItems;
                if (items.Count > 2000)
                {
                    MessageBox.Show("超过2000个面单，请分批处理");
                    return;
                }
                if (items.Count <= 0)
                {
                    MessageBox.Show("没有导入任何运单号");
                    return;
                }

                Option soOption = cmbPlatform.SelectedItem as Option;
                string msg = string.Format("平台:{0}\t物流公司:{1}\n共回收{2}个面单，确认无误请点确定按钮", soOption.Text, cpOption.Text, items.Count);
                if (Utility.ShowConfirmDialog(msg))
                {
                    BindRecord(items, soOption.Text);
                    SubmitRecycle(items, int.Parse(soOption.Value), cpOption.Value);
                }
            }
        }

        /// <summary>
        /// Marks a row as failed when its Code column, identified by the column Tag, is blank after
        /// trimming; other tagged columns are not checked.
        /// </summary>
        static void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag != null)
                {
                    string cellValue = e.Row.Cells[i].Value.ToString().Trim();
                    string name = sender.Columns[i].Tag.ToString();
                    switch (name)
                    {
                        case "Code":
                            if (cellValue.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// Rows whose Error cell holds "1" are rejected; every other row's Code value is appended
        /// to ImportItems without further parsing.
        /// </summary>
        void dialog_OnImport(System.ComponentModel.BackgroundWorker sender, ImportEventArgs e)
        {
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }
            string code = DlgImportExcel.GetCellData(e.DataRow, "Code");
            ImportItems.Add(code);
            e.IsError = false;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer container released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private Evmenia.DranoNo.Windows.WinForms.FormatTextBox txtWaybillCode;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labCount;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.GroupBox pnlStep2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label labProgressMsg;
        private System.Windows.Forms.DataGridView grdRecords;
        protected System.Windows.Forms.ComboBox cmbPlatform;
        private System.Windows.Forms.Label label2;
        protected System.Windows.Forms.ComboBox cmbCP;
        private System.Windows.Forms.Label labCP;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labProgress;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCreateDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPlatform;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBranchCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCancelDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResult;

        /// <summary>
        /// Builds the left input pane (platform and courier combos, count label, multiline code
        /// box, three buttons) and the right result pane (progress row and a read-only five-column
        /// grid whose first column, colCreateDate, receives the waybill code from BindRecord).
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnlStep2 = new System.Windows.Forms.GroupBox();
            this.grdRecords = new System.Windows.Forms.DataGridView();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labProgress = new System.Windows.Forms.Label();
            this.labProgressMsg = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtWaybillCode = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.cmbCP = new System.Windows.Forms.ComboBox();
            this.labCP = new System.Windows.Forms.Label();
            this.cmbPlatform = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labCount = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.colCreateDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPlatform = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranchCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCancelDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.pnlStep2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRecords)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(15, 15);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(12);
            this.panel1.Size = new System.Drawing.Size(2383, 1176);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.pnlStep2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(770, 12);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.panel3.Size = new System.Drawing.Size(1601, 1152);
            this.panel3.TabIndex = 3;
            // 
            // pnlStep2
            // 
            this.pnlStep2.Controls.Add(this.grdRecords);
            this.pnlStep2.Controls.Add(this.panel6);
            this.pnlStep2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStep2.Location = new System.Drawing.Point(50, 0);
            this.pnlStep2.Name = "pnlStep2";
            this.pnlStep2.Padding = new System.Windows.Forms.Padding(20);
            this.pnlStep2.Size = new System.Drawing.Size(1551, 1152);
            this.pnlStep2.TabIndex = 2;
            this.pnlStep2.TabStop = false;
            this.pnlStep2.Text = "第二步：执行结果";
            // 
            // grdRecords
            // 
            this.grdRecords.AllowUserToAddRows = false;
            this.grdRecords.AllowUserToDeleteRows = false;
            this.grdRecords.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdRecords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCreateDate,
            this.colPlatform,
            this.colBranchCode,
            this.colCancelDate,
            this.colResult});
            this.grdRecords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdRecords.Location = new System.Drawing.Point(20, 101);
            this.grdRecords.Name = "grdRecords";
            this.grdRecords.ReadOnly = true;
            this.grdRecords.RowHeadersWidth = 50;
            this.grdRecords.RowTemplate.Height = 28;
            this.grdRecords.Size = new System.Drawing.Size(1511, 1031);
            this.grdRecords.TabIndex = 0;
            this.grdRecords.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdRecords_RowPostPaint);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel7);
            this.panel6.Controls.Add(this.labProgressMsg);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(20, 48);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(1511, 53);
            this.panel6.TabIndex = 5;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.progressBar1);
            this.panel7.Controls.Add(this.labProgress);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel7.Location = new System.Drawing.Point(1021, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(490, 53);
            this.panel7.TabIndex = 4;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 5);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(6);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(412, 33);
            this.progressBar1.TabIndex = 3;
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(430, 9);
            this.labProgress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(34, 24);
            this.labProgress.TabIndex = 2;
            this.labProgress.Text = "0%";
            // 
            // labProgressMsg
            // 
            this.labProgressMsg.AutoSize = true;
            this.labProgressMsg.Location = new System.Drawing.Point(6, 7);
            this.labProgressMsg.Name = "labProgressMsg";
            this.labProgressMsg.Size = new System.Drawing.Size(298, 24);
            this.labProgressMsg.TabIndex = 1;
            this.labProgressMsg.Text = "正在等待提交运单号......";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(12, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(758, 1152);
            this.panel2.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtWaybillCode);
            this.groupBox1.Controls.Add(this.panel5);
            this.groupBox1.Controls.Add(this.panel4);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(20);
            this.groupBox1.Size = new System.Drawing.Size(758, 1152);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "第一步：输入运单号";
            // 
            // txtWaybillCode
            // 
            this.txtWaybillCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtWaybillCode.Location = new System.Drawing.Point(20, 165);
            this.txtWaybillCode.Margin = new System.Windows.Forms.Padding(6);
            this.txtWaybillCode.Match = "";
            this.txtWaybillCode.MatchMessage = "格式错误，请重输";
            this.txtWaybillCode.Multiline = true;
            this.txtWaybillCode.MustInput = false;
            this.txtWaybillCode.Name = "txtWaybillCode";
            this.txtWaybillCode.NoInputMessage = "请输入";
            this.txtWaybillCode.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtWaybillCode.Size = new System.Drawing.Size(718, 867);
            this.txtWaybillCode.TabIndex = 0;
            this.txtWaybillCode.TextChanged += new System.EventHandler(this.txtWaybillCode_TextChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.cmbCP);
            this.panel5.Controls.Add(this.labCP);
            this.panel5.Controls.Add(this.cmbPlatform);
            this.panel5.Controls.Add(this.label2);
            this.panel5.Controls.Add(this.labCount);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(20, 48);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(718, 117);
            this.panel5.TabIndex = 4;
            // 
            // cmbCP
            // 
            this.cmbCP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCP.FormattingEnabled = true;
            this.cmbCP.Location = new System.Drawing.Point(423, 7);
            this.cmbCP.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCP.Name = "cmbCP";
            this.cmbCP.Size = new System.Drawing.Size(239, 32);
            this.cmbCP.TabIndex = 1;
            // 
            // labCP
            // 
            this.labCP.AutoSize = true;
            this.labCP.Location = new System.Drawing.Point(353, 11);
            this.labCP.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labCP.Name = "labCP";
            this.labCP.Size = new System.Drawing.Size(58, 24);
            this.labCP.TabIndex = 77;
            this.labCP.Text = "快递";
            this.labCP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbPlatform
            // 
            this.cmbPlatform.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPlatform.FormattingEnabled = true;
            this.cmbPlatform.Location = new System.Drawing.Point(116, 6);
            this.cmbPlatform.Margin = new System.Windows.Forms.Padding(6);
            this.cmbPlatform.Name = "cmbPlatform";
            this.cmbPlatform.Size = new System.Drawing.Size(192, 32);
            this.cmbPlatform.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 10);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 74;
            this.label2.Text = "选择平台";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labCount
            // 
            this.labCount.AutoSize = true;
            this.labCount.Location = new System.Drawing.Point(4, 68);
            this.labCount.Name = "labCount";
            this.labCount.Size = new System.Drawing.Size(394, 24);
            this.labCount.TabIndex = 1;
            this.labCount.Text = "请输入运单号，一次最多2000个运单";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnImport);
            this.panel4.Controls.Add(this.btnClear);
            this.panel4.Controls.Add(this.btnSubmit);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(20, 1032);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(718, 100);
            this.panel4.TabIndex = 3;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(260, 17);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(178, 53);
            this.btnImport.TabIndex = 1;
            this.btnImport.Text = "从Excel导入";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(520, 17);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(178, 53);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "清空";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(18, 17);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(178, 53);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "提交回收";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // colCreateDate
            // 
            this.colCreateDate.HeaderText = "运单号";
            this.colCreateDate.Name = "colCreateDate";
            this.colCreateDate.ReadOnly = true;
            this.colCreateDate.Width = 120;
            // 
            // colPlatform
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colPlatform.DefaultCellStyle = dataGridViewCellStyle1;
            this.colPlatform.HeaderText = "平台";
            this.colPlatform.Name = "colPlatform";
            this.colPlatform.ReadOnly = true;
            this.colPlatform.Width = 60;
            // 
            // colBranchCode
            // 
            this.colBranchCode.HeaderText = "网点代码";
            this.colBranchCode.Name = "colBranchCode";
            this.colBranchCode.ReadOnly = true;
            this.colBranchCode.Width = 80;
            // 
            // colCancelDate
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colCancelDate.DefaultCellStyle = dataGridViewCellStyle2;
            this.colCancelDate.HeaderText = "取消时间";
            this.colCancelDate.Name = "colCancelDate";
            this.colCancelDate.ReadOnly = true;
            this.colCancelDate.Width = 120;
            // 
            // colResult
            // 
            this.colResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colResult.HeaderText = "回收结果";
            this.colResult.Name = "colResult";
            this.colResult.ReadOnly = true;
            this.colResult.Width = 77;
            // 
            // DlgRecycleWaybill
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2413, 1206);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MinimizeBox = false;
            this.Name = "DlgRecycleWaybill";
            this.Padding = new System.Windows.Forms.Padding(15);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量回收面单";
            this.Load += new System.EventHandler(this.DlgRecycleWaybill_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.pnlStep2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdRecords)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
