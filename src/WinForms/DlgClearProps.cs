/*
 * Shows the stock records of one product whose spec-property combination is not among those the
 * product's current sale-property options allow, and lets the user tick records and ask the server
 * to clear them. The constructor parses the product's sale properties into OptionSet. On Load,
 * buildTable inserts a read-only column per property and records every valid combination in
 * keySet. LoadStock then fetches the stocks on a background worker unless Stocks was preset.
 * bindStocks adds a row only for stocks whose combination key is missing from keySet, and the OK
 * button posts the ticked rows' combinations on a second worker, closing with OK on success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Net;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Entities;
using System.Collections.Specialized;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 清理无效属性
    /// </summary>
    public class DlgClearProps : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fixed grid columns: colCheck stays at index 0, and buildTable inserts one column per
        /// property from index 1, which pushes colStock to the last position.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStock;
        private Product product;
        /// <summary>
        /// Maps each property name to its allowed options. Its key order defines the inserted
        /// columns and the position of each value in a row.
        /// </summary>
        private Dictionary<string, List<Option>> optionSet = null;
        /// <summary>
        /// Stock records of the item. When a caller sets this before the dialog loads, no list
        /// request is made.
        /// </summary>
        private List<Stock> stocks = null;
        /// <summary>
        /// Each worker is created on first use and reused, with its handlers attached only once.
        /// </summary>
        private BackgroundWorker requestClearWorker = null;
        private BackgroundWorker requestListWorker = null;

        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        public Dictionary<string, List<Option>> OptionSet
        {
            get
            {
                return optionSet;
            }
            set
            {
                optionSet = value;
            }
        }

        public List<Stock> Stocks
        {
            get
            {
                return stocks;
            }
            set
            {
                stocks = value;
            }
        }

        /// <summary>
        /// Link name of every valid property combination. Only the keys are read, as the test that
        /// decides which stocks are shown.
        /// </summary>
        private Dictionary<String, object> keySet = new Dictionary<string, object>();//规格-库存的互斥性规则

        /// <summary>
        /// Parameterless form used by the designer. Product must be set before Load, which reads
        /// its name.
        /// </summary>
        public DlgClearProps()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ParseSaleProps must run before SalePropsValidOptions is read. With Enter-for-Tab
        /// enabled, KeyPreview lets the form's handler see key presses before the focused control.
        /// </summary>
        public DlgClearProps(Product product)
            : this()
        {
            Product = product;
            Utility.ParseSaleProps(Product);
            OptionSet = product.SalePropsValidOptions;//----通过商品对象查看属性对应值
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        /// <summary>
        /// Stops after building the table when there are no options, since buildTable has already
        /// cancelled the dialog.
        /// </summary>
        private void DlgClearProps_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + Product.Name;
            buildTable(OptionSet);
            if (OptionSet == null || OptionSet.Count <= 0)
                return;
            LoadStock();
        }

        /// <summary>
        /// Creates one column per property and enumerates the full cartesian product of options in
        /// mixed-radix order: for row i, the option index of property k is i / GetPitch(k) %
        /// count(k). With Color {Red, Blue} and Size {S, M, L}, count is 6. Color's pitch is 3,
        /// giving Red, Red, Red, Blue, Blue, Blue. Size's pitch is 1, giving S, M, L, S, M, L. The
        /// six rows become keys such as Color="Red",Size="S". A property with no options makes
        /// count 0, so no combination is valid.
        /// </summary>
        private void buildTable(Dictionary<string, List<Option>> optionSet)
        {
            if (optionSet == null || optionSet.Count <= 0)
            {
                MessageBox.Show("该产品规格属性缺失，请先编辑其规格属性");
                DialogResult = DialogResult.Cancel;
                return;
            }
            int[] optionCountSet = new Int32[optionSet.Keys.Count];
            int k = 0;
            int count = 1;
            foreach (String key in optionSet.Keys)
            {
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.HeaderText = key;
                col.Name = key;
                col.ReadOnly = true;
                col.Width = 120;
                // Inserting at k + 1 keeps the columns in key order after the checkbox column.
                dataGridView1.Columns.Insert(k + 1, col);
                count *= optionSet[key].Count;
                optionCountSet[k++] = optionSet[key].Count;
            }

            #region 构造单行
            // Values are first joined with & per row, then split again to build each link name.
            List<String> valueList = new List<string>();
            k = 0;
            foreach (String key in optionSet.Keys)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx_ = i / GetPitch(optionCountSet, k) % optionSet[key].Count;//如何得到此属性在表格内第:i行，第c+1列的索引值
                    if (valueList.Count <= i)
                        valueList.Add(optionSet[key][idx_].Text);
                    else
                        valueList[i] += "&" + optionSet[key][idx_].Text;

                }
                k++;
            }

            for (int i = 0; i < valueList.Count; i++)
            {
                String[] valueArr = valueList[i].Split(new char[] { '&' });
                keySet[GetPropLinkName(valueArr)] = true;
            }

            #endregion

        }

        private int compare(String a, string b)
        {
            return a.CompareTo(b);
        }

        //根据原序数，计算跨度
        private int GetPitch(int[] matrix, int m)
        {
            // The pitch of property m is the product of the option counts of all later properties.
            // For counts {2, 3, 4} it is 12 for m = 0, 4 for m = 1 and 1 for m = 2.
            int p = 1;
            for (int i = m + 1; i < matrix.Length; i++)
            {
                p *= matrix[i];
            }
            return p;
        }

        /// <summary>
        /// Asks for confirmation because clearing a property also clears its stock. Each ticked
        /// row's Tag link name is turned back into props and serialized to XML, one string per row.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!Utility.ShowConfirmDialog("清除规格属性，同时也会清除该属性对应的库存，是否继续？"))
                return;
            List<string> props = new List<string>();
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Rows start ticked because bindStocks puts true in this cell; the value's text is
                // parsed as a bool.
                if (bool.Parse(dataGridView1.Rows[i].Cells["colCheck"].Value.ToString()))
                {
                    props.Add(Prop.ToXml(DlgSelectProps.ParsePropFromString((string)dataGridView1.Rows[i].Tag)));
                }
            }
            if (props.Count <= 0)
            {
                MessageBox.Show("请钩选要清理的规格属性.");
                return;
            }
            Submit(props);
        }

        /// <summary>
        /// Cancels a running request first, shows the wait indicator, and starts the worker with
        /// the prop list as its argument.
        /// </summary>
        private void Submit(List<string> props)
        {
            if (requestClearWorker != null)
                requestClearWorker.CancelAsync();
            Utility.ShowWait(this);
            if (requestClearWorker == null)
            {
                requestClearWorker = new BackgroundWorker();
                requestClearWorker.DoWork += new DoWorkEventHandler(requestClearWorker_DoWork);
                requestClearWorker.WorkerSupportsCancellation = true;
                requestClearWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestClearWorker_RunWorkerCompleted);
            }
            requestClearWorker.RunWorkerAsync(props);
        }

        /// <summary>
        /// Runs off the UI thread. It posts ClearSpecProps with the item ID and the XML strings as
        /// a JSON array, then hands back the body and status. An exception here reaches the
        /// completed handler as e.Error.
        /// </summary>
        private void requestClearWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "ClearSpecProps");
            param.Add("param1", product.ItemId.ToString());
            param.Add("param2", JsonConvert.SerializeObject((List<string>)e.Argument));
            ResponseResult ret = new ResponseResult();
            ret.Text = wc.Post(Utility.GetHttpServerAddress(), param);
            ret.Status = wc.StatusCode;
            wc = null;
            e.Result = ret;
        }

        private void requestClearWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request ran, so nothing touches it after
            // disposal. On every remaining path the wait indicator is cancelled before any message
            // box.
            if (this.IsDisposed) return;
            if (e.Error != null)
            {
                Utility.CancelWait(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            ResponseResult retStr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (retStr.Status.Equals(HttpStatusCode.OK))
            {

                error = Utility.ParseError(retStr.Text);
                if (error == null)
                {
                    // On success the reply body is the number of cleared properties, shown as is.
                    // Setting DialogResult closes the dialog.
                    MessageBox.Show("共清理了 " + retStr.Text + " 个规格属性");
                    DialogResult = DialogResult.OK;

                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(retStr.Status));


        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        //根据表格中的一行数据构造规格定义
        private string GetPropLinkName(string[] props)
        {
            // Pairs each value with the column name at the same position, e.g.
            // Color="Red",Size="S". It depends on the property columns already being at indices
            // 1..n. The text must equal what DlgSelectProps.ParseKeyFromProps builds for a stock,
            // or the keySet lookup will not match.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < props.Length; i++)
            {
                if (i > 0)
                    sb.Append(",");
                sb.Append(dataGridView1.Columns[i + 1].Name + "=\"" + props[i] + "\"");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 从服务器加载格子库存
        /// </summary>
        private void LoadStock()
        {
            // Preset stocks are bound immediately; otherwise a request fills Stocks and binds them
            // on completion.
            if (Stocks == null)
            {
                if (requestListWorker != null)
                    requestListWorker.CancelAsync();
                Utility.ShowWait(this);
                if (requestListWorker == null)
                {
                    requestListWorker = new BackgroundWorker();
                    requestListWorker.WorkerSupportsCancellation = true;
                    requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                    requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                }
                requestListWorker.RunWorkerAsync();
            }
            else
                bindStocks();
        }


        /// <summary>
        /// Asks the server for every stock of the item and returns the body and status to the
        /// completed handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "GetItemAllStocks");
            param.Add("param1", product.ItemId.ToString());
            ResponseResult ret = new ResponseResult();
            ret.Text = wc.Post(Utility.GetHttpServerAddress(), param);
            ret.Status = wc.StatusCode;
            wc = null;
            e.Result = ret;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            if (e.Error != null)
            {
                Utility.CancelWait(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            ResponseResult retStr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (retStr.Status.Equals(HttpStatusCode.OK))
            {

                error = Utility.ParseError(retStr.Text);
                if (error == null)
                {
                    // The reply body is deserialized as a list of Stock before binding.
                    Stocks = JsonConvert.DeserializeObject(retStr.Text, typeof(List<Stock>)) as List<Stock>;
                    bindStocks();
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(retStr.Status));

        }

        /// <summary>
        /// Shows only invalid stocks. A stock with no SpecProps has a null link name and is always
        /// listed, and a stock whose link name is absent from keySet is listed too.
        /// </summary>
        private void bindStocks()
        {
            foreach (Stock stock in Stocks)
            {
                string linkName = null;
                List<Prop> props = null;
                if (stock.SpecProps != null)
                {
                    props = Prop.ParseXml(stock.SpecProps);
                    linkName = DlgSelectProps.ParseKeyFromProps(props);
                }
                if (linkName == null || !keySet.ContainsKey(linkName))
                {
                    // Row layout: index 0 is the tick, set on. Indices 1..n hold the stock's
                    // property values, taken by position rather than by name; extra values are
                    // dropped and missing ones left empty. The last index holds the stock's EndNum
                    // under colStock.
                    object[] vs = new object[OptionSet.Keys.Count + 2];
                    vs[0] = true;
                    for (int j = 0; j < OptionSet.Keys.Count; j++)
                    {
                        if (props != null && j < props.Count)
                        {
                            vs[j + 1] = props[j].Value;
                        }
                    }
                    vs[OptionSet.Keys.Count + 1] = stock.EndNum;
                    int rowId = dataGridView1.Rows.Add(vs);
                    // The link name kept in Tag is what btnOK_Click later sends; stocks without
                    // properties get an empty string.
                    dataGridView1.Rows[rowId].Tag = linkName == null ? "" : linkName;
                }
            }
            // With nothing to clear, the dialog ends with Cancel. AllowUserToAddRows is off, so
            // the count holds only stock rows.
            if (dataGridView1.Rows.Count <= 0)
            {
                MessageBox.Show("没有可清理的无效属性");
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Sets the text colour of every cell in the row.
        /// </summary>
        private void SetColor(DataGridViewRow row, Color color)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                row.Cells[i].Style.ForeColor = color;
            }
        }

        //根据属性组合名称 取库存
        private Double GetStockNum(String linkName)
        {
            // Finds the stock whose trimmed SpecProps equals the XML built from the link name. A
            // null XML matches a stock with null SpecProps. Returns 0 when no stock matches.
            String spec_prop = Prop.ToXml(DlgSelectProps.ParsePropFromString(linkName));
            foreach (Stock stock in Stocks)
            {
                if (stock.SpecProps == null && spec_prop == null)
                    return stock.EndNum;
                else if (stock.SpecProps != null && stock.SpecProps.Trim().Equals(spec_prop.Trim()))
                    return stock.EndNum;
            }
            return 0D;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vars
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridView dataGridView1;
        #endregion


        /// <summary>
        /// The grid begins with only colCheck and colStock; buildTable adds the property columns at
        /// run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.colCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colStock = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // colCheck
            // 
            this.colCheck.FalseValue = "False";
            this.colCheck.HeaderText = "";
            this.colCheck.Name = "colCheck";
            this.colCheck.TrueValue = "True";
            this.colCheck.Width = 35;
            // 
            // colStock
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colStock.DefaultCellStyle = dataGridViewCellStyle1;
            this.colStock.HeaderText = "库存";
            this.colStock.Name = "colStock";
            this.colStock.ReadOnly = true;
            this.colStock.Width = 60;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 347);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(398, 70);
            this.pnlButtonBar.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(90, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 10;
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
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "清理(&A)";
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
            this.btnCancel.TabIndex = 9;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheck,
            this.colStock});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 35;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(398, 347);
            this.dataGridView1.TabIndex = 13;
            // 
            // DlgClearProps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(398, 417);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgClearProps";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "清理商品规格属性：";
            this.Load += new System.EventHandler(this.DlgClearProps_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
