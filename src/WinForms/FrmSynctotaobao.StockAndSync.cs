/*
 * Computes stock and locked quantities for the products in the form's tree list, then pushes the
 * chosen quantities to online shops on a background worker. A finished stock request stores a
 * stock list and a list of order-locked stock in form fields, and then calls bindStockList. That
 * method sums stock over the checked warehouses through GetStockNum and sums locked amounts
 * through GetLockNum, writing them into columns 3 and 5 of each parent and child row. The sync
 * button turns checked rows into SyncStockEntity objects and starts requestSyncStockWorker, which
 * sends each entity to every shop column and reports each result back to the UI thread. The worker
 * field is read and cleared under syncStockLocker, so closing the form can stop a running sync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using XPTable.Editors;
using System.Web.UI.HtmlControls;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using XPTable.Models;
using System.IO.Ports;
using FastReport;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders;
using Jayrock.Json;

using Jayrock.Json.Conversion;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSynctotaobao : Form
    {

		/// <summary>
		/// Sums Num over the cached order-stock entries for itemId that match the requested row. If
		/// both specProps and skuCode are null, only entries with no SKU code and no properties
		/// count. In skuMode, an entry counts when its SkuCode matches exactly, or when oneSku is
		/// set and it has no SkuId. Otherwise it counts when its property text matches. Returns 0
		/// before any stock has been loaded.
		/// </summary>
		private int GetLockNum(int itemId, string specProps, string skuCode, bool oneSku, bool skuMode) {
			
			
			// topOrderStockList is filled by requestStockWorker_RunWorkerCompleted, so it stays
			// null until a refresh has finished.
			if (topOrderStockList == null || topOrderStockList.Count <= 0) return 0;

            int locknum = 0;

			foreach (TopOrderStock o in topOrderStockList) {
				if (o.ItemId != itemId) continue;

				// This is the product-level call from bindStockList, which passes both arguments
				// as null. Counting only entries with no spec data keeps orders placed against a
				// specific SKU off the parent row.
				if (specProps == null && skuCode == null) {
					if (o.SkuCode != null) continue;
					if (o.SpecProps != null) continue;

					locknum += o.Num;
					
				} else {
					
                    // In SKU mode the property text is never consulted, and the continue skips the
                    // property branch. With oneSku, entries that have no SkuId are charged to the
                    // product's single child row.
                    if (skuMode)
                    {
                        if (o.SkuCode != null && o.SkuCode.Equals(skuCode))
                        {
                            locknum += o.Num;
                        }
                        else if (oneSku && o.SkuId == null)
                        {
                            //按照商家编码对应订单中无规格ID的情况下
                            locknum += o.Num;
                        }
                        continue;
                    }

                    // Without SKU mode, an entry with no property text can only match when the
                    // product has exactly one child row and the entry has no SkuId.
                    if (o.SpecProps == null)
                    {
                        //如果库存中的产品没有规格，匹配订单中的也没有规格信息则算命中
                        if (oneSku && o.SkuId == null)
                        {
                            locknum += o.Num;
                        }
                    }
                    else
                    {
                        // Plain-text order properties, without a leading "[" and with a full-width
                        // colon after the first character, are compared fragment by
                        // fragment. Anything else is parsed as a JSON array of property strings.
                        if (!o.SpecProps.StartsWith("[") && o.SpecProps.IndexOf("：") > 0)
                        {

                            bool same = true;
                            // specProps is read as comma-separated name=value pairs, and each
                            // value becomes a fragment framed by a full-width colon and comma. For
                            // example, "color=red,size=L" gives "：red，" and "：L，" after
                            // escapeProps. The comma appended to o.SpecProps gives the last value
                            // the same closing delimiter.
                            string[] props = specProps.Split(',');
 

                            List<string> arrProps = new List<string>();
                            foreach (string prop in props)
                            {
                                string[] vals = prop.Split('=');
                                // A pair that does not split into exactly two parts, such as one
                                // with no '=' or with two, makes the whole entry a non-match.
                                if (vals.Length == 2)
                                {
									arrProps.Add("：" + FrmImportTaobao.escapeProps(vals[1]) + "，");
                                }
                                else
                                {
                                    same = false;
                                    break;
                                }
                            }
                            if (same)
                            {
                                same = DlgTakeOutTo.FuzzyMatchProperties(o.SpecProps + "，", arrProps);
                            }

                            if (same)
                            {
                                locknum += o.Num;
                            }
                        }
                        else
                        {
                            // Any other property text is imported as a JSON array, and each
                            // element's string form becomes one candidate property. specProps gets
                            // a trailing comma so that its last pair is delimited like the others.
                            JsonArray ja = JsonConvert.Import(o.SpecProps) as JsonArray;
                            List<string> japrops = new List<string>();
                            for (int i = 0; i < ja.Length; i++)
                            {
                                japrops.Add(ja[i].ToString());
                            }

                            bool result = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", japrops);

						    // If the raw elements fail to match, a second attempt uses the
						    // elements passed through ClearTbOrderProps. The entry counts if
						    // either attempt succeeds.
						    if (!result)
						    {
							    japrops.Clear();							
							    for (int i = 0; i < ja.Length; i++)
							    {
								    japrops.Add(FrmImportTaobao.ClearTbOrderProps(ja[i].ToString()));
							    }
							    result = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", japrops);	
						    }

                            if (result)
                            {
                                locknum += o.Num;
                            }
                        }
						
                    }
				}
			}
			return locknum;
		}

		/// <summary>
		/// Uses the same matching rules as GetLockNum, but collects the matching entries instead of
		/// summing their Num. The two methods must be changed together, or the listed locks and the
		/// displayed locked totals will disagree. Returns an empty list before any stock has been
		/// loaded.
		/// </summary>
		private List<TopOrderStock> GetLockStockList(int itemId, string specProps, string skuCode, bool oneSku, bool skuMode) {            
			List<TopOrderStock> locks = new List<TopOrderStock>();
            if (topOrderStockList == null || topOrderStockList.Count <= 0) return locks;

			foreach (TopOrderStock o in topOrderStockList) {
				if (o.ItemId != itemId)
					continue;

				if (specProps == null && skuCode == null) {
					if (o.SkuCode != null) continue;
					if (o.SpecProps != null) continue;

					locks.Add(o);
					
				} else {
					
                    if (skuMode)
                    {
                        if (o.SkuCode != null && o.SkuCode.Equals(skuCode))
                        {
							locks.Add(o);						
                        }
                        else if (oneSku && o.SkuId == null)
                        {
							//按照商家编码对应订单中无规格ID的情况下
							locks.Add(o);
                        }
                        continue;
                    }

                    if (o.SpecProps == null)
                    {
                        //如果库存中的产品没有规格，匹配订单中的也没有规格信息则算命中
                        if (oneSku && o.SkuId == null)
                        {							
							locks.Add(o);
                        }
                    }
                    else
                    {
                        if (!o.SpecProps.StartsWith("[") && o.SpecProps.IndexOf("：") > 0)
                        {

                            bool same = true;
                            string[] props = specProps.Split(',');
 

                            List<string> arrProps = new List<string>();
                            foreach (string prop in props)
                            {
                                string[] vals = prop.Split('=');
                                if (vals.Length == 2)
                                {
									 arrProps.Add("：" + FrmImportTaobao.escapeProps(vals[1]) + "，");
                                }
                                else
                                {
                                    same = false;
                                    break;
                                }
                            }
                            if (same)
                            {
                                same = DlgTakeOutTo.FuzzyMatchProperties(o.SpecProps + "，", arrProps);
                            }

                            if (same)
                            {								
								locks.Add(o);	
                            }
                        }
                        else
                        {
                            JsonArray ja = JsonConvert.Import(o.SpecProps) as JsonArray;
                            List<string> japrops = new List<string>();
                            for (int i = 0; i < ja.Length; i++)
                            {
                                japrops.Add(ja[i].ToString());
                            }

                            bool result = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", japrops);

						    if (!result)
						    {
							    japrops.Clear();							
							    for (int i = 0; i < ja.Length; i++)
							    {
								    japrops.Add(FrmImportTaobao.ClearTbOrderProps(ja[i].ToString()));
							    }
							    result = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", japrops);	
						    }

                            if (result)
                            {
							    locks.Add(o);
                            }
                        }
						
                    }				
				}
			}

			return locks;
		}

		/// <summary>
		/// Runs on the UI thread when the stock request ends, and returns at once if the form has
		/// already been closed. A null result shows a generic failure message, and a ResponseError
		/// is shown through Utility. Otherwise the result is an object array holding the stock list
		/// at index 0 and the order-stock list at index 1. The refresh button is re-enabled in
		/// every case.
		/// </summary>
		private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed)
				return;
			Utility.CancelWait(this);
            if (e.Result == null)
            {
                MessageBox.Show("访问失败，请稍后重试");
            }
			else if(e.Result is ResponseError) {
				Utility.ShowError(e.Result as ResponseError);
			}else {
				object[] results = e.Result as object[];
				// Both fields are replaced from the same result, so the stock counts and lock
				// counts always come from one fetch.
				stockList = results[0] as List<Stock>;
				topOrderStockList = results[1] as List<TopOrderStock>;
				bindStockList(stockList);
			}

            btnRefresh.Enabled = true;
		}

		/// <summary>
		/// Fills stock and locked columns for every row already in treeListView1; it adds no rows.
		/// A plain product (IsComponent 0) takes its own stock rows. A component gets StockDetail
		/// from Main.SumComponentsStock. Products without SpecProps or SkuItems get one total;
		/// otherwise each child's Tag selects its stock, and the parent shows the sum of its
		/// children.
		/// </summary>
		private void bindStockList(List<Stock> stockList) {
			if (stockList == null) return;

			bool skuMode = Utility.EnableSkuMode;
			List<int> warehouseIds = GetCheckedWHIds();
			
			for (int r = 0; r < treeListView1.Items.Count; r++) {
				Product p = treeListView1.Items[r].Tag as Product;
				List<Stock> productStock = null;

				if (p.IsComponent == 0)
				{
					productStock = FindStocks(p.ItemId, stockList);
					p.StockDetail = productStock;
				}
				else // 组件
				{
					Main.SumComponentsStock(p, stockList);
					productStock = p.StockDetail;
				}




				double totalNum = 0.0;
                double locknum = 0;
				// The parent's own lock count uses the no-spec path, so only orders without spec
				// data are charged to it.
				if (p.SpecProps == null && p.SkuItems == null) {
					totalNum = GetStockNum(productStock, warehouseIds, null, null);
					locknum += GetLockNum(p.ItemId, null, null, false, skuMode);
				} else {
					foreach (TreeListViewItem item in treeListView1.Items[r].Items) {
						double childNum = 0.0;
						// Depending on skuMode, the child's Tag string is passed either as a SKU
						// code or as property text.
						if (skuMode) {
							childNum = GetStockNum(productStock, warehouseIds, null, item.Tag as string);
						}
						else {
							childNum = GetStockNum(productStock, warehouseIds, item.Tag as string, null);
						}

						totalNum += childNum;
						item.SubItems[3].Text = childNum.ToString();

						int lk = 0;
                        if (skuMode)
                        {
                            // oneSku is true when the product has exactly one child row, which
                            // lets orders without a SKU id count against that row.
                            lk = GetLockNum(p.ItemId, null, item.Tag as string, treeListView1.Items[r].Items.Count == 1, skuMode);
                        }
                        else
                        {
                            lk = GetLockNum(p.ItemId, item.Tag as string, null, treeListView1.Items[r].Items.Count == 1, skuMode);
                        }
                        locknum += lk;
                        item.SubItems[5].Text = lk.ToString();
					}
				}
				// CurrStock holds the sum over the checked warehouses only, not over every
				// warehouse.
				p.CurrStock = totalNum;
				treeListView1.Items[r].SubItems[3].Text = totalNum.ToString();
                treeListView1.Items[r].SubItems[5].Text = locknum.ToString();
			}

            // Removes rows by re-parsing the column 3 text written above. It iterates backwards so
            // that removals do not shift indices still to be visited. A parent with a total of 0
            // or less goes with all its children; otherwise only children with 0 or less are
            // removed.
            if (onlyHadStockSku)
            {
                for (int r = treeListView1.Items.Count - 1; r >= 0; r--)
                {
                    double totalNum = Utility.ParseDouble(treeListView1.Items[r].SubItems[3].Text);
                    if (totalNum <= 0)
                    {
                        treeListView1.Items.RemoveAt(r);
                        continue;
                    }

                    for (int i = treeListView1.Items[r].Items.Count - 1; i >= 0; i--)
                    {
                        double childNum = Utility.ParseDouble(treeListView1.Items[r].Items[i].SubItems[3].Text);
                        if (childNum <= 0)
                        {
                            treeListView1.Items[r].Items.RemoveAt(i);
                        }
                    }
                }
            }

		}

		/// <summary>
		/// A warehouse counts as selected when its menu text starts with "√", and its Tag holds the
		/// id as a boxed int. If none are checked, the list is empty and every GetStockNum call
		/// returns 0.
		/// </summary>
		private List<int> GetCheckedWHIds() {
			List<int> wids = new List<int>();
			for (int i = 0; i < ddlWareHouse.DropDownItems.Count; i++) {
				if (ddlWareHouse.DropDownItems[i].Text.StartsWith("√")) {
					wids.Add((int)ddlWareHouse.DropDownItems[i].Tag);
				}
			}
			return wids;
		}

		/// <summary>
		/// For each warehouse id, adds the EndNum of the first stock row in that warehouse that
		/// matches; the break means at most one row per warehouse counts. When both keys are empty,
		/// only rows without spec or SKU match. Property text takes precedence over skuCode. For
		/// example, ids [1,2] with plain rows of 5 in warehouse 1 and 3 in warehouse 2 give 8.
		/// </summary>
		private double GetStockNum(List<Stock> stocks, List<int> warehouseIds, string specProps, string skuCode) {
			double totalNum = 0.0;
			if (stocks == null) return 0.0;

			foreach (int wid in warehouseIds) {
				foreach (Stock s in stocks) {
					if (s.WareHouseId != wid) continue;

					if (string.IsNullOrEmpty(specProps) && string.IsNullOrEmpty(skuCode)) {
						if (!string.IsNullOrEmpty(s.SpecProps) || !string.IsNullOrEmpty(s.SkuCode)) continue;

						totalNum += s.EndNum;
						break;
					}

					if (!string.IsNullOrEmpty(specProps)) {
						// Stored properties are converted with FrmStockQuery.BuildSpecPropsText
						// before comparison, so the child Tag must be in that same text form.
						if (!specProps.Equals(FrmStockQuery.BuildSpecPropsText(s.SpecProps))) continue;

						totalNum += s.EndNum;
						break;
					}

					if (!string.IsNullOrEmpty(skuCode) && skuCode.Equals(s.SkuCode)) {
						totalNum += s.EndNum;
						break;
					}
				}
			}
			return totalNum;
		}

        /// <summary>
        /// Scans only the top-level rows and expects every Tag to be a Product. Returns the first
        /// row with that ItemId, or null if there is none.
        /// </summary>
        private TreeListViewItem FindItemByItemId(int productId)
        {
			for (int r = 0; r < treeListView1.Items.Count; r++)
			{
				Product p = treeListView1.Items[r].Tag as Product;
                if (p.ItemId == productId)
                {
                    return treeListView1.Items[r];
                }
            }
            return null;
        }

		/// <summary>
		/// Returns a new list of the stock rows for one item, which is empty when nothing matches.
		/// </summary>
		private List<Stock> FindStocks(int itemId, List<Stock> allStocks) {
			List<Stock> specs = new List<Stock>();
			foreach (Stock s in allStocks) {
				if (s.ItemId == itemId) {
					specs.Add(s);
				}
			}
			return specs;
		}

		private void btnRefresh_Click(object sender, EventArgs e) {

            // Combo indices 2 and 3 first open DlgMultiLoadTrades as a modal dialog with
            // ConfirmError off, and the refresh continues only after it closes.
            sotckExpress = cmbExpress.SelectedIndex;
            if (sotckExpress == 2 || sotckExpress == 3)
            {
                DlgMultiLoadTrades dlg = new DlgMultiLoadTrades();
                dlg.ConfirmError = false;
                dlg.ShowDialog(this);
            }

            // Clears the keyword and the only-in-stock filter, then calls bindList before
            // GetStockList. The order matters because bindStockList only fills rows already in the
            // tree.
            keyword = string.Empty;
			onlyHadStockSku = false;

			bindList();
			GetStockList();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void Synctotaobao_FormClosed(object sender, FormClosedEventArgs e)
		{
            // Cancels and clears the sync worker under the same lock that DoWork checks before
            // each item. Clearing the field stops the loop even if CancellationPending has not
            // been seen yet.
            lock (syncStockLocker)
            {
                if (requestSyncStockWorker != null)
                {
                    requestSyncStockWorker.CancelAsync();
                    requestSyncStockWorker = null;
                }
            }
			
			// Hands control back to the parent, which shows the previous form.
			parent.ShowLastForm();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
            Utility.OpenWebUrl("http://www.inventory-help.example/help/syncstock.htm");
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			for (int r = 0; r < treeListView1.Items.Count; r++)
			{
				treeListView1.Items[r].Checked = true;
			}
		}

		private void btnDeselect_Click(object sender, EventArgs e)
		{
			// Despite the button's name, each row's check state is inverted rather than cleared.
			for (int r = 0; r < treeListView1.Items.Count; r++)
			{
				treeListView1.Items[r].Checked = !treeListView1.Items[r].Checked;
			}
		}

		/// <summary>
		/// Checking a row expands it, and a row with no children gets "-----&gt;" in the last
		/// static column as a marker. Unchecking acts only when CheckStatus is fully Unchecked: it
		/// collapses the row and clears that marker.
		/// </summary>
		private void treeListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			TreeListViewItem ti = e.Item as TreeListViewItem;
			if (ti.Checked) {
				ti.Expand();
				if (ti.Items.Count <= 0) {
					ti.SubItems[staticColCount - 1].Text = "----->";
                }
			}
            else if (ti.CheckStatus == CheckStatus.Unchecked)
            {
                ti.Collapse();
                if (ti.Items.Count <= 0 && ti.SubItems.Count >= staticColCount - 1)
                {
                    ti.SubItems[staticColCount - 1].Text = "";
                }
			}
		}

        private void btnSync_Click(object sender, EventArgs e)
        {
            // Operation 1206 is the permission code also used when the sync is logged in DoWork.
            if (!Utility.CheckOperation(1206))
            {
                MessageBox.Show("缺少权限，请与管理员联系");
                return;
            }
            // Fewer than 6 columns means that no shop columns have been added after the static
            // ones.
            if (treeListView1.Columns.Count < 6)
            {
                MessageBox.Show("请先钩选要同步的店铺");
                return;
            }

            //未开启规格模式，只对商品编码匹配库存进行更新 
            //开启规格模式，只对SKU编码匹配库存进行更新 
            bool skuMode = Utility.EnableSkuMode;
            // Rows with children become one entity each, with a dictionary keyed by child Tag
            // holding [stock column 3, column 4, locked column 5]. Childless rows are sent as a
            // single total instead.
            List<SyncStockEntity> syncStocks = new List<SyncStockEntity>();
            for (int r = 0; r < this.treeListView1.Items.Count; r++)
            {
                Product p = treeListView1.Items[r].Tag as Product;
                if (treeListView1.Items[r].Items.Count > 0)
                {
                    Dictionary<string, double[]> stocks = new Dictionary<string, double[]>();
                    for (int i = 0; i < treeListView1.Items[r].Items.Count; i++)
                    {
                        if (treeListView1.Items[r].Items[i].Checked)
                        {
                            string code = treeListView1.Items[r].Items[i].Tag as string;

                            // When two checked children share a code, only the first is sent and
                            // only its shop cells are reset to the waiting text.
                            if (!stocks.ContainsKey(code))
                            {
                                stocks.Add(code, new double[] {
                                    Utility.ParseDouble(treeListView1.Items[r].Items[i].SubItems[3].Text),
									Utility.ParseDouble(treeListView1.Items[r].Items[i].SubItems[4].Text),
									Utility.ParseDouble(treeListView1.Items[r].Items[i].SubItems[5].Text)
								});

                                // A child row may have fewer subitems than the tree has columns,
                                // so empty cells are added to make index t valid.
                                for (int t = staticColCount; t < treeListView1.Columns.Count; t++)
                                {
                                    if (t >= treeListView1.Items[r].Items[i].SubItems.Count)
                                    {
                                        treeListView1.Items[r].Items[i].SubItems.Add(string.Empty);
                                    }
                                    treeListView1.Items[r].Items[i].SubItems[t].Text = "等待同步...";
                                    treeListView1.Items[r].Items[i].SubItems[t].ForeColor = Color.Black;
                                }
                            }
                        }
                    }

                    // A product whose children are all unchecked produces no entity.
                    if (stocks.Count > 0)
                    {
                        SyncStockEntity se = new SyncStockEntity();
                        se.ProductId = p.ItemId;
						se.TaobaoId = p.TaobaoId;
                        se.OuterId = p.Code;
                        se.Stocks = stocks;
						se.IsComponent = p.IsComponent;
                        // OneSku marks a product with exactly one child row, matching the flag
                        // bindStockList used for lock counts.
                        se.OneSku = treeListView1.Items[r].Items.Count == 1;
                        syncStocks.Add(se);
                    }
                }
                else if ((p.SpecProps == null && !skuMode) || ((p.SkuItems == null || p.SkuItems.Count <= 0) && skuMode))
                {
                    if (treeListView1.Items[r].Checked)
                    {
                        SyncStockEntity c = new SyncStockEntity();
                        c.ProductId = p.ItemId;
						c.TaobaoId = p.TaobaoId;
						c.OuterId = p.Code;
                        c.TotalNum = Utility.ParseDouble(treeListView1.Items[r].SubItems[3].Text);
						c.TotalLockedNum = Utility.ParseDouble(treeListView1.Items[r].SubItems[5].Text);
						// The column 4 value is passed on as raw text, while the stock and locked
						// totals are parsed as numbers.
						c.TbVirtualNum = treeListView1.Items[r].SubItems[4].Text;
                        c.Stocks = null;
						c.IsComponent = p.IsComponent;
                        syncStocks.Add(c);

                        for (int t = staticColCount; t < treeListView1.Columns.Count; t++)
                        {
                            treeListView1.Items[r].SubItems[t].Text = "等待同步...";
                            treeListView1.Items[r].SubItems[t].ForeColor = Color.Black;
                        }
                        System.Console.WriteLine(p.Name + " = " + Utility.ParseDouble(treeListView1.Items[r].SubItems[3].Text));
                    }
                }
            }

            if (syncStocks.Count > 0)
            {
                List<string> shops = new List<string>();
                // Shop columns start at staticColCount. Each column's Name identifies the shop for
                // the worker and is used again in ProgressChanged to find the column.
                for (int i = staticColCount; i < treeListView1.Columns.Count; i++)
                {
                    shops.Add(treeListView1.Columns[i].Name);
                }
                if (shops.Count <= 0)
                {
                    MessageBox.Show("请先钩选要同步的店铺");
                    return;
                }

                SyncStockToTaobao(syncStocks, shops);
            }
            else
            {
                MessageBox.Show("请先钩选要同步库存的产品");
            }
        }

        /// <summary>
        /// If a previous sync is still busy, it is asked to cancel and the UI thread sleeps 500 ms
        /// before a new worker replaces the field. The progress bar's maximum is entities times
        /// shops, because the worker reports once for each pair.
        /// </summary>
        private void SyncStockToTaobao(List<SyncStockEntity> syncStocks, List<string> shops)
        {
            if (requestSyncStockWorker != null && requestSyncStockWorker.IsBusy)
            {
                requestSyncStockWorker.CancelAsync();
                Thread.Sleep(500);
            }

            Utility.ShowProgressBar(panel1, syncStocks.Count * shops.Count, "正在同步库存...");

            progress1 = 0;
            // These options are copied into form fields on the UI thread before the worker starts.
            autoOnsale = chkAutoOnsale.Checked;
            sotckExpress = cmbExpress.SelectedIndex;
            refrainOversold = AppCache.GetSystemSettingValue("RefrainOversold", string.Empty);

            //开启异步访问
            requestSyncStockWorker = new BackgroundWorker();
            requestSyncStockWorker.DoWork += new DoWorkEventHandler(requestSyncStockWorker_DoWork);
            requestSyncStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSyncStockWorker_RunWorkerCompleted);
            requestSyncStockWorker.WorkerReportsProgress = true;
            requestSyncStockWorker.ProgressChanged += new ProgressChangedEventHandler(requestSyncStockWorker_ProgressChanged);
            requestSyncStockWorker.WorkerSupportsCancellation = true;

            requestSyncStockWorker.RunWorkerAsync(new object[] { syncStocks, shops });
            // The UI stays locked, with Stop shown instead of Sync, until
            // requestSyncStockWorker_RunWorkerCompleted restores it.
            btnSync.Visible = false;
            btnStop.Visible = true;
            btnRefresh.Enabled = false;
            panel1.Enabled = false;
        }

        /// <summary>
        /// Loops over shops, then over entities, so results arrive one shop at a time. Each shop
        /// name selects a sync method by its suffix or prefix, and a name matching none of them
        /// falls through to SyncStockToTaobaoShop. Each method returns a dictionary keyed by "ROOT"
        /// or by child code, which ProgressChanged reads.
        /// </summary>
        private void requestSyncStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            List<SyncStockEntity> syncStocks = args[0] as List<SyncStockEntity>;
            List<string> shops = args[1] as List<string>;

            BackgroundWorker worker = sender as BackgroundWorker;

            List<int> successList = new List<int>();
            foreach (string shop in shops)
            {
                foreach (SyncStockEntity se in syncStocks)
                {
					lock (syncStockLocker)
					{
						if (requestSyncStockWorker == null || worker.CancellationPending)
						{
							// The break leaves only the inner loop, so each remaining shop breaks
							// again on its first check. The summary log and e.Result are still
							// written after a cancel.
							e.Cancel = true;
							Utility.WriteLine("requestStockWorker Canceled on DoWork");
							break;
						}
					}

                    Dictionary<string, string> results = null;
                    if (shop.EndsWith("(分销)"))
                    {
                        // For shops with this suffix, the suffix is removed before the name is
                        // passed on.
                        results = SyncStockToFenxiaoPlatform(shop.Replace("(分销)", string.Empty), se);
                    }
                    else if (shop.StartsWith("JD:"))
                    {
                        results = SyncStockToJDPlatform(shop, se);
                    }
                    else if (shop.StartsWith("AL:"))
                    {
                        results = SyncStockToAlibabaPlatform(shop, se);
                    }
                    else if (shop.StartsWith("WD:"))
                    {
                        results = SyncStockToWDPlatform(shop, se);
					}
                    else if (shop.StartsWith("PD:"))
                    {
                        results = SyncStockToPDDPlatform(shop, se);
                    }
                    else if (shop.StartsWith("YZ:"))
                    {
                        results = SyncStockToYZPlatform(shop, se);
                    }
                    else
                    {                        
                        results = SyncStockToTaobaoShop(shop, se);
                    }

                    // A product is recorded once, the first time any shop returns any entry
                    // containing the success marker "成功".
                    if (!successList.Contains(se.ProductId))
                    {
                        bool success = false;
                        foreach (string k in results.Keys)
                        {
                            if (results[k] != null && results[k].IndexOf("成功") >= 0)
                            {
                                success = true;
                                break;
                            }
                        }

                        if (success)
                        {
                            successList.Add(se.ProductId);
                        }

                    }

                    // The ProductId is passed in the percentage slot, which ProgressChanged
                    // ignores. The shop, entity and results travel in UserState.
                    worker.ReportProgress(se.ProductId, new object[] { shop, se, results });
                }
            }

            // Builds text such as "Shop:a,b,Items(2):10,11,", with a trailing comma after each
            // shop and each product id.
            StringBuilder sb = new StringBuilder("Shop:");
            foreach(string shop in shops)
            {
                sb.Append(shop);
                sb.Append(",");
            }
            sb.Append("Items(" + successList.Count + "):");
            foreach(int p in successList)
            {
                sb.Append(p);
                sb.Append(",");
            }
            Utility.ReportUserLog("12", "库存管理", "1206", "手动同步库存", sb.ToString());
            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread once per shop and entity pair, and advances the progress count. It
        /// finds the shop's column by Name and updates the first row with that product id. Entities
        /// without Stocks read the "ROOT" entry into the parent row; otherwise each child is
        /// updated by its Tag code. A result containing the success marker turns blue, and any
        /// other result turns red.
        /// </summary>
        private void requestSyncStockWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progress1++;
            Utility.SetProgressBar(panel1, progress1, "正在同步库存，已完成 " + progress1 + " 个...");
            object[] results = e.UserState as object[];
            string shop = (string)results[0];
            SyncStockEntity se = results[1] as SyncStockEntity;
            Dictionary<string, string> syncResults = results[2] as Dictionary<string, string>;
            int shopColInx = treeListView1.Columns[shop].Index;

            for (int r = 0; r < treeListView1.Items.Count; r++)
            {
                Product p = treeListView1.Items[r].Tag as Product;
                if (p.ItemId == se.ProductId)
                {
                    //无规格同步
                    if (se.Stocks == null)
                    {
                        if (syncResults.ContainsKey("ROOT"))
                        {
                            treeListView1.Items[r].SubItems[shopColInx].Text = syncResults["ROOT"];
                            if (syncResults["ROOT"].IndexOf("成功") >= 0)
                            {
                                treeListView1.Items[r].SubItems[shopColInx].ForeColor = Color.Blue;
                            }
                            else
                            {
                                treeListView1.Items[r].SubItems[shopColInx].ForeColor = Color.Red;
                            }
                        }
                    }
                    else
                    {
                        if (treeListView1.Items[r].Items.Count > 0)
                        {
                            for (int i = 0; i < treeListView1.Items[r].Items.Count; i++)
                            {
                                string code = treeListView1.Items[r].Items[i].Tag as string;
                                // Children whose code is missing from the results keep the waiting
                                // text set in btnSync_Click.
                                if (syncResults.ContainsKey(code))
                                {
                                    treeListView1.Items[r].Items[i].SubItems[shopColInx].Text = syncResults[code];
                                    if (syncResults[code].IndexOf("成功") >= 0)
                                    {
                                        treeListView1.Items[r].Items[i].SubItems[shopColInx].ForeColor = Color.Blue;
                                    }
                                    else
                                    {
                                        treeListView1.Items[r].Items[i].SubItems[shopColInx].ForeColor = Color.Red;
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Restores the buttons and progress panel unless the form has already been disposed. The
        /// completion is logged either way.
        /// </summary>
        private void requestSyncStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                btnRefresh.Enabled = true;
                btnSync.Visible = true;
                btnStop.Visible = false;
                panel1.Enabled = true;
                Utility.CancelProgressBar(panel1);
            }
            Utility.WriteLine("requestSyncStockWorker_RunWorkerCompleted");
        }
    }
}
