/*
 * Lists stock forms fetched from the server for a date range and a set of filters, and runs batch
 * actions on the rows the user ticks. The constructor fills the filter combos and enables toolbar
 * buttons from operation checks. Load and Search turn the filters into the queryer dictionary, a
 * BackgroundWorker posts it, and bindList rebuilds the grid and totals. Each row's Tag holds its
 * StockForm, so the delete, audit, note, print, stock-sync and pick-list handlers find rows by
 * SBID and rebuild them in place. Excel import groups sheet rows by order id into outbound forms
 * and submits each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using LORLARA.MMS.Components.Enumerations;
using Evmenia.DranoNo.Windows.Enumerations;
using System.ComponentModel;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Newtonsoft.Json;

using System.IO;
using System.Runtime.InteropServices;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Data;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmStockForm : Form
    {
        #region Fields
        /// <summary>
        /// Owning main window, used for status text, for ShowLastForm on close and as the MDI
        /// parent of the sync window. Only the three-argument constructor sets it; LoadData,
        /// bindList and FormClosed all dereference it.
        /// </summary>
        private Main parent;        //上一级窗口
        /// <summary>
        /// Index into grdFormRows of the first selected row. It changes only when the selection is
        /// non-empty, so it can still point past a row that was since removed, which is why every
        /// reader range-checks it first.
        /// </summary>
        private int currentIndex;  //当前行号
        /// <summary>
        /// Form type passed in by the caller. The constructor uses it only to preselect cmbType,
        /// where -1 matches the inserted all-forms entry.
        /// </summary>
        private int formType = -1;

        /// <summary>
        /// Page requested from the server as param2. It is reset to 1 before each new query, and
        /// nothing here moves it to another page.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// Largest number of rows requested per query (param3). bindList compares the server's
        /// total count with it: for example, 1500 matches give a warning that only the first 1000
        /// are shown.
        /// </summary>
        private static int PAGE_SIZE = 1000;
        /// <summary>
        /// Total match count reported by the server for the last query. It is shown in the parent's
        /// status bar and checked against PAGE_SIZE.
        /// </summary>
        private int records = 1;
        /// <summary>
        /// Operator filter. When it is not null, buildQuery adds it to every list query as
        /// OperatorId.
        /// </summary>
        public string operatorId;

        /// <summary>
        /// Filter pairs built by buildQuery on the UI thread and read by requestListWorker_DoWork
        /// on the worker thread, where each pair becomes one extra POST field. It has to be rebuilt
        /// before LoadData is called so the request carries the current filters.
        /// </summary>
        private Dictionary<string, string> queryer = new Dictionary<string, string>();

        /// <summary>
        /// Created once, on the first load, and reused for every later list load. Its IsBusy flag
        /// is what stops a second list request from starting while one is still running.
        /// </summary>
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Set when CheckOperation(1901) returns true. BuildListItem then shows zero money and zero
        /// tax for forms whose SBCID is 1 or 6.
        /// </summary>
        private bool stopcost = false;

        /// <summary>
        /// Warehouse picked in the first import step and copied into TargetWAID of every imported
        /// form. It is -1 when that step is cancelled.
        /// </summary>
        private int importToWareHouseId = -1;
        /// <summary>
        /// Outbound form being assembled from consecutive import rows. It is null between orders
        /// and after a row of the current order is rejected.
        /// </summary>
        private StockForm lastStockForm;
        /// <summary>
        /// Sheet row index of the row that started lastStockForm. The overall result of that order
        /// is reported against this row.
        /// </summary>
        private int lastStockFormRowId;
        #endregion

        #region Component Events
        /// <summary>
        /// Leaves every field at its default and does not call InitializeComponent, so an instance
        /// made this way has no controls.
        /// </summary>
        public FrmStockForm()
        {
        }

        /// <summary>
        /// 窗体构造
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="formType"></param>
        /// <param name="operatorId"></param>
        public FrmStockForm(Main parentForm, int formType, string operatorId)
        {
            this.parent = parentForm;
            this.formType = formType;
            this.operatorId = operatorId;

            // The caller's values are stored first, and InitializeComponent runs before any of the
            // permission, binding and default-value steps below, because those steps touch
            // controls it creates.
            InitializeComponent();

            // KeyPreview lets the form receive key presses before the focused control does, so the
            // shared Utility.Form_KeyPress handler sees every key typed on this form.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            // Audit, Delete, Edit and Batch Notes are enabled from the result of CheckOperation,
            // and Edit and Batch Notes share one operation code. SelectedChanged later sets
            // btnEdit from the grid selection alone, which replaces the state set here for Edit.
            btnAudit.Enabled = Utility.CheckOperation(1202);
            btnDelete.Enabled = Utility.CheckOperation(1203);
            btnEdit.Enabled = Utility.CheckOperation(1207);
            btnBatchNotes.Enabled = Utility.CheckOperation(1207);

            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }

            // The enum list feeds cmbType. An all-forms entry with value -1 is put first only when
            // the first enum value is non-negative. buildQuery sends SBCID only for values above
            // 0, so selecting that entry omits the type filter.
            List<EnumEntitie> list = EnumCollection.GetEnumList(typeof(FormType));
            if (list[0].Value >= 0)
            {
                EnumEntitie temp = new EnumEntitie();
                temp.Value = -1;
                temp.Description = "--全部单据--";
                list.Insert(0, temp);
            }

            this.cmbType.DataSource = list;
            this.cmbType.DisplayMember = "Description";
            this.cmbType.ValueMember = "Value";
            // Preselects the type passed in by the caller. With -1 this selects the all-forms
            // entry inserted above.
            cmbType.SelectedValue = formType;

            // An all-warehouses entry with id -1 goes ahead of the cached warehouses. buildQuery
            // sends TargetWAID only for ids above 0, so that entry means no warehouse filter.
            List<WareHouse> whl = new List<WareHouse>();
            WareHouse tempWh = new WareHouse();
            tempWh.Name = "--全部仓库--";
            tempWh.WareHouseId = -1;
            whl.Add(tempWh);
            whl.AddRange(AppCache.WareHouseList);

            cmbWareHouse.DataSource = whl;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // Origin entries are plain strings whose display text is sent as Source; index 0 means
            // all origins and is never sent. A shop nick that begins with one of the listed
            // three-character prefixes loses that prefix and is shown after the matching label.
            // Any other nick is listed whole under the default label.
            cmbOrigin.Items.Clear();
            cmbOrigin.Items.Add("--全部来源--");
            cmbOrigin.Items.Add("实体店");
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                {
                    if (item.Nick.StartsWith("JD:"))
                    {
                        cmbOrigin.Items.Add("京东网店:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("AL:"))
                    {
                        cmbOrigin.Items.Add("阿里巴巴:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("AS:"))
                    {
                        cmbOrigin.Items.Add("阿里淘工厂:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("WD:"))
                    {
                        cmbOrigin.Items.Add("微店网店:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("YZ:"))
                    {
                        cmbOrigin.Items.Add("有赞网店:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("ZH:"))
                    {
                        cmbOrigin.Items.Add("折800商城:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("PD:"))
                    {
                        cmbOrigin.Items.Add("拼多多:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("DY:"))
                    {
                        cmbOrigin.Items.Add("抖音:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("KS:"))
                    {
                        cmbOrigin.Items.Add("快手:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("HS:"))
                    {
                        cmbOrigin.Items.Add("小红书:" + item.Nick.Remove(0, 3));
                    }
                    else if (item.Nick.StartsWith("WX:"))
                    {
                        cmbOrigin.Items.Add("微信小店:" + item.Nick.Remove(0, 3));
                    }
                    else
                    {
                        cmbOrigin.Items.Add("淘宝网店:" + item.Nick);
                    }
                }
            }
            // This last fixed entry is the same text that Excel import writes as OrderSource, so
            // it can be chosen to filter for imported forms.
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;

            // Binding the list selects its first name by default, so Load clears the text to start
            // with no Master filter.
            cmbMaster.DataSource = AppCache.MasterList;

            // The default range is the seven days before the cached system time. This is well
            // inside the 31-day limit that btnSearch_Click enforces.
            this.txtDateBeign.Value = AppCache.SystemTime.AddDays(-7);
            this.txtDateEnd.Value = AppCache.SystemTime;
        }

        private void FrmStockForm_Load(object sender, EventArgs e)
        {
            // Places the header checkbox five pixels below the top of the grid, over the checkbox
            // column header.
            chkHeader.Top = grdForm.Top + 5;
            cmbMaster.Text = string.Empty;
            // The query has to be built before the first load, because the worker reads queryer
            // and never looks at the filter controls.
            buildQuery();
            LoadData();
        }

        /// <summary>
        /// Starts an asynchronous list fetch with the current queryer. If a fetch is already
        /// running, it only logs a notice and returns without queuing another request. It shows the
        /// wait indicator and a loading status; requestListWorker_RunWorkerCompleted cancels the
        /// wait indicator.
        /// </summary>
        public void LoadData()
        {
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            Utility.ShowWait(this);
            parent.SetFormStatus("正在加载...");

            // Handlers are attached only when the worker is first created, so repeated loads never
            // attach duplicate handlers to the shared worker.
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds queryer from the filter controls. Type and warehouse are added when their value
        /// is above 0; code, keyword, master and company when the trimmed text is non-empty; origin
        /// for any entry after the first. The two dates and AuditType are always sent. The
        /// dictionary is cleared first because Dictionary.Add throws on a key that already exists.
        /// </summary>
        private void buildQuery()
        {
            queryer.Clear();
            if (operatorId != null)
            {
                queryer.Add("OperatorId", operatorId);
            }
            // Casting SelectedValue to int needs the combo to be bound already, which the
            // constructor does before Load calls this method.
            if ((int)cmbType.SelectedValue > 0)
            {
                queryer.Add("SBCID", cmbType.SelectedValue.ToString());
            }
            if ((int)cmbWareHouse.SelectedValue > 0)
            {
                queryer.Add("TargetWAID", cmbWareHouse.SelectedValue.ToString());
            }

            // Only the date part is sent, so any time of day on the pickers is dropped from the
            // query.
            queryer.Add("BeginDate", txtDateBeign.Value.ToString("yyyy-MM-dd"));
            queryer.Add("EndDate", txtDateEnd.Value.ToString("yyyy-MM-dd"));
            if (txtCode.Text.Trim().Length > 0)
            {
                queryer.Add("Code", txtCode.Text.Trim());
            }
            // The keyword is resolved against the local product cache into a comma list of item
            // ids that always starts with 0. For example, matches on items 12 and 15 send
            // '0,12,15', and no match at all sends just '0'.
            if (txtKeyword.Text.Trim().Length > 0)
            {
                string findItemIds = findProductByKeyword(txtKeyword.Text.Trim());

                queryer.Add("ItemIds", findItemIds);
            }
            if (cmbMaster.Text.Trim().Length > 0)
            {
                queryer.Add("Master", cmbMaster.Text.Trim());
            }
            if (cmbCompany.Text.Trim().Length > 0)
            {
                queryer.Add("Company", cmbCompany.Text.Trim());
            }
            // The selected item's display text itself is sent as the Source value.
            if (cmbOrigin.SelectedIndex > 0)
            {
                queryer.Add("Source", cmbOrigin.SelectedItem.ToString());
            }
            // AuditType is sent as '0' when only pending forms are wanted, and as '3' otherwise.
            if (chkOnlyNoAudit.Checked)
            {
                queryer.Add("AuditType", "0");
            }
            else
            {
                queryer.Add("AuditType", "3");
            }
        }

        /// <summary>
        /// Scans AppCache.ProductList case-insensitively. A product matches on a substring of its
        /// name, code, model or brand, on Utility.MatchBarcode, or on an exact shelf match. Failing
        /// those, any one SKU matching on code, name, barcode or exact shelf is enough. Each
        /// product id is appended at most once: the continue and the break both stop further
        /// matching for that product.
        /// </summary>
        private string findProductByKeyword(string keyword)
        {
            StringBuilder sb = new StringBuilder("0");
            keyword = keyword.ToLower();
            foreach (Product item in AppCache.ProductList)
            {
                if (item.Name.ToLower().IndexOf(keyword) >= 0 ||
                    item.Code.ToLower().IndexOf(keyword) >= 0 ||
                    item.Model.ToLower().IndexOf(keyword) >= 0 ||
                    item.Brand.ToLower().IndexOf(keyword) >= 0 ||
                    Utility.MatchBarcode(item.Barcode.ToLower(), keyword) ||
                    item.Shelf.ToLower().Equals(keyword))
                {
                    sb.Append(",");
                    sb.Append(item.ItemId);
                    continue;
                }
                else if (item.SkuItems != null)
                {
                    foreach (SkuItem sku in item.SkuItems)
                    {
                        if (sku.SkuCode.ToLower().IndexOf(keyword) >= 0 ||
                            sku.SkuName.ToLower().IndexOf(keyword) >= 0 ||
                            Utility.MatchBarcode(sku.Barcode.ToLower(), keyword) ||
                            (sku.Shelf != null && sku.Shelf.ToLower().Equals(keyword)))
                        {
                            sb.Append(",");
                            sb.Append(item.ItemId);
                            break;
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs on the worker thread and never touches controls. Posts the list request with organ
        /// id, page and page size as param1 to param3, plus every queryer pair as extra fields. The
        /// raw response text and HTTP status go back through e.Result.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetStockFormList");
            nvc.Add("param1", Utility.Ticket.OrganId);
            nvc.Add("param2", pageIndex.ToString());
            nvc.Add("param3", PAGE_SIZE.ToString());
            foreach (string key in queryer.Keys)
            {
                nvc.Add(key, queryer[key]);
            }
            ResponseResult rr = new ResponseResult();
            rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = webclient.StatusCode;
            webclient = null;
            e.Result = rr;
        }

        /// <summary>
        /// Runs on the UI thread. The IsDisposed check stops it from touching controls when the
        /// form was closed while the request was running. Only an OK status whose body
        /// Utility.ParseError does not read as an error reaches bindList; otherwise the error is
        /// shown and the grid keeps its previous rows.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    bindList(rr.Text);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// Deserializes the JSON into StockFormListResult. A parse exception is logged and
        /// reported, and the grid stays unchanged. On success every row is replaced, the header
        /// checkbox is cleared, and the totals are summed over the returned forms. Each form's tax
        /// is rounded to 2 places before it is added: money 100.55 at rate 0.13 adds 13.07.
        /// </summary>
        private void bindList(string result)
        {
            StockFormListResult slr = null;
            try
            {
                slr = Newtonsoft.Json.JsonConvert.DeserializeObject(result, typeof(StockFormListResult)) as StockFormListResult;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("获取数据失败，请刷新重试");
                return;
            }
            if (slr != null)
            {
                records = slr.Records;

                grdFormRows.Rows.Clear();
                // Clearing the header checkbox fires chkHeader_CheckedChanged, but the rows were
                // cleared just above, so the handler has nothing to change.
                chkHeader.Checked = false;

                double num = 0;
                double money = 0;
                double tax = 0;
                double freight = 0;
                double freightcost = 0;
                foreach (StockForm item in slr.Data)
                {
                    grdFormRows.Rows.Add(BuildListItem(item));

                    num += item.Num;
                    money += item.Money;
                    tax += Math.Round(item.Money * item.TaxRate, 2);
                    freight += item.Freight;
                    freightcost += item.FreightCost;
                }
                // The totals panel is shown only when there are two or more forms; with one form
                // or none it is hidden.
                if (slr.Data.Count > 1)
                {
                    pnlTotal.Visible = true;
                    // Each total is rounded to 2 places for display only; the sums themselves are
                    // not changed.
                    labNum.Text = "数量=" + Math.Round(num, 2).ToString();
                    labFreight.Text = "运费=" + Math.Round(freight, 2).ToString();
                    labFreightCost.Text = "运费成本=" + Math.Round(freightcost, 2).ToString();
                    labMoney.Text = "金额=" + Math.Round(money, 2).ToString();
                    labTax.Text = "税金=" + Math.Round(tax, 2).ToString();
                }
                else
                {
                    pnlTotal.Visible = false;
                }
                parent.SetFormStatus(String.Format("共 {0} 对象", records));
                // records is the server's full count, while at most PAGE_SIZE rows were requested,
                // so a higher count means the grid is showing a truncated list.
                if (records > PAGE_SIZE)
                {
                    MessageBox.Show(String.Format("查询结果过多，只显示前{0}条，请缩小查询范围", PAGE_SIZE), "系统提示");
                }
            }
        }

        /// <summary>
        /// Builds one grid row whose cells follow the grdFormCols order exactly, from the checkbox
        /// to the logistics column, and stores the StockForm in Tag so every other handler can get
        /// back to it. Any change to the columns must be matched here and in the Excel export,
        /// which reads cells by column index.
        /// </summary>
        private XPTable.Models.Row BuildListItem(StockForm item)
        {
            double displayMoney;
            double displayTax;
            // When stopcost is set, forms whose SBCID is 1 or 6 show 0 money and 0 tax. Every
            // other form shows its Money and the tax worked out as Money times TaxRate, rounded to
            // 2 places.
            if (stopcost)
            {
                if (item.SBCID == 1 || item.SBCID == 6)
                {
                    displayMoney = 0;
                    displayTax = 0;
                }
                else
                {
                    displayMoney = item.Money;
                    displayTax = Math.Round(item.Money * item.TaxRate, 2);
                }
            }
            else
            {
                displayMoney = item.Money;
                displayTax = Math.Round(item.Money * item.TaxRate, 2);
            }

            // The source text is OrderSource, with ':' and OrderSourceId appended when present;
            // source 'X' with id '123' gives 'X:123'. With no OrderSource the cell is null, even
            // when an OrderSourceId exists.
            string source = null;
            if (!string.IsNullOrEmpty(item.OrderSource))
            {
                source = item.OrderSource;
                if (!string.IsNullOrEmpty(item.OrderSourceId))
                {
                    source = source + ":" + item.OrderSourceId;
                }
            }

            // The code cell's icon depends on IsAudit, and the audit column shows √ only for the
            // string '1'; any other value shows ×. The note column shows Reason instead of Note
            // when SBCID is 4 or 2, the same rule Print uses.
            return new XPTable.Models.Row(new XPTable.Models.Cell[]
                {
                    new XPTable.Models.Cell("", false),
                    new XPTable.Models.Cell(item.Code, "1".Equals(item.IsAudit)? Properties.Resources.icon_form_audit: Properties.Resources.icon_form),
                    new XPTable.Models.Cell(item.SBCName),
                    new XPTable.Models.Cell("1".Equals(item.IsAudit)? "√":"×"),
                    new XPTable.Models.Cell(AppCache.GetWareHouseName(item.TargetWAID)),
                    new XPTable.Models.Cell(AppCache.GetWareHouseName(item.OldWAID)),
                    new XPTable.Models.Cell(item.Company),
                    new XPTable.Models.Cell(item.Num),
                    new XPTable.Models.Cell(item.Freight),
                    new XPTable.Models.Cell(item.FreightCost),
                    new XPTable.Models.Cell(displayMoney),
                    new XPTable.Models.Cell(displayTax),
                    new XPTable.Models.Cell(item.Master),
                    new XPTable.Models.Cell(item.CreateDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    new XPTable.Models.Cell(AppCache.GetUserName(item.OperatorId)),
                    new XPTable.Models.Cell(item.SBCID.Equals(4) || item.SBCID.Equals(2)?item.Reason: item.Note),
                    new XPTable.Models.Cell(source),
                    new XPTable.Models.Cell(item.LogisticsCompany)
                }) { Tag = item };
        }

        /// <summary>
        /// Runs on the worker thread. Posts the comma list of SBIDs passed as the worker argument
        /// to the delete action, and returns the raw response text and status.
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "DeleteStockForm");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = webclient.StatusCode;
            webclient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success the response body is split on commas, and each part is parsed as an SBID
        /// whose row is removed if it is still in the grid. Forms the server did not return stay
        /// listed. The totals panel is not recalculated after the removal.
        /// </summary>
        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    string[] list = rr.Text.Split(',');
                    foreach (string item in list)
                    {
                        XPTable.Models.Row row = FindStockFormRow(int.Parse(item));
                        if (row != null)
                        {
                            grdFormRows.Rows.Remove(row);
                        }
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// Linear search by SBID through the row tags. Returns the first match, or null so callers
        /// can skip rows that disappeared between a request and its response.
        /// </summary>
        private XPTable.Models.Row FindStockFormRow(int sbid)
        {
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                if (sf != null && sf.SBID == sbid)
                {
                    return grdFormRows.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Direction of the next audit request: true audits and false reverses the audit.
        /// btnAudit_Click and btnEdit_Click set it before starting the worker, and the completed
        /// handler reads it again, so it must not change while a request is running.
        /// </summary>
        private bool auditFlag = true;
        /// <summary>
        /// Runs on the worker thread. Sends the SBID list as param1 and '1' or '0' as param2,
        /// matching auditFlag.
        /// </summary>
        private void requestAuditWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "AuditStockForm");
            nvc.Add("param1", e.Argument.ToString());
            nvc.Add("param2", auditFlag ? "1" : "0");
            ResponseResult rr = new ResponseResult();
            rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = webclient.StatusCode;
            webclient = null;
            e.Result = rr;
        }

        /// <summary>
        /// A non-empty response is read as the comma list of SBIDs whose audit state changed,
        /// unless StockError.ParseJSON recognises it as a stock error. In that case, and for an
        /// empty body, only a failure message is shown. Each changed row gets its IsAudit updated
        /// and is rebuilt at the same index so its icon and √/× cell refresh.
        /// </summary>
        private void requestAuditWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    StockError se = StockError.ParseJSON(rr.Text);
                    string resultText = null;
                    if (se == null)
                    {
                        resultText = rr.Text;
                    }
                    if (resultText != null && resultText.Length > 0)
                    {
                        string[] list = resultText.Split(',');
                        foreach (string item in list)
                        {
                            XPTable.Models.Row row = FindStockFormRow(int.Parse(item));
                            if (row != null)
                            {
                                StockForm sf = row.Tag as StockForm;
                                sf.IsAudit = auditFlag ? "1" : "0";
                                int insertIndex = row.Index;
                                grdFormRows.Rows.Remove(row);
                                grdFormRows.Rows.Insert(insertIndex, BuildListItem(sf));

                                // After an audit, an order id parsed from OrderSourceId that is
                                // above 0 is passed to TradeStatusManager.SetTakedOut together
                                // with the form's SBID.
                                if (auditFlag)
                                {
                                    long orderId = Utility.ParseLong(sf.OrderSourceId);
                                    if (orderId > 0)
                                    {
                                        TradeStatusManager.SetTakedOut(orderId, true, sf.SBID);
                                    }
                                    //自动取出合并订单里的订单号
                                    int markerIndex = sf.Note.IndexOf("订单号:");
                                    // The substring starts one character after the start of the
                                    // marker, and the regex takes the first run of digits and
                                    // commas. For example, '订单号:12345678901,23456789012' yields
                                    // both ids; removing this form's id and its comma leaves
                                    // '23456789012', which is passed on because it is longer than
                                    // 10 characters.
                                    if (markerIndex >= 0)
                                    {
                                        string reMem = sf.Note.Substring(markerIndex + 1);
                                        Regex reg1 = new Regex("[\\d,]+");
                                        Match m1 = reg1.Match(reMem);
                                        if (m1.Success)
                                        {
                                            if (m1.Value.IndexOf(",") > 0)
                                            {
                                                string newStr = m1.Value.Replace(orderId + ",", string.Empty);
                                                if (newStr.Length > 10)
                                                {
                                                    TradeStatusManager.SetTakedOut(newStr, true, sf.SBID);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //反审核 执行修改
                        if (!auditFlag && editAuditedForm != null)
                        {
                            // Only the edit path sets editAuditedForm, so a plain audit never
                            // opens an editor. The form object is the one in the row tag, whose
                            // IsAudit was already set to '0' above when its row was found.
                            ShowModifyDialog(editAuditedForm);
                        }
                    }
                    else
                    {
                        // Reached when the response body is empty or was parsed as a stock error;
                        // no rows are changed.
                        MessageBox.Show(string.Format("{0}失败", auditFlag ? "审核" : "反审核"));
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
            // Cleared on every path, including errors, so a failed reverse audit never opens the
            // editor on a later audit.
            editAuditedForm = null;
        }

        /// <summary>
        /// Tracks only the first selected row. An empty selection leaves currentIndex and the
        /// button states unchanged.
        /// </summary>
        private void grdForm_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
        {
            if (grdForm.SelectedIndicies.Length > 0)
            {
                currentIndex = grdForm.SelectedIndicies[0];
                Utility.WriteLine("listview1_SelectedIndexChanged：" + currentIndex);
                SelectedChanged();
            }
        }

        /// <summary>
        /// Enables Edit and View whenever currentIndex is inside the row range, and disables both
        /// otherwise. This replaces the Edit state that the constructor set from
        /// CheckOperation(1207).
        /// </summary>
        private void SelectedChanged()
        {
            if (currentIndex >= 0 && currentIndex < grdFormRows.Rows.Count)
            {
                btnEdit.Enabled = true;
                btnView.Enabled = true;
            }
            else
            {
                btnEdit.Enabled = false;
                btnView.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the current row's form read-only. The bounds check covers an index left over from
        /// a row that was since removed.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            {
                if (currentIndex >= 0 && currentIndex < grdFormRows.Rows.Count)
                {
                    StockForm sform = grdFormRows.Rows[currentIndex].Tag as StockForm;
                    ShowViewDialog(sform);
                }
            }
        }

        /// <summary>
        /// Hands control back to the parent, which shows its previous form. This runs however the
        /// form is closed, not only through Back.
        /// </summary>
        private void FrmStockForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Utility.WriteLine("FrmStockForm_FormClosed");
            this.parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reloads with the current filters from page 1. Unlike Search it does not check the 31-day
        /// date limit.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            buildQuery();
            pageIndex = 1;
            LoadData();
        }

        /// <summary>
        /// Opens the editor for the current row after three checks. Stocktake forms (SBCID 6) are
        /// refused. Another user's form is refused when CheckOperation(1903) returns true. An
        /// audited form needs CheckOperation(1202) and a confirmation; it is then reverse-audited
        /// in the background, and the editor opens later from the audit completed handler.
        /// Declining the confirmation does nothing.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            {
                if (currentIndex >= 0 && currentIndex < grdFormRows.Rows.Count)
                {
                    StockForm sf = grdFormRows.Rows[currentIndex].Tag as StockForm;
                    if (sf.SBCID == 6)
                    {
                        MessageBox.Show("无法在此修改“库存盘点”单，如要调整库存请进行库存盘点");
                        return;
                    }
                    if (!sf.OperatorId.Equals(Utility.Ticket.UserId) && Utility.CheckOperation(1903))
                    {
                        MessageBox.Show("没权限修改他人的单据");
                        return;
                    }
                    //已审核的单据要先取消审核，然后修改完之后要重新审核
                    if (sf.IsAudit.Equals("1"))
                    {
                        if (!Utility.CheckOperation(1202))
                        {
                            MessageBox.Show("你没权限修改已审单据");
                            return;
                        }
                        if (Utility.ShowConfirmDialog("单据[" + sf.Code + "]已经审核，是否取消审核来修改？"))
                        {
                            Utility.ShowWait(this);
                            // These two fields carry the request to the completed handler: reverse
                            // the audit, then open this form in the editor.
                            auditFlag = false;
                            editAuditedForm = sf;
                            BackgroundWorker bw = new BackgroundWorker();
                            bw.DoWork += new DoWorkEventHandler(requestAuditWorker_DoWork);
                            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAuditWorker_RunWorkerCompleted);
                            bw.RunWorkerAsync(sf.SBID.ToString());
                            return;
                        }
                    }
                    else
                    {
                        ShowModifyDialog(sf);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the editor modally. On OK the local form is marked unaudited and its row is
        /// rebuilt in place from the same StockForm object the editor was given, so the icon and
        /// status match. Cancel leaves the row as it was.
        /// </summary>
        private void ShowModifyDialog(StockForm sf)
        {
            DialogResult dr = DialogResult.Cancel;
            // IOType picks the editor. Any value other than In or Out opens the transfer
            // editor.
            switch ((StorageIO)sf.IOType)
            {
                case StorageIO.In:
                    FrmPutInBasic fpi = new FrmPutInBasic((FormType)sf.SBCID, sf, false);
                    dr = fpi.ShowDialog(this);
                    break;
                case StorageIO.Out:
                    FrmTakeOut fto = new FrmTakeOut((FormType)sf.SBCID, sf, false);
                    dr = fto.ShowDialog(this);
                    break;
                default:
                    FrmAllocate fal = new FrmAllocate(sf, false);
                    dr = fal.ShowDialog(this);
                    break;
            }

            if (dr.Equals(DialogResult.OK))
            {
                sf.IsAudit = "0";
                Utility.WriteLine("Modify " + sf.Code + " success.");
                XPTable.Models.Row row = FindStockFormRow(sf.SBID);
                if (row != null)
                {
                    int insertIndex = row.Index;
                    grdFormRows.Rows.Remove(row);
                    grdFormRows.Rows.Insert(insertIndex, BuildListItem(sf));
                }
            }
        }

        /// <summary>
        /// 仅查看
        /// </summary>
        /// <param name="sf"></param>
        private void ShowViewDialog(StockForm sf)
        {
            // Same dispatch as ShowModifyDialog with the read-only flag set, except that stocktake
            // forms stored with the In type open the stocktake viewer instead.
            switch ((StorageIO)sf.IOType)
            {
                case StorageIO.In:
                    // Stocktake forms are stored with the In type but have their own viewer.
                    if (sf.SBCID == 6)
                    {
                        FrmStocktakeForm fst = new FrmStocktakeForm((FormType)sf.SBCID, sf);
                        fst.ShowDialog(this);
                    }
                    else
                    {
                        FrmPutInBasic fpi = new FrmPutInBasic((FormType)sf.SBCID, sf, true);
                        fpi.ShowDialog(this);
                    }
                    break;
                case StorageIO.Out:
                    FrmTakeOut fto = new FrmTakeOut((FormType)sf.SBCID, sf, true);
                    fto.ShowDialog(this);
                    break;
                default:
                    FrmAllocate fal = new FrmAllocate(sf, true);
                    fal.ShowDialog(this);
                    break;
            }
        }

        /// <summary>
        /// Same behaviour as btnView_Click, based on currentIndex.
        /// </summary>
        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            {
                if (currentIndex >= 0 && currentIndex < grdFormRows.Rows.Count)
                {
                    StockForm sform = grdFormRows.Rows[currentIndex].Tag as StockForm;
                    ShowViewDialog(sform);
                }
            }
        }

        /// <summary>
        /// Collects the SBIDs of ticked rows into a comma list and asks for confirmation before the
        /// background delete. A ticked form of another user stops the whole action when
        /// CheckOperation(1903) returns true. An audited form stops it when CheckOperation(1202)
        /// returns false. Rows without a StockForm tag are skipped.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbCode = new StringBuilder();
            bool flagNoA = !Utility.CheckOperation(1202);
            bool flag = Utility.CheckOperation(1903);
            int count = 0;
            int countAudit = 0;
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null)
                    {
                        if (!sf.OperatorId.Equals(Utility.Ticket.UserId))
                        {
                            if (flag)
                            {
                                MessageBox.Show("没权限删除他人的单据");
                                return;
                            }
                        }
                        if (sf.IsAudit.Equals("1"))
                        {
                            if (flagNoA)
                            {
                                MessageBox.Show("你没权限删除已审单据");
                                return;
                            }
                            // Up to 10 audited codes are collected for the prompt while countAudit
                            // keeps counting. For example, 12 audited forms list the first 10
                            // codes followed by the count 12; 10 or fewer list all of them.
                            if (countAudit < 10)
                            {
                                if (sbCode.Length > 0)
                                {
                                    sbCode.Append(",");
                                }
                                sbCode.Append(sf.Code);
                            }
                            countAudit++;
                        }
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(sf.SBID);
                        count++;
                    }
                }
            }
            if (sb.Length > 0)
            {
                // The 1202 operation check is repeated here once any audited code has been
                // collected.
                if (sbCode.Length > 0 && !Utility.CheckOperation(1202))
                {
                    MessageBox.Show("对不起，你不能删除已审核的单据");
                    return;
                }
                string code = string.Format("确定要删除这 {0} 个单据吗？\n", count);
                if (sbCode.Length > 0)
                {
                    if (countAudit <= 10)
                    {
                        code = code + string.Format("其中[{0}]为已审核单据.\n", sbCode);
                    }
                    else
                    {
                        code = code + string.Format("其中[{0}...等{1}个]为已审核单据.\n", sbCode, countAudit);
                    }
                }
                if (Utility.ShowConfirmDialog(code))
                {
                    Utility.ShowWait(this);
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                    bw.RunWorkerAsync(sb.ToString());
                }
            }
            else
            {
                MessageBox.Show("请勾选单据");
            }
        }

        /// <summary>
        /// Passes the comma list of ticked SBIDs to DlgBatchNote. On OK each listed form's note is
        /// updated locally from the dialog's Memo, appended with no separator when Append is set
        /// (note 'A' with memo 'B' gives 'AB') or replaced otherwise. Each row is then rebuilt in
        /// place. Ownership is checked the same way as in btnDelete_Click.
        /// </summary>
        private void btnBatchNotes_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbCode = new StringBuilder();
            bool flag = Utility.CheckOperation(1903);
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null)
                    {
                        if (!sf.OperatorId.Equals(Utility.Ticket.UserId))
                        {
                            if (flag)
                            {
                                MessageBox.Show("没权限编辑他人的单据");
                                return;
                            }
                        }
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(sf.SBID);
                    }
                }
            }
            if (sb.Length > 0)
            {
                DlgBatchNote dialog = new DlgBatchNote();
                dialog.Sbids = sb.ToString();
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    string[] list = sb.ToString().Split(',');
                    foreach (string item in list)
                    {
                        XPTable.Models.Row row = FindStockFormRow(int.Parse(item));
                        if (row != null)
                        {
                            StockForm sf = row.Tag as StockForm;
                            if (dialog.Append)
                            {
                                sf.Note = sf.Note + dialog.Memo;
                            }
                            else
                            {
                                sf.Note = dialog.Memo;
                            }
                            int insertIndex = row.Index;
                            grdFormRows.Rows.Remove(row);
                            grdFormRows.Rows.Insert(insertIndex, BuildListItem(sf));
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("请勾选单据");
            }
        }

        /// <summary>
        /// Wired to Enter, Click and DoubleClick, so each of them selects the whole keyword text.
        /// </summary>
        private void txtKeyword_Enter(object sender, EventArgs e)
        {
            txtKeyword.SelectAll();
        }

        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rejects ranges longer than 31 days. TotalDays includes the time of day on both pickers,
        /// so a 31-day span whose end time is later in the day than its begin time is rejected. A
        /// negative range passes this check.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if ((txtDateEnd.Value - txtDateBeign.Value).TotalDays > 31)
            {
                MessageBox.Show("对不起，日期范围最长不能超过31天");
                return;
            }
            buildQuery();
            pageIndex = 1;
            LoadData();
        }

        /// <summary>
        /// Restores the default seven-day range and reloads from page 1. The other filters keep
        /// their values and go into the rebuilt query.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            pageIndex = 1;
            this.txtDateBeign.Value = AppCache.SystemTime.AddDays(-7);
            this.txtDateEnd.Value = AppCache.SystemTime;
            buildQuery();
            LoadData();
        }

        /// <summary>
        /// Audits only the ticked forms whose IsAudit is '0'. count covers every ticked row, so the
        /// messages can tell 'everything ticked is already audited' apart from 'nothing ticked'.
        /// Ticked rows without a StockForm tag also add to count.
        /// </summary>
        private void btnAudit_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbCode = new StringBuilder();
            int count = 0;
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null && "0".Equals(sf.IsAudit))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(sf.SBID);

                        if (sbCode.Length > 0)
                        {
                            sbCode.Append(",");
                        }
                        sbCode.Append(sf.Code);
                    }
                    count++;
                }
            }
            if (sb.Length > 0)
            {
                if (Utility.ShowConfirmDialog(string.Format("确定要审核单据[{0}]吗？\n", sbCode)))
                {
                    Utility.ShowWait(this);
                    auditFlag = true;
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(requestAuditWorker_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAuditWorker_RunWorkerCompleted);
                    bw.RunWorkerAsync(sb.ToString());
                }
            }
            else
            {
                if (count > 0)
                {
                    MessageBox.Show("你钩选的单据已经是审核状态，不用再审核");
                }
                else
                {
                    MessageBox.Show("请钩选待审单据");
                }
            }
        }

        /// <summary>
        /// All ticked forms must share one IOType, and a set that holds a stocktake form (SBCID 6)
        /// may hold only stocktake forms. If any form has not loaded its Items yet, details are
        /// fetched first and Print runs from the detail worker's completed handler; otherwise Print
        /// runs at once.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            bool hasNoItems = false;
            int io = -1;
            bool stockcheck = false;
            List<StockForm> printForms = new List<StockForm>();
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null)
                    {
                        // io starts at -1, so the first form sets it and any later form with a
                        // different IOType stops the action.
                        if (sf.IOType != io)
                        {
                            if (io < 0)
                            {
                                io = sf.IOType;
                            }
                            else
                            {
                                MessageBox.Show("只能选择相同类型的单据来打印");
                                return;
                            }
                        }
                        if (sf.SBCID == 6)
                        {
                            stockcheck = true;
                        }
                        printForms.Add(sf);
                        if (sf.Items == null && !hasNoItems)
                        {
                            hasNoItems = true;
                        }
                    }
                }
            }
            if (printForms.Count <= 0)
            {
                MessageBox.Show("请先钩选要打印的单据");
                return;
            }
            if (stockcheck)
            {
                foreach (StockForm item in printForms)
                {
                    if (item.SBCID != 6)
                    {
                        MessageBox.Show("只能选择相同类型的单据来打印");
                        return;
                    }
                }
            }
            if (hasNoItems)
            {
                // The action name has to be set before LoadDetailData, because the completed
                // handler reads it to choose between Print and SyncStock.
                actionAfterLoadDetailData = "Print";
                LoadDetailData(printForms);
            }
            else
            {
                Print(printForms);
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="forms"></param>
        private void Print(List<StockForm> forms)
        {
            // Converts each form that has Items into a StockFormForPrint with its detail lines;
            // forms whose details could not be loaded are skipped. It then picks a FastReport
            // template from the first form's IOType and FormType and shows the report.
            List<StockFormForPrint> stockForms = new List<StockFormForPrint>();

            foreach (StockForm sf in forms)
            {
                if (sf.Items != null)
                {
                    StockFormForPrint stockForm = new StockFormForPrint();
                    stockForm.IOType = sf.IOType;
                    stockForm.FormType = sf.SBCID;
                    stockForm.Title = sf.SBCName;
                    stockForm.Code = sf.Code;
                    stockForm.TargetHouseWare = AppCache.GetWareHouseName(sf.TargetWAID);
                    // The source warehouse name is filled in only when OldWAID is above 0.
                    if (sf.OldWAID > 0)
                    {
                        stockForm.OldHouseWare = AppCache.GetWareHouseName(sf.OldWAID);
                    }
                    stockForm.Company = sf.Company;
                    stockForm.Master = sf.Master;
                    stockForm.Operator = AppCache.GetUserName(sf.OperatorId);
                    stockForm.LogisticsCompany = sf.LogisticsCompany;
                    stockForm.OrderSource = sf.OrderSource;
                    stockForm.OrderSourceId = sf.OrderSourceId;
                    
                    stockForm.Freight = sf.Freight;
                    stockForm.Discount = sf.Discount;
                    stockForm.CreateDate = sf.CreateDate.ToString("yyyy-MM-dd");
                    stockForm.Note = sf.SBCID.Equals(4) || sf.SBCID.Equals(2) ? sf.Reason : sf.Note;
                    stockForm.TaxRate = sf.TaxRate;

                    stockForm.Items = new List<StockFormDetailPlus>();
                    double num = 0;
                    double money = 0;
                    foreach (StockFormDetail item in sf.Items)
                    {
                        StockFormDetailPlus detail = new StockFormDetailPlus();
                        // A detail line takes code, name, model, unit, shelf and note from the
                        // cached product when the item is still in AppCache, and only the stored
                        // item name otherwise.
                        Product downProd = AppCache.GetProduct(item.ItemId);
                        if (downProd == null)
                        {
                            detail.ItemName = item.ItemName;
                        }
                        else
                        {
                            detail.ProductCode = downProd.Code;
                            detail.ItemName = downProd.Name;
                            detail.Model = downProd.Model;
                            detail.Unit = downProd.Unit;
                            detail.Shelf = downProd.Shelf;
                            detail.Note = downProd.Note;
                        }
                        detail.Num = item.Num;
                        detail.Price = item.Price;
                        detail.Money = item.Money;
                        detail.DiscountMoney = item.DiscountMoney;
                        detail.DiscountPM = item.DiscountPM;
                        // In SKU mode the spec text is the SKU name, with the SKU's shelf
                        // replacing the product's when it is set. When the SKU is not found, the
                        // raw SKU code is used. Outside SKU mode the stored SpecProps are turned
                        // into a value list by BuildSpecPropsText.
                        if (Utility.EnableSkuMode)
                        {
                            SkuItem skuItem = null;
                            if (downProd != null && !string.IsNullOrEmpty(item.SkuCode))
                            {
                                skuItem = AppCache.FindSkuItem(downProd.SkuItems, item.SkuCode);
                            }
                            detail.SkuCode = item.SkuCode;
                            if (skuItem != null)
                            {
                                detail.SpecProps = skuItem.SkuName;
                                if (!string.IsNullOrEmpty(skuItem.Shelf))
                                {
                                    detail.Shelf = skuItem.Shelf;
                                }
                            }
                            else
                            {
                                detail.SpecProps = item.SkuCode;
                            }
                        }
                        else
                        {
                            detail.SpecProps = BuildSpecPropsText(item.SpecProps);
                        }
                        // For stocktake forms with Note1 present, Note shows Num, Note1 keeps its
                        // value, and Num becomes their difference: Num 8 with Note1 '10' gives
                        // Note '8', Note1 '10' and Num -2. Without Note1, both text fields show
                        // the not-recorded label.
                        if (stockForm.FormType == 6)
                        {
                            string s4 = "未记录";
                            string s3 = "未记录";
                            if (!string.IsNullOrEmpty(item.Note1))
                            {
                                s3 = item.Num.ToString();
                                s4 = item.Note1;
                            }
                            detail.Note = s3;
                            detail.Note1 = s4;
                            detail.Num = Utility.ParseDouble(s3) - Utility.ParseDouble(s4);
                        }
                        stockForm.Items.Add(detail);
                        num += detail.Num;
                        money += detail.DiscountMoney;
                    }
                    // Form money is the sum of discounted line money plus freight minus the form
                    // discount: lines of 20 and 5, freight 3 and discount 2 give 26. Tax uses only
                    // the line sum, so 0.13 × 25 = 3.25.
                    stockForm.Num = num;
                    stockForm.Money = money + sf.Freight - sf.Discount;
                    stockForm.TaxMoney = Math.Round(sf.TaxRate * money, 2);
                    stockForms.Add(stockForm);
                }
            }
            if (stockForms.Count <= 0)
            {
                MessageBox.Show("操作失败：无法获取单据明细");
                return;
            }
            using (FastReport.Report report = new FastReport.Report())
            {
                // Template choice: IOType 1 uses the stocktake template for FormType 6, otherwise
                // an organisation-specific In template if that file exists, else the generic In
                // one. IOType 3 uses the Allot template. Anything else uses the Out template,
                // again preferring an organisation-specific file when one exists.
                string reportfile = Application.StartupPath + @"/Reports/rptStockForm_Out.frx";
                if (stockForms[0].IOType == 1)
                {
                    if (stockForms[0].FormType == 6)
                    {
                        reportfile = Application.StartupPath + @"/Reports/rptStockForm_Stocktake.frx";
                    }
                    else
                    {
                        reportfile = Application.StartupPath + @"/Reports/rptStockForm_In_" + Utility.Ticket.OrganId + @".frx";
                        if (!File.Exists(reportfile))
                        {
                            reportfile = Application.StartupPath + @"/Reports/rptStockForm_In.frx";
                        }
                    }
                }
                else if (stockForms[0].IOType == 3)
                {
                    reportfile = Application.StartupPath + @"/Reports/rptStockForm_Allot.frx";
                }
                if (reportfile.EndsWith("rptStockForm_Out.frx"))
                {
                    //支持分销商打印
                    reportfile = Application.StartupPath + @"/Reports/rptStockForm_Out_" + Utility.Ticket.OrganId + @".frx";
                    if (!File.Exists(reportfile))
                    {
                        reportfile = Application.StartupPath + @"/Reports/rptStockForm_Out.frx";
                    }
                }
                // A missing template ends the action with a message instead of an exception.
                if (!File.Exists(reportfile))
                {
                    MessageBox.Show("无法加载报表文件");
                    return;
                }
                report.Load(reportfile);
                // The template reads the forms through the data source registered here under the
                // name 'StockForm'.
                report.RegisterData(stockForms, "StockForm");
                try
                {
                    report.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("显示报表时错误：" + ex.Message);
                }
                finally
                {
                    report.Dispose();
                }
            }
        }

        /// <summary>
        /// Same detail-loading flow as printing, but with no type restrictions on the ticked forms.
        /// The collected forms go to SyncStock.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            bool hasNoItems = false;
            List<StockForm> printForms = new List<StockForm>();
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null)
                    {
                        printForms.Add(sf);
                        if (sf.Items == null && !hasNoItems)
                        {
                            hasNoItems = true;
                        }
                    }
                }
            }
            if (printForms.Count <= 0)
            {
                MessageBox.Show("请先钩选要同步库存的相关单据");
                return;
            }
            if (hasNoItems)
            {
                actionAfterLoadDetailData = "SyncStock";
                LoadDetailData(printForms);
            }
            else
            {
                SyncStock(printForms);
            }
        }

        /// <summary>
        /// Gathers the distinct item ids from the loaded details. It then adds every product with
        /// IsComponent 1 whose ComponentList refers to one of those ids, so those products are
        /// included as well. Forms without Items add nothing, and nothing opens when no id was
        /// found. The ids are preselected in a new FrmSynctotaobao opened as a maximised MDI child
        /// of the parent.
        /// </summary>
        private void SyncStock(List<StockForm> forms)
        {
            if (forms.Count > 0)
            {
                List<int> itemidList = new List<int>();
                foreach (StockForm sf in forms)
                {
                    if (sf.Items != null)
                    {
                        foreach (StockFormDetail sd in sf.Items)
                        {
                            if (!itemidList.Contains(sd.ItemId))
                            {
                                itemidList.Add(sd.ItemId);
                            }
                        }
                    }
                }
                if (itemidList.Count > 0)
                {
                    List<int> itemidList1 = new List<int>();
                    foreach (int itemId in itemidList)
                    {
                        foreach (Product item in AppCache.ProductList)
                        {
                            if (item.IsComponent == 1 && item.ComponentList != null)
                            {
                                foreach (Evmenia.DranoNo.DataProviders.Entities.Component comp in item.ComponentList)
                                {
                                    if (comp.CompItemId == itemId)
                                    {
                                        itemidList1.Add(item.ItemId);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    itemidList.AddRange(itemidList1);

                    FrmSynctotaobao frm = new FrmSynctotaobao(parent);
                    frm.PreselectedItemIds = itemidList;
                    frm.MdiParent = parent;
                    frm.Show();
                    frm.WindowState = FormWindowState.Maximized;
                }
            }
        }

        #endregion

        #region Others
        /// <summary>
        /// Form waiting to be edited once its audit is reversed. Only btnEdit_Click sets it, and
        /// every audit completion clears it at the end.
        /// </summary>
        private StockForm editAuditedForm = null;

        /// <summary>
        /// Fetches missing details on a new worker for each call. The forms are the same objects
        /// held in the row tags, so their Items stay loaded and later print or sync actions skip
        /// the fetch.
        /// </summary>
        public void LoadDetailData(List<StockForm> forms)
        {
            Utility.ShowWait(this);
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(requestDetailWorker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDetailWorker_RunWorkerCompleted);
            bw.RunWorkerAsync(forms);
        }

        /// <summary>
        /// Uses one web client for all forms and skips forms that already have Items. Each fetch is
        /// tried up to 3 times while the status is not OK. After that the form keeps null Items and
        /// the failure is only logged, which later makes Print and SyncStock skip that form.
        /// </summary>
        private void requestDetailWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<StockForm> sformList = e.Argument as List<StockForm>;
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;

            foreach (StockForm sf in sformList)
            {
                if (sf.Items == null)
                {
                    int rt = 0;
                    ResponseResult rr = new ResponseResult();
                    do
                    {
                        NameValueCollection nvc = new NameValueCollection();
                        nvc.Add("service", "StockService");
                        nvc.Add("action", "GetStockFormDetail");
                        nvc.Add("param1", sf.SBID.ToString());
                        rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
                        rr.Status = webclient.StatusCode;
                        rt++;
                    } while (!rr.Status.Equals(System.Net.HttpStatusCode.OK) && rt < 3);

                    ResponseError error = null;
                    if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
                    {
                        error = Utility.ParseError(rr.Text);
                        if (error == null)
                        {
                            sf.Items = StockFormDetail.ParseJSONArray(rr.Text);
                        }
                        else
                        {
                            Utility.WriteLine(error.Message);
                        }
                    }
                    else
                    {
                        Utility.WriteLine(rr.Status.ToString());
                    }

                }
            }
            webclient = null;
            e.Result = sformList;
        }

        /// <summary>
        /// Dispatches on actionAfterLoadDetailData. Any value other than Print or SyncStock does
        /// nothing beyond clearing the wait indicator.
        /// </summary>
        private void requestDetailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            List<StockForm> sformList = e.Result as List<StockForm>;
            Utility.CancelWait(this);

            if (actionAfterLoadDetailData.Equals("Print"))
            {
                Print(sformList);
            }
            else if (actionAfterLoadDetailData.Equals("SyncStock"))
            {
                SyncStock(sformList);
            }
        }

        /// <summary>
        /// Same create-once-and-reuse pattern as LoadData, returning silently while a request is
        /// running.
        /// </summary>
        private void LoadMasterList()
        {
            if (requestMasterWorker != null && requestMasterWorker.IsBusy)
            {
                return;
            }
            if (requestMasterWorker == null)
            {
                requestMasterWorker = new BackgroundWorker();
                requestMasterWorker.DoWork += new DoWorkEventHandler(requestMasterWorker_DoWork);
                requestMasterWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMasterWorker_RunWorkerCompleted);
            }
            requestMasterWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Requests the master list with a fixed param1 of 2.
        /// </summary>
        private void requestMasterWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetMasterList");
            nvc.Add("param1", (2).ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = webclient.StatusCode;
            webclient = null;
            e.Result = rr;
        }

        private void requestMasterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            cmbMaster.Items.Clear();
            ResponseResult rr = e.Result as ResponseResult;
            ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                }
            }
        }

        /// <summary>
        /// Replaces the items of cmbMaster with the given names, in order.
        /// </summary>
        private void BindMasterList(List<string> list)
        {
            cmbMaster.Items.Clear();
            foreach (string item in list)
            {
                cmbMaster.Items.Add(item);
            }
        }

        private BackgroundWorker requestMasterWorker;
        /// <summary>
        /// Tells requestDetailWorker_RunWorkerCompleted what to do once details arrive. It defaults
        /// to Print, and btnPrint_Click and btnSync_Click set it before each fetch.
        /// </summary>
        private string actionAfterLoadDetailData = "Print";

        /// <summary>
        /// Number of forms submitted successfully in the current import. It is reset when the
        /// import starts and reported when the import completes.
        /// </summary>
        private int importStockFormSuccess = 0;

        /// <summary>
        /// Builds a pick list from the ticked forms and returns silently while a previous request
        /// is still running. dateRate starts as the current system time and DateTime.MinValue, then
        /// becomes the earliest and latest CreateDate among the ticked forms, which gives the
        /// report title its date range.
        /// </summary>
        private void btnTakeProduct_Click(object sender, EventArgs e)
        {
            if (requestTableWorker != null && requestTableWorker.IsBusy)
            {
                return;
            }
            StringBuilder sbIds = new StringBuilder();
            dateRate = new DateTime[2] { AppCache.SystemTime, DateTime.MinValue };
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                if (grdFormRows.Rows[i].Cells[0].Checked)
                {
                    StockForm sf = grdFormRows.Rows[i].Tag as StockForm;
                    if (sf != null)
                    {
                        if (sbIds.Length > 0)
                        {
                            sbIds.Append(",");
                        }
                        sbIds.Append(sf.SBID);
                        if (sf.CreateDate < dateRate[0])
                        {
                            dateRate[0] = sf.CreateDate;
                        }
                        if (sf.CreateDate > dateRate[1])
                        {
                            dateRate[1] = sf.CreateDate;
                        }
                    }
                }
            }
            if (sbIds.Length > 0)
            {
                Utility.ShowWait(this);
                if (requestTableWorker == null)
                {
                    requestTableWorker = new BackgroundWorker();
                    requestTableWorker.DoWork += new DoWorkEventHandler(requestTableWorker_DoWork);
                    requestTableWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestTableWorker_RunWorkerCompleted);
                }
                requestTableWorker.RunWorkerAsync(sbIds.ToString());
            }
            else
            {
                MessageBox.Show("请勾要合并成提货表的单据");
            }
        }

        /// <summary>
        /// Created once and reused, like requestListWorker.
        /// </summary>
        BackgroundWorker requestTableWorker;
        /// <summary>
        /// Index 0 holds the earliest and index 1 the latest CreateDate of the forms sent. It is
        /// written on the UI thread before the request and read by PrintTable afterwards.
        /// </summary>
        DateTime[] dateRate;

        /// <summary>
        /// Sets a Timeout of 300000 on the client, which none of the other requests here set, then
        /// posts the SBID list to the take-table action.
        /// </summary>
        private void requestTableWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webclient = new MyWebClient();
            webclient.Encoding = Encoding.UTF8;
            webclient.Timeout = 300000;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetTakeTable");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = webclient.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = webclient.StatusCode;
            webclient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success the response is parsed into detail lines and printed; any error is shown and
        /// nothing is printed.
        /// </summary>
        private void requestTableWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    List<StockFormDetail> sfdList = StockFormDetail.ParseJSONArray(rr.Text);
                    PrintTable(sfdList);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// Groups the detail lines by ItemId into TakeProduct entries and sums Num and Stock per
        /// product. The name comes from the first line seen for an item, and the code from the
        /// product cache, or an empty string when the product is no longer cached.
        /// </summary>
        private void PrintTable(List<StockFormDetail> list)
        {
            Dictionary<int, TakeProduct> products = new Dictionary<int, TakeProduct>();
            foreach (StockFormDetail detail in list)
            {
                TakeProductDetail item = new TakeProductDetail();
                if (!string.IsNullOrEmpty(detail.SkuCode))
                {
                    //以sku为准
                    item.SkuCode = detail.SkuCode;
                    // Props defaults to the SKU code and is replaced by the SKU name when the
                    // cached product has that SKU. The SKU's shelf replaces the product's shelf
                    // only when it is set.
                    item.Props = detail.SkuCode;
                    Product downProd = AppCache.GetProduct(detail.ItemId);
                    if (downProd != null)
                    {
                        item.Shelf = downProd.Shelf;
                        if (downProd.SkuItems != null)
                        {
                            SkuItem skuItem = AppCache.FindSkuItem(downProd.SkuItems, detail.SkuCode);
                            if (skuItem != null)
                            {
                                item.Props = skuItem.SkuName;
                                if (!string.IsNullOrEmpty(skuItem.Shelf))
                                {
                                    item.Shelf = skuItem.Shelf;
                                }
                            }
                        }
                    }
                }
                else
                {
                    item.Props = BuildSpecPropsText(detail.SpecProps);
                }
                item.Num = detail.Num;
                // Stock uses the line's StockNum when it is positive. Otherwise a product with
                // IsComponent 1 falls back to its cached CurrStock, and every other product keeps
                // StockNum, for example 0.
                if (detail.StockNum > 0)
                {
                    item.Stock = detail.StockNum;
                }
                else
                {
                    Product prod = AppCache.GetProduct(detail.ItemId);
                    if (prod != null && prod.IsComponent == 1)
                    {
                        item.Stock = prod.CurrStock;
                    }
                    else
                    {
                        item.Stock = detail.StockNum;
                    }
                }

                if (!products.ContainsKey(detail.ItemId))
                {
                    TakeProduct tp = new TakeProduct();
                    tp.Name = detail.ItemName;
                    tp.Code = FindProductCode(detail.ItemId);
                    tp.Items = new List<TakeProductDetail>();

                    products.Add(detail.ItemId, tp);
                }
                products[detail.ItemId].Items.Add(item);
                // Two lines for item 7 with Num 3 and 2 and a stock of 10 each give that product
                // Num 5 and Stock 20, because stock is summed per line.
                products[detail.ItemId].Num += item.Num;
                products[detail.ItemId].Stock += item.Stock;
            }
            List<TakeProduct> ps = new List<TakeProduct>();
            foreach (TakeProduct item in products.Values)
            {
                ps.Add(item);
            }
            using (FastReport.Report report = new FastReport.Report())
            {
                string reportfile = Application.StartupPath + @"/Reports/rptTakeProduct.frx";
                if (!File.Exists(reportfile))
                {
                    MessageBox.Show("无法加载报表文件");
                    return;
                }
                report.Load(reportfile);
                // The title shows a single day when the earliest and latest forms fall on the same
                // day; otherwise it shows both days joined by 至.
                string tit = "仓库提货表 " + dateRate[0].ToString("yyyy-MM-dd");
                if (!dateRate[1].ToString("yyyy-MM-dd").Equals(dateRate[0].ToString("yyyy-MM-dd")))
                {
                    tit = tit+ " 至 " + dateRate[1].ToString("yyyy-MM-dd");
                }
                // The title is passed as the report parameter ReportTitle, next to the product
                // list registered as 'Products'.
                FastReport.Data.Parameter parameter = new FastReport.Data.Parameter("ReportTitle");
                parameter.Value = tit;
                report.Parameters.Add(parameter);
                report.RegisterData(ps, "Products");
                try
                {
                    report.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("显示报表时错误：" + ex.Message);
                }
                finally
                {
                    report.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the cached product's code, or an empty string for an id that is no longer
        /// cached.
        /// </summary>
        private string FindProductCode(int itemId)
        {
            Product findProduct = AppCache.GetProduct(itemId);
            if (findProduct != null)
            {
                return findProduct.Code;
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns a spec-props XML string into its values separated by spaces, with a trailing
        /// space: two props with the values Red and L give 'Red L '. null gives an empty string. It
        /// is public and static, so other forms can call it.
        /// </summary>
        public static string BuildSpecPropsText(string specProps)
        {
            if (specProps == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            List<Prop> props = Prop.ParseXml(specProps);
            foreach (Prop item in props)
            {
                sb.AppendFormat("{0} ", item.Value);
            }
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Copies the header checkbox state into every row's checkbox cell. bindList also triggers
        /// it after clearing the grid, when there are no rows left to change.
        /// </summary>
        private void chkHeader_CheckedChanged(object sender, EventArgs e)
        {
            int count = 0;
            for (int i = 0; i < grdFormRows.Rows.Count; i++)
            {
                grdFormRows.Rows[i].Cells[0].Checked = chkHeader.Checked;
                count++;
            }
        }

        /// <summary>
        /// Opens the help page through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/stockform.htm");
        }

        /// <summary>
        /// Uses the grid's own selected items rather than currentIndex, and only views the form,
        /// never edits it.
        /// </summary>
        private void grdForm_DoubleClick(object sender, EventArgs e)
        {
            if (grdForm.SelectedItems.Length > 0)
            {
                StockForm sf = grdForm.SelectedItems[0].Tag as StockForm;
                if (sf != null)
                {
                    ShowViewDialog(sf);
                }
            }
        }

        #region Excel
        /// <summary>
        /// Copies Properties.Resources.oledb_empty to the chosen path first and exports only if
        /// that copy succeeds. Column 0, the checkbox, is skipped, so grid column j maps to table
        /// column j-1. Number columns keep their numeric Data and every other column uses the cell
        /// text.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel文件|*.xls;*.xlsx";
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xls";
            sfd.CheckPathExists = true;

            sfd.FileName = "单据列表_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (sfd.ShowDialog(this).Equals(DialogResult.OK))
            {
                string exportPath = sfd.FileName;
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, exportPath))
                {
                    sfd.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("单据列表");
                    // Column names come from the grid headers, so the table follows the grid's
                    // column order.
                    for (int i = 1; i < grdFormCols.Columns.Count; i++)
                    {
                        if (grdFormCols.Columns[i] is XPTable.Models.NumberColumn)
                        {
                            ds.Tables[0].Columns.Add(grdFormCols.Columns[i].Text, typeof(double));
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(grdFormCols.Columns[i].Text);
                        }
                    }

                    for (int i = 0; i < grdFormRows.Rows.Count; i++)
                    {
                        if (grdFormRows.Rows[i].Cells[0].Checked)
                        {
                            object[] items = new object[ds.Tables[0].Columns.Count];
                            for (int j = 1; j < grdFormCols.Columns.Count; j++)
                            {
                                if (grdFormCols.Columns[j] is XPTable.Models.NumberColumn)
                                {
                                    items[j - 1] = grdFormRows.Rows[i].Cells[j].Data;
                                }
                                else
                                {
                                    items[j - 1] = grdFormRows.Rows[i].Cells[j].Text;
                                }
                            }
                            ds.Tables[0].Rows.Add(items);
                        }
                    }

                    // When no row is ticked, the whole grid is exported with the same cell
                    // mapping.
                    if (ds.Tables[0].Rows.Count <= 0)
                    {
                        for (int i = 0; i < grdFormRows.Rows.Count; i++)
                        {
                            object[] items = new object[ds.Tables[0].Columns.Count];
                            for (int j = 1; j < grdFormCols.Columns.Count; j++)
                            {
                                if (grdFormCols.Columns[j] is XPTable.Models.NumberColumn)
                                {
                                    items[j - 1] = grdFormRows.Rows[i].Cells[j].Data;
                                }
                                else
                                {
                                    items[j - 1] = grdFormRows.Rows[i].Cells[j].Text;
                                }
                            }
                            ds.Tables[0].Rows.Add(items);
                        }
                    }
                    // The DataSet is disposed whether the export succeeds or fails.
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, exportPath);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Ctrl+C copies the current row's code cell (column 1); with no valid row an empty string
        /// goes to the clipboard. ExternalException is caught because Clipboard.SetText throws it
        /// when the clipboard is held elsewhere.
        /// </summary>
        private void grdForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                StringBuilder sb = new StringBuilder();
                if (currentIndex >= 0 && currentIndex < grdFormRows.Rows.Count)
                {
                    sb.Append(grdFormRows.Rows[currentIndex].Cells[1].Text);
                }

                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Two-step import. DlgImportStockTo picks the outbound warehouse; cancelling ends the
        /// import and sets importToWareHouseId to -1. DlgImportExcel then maps sheet columns to the
        /// fields below, and the third argument marks the required ones. SpecProps is offered only
        /// outside SKU mode, and the template link follows the same mode. Per-import state is reset
        /// before the modal dialog runs, because the handlers build forms across rows.
        /// </summary>
        private void itemSOFromExcel_Click(object sender, EventArgs e)
        {
            DlgImportStockTo stoDialog = new DlgImportStockTo();
            stoDialog.Title = "第一步：选择出库仓库";
            stoDialog.ShowStockOptions = false;
            if (stoDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.importToWareHouseId = stoDialog.WareHouseId;
            }
            else
            {
                this.importToWareHouseId = -1;
                return;
            }
            DlgImportExcel dialog = new DlgImportExcel();
            if (Utility.EnableSkuMode)
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stockform_sku_template.xlsx";
            }
            else
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stockform_template.xlsx";
            }
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("OrderId", "订单编号", true));
            dialog.DestFields.Add(new ImportField("Code", "商品编码", true));
            if (!Utility.EnableSkuMode)
            {
                dialog.DestFields.Add(new ImportField("SpecProps", "规格属性", false));
            }
            dialog.DestFields.Add(new ImportField("Num", "商品数量", true));
            dialog.DestFields.Add(new ImportField("Price", "单价", true));
            dialog.DestFields.Add(new ImportField("Money", "金额", true));

            dialog.DestFields.Add(new ImportField("Note", "卖家备注", false));
            dialog.DestFields.Add(new ImportField("LogisticsCompany", "物流公司", false));
            dialog.DestFields.Add(new ImportField("WaybillCode", "运单号", false));
            dialog.DestFields.Add(new ImportField("Freight", "邮费", false));
            dialog.DestFields.Add(new ImportField("FreightCost", "运费成本", false));

            dialog.DestFields.Add(new ImportField("Master", "经办人", false));
            dialog.DestFields.Add(new ImportField("Company", "客户名称", false));
            dialog.DestFields.Add(new ImportField("CreateDate", "出库日期", false));
            // OnRowValidate checks each row before import, OnImport handles the rows one at a
            // time, and OnImportCompleted reports the final count.
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);
            dialog.OnImportCompleted += new DlgImportExcel.OnImportCompletedEventHandler(dialog_OnImportCompleted);
            importStockFormSuccess = 0;
            lastStockForm = null;
            lastStockFormRowId = 0;
            dialog.ShowDialog();
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
        }

        /// <summary>
        /// Checks each cell whose column Tag names an import field. Serious errors set the message
        /// that the row will not be imported; format errors set a milder one; both colour the row
        /// with ERROR_BGCOLOR. OrderId is not checked. Code must match a cached product or SKU.
        /// Numbers must match the num+ pattern, and CreateDate may be blank, a datetime or a date.
        /// </summary>
        private void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag != null)
                {
                    string value = e.Row.Cells[i].Value.ToString().Trim();
                    switch (sender.Columns[i].Tag.ToString())
                    {
                        case "OrderId":
                            break;
                        case "Code":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                Product otherPro = AppCache.GetProductByCode(value, value);
                                if (otherPro == null)
                                {
                                    e.Row.Cells[i].ErrorText = string.Format("未找到编码为{0}的产品或SKU", value);
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                                else
                                {
                                    // In SKU mode, a non-component product that has SKU items must
                                    // contain a SKU with this code. Products without SKUs, and
                                    // component products, pass.
                                    if (Utility.EnableSkuMode)
                                    {
                                        if (otherPro.SkuItems != null && otherPro.IsComponent != 1 && otherPro.SkuItems != null)
                                        {
                                            SkuItem skuItem = AppCache.FindSkuItem(otherPro.SkuItems, value);
                                            if (skuItem == null)
                                            {
                                                skuItem = AppCache.FindSkuItem(otherPro.SkuItems, value);
                                            }
                                            if (skuItem == null)
                                            {
                                                e.Row.Cells[i].ErrorText = string.Format("产品{0} 不含SKU编码:{1}", otherPro.Code, value);
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string specProps = string.Empty;
                                        for (int j = 0; j < e.Row.DataGridView.Columns.Count; j++)
                                        {
                                            Utility.WriteLine(string.Format("name={0}, text={1}", e.Row.DataGridView.Columns[j].Name, e.Row.DataGridView.Columns[j].HeaderText));
                                        }
                                        // Outside SKU mode the SpecProps cell is read by column
                                        // name when that column exists, and is treated as empty
                                        // otherwise.
                                        if (e.Row.DataGridView.Columns.Contains("SpecProps"))
                                        {
                                            specProps = e.Row.Cells["SpecProps"].Value.ToString().Trim();
                                        }
                                        // A product with no SpecProps, or a component product,
                                        // must have no spec text. This error goes on the cell one
                                        // column to the right of Code.
                                        if (string.IsNullOrEmpty(otherPro.SpecProps) || otherPro.IsComponent == 1)
                                        {
                                            if (!string.IsNullOrEmpty(specProps))
                                            {
                                                e.Row.Cells[i + 1].ErrorText = string.Format("产品{0} 不含规格属性:{1}", otherPro.Code, specProps);
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                        }
                                        else
                                        {
                                            //有规格属性
                                            List<CustomProperty> ps = Utility.ParseSalePropsXml(otherPro.SpecProps, true);
                                            if (specProps.Length <= 0)
                                            {
                                                e.Row.Cells[i + 1].ErrorText = string.Format("规格属性不能为空，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(ps));
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                            else
                                            {
                                                // Spec text is a comma list of name=value pairs,
                                                // such as 'Color=Red,Size=L'. Each pair must split
                                                // into exactly two parts, and its value must equal
                                                // an option text of a property with that name. Empty
                                                // pairs, such as one after a trailing comma, are
                                                // ignored.
                                                string[] _props = specProps.Trim().Split(',');
                                                foreach (string _proStr in _props)
                                                {
                                                    if (_proStr.Length > 0)
                                                    {
                                                        string[] _pro = _proStr.Split('=');
                                                        if (_pro.Length != 2)
                                                        {
                                                            e.Row.Cells["SpecProps"].ErrorText = string.Format("规格属性格式有误，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(ps));
                                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                                        }
                                                        else
                                                        {
                                                            //属性名称
                                                            string oname = _pro[0];
                                                            bool have = false;
                                                            foreach (CustomProperty p in ps)
                                                            {
                                                                if (p.Options.Count > 0 && p.Name.Equals(oname))
                                                                {
                                                                    foreach (Option o in p.Options)
                                                                    {
                                                                        if (o.Text.Equals(_pro[1]))
                                                                        {
                                                                            have = true;
                                                                            break;
                                                                        }
                                                                    }
                                                                    if (have)
                                                                    {
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            if (!have)
                                                            {
                                                                e.Row.Cells["SpecProps"].ErrorText = string.Format("产品{0} 不存在此规格属性，正确的如：{1}", value, FrmTakeOut.BuildDemoSpecPropsText(ps));
                                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "Num":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                // The accepted number format is whatever FormatTextBox.matchExpSet
                                // defines under num+.
                                Regex reg = new Regex(FormatTextBox.matchExpSet["num+"]);
                                if (!reg.IsMatch(value))
                                {
                                    e.Row.Cells[i].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "Price":
                        case "Money":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                Regex reg = new Regex(FormatTextBox.matchExpSet["num+"]);
                                if (!reg.IsMatch(value))
                                {
                                    e.Row.Cells[i].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "Freight":
                        case "FreightCost":
                            string orderId = string.Empty;
                            if (e.Row.DataGridView.Columns.Contains("OrderId"))
                            {
                                orderId = e.Row.Cells["OrderId"].Value.ToString().Trim();
                            }
                            // continue moves on to the next cell, so Freight and FreightCost are
                            // not checked on item rows without an OrderId; OnImport reads them
                            // only from rows that have one.
                            if (string.IsNullOrEmpty(orderId))
                            {
                                continue;
                            }
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                Regex reg = new Regex(FormatTextBox.matchExpSet["num+"]);
                                if (!reg.IsMatch(value))
                                {
                                    e.Row.Cells[i].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "CreateDate":
                            if (value.Length > 0)
                            {
                                // The value is tried against the datetime pattern first and the
                                // date pattern second; a blank value is allowed.
                                Regex reg = new Regex(FormatTextBox.matchExpSet["datetime"]);
                                if (!reg.IsMatch(value))
                                {
                                    reg = new Regex(FormatTextBox.matchExpSet["date"]);
                                    if (!reg.IsMatch(value))
                                    {
                                        e.Row.Cells[i].ErrorText = "格式错误";
                                        e.Row.ErrorText = "本行数据有错误";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 逐行导入，按订单编号组装并提交销售出库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            // A row flagged by validation (Error cell '1') fails. Every row already collected for
            // the current order is also marked as failed unless its first cell already says 失败.
            // The order is then dropped, so its later item rows fail as well, because
            // lastStockForm is null.
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                if (lastStockForm != null)
                {
                    foreach (StockFormDetail item in lastStockForm.Items)
                    {
                        int rowIndex = item.SerialId;
                        if (!e.DataRow.Table.Rows[rowIndex][0].ToString().Contains("失败"))
                        {
                            ImportEventArgs ie = new ImportEventArgs();
                            ie.IsError = true;
                            ie.ErrorMsg = "该单据有无效商品行";
                            ie.RowIndex = rowIndex;
                            e.OtherRowsArgs.Add(ie);
                        }
                    }
                }
                lastStockForm = null;
                return;
            }
            // A row with an OrderId starts a new form, and rows without one add items to the form
            // started above them. The order id is stored as OrderSourceId and also written into
            // the note.
            string id = DlgImportExcel.GetCellData(e.DataRow, "OrderId");
            if (!string.IsNullOrEmpty(id))
            {
                //构建出库单据
                lastStockForm = new StockForm();
                lastStockForm.Items = new List<StockFormDetail>();
                lastStockFormRowId = e.RowIndex;
                // The code is SO plus the yyyyMM of the system time, the same for every
                // form imported in a month.
                lastStockForm.Code = FormType.SO.ToString() + AppCache.SystemTime.ToString("yyyyMM");
                lastStockForm.SBCID = (int)FormType.SO;
                lastStockForm.SBCName = EnumCollection.GetFormTypeName(FormType.SO);
                lastStockForm.OrganId = Utility.Ticket.OrganId;
                lastStockForm.TradeType = 1;
                lastStockForm.IOType = (int)StorageIO.Out;
                lastStockForm.Month = int.Parse(AppCache.SystemTime.ToString("yyyyMM"));
                lastStockForm.TargetWAID = importToWareHouseId;
                lastStockForm.Note1 = "其他网店";
                lastStockForm.OrderSource = lastStockForm.Note1;
                lastStockForm.OrderSourceId = id;
                lastStockForm.LogisticsCompany = DlgImportExcel.GetCellData(e.DataRow, "LogisticsCompany");
                lastStockForm.FreightCost = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "FreightCost"));
                lastStockForm.Freight = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Freight"));
                lastStockForm.Money = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Money"));
                // TaxRate comes from the VATRate setting as a percentage, rounded to 4 places:
                // '13' gives 0.13. A missing setting gives 0.
                lastStockForm.TaxRate = Math.Round(Utility.ParseDouble(AppCache.GetSystemSettingValue("VATRate", "0")) * 0.01, 4);
                lastStockForm.Company = DlgImportExcel.GetCellData(e.DataRow, "Company");
                // CreateDate defaults to the local clock and is replaced by the sheet value when
                // that parses. A parse failure is only written to the console.
                lastStockForm.CreateDate = DateTime.Now;
                string sDate = DlgImportExcel.GetCellData(e.DataRow, "CreateDate");
                if (!string.IsNullOrEmpty(sDate))
                {
                    try
                    {
                        lastStockForm.CreateDate = Utility.ParseDateTime(sDate);
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }
                string waybillCode = DlgImportExcel.GetCellData(e.DataRow, "WaybillCode");
                lastStockForm.OperatorId = Utility.Ticket.UserId;

                string note = DlgImportExcel.GetCellData(e.DataRow, "Note");
                string master = DlgImportExcel.GetCellData(e.DataRow, "Master");
                // When the sheet has no Master and AutoMasterFromMemo is on, the first cached
                // master name found inside the note is used. Otherwise the word after '@' in the
                // note is taken: 'ship fast @abc' gives 'abc'.
                if (string.IsNullOrEmpty(master))
                {
                    if (UserSetting.AutoMasterFromMemo)
                    {
                        if (!string.IsNullOrEmpty(note))
                        {
                            bool found = false;
                            foreach (string item in AppCache.MasterList)
                            {
                                if (note.IndexOf(item) >= 0)
                                {
                                    master = item;
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                Regex reg1 = new Regex(@"@([a-zA-Z0-9一-龥]+)");
                                Match m1 = reg1.Match(note);
                                if (m1.Success)
                                {
                                    master = m1.Groups[1].Value;
                                }
                            }
                        }
                    }
                }
                lastStockForm.Master = master;
                // The note becomes the sheet note, a comma, 订单号: and the id, then ,运单号: and the
                // waybill when present: note 'n', id '9' and waybill 'W1' give 'n,订单号:9,运单号:W1'.
                // The audit completed handler later searches this text for the 订单号: marker.
                if (string.IsNullOrEmpty(note))
                {
                    lastStockForm.Note = string.Empty;
                }
                else
                {
                    lastStockForm.Note = note + ",";
                }
                lastStockForm.Note += "订单号:" + id;
                if (!string.IsNullOrEmpty(waybillCode))
                {
                    lastStockForm.Note += ",运单号:" + waybillCode;
                }
            }
            // An item line is built for every row, including the order's first row, from the
            // product found by code. An unknown code fails only this row.
            string code = DlgImportExcel.GetCellData(e.DataRow, "Code");
            Product pro = AppCache.GetProductByCode(code, code);
            StockFormDetail item_ = new StockFormDetail();
            if (pro == null)
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("编码:{0}的产品不存在", code);
                return;
            }
            item_.ItemId = pro.ItemId;
            item_.ItemName = pro.Name;
            item_.IsComponent = pro.IsComponent;
            // In SKU mode a SKU is required only for non-component products that have SKU items.
            // Outside SKU mode, spec text is rejected for products without spec properties and for
            // component products, and is otherwise expanded by FrmTakeOut.BuildFullSpecProp.
            if (Utility.EnableSkuMode)
            {
                if (pro.SkuItems != null && pro.IsComponent != 1 && pro.SkuItems != null)
                {
                    SkuItem skuItem = AppCache.FindSkuItem(pro.SkuItems, code);
                    if (skuItem == null)
                    {
                        e.IsError = true;
                        e.ErrorMsg = string.Format("产品{0} 不含SKU:{1}", pro.Code, code);
                        return;
                    }
                    item_.SkuCode = skuItem.SkuCode;
                }
            }
            else
            {
                string saleProps = DlgImportExcel.GetCellData(e.DataRow, "SpecProps");
                if (string.IsNullOrEmpty(pro.SpecProps) || pro.IsComponent == 1)
                {
                    if (!string.IsNullOrEmpty(saleProps))
                    {
                        e.IsError = true;
                        e.ErrorMsg = string.Format("产品{0} 不含规格属性:{1}", pro.Code, saleProps);
                        return;
                    }
                }
                else
                {
                    item_.SpecProps = FrmTakeOut.BuildFullSpecProp(saleProps);
                }
            }
            // A blank Num or Price leaves that field unset on the detail.
            string num = DlgImportExcel.GetCellData(e.DataRow, "Num");
            if (num.Length > 0)
            {
                item_.Num = Utility.ParseDouble(num);
            }
            string price = DlgImportExcel.GetCellData(e.DataRow, "Price");
            if (price.Length > 0)
            {
                item_.Price = Utility.ParseDouble(price);
            }
            // Line money is Num × Price rounded to 6 places: 3 × 10 = 30. No line discount is
            // applied. DiscountPM is the VAT percentage of that money rounded to 2 places, so 13
            // percent of 30 gives 3.9.
            item_.Money = Math.Round(item_.Num * item_.Price, 6);
            item_.DiscountMoney = item_.Money;
            item_.DiscountRate = 1.0;
            item_.DiscountPrice = item_.Price;
            item_.DiscountPM = Math.Round(Utility.ParseDouble(AppCache.GetSystemSettingValue("VATRate", "0")) * 0.01 * item_.DiscountMoney, 2);
            // Cost uses the product's cached unit cost. Note and Note1 hold the product code and
            // unit, and SerialId keeps the sheet row so results can be reported back row by row.
            item_.Cost = item_.Num * pro.Cost;
            item_.Note = pro.Code;
            item_.Note1 = pro.Unit;
            item_.SerialId = e.RowIndex;

            // With no open form, for example after a rejected order row, the item is discarded and
            // this row fails.
            if (lastStockForm != null)
            {
                lastStockForm.Items.Add(item_);
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = "该单据有无效商品行";
                return;
            }

            // The form is complete when this is the last sheet row or the next row has an OrderId,
            // so an order's item rows must directly follow its first row.
            bool isNew = false;
            int nextRow = e.RowIndex + 1;
            if (nextRow >= e.DataRow.Table.Rows.Count)
            {
                isNew = true;
            }
            else
            {
                string nextId = e.DataRow.Table.Rows[nextRow]["OrderId"].ToString();
                if (!string.IsNullOrEmpty(nextId))
                {
                    isNew = true;
                }
            }
            if (isNew && lastStockForm != null && lastStockForm.Items.Count > 0)
            {
                double orgMoney = 0;
                foreach (StockFormDetail sd in lastStockForm.Items)
                {
                    orgMoney += sd.DiscountMoney;
                }
                // Sheet money is taken to include freight; when it is 0 or blank it becomes the
                // line total plus freight. Discount is the line total minus (money minus freight):
                // lines of 25, freight 3 and sheet money 26 give discount 2, while blank money
                // gives 28 and discount 0.
                if (lastStockForm.Money <= 0)
                {
                    lastStockForm.Money = orgMoney + lastStockForm.Freight;
                }
                lastStockForm.Discount = orgMoney - (lastStockForm.Money - lastStockForm.Freight);
                string errorMsg = string.Empty;
                // A positive result from DlgTakeOutTo.SubmitStockForm counts as success. The
                // outcome is reported against the order's first row and repeated for every item
                // row through OtherRowsArgs.
                int rlt = DlgTakeOutTo.SubmitStockForm(lastStockForm, ref errorMsg);
                if (rlt > 0)
                {
                    importStockFormSuccess++;
                    e.RowIndex = lastStockFormRowId;
                    e.IsError = false;
                    foreach (StockFormDetail sd in lastStockForm.Items)
                    {
                        ImportEventArgs ie = new ImportEventArgs();
                        ie.IsError = false;
                        ie.RowIndex = sd.SerialId;
                        e.OtherRowsArgs.Add(ie);
                    }
                }
                else
                {
                    e.RowIndex = lastStockFormRowId;
                    e.IsError = true;
                    e.ErrorMsg = errorMsg;
                    foreach (StockFormDetail sd in lastStockForm.Items)
                    {
                        ImportEventArgs ie = new ImportEventArgs();
                        ie.IsError = true;
                        ie.RowIndex = sd.SerialId;
                        e.OtherRowsArgs.Add(ie);
                    }
                }
                // Clearing the form means the next row has to start a new order.
                lastStockForm = null;
            }
            else
            {
                // While more item rows of the same order follow, the order's first row is reported
                // as an invalid sales form. The submit step reports it again once the order's last
                // row is reached.
                if (lastStockFormRowId >= 0)
                {
                    e.RowIndex = lastStockFormRowId;
                    e.IsError = true;
                    e.ErrorMsg = "无效销售单据";
                }
            }
        }

        /// <summary>
        /// Keeps the import dialog open and shows how many forms were submitted. On any success it
        /// reloads the list through btnRefresh_Click, using the current filters.
        /// </summary>
        void dialog_OnImportCompleted(object sender, ImportCompletedEventArgs e)
        {
            e.CloseDialog = false;
            if (importStockFormSuccess > 0)
            {
                MessageBox.Show("成功导入 " + importStockFormSuccess + " 个出库单");
                btnRefresh_Click(btnRefresh, null);
            }
            else
            {
                MessageBox.Show("导入失败");
            }
        }

    }
}
