/*
 * Shows one row per combination of a product's sale-property options, with the current stock and
 * an editable quantity for each, and returns the quantities keyed by a property string. On Load
 * the grid columns and rows are built from the product's options, quantities from a preset Result
 * are filled in, and stock comes either from the product's cached detail or from a background
 * request to the server. Editing a quantity cell checks its format and recomputes the total
 * quantity and money in the status bar. On OK the input is validated, the projected stock is
 * checked against the product's limits, and Result is rebuilt from the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Net;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Components.Enumerations;
using System.Collections.Specialized;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 选择商品规格属性
    /// </summary>
    public partial class DlgSelectProps : BasicForm
    {

        #region 变量
        private string title = string.Empty;
        /// <summary>
        /// Works both ways: before showing, a caller may preset quantities keyed by the property
        /// string that GetPropLinkName builds; after OK it holds the dialog's quantities in the
        /// same form.
        /// </summary>
        private Dictionary<string, double> result;
        /// <summary>
        /// Sum of the quantity column, written only by SumMoney; checkData and Money read whatever
        /// the last sum left here.
        /// </summary>
        private double total;
        private bool hiddenPrice;
        private bool hiddenNum;
        /// <summary>
        /// A value of 0 or less makes GetStockNum add up a specification's stock over every
        /// warehouse instead of reading one.
        /// </summary>
        private int wareHouseId;
        /// <summary>
        /// While this stays Unkown, the price box is read-only and checkData skips the zero-total
        /// check and the stock-limit warnings.
        /// </summary>
        private StorageIO ioType = StorageIO.Unkown;
        private Product product;
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Rows whose quantity is above zero get the bold font, and all other rows get this one, so
        /// rows already filled in stand out.
        /// </summary>
        Font noNumFont = new Font("宋体", 9F);
        Font hasNumFont = new Font("宋体", 9F, FontStyle.Bold);
        #endregion

        #region 属性
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 选择的结果
        /// </summary>
        public Dictionary<string, double> Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// 返回规格属性集合
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static List<Prop> ParsePropFromString(string key)
        {
            // Parses text such as 颜色="红",尺码="L" into two Props, one per name="value" pair. A pair
            // is only matched if its value is non-empty, has no quotes and is followed by a comma
            // or the end of the text. Null or empty input gives null, not an empty list.
            if (key == null || key.Length <= 0) return null;
            List<Prop> result = new List<Prop>();
            Regex regex = new Regex("([^=\"]+)=\\\"([^\"]+)\\\"(,|$)");
            Match m = regex.Match(key);
            while (m.Success)
            {
                result.Add(new Prop(null, m.Groups[1].Value, m.Groups[2].Value));
                m = m.NextMatch();
            }
            return result;
        }

        public static string ParseKeyFromProps(List<Prop> props)
        {
            // Builds the reverse of ParsePropFromString: name="value" pairs joined by commas, and
            // an empty string for null or no props.
            if (props == null || props.Count <= 0) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (Prop prop in props)
            {
                if (sb.Length > 0) sb.Append(",");
                sb.Append(prop.Name + "=\"" + prop.Value + "\"");
            }
            return sb.ToString();

        }
        /// <summary>
        /// 合计
        /// </summary>
        public double Total
        {
            get { return total; }
            set { total = value; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public double Price
        {
            // An empty or badly formatted price counts as 0, so Money and the status-bar sum never
            // fail on bad input.
            get { return txtPrice.Text.Length > 0 && txtPrice.Validate(false) ? Utility.ParseDouble(txtPrice.Text) : 0; }
            set { txtPrice.Text = value.ToString(); }
        }

        /// <summary>
        /// 隐藏价格
        /// </summary>
        public bool HiddenPrice
        {
            get { return hiddenPrice; }
            set { hiddenPrice = value; }
        }

        /// <summary>
        /// 隐藏数量
        /// </summary>
        public bool HiddenNum
        {
            get { return hiddenNum; }
            set { hiddenNum = value; }
        }

        /// <summary>
	    /// 仓库ID
	    /// </summary>
        public int WareHouseId
        {
            get { return wareHouseId; }
            set { wareHouseId = value; }
        }

        /// <summary>
        /// 合计金额
        /// </summary>
        public double Money
        {
            get { return Price * Total; }
        }
        public StorageIO IoType
        {
            get { return ioType; }
            set { ioType = value; }
        }
        #endregion

        #region 初始化
        public DlgSelectProps()
        {
            InitializeComponent();
        }
        /// <summary>
        /// When readOnly is set, OK is hidden, Cancel becomes the accept button under the label 返回,
        /// and the price cannot be edited.
        /// </summary>
        public DlgSelectProps(Product product, bool readOnly)
        {
            InitializeComponent();
            this.InitializeLastSize();
            this.product = product;
            // With this user setting on, the form sees key presses before its controls do, and
            // Utility.Form_KeyPress handles them.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            if (readOnly)
            {
                this.btnOK.Visible = false;
                this.btnCancel.Text = "返回";
                this.AcceptButton = this.btnCancel;
                this.txtPrice.ReadOnly = true;
            }
        }
        #endregion

        #region 业务

        private void DlgSelectProps_Load(object sender, EventArgs e)
        {
            // The order matters here: the table must exist before LoadStock writes stock into its
            // rows and before SumMoney reads the quantity column.
            this.Text = Title;
            buildTable();
            LoadStock();
            if (IoType.Equals(StorageIO.Unkown))
            {
                this.txtPrice.ReadOnly = true;
            }
            if (IoType.Equals(StorageIO.Unkown))
            {
                this.txtPrice.ReadOnly = true;
            }
            if (this.HiddenPrice) this.pnlPrice.Visible = false;
            if (this.HiddenNum) this.dataGridView1.Columns["colNum"].Visible = false;
            SumMoney();

            // These handlers are attached only after the table is filled and summed, so values
            // written while building it, and by a bindStocks that runs at once, don't raise them.
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
            this.dataGridView1.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dataGridView1_RowPostPaint);
            this.txtPrice.TextChanged += new EventHandler(txtNum_TextChanged);
            this.txtPrice.Leave += new EventHandler(txtPrice_Leave);
        }
        /// <summary>
        /// 构建结果矩阵的表格
        /// </summary>
        private void buildTable()
        {
            // Parses the options only if they are missing. If they are still empty, the product
            // editor is opened, and after an OK with SpecProps set the method calls itself to
            // build the table again; otherwise the dialog is cancelled.
            if (product.SalePropsValidOptions == null)
            {
                Utility.ParseSaleProps(product);
            }
            if (product.SalePropsValidOptions == null || product.SalePropsValidOptions.Count <= 0)
            {
                MessageBox.Show("该产品规格属性缺失，请先编辑其规格属性");
                FrmProductEdit frmProductEdit = new FrmProductEdit(null, product);
                if (frmProductEdit.ShowDialog(this).Equals(DialogResult.OK) && product.SpecProps != null)
                {
                    buildTable();
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                }
                return;
            }
            // cells holds the number of options for each property; count is their product, which
            // is the number of combinations. For example, 2 colours and 3 sizes give cells = {2,
            // 3} and count = 6.
            int[] cells = new int[product.SalePropsValidOptions.Count];
            int i = 0;
            int count = 1;

            foreach (string key in product.SalePropsValidOptions.Keys)
            {
                //创建表格列
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = key;
                column.Name = key;
                column.ReadOnly = true;
                column.Width = 100;
                // Each property column is inserted at index i, so the property columns come before
                // colStock and colNum. Because of this, the cell at index Keys.Count is the stock
                // and Keys.Count + 1 is the quantity.
                dataGridView1.Columns.Insert(i, column);
                count *= product.SalePropsValidOptions[key].Count;
                cells[i++] = product.SalePropsValidOptions[key].Count;
            }
            List<string> rows = new List<string>();
            i = 0;
            //处理行
            foreach (string key in product.SalePropsValidOptions.Keys)
            {
                for (int j = 0; j < count; j++)
                {
                    // Works like a mixed-radix counter. With cells = {2, 3}, key 0 has a pitch of
                    // 3, so for j = 0..5 n runs 0,0,0,1,1,1; key 1 has a pitch of 1, so n runs
                    // 0,1,2,0,1,2. Each j is therefore a distinct pair.
                    int n = j / GetPitch(cells, i) % product.SalePropsValidOptions[key].Count;
                    if (rows.Count <= j)
                    {
                        rows.Add(product.SalePropsValidOptions[key][n].Text);
                    }
                    else
                    {
                        // Option texts are joined with a newline, then split again below to give
                        // one cell per property.
                        rows[j] = rows[j] + "\n" + product.SalePropsValidOptions[key][n].Text;
                    }
                }
                i++;
            }
            // Rows are ordered by comparing their joined text as strings, so the first property
            // decides the order first.
            rows.Sort(new Comparison<string>(compare));
            for (int j = 0; j < rows.Count; j++)
            {
                string[] props = rows[j].Split('\n');
                object[] row = new object[props.Length + 2];
                for (int k = 0; k < props.Length; k++)
                {
                    row[k] = props[k];
                }
                // Stock starts at 0 until bindStocks fills it in; the quantity is 0 unless Result
                // has a value for this row's key.
                row[props.Length] = 0.0;
                row[props.Length + 1] = 0.0;
                //检查是否有数量需要带入
                string linkName = GetPropLinkName(props);
                if (Result != null && Result.ContainsKey(linkName))
                {
                    row[props.Length + 1] = Result[linkName];
                }
                int index=this.dataGridView1.Rows.Add(row);
                // The row's key is kept in Tag, and GetResult and bindStocks read it from there,
                // because the sort means row order cannot be used to find a combination.
                this.dataGridView1.Rows[index].Tag = linkName;
                if (Utility.ParseDouble(row[props.Length + 1].ToString()) > 0)
                {
                    dataGridView1.Rows[index].DefaultCellStyle.Font=hasNumFont;
                }
                else
                {
                    dataGridView1.Rows[index].DefaultCellStyle.Font = noNumFont;
                }
            }
        }
        private int compare(string a, string b)
        {
            return a.CompareTo(b);
        }

        private void txtNum_DoubleClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 得到间隔
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="m">第几维</param>
        /// <returns></returns>
        private int GetPitch(int[] matrix, int m)
        {
            // Returns the product of the option counts of every dimension after m; the last
            // dimension gets 1.
            int result = 1;
            for (int i = m + 1; i < matrix.Length; i++)
            {
                result *= matrix[i];
            }
            return result;
        }
        private void txtNum_TextChanged(object sender, EventArgs e)
        {
            Utility.WriteLine("txtNum_TextChanged");
            SumMoney();
        }
        /// <summary>
        /// 统计数量与金额
        /// </summary>
        private void SumMoney()
        {
            // Cells with a null value are skipped, and every other cell is parsed. The money shown
            // is Price × Total, rounded to two decimals, or a mask text when the price is hidden.
            this.Total = 0;
            for (int i = 0; i < this.dataGridView1.Rows.Count; i++)
            {
                object v = this.dataGridView1.Rows[i].Cells[product.SalePropsValidOptions.Keys.Count + 1].Value;
                if (v != null) Total += Utility.ParseDouble(v.ToString());
            }
            Utility.WriteLine("SumMoney Total="+Total);
            string s;
            if (!HiddenPrice)
                s = Math.Round(Money, 2).ToString();
            else
                s = "已屏蔽";
            this.labTotal.Text = "合计数量=" + Total + "，合计金额=" + s;
        }
        private void txtNum_Leave(object sender, EventArgs e)
        {
            FormatTextBox txt = sender as FormatTextBox;
            if (!txt.Validate())
                txt.Focus();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                Result = GetResult();
                this.DialogResult = DialogResult.OK;
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        private bool checkData()
        {
            // When stock is actually moving, the order of checks is: the total is not zero, then
            // every quantity cell (the first bad one is selected), then the price, then the stock
            // limits.
            if (!IoType.Equals(StorageIO.Unkown) && this.Total == 0)
            {
                MessageBox.Show("请输入数量");
                return false;
            }
            for (int i = 0; i < this.dataGridView1.Rows.Count; i++)
            {
                DataGridViewCell cell = this.dataGridView1.Rows[i].Cells[product.SalePropsValidOptions.Keys.Count + 1];
                if (!this.CheckNumCell(cell)) 
                {
                    cell.Selected = true;
                    return false;
                }
            }
            if (!txtPrice.Validate()) return false;
            if (product != null && !this.IoType.Equals(StorageIO.Unkown))
            {
                double result = 0;
                string stype = string.Empty;//操作方向
                if (this.IoType.Equals(StorageIO.In))
                {
                    // The projected stock is the current stock plus the total for an In and minus
                    // the total for an Out. For example, with a current stock of 10, a total of 5
                    // and MaxStock 12, an In gives 15, which is above the limit, so the user must
                    // confirm.
                    result = product.CurrStock + Total;
                    stype = "入库";
                }
                else if (this.IoType.Equals(StorageIO.Out))
                {
                    result = product.CurrStock - Total;
                    stype = "出库";
                }
                if (product.MaxStock.HasValue && result > product.MaxStock.Value && IoType.Equals(StorageIO.In))
                {
                    if (!Utility.ShowQuestionDialog(string.Format("操作警报：当前产品库存数将为：{0}，超出预设库存上限：{1}\n是否继续{2}？",
                        result, product.MaxStock, stype)))
                        return false;
                }
                if (product.MinStock.HasValue && result < product.MinStock.Value && IoType.Equals(StorageIO.Out))
                {
                    if (!Utility.ShowQuestionDialog(string.Format("操作警报：当前产品库存数将为：{0}，低于预设库存下限：{1}\n是否继续{2}？",
                        result, product.MinStock, stype)))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 得到选择的结果
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, double> GetResult()
        {
            // Has one entry per row, and rows with zero quantity are included. If two rows carry
            // the same key, their quantities are added together.
            Dictionary<string, double> result = new Dictionary<string, double>();
            for (int i = 0; i < this.dataGridView1.Rows.Count; i++)
            {
                object v = this.dataGridView1.Rows[i].Cells[product.SalePropsValidOptions.Keys.Count + 1].Value;
                double d = 0;
                if (v != null)
                {
                    d = Utility.ParseDouble(v.ToString());
                }
                string tag = (string)this.dataGridView1.Rows[i].Tag;
                if (result.ContainsKey(tag))
                {
                    result[tag] = result[tag] + d;
                }
                else result.Add(tag, d);
            }
            return result;
        }
        /// <summary>
        /// Uses the names of the first props.Length columns as property names, so it depends on the
        /// property columns being at the front, as buildTable inserts them. The output is in the
        /// same format ParsePropFromString reads.
        /// </summary>
        private string GetPropLinkName(string[] props)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < props.Length; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append(this.dataGridView1.Columns[i].Name + "=\"" + props[i] + "\"");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 单价失焦事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPrice_Leave(object sender, EventArgs e)
        {
            if (!txtPrice.Validate()) txtPrice.Focus();
        }
        #endregion

        #region 库存处理
        private void LoadStock()
        {
            // A cached StockDetail is bound at once. Otherwise a single reusable worker fetches
            // it, and a second call while the worker is busy does nothing.
            if (product.StockDetail == null)
            {

                if (requestListWorker != null && requestListWorker.IsBusy) return;
                Utility.ShowWait(this, null);
                if (requestListWorker == null)
                {
                    requestListWorker = new BackgroundWorker();
                    requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                    requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                }
                requestListWorker.RunWorkerAsync();
            }
            else bindStocks();
        }
        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and only posts the request; the response text and HTTP
            // status are passed to the completion handler through e.Result.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection values = new NameValueCollection();
            values.Add("service", "StockService");
            values.Add("action", "GetStockDetail");
            values.Add("param1", "0");
            values.Add("param2", product.ItemId.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = client.Post(Utility.GetHttpServerAddress(), values);
            rr.Status = client.StatusCode;
            client = null;
            e.Result = rr;
        }
        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; in that case the result
            // is dropped and the wait indicator is not cleared.
            if (this.IsDisposed) return;
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    // The detail is cached on the product, so the next dialog opened for it does
                    // not send the request again.
                    product.StockDetail = JsonConvert.DeserializeObject(rr.Text, typeof(List<Stock>)) as List<Stock>;
                    bindStocks();
                }
                else Utility.ShowError(error);
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }
        private void bindStocks()
        {
            //合并规格集合
            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                string linkName = (string)dataGridView1.Rows[i].Tag;
                dataGridView1.Rows[i].Cells[this.product.SalePropsValidOptions.Keys.Count].Value =
                    GetStockNum(linkName);
                if (!dict.ContainsKey(linkName)) dict.Add(linkName, null);
            }
            double t = 0;
            // CurrStock becomes the sum of every stock entry over all specifications and
            // warehouses, not just the rows shown; checkData later uses it for its limit warning.
            foreach (Stock stock in product.StockDetail) t += stock.EndNum;
            product.CurrStock = t;
            if (product != null) CheckStockWarning();
        }
        /// <summary>
        /// 库存预警
        /// </summary>
        private void CheckStockWarning()
        {
            // The max and min checks run one after the other. If a row meets both, the min colour
            // and tooltip written later replace the max ones.
            for (int i = 0; i < dataGridView1.Rows.Count;i++)
            {
                double currStock = Utility.ParseDouble(dataGridView1.Rows[i].Cells["colStock"].Value.ToString());                
                if (product.MaxStock.HasValue && currStock >= product.MaxStock.Value)
                {
                    SetColor(dataGridView1.Rows[i], Color.BlueViolet);
                    dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "高于警戒线:" + product.MaxStock.Value;
                }
                if (product.MinStock.HasValue && currStock <= product.MinStock.Value)
                {
                    // Stock of zero or below is shown as out of stock in red; positive stock at or
                    // below the minimum is shown in orange-red.
                    if (currStock <= 0)
                    {
                        SetColor(dataGridView1.Rows[i], Color.Red);
                        dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "缺货警报";
                    }
                    else
                    {
                        SetColor(dataGridView1.Rows[i], Color.OrangeRed);
                        dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "低于警戒线:" + product.MinStock.Value;
                    }
                }                
            }
        }
        private void SetColor(DataGridViewRow row,Color color)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                row.Cells[i].Style.ForeColor = color;
            }
        }
        /// <summary>
        /// 得到指定规格的库存量
        /// </summary>
        /// <param name="linkName"></param>
        /// <returns></returns>
        private double GetStockNum(string linkName)
        {
            //将属性ID属性值字符串转换为XML字符串
            string SpecProps = Prop.ToXml(ParsePropFromString(linkName));
            double result = 0;
            if (this.product.StockDetail != null)
            {
                foreach (Stock stock in this.product.StockDetail)
                {
                    // When both sides are null, the first entry like that is returned as it is,
                    // without the warehouse filter.
                    if (stock.SpecProps == null && SpecProps == null) return stock.EndNum;
                    if (stock.SpecProps != null && stock.SpecProps.Trim().Equals(SpecProps.Trim()))
                    {
                        // With a warehouse set, the first matching entry in that warehouse is
                        // returned. Without one, all matching entries are added up. For example,
                        // entries of 5 in warehouse 1 and 3 in warehouse 2 give 8 for id 0, 3 for
                        // id 2, and 0 for id 9.
                        if (wareHouseId > 0)
                        {
                            if (wareHouseId == stock.WareHouseId) return stock.EndNum;
                        }
                        else
                            result += stock.EndNum;
                    }
                }
            }
            return result;
        }
        #endregion

        #region 表格事件
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string strRowNumber = (e.RowIndex).ToString();
                int rowNumber = 0;
                rowNumber = Convert.ToInt32(strRowNumber) + 1;
                string sNum = rowNumber.ToString();
                // Draws a row number starting from 1 in the row header at a fixed offset, using
                // the row's font (bold or regular) or, if none is set, the grid's default font.
                e.Graphics.DrawString(sNum,
                    e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12,
                      e.RowBounds.Location.Y + 5);
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the quantity column is handled here, so the stock values that bindStocks writes
            // into the grid are ignored.
            if (e.RowIndex >= 0 && e.ColumnIndex == product.SalePropsValidOptions.Keys.Count + 1)
            {
                if (this.dataGridView1.Rows[e.RowIndex].Cells["colNum"].Value != null && Utility.ParseDouble(this.dataGridView1.Rows[e.RowIndex].Cells["colNum"].Value.ToString()) > 0)
                {
                    dataGridView1.Rows[e.RowIndex].DefaultCellStyle.Font = hasNumFont;
                }
                else
                {
                    dataGridView1.Rows[e.RowIndex].DefaultCellStyle.Font = noNumFont;
                }
                // An invalid value is reset to 0 inside CheckNumCell. Setting the value raises
                // this event again, and on that pass the cell is valid and SumMoney runs.
                if (CheckNumCell(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex]))
                {
                    SumMoney();
                }
            }
        }

        /// <summary>
        /// 检查格式
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool CheckNumCell(DataGridViewCell cell)
        {
            // A null cell becomes 0 and is accepted. Text is accepted only as an optional sign
            // followed by digits with at most one dot and a digit at the end: "12", "-3.5" and
            // ".5" pass, while "5." and "1e3" fail, get an error mark and are set back to 0.
            if (cell.Value == null)
            {
                cell.Value = 0;
            }
            else
            {
                Regex r = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
                if (!r.IsMatch(cell.Value.ToString()))
                {
                    cell.ErrorText = "格式错误";
                    cell.Value = 0;
                    return false;
                }
                else cell.ErrorText = string.Empty;
            }
            return true;
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void DlgSelectProps_Shown(object sender, EventArgs e)
        {
            // Editing starts on the first row that already has a quantity above zero, or on row 0
            // if none does, so the user can type a quantity right away.
            if (dataGridView1.Columns["colNum"].Visible && dataGridView1.Rows.Count>0)
            {
                int n = 0;
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    if (Utility.ParseDouble(dataGridView1.Rows[i].Cells["colNum"].Value.ToString()) > 0)
                    {
                        n = i;
                        break;
                    }
                }
                dataGridView1.Focus();
                dataGridView1.CurrentCell = dataGridView1.Rows[n].Cells["colNum"];
                dataGridView1.BeginEdit(true);
            }

        }
        #endregion
    }
}
