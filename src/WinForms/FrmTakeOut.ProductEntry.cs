/*
 * Handles product entry on the outbound stock form. It shows the print menu items that settings
 * enable and lets the user pick products into the grid through a keyword box and candidate list
 * that float over the first column. It keeps each row's amount, tax rate and tax-inclusive
 * subtotal consistent, and totals quantity, money, tax and weight. The handlers share fields:
 * setupTime and txtKeywordEnterTime suppress events that arrive too soon, changedItems records
 * edits, and total and allmoney hold the last sums. SumMoney is rerun after row changes, and
 * btnOK_Click copies the form fields and allmoney into a StockForm that a BackgroundWorker adds or
 * modifies.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;
using LORLARA.MMS.Components.Enumerations;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 出库单界面
    /// </summary>		
    public partial class FrmTakeOut : BasicForm
    {
        /// <summary>
        /// 根据开启的物流服务将对应的菜单显示出来
        /// </summary>
        private void BindElogisticsItem()
        {
            //所有的打印菜单都隐藏,只显示"快递打印"
            foreach (ToolStripItem controlItem in menuPrint.Items)
            {
                // Hides every item whose name starts with menuPrint except menuPrintExpress, so
                // the passes below only have to turn on what settings enable; items with other
                // names are left as they are.
                if (controlItem.Name.StartsWith("menuPrint")
                    && !controlItem.Name.Equals("menuPrintExpress"))
                {
                    controlItem.Visible = false;
                }
            }

            // The per-carrier flags are applied only when at least one is set; with none set,
            // every prefixed item stays hidden from the first loop. When any is set, each listed
            // item takes its own flag, so a false flag keeps its item hidden.
            if (UserSetting.YundaELogistics || UserSetting.SFELogistics || UserSetting.YTOELogistics
                || UserSetting.STOELogistics || UserSetting.HTKYELogistics || UserSetting.UCELogistics || UserSetting.ZTOELogistics || UserSetting.KYSYELogistics
                //京东
                || UserSetting.JDELogistics)
            {
                menuPrintYUNDA.Visible = UserSetting.YundaELogistics;
                menuPrintSF.Visible = UserSetting.SFELogistics;
                menuPrintYTO.Visible = UserSetting.YTOELogistics;
                menuPrintSTO.Visible = UserSetting.STOELogistics;
                menuPrintHTKY.Visible = UserSetting.HTKYELogistics;
                menuPrintUC.Visible = UserSetting.UCELogistics;
                menuPrintZTO.Visible = UserSetting.ZTOELogistics;
                menuPrintKYSY.Visible = UserSetting.KYSYELogistics;
                menuPrintJDKD.Visible = UserSetting.JDELogistics;
            }

            //万里牛
            String wlb = UserSetting.WlbELogistics;
            // Each string setting below is read from the user setting first and falls back to the
            // system setting of the same key when it is null or empty.
            if (string.IsNullOrEmpty(wlb)) wlb = AppCache.GetSystemSettingValue("WlbELogistics", string.Empty);
            // A value of one character or less leaves the menu unchanged. Otherwise each prefixed
            // item's name with "menuPrint" removed (menuPrintXYZ gives XYZ) is checked against the
            // setting with Utility.ExistsString and shown on a match.
            if (wlb.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(wlb, name))
                        {
                            // These passes only ever set Visible to true, so an item turned on by
                            // a flag or an earlier setting is never hidden again by a later pass.
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //jdAlpha
            String jdalpha = UserSetting.JdAlphaELogistics;
            // Same rule as the pass above for this key: system fallback, ignored when shorter than
            // two characters, and each matching name suffix is made visible.
            if (string.IsNullOrEmpty(jdalpha)) jdalpha = AppCache.GetSystemSettingValue("JdAlphaELogistics", string.Empty);
            if (jdalpha.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(jdalpha, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //pdd
            String pdd = UserSetting.PDDELogistics;
            if (string.IsNullOrEmpty(pdd)) pdd = AppCache.GetSystemSettingValue("PDDELogistics", string.Empty);
            if (pdd.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(pdd, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //得邦
            String dy = UserSetting.DYELogistics;
            if (string.IsNullOrEmpty(dy)) dy = AppCache.GetSystemSettingValue("DYELogistics", string.Empty);
            if (dy.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(dy, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //凯叔
            String kse = UserSetting.KSELogistics;
            if (string.IsNullOrEmpty(kse)) kse = AppCache.GetSystemSettingValue("KSELogistics", string.Empty);
            if (kse.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(kse, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //新邦恒成
            String hse = UserSetting.HSELogistics;
            if (string.IsNullOrEmpty(hse)) hse = AppCache.GetSystemSettingValue("HSELogistics", string.Empty);
            if (hse.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(hse, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
            //安能
            String ale = UserSetting.ALELogistics;
            // Last pass; after it, the prefixed items shown are those enabled by a flag or named
            // in a setting, while menuPrintExpress keeps whatever visibility it already had.
            if (string.IsNullOrEmpty(ale)) ale = AppCache.GetSystemSettingValue("ALELogistics", string.Empty);
            if (ale.Length > 1)
            {
                foreach (ToolStripItem controlItem in menuPrint.Items)
                {
                    if (controlItem.Name.StartsWith("menuPrint")
                        && !controlItem.Name.Equals("menuPrintExpress"))
                    {
                        var name = controlItem.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(ale, name))
                        {
                            controlItem.Visible = true;
                        }
                    }
                }
            }
        }
        private void FrmTakeOut_Load(object sender, System.EventArgs e)
        {
            Utility.WriteLine("FrmTakeOut_Load");
            // setupTime is stamped before BindData so that grdProducts_CellEnter ignores
            // cell-enter events arriving during the next second instead of opening the product
            // search overlay.
            setupTime = AppCache.SystemTime;
            BindData();
            grdProducts.ClearSelection();

            // Clearing the grid selection and then activating cmbCompany starts focus on the
            // company field rather than in a grid cell.
            this.ActiveControl = cmbCompany;
        }

        private void grdProducts_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellLeave");
        }

        private void grdProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellClick");
            // Header clicks carry a RowIndex of -1, so they and any out-of-range index are
            // ignored.
            if (e.RowIndex < 0 || e.RowIndex >= grdProducts.Rows.Count)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                // Clicking column 9 deletes the row, except for the grid's new-row placeholder and
                // when the form is read-only.
                case 9:
                    if (!grdProducts.Rows[e.RowIndex].IsNewRow && !ReadOnly)
                    {
                        // EndEdit commits any pending edit before the row is removed, and SumMoney
                        // then recomputes the totals without it.
                        grdProducts.EndEdit();
                        grdProducts.Rows.RemoveAt(e.RowIndex);
                        changedItems = true;
                        SumMoney();
                    }
                    break;
                case 1:
                case 3:
                    // Column 1 or 3 clicks open a dialog only when cell 1 has a Tag, which the
                    // rest of this code uses for the row's per-SKU quantity dictionary; rows
                    // without one open nothing.
                    if (grdProducts.Rows[e.RowIndex].Cells[1].Tag != null)
                    {
                        Product pItem = grdProducts.Rows[e.RowIndex].Tag as Product;
                        // Utility.EnableSkuMode picks the SKU dialog, otherwise the spec-props
                        // dialog; both get the Product held in the row Tag.
                        if (Utility.EnableSkuMode)
                        {
                            ShowSkusDialog(pItem);
                        }
                        else
                        {
                            ShowPropsDialog(pItem);
                        }
                        // The floating keyword panel and candidate list are hidden so they do not
                        // stay over the grid after the dialog.
                        pnlProductCell.Visible = false;
                        pnlSearchBox.Visible = false;
                    }
                    break;
                default:
                    break;
            }
        }
        private void grdProducts_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // A read-only grid never shows the search overlay.
            if (grdProducts.ReadOnly
                || (AppCache.SystemTime - setupTime).TotalMilliseconds <= 1000)
            {
                //缓存1秒钟表格更新通知，避免表格还没初始化，就接到cellenter通知，自动跳入编辑状态
                return;
            }

            // Entering column 0 places pnlProductCell over the cell with the same left and width,
            // adding panel1.Height to the cell's top because the rectangle is measured in grid
            // coordinates; the candidate list goes directly below it.
            if (e.ColumnIndex == 0)
            {
                System.Drawing.Rectangle rectangle = grdProducts.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                pnlProductCell.Left = rectangle.Left;
                pnlProductCell.Top = rectangle.Top + panel1.Height;
                pnlProductCell.Width = rectangle.Width;

                pnlProductCell.Visible = true;

                pnlSearchBox.Left = pnlProductCell.Left;
                pnlSearchBox.Top = pnlProductCell.Top + pnlProductCell.Height;

                // The candidate list is shown only if the last search left items in it.
                if (listView1.Items.Count > 0)
                {
                    pnlSearchBox.Visible = true;
                }
                else
                {
                    pnlSearchBox.Visible = false;
                }

                // A row with a Product Tag prefills the keyword with cell 0's text, a new row
                // starts empty; because that text equals the current cell value,
                // txtKeyword_TextChanged skips searching for it.
                if (grdProducts.Rows[e.RowIndex].Tag != null)
                {
                    txtKeyword.Text = grdProducts.Rows[e.RowIndex].Cells[0].Value.ToString();
                }
                else
                {
                    txtKeyword.Text = "";
                }
                // SelectAll after Focus means the first keystroke replaces the prefilled text.
                txtKeyword.Focus();
                txtKeyword.SelectAll();
            }
            else if (pnlProductCell.Visible)
            {
                // Entering any other column closes the overlay if it is open.
                pnlProductCell.Visible = false;
                pnlSearchBox.Visible = false;
            }
        }

        private void grdProducts_Leave(object sender, System.EventArgs e)
        {
            Utility.WriteLine("grdProducts_Leave");
        }

        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_TextChanged");

            // No search runs while the keyword equals the current cell's text, which is the case
            // right after grdProducts_CellEnter prefills it; any other change calls refreshList.
            if (grdProducts.CurrentCell != null &&
                grdProducts.CurrentCell.Value != null &&
                grdProducts.CurrentCell.Value.ToString().Equals(txtKeyword.Text))
            {
                return;
            }

            refreshList();
        }

        private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Utility.WriteLine("listView1_PreviewKeyDown:" + e.KeyCode + "," + (int)e.KeyCode);
            // Enter on the candidate list pushes the selected product into the grid; other keys
            // are left to the list.
            if (e.KeyCode == Keys.Enter)
            {
                if (listView1.SelectedIndices.Count > 0)
                {
                    PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
                }
            }
        }


        private void grdProducts_Scroll(object sender, ScrollEventArgs e)
        {
            Utility.WriteLine("grdProducts_Scroll");
            // The overlay was positioned from the cell rectangle when the cell was entered, so
            // after a scroll it would sit over the wrong cell; it is hidden instead.
            if (pnlProductCell.Visible)
            {
                pnlProductCell.Visible = false;
                pnlSearchBox.Visible = false;
            }
        }

        protected virtual void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Resets the printed counter and sets DialogResult to Cancel, which closes the form
            // when it was shown modally; being protected virtual, a derived form can replace this.
            printed = 0;
            this.DialogResult = DialogResult.Cancel;
        }
        private void txtKeyword_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Enter");
            // Reruns the TextChanged check so entering the box refreshes the candidates, then
            // stamps txtKeywordEnterTime, which txtKeyword_Leave uses to ignore a leave that
            // follows within 100 ms.
            txtKeyword_TextChanged(sender, e);
            txtKeywordEnterTime = AppCache.SystemTime;
        }

        private void listView1_Click(object sender, EventArgs e)
        {
            Utility.WriteLine("listView1_Click");
            if (listView1.SelectedIndices.Count > 0)
            {
                // A click pushes the selected candidate the same way Enter does in
                // listView1_PreviewKeyDown.
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.WriteLine("txtKeyword_KeyDown:" + e.KeyCode);
            // Down arrow moves focus into the list with its first item selected so the user can
            // choose with arrows and Enter; with an empty list it does nothing.
            if (e.KeyCode.Equals(Keys.Down))
            {
                if (listView1.Items.Count > 0)
                {
                    this.ActiveControl = listView1;
                    listView1.Items[0].Selected = true;
                    pnlSearchBox.Visible = true;
                    listView1.Focus();
                }
            }
            else if (e.KeyCode.Equals(Keys.Enter) && listView1.Items.Count == 1 && txtKeyword.Text.Trim().Length > 0)
            {
                // Enter acts only when exactly one candidate remains and the trimmed keyword is
                // not blank; the keyword is then compared with that candidate as a barcode.
                Product pItem = listView1.Items[0].Tag as Product;
                // Both sides are lowercased before Utility.MatchBarcode, so product barcode
                // matching ignores letter case.
                if (Utility.MatchBarcode(pItem.Barcode.ToLower(), txtKeyword.Text.Trim().ToLower()))
                {
                    txtKeyword.Text = string.Empty;
                    pnlSearchBox.Visible = false;
                    Utility.PlayNotifySound();
                    bool isUpdated = false;
                    // A product without variants (no SkuItems in SKU mode, no SpecProps otherwise)
                    // is merged into the first existing row of the same ItemId by adding 1 to its
                    // quantity in cell 3, e.g. 4 becomes 5.
                    if ((Utility.EnableSkuMode && pItem.SkuItems == null) || (!Utility.EnableSkuMode && string.IsNullOrEmpty(pItem.SpecProps)))
                    {
                        //出库时将数量加1
                        for (int i = 0; i < grdProducts.Rows.Count; i++)
                        {
                            Product item = grdProducts.Rows[i].Tag as Product;
                            if (item != null && item.ItemId == pItem.ItemId)
                            {
                                // Writing cell 3 raises grdProducts_CellValueChanged, which
                                // recomputes that row's amount and subtotal and then the totals.
                                grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                isUpdated = true;
                                break;
                            }
                        }
                    }
                    // A product with variants, or one that has no row yet, is added through
                    // PushProudctToRow.
                    if (!isUpdated)
                    {
                        PushProudctToRow(pItem);
                    }
                }
                else if (pItem.SkuItems != null)
                {
                    // When the keyword is not the product barcode but the product has SKUs, it is
                    // looked up as a SKU barcode; with no match the keyword and the rows stay
                    // untouched.
                    SkuItem skuItem = AppCache.FindSkuByBarcode(pItem.SkuItems, txtKeyword.Text.Trim());
                    if (skuItem != null)
                    {
                        txtKeyword.Text = string.Empty;
                        pnlSearchBox.Visible = false;
                        Utility.PlayNotifySound();
                        bool isUpdated = false;
                        // Looks for a row of the same item whose SKU dictionary in cell 1's Tag
                        // already holds this SKU code; a row of the same item without that code is
                        // not used.
                        for (int i = 0; i < grdProducts.Rows.Count; i++)
                        {
                            Product item = grdProducts.Rows[i].Tag as Product;
                            if (item != null && item.ItemId == pItem.ItemId)
                            {
                                Dictionary<string, double> skuValues = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                                if (skuValues != null && skuValues.ContainsKey(skuItem.SkuCode))
                                {
                                    // A count of 2 for the code becomes 3; the cell 1 text and
                                    // tooltip are rebuilt from the dictionary, and the row
                                    // quantity in cell 3 also rises by 1.
                                    skuValues[skuItem.SkuCode] += 1;
                                    grdProducts.Rows[i].Cells[1].Value = BuildSalePropsText(pItem.SkuItems, skuValues, pItem.Unit);
                                    grdProducts.Rows[i].Cells[1].ToolTipText = grdProducts.Rows[i].Cells[1].Value as string;
                                    grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                    isUpdated = true;
                                    break;
                                }
                            }
                        }
                        // With no matching row, a new row is added holding a one-entry dictionary
                        // of this SKU with a count of 1.
                        if (!isUpdated)
                        {//新增的行
                            bool isReadCost = false;
                            // For IU (库存报废), the SKU cost replaces the price
                            // when CheckOperation for STOCKFROM_PRICE returns false. Otherwise
                            // Price2 is used for wholesale and Price1 for the rest.
                            if (formType.Equals(FormType.IU))
                            {
                                isReadCost = !Utility.CheckOperation((int)EnumOperation.STOCKFROM_PRICE);
                            }

                            Dictionary<string, double> skuNums2 = new Dictionary<string, double>();
                            skuNums2[skuItem.SkuCode] = 1;
                            // The chosen value is passed twice to PushStockFormItem, e.g. a Price2
                            // of 8 with wholesale ticked gives 8 for both; when isReadCost is set,
                            // the SKU Cost is passed for both instead.
                            double price = skuItem.Price1;
                            if (chkWholesale.Checked)
                            {
                                price = skuItem.Price2;
                            }
                            PushStockFormItem(pItem, 1, isReadCost ? skuItem.Cost : price, isReadCost ? skuItem.Cost : price, skuNums2, BuildSalePropsText(pItem.SkuItems, skuNums2, pItem.Unit));
                        }
                    }
                }
            }
        }

        private void txtKeyword_Leave(object sender, System.EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Leave, listView1.Focused:" + listView1.Focused);
            if ((AppCache.SystemTime - txtKeywordEnterTime).TotalMilliseconds <= 100)
            {
                ///listView1.Click会触发该事件, 此时，listView1.Focused为false,在这里加个判断，如果Enter事件刚发生完，聚焦回到txtKeyword
                txtKeyword.Focus();
                return;
            }
            // Otherwise the list is hidden unless focus moved into the list itself, as after the
            // Down arrow in txtKeyword_KeyDown.
            if (!listView1.Focused)
            {
                pnlSearchBox.Visible = false;
            }
        }

        private void listView1_Leave(object sender, System.EventArgs e)
        {
            Utility.WriteLine("listView1_Leave");
            // Leaving the candidate list always hides it.
            pnlSearchBox.Visible = false;
        }

        private void grdProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row changes (RowIndex -1) are ignored.
            if (e.RowIndex < 0) return;
            Utility.WriteLine("grdProducts_CellValueChanged：" + e.ColumnIndex); ;

            // Only quantity (3), price (4), tax rate (6) and tax-inclusive subtotal (7) drive
            // recalculation; changes in other columns do nothing here.
            if (e.ColumnIndex == 3 || e.ColumnIndex == 4 || e.ColumnIndex == 6 || e.ColumnIndex == 7)
            {
                // The handler detaches itself while it writes cells 5, 6 and 7 so those writes do
                // not re-enter it, and reattaches at the end.
                this.grdProducts.CellValueChanged -= new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);

                // CheckCellNum normalises the edited cell: invalid text becomes 0 with error text,
                // and SumMoney skips a row whose quantity or price carries such text.
                CheckCellNum(grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex]);

                //计算金额
                double quantity = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[3].Value.ToString());
                double price = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[4].Value.ToString());
                // The amount is stored unrounded here; SumMoney rewrites it rounded to two places.
                double amount = quantity * price;
                grdProducts.Rows[e.RowIndex].Cells[5].Value = amount;

                double taxrate = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[6].Value.ToString());
                double subtotal = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[7].Value.ToString());
                if (e.ColumnIndex == 7)
                {//当编辑含税小计时，如果数量不为0，反向计算税率，并且数量不变
                    if (Math.Abs(amount) > 0)
                    {
                        // The rate is a multiplier: quantity 2 at price 50 gives an amount of 100,
                        // and entering a subtotal of 113 sets the rate to 1.13, rounded to three
                        // places; a zero amount sets the rate to 1.
                        taxrate = Math.Round(subtotal / amount, 3);
                    }
                    else
                    {
                        taxrate = 1;
                    }
                    grdProducts.Rows[e.RowIndex].Cells[6].Value = taxrate;
                }
                else
                {//否则，反向计算含税小计
                    // Quantity 3 at 9.99 gives 29.97, and a rate of 1.13 gives 33.8661, stored as
                    // 33.87.
                    subtotal = Math.Round(taxrate * amount, 2);
                    grdProducts.Rows[e.RowIndex].Cells[7].Value = subtotal;
                }

                SumMoney();

                // changedItems is set for every recalculated edit, as it is for a row removal in
                // grdProducts_CellClick.
                changedItems = true;
                this.grdProducts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            }
        }


        private bool CheckCellNum(DataGridViewCell cell)
        {
            // A null cell becomes 0 and counts as valid, leaving any existing error text in place.
            if (cell.Value == null)
            {
                cell.Value = 0;
            }
            else
            {
                // The pattern takes an optional sign, digits, an optional point and at least one
                // final digit: "12", "-0.5" and ".5" pass, while "5.", "1e3", "1,000" and blank
                // text fail.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^([+-]?)[0-9]*\\.?[0-9]+$");
                if (!r.IsMatch(cell.Value.ToString()))
                {
                    cell.ErrorText = "格式错误";
                    cell.Value = 0;
                    return false;
                }
                else
                {
                    // A valid value is stored back as a double so the cell holds a number rather
                    // than text, and its error text is cleared.
                    cell.Value = double.Parse(cell.Value.ToString());
                    cell.ErrorText = string.Empty;
                }
            }

            return true;
        }

        /// <summary>
        /// 计算数量和总金额
        /// </summary>
        private void SumMoney()
        {
            // total and allmoney are rebuilt from scratch on each call, so repeated calls never
            // accumulate.
            total = 0;
            allmoney = 0;

            double weight = 0;//计算总重量
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                // A row counts only when cell 0 has a value and neither quantity nor price carries
                // error text from CheckCellNum, so a row with bad input adds nothing to quantity,
                // money or weight.
                if (grdProducts.Rows[i].Cells[0].Value != null
                    && grdProducts.Rows[i].Cells[3].ErrorText == string.Empty
                    && grdProducts.Rows[i].Cells[4].ErrorText == string.Empty)
                {
                    double quantity = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                    double price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());
                    // Cell 5 is rewritten rounded to two places, e.g. 3 × 0.333 gives 0.999,
                    // stored as 1.
                    double amount = Math.Round(quantity * price, 2);
                    grdProducts.Rows[i].Cells[5].Value = amount;

                    double taxRate = Utility.ParseDouble(grdProducts.Rows[i].Cells[6].Value.ToString());
                    double subtotal = Utility.ParseDouble(grdProducts.Rows[i].Cells[7].Value.ToString());
                    // Cell 8 receives the tax part of the subtotal at the form-level percentage,
                    // e.g. a subtotal of 113 at 13 gives 14.69; it is 0 when the tax box is hidden
                    // or fails validation.
                    if (txtTaxRate.Visible && txtTaxRate.Validate())
                    {
                        grdProducts.Rows[i].Cells[8].Value = Math.Round(subtotal * Utility.ParseDouble(txtTaxRate.Text) * 0.01, 3);
                    }
                    else
                    {
                        grdProducts.Rows[i].Cells[8].Value = 0d;
                    }

                    //如果是sku级的包裹，sku有重量时以sku重量为准
                    Product product = grdProducts.Rows[i].Tag as Product;
                    // Rows without a SKU dictionary weigh quantity times product weight; otherwise
                    // each positive SKU count is weighed separately, by the SKU's own weight in
                    // SKU mode when that is above 0 and by product weight in every other case.
                    if (product != null)
                    {
                        if (grdProducts.Rows[i].Cells[1].Tag == null)
                        {
                            weight += quantity * product.Weight;
                        }
                        else
                        {
                            Dictionary<string, double> skuValues = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                            foreach (string skuCode in skuValues.Keys)
                            {
                                // Zero or negative SKU counts add no weight.
                                if (skuValues[skuCode] <= 0) continue;

                                if (Utility.EnableSkuMode)
                                {
                                    SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, skuCode);
                                    if (skuItem != null && skuItem.Weight > 0)
                                    {
                                        weight += skuValues[skuCode] * skuItem.Weight;
                                    }
                                    else
                                    {
                                        weight += skuValues[skuCode] * product.Weight;
                                    }
                                }
                                else
                                {
                                    weight += skuValues[skuCode] * product.Weight;
                                }
                            }
                        }
                    }

                    total += quantity;
                    // Money sums the tax-inclusive subtotals from cell 7, not the amounts in cell
                    // 5.
                    allmoney += subtotal;
                }
            }

            double freight = 0;
            // Freight is added and discount subtracted only when their text boxes validate;
            // otherwise each counts as 0.
            if (txtFreight.Validate(false))
            {
                freight = Utility.ParseDouble(txtFreight.Text);
            }
            allmoney += freight;

            double discount = 0;
            if (txtDiscount.Validate(false))
            {
                discount = Utility.ParseDouble(txtDiscount.Text);
            }
            allmoney -= discount;

            this.labTotal.Text = "合计数量=" + total;
            this.labMoney.Text = "合计金额=" + allmoney;

            double totalTax;
            if (txtTaxRate.Visible && txtTaxRate.Validate())
            {
                // Total tax applies the percentage to money after discount but without freight:
                // subtotals of 200, freight 10 and discount 20 give allmoney 190, and at 13 the
                // tax is 0.13 × 180 = 23.4. When the tax box is hidden or invalid the tax label
                // keeps its previous text.
                totalTax = Math.Round((Utility.ParseDouble(txtTaxRate.Text) / 100) * (allmoney - freight), 2);
                this.labTotalTax.Text = "合计税款=" + totalTax;
            }

            // Weight is shown only when positive and the tax box is hidden.
            if (weight > 0 && !txtTaxRate.Visible)
            {
                this.labWeight.Text = "重量=" + weight;
                this.labWeight.Visible = true;
            }
            else
            {
                this.labWeight.Visible = false;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            Utility.WriteLine("btnOK_Click");
            // Nothing is saved or shown as waiting when CheckData fails.
            if (!CheckData()) return;

            Utility.ShowWait(this, null);
            // A missing StockForm or one with an SBID of 0 or less is built anew here; otherwise
            // the loaded StockForm is updated in place.
            if (stockForm == null || stockForm.SBID <= 0)
            {//初始化单据信息
                stockForm = new StockForm();
                // The code is the form type name followed by the current system year and month as
                // yyyyMM; Month uses the same pattern taken from txtDate and parsed to an integer.
                stockForm.Code = formType.ToString() + AppCache.SystemTime.ToString("yyyyMM");
                stockForm.SBCID = (int)formType;
                stockForm.SBCName = Windows.Enumerations.EnumCollection.GetFormTypeName(formType);
                stockForm.OrganId = Utility.Ticket.OrganId;
                stockForm.TradeType = 1;
                stockForm.IOType = 2;
                stockForm.Month = Int32.Parse(txtDate.Value.ToString("yyyyMM"));
                stockForm.CreateDate = this.txtDate.Value;
                stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                stockForm.Company = cmbCompany.Text;
                stockForm.Master = txtMaster.Text;
                // For PR forms the note text goes to Reason, for every other type to Note.
                if (formType.Equals(FormType.PR))
                {
                    stockForm.Reason = txtNode.Text;
                }
                else
                {
                    stockForm.Note = txtNode.Text;
                }
                if (cmbOrigin.Visible)
                {
                    // An origin entry with a colon after its first character is split: text before
                    // it goes to Note1 and text after it to OrderSource, so "A:B" gives A and B
                    // and any third segment is dropped. Without such a colon, or with one only at
                    // the very start, both fields get the whole entry.
                    if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                    {
                        String[] vals = cmbOrigin.SelectedItem.ToString().Split(':');
                        stockForm.Note1 = vals[0];
                        stockForm.OrderSource = vals[1];
                    }
                    else
                    {
                        stockForm.Note1 = cmbOrigin.SelectedItem.ToString();
                        stockForm.OrderSource = stockForm.Note1;
                    }
                }
                else
                {
                    stockForm.Note1 = string.Empty;
                    stockForm.OrderSource = string.Empty;
                }

                stockForm.Money = allmoney;
                // The tax rate is stored as a fraction: entering 13 saves 0.13.
                stockForm.TaxRate = Utility.ParseDouble(txtTaxRate.Text) * 0.01;
                stockForm.Freight = Utility.ParseDouble(txtFreight.Text);
                stockForm.FreightCost = Utility.ParseDouble(txtFreightCost.Text);
                stockForm.LogisticsCompany = cmbLogisticsCompany.Text;
                stockForm.Discount = Utility.ParseDouble(txtDiscount.Text);
                stockForm.OperatorId = Utility.Ticket.UserId;

                // Items are taken from GetItems only after every header field has been set.
                stockForm.Items = GetItems();

                // The add request runs on a BackgroundWorker with stockForm as its argument, and
                // requestAddWorker_RunWorkerCompleted receives the outcome; this method returns
                // without waiting.
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestAddWorker_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                worker.RunWorkerAsync(stockForm);
            }
            else
            {//编辑单据信息
                // Code, type, organ, trade type, IO type and operator keep their loaded values;
                // only the editable fields are copied over.
                stockForm.Month = Int32.Parse(txtDate.Value.ToString("yyyyMM"));
                stockForm.CreateDate = this.txtDate.Value;
                // The warehouse is overwritten only when one is selected.
                if (cmbWareHouse.SelectedValue != null)
                {
                    stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                }
                stockForm.Company = cmbCompany.Text;
                stockForm.Master = txtMaster.Text;
                if (formType.Equals(FormType.PR))
                {
                    stockForm.Reason = txtNode.Text;
                }
                else
                {
                    stockForm.Note = txtNode.Text;
                }
                if (cmbOrigin.Visible)
                {
                    if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                    {
                        String[] vals = cmbOrigin.SelectedItem.ToString().Split(':');
                        stockForm.Note1 = vals[0];
                        stockForm.OrderSource = vals[1];
                    }
                    else
                    {
                        stockForm.Note1 = cmbOrigin.SelectedItem.ToString();
                        stockForm.OrderSource = stockForm.Note1;
                    }
                }
                else
                {
                    stockForm.Note1 = string.Empty;
                    stockForm.OrderSource = string.Empty;
                }

                stockForm.Money = allmoney;
                double newTaxRate = Utility.ParseDouble(txtTaxRate.Text) * 0.01;
                // A tax-rate change of more than 0.000001 marks changedItems even when no row was
                // edited.
                if (Math.Abs(newTaxRate - stockForm.TaxRate) > 0.000001)
                {
                    changedItems = true;
                }
                stockForm.TaxRate = newTaxRate;
                stockForm.Freight = Utility.ParseDouble(txtFreight.Text);
                stockForm.FreightCost = Utility.ParseDouble(txtFreightCost.Text);
                stockForm.LogisticsCompany = cmbLogisticsCompany.Text;
                stockForm.Discount = Utility.ParseDouble(txtDiscount.Text);

                stockForm.Items = GetItems();

                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestModifyWorker_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestModifyWorker_RunWorkerCompleted);
                worker.RunWorkerAsync(stockForm);
            }

            // The chosen warehouse is saved as the user's default right after the save starts,
            // before the worker reports its result.
            UserSetting.DefaultOutWarehouse = (int)cmbWareHouse.SelectedValue;
            UserSetting.SaveSettingValue("DefaultOutWarehouse", UserSetting.DefaultOutWarehouse);
        }
    }
}
