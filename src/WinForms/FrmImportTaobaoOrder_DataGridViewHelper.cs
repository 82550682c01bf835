/*
 * Adds column filters to the trade grids of the order import form. Each header-cell subclass fills
 * its Filters list with display-text to value pairs in its constructor and subscribes to
 * OnFilterChanged. When a value is chosen, the handler reads the grid's Tag as an object array:
 * element 0 is the list currently shown and element 1 is the full trade list. The handler refills
 * element 0 in place from element 1 and passes it to ResetDataGridView. That helper clears the
 * grid, resets the other columns' filters, rebuilds rows linked to their trades and updates the
 * parent's caption with the row count. Several handlers compare against the text the form's
 * BuildCellValue returns for this column, and the address and company cells open dialogs that can
 * rebuild the matching lists on every tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Top.Api.Domain;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 待发货订单标题列头
    /// </summary>
    class BasicColumnHeaderCell : DataGridViewAutoFilter.DataGridViewCustomFilterColumnHeaderCell
    {
        /// <summary>
        /// Owning form. It supplies cell text through BuildCellValue, row colouring through
        /// SetRowColor and detail binding through BindTradeDetail, and it is the owner of the
        /// dialogs the subclasses open, so it must be set before any filter is applied.
        /// </summary>
        protected FrmImportTaobaoOrder frm;

        public BasicColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell)
        {
            this.frm = frm;
        }

        /// <summary>
        /// Runs whenever the grid measures this header cell and uses that moment to raise the
        /// column's MinimumWidth so the header text, sort arrow and filter button fit. It only ever
        /// raises the width and never lowers a larger width set elsewhere; the border widths
        /// themselves come unchanged from the base class.
        /// </summary>
        protected override Rectangle BorderWidths(DataGridViewAdvancedBorderStyle advancedBorderStyle)
        {
            // Ten pixels per character plus 55 for the glyphs, so a four-character header gives 4
            // * 10 + 55 = 95.
            int minWidth = this.DataGridView.Columns[ColumnIndex].HeaderText.Length * 10 + 55; // 加上排序箭头
            if (this.DataGridView.Columns[ColumnIndex].MinimumWidth < minWidth)
            {
                this.DataGridView.Columns[ColumnIndex].MinimumWidth = minWidth;
            }
            return base.BorderWidths(advancedBorderStyle);
        }

        /// <summary>
        /// Shows targetTrades as the grid contents. Every filter handler in this file ends here and
        /// passes element 0 of the grid's Tag after refilling it, so the list given here is the
        /// same object kept in the Tag.
        /// </summary>
        protected void ResetDataGridView(List<Trade> targetTrades)
        {
            this.DataGridView.ClearSelection();
            this.DataGridView.Rows.Clear();
            // Each handler filters from the full list in Tag element 1, so filters never combine.
            // Clearing the sort arrows and the other columns' filters keeps the headers from
            // showing criteria that no longer describe the rows.
            for (int i = 0; i < this.DataGridView.Columns.Count; i++)
            {
                if (this.DataGridView.Columns[i].SortMode == DataGridViewColumnSortMode.Programmatic)
                {
                    this.DataGridView.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                // This cell is skipped so the value just chosen stays selected in its own header.
                if (this.DataGridView.Columns[i].HeaderCell is DataGridViewAutoFilter.DataGridViewCustomFilterColumnHeaderCell && this.DataGridView.Columns[i].HeaderCell != this)
                {
                    ((DataGridViewAutoFilter.DataGridViewCustomFilterColumnHeaderCell)this.DataGridView.Columns[i].HeaderCell).ResetFilter();
                }
            }
            // Setting RowCount creates that many rows without values. The loop below links each
            // row to its trade by index, so row i carries targetTrades[i] in its Tag and gets that
            // trade's colour from frm.SetRowColor.
            this.DataGridView.RowCount = targetTrades.Count;
            this.DataGridView.Refresh();
            for (int i = 0; i < this.DataGridView.Rows.Count; i++)
            {
                this.DataGridView.Rows[i].Tag = targetTrades[i];
                frm.SetRowColor(DataGridView, targetTrades[i], i);
            }
            // On an empty result no current cell is set and the detail pane is not rebound.
            // Otherwise the first row becomes current and its trade is shown in detail.
            if (targetTrades.Count > 0)
            {
                this.DataGridView.CurrentCell = this.DataGridView.Rows[0].Cells[0];
                frm.BindTradeDetail(targetTrades[0]);
            }
            // The parent's Tag is used as a format string with the row count as argument 0, so the
            // caption follows every refilter. This requires the parent to carry a
            // string-convertible Tag.
            Control panel = this.DataGridView.Parent;
            panel.Text = string.Format(panel.Tag.ToString(), this.DataGridView.RowCount);
        }

        
    }

    /// <summary>
    /// 打印状态列头
    /// </summary>
    class PrintStatusColumnHeaderCell : BasicColumnHeaderCell
    {
        /// <summary>
        /// Keys and values are identical here, so the handler receives the same text the menu
        /// shows. The "(全部)" entry is caught by the show-everything test.
        /// </summary>
        public PrintStatusColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            this.Filters.Add("(全部)", "(全部)");
            this.Filters.Add("未打印", "未打印");
            this.Filters.Add("已打印", "已打印");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 打印状态筛选被触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            // Tag element 0 is the displayed list and element 1 the full list. When the grid has
            // no such array, nothing is filtered and the grid is left as it is.
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            // Element 0 is cleared and refilled in place rather than replaced, so every holder of
            // that list object sees the filtered result.
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            // An empty value or "(全部)" restores the full list.
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string printStatus;
                foreach (Trade trade in trades)
                {
                    // 按筛选条件筛选
                    printStatus = (string)frm.BuildCellValue(trade, ColumnIndex);
                    // Only "未打印" needs an exact match of the cell text. Every other value, in
                    // practice "已打印", keeps trades whose text starts with "√已打印", so printed cells
                    // may carry more text after that prefix.
                    if (selectedFilterValue.Equals("未打印"))
                    {
                        if (printStatus.Equals("未打印"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (printStatus.StartsWith("√已打印"))
                    {
                        renewedTrades.Add(trade);
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 出库状态列头
    /// </summary>
    class TakeoutStatusColumnHeaderCell : BasicColumnHeaderCell
    {
        /// <summary>
        /// Uses the same filtering scheme as the print status column, applied to this column's
        /// take-out status text.
        /// </summary>
        public TakeoutStatusColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            this.Filters.Add("(全部)", "(全部)");
            this.Filters.Add("未出库", "未出库");
            this.Filters.Add("已出库", "已出库");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 出库状态筛选被触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string printStatus;
                foreach (Trade trade in trades)
                {
                    // 按筛选条件筛选
                    printStatus = (string)frm.BuildCellValue(trade, ColumnIndex);
                    // As with print status, "未出库" must equal the cell text exactly, and any other
                    // chosen value keeps cells starting with "√已出库".
                    if (selectedFilterValue.Equals("未出库"))
                    {
                        if (printStatus.Equals("未出库"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (printStatus.StartsWith("√已出库"))
                    {
                        renewedTrades.Add(trade);
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 发货状态列头
    /// </summary>
    class SendWareStatusColumnHeaderCell : BasicColumnHeaderCell
    {
        public SendWareStatusColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            this.Filters.Add("(全部)", "(全部)");
            if (!oldHeaderCell.DataGridView.Name.Equals("lvSended")) // 未发货和已发货这两个选项对“已发货”tabpage没有作用
            {
                this.Filters.Add("未发货", "未发货");
                this.Filters.Add("已发货", "已发货");
            }
            // Adds one entry per day for 30 days counting back from AppCache.SystemTime: i = 0 is
            // that day and i = 29 the earliest. Each date is formatted "MM月dd日" and used as both
            // key and value, and the 30 texts are distinct from one another.
            for (int i = 0; i < 30; i++) // 按时间
            {
                var cmb = AppCache.SystemTime.AddDays(-i).ToString("MM月dd日");
                this.Filters.Add(cmb, cmb);
            }

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 发货状态筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string sendwareStatus;
                foreach (Trade trade in trades)
                {
                    // sendwareStatus is the displayed text of this column for the trade, as built
                    // by the form.
                    sendwareStatus = (string)frm.BuildCellValue(trade, ColumnIndex);
                    // 按筛选条件筛选
                    if (selectedFilterValue.Equals("未发货"))
                    {
                        if (sendwareStatus.Equals("未发货"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (selectedFilterValue.Equals("已发货"))
                    {
                        if (sendwareStatus.StartsWith("√已发货"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else
                    {
                        // A date entry matches when "(" followed by the date appears in the cell
                        // text after its first character, since IndexOf must be greater than 0.
                        // For example, the value "MM月dd日" keeps any trade whose text contains
                        // "(MM月dd日" somewhere past position 0.
                        if (sendwareStatus.IndexOf("(" + selectedFilterValue) > 0)
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 订单备注旗标筛选菜单
    /// </summary>
    class SellerMemoColumnHeaderCell : BasicColumnHeaderCell
    {
        public SellerMemoColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            // Values encode the test: "" shows all, 0 means no memo, 1 to 5 mean one flag colour,
            // 10 means any memo, and 11 to 15 mean every flag except the value minus 10. The empty
            // show-all value is caught by the Length check in the handler.
            this.Filters.Add("(全部)", string.Empty);
            this.Filters.Add("无备注", "0");
            this.Filters.Add("红旗", "1");
            this.Filters.Add("黄旗", "2");
            this.Filters.Add("绿旗", "3");
            this.Filters.Add("蓝旗", "4");
            this.Filters.Add("紫旗", "5");
            this.Filters.Add("有备注", "10");
            this.Filters.Add("非红旗", "11");
            this.Filters.Add("非黄旗", "12");
            this.Filters.Add("非绿旗", "13");
            this.Filters.Add("非蓝旗", "14");
            this.Filters.Add("非紫旗", "15");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 备注旗标筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                long uiFlag;
                foreach (Trade trade in trades)
                {
                    // All values reaching here are numeric strings from the constructor list. The
                    // same value is parsed again for each trade.
                    uiFlag = long.Parse(selectedFilterValue);
                    // No memo means flag 0 and an empty or null SellerMemo. Value 10 below is the
                    // exact complement of this test.
                    if (uiFlag == 0) // 无备注
                    {
                        if (trade.SellerFlag == 0 && string.IsNullOrEmpty(trade.SellerMemo))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (uiFlag == 10) // 有备注
                    {
                        if (trade.SellerFlag > 0 || !string.IsNullOrEmpty(trade.SellerMemo))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (uiFlag < 10) // 1~5红黄绿蓝紫
                    {
                        if (trade.SellerFlag == uiFlag)
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else // 非1~5红黄绿蓝紫
                    {
                        // Values 11 to 15 exclude one flag. For example, 13 % 10 = 3, so "非绿旗"
                        // keeps every trade whose SellerFlag is not 3, including trades with no
                        // memo at all.
                        if (trade.SellerFlag != uiFlag % 10)
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 买家留言筛选菜单
    /// </summary>
    class BuyerMessageColumnHeaderCell : BasicColumnHeaderCell
    {
        public BuyerMessageColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            // The show-all value is empty, while "无留言" and "有留言" are passed through as text.
            this.Filters.Add("(全部)", string.Empty);
            this.Filters.Add("无留言", "无留言");
            this.Filters.Add("有留言", "有留言");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 买家留言筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                foreach (Trade trade in trades)
                {
                    // Only "无留言" is tested by name. Any other value falls to the else branch and
                    // keeps trades whose BuyerMessage is non-empty.
                    if ("无留言".Equals(selectedFilterValue)) // 无留言
                    {
                        if (string.IsNullOrEmpty(trade.BuyerMessage))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(trade.BuyerMessage))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 件数筛选菜单
    /// </summary>
    class NumColumnHeaderCell : BasicColumnHeaderCell
    {
        public NumColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            // Values are a count n for an exact match, or n followed by "+" for a lower bound. For
            // example, "3+" keeps trades with Num of 3 or more, and "3" keeps only those with
            // exactly 3.
            this.Filters.Add("(全部)", string.Empty);
            this.Filters.Add("1件", "1");
            this.Filters.Add("1件及以上", "1+");
            this.Filters.Add("2件", "2");
            this.Filters.Add("2件及以上", "2+");
            this.Filters.Add("3件", "3");
            this.Filters.Add("3件及以上", "3+");
            this.Filters.Add("4件", "4");
            this.Filters.Add("4件及以上", "4+");
            this.Filters.Add("5件", "5");
            this.Filters.Add("5件及以上", "5+");
            this.Filters.Add("6件", "6");
            this.Filters.Add("6件及以上", "6+");
            this.Filters.Add("7件", "7");
            this.Filters.Add("7件及以上", "7+");
            this.Filters.Add("8件", "8");
            this.Filters.Add("8件及以上", "8+");
            this.Filters.Add("9件", "9");
            this.Filters.Add("9件及以上", "9+");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 商品件数筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                foreach (Trade trade in trades)
                {
                    if (selectedFilterValue.EndsWith("+"))
                    {
                        // The trailing "+" is cut before parsing: "9+" has length 2, so
                        // Substring(0, 1) gives "9".
                        if (trade.Num >= long.Parse(selectedFilterValue.Substring(0, selectedFilterValue.Length - 1)))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else
                    {
                        if (trade.Num == long.Parse(selectedFilterValue))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 地址筛选菜单
    /// </summary>
    class AddressColumnHeaderCell : BasicColumnHeaderCell
    {
        public AddressColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            // The filter list is built from stored custom areas at creation and rebuilt through
            // BindList when a new area is saved from any tab.
            BindList();
            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// Rebuilds the list from scratch. It adds show-all with an empty value, then one entry per
        /// CustomArea keyed by AreaTitle with AreaNameSet as value, and adds the "[自定义地区]" action
        /// entry last.
        /// </summary>
        public void BindList()
        {
            this.Filters.Clear();
            this.Filters.Add("(全部)", string.Empty);
            List<CustomArea> areaList = CustomAreaDBManager.GetList();
            foreach (CustomArea dc in areaList)
            {
                // The indexer is used instead of Add, so two areas with the same title leave the
                // later AreaNameSet in place instead of failing.
                this.Filters[dc.AreaTitle] = dc.AreaNameSet;
            }
            this.Filters.Add("[自定义地区]", "[自定义地区]");
        }

        /// <summary>
        /// 省州筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            // The "[自定义地区]" entry is an action, not a filter. It opens DlgCustomArea with a new
            // CustomArea and, on OK, filters by that area's AreaNameSet as if it had been picked
            // from the list.
            if ("[自定义地区]".Equals(selectedFilterValue))
            {
                CustomArea customArea = new CustomArea();
                // On any result other than OK, the handler returns before touching the Tag lists,
                // so the grid keeps its previous rows and filter state.
                if (new DlgCustomArea() { CustomArea = customArea }.ShowDialog(this.frm).Equals(DialogResult.OK))
                {
                    // Walks from the grid to the TabControl two parents up. It rebinds the address
                    // filter of the grid on each tab page, taken as that page's second control, so
                    // every tab lists the new area. This relies on that exact control layout.
                    TabControl tabOrderList = this.DataGridView.Parent.Parent as TabControl;
                    foreach (TabPage tab in tabOrderList.TabPages)
                    {
                        Control ctrlTab = tab.Controls[1];
                        if (ctrlTab is DataGridView)
                        {
                            DataGridView dgv = ctrlTab as DataGridView;
                            for (int i = 0; i < dgv.Columns.Count; i++)
                            {
                                if (dgv.Columns[i].HeaderCell is AddressColumnHeaderCell)
                                {
                                    (dgv.Columns[i].HeaderCell as AddressColumnHeaderCell).BindList();
                                }
                            }
                        }
                    }
                    // The list was just rebuilt, so the selection is reset and then pointed at the
                    // new area's value. The parameter is overwritten as well, so the code below
                    // filters with it.
                    ResetFilter();
                    this.SelectedFilterValue = customArea.AreaNameSet;
                    selectedFilterValue = customArea.AreaNameSet;
                }
                else
                {
                    return;
                }
            }
            // The Tag lists are read only after the dialog branch, so a newly created area is
            // filtered exactly like one chosen from the list.
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string selectedFilterValues = selectedFilterValue;
                string[] val = null, exVal = null;
                // AreaNameSet may contain ";". The part before it is matched against the receiver
                // state. The part after it is a keyword list in parentheses: an include list when
                // it starts with "包含", otherwise an exclude list. For "S1S2;包含(k1,k2)" the state
                // text is "S1S2" and val is {"k1","k2"}. Only the first two parts are read, and
                // without ";" only the state test runs.
                if (selectedFilterValue.IndexOf(";") >= 0)
                {
                    string[] sfvs = selectedFilterValue.Split(';');
                    selectedFilterValues = sfvs[0];
                    // The greedy group takes everything from the first "(" to the last ")". With
                    // no parentheses the match fails and neither keyword list is set. For "()" the
                    // optional group is empty, which gives a list with one empty keyword that
                    // IndexOf finds in every address.
                    Regex re = new Regex(@"\((.+)?\)");
                    if (sfvs[1].StartsWith("包含"))
                    {
                        Match m1 = re.Match(sfvs[1]);
                        if (m1.Success)
                        {
                            val = m1.Groups[1].Value.Split(',');
                        }
                    }
                    else
                    {
                        Match m2 = re.Match(sfvs[1]);
                        if (m2.Success)
                        {
                            exVal = m2.Groups[1].Value.Split(',');
                        }
                    }
                }
                foreach (Trade trade in trades)
                {
                    bool matchResult = false;
                    // Keywords are searched in the city, the district and the text from
                    // Utility.OutputReceiverAddress joined with dots, so a keyword can hit any of
                    // the three.
                    string addr = trade.ReceiverCity + "." + trade.ReceiverDistrict + "." + Utility.OutputReceiverAddress(trade);
                    bool matched = false;
                    // An include hit keeps the trade whatever its state. matched records that a
                    // keyword decided the result, so the state test below is skipped only on a
                    // keyword hit.
                    if (val != null)
                    {
                        bool inThisAdd = false;
                        foreach (string v1 in val)
                        {
                            if (addr.IndexOf(v1) >= 0)
                            {
                                inThisAdd = true;
                                break;
                            }
                        }
                        if (inThisAdd) //包含地址的，必须加入订单
                        {
                            matchResult = true;
                            matched = true;
                        }
                    }
                    else if (exVal != null)
                    {
                        // An exclude hit drops the trade whatever its state. An exclude miss
                        // leaves matched false, so the state test still decides.
                        bool exThisAdd = false;
                        foreach (string v2 in exVal)
                        {
                            if (addr.IndexOf(v2) >= 0)
                            {
                                exThisAdd = true;
                                break;
                            }
                        }
                        if (exThisAdd) //排除地址的，必须在列表中删除订单
                        {
                            matchResult = false;
                            matched = true;
                        }
                    }
                    // Fallback: the trade is kept when its ReceiverState occurs as a substring of
                    // the state part, for example state "S1" inside "S1S2". An empty state part
                    // keeps nothing unless an include keyword hit.
                    if (!matched && selectedFilterValues.Length > 0 && selectedFilterValues.IndexOf(trade.ReceiverState) >= 0)
                    {
                        matchResult = true;
                    }
                    // 按筛选条件筛选
                    if (matchResult)
                    {
                        renewedTrades.Add(trade);
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// 退款状态列头
    /// </summary>
    class RefundStatusColumnHeaderCell : BasicColumnHeaderCell
    {
        /// <summary>
        /// Values equal their display text. "有退款" is the only value handled by the final else
        /// branch of the handler.
        /// </summary>
        public RefundStatusColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            this.Filters.Add("(全部)", "(全部)");
            this.Filters.Add("有退款", "有退款");
            this.Filters.Add("无退款", "无退款");
            this.Filters.Add("有售后", "有售后");

            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 退款状态筛选被触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string refundStatus;
                foreach (Trade trade in trades)
                {
                    // 按筛选条件筛选
                    refundStatus = (string)frm.BuildCellValue(trade, ColumnIndex);
                    // The cell text "无" means no refund. "有售后" keeps text ending in "售后". Any
                    // other value, that is "有退款", keeps every text other than "无", so after-sale
                    // trades also appear under "有退款".
                    if (selectedFilterValue.Equals("无退款"))
                    {
                        if (refundStatus.Equals("无"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (selectedFilterValue.Equals("有售后"))
                    {
                        if (refundStatus.EndsWith("售后"))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (!refundStatus.Equals("无"))
                    {
                        renewedTrades.Add(trade);
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// Filters by the form of the trade title and by counts of items or order lines. Two entries
    /// ask for a threshold in a dialog, and one is offered only when Utility.IsJoinInPDD() returns
    /// true.
    /// </summary>
    class TitleColumnHeaderCell : BasicColumnHeaderCell
    {
        public TitleColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            // The "多件", "多样" and "多单" values are the bracketed title prefixes themselves, which
            // the last branch of the handler compares with the start of trade.Title.
            this.Filters.Add("(全部)", "(全部)");
            this.Filters.Add("单件", "单件");
            this.Filters.Add("多件", "【多件】");
            this.Filters.Add("多样", "【多样】");
            this.Filters.Add("多单", "【多单】");
            this.Filters.Add("≥n件", "≥n件");
            this.Filters.Add("≥n行", "≥n行");

            if (Utility.IsJoinInPDD())
            {
                this.Filters.Add("过滤赠品单", "FilterGift");
            }
            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// 商品标题筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                // For "≥n件" and "≥n行" the threshold comes from DlgMoreThenX. A cancelled dialog
                // sets the header back to "(全部)" and shows the full list, so the header never
                // stays on a threshold entry without a threshold.
                if ("≥n件".Equals(selectedFilterValue))
                {
                    DlgMoreThenX requireDlg = new DlgMoreThenX();
                    requireDlg.Title = "商品件数";
                    requireDlg.Unit = "件";
                    if (requireDlg.ShowDialog(frm).Equals(DialogResult.OK))
                    {
                        foreach (Trade trade in trades)
                        {
                            // Compares the trade's total Num with MoreThenX. The "≥n行" branch
                            // below counts the entries in trade.Orders instead.
                            if (trade.Num >= requireDlg.MoreThenX)
                            {
                                renewedTrades.Add(trade);
                            }
                        }
                    }
                    else
                    {
                        this.SelectedFilterValue = "(全部)";
                        renewedTrades.AddRange(trades);
                    }
                }
                else if ("≥n行".Equals(selectedFilterValue))
                {
                    DlgMoreThenX requireDlg = new DlgMoreThenX();
                    requireDlg.Title = "商品行数";
                    requireDlg.Unit = "行";
                    if (requireDlg.ShowDialog(frm).Equals(DialogResult.OK))
                    {
                        foreach (Trade trade in trades)
                        {
                            if (trade.Orders.Count >= requireDlg.MoreThenX)
                            {
                                renewedTrades.Add(trade);
                            }
                        }
                    }
                    else
                    {
                        this.SelectedFilterValue = "(全部)";
                        renewedTrades.AddRange(trades);
                    }
                }
                else if ("FilterGift".Equals(selectedFilterValue))
                {
                    // Keeps a trade unless all four hold: TradeFrom is "PD", there is at least one
                    // order, the first order's title starts with "[赠品]", and Payment parses to
                    // zero or less. Only the first order is inspected.
                    foreach (Trade trade in trades)
                    {
                        // 过滤赠品单，排除订单来源为“拼哆哆”且子订单为单个商品[赠品]且支付金额为0的订单
                        if ((!"PD".Equals(trade.TradeFrom)) || (trade.Orders.Count <= 0) || (!trade.Orders[0].Title.StartsWith("[赠品]")) || (double.Parse(trade.Payment) > 0))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                }
                else
                {
                    // The remaining values are "单件" and the three bracketed prefixes. A title
                    // starting with "【多" is kept when it starts with the chosen prefix. It is also
                    // kept under "【多件】" when Num exceeds 1, or under "【多样】" when there is more
                    // than one order, so one trade can appear under several entries. "【多单】"
                    // matches by prefix only.
                    foreach (Trade trade in trades)
                    {
                        if (trade.Title.StartsWith("【多"))
                        {
                            if (trade.Title.StartsWith(selectedFilterValue))
                            {
                                renewedTrades.Add(trade);
                            }
                            else if ("【多件】".Equals(selectedFilterValue))
                            {
                                if (trade.Num > 1)
                                {
                                    renewedTrades.Add(trade);
                                }
                            }
                            else if ("【多样】".Equals(selectedFilterValue))
                            {
                                if (trade.Orders.Count > 1)
                                {
                                    renewedTrades.Add(trade);
                                }
                            }
                        }
                        else if (selectedFilterValue.Equals("单件"))
                        {
                            // "单件" keeps every trade whose title does not start with "【多",
                            // whatever its Num or order count.
                            renewedTrades.Add(trade);
                        }
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }

    /// <summary>
    /// Filters by logistics company. A management entry opens DlgLogisticsCompany and refreshes the
    /// company lists of the grids on every tab.
    /// </summary>
    class CompanyColumnHeaderCell : BasicColumnHeaderCell
    {
        public CompanyColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell, FrmImportTaobaoOrder frm)
            : base(oldHeaderCell, frm)
        {
            BindList();
            this.OnFilterChanged += ExpressColumnHeaderCell_OnFilterChanged;
        }

        /// <summary>
        /// Rebuilds the list. It adds show-all with an empty value and maps "未指定物流" to "无". Each
        /// company in AppCache.EnableLogisticsCompanyList is keyed by Name with its Code as value,
        /// and the management entry is added last. Through the indexer, a repeated company name
        /// keeps the later Code.
        /// </summary>
        public void BindList()
        {
            this.Filters.Clear();
            this.Filters.Add("(全部)", string.Empty);
            this.Filters.Add("未指定物流", "无");
            List<Top.Api.Domain.LogisticsCompany> companyList = AppCache.EnableLogisticsCompanyList;
            foreach (Top.Api.Domain.LogisticsCompany dc in companyList)
            {
                this.Filters[dc.Name] = dc.Code;
            }
            this.Filters.Add("[物流公司管理]", "[物流公司管理]");
        }

        /// <summary>
        /// 物流公司筛选点击订单列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selectedFilterValue"></param>
        private void ExpressColumnHeaderCell_OnFilterChanged(DataGridViewColumnHeaderCell sender, string selectedFilterValue)
        {
            // The management entry never filters. Whatever the dialog result, the filter selection
            // is reset and the handler returns with the Tag lists and rows untouched. Only an OK
            // result rebuilds the lists, using the same tab walk as the address column.
            if ("[物流公司管理]".Equals(selectedFilterValue))
            {
                DlgLogisticsCompany requireDlg = new DlgLogisticsCompany();
                if (requireDlg.ShowDialog(frm).Equals(DialogResult.OK))
                {
                    TabControl tabOrderList = this.DataGridView.Parent.Parent as TabControl;
                    foreach (TabPage tab in tabOrderList.TabPages)
                    {
                        Control ctrlTab = tab.Controls[1];
                        if (ctrlTab is DataGridView)
                        {
                            DataGridView dgv = ctrlTab as DataGridView;
                            for (int i = 0; i < dgv.Columns.Count; i++)
                            {
                                if (dgv.Columns[i].HeaderCell is CompanyColumnHeaderCell)
                                {
                                    (dgv.Columns[i].HeaderCell as CompanyColumnHeaderCell).BindList();
                                }
                            }
                        }
                    }
                }
                ResetFilter();
                return;
            }
            object[] tags = this.DataGridView.Tag as object[];
            if (tags == null)
            {
                return;
            }
            List<Trade> renewedTrades = tags[0] as List<Trade>;
            List<Trade> trades = tags[1] as List<Trade>;
            // 对视图缓存队列进行筛选
            renewedTrades.Clear();
            if (selectedFilterValue.Length <= 0 || selectedFilterValue.Equals("(全部)"))
            {
                renewedTrades.AddRange(trades);
            }
            else
            {
                string company;
                foreach (Trade trade in trades)
                {
                    // 按筛选条件筛选
                    company = (string)frm.BuildCellValue(trade, ColumnIndex);
                    // A chosen company value is its Code, so a trade matches only when this
                    // column's BuildCellValue text equals that Code exactly. "无" keeps trades
                    // whose text is null or empty.
                    if (selectedFilterValue.Equals("无"))
                    {
                        if (string.IsNullOrEmpty(company))
                        {
                            renewedTrades.Add(trade);
                        }
                    }
                    else if (selectedFilterValue.Equals(company))
                    {
                        renewedTrades.Add(trade);
                    }
                }
            }
            ResetDataGridView(renewedTrades);
        }
    }
}
