/*
 * Drives the tree and list interactions of a stock-sync form. A background worker posts one
 * setting change to the HTTP server. On success, the completion handler updates the cached setting
 * and rewrites column 4 of the rows. Menu items select rows, check or uncheck them, or bulk-set
 * column 4. Clicks on column 4 open an overlaid text box editor, and clicks on column 5 list
 * locked-stock trades; lastMouseHoverRow, set on hover and cleared on click, links these handlers.
 * Category-tree selection and warehouse toggles rebind the list, and the export writes each
 * top-level row followed by its child rows.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Net;
	using System.Collections.Generic;
	using System.Data;
	using System.Collections.Specialized;
	using Evmenia.DranoNo.Windows.Entities;
	using Evmenia.DranoNo.DataProviders.Entities;
	using Evmenia.DranoNo.Windows.Trans;
	using Evmenia.DranoNo.Windows.Properties;

	public partial class FrmSynctotaobao : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs on the worker thread and touches no controls. It expects e.Argument to be a string
		/// array whose first two entries become param1 and param2, and it hands the body and HTTP
		/// status back through e.Result.
		/// </summary>
		private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			MyWebClient wc = new MyWebClient();
			wc.Encoding = System.Text.Encoding.UTF8;
			NameValueCollection nvs = new NameValueCollection();
			nvs.Add("service", "SecurityService");
			nvs.Add("action", "SetSettingValue");
			string[] values = e.Argument as string[];
			nvs.Add("param1", values[0]);
			nvs.Add("param2", values[1]);
			ResponseResult ret = new ResponseResult();
			ret.Text = wc.Post(Utility.GetHttpServerAddress(), nvs);
			// The status is kept apart from the body so the completion handler can tell a
			// transport failure from an error payload returned with status OK.
			ret.Status = wc.StatusCode;
			wc = null;
			e.Result = ret;
		}

		private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The form may have been closed while the request was running, so the handler stops
			// before touching disposed controls.
			if (this.IsDisposed) return;
			ResponseResult rs = e.Result as ResponseResult;
			ResponseError error = null;
			// There are two failure paths. A non-OK status builds the error from the status code,
			// while an OK response whose body parses as an error shows that error instead.
			if (rs.Status.Equals(HttpStatusCode.OK))
			{
				error = Utility.ParseError(rs.Text);
				if (error == null)
				{	// 	设置成功
					SystemSetting setting = SystemSetting.ParseJSON(rs.Text);
					// The entry for this key is removed before the new one is added, so the cached
					// list keeps a single entry per key.
					AppCache.RemoveSystemSetting(setting.SettingKey);
					AppCache.SystemSettingList.Add(setting);

					// Only each top-level row is recomputed from its Product tag; its children get
					// the same value rather than one of their own.
					for (int i = 0; i < treeListView1.Items.Count; i++)
					{
						Product p = treeListView1.Items[i].Tag as Product;
						string val = getVirtualNum(p);

						treeListView1.Items[i].SubItems[4].Text = val;
						if (treeListView1.Items[i].Items != null)
						{
							for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
							{
								treeListView1.Items[i].Items[j].SubItems[4].Text = val;
							}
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
				Utility.ShowError(Utility.ParseError(rs.Status));
			}
		}

		/// <summary>
		/// 设置保留比例
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRatio_Click(object sender, EventArgs e)
		{
			// Only the dynamic columns after the first staticColCount columns take part; their
			// Name values are the keys of ratioMap.
			List<string> ratioProp = new List<string>();
			for (int i = staticColCount; i < treeListView1.Columns.Count; i++)
			{
				ratioProp.Add(treeListView1.Columns[i].Name);
			}

            if (ratioProp.Count <= 0)
            {
                MessageBox.Show("请先钩选要同步的店铺");
                return;
            }
			// Existing ratios are carried over and new columns default to 0.0. For example, with
			// ratioMap {A:0.2, C:0.5} and columns A and B, the dialog gets {A:0.2, B:0.0}.
			Dictionary<string, double> result = new Dictionary<string, double>();
			foreach (string prop in ratioProp)
			{
				if (ratioMap.ContainsKey(prop))
				{
					result[prop] = ratioMap[prop];
				}
				else
				{
					result[prop] = 0.0d;
				}
			}

			DlgSynctaobaoRatio dlg = new DlgSynctaobaoRatio();
			dlg.RatioMap = result;
			if (dlg.ShowDialog(this).Equals(DialogResult.OK))
			{
				// The whole map is replaced, so in that example C is dropped once OK is pressed;
				// Cancel leaves ratioMap as it was.
				this.ratioMap = dlg.RatioMap;
			}
		}

		/// <summary>
		/// Sets Selected, not Checked, on both tree levels; the check and uncheck menu items then
		/// act on this selection.
		/// </summary>
		private void menuCheckAll_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < treeListView1.Items.Count; i++)
			{
				treeListView1.Items[i].Selected = true;
				if (treeListView1.Items[i].Items != null)
				{
					for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
					{
						treeListView1.Items[i].Items[j].Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Sets Checked on every selected row at both levels; rows that are not selected keep their
		/// current state.
		/// </summary>
		private void menuInversion_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < treeListView1.Items.Count; i++)
			{
				if (treeListView1.Items[i].Selected)
				{
					treeListView1.Items[i].Checked = true;
				}
				if (treeListView1.Items[i].Items != null)
				{
					for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
					{
						if (treeListView1.Items[i].Items[j].Selected)
						{
							treeListView1.Items[i].Items[j].Checked = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the handler above, clearing Checked on selected rows at both levels.
		/// </summary>
		private void menuUnChecked_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < treeListView1.Items.Count; i++)
			{
				if (treeListView1.Items[i].Selected)
				{
					treeListView1.Items[i].Checked = false;
				}
				if (treeListView1.Items[i].Items != null)
				{
					for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
					{
						if (treeListView1.Items[i].Items[j].Selected)
						{
							treeListView1.Items[i].Items[j].Checked = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// A selected parent pushes the value to all its children. A selected child under an
		/// unselected parent still gets the value on its own, through the second loop.
		/// </summary>
		private void menuSetVirtualNum_Click(object sender, EventArgs e)
		{
			DlgSetVirtualNum d = new DlgSetVirtualNum();
			if (d.ShowDialog(this).Equals(DialogResult.OK))
			{
				for (int i = 0; i < treeListView1.Items.Count; i++)
				{
					if (treeListView1.Items[i].Selected)
					{
						treeListView1.Items[i].SubItems[4].Text = d.VirtualNum.ToString();
						if (treeListView1.Items[i].Items != null)
						{
							for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
							{
								treeListView1.Items[i].Items[j].SubItems[4].Text = d.VirtualNum.ToString();
							}
						}
					}
					if (treeListView1.Items[i].Items != null)
					{
						for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
						{
							if (treeListView1.Items[i].Items[j].Selected)
							{
								treeListView1.Items[i].Items[j].SubItems[4].Text = d.VirtualNum.ToString();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 设置剔除未发货订单锁定的库存
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkLockWaitPay_CheckedChanged(object sender, EventArgs e)
		{
			// Unlike the other setting checkboxes, this one also reloads the stock list after
			// sending the setting.
			SetSetting("LockWaitPay", chkLockWaitPay.Checked ? "1" : "0");
			GetStockList();
		}

		/// <summary>
		/// 设置库存实时同步的记录
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkIgnoreVirtual_CheckedChanged(object sender, EventArgs e)
		{
			SetSetting("IgnoreVirtual", chkIgnoreVirtual.Checked ? "1" : "0");
		}

		/// <summary>
		/// 设置自动上架
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkAutoOnsale_CheckedChanged(object sender, EventArgs e)
		{
			SetSetting("TBAutoPublish", chkAutoOnsale.Checked ? "1" : "0");
		}

		private void treeListView1_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The click event carries no item, so the row under the pointer is remembered here for
		/// treeListView1_MouseClick.
		/// </summary>
		private void treeListView1_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
		{
			lastMouseHoverRow = e.Item;
		}

		private void treeListView1_MouseClick(object sender, MouseEventArgs e)
		{
			// Every click first hides the editor; it reappears only when the click lands inside
			// column 4 of the hovered row.
			txtVirtualNum.Visible = false;
			if (lastMouseHoverRow != null)
			{
				if (IsClickedCell(lastMouseHoverRow.Index, 4, e))
				{
					Rectangle rect = treeListView1.GetSubItemRect(lastMouseHoverRow.Index, 4);
					txtVirtualNum.Visible = true;
					txtVirtualNum.Left = rect.Left + 2;
					// GetSubItemRect is relative to the list, so the list's Top is added to place
					// the editor in the parent's coordinates.
					txtVirtualNum.Top = treeListView1.Top + rect.Top + 2;
					txtVirtualNum.Width = rect.Width;
					txtVirtualNum.Text = lastMouseHoverRow.SubItems[4].Text;
					// The row is stored in the editor's Tag so the Leave and Enter handlers know
					// where to write the value.
					txtVirtualNum.Tag = lastMouseHoverRow;
					txtVirtualNum.Focus();
					txtVirtualNum.SelectAll();
					Utility.WriteLine(lastMouseHoverRow.Tag);
				}
				else if (IsClickedCell(lastMouseHoverRow.Index, 5, e))
				{
					// The trade dialog opens only for a positive column 5 value. A top-level
					// Product row is queried only when it has no children. A child row carries its
					// Product on column 5's Tag and a string key on its own Tag; that key is
					// passed as the third argument in SKU mode and as the second otherwise.
					if (Utility.ParseDouble(lastMouseHoverRow.SubItems[5].Text) > 0)
					{
						List<TopOrderStock> lockItems = null;
						bool enableSku = Utility.EnableSkuMode;
						if (lastMouseHoverRow.Tag is Product)
						{
							Product p = lastMouseHoverRow.Tag as Product;
							if (((TreeListViewItem)lastMouseHoverRow).Items.Count <= 0)
							{
								lockItems = GetLockStockList(p.ItemId, null, null, false, enableSku);
							}
						}
						else if (lastMouseHoverRow.SubItems[5].Tag is Product)
						{
							Product p = lastMouseHoverRow.SubItems[5].Tag as Product;
							if (enableSku)
							{
								lockItems = GetLockStockList(p.ItemId, null, lastMouseHoverRow.Tag as string, p.SkuItems.Count == 1, enableSku);
							}
							else
							{
								List<string> skuProp = Utility.TileSaleProps(p, 1);
								lockItems = GetLockStockList(p.ItemId, lastMouseHoverRow.Tag as string, null, skuProp.Count == 1, enableSku);
							}
						}

						if (lockItems != null && lockItems.Count > 0)
						{
							new DlgLockedTrade() { Trades = lockItems }.ShowDialog(this);
						}
					}
				}
				// Clearing the row stops a later click, made without a fresh hover, from reusing a
				// stale row.
				lastMouseHoverRow = null;
			}
		}

		/// <summary>
		/// The bounds are strict, so a click exactly on the cell border does not count. With X=100
		/// and Width=50, only e.X from 101 to 149 qualifies.
		/// </summary>
		private bool IsClickedCell(int rowIndex, int colIndex, MouseEventArgs e)
		{
			Rectangle rect = treeListView1.GetSubItemRect(rowIndex, colIndex);
			Utility.WriteLine("ItemRect({0}):{1},{2}", lastMouseHoverRow.Index, rect.X, rect.Y);
			if (e.X > rect.X && e.X < rect.X + rect.Width
				&& e.Y > rect.Y && e.Y < rect.Y + rect.Height)
			{
				return true;
			}
			return false;
		}

		private void txtVirtualNum_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode.Equals(Keys.Escape))
			{
				txtVirtualNum.Visible = false;
			}
		}

		private void txtVirtualNum_Leave(object sender, EventArgs e)
		{
			// A null Tag means the editor was never opened. A failed validation returns focus to
			// the editor so the edit cannot be left with an invalid value.
			if (txtVirtualNum.Tag != null)
			{
				if (txtVirtualNum.Validate())
				{
					TreeListViewItem lvi = txtVirtualNum.Tag as TreeListViewItem;
					lvi.SubItems[4].Text = txtVirtualNum.Text;
					if (lvi.Items.Count > 0)
					{
						// A parent's new value is copied to its direct children, keeping them in
						// step as the bulk menu does.
						CopyVirtualNumToChildItems(lvi.Items, lvi.SubItems[4].Text);
					}
					txtVirtualNum.Visible = false;
				}
				else
				{
					txtVirtualNum.Focus();
					txtVirtualNum.SelectAll();
				}
			}
		}

		/// <summary>
		/// Enter commits exactly as leaving the editor does.
		/// </summary>
		private void txtVirtualNum_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar.Equals('\r'))
			{
				#region Enter
				if (txtVirtualNum.Validate())
				{
					TreeListViewItem lvi = txtVirtualNum.Tag as TreeListViewItem;
					lvi.SubItems[4].Text = txtVirtualNum.Text;
					if (lvi.Items.Count > 0)
					{
						CopyVirtualNumToChildItems(lvi.Items, lvi.SubItems[4].Text);
					}
					txtVirtualNum.Visible = false;
				}
				else
				{
					txtVirtualNum.Focus();
					txtVirtualNum.SelectAll();
				} 
				#endregion
				// Clearing KeyChar consumes the Enter key so the text box does not process it any
				// further.
				e.KeyChar = '\0';
			}
		}

		/// <summary>
		/// Only the items in the given collection are updated; deeper levels are not visited.
		/// </summary>
		private void CopyVirtualNumToChildItems(TreeListViewItemCollection treeListViewItemCollection, string virtualNum)
		{
			foreach (TreeListViewItem item in treeListViewItemCollection)
			{
				item.SubItems[4].Text = virtualNum;
			}
		}

		private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
		{
			// Image index 1 is shown for an expanded node and 0 for a collapsed one, matching
			// treeView1_AfterCollapse.
			e.Node.ImageIndex = 1;
		}

		private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			e.Node.ImageIndex = 0;
		}

		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Utility.WriteLine(e.Node.Text + " is selected");
			if (!e.Node.IsExpanded)
			{
				e.Node.Expand();
			}
			// Each node's Tag must hold a boxed int category id. Selecting the current category
			// again only expands the node and skips the rebind.
			int cid = (int)e.Node.Tag;
			if (cid != currentCategoryId)
			{
				currentCategoryId = cid;
				bindList();
				// The list is rebuilt from the stockList already held rather than fetched again.
				bindStockList(stockList);
			}
		}
		private void ddlWareHouse_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// The first character of each item's text serves as its check mark, and Substring(1)
			// swaps only that character: "√Main" becomes "□Main" and back.
			if (e.ClickedItem.Text.StartsWith("√"))
			{
				e.ClickedItem.Text = "□" + e.ClickedItem.Text.Substring(1);
			}
			else
			{
				e.ClickedItem.Text = "√" + e.ClickedItem.Text.Substring(1);
			}

			bindStockList(stockList);
		}
		private void btnExportToExcel_Click(object sender, EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "Excel文件|*.xls;*.xlsx";
			sfd.AddExtension = true;
			sfd.DefaultExt = ".xls";
			sfd.FileName = "手动同步库存_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
			sfd.CheckPathExists = true;
			if (sfd.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
			{
				string file = sfd.FileName;
				// The empty workbook resource is written to the chosen path first; if that fails,
				// nothing is exported.
				if (Utility.SaveResourceToFile(Resources.oledb_empty, file))
				{
					sfd.Dispose();
					DataSet ds = new DataSet();
					ds.Tables.Add("销售统计");
					for (int i = 0; i < treeListView1.Columns.Count; i++)
					{
						// Columns 3 to 5 are typed double and filled through ParseDouble, while
						// all other columns stay text.
						if (i >= 3 && i <= 5)
						{
							ds.Tables[0].Columns.Add(treeListView1.Columns[i].Text, typeof(double));
						}
						else
						{
							ds.Tables[0].Columns.Add(treeListView1.Columns[i].Text);
						}
					}
					for (int i = 0; i < treeListView1.Items.Count; i++)
					{
						object[] row = new object[treeListView1.Columns.Count];
						for (int j = 0; j < treeListView1.Columns.Count; j++)
						{
							if (j >= 3 && j <= 5)
							{
								row[j] = Utility.ParseDouble(treeListView1.Items[i].SubItems[j].Text);
							}
							else
							{
								row[j] = treeListView1.Items[i].SubItems[j].Text;
							}
						}
						ds.Tables[0].Rows.Add(row);
						if (treeListView1.Items[i].Items.Count > 0)
						{
							for (int k = 0; k < treeListView1.Items[i].Items.Count; k++)
							{
								object[] storeRow = new object[treeListView1.Columns.Count];
								for (int m = 0; m < treeListView1.Columns.Count; m++)
								{
									if (m >= 3 && m <= 5)
									{
										storeRow[m] = Utility.ParseDouble(treeListView1.Items[i].Items[k].SubItems[m].Text);
									}
									else
									{
										Product p = treeListView1.Items[i].Tag as Product;
										// In a child row, column 1 takes the parent's text when
										// the parent Product is missing or has no SKU items;
										// otherwise it keeps the child's own text.
										if (m == 1 && (p == null || p.SkuItems == null || p.SkuItems.Count <= 0))
										{
											storeRow[m] = treeListView1.Items[i].SubItems[m].Text;
										}
										else
										{
											storeRow[m] = treeListView1.Items[i].Items[k].SubItems[m].Text;
										}
									}
								}
								ds.Tables[0].Rows.Add(storeRow);
							}
						}
					}

					try
					{
						ExcelManager.ExportExcelWithMyXls(ds, file);
						MessageBox.Show("导出成功！");
					}
					catch (Exception ex)
					{
						MessageBox.Show("导出失败：" + ex.Message);
					}
					finally
					{
						// The DataSet is disposed whether or not the export succeeded.
						ds.Dispose();
					}
				}
			}
		}

		private void chkAllShops_CheckedChanged(object sender, EventArgs e)
		{
			// Every control in pnlShops is treated as a CheckBox and set to match the "all shops"
			// box.
			for (int i = 0; i < pnlShops.Controls.Count; i++)
			{
				CheckBox c = pnlShops.Controls[i] as CheckBox;
				c.Checked = chkAllShops.Checked;
			}
		}

		#region Environment

		/// <summary>
		/// Releases the designer-created components when disposing, then lets the base form clean
		/// up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
