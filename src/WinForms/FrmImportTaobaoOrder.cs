/*
 * Loads trades for one shop or all shops from the local order store over a chosen time window,
 * splits them into a waiting-to-ship grid and a shipped grid, and runs per-trade actions (memo,
 * print, ship, take-out, logistics, address, decrypt) from the toolbar and the context menu.
 * LoadTrades passes a quoted nick list and a time range to a background worker. On completion,
 * tradeStatusList and multiTrades are rebuilt before filtering and display, because titles, cell
 * values and row colours all read them. Both grids run in virtual mode, and each grid's Tag holds
 * the shown and full lists that cells are computed from on demand. Actions open dialogs on the
 * selection, then call RefreshTrades to re-read local status or LoadTrades to re-query everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FastReport;
using Jayrock.Json;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 订单管理：本地订单库里各店铺的交易（待发货/已发货），筛选、明细，以及下载、备注、打印、发货、出库等操作。
    /// </summary>
    public partial class FrmImportTaobaoOrder : Form
    {
        // 两个列表的列（名称、标题），BuildCellValue 按列名取值
        private static readonly string[][] tradeColumns = new string[][] {
            new string[] { "colTid", "订单号" }, new string[] { "colShop", "店铺" }, new string[] { "colBuyer", "买家" },
            new string[] { "colReceiver", "收货人" }, new string[] { "colAddress", "收货地址" }, new string[] { "colTitle", "商品" },
            new string[] { "colNum", "件数" }, new string[] { "colPayment", "实付金额" }, new string[] { "colPayTime", "付款时间" },
            new string[] { "colBuyerMessage", "买家留言" }, new string[] { "colSellerMemo", "卖家备注" }, new string[] { "colRefund", "退款" },
            new string[] { "colCompany1", "物流公司" }, new string[] { "colExpressCode", "运单号" }, new string[] { "colPrint", "快递单" },
            new string[] { "colTakeOut", "出库" }, new string[] { "colSendWare", "发货" } };

        /// <summary>
        /// Yields the titles of tradeColumns lazily, in the same order as the grid columns.
        /// </summary>
        internal static IEnumerable<string> TradeColumnHeaders
        {
            get { foreach (string[] col in tradeColumns) yield return col[1]; }
        }

        /// <summary>
        /// Titles of the detail order grid. The first, untitled column is hidden by the
        /// constructor, and index 10 is the refund status that BindTradeDetail reads to colour a
        /// row, so inserting or reordering titles shifts that lookup.
        /// </summary>
        private static readonly string[] orderColumns = new string[] { "", "宝贝标题", "宝贝简称", "商家编码", "规格属性", "单价", "数量", "折后金额", "优惠", "订单状态", "退款状态", "缺货提示", "物流公司", "运单号" };

        /// <summary>
        /// 本地的订单处理状态（打印、出库、发货、物流），按交易号
        /// </summary>
        public Dictionary<long, TopTradeLocal> tradeStatusList = new Dictionary<long, TopTradeLocal>();

        // 同一买家同一地址有多个交易的交易号
        private Dictionary<long, bool> multiTrades = new Dictionary<long, bool>();
        /// <summary>
        /// Trade currently shown in the detail pane. grid_SelectionChanged compares against it to
        /// skip rebinding the same trade, and menuEditSku and menuDecrypt rebind from it.
        /// </summary>
        private Trade detailTrade;

        /// <summary>
        /// Welcome 打开，作为 Main 的 MDI 子窗口。
        /// </summary>
        public FrmImportTaobaoOrder(Main main)
        {
            InitializeComponent();
            // Both trade grids are built from the same column table, so a column index means the
            // same field in either grid, which BuildCellValue relies on.
            InitGrid(lvWaitSended);
            InitGrid(lvSended);
            foreach (string header in orderColumns)
            {
                grdOrders.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = header, ReadOnly = true });
            }
            // The untitled first column stays hidden. BindTradeDetail still fills it through
            // BuildOrderRowData, so row data stays aligned with orderColumns.
            grdOrders.Columns[0].Visible = false;
        }

        private void InitGrid(DataGridView grid)
        {
            // In virtual mode rows hold no values of their own; every cell is fetched through
            // CellValueNeeded, and edits come back through CellValuePushed.
            grid.VirtualMode = true;
            // Tag[0] is the list currently shown, after header filters; Tag[1] is every trade
            // loaded for this grid. RefreshGrid, the cell handlers and GetSelectedTrades all index
            // Tag[0] by row number.
            grid.Tag = new object[] { new List<Trade>(), new List<Trade>() };
            foreach (string[] col in tradeColumns)
            {
                DataGridViewColumn column;
                if ("colCompany1".Equals(col[0]))
                {
                    // The company column stores the company Code as its cell value and shows the
                    // Name. Its DataSource is assigned later, in BindCompanyColumns, once the
                    // company list is available.
                    column = new DataGridViewComboBoxColumn() { ValueMember = "Code", DisplayMember = "Name", FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
                }
                else
                {
                    column = new DataGridViewTextBoxColumn() { ReadOnly = true };
                }
                column.Name = col[0];
                column.HeaderText = col[1];
                // Row numbers are used directly as indexes into the shown list, so the grid must
                // never reorder rows by itself.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                grid.Columns.Add(column);
            }
            grid.CellValueNeeded += new DataGridViewCellValueEventHandler(grid_CellValueNeeded);
            grid.CellValuePushed += new DataGridViewCellValueEventHandler(grid_CellValuePushed);
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            // Swallows grid data errors, for example a stored company code that is not among the
            // enabled companies bound to the combo column, so such a cell shows blank instead of
            // raising an error.
            grid.DataError += delegate (object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            grid.ContextMenuStrip = menuTrade;
        }

        /// <summary>
        /// 表头筛选（设置里可关闭）和隐藏列（dlgTradeColumnFilter）
        /// </summary>
        private void ApplyColumnSetting(DataGridView grid)
        {
            // A column is hidden when its header text is found in TradeColumnUIFilter. The header
            // cell is then swapped to suit UseTradeColumnFilter. This method runs again after the
            // settings dialog, so each branch first checks the current header type before
            // replacing it.
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.Visible = !Utility.ExistsString(UserSetting.TradeColumnUIFilter, column.HeaderText);
                DataGridViewColumnHeaderCell cell = null;
                if (UserSetting.UseTradeColumnFilter && !(column.HeaderCell is BasicColumnHeaderCell))
                {
                    // Only these ten columns get a filtering header. The other columns keep their
                    // default header even when filtering is on.
                    switch (column.Name)
                    {
                        case "colAddress": cell = new AddressColumnHeaderCell(column.HeaderCell, this); break;
                        case "colTitle": cell = new TitleColumnHeaderCell(column.HeaderCell, this); break;
                        case "colNum": cell = new NumColumnHeaderCell(column.HeaderCell, this); break;
                        case "colBuyerMessage": cell = new BuyerMessageColumnHeaderCell(column.HeaderCell, this); break;
                        case "colSellerMemo": cell = new SellerMemoColumnHeaderCell(column.HeaderCell, this); break;
                        case "colRefund": cell = new RefundStatusColumnHeaderCell(column.HeaderCell, this); break;
                        case "colCompany1": cell = new CompanyColumnHeaderCell(column.HeaderCell, this); break;
                        case "colPrint": cell = new PrintStatusColumnHeaderCell(column.HeaderCell, this); break;
                        case "colTakeOut": cell = new TakeoutStatusColumnHeaderCell(column.HeaderCell, this); break;
                        case "colSendWare": cell = new SendWareStatusColumnHeaderCell(column.HeaderCell, this); break;
                    }
                }
                else if (!UserSetting.UseTradeColumnFilter && column.HeaderCell is BasicColumnHeaderCell)
                {
                    // Turning filtering off puts back a plain header with the column's own title.
                    cell = new DataGridViewColumnHeaderCell() { Value = column.HeaderText };
                }
                if (cell != null)
                {
                    column.HeaderCell = cell;
                }
            }
        }

        private void FrmImportTaobaoOrder_Load(object sender, EventArgs e)
        {
            // Index 0 is the "all shops" entry, so real shops start at index 1. LoadTrades and
            // menuDownloadShop treat SelectedIndex > 0 as "one shop chosen".
            cmbShop.Items.Add("全部店铺");
            foreach (TaobaoStatus ts in AppCache.EnableTaobaoStatusList ?? new List<TaobaoStatus>())
            {
                cmbShop.Items.Add(ts.Nick);
            }
            string shop = string.IsNullOrEmpty(UserSetting.DefaultShop) ? Utility.TaobaoMainNick : UserSetting.DefaultShop;
            // IndexOf returns -1 when the default shop is not in the list, and Math.Max turns that
            // into 0, which means all shops.
            cmbShop.SelectedIndex = Math.Max(0, cmbShop.Items.IndexOf(shop));
            // The stored range is parsed, truncated to an int and clamped to the combo's bounds.
            // For example, "2.7" selects index 2, and 9 selects the last item. LoadTrades maps the
            // index to a day count.
            cmbDateRange.SelectedIndex = Math.Min(cmbDateRange.Items.Count - 1, Math.Max(0, (int)Utility.ParseDouble(UserSetting.DefaultTradeDateRate)));
            if (UserSetting.TaobaoOrderSplitContainerDistance > 0)
            {
                // Assigning SplitterDistance here fires SplitterMoved, but the form is not yet
                // visible, so splitMain_SplitterMoved does not write the value back.
                splitMain.SplitterDistance = UserSetting.TaobaoOrderSplitContainerDistance;
            }
            ApplyColumnSetting(lvWaitSended);
            ApplyColumnSetting(lvSended);
            // The logistics company list is fetched once into AppCache on a worker. The completion
            // handler runs on the UI thread and checks IsDisposed because the form may close
            // first. A null result leaves the cache empty, so the next load tries again.
            if (AppCache.LogisticsCompanyList == null)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate (object s, DoWorkEventArgs args) { args.Result = LoadLogisticsCompanys(); };
                worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
                {
                    if (args.Result != null) AppCache.LogisticsCompanyList = args.Result as List<LogisticsCompany>;
                    if (!IsDisposed) BindCompanyColumns();
                };
                worker.RunWorkerAsync();
            }
            else
            {
                BindCompanyColumns();
            }
        }

        private void FrmImportTaobaoOrder_Shown(object sender, EventArgs e)
        {
            // The optional auto-download runs modally before LoadTrades, so trades it stores
            // locally are included in the first query. Shown fires after Load, so the shop and
            // date combos are already set.
            if (UserSetting.AutoLoadTrade)
            {
                new DlgMultiLoadTrades() { ConfirmError = false }.ShowDialog(this);
            }
            LoadTrades();
        }

        /// <summary>
        /// Binds the enabled companies as the combo source in both grids, and refreshes the filter
        /// header's own list when that header is in place. Runs after the company cache loads and
        /// after the company dialog returns OK.
        /// </summary>
        private void BindCompanyColumns()
        {
            foreach (DataGridView grid in new DataGridView[] { lvWaitSended, lvSended })
            {
                DataGridViewComboBoxColumn column = grid.Columns["colCompany1"] as DataGridViewComboBoxColumn;
                column.DataSource = AppCache.EnableLogisticsCompanyList;
                if (column.HeaderCell is CompanyColumnHeaderCell)
                {
                    (column.HeaderCell as CompanyColumnHeaderCell).BindList();
                }
            }
        }

        #region 装载交易

        private void LoadTrades()
        {
            // Builds a quoted IN-style list with single quotes doubled. For example, shops A and
            // O'K give ('A','O''K').
            List<string> nicks = new List<string>();
            if (cmbShop.SelectedIndex > 0)
            {
                nicks.Add(cmbShop.Text);
            }
            else
            {
                for (int i = 1; i < cmbShop.Items.Count; i++) nicks.Add(cmbShop.Items[i].ToString());
            }
            // Only reachable when the combo holds nothing but the "all shops" entry.
            if (nicks.Count == 0)
            {
                MessageBox.Show("没有可用的店铺，请先添加店铺");
                return;
            }
            StringBuilder sellerNick = new StringBuilder("(");
            foreach (string nick in nicks)
            {
                if (sellerNick.Length > 1) sellerNick.Append(",");
                sellerNick.Append("'").Append(nick.Replace("'", "''")).Append("'");
            }
            sellerNick.Append(")");
            // Maps the date combo index to days. For example, index 2 gives a begin time 7 days
            // back. The end time is one day ahead of now, so trades stamped slightly after the
            // local clock are still included.
            int[] days = new int[] { 1, 3, 7, 15, 30, 90 };
            DateTime now = AppCache.SystemTime;
            string begin = now.AddDays(-days[Math.Max(0, cmbDateRange.SelectedIndex)]).ToString("yyyy-MM-dd HH:mm:ss");
            // Search stays disabled until loadWorker_RunWorkerCompleted, so only one load can run
            // at a time from this button.
            btnSearch.Enabled = false;
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(loadWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadWorker_RunWorkerCompleted);
            // Argument order is nick list, begin, end; loadWorker_DoWork reads it by those
            // positions.
            worker.RunWorkerAsync(new string[] { sellerNick.ToString(), begin, now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") });
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls. It returns the trades together with
        /// their local statuses as object[] { trades, statuses }.
        /// </summary>
        void loadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            List<Trade> trades = TBTradeManager.GetTradeList(args[0], args[1], args[2], UserSetting.UsePaytime, null);
            // Encrypted receivers show masked, their ciphers kept aside for decryption, as 扫描发货 reads trades.
            if (trades.Exists(t => t.SellerNick.StartsWith("DY:"))) DouYinUtil.DecryptMaskTrades(ref trades);
            if (trades.Exists(t => t.SellerNick.StartsWith("KS:"))) KuaiShouUtil.DecryptMaskTrades(ref trades);
            if (trades.Exists(t => t.SellerNick.StartsWith("HS:"))) XiaoHongShuUtil.DecryptMaskTrades(ref trades);
            if (trades.Exists(t => t.SellerNick.StartsWith("PD:"))) PinDuoDuoUtil.DecryptMaskTrades(ref trades);
            // All statuses are read in one query. An empty trade list skips the query and yields
            // an empty status list.
            List<long> tids = new List<long>();
            foreach (Trade trade in trades) tids.Add(trade.Tid);
            List<TopTradeLocal> statusList = tids.Count > 0 ? TradeStatusManager.GetTrades(tids) : new List<TopTradeLocal>();
            e.Result = new object[] { trades, statusList };
        }

        void loadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the worker ran.
            if (IsDisposed) return;
            Utility.CancelWait(this);
            btnSearch.Enabled = true;
            // On error, the message is shown and the grids keep their previous content.
            if (e.Error != null)
            {
                MessageBox.Show("读取订单失败：" + e.Error.Message);
                return;
            }
            object[] result = e.Result as object[];
            tradeStatusList.Clear();
            // The status map is keyed by TradeId; if two rows share a TradeId, the later one wins.
            foreach (TopTradeLocal status in result[1] as List<TopTradeLocal>)
            {
                tradeStatusList[status.TradeId] = status;
            }
            List<Trade> trades = result[0] as List<Trade>;
            multiTrades.Clear();
            foreach (Trade trade in trades)
            {
                // Null order lists become empty, so BuildTitle, the refund text and the detail
                // loop can enumerate them without checks.
                if (trade.Orders == null) trade.Orders = new List<Order>();
            }
            // Only trades still waiting to ship are grouped, and grouping happens before the
            // search and area filters. A buyer's second parcel is therefore flagged even when the
            // filter hides it.
            foreach (List<Trade> group in GroupByBuyer(trades.FindAll(t => "WAIT_SELLER_SEND_GOODS".Equals(t.Status))))
            {
                if (group.Count > 1) group.ForEach(t => multiTrades[t.Tid] = true);
            }
            List<Trade> waits = new List<Trade>(), sendeds = new List<Trade>();
            foreach (Trade trade in trades)
            {
                // SELLER_CONSIGNED_PART (partly shipped) also counts as waiting. Unpaid trades
                // (WAIT_BUYER_PAY, TRADE_NO_CREATE_PAY) are left out of both grids; every other
                // status goes to the shipped grid.
                bool wait = "WAIT_SELLER_SEND_GOODS".Equals(trade.Status) || "SELLER_CONSIGNED_PART".Equals(trade.Status);
                // The title is rebuilt before filtering, after multiTrades is filled, so the
                // product search sees the prefixed title.
                trade.Title = BuildTitle(trade);
                if (!MatchSearch(trade, txtSearch.Text.Trim()) || !MatchArea(trade, btnArea.Tag as string))
                {
                    continue;
                }
                if (wait) waits.Add(trade);
                else if (!"WAIT_BUYER_PAY".Equals(trade.Status) && !"TRADE_NO_CREATE_PAY".Equals(trade.Status)) sendeds.Add(trade);
            }
            ShowTrades(lvWaitSended, waits);
            ShowTrades(lvSended, sendeds);
        }

        private string BuildTitle(Trade trade)
        {
            // Starts from the first order's title, or the trade's own title when there are no
            // orders. An existing prefix of 【多 plus one character and 】 is removed first, so
            // reloading the same trade object does not stack prefixes. For example, "【多单】T恤"
            // becomes "T恤".
            string title = trade.Orders.Count > 0 ? trade.Orders[0].Title : trade.Title;
            if (title != null && title.StartsWith("【")) title = Regex.Replace(title, "^【多.】", string.Empty);
            // Priority is 多单 (several trades for the same buyer), then 多样 (several order lines),
            // then 多件 (quantity above one). For example, one trade with one order of Num 3 gives
            // "【多件】" plus the title.
            if (multiTrades.ContainsKey(trade.Tid)) return "【多单】" + title;
            if (trade.Orders.Count > 1) return "【多样】" + title;
            if (trade.Num > 1) return "【多件】" + title;
            return title;
        }

        /// <summary>
        /// 同一店铺、同一买家、同一收货人和地址的交易分为一组，按首次出现的顺序。
        /// </summary>
        private static List<List<Trade>> GroupByBuyer(List<Trade> trades)
        {
            Dictionary<string, List<Trade>> index = new Dictionary<string, List<Trade>>();
            List<List<Trade>> groups = new List<List<Trade>>();
            foreach (Trade trade in trades)
            {
                // string.Join treats null fields as empty. Matching is by exact text, so any
                // difference in spelling of name, phone or address puts trades in separate groups.
                string key = string.Join("|", new string[] { trade.SellerNick, trade.BuyerNick, trade.ReceiverName, trade.ReceiverMobile, trade.ReceiverPhone,
                    trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, trade.ReceiverAddress });
                List<Trade> group;
                if (!index.TryGetValue(key, out group))
                {
                    group = new List<Trade>();
                    index[key] = group;
                    groups.Add(group);
                }
                group.Add(trade);
            }
            return groups;
        }

        private bool MatchSearch(Trade trade, string keyword)
        {
            // An empty keyword matches every trade.
            if (keyword.Length == 0) return true;
            TopTradeLocal status;
            tradeStatusList.TryGetValue(trade.Tid, out status);
            // 只查设置里勾选的查询项（dlgTradeSearchFilter 存的面板名）
            Func<string, string, string> on = (pnl, value) => UserSetting.TradeSearchUIFilter1.IndexOf(pnl) >= 0 ? value : null;
            foreach (string value in new string[] { on("pnlTradeId", trade.Tid.ToString()), on("pnlTradeId", GetPlatformTid(trade)), on("pnlBuyer", trade.BuyerNick), on("pnlBuyer", trade.ReceiverName),
                on("pnlMobile", trade.ReceiverMobile), on("pnlMobile", trade.ReceiverPhone), on("pnlProduct", trade.Title), on("pnlMailNum", status == null ? null : status.ExpressCode), on("pnlMemo", trade.SellerMemo) })
            {
                // Case-insensitive substring match against each enabled field, including the
                // platform order number and the local waybill number.
                if (value != null && value.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            // on is used here only to test whether the product panel is enabled.
            if (on("pnlProduct", keyword) == null) return false;
            foreach (Order order in trade.Orders)
            {
                // Merchant codes must match exactly and case-sensitively. For example, "abc" does
                // not match OuterIid "ABC", although it would match a title containing "ABC"
                // through the substring test.
                if (order.OuterIid != null && order.OuterIid.Equals(keyword) || order.OuterSkuId != null && order.OuterSkuId.Equals(keyword)) return true;
            }
            return false;
        }

        /// <summary>
        /// 地区筛选（DlgSelectArea 的结果）："省,省;包含(词,词)" 或 "省;排除(词)"
        /// </summary>
        private static bool MatchArea(Trade trade, string areaNames)
        {
            // An empty filter matches everything. The province test is a substring check of the
            // trade's ReceiverState inside the province part.
            if (string.IsNullOrEmpty(areaNames)) return true;
            string[] parts = areaNames.Split(';');
            bool inProvince = parts[0].Length > 0 && !string.IsNullOrEmpty(trade.ReceiverState) && parts[0].IndexOf(trade.ReceiverState) >= 0;
            // With no ';' part, only the province decides.
            if (parts.Length < 2)
            {
                return inProvince;
            }
            bool hit = false;
            // City, district and address are joined with dots, so one word can hit any of the
            // three.
            string addr = trade.ReceiverCity + "." + trade.ReceiverDistrict + "." + Utility.OutputReceiverAddress(trade);
            // The regex takes the text between the first '(' and the last ')'. Without parentheses
            // the group is empty, Split gives one empty word, and the length check skips it.
            foreach (string word in Regex.Match(parts[1], @"\((.+)?\)").Groups[1].Value.Split(','))
            {
                if (word.Length > 0 && addr.IndexOf(word) >= 0) hit = true;
            }
            // For 包含, a trade passes when it is in a listed province or contains a word. For 排除,
            // it must be in a listed province (or no province is listed) and contain no word. For
            // example, "广东;排除(深圳)" rejects a Guangdong trade addressed in 深圳, and ";排除(深圳)" keeps
            // every trade that does not mention 深圳.
            return parts[1].StartsWith("包含") ? inProvince || hit : (inProvince || parts[0].Length == 0) && !hit;
        }

        private void ShowTrades(DataGridView grid, List<Trade> trades)
        {
            // Both lists are replaced, and every header filter is reset, so an old header filter
            // cannot hide newly loaded trades.
            object[] tags = grid.Tag as object[];
            List<Trade> shown = tags[0] as List<Trade>;
            List<Trade> all = tags[1] as List<Trade>;
            all.Clear();
            all.AddRange(trades);
            shown.Clear();
            shown.AddRange(trades);
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (column.HeaderCell is BasicColumnHeaderCell) (column.HeaderCell as BasicColumnHeaderCell).ResetFilter();
            }
            RefreshGrid(grid);
        }

        private void RefreshGrid(DataGridView grid)
        {
            List<Trade> shown = (grid.Tag as object[])[0] as List<Trade>;
            // Clearing and then setting RowCount recreates empty virtual rows; their values come
            // from CellValueNeeded.
            grid.Rows.Clear();
            grid.RowCount = shown.Count;
            for (int i = 0; i < shown.Count; i++)
            {
                // Each row's Tag carries its trade for GetSelectedRows and grid_SelectionChanged.
                // Colours are set here because they depend on tradeStatusList and multiTrades at
                // this moment.
                grid.Rows[i].Tag = shown[i];
                SetRowColor(grid, shown[i], i);
            }
            Control page = grid.Parent;
            // The parent page's Tag holds a format string whose {0} receives the shown count.
            page.Text = string.Format(page.Tag.ToString(), shown.Count);
            grid.Invalidate();
            // Only the visible grid rebinds the detail pane, to its first row, or clears it when
            // the list is empty.
            if (grid == CurrentGrid)
            {
                BindTradeDetail(shown.Count > 0 ? shown[0] : null);
            }
        }

        #endregion

        #region 列表显示

        private DataGridView CurrentGrid
        {
            // Any tab other than tabSended maps to the waiting grid.
            get { return tabOrderList.SelectedTab == tabSended ? lvSended : lvWaitSended; }
        }

        /// <summary>
        /// Number shown to users and sent to memo dialogs: AlipayNo for YZ trades, TradeMemo for PD
        /// and HS trades, otherwise the numeric Tid. Local status records stay keyed by Tid.
        /// </summary>
        private static string GetPlatformTid(Trade trade)
        {
            if ("YZ".Equals(trade.TradeFrom)) return trade.AlipayNo;
            if ("PD".Equals(trade.TradeFrom) || "HS".Equals(trade.TradeFrom)) return trade.TradeMemo;
            return trade.Tid.ToString();
        }

        private static string FormatDone(string text, int done, DateTime time)
        {
            // When done is above zero, the result is a check mark, the text, and the time (month,
            // day, hour, minute) in parentheses. Otherwise the first character of text is replaced
            // by 未, so "已打印" becomes "未打印".
            return done > 0 ? "√" + text + "(" + time.ToString("MM月dd日 HH:mm") + ")" : "未" + text.Substring(1);
        }

        /// <summary>
        /// 单元格的值；表头筛选按同样的值过滤。
        /// </summary>
        public object BuildCellValue(Trade trade, int column)
        {
            TopTradeLocal status;
            tradeStatusList.TryGetValue(trade.Tid, out status);
            // The column index selects the name from tradeColumns, which holds because both grids
            // were built from that array in order.
            switch (tradeColumns[column][0])
            {
                case "colTid": return GetPlatformTid(trade);
                case "colShop": return trade.SellerNick;
                case "colBuyer": return trade.BuyerNick;
                case "colReceiver": return trade.ReceiverName;
                case "colAddress": return trade.ReceiverState + " " + trade.ReceiverCity + " " + trade.ReceiverDistrict + " " + Utility.OutputReceiverAddress(trade);
                case "colTitle": return trade.Title;
                case "colNum": return trade.Num;
                case "colPayment": return trade.Payment;
                case "colPayTime": return trade.PayTime;
                case "colBuyerMessage": return trade.BuyerMessage;
                case "colSellerMemo": return trade.SellerMemo;
                case "colRefund": return GetRefundStatusText(trade.Orders);
                // An empty company gives null, so the combo shows blank and menuDefaultLogistics
                // treats the trade as having no company yet.
                case "colCompany1": return status == null || string.IsNullOrEmpty(status.ExpressCompany) ? null : status.ExpressCompany;
                case "colExpressCode": return status == null ? null : status.ExpressCode;
                case "colPrint": return status == null ? "未打印" : FormatDone("已打印", status.IsExpress, status.ExpressTime);
                case "colTakeOut": return status == null ? "未出库" : FormatDone("已出库", status.IsTakeOut, status.TakeOutTime);
                case "colSendWare":
                    // Local send state comes first, with its own time. Otherwise a trade that is
                    // no longer waiting and has a ConsignTime shows as sent at that time, which
                    // covers shipments made outside this form.
                    if (status != null && status.IsSendWare > 0) return FormatDone("已发货", 1, status.SendWareTime);
                    if (!"WAIT_SELLER_SEND_GOODS".Equals(trade.Status) && !string.IsNullOrEmpty(trade.ConsignTime)) return FormatDone("已发货", 1, Utility.ParseDateTime(trade.ConsignTime));
                    return "未发货";
            }
            return null;
        }

        /// <summary>
        /// 行颜色：有退款红色，快递单已打印蓝色，同一买家有多单时浅黄底色。
        /// </summary>
        public void SetRowColor(DataGridView grid, Trade trade, int rowIndex)
        {
            DataGridViewCellStyle style = grid.Rows[rowIndex].DefaultCellStyle;
            TopTradeLocal status;
            tradeStatusList.TryGetValue(trade.Tid, out status);
            // Refund red takes precedence over printed blue. "无" is the refund text meaning none.
            // The yellow background is set independently of the text colour.
            style.ForeColor = !"无".Equals(GetRefundStatusText(trade.Orders)) ? Color.Red : status != null && status.IsExpress > 0 ? Color.Blue : grid.DefaultCellStyle.ForeColor;
            style.BackColor = multiTrades.ContainsKey(trade.Tid) ? Color.LightYellow : grid.DefaultCellStyle.BackColor;
        }

        /// <summary>
        /// 下方的交易明细：收货信息、留言备注和商品行。
        /// </summary>
        public void BindTradeDetail(Trade trade)
        {
            // Assigned before the null check, so passing null also clears detailTrade.
            detailTrade = trade;
            grdOrders.Rows.Clear();
            if (trade == null)
            {
                txtDetail.Text = string.Empty;
                iconFlag.Image = null;
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("订单号：{0}    店铺：{1}    买家：{2}    状态：{3}\r\n", GetPlatformTid(trade), trade.SellerNick, trade.BuyerNick, Utility.GetOrderStatusText(trade.Status));
            sb.AppendFormat("收货人：{0}  {1}  {2}\r\n", trade.ReceiverName, trade.ReceiverMobile, trade.ReceiverPhone);
            sb.AppendFormat("地址：{0} {1} {2} {3}  {4}\r\n", trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, Utility.OutputReceiverAddress(trade), trade.ReceiverZip);
            sb.AppendFormat("金额：{0}  运费：{1}  付款时间：{2}\r\n", trade.Payment, trade.PostFee, trade.PayTime);
            sb.AppendFormat("买家留言：{0}\r\n卖家备注：{1}", trade.BuyerMessage, trade.SellerMemo);
            txtDetail.Text = sb.ToString();
            iconFlag.Image = GetFlag(trade.SellerFlag);
            foreach (Order order in trade.Orders)
            {
                // Row values come from BuildOrderRowData and must line up with orderColumns. Each
                // row's Tag keeps its Order for menuEditSku.
                int n = grdOrders.Rows.Add(BuildOrderRowData(trade.Type, order));
                grdOrders.Rows[n].Tag = order;
                // Cell 10 is the 退款状态 column; any value other than "无" turns the row red.
                if (!"无".Equals(grdOrders.Rows[n].Cells[10].Value)) grdOrders.Rows[n].DefaultCellStyle.ForeColor = Color.Red;
            }
        }

        void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            List<Trade> shown = ((sender as DataGridView).Tag as object[])[0] as List<Trade>;
            // Requests for rows beyond the shown list leave the value empty.
            if (e.RowIndex < shown.Count)
            {
                e.Value = BuildCellValue(shown[e.RowIndex], e.ColumnIndex);
            }
        }

        /// <summary>
        /// 物流公司列被修改（手工选择或自动匹配物流）时保存到本地订单状态。
        /// </summary>
        void grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            List<Trade> shown = (grid.Tag as object[])[0] as List<Trade>;
            // Only edits in the company column are stored; the other columns are read-only.
            if (e.RowIndex >= shown.Count || !"colCompany1".Equals(grid.Columns[e.ColumnIndex].Name)) return;
            Trade trade = shown[e.RowIndex];
            // A local status record must exist before the company can be saved. The status is then
            // re-read so BuildCellValue shows the stored value. Clearing the cell passes null as
            // the company.
            EnsureStatus(trade);
            TradeStatusManager.SaveExpressCompany(trade.Tid, e.Value as string);
            ReloadStatus(trade.Tid);
        }

        void grid_SelectionChanged(object sender, EventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            // Ignores the hidden grid and a form being disposed. The label is the first control of
            // the grid's parent.
            if (grid != CurrentGrid || Disposing || grid.Parent == null) return;
            List<Trade> selected = GetSelectedTrades();
            grid.Parent.Controls[0].Text = string.Format("已选 {0} 单（右键可修改备注、拆分发货、修改物流等）", selected.Count);
            // Rebinds the detail pane only when the current row's trade differs from detailTrade,
            // so moving within the same row does not rebuild the order rows.
            if (grid.CurrentRow != null && grid.CurrentRow.Tag is Trade && grid.CurrentRow.Tag != detailTrade)
            {
                BindTradeDetail(grid.CurrentRow.Tag as Trade);
            }
        }

        private void tabOrderList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs the selection handler for the newly visible grid, so the label and detail pane
            // follow the tab.
            grid_SelectionChanged(CurrentGrid, e);
        }

        private List<Trade> GetSelectedTrades()
        {
            DataGridView grid = CurrentGrid;
            List<int> indexes = new List<int>();
            foreach (DataGridViewRow row in grid.SelectedRows) indexes.Add(row.Index);
            // SelectedRows does not come in row order, so indexes are sorted. trades[0] is then
            // the topmost selected row, which GetCurrentTrade and the print shop lookup rely on.
            indexes.Sort();
            List<Trade> shown = (grid.Tag as object[])[0] as List<Trade>;
            List<Trade> trades = new List<Trade>();
            foreach (int i in indexes)
            {
                if (i < shown.Count) trades.Add(shown[i]);
            }
            return trades;
        }

        private List<DataGridViewRow> GetSelectedRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            // Keeps grid order as SelectedRows gives it and drops rows without a Trade tag.
            foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
            {
                if (row.Tag is Trade) rows.Add(row);
            }
            return rows;
        }

        private void EnsureStatus(Trade trade)
        {
            // A FindTrade result of zero or less means there is no local status record yet. One is
            // created so the later Save and Set calls have a row to update.
            if (TradeStatusManager.FindTrade(trade.Tid) <= 0)
            {
                TradeStatusManager.CreateTrade(trade.SellerNick, trade.Tid, trade.BuyerNick, trade.Created, trade.Modified);
            }
        }

        private void ReloadStatus(long tid)
        {
            TopTradeLocal status = TradeStatusManager.GetTrade(tid);
            // A null read leaves the cached entry unchanged.
            if (status != null) tradeStatusList[tid] = status;
        }

        /// <summary>
        /// 对话框处理完交易后，重读这些交易的本地状态并刷新列表。
        /// </summary>
        private void RefreshTrades(List<Trade> trades)
        {
            // Re-reads only these trades' statuses in one batch, then redraws both grids. A trade
            // does not move between grids here; that needs LoadTrades.
            List<long> tids = new List<long>();
            foreach (Trade trade in trades) tids.Add(trade.Tid);
            if (tids.Count > 0)
            {
                foreach (TopTradeLocal status in TradeStatusManager.GetTrades(tids)) tradeStatusList[status.TradeId] = status;
            }
            RefreshGrid(lvWaitSended);
            RefreshGrid(lvSended);
        }

        private Trade GetCurrentTrade()
        {
            List<Trade> trades = GetSelectedTrades();
            // Shows a prompt and returns null when nothing is selected; callers return on null.
            if (trades.Count == 0)
            {
                MessageBox.Show("请先选择订单");
                return null;
            }
            return trades[0];
        }

        private List<Trade> GetSelectedTradesOrTip()
        {
            List<Trade> trades = GetSelectedTrades();
            // Returns the empty list after the prompt; callers return on a count of zero.
            if (trades.Count == 0) MessageBox.Show("请先选择订单");
            return trades;
        }

        #endregion

        #region 工具栏

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadTrades();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads. The search text is applied in loadWorker_RunWorkerCompleted, using
            // the text at that moment.
            if (e.KeyCode == Keys.Enter) LoadTrades();
        }

        private void btnArea_Click(object sender, EventArgs e)
        {
            DlgSelectArea dlg = new DlgSelectArea();
            // The button's Tag stores the area filter string that MatchArea parses.
            dlg.AreaNames = btnArea.Tag as string ?? string.Empty;
            DialogResult result = dlg.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                btnArea.Tag = dlg.AreaNames;
                // Long filters are shortened for the button text. For example, a 15-character
                // string shows its first 12 characters followed by "…". Cancel leaves the filter
                // unchanged.
                btnArea.Text = dlg.AreaNames.Length > 0 ? "地区：" + (dlg.AreaNames.Length > 12 ? dlg.AreaNames.Substring(0, 12) + "…" : dlg.AreaNames) : "地区筛选";
                LoadTrades();
            }
        }

        private void menuDownloadAll_Click(object sender, EventArgs e)
        {
            // Downloads for every shop, then re-reads the local store.
            new DlgMultiLoadTrades() { ConfirmError = true }.ShowDialog(this);
            LoadTrades();
        }

        private void menuDownloadShop_Click(object sender, EventArgs e)
        {
            // Index 0 is "all shops"; this download needs one real shop.
            if (cmbShop.SelectedIndex <= 0)
            {
                MessageBox.Show("请先在左边选择一个店铺");
                return;
            }
            new DlgLoadTrades() { SellerNick = cmbShop.Text }.ShowDialog(this);
            LoadTrades();
        }

        private void menuDownloadRefunds_Click(object sender, EventArgs e)
        {
            new DlgMultiLoadRefunds() { ConfirmError = true }.ShowDialog(this);
            LoadTrades();
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            dlgTradeSearchFilter dlg = new dlgTradeSearchFilter();
            dlg.ShowDialog(this);
            // Column headers and the list are rebuilt when the dialog changed column filters,
            // cleared the trade cache, or closed with OK.
            if (dlg.FilterColumn || dlg.ClearTradeCache || dlg.DialogResult == DialogResult.OK)
            {
                ApplyColumnSetting(lvWaitSended);
                ApplyColumnSetting(lvSended);
                LoadTrades();
            }
        }

        private void btnScanSend_Click(object sender, EventArgs e)
        {
            // The dialog receives this form. Afterwards only the waiting grid is redrawn, from the
            // statuses as they are cached now.
            new DlgScanSendGoods(this).ShowDialog(this);
            RefreshGrid(lvWaitSended);
        }

        private void btnTakeOut_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            if (trades.Count == 0) return;
            DlgTakeOutTo dlg = new DlgTakeOutTo();
            dlg.Trades = trades;
            // Statuses for the selection are re-read after the dialog closes, whatever its result.
            dlg.CanMergeAll = true;
            dlg.ShowDialog(this);
            RefreshTrades(trades);
        }

        private void btnAfterSale_Click(object sender, EventArgs e)
        {
            new DlgSelectTBRefund().ShowDialog(this);
        }

        private void menuMatchArea_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count == 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            // One handler serves two menu items: WorkMode is 1 for menuMatchArea and 2 for the
            // other sender. Afterwards the grid is only repainted, so cells re-read their values.
            new dlgSelectLogistics(rows) { WorkMode = sender == menuMatchArea ? 1 : 2 }.ShowDialog(this);
            CurrentGrid.Invalidate();
        }

        private void menuDefaultLogistics_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            dlgDefaultLogistics dlg = new dlgDefaultLogistics(rows);
            // The dialog opens even with no rows; with no rows the loop has nothing to do.
            if (dlg.ShowDialog(this) == DialogResult.OK && dlg.Options != null)
            {
                foreach (DataGridViewRow row in rows)
                {
                    Trade trade = row.Tag as Trade;
                    // Only rows whose company cell is still empty are auto-filled; companies
                    // already set are kept.
                    if (BuildCellValue(trade, row.DataGridView.Columns["colCompany1"].Index) == null)
                    {
                        string code = dlgSelectLogistics.AutoFillCompany(trade, dlg.Options, true);
                        // Setting a cell value on a virtual-mode grid raises CellValuePushed, and
                        // grid_CellValuePushed stores the code in the local status.
                        if (!string.IsNullOrEmpty(code)) row.Cells["colCompany1"].Value = code;
                    }
                }
                CurrentGrid.Invalidate();
            }
        }

        private void menuLogisticsCompany_Click(object sender, EventArgs e)
        {
            if (new DlgLogisticsCompany().ShowDialog(this) == DialogResult.OK)
            {
                BindCompanyColumns();
            }
        }

        private void splitMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Saved only while the form is visible, which skips the move caused by restoring the
            // distance during Load.
            if (Visible)
            {
                UserSetting.TaobaoOrderSplitContainerDistance = splitMain.SplitterDistance;
                UserSetting.SaveSettingValue("TaobaoOrderSplitContainerDistance", splitMain.SplitterDistance);
            }
        }

        #endregion

        #region 打印

        /// <summary>
        /// 按“合并订单”设置处理同一买家同一地址的多个交易：自动合并、提示合并（DlgMergeTrade）或不合并。
        /// 有退款的交易跳过，并列出。
        /// </summary>
        private List<Trade> PrepareTrades(List<Trade> trades, string mergeType)
        {
            // Trades whose refund text is neither "无" nor "售后" are skipped and listed, so
            // after-sale trades still go through.
            List<Trade> valid = new List<Trade>();
            StringBuilder skipped = new StringBuilder(), skippedIds = new StringBuilder();
            foreach (Trade trade in trades)
            {
                if (!"无".Equals(GetRefundStatusText(trade.Orders)) && !GetRefundStatusText(trade.Orders).Equals("售后"))
                {
                    skipped.AppendFormat("{0} {1} {2}\r\n", GetPlatformTid(trade), trade.ReceiverName, GetRefundStatusText(trade.Orders));
                    skippedIds.Append(GetPlatformTid(trade)).Append(",");
                    continue;
                }
                valid.Add(trade);
            }
            if (skipped.Length > 0)
            {
                // Shows the skipped trades plus their platform numbers, joined by commas with the
                // trailing comma removed.
                new DlgSendwareMessage("以下订单有退款，已跳过：", skipped.ToString(), skippedIds.ToString().TrimEnd(',')).ShowDialog(this);
            }
            if ("nomerge".Equals(UserSetting.MergeTradesOption))
            {
                return valid;
            }
            if ("automerge".Equals(UserSetting.MergeTradesOption))
            {
                return new List<Trade>(MergeSameBuyerAndReceiverTrades(valid));
            }
            // Prompt mode asks once for each buyer group with more than one trade. OK adds the
            // merged trade plus any trades listed in NotMergeTradeIds; Cancel keeps the group's
            // trades separate. Output follows group order, not selection order. For example, A1,
            // B, A2 with A1 and A2 merged gives merged-A, B.
            List<Trade> result = new List<Trade>();
            foreach (List<Trade> group in GroupByBuyer(valid))
            {
                if (group.Count > 1)
                {
                    DlgMergeTrade dlg = new DlgMergeTrade();
                    dlg.MergeType = mergeType;
                    dlg.Trades = group;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        result.Add(dlg.Result);
                        foreach (Trade trade in group)
                        {
                            if (dlg.NotMergeTradeIds.Contains(trade.Tid)) result.Add(trade);
                        }
                        continue;
                    }
                }
                result.AddRange(group);
            }
            return result;
        }

        private List<ExpressMessage> ExportTrades(List<Trade> trades)
        {
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (Trade trade in trades)
            {
                TopTradeLocal status;
                tradeStatusList.TryGetValue(trade.Tid, out status);
                // The status may be null when a trade has no local record.
                ExpressMessage em = ExportToPrint(trade, status);
                // Only a list of two or more comma-separated numbers counts. For example,
                // "123,456" sets AllOrderIds, while "123" alone does not.
                if (trade.BuyerMemo != null && Regex.IsMatch(trade.BuyerMemo, @"^\d+(,\d+)+$"))
                {
                    em.AllOrderIds = trade.BuyerMemo; // 合并的交易
                }
                list.Add(em);
            }
            return list;
        }

        private void btnPrintExpress_DropDownOpening(object sender, EventArgs e)
        {
            // Removes the company items above menuPrintSeparator and rebuilds them each time the
            // menu opens, so changes to enabled companies appear. Each item's Tag carries the
            // company code.
            while (btnPrintExpress.DropDownItems.Count > 0 && btnPrintExpress.DropDownItems[0] != menuPrintSeparator)
            {
                btnPrintExpress.DropDownItems.RemoveAt(0);
            }
            int i = 0;
            foreach (LogisticsCompany company in AppCache.EnableLogisticsCompanyList)
            {
                ToolStripItem item = new ToolStripMenuItem(company.Name) { Tag = company.Code };
                item.Click += new EventHandler(menuPrintCompany_Click);
                btnPrintExpress.DropDownItems.Insert(i++, item);
            }
        }

        private void menuPrintCompany_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            if (trades.Count == 0) return;
            // menuPrintTemplate has no code and opens manual input. A company item prints directly
            // with its code, using the shop of the first selected trade.
            string code = sender == menuPrintTemplate ? null : (sender as ToolStripItem).Tag as string;
            List<ExpressMessage> list = ExportTrades(PrepareTrades(trades, DlgMergeTrade.MERGETYPE_PRINT_EXPRESS));
            // An empty list, for example when every trade was skipped for refunds, returns without
            // refreshing.
            if (list.Count == 0) return;
            if (code == null)
            {
                new FrmExpressInput(list).ShowDialog(this);
            }
            else
            {
                PrintExpress(this, code, list, trades[0].SellerNick);
            }
            // The original selection is refreshed, not the merged list.
            RefreshTrades(trades);
        }

        private void menuTbPost_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            if (trades.Count == 0) return;
            // Exports the selection as is, without the refund skip or merge step of PrepareTrades.
            new DlgTbPost(ExportTrades(trades)).ShowDialog(this);
            RefreshTrades(trades);
        }

        private void menuTbPostList_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTrades();
            // Shop falls back from the first selected trade, to the shop chosen in the combo, to
            // the main shop nick. No selection is required.
            string nick = trades.Count > 0 ? trades[0].SellerNick : cmbShop.SelectedIndex > 0 ? cmbShop.Text : Utility.TaobaoMainNick;
            new DlgTbPostList(nick).ShowDialog(this);
        }

        private void menuRecycleWaybill_Click(object sender, EventArgs e)
        {
            new DlgRecycleWaybill().ShowDialog(this);
        }

        /// <summary>
        /// 菜鸟智能发货：各开通菜鸟面单的物流公司的模板和打印机（模板取自菜鸟云打印）。
        /// </summary>
        private void menuSmartDelivery_Click(object sender, EventArgs e)
        {
            // The worker fetches cloud-print templates and keeps them grouped by carrier code. The
            // completion handler picks a default template per carrier and opens the settings
            // dialog.
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object s, DoWorkEventArgs args)
            {
                Dictionary<string, List<DlgPrintWLB.CainiaoTemplate>> set = new Dictionary<string, List<DlgPrintWLB.CainiaoTemplate>>();
                // Always uses the main shop's session, whichever shop is chosen.
                TopClient client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(Utility.TaobaoMainNick));
                Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse rsp = client.Request(new Top.Api.Request.CainiaoCloudprintMystdtemplatesGetRequest());
                if (rsp != null && !rsp.IsError && rsp.Result != null && rsp.Result.Datas != null)
                {
                    string codes = ELogisticsCodes("WlbELogistics", UserSetting.WlbELogistics);
                    foreach (Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse.UserTemplateResultDomain data in rsp.Result.Datas)
                    {
                        // Carriers not enabled in WlbELogistics, or returned without templates,
                        // are left out.
                        if (!Utility.ExistsString(codes, data.CpCode) || data.UserStdTemplates == null) continue;
                        set[data.CpCode] = new List<DlgPrintWLB.CainiaoTemplate>();
                        foreach (Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse.UserTemplateDoDomain t in data.UserStdTemplates)
                        {
                            set[data.CpCode].Add(new DlgPrintWLB.CainiaoTemplate() { CpCode = data.CpCode, TemplateId = t.UserStdTemplateId, TemplateName = t.UserStdTemplateName, TemplateUrl = t.UserStdTemplateUrl, Type = 2, WareExplain = "OrderWareExplain" });
                        }
                    }
                }
                args.Result = set;
            };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                if (IsDisposed) return;
                Utility.CancelWait(this);
                // A worker error is treated the same as an empty result.
                Dictionary<string, List<DlgPrintWLB.CainiaoTemplate>> set = args.Error == null ? args.Result as Dictionary<string, List<DlgPrintWLB.CainiaoTemplate>> : null;
                if (set == null || set.Count == 0)
                {
                    MessageBox.Show("没有取到菜鸟电子面单模板，请先开通菜鸟电子面单");
                    return;
                }
                Dictionary<string, string> ids = new Dictionary<string, string>();
                foreach (string cp in set.Keys)
                {
                    // A saved "E-" plus code template wins, then the carrier's first template id,
                    // then empty. For example, carrier X with a saved "E-X" uses that value.
                    ids[cp] = UserSetting.ExpressTemplate.ContainsKey("E-" + cp) ? UserSetting.ExpressTemplate["E-" + cp] : set[cp].Count > 0 ? set[cp][0].TemplateId.ToString() : string.Empty;
                }
                new DlgCaiNiaoSmartDeliverySetting() { TemplateSet = set, DefaultTemplateIds = ids }.ShowDialog(this);
            };
            worker.RunWorkerAsync();
        }

        private void btnPrintReceipt_Click(object sender, EventArgs e)
        {
            List<Trade> selected = GetSelectedTradesOrTip();
            if (selected.Count == 0) return;
            List<Trade> trades = PrepareTrades(selected, DlgMergeTrade.MERGETYPE_PRINT_RECEIPT);
            if (trades.Count == 0) return;
            DlgPrintReceipt dlg = new DlgPrintReceipt();
            dlg.Shop = trades[0].SellerNick;
            dlg.TotalCount = trades.Count;
            DialogResult result = dlg.ShowDialog(this);
            // OK prints to the chosen printer and marks trades printed; Yes only previews the
            // report; any other result stops here.
            if (result != DialogResult.OK && result != DialogResult.Yes) return;
            List<ReceiptForm> forms = new List<ReceiptForm>();
            foreach (Trade trade in trades)
            {
                forms.Add(BuildReceipt(trade, dlg.Title));
            }
            // The paper type selects the report name. A file with the organisation id suffix is
            // preferred, for example rptReceiptThermal_ plus OrganId plus .frx, before the generic
            // file.
            string rptname = "Thermal".Equals(UserSetting.ReceiptPaperType) ? "rptReceiptThermal" : "Thermal130".Equals(UserSetting.ReceiptPaperType) ? "rptReceiptThermal130" : "rptReceipt";
            string rpt = Application.StartupPath + "/Reports/" + rptname + "_" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(rpt)) rpt = Application.StartupPath + "/Reports/" + rptname + ".frx";
            if (!File.Exists(rpt))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            Report report = new Report();
            try
            {
                report.Load(rpt);
                report.RegisterData(forms, "ReceiptForm");
                if (result == DialogResult.OK)
                {
                    report.Prepare();
                    PrinterSettings ps = new PrinterSettings();
                    ps.PrinterName = dlg.PrinterName;
                    report.PrintPrepared(ps);
                    StringBuilder tids = new StringBuilder();
                    // The print mark is set on the originally selected trades, not on the prepared
                    // or merged list, with ids joined by commas in one call.
                    foreach (Trade trade in selected)
                    {
                        EnsureStatus(trade);
                        tids.Append(tids.Length > 0 ? "," : string.Empty).Append(trade.Tid);
                    }
                    TradeStatusManager.SetPrintedReceipt(tids.ToString(), true);
                }
                else
                {
                    report.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("打印发货单时错误：" + ex.Message);
            }
            finally
            {
                // The report is disposed even after an error. RefreshTrades then runs on either
                // path.
                report.Dispose();
            }
            RefreshTrades(selected);
        }

        private ReceiptForm BuildReceipt(Trade trade, string title)
        {
            ReceiptForm form = new ReceiptForm();
            form.Type = "发货";
            form.Title = title;
            form.TradeId = GetPlatformTid(trade);
            TopTradeLocal status;
            if (tradeStatusList.TryGetValue(trade.Tid, out status)) form.ExpressCode = status.ExpressCode;
            form.CreateTime = trade.Created;
            form.PayTime = trade.PayTime;
            form.SendedTime = trade.ConsignTime;
            form.PrintTime = AppCache.SystemTime.ToString("yyyy年M月d日 H:mm");
            form.PostFee = Utility.ParseDouble(trade.PostFee);
            form.Payment = Utility.ParseDouble(trade.Payment);
            form.Weight = Utility.ParseDouble(trade.AvailableConfirmFee);
            form.BuyerRealName = trade.ReceiverName;
            form.BuyerNickName = trade.BuyerNick;
            form.BuyerMobile = trade.ReceiverMobile;
            form.BuyerPhone = trade.ReceiverPhone;
            form.BuyerAddress = trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict + Utility.OutputReceiverAddress(trade);
            form.BuyerZipcode = trade.ReceiverZip;
            form.BuyerMessage = trade.BuyerMessage;
            form.InvoiceName = trade.InvoiceName;
            form.SellerNickName = trade.SellerNick;
            form.SellerNote = trade.SellerMemo;
            // Falls back to the main shop's mail settings when this shop has none. Without any,
            // seller fields and the QR code stay unset.
            ShopMail sm = AppCache.GetShopMail(trade.SellerNick) ?? AppCache.GetShopMail(Utility.TaobaoMainNick);
            if (sm != null)
            {
                form.SellerRealName = sm.ContactMan;
                form.SellerMobile = sm.ContactTel;
                form.SellerPhone = sm.Tel;
                form.SellerAddress = (sm.Address ?? string.Empty).Replace("|", string.Empty);
                form.SellerZipcode = sm.Postcode;
                form.SellerOrgan = sm.Name;
                if (!string.IsNullOrEmpty(sm.Website) && sm.Website.Trim().Length > 0) form.QRCode = Utility.GetQrCodeBytes(sm.Website.Trim());
            }
            // SellerShop copies SellerOrgan, so it is null when no shop mail was found.
            form.SellerShop = form.SellerOrgan;
            form.Master = string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName;
            form.Items = new List<ReceiptFormDetail>();
            foreach (Order order in trade.Orders)
            {
                // Because && binds tighter than ||, an order is skipped when it was closed by the
                // platform, when it is closed and has no logistics, or when its refund succeeded.
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status) || "TRADE_CLOSED".Equals(order.Status) && !HasLogistics(order) || "SUCCESS".Equals(order.RefundStatus)) continue;
                ReceiptFormDetail item = new ReceiptFormDetail();
                // Looks up the product by platform id or outer id first, then by code and SKU.
                // Without a product, the code falls back to OuterIid and the shelf stays null.
                Product product = GetProductByTaobaoIdOrOuterId(order.NumIid, order.OuterIid) ?? AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
                item.Code = product != null ? product.Code : order.OuterIid;
                item.OutCode = order.OuterIid;
                item.SkuOutCode = order.OuterSkuId;
                item.Name = order.Title;
                item.LocalName = GetProductNameForPrint(order.NumIid, order.Title, order.Snapshot, order.OuterIid, order.OuterSkuId);
                item.SkuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                item.SpecProps = item.SkuName;
                item.Shelf = product != null ? product.Shelf : null;
                item.PicUrl = string.IsNullOrEmpty(order.PicPath) ? "about:blank" : order.PicPath;
                item.Num = order.Num;
                item.Price = Utility.ParseDouble(order.Price);
                item.DiscountFee = Utility.ParseDouble(order.DiscountFee);
                item.Money = Utility.ParseDouble(order.Payment);
                item.DiscountMoney = item.Money;
                form.Items.Add(item);
                form.TotalNum += item.Num;
                // TotalMoney sums list price times quantity, and TotalDiscountMoney sums amounts
                // paid. For example, price 50, quantity 2 and payment 90 give 100, 90 and a
                // Discount of 10.
                form.TotalMoney += item.Price * item.Num;
                form.TotalDiscountMoney += item.Money;
            }
            form.Discount = form.TotalMoney - form.TotalDiscountMoney;
            return form;
        }

        #endregion

        #region 右键菜单

        private void menuMemo_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            // One trade edits its memo in DlgMemo. Several trades go to the batch dialog. No
            // selection only shows the prompt.
            if (trades.Count == 1)
            {
                Trade trade = trades[0];
                DlgMemo dlg = new DlgMemo();
                dlg.TradeId = GetPlatformTid(trade);
                dlg.Nick = trade.SellerNick;
                dlg.IsFenxiao = "fenxiao".Equals(trade.Type);
                dlg.Flag = (int)trade.SellerFlag;
                dlg.Memo = trade.SellerMemo;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The memo is stored under the local Tid while the dialog was given the
                    // platform number, and the in-memory trade is updated so the grid shows the
                    // new values without a reload.
                    TBTradeManager.SaveMemo(trade.Tid, dlg.Flag, dlg.Memo);
                    trade.SellerFlag = dlg.Flag;
                    trade.SellerMemo = dlg.Memo;
                    RefreshTrades(trades);
                }
            }
            else if (trades.Count > 1)
            {
                List<BatchMemoTrade> list = new List<BatchMemoTrade>();
                foreach (Trade trade in trades)
                {
                    list.Add(new BatchMemoTrade() { Tid = GetPlatformTid(trade), Nick = trade.SellerNick, IsFenxiao = "fenxiao".Equals(trade.Type), OldMemo = trade.SellerMemo });
                }
                // Reloads on OK, or when any item succeeded even though the dialog was cancelled,
                // because partly applied memos still changed trades.
                if (new DlgBatchMemo() { TradeIds = list }.ShowDialog(this) == DialogResult.OK || list.Exists(t => t.Success))
                {
                    LoadTrades();
                }
            }
        }

        private void menuSplitSend_Click(object sender, EventArgs e)
        {
            Trade trade = GetCurrentTrade();
            if (trade == null) return;
            DlgSplitSendWare dlg = new DlgSplitSendWare();
            dlg.Trade = trade;
            dlg.ShowDialog(this);
            // Reloads only on success, since a split shipment can change the trade's status and
            // the grid it belongs in.
            if (dlg.Success) LoadTrades();
        }

        private void menuChangeCompanyCode_Click(object sender, EventArgs e)
        {
            Trade trade = GetCurrentTrade();
            if (trade == null) return;
            TopTradeLocal status;
            tradeStatusList.TryGetValue(trade.Tid, out status);
            DlgChangeCompanyCode dlg = new DlgChangeCompanyCode();
            dlg.Trade = trade;
            dlg.CompanyCode = status == null ? null : status.ExpressCompany;
            dlg.ExpressCode = status == null ? null : status.ExpressCode;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                EnsureStatus(trade);
                // EnsureStatus runs first so a trade without a local record can still save the
                // carrier and waybill.
                TradeStatusManager.SaveExpressInfo(trade.Tid, dlg.CompanyCode, dlg.ExpressCode);
                RefreshTrades(new List<Trade>(new Trade[] { trade }));
            }
        }

        private void menuSmartDeliveryModify_Click(object sender, EventArgs e)
        {
            Trade trade = GetCurrentTrade();
            if (trade == null) return;
            TopTradeLocal status;
            tradeStatusList.TryGetValue(trade.Tid, out status);
            // Requires an existing waybill. A cached status also means a local record exists, so
            // no EnsureStatus is needed here.
            if (status == null || string.IsNullOrEmpty(status.ExpressCode))
            {
                MessageBox.Show("该订单还没有电子面单号");
                return;
            }
            // Enabled e-waybill carrier codes, with empty entries removed.
            List<string> codes = new List<string>(ELogisticsCodes("WlbELogistics", UserSetting.WlbELogistics).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            DlgCaiNiaoSmartDeliveryModify dlg = new DlgCaiNiaoSmartDeliveryModify();
            dlg.CompanyCode = status.ExpressCompany;
            dlg.ExpressCode = status.ExpressCode;
            dlg.CompanyCodeList = codes;
            dlg.TopClient = AppCache.GetTopClient(trade.SellerNick);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // 换了物流公司，原面单号作废，需重新取号打印
                TradeStatusManager.SaveExpressInfo(trade.Tid, dlg.CompanyCode, string.Empty);
                TradeStatusManager.SetUnPrintedExpress(trade.Tid);
                RefreshTrades(new List<Trade>(new Trade[] { trade }));
            }
        }

        private void menuKsAppendWaybill_Click(object sender, EventArgs e)
        {
            Trade trade = GetCurrentTrade();
            if (trade == null) return;
            if (!"KS".Equals(trade.TradeFrom))
            {
                MessageBox.Show("只有快手订单可以追加运单号");
                return;
            }
            new DlgKsAppendWaybillCode() { Trade = trade }.ShowDialog(this);
        }

        private void menuPddAddress_Click(object sender, EventArgs e)
        {
            Trade trade = GetCurrentTrade();
            if (trade == null) return;
            if (!"PD".Equals(trade.TradeFrom))
            {
                MessageBox.Show("只有拼多多订单可以在这里修改地址");
                return;
            }
            JsonObject info = new JsonObject();
            info.Put("SellerNick", trade.SellerNick);
            // For PD trades TradeMemo holds the platform order number, as GetPlatformTid shows.
            info.Put("OrderSn", trade.TradeMemo);
            info.Put("Province", trade.ReceiverState);
            info.Put("City", trade.ReceiverCity);
            info.Put("Town", trade.ReceiverDistrict);
            info.Put("Address", trade.ReceiverAddress);
            info.Put("Receiver", trade.ReceiverName);
            info.Put("Mobile", trade.ReceiverMobile);
            DlgPddUpdateAddress dlg = new DlgPddUpdateAddress() { ReceiverInfo = info };
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Province, city and town are taken as returned, even when null. Address, receiver
                // and mobile keep their old values when the dialog returns null.
                trade.ReceiverState = (string)info["Province"];
                trade.ReceiverCity = (string)info["City"];
                trade.ReceiverDistrict = (string)info["Town"];
                trade.ReceiverAddress = (string)info["Address"] ?? trade.ReceiverAddress;
                trade.ReceiverName = (string)info["Receiver"] ?? trade.ReceiverName;
                trade.ReceiverMobile = (string)info["Mobile"] ?? trade.ReceiverMobile;
                // Saves the full address, including the unchanged phone, town, zip and Oaid.
                TBTradeManager.SaveAddress(trade.Tid, trade.ReceiverName, trade.ReceiverPhone, trade.ReceiverMobile, trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, trade.ReceiverTown, trade.ReceiverAddress, trade.ReceiverZip, trade.Oaid);
                RefreshTrades(new List<Trade>(new Trade[] { trade }));
            }
        }

        private void menuDecrypt_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            if (trades.Count == 0) return;
            DlgTopOrderDecrypt topDlg = new DlgTopOrderDecrypt(trades, "1007");
            // Each dialog is constructed with the selection and shown only when its static queue
            // size is above zero after construction.
            if (DlgTopOrderDecrypt.TradeQueueSize > 0)
            {
                topDlg.ShowDialog(this);
            }
            DlgDyOrderDecrypt dyDlg = new DlgDyOrderDecrypt(trades);
            if (DlgDyOrderDecrypt.TradeListSize > 0)
            {
                dyDlg.ShowDialog(this);
            }
            // Repaints the grid and rebinds the detail pane so updated receiver fields appear.
            CurrentGrid.Invalidate();
            BindTradeDetail(detailTrade);
        }

        private void menuUnPrinted_Click(object sender, EventArgs e)
        {
            List<Trade> trades = GetSelectedTradesOrTip();
            if (trades.Count == 0 || !Utility.ShowConfirmDialog("确定撤销所选订单的快递单和发货单打印标记吗？")) return;
            StringBuilder tids = new StringBuilder();
            // Joins the Tids with commas, then clears both the waybill and the receipt print marks
            // in one call each.
            foreach (Trade trade in trades) tids.Append(tids.Length > 0 ? "," : string.Empty).Append(trade.Tid);
            TradeStatusManager.SetUnPrintedExpress(tids.ToString());
            TradeStatusManager.SetUnPrintedReceipt(tids.ToString());
            RefreshTrades(trades);
        }

        private void menuEditSku_Click(object sender, EventArgs e)
        {
            // Works on the order row selected in the detail grid of the trade currently shown.
            if (detailTrade == null || grdOrders.CurrentRow == null) return;
            DlgEditSkuProperty dlg = new DlgEditSkuProperty();
            dlg.Order = grdOrders.CurrentRow.Tag as Order;
            dlg.Nick = detailTrade.SellerNick;
            // Nicks carrying a platform prefix, such as "DY:shop", have a colon after the first
            // character, so the change is made only locally.
            dlg.OnlyChangeAtLocal = detailTrade.SellerNick.IndexOf(":") > 0; // 非淘宝店铺只改本地
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                BindTradeDetail(detailTrade);
            }
        }

        #endregion
    }
}
