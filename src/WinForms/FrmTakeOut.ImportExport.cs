/*
 * Loads, exports and imports the detail lines of a stock-out form, and fills the form's company
 * and logistics lists. A detail request's JSON result becomes the form's item list and grid rows,
 * and the tax-total label is recomputed from the tax rate. Export writes the current items to an
 * Excel file through a DataSet. Import opens DlgImportExcel with two static handlers: one marks
 * bad cells in the preview grid, and the other turns each accepted row into a StockFormDetail. The
 * handlers share two static fields. ImportFromExcel(ref, int) must store priceType before the
 * dialog opens, and ImportItems is cleared before each dialog run and then filled row by row. A
 * background worker loads logistics companies into AppCache and rebinds their combo box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Net;
using System.Xml;
using System.Data.Common;

using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Properties;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using System.IO;
using LORLARA.MMS.Components.Enumerations;

namespace Evmenia.DranoNo.Windows.WinForms
{
    // 销售/零售/出库单据
    public partial class FrmTakeOut : BasicForm
    {
        /// <summary>
        /// Runs on the UI thread after the detail request finishes, and cancels the wait indicator
        /// before any error box is shown. An HTTP OK reply can still carry an error body, so the
        /// text is parsed for an error first. Only a reply with no error is bound to the grid. A
        /// non-OK status is turned into an error from the status code alone.
        /// </summary>
        private void requestDetailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
 			// The form may have closed while the request ran, so nothing on it is touched then.
 			if (this.IsDisposed) return;
            ResponseResult responseResult = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError responseError = null;
            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                responseError = Utility.ParseError(responseResult.Text);
                if (responseError == null)
                {
                    BindDetailList(responseResult.Text);
                }
                else
                {
                    Utility.ShowError(responseError);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(responseResult.Status));
            }
        }

        private void BindDetailList(string result)
        {
            // The JSON is deserialized into a new list and stored on stockForm before the grid is
            // bound, so the form's model and the grid show the same list.
            stockForm.Items = JsonConvert.DeserializeObject(result, typeof(List<StockFormDetail>)) as List<StockFormDetail>;
            this.BindGridViewItems(stockForm.Items);
        }

        private void txtTaxRate_Leave(object sender, EventArgs e)
        {
        }

        // 计算合计税款
        private void txtTaxRate_TextChanged(object sender, EventArgs e)
        {
            // A hidden tax-rate box means this form shows no tax, so the label is left as it is.
            if (!txtTaxRate.Visible)
            {
                return;
            }

            if (txtTaxRate.Validate())
            {
                // The rate is entered as a percent and applied to allmoney, then rounded to 2
                // places. For example, a rate of 13 and allmoney of 200 give 0.13 * 200 = 26,
                // shown as "合计税款=26".
                double temp = Math.Round(Utility.ParseDouble(txtTaxRate.Text) / 100.0 * allmoney, 2);
                labTotalTax.Text = "合计税款=" + temp;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the items currently in the grid, using the form's code in the default file
            // name.
            ExportToExcel(GetItems(), stockForm.Code);
        }
        //导出excel
        public static void ExportToExcel(List<StockFormDetail> items, string code)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.CheckPathExists = true;
            dialog.FileName = "出库明细_" + code;

            if (dialog.ShowDialog().Equals(DialogResult.OK))
            {
                string fileName = dialog.FileName;

                // The embedded empty workbook is first written to the chosen path, and the export
                // then writes into that file. If the copy fails, the method returns here without
                // showing any message.
                if (!Utility.SaveResourceToFile(Resources.oledb_empty, fileName))
                {
                    return;
                }

                dialog.Dispose();

                // Columns are added in the same order as the values in each Rows.Add array below,
                // so any change to one list must be made to the other. SKU mode inserts the
                // "Sku编码" column, which moves every later column one place to the right.
                DataSet excelDataSet = new DataSet();
                excelDataSet.Tables.Add("产品明细表");
                excelDataSet.Tables[0].Columns.Add("产品编码");
                excelDataSet.Tables[0].Columns.Add("产品名称");
                if (Utility.EnableSkuMode)
                {
                    excelDataSet.Tables[0].Columns.Add("Sku编码");
                }
                excelDataSet.Tables[0].Columns.Add("规格属性");
                excelDataSet.Tables[0].Columns.Add("计量单位");
                // The numeric columns are typed as double so the numbers reach the sheet as
                // numbers and not as text.
                excelDataSet.Tables[0].Columns.Add("数量", typeof(double));
                excelDataSet.Tables[0].Columns.Add("单价", typeof(double));
                excelDataSet.Tables[0].Columns.Add("金额", typeof(double));
                excelDataSet.Tables[0].Columns.Add("折扣率", typeof(double));
                excelDataSet.Tables[0].Columns.Add("折后金额", typeof(double));
                excelDataSet.Tables[0].Columns.Add("税款", typeof(double));
                excelDataSet.Tables[0].Columns.Add("货架编号");
                foreach (StockFormDetail x in items)
                {
                    // The product may be missing from the cache. In that case the shelf and the
                    // SKU name stay empty strings.
                    Product prod = AppCache.GetProduct(x.ItemId);
                    if (Utility.EnableSkuMode)
                    {
                        string skuName = string.Empty;
                        string shelfCode = string.Empty;
                        if (prod != null)
                        {
                            // The product's shelf is the default, and the SKU's own shelf replaces
                            // it only when that shelf is non-empty.
                            shelfCode = prod.Shelf;
                            SkuItem sku = AppCache.FindSkuItem(prod.SkuItems, x.SkuCode);
                            if (sku != null)
                            {
                                skuName = sku.SkuName;
                                if (!string.IsNullOrEmpty(sku.Shelf))
                                {
                                    shelfCode = sku.Shelf;
                                }
                            }
                        }
                        // The array follows the column order: Note goes under the product code
                        // column, the SKU name under spec properties, Note1 under the unit column
                        // and DiscountPM under the tax column.
                        excelDataSet.Tables[0].Rows.Add(new object[]{
                        x.Note, 
                        x.ItemName, 
                        x.SkuCode,
                        skuName, 
                        x.Note1, 
                        x.Num, 
                        x.Price, 
                        x.Money, 
                        x.DiscountRate,
                        x.DiscountMoney,
                        x.DiscountPM,
                        shelfCode});
                    }
                    else
                    {
                        string prodShelf = string.Empty;
                        if (prod != null)
                        {
                            prodShelf = prod.Shelf;
                        }
                        // Outside SKU mode there is one fewer value, and the spec column gets the
                        // text built from SpecProps.
                        excelDataSet.Tables[0].Rows.Add(new object[]{
                        x.Note, 
                        x.ItemName, 
                        FrmStockQuery.BuildSpecPropsText(x.SpecProps),
                        x.Note1, 
                        x.Num, 
                        x.Price, 
                        x.Money, 
                        x.DiscountRate,
                        x.DiscountMoney,
                        x.DiscountPM,
                        prodShelf});
                    }
                }
                // Any export failure is shown to the user with the exception message and is not
                // rethrown. The DataSet is disposed whether the export succeeds or fails.
                try
                {
                    ExcelManager.ExportExcelWithMyXls(excelDataSet, fileName);
                    MessageBox.Show("导出成功！");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("导出失败：" + ex.Message);
                }
                finally
                {
                    excelDataSet.Dispose();
                }
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            List<StockFormDetail> items = null;
            int priceType = 0;
            // The price type tells dialog_OnImport how to fill a blank price. IU and allocation
            // forms use 0 (stock cost), a checked wholesale box uses 2 (Price2), and other forms
            // use 1 (Price1).
            if (formType.Equals(FormType.IU) || formType.Equals(FormType.AllocateForm))
            {
                // 采用库存成本
                priceType = 0;
            }
            else
            {
                if (chkWholesale.Checked)
                {
                    priceType = 2;
                }
                else
                {
                    priceType = 1;
                }
            }
            // items stays null when no row was imported, and then the grid is left unchanged.
            ImportFromExcel(ref items, priceType);
            if (items != null)
            {
                this.BindGridViewItems(items);
            }
        }

        public static void ImportFromExcel(ref List<StockFormDetail> items, int priceType)
        {
            // The static field must be set before the dialog opens, because dialog_OnImport reads
            // it while rows are imported. This overload always passes allocate = false, so the
            // price and discount columns are offered.
            FrmTakeOut.priceType = priceType;
            ImportFromExcel(ref items, false);
        }

        public static void ImportFromExcel(ref List<StockFormDetail> items, bool allocate)
        {
            DlgImportExcel dialog = new DlgImportExcel();
            // The template link depends on SKU mode, so it matches the columns offered below.
            if (Utility.EnableSkuMode)
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stock_detail_sku_template.xlsx";
            }
            else
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stock_detail_template.xlsx";
            }
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Code", "产品编码", true));
            // Exactly one of SkuCode or SpecProps is offered, depending on SKU mode.
            if (Utility.EnableSkuMode)
            {
                dialog.DestFields.Add(new ImportField("SkuCode", "Sku编码", false));
            }
            else
            {
                dialog.DestFields.Add(new ImportField("SpecProps", "规格属性", false));
            }
            dialog.DestFields.Add(new ImportField("Num", "数量", true));
            // Price and DiscountRate are offered only when allocate is false.
            if (!allocate)
            {
                dialog.DestFields.Add(new ImportField("Price", "单价", false));
                dialog.DestFields.Add(new ImportField("DiscountRate", "折扣率", false));
            }
            // Both handlers are static and work only through the static ImportItems and priceType
            // fields, not through any form instance.
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);

            // Clearing the list first makes sure it holds only rows from this dialog run.
            ImportItems.Clear();

            // ShowDialog blocks until the dialog closes, and dialog_OnImport appends to
            // ImportItems for each accepted row while it is open.
            dialog.ShowDialog();

            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);

            if (dialog.SuccessRows > 0)
            {
                // items receives the shared static list itself, not a copy, so its contents change
                // when a later import clears ImportItems.
                items = ImportItems;
            }
            else
            {
                items = null;
            }
        }

        /// <summary>
        /// Checks one preview row cell by cell, skipping any column whose Tag does not name a
        /// target field. A problem is reported by setting the cell's and the row's ErrorText and
        /// painting the row with ERROR_BGCOLOR. Code, spec and SKU problems use the "will not be
        /// imported" row text, while numeric format problems use a milder one.
        /// </summary>
        static void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag == null)
                {
                    continue;
                }
                Product prod = null;
                string value = e.Row.Cells[i].Value.ToString().Trim();
                switch (sender.Columns[i].Tag.ToString())
                {
                    case "Code":
                        // An empty code marks the row, and continue moves on to the next cell
                        // without any product lookup.
                        if (value.Length == 0)
                        {
                            // 不允许为空
                            e.Row.Cells[i].ErrorText = "数据不能为空";
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            continue;
                        }
                        prod = AppCache.GetProductByCode(value);
                        if (prod == null)
                        {
                            // 无效的编码
                            e.Row.Cells[i].ErrorText = string.Format("未找到编码为{0}的产品", value);
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            continue;
                        }
                        // Spec properties are checked only outside SKU mode and only for products
                        // that have them. The check reads the cell at i + 1, so it relies on the
                        // spec column directly following the Code column.
                        if (!Utility.EnableSkuMode && prod.SpecProps != null)
                        {
                            List<CustomProperty> customPropArray = Utility.ParseSalePropsXml(prod.SpecProps, true);
                            if (e.Row.Cells[i + 1].Value.ToString().Trim().Length == 0)
                            {
                                // 此产品没有指定规格属性
                                e.Row.Cells[i + 1].ErrorText = string.Format("规格属性不能为空，正确的如：{0}", BuildDemoSpecPropsText(customPropArray));
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            // The cell must hold name=value pairs separated by commas, and empty
                            // pieces are skipped. For example, "颜色=蓝色,尺码=170/88A," yields two
                            // pairs and one empty piece.
                            string[] items = e.Row.Cells[i + 1].Value.ToString().Trim().Split(',');
                            foreach (string item in items)
                            {
                                if (item.Length > 0)
                                {
                                    string[] prop = item.Split('=');
                                    // A piece without exactly one '=' marks the row, and break
                                    // stops checking the remaining pairs.
                                    if (prop.Length != 2)
                                    {
                                        // 规格属性格式有误
                                        e.Row.Cells[i + 1].ErrorText = string.Format("规格属性格式有误，正确的如：{0}", BuildDemoSpecPropsText(customPropArray));
                                        e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                        break;
                                    }
                                    string name = prop[0];
                                    bool exists = false;
                                    // A pair is valid when some property that has options matches
                                    // the name and one of its option texts equals the value. The
                                    // outer loop stops as soon as a match is found.
                                    foreach (CustomProperty x in customPropArray)
                                    {
                                        if (x.Options.Count > 0 && x.Name.Equals(name))
                                        {
                                            foreach (Option y in x.Options)
                                            {
                                                if (y.Text.Equals(prop[1]))
                                                {
                                                    exists = true;
                                                    break;
                                                }
                                            }
                                            if (exists)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // An unknown pair marks the row, but the loop goes on to check
                                    // the remaining pairs.
                                    if (!exists)
                                    {
                                        // 本产品不存在此规格属性
                                        e.Row.Cells[i + 1].ErrorText = string.Format("本产品不存在此规格属性，正确的如：{0}", BuildDemoSpecPropsText(customPropArray));
                                        e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                        }
                        break;
                    case "SkuCode":
                        // The product code is read from the first cell, so this relies on Code
                        // being the first column. A blank or unknown code is skipped here, because
                        // the Code case already reports it.
                        if (e.Row.Cells[0].Value == null)
                        {
                            // 主产品编码为空，不转入
                            continue;
                        }
                        string prodCode = e.Row.Cells[0].Value.ToString().Trim();
                        prod = AppCache.GetProductByCode(prodCode);
                        if (prod == null)
                        {
                            // 主产品编码无效，不转入
                            continue;
                        }
                        // A product with SKUs needs a non-empty SKU code that exists among its
                        // SKUs. A product without SKUs accepts only a blank cell.
                        if (prod.SkuItems != null && prod.SkuItems.Count > 0)
                        {
                            // 用sku模式
                            if (value.Length == 0)
                            {
                                // 不允许为空
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            SkuItem sku = AppCache.FindSkuItem(prod.SkuItems, value);
                            if (sku != null)
                            {
                                // 存在此sku
                                continue;
                            }
                            // 此产品没有此sku
                            e.Row.Cells[i].ErrorText = string.Format("SKU编码\"{0}\"不存在", value);
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            continue;
                        }
                        else
                        {
                            // 不能使用sku
                            if (string.IsNullOrEmpty(value))
                            {
                                // 可以为空
                                continue;
                            }
                            e.Row.Cells[i].ErrorText = string.Format("此产品没有SKU\"{0}\"", value);
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                        }
                        break;
                    case "Num":
                    case "Price":
                    case "DiscountRate":
                        // A blank number, price or discount is allowed. Only non-blank text is
                        // checked against the "num" pattern from FormatTextBox.
                        if (value.Length > 0)
                        {
                            Regex regex = new Regex(FormatTextBox.matchExpSet["num"]);
                            // 格式验证
                            if (!regex.IsMatch(value))
                            {
                                e.Row.Cells[i].ErrorText = "格式错误";
                                e.Row.ErrorText = "本行数据有错误";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        static void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            // A row whose "Error" cell is "1" is rejected before any lookup.
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }

            StockFormDetail newProd = new StockFormDetail();

            string code = DlgImportExcel.GetCellData(e.DataRow, "Code");

            // The code is looked up again here, and an unknown code rejects the row with the code
            // in the message.
            Product prod = AppCache.GetProductByCode(code);
            if (prod != null)
            {
                newProd.ItemId = prod.ItemId;
                newProd.ItemName = prod.Name;
                if (Utility.EnableSkuMode)
                {
                    newProd.SkuCode = DlgImportExcel.GetCellData(e.DataRow, "SkuCode");
                }
                else
                {
                    // Outside SKU mode, the spec text is turned into SaleProps XML. The result is
                    // null when the text is blank or malformed.
                    newProd.SpecProps = BuildFullSpecProp(DlgImportExcel.GetCellData(e.DataRow, "SpecProps"));
                }

                string strNum = DlgImportExcel.GetCellData(e.DataRow, "Num");
                // Num is set only from a non-blank cell.
                if (strNum.Length > 0)
                {
                    newProd.Num = Utility.ParseDouble(strNum);
                }
                string strPrice = DlgImportExcel.GetCellData(e.DataRow, "Price");
                // A given price is used as entered. Otherwise it comes from priceType: 0 uses
                // cost, but only when CheckOperation(1901) returns false, 1 uses Price1 and 2 uses
                // Price2. SKU products take these values from the matching SKU, and if no SKU
                // matches, the price is left unset.
                if (strPrice.Length > 0)
                {
                    newProd.Price = Utility.ParseDouble(strPrice);
                }
                else
                {
                    if (Utility.EnableSkuMode && prod.SkuItems != null && prod.SkuItems.Count > 0)
                    {
                        SkuItem sku = AppCache.FindSkuItem(prod.SkuItems, newProd.SkuCode);
                        if (sku != null)
                        {
                            switch (priceType)
                            {
                                case 0:
                                    if (!Utility.CheckOperation(1901))
                                    {
                                        newProd.Price = sku.Cost;
                                    }
                                    break;
                                case 1:
                                    newProd.Price = sku.Price1;
                                    break;
                                case 2:
                                    newProd.Price = sku.Price2;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        switch (priceType)
                        {
                            case 0:
                                if (!Utility.CheckOperation(1901))
                                {
                                    newProd.Price = prod.Cost;
                                }
                                break;
                            case 1:
                                newProd.Price = prod.Price1;
                                break;
                            case 2:
                                newProd.Price = prod.Price2;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Money is Num * Price rounded to 6 places. For example, Num 3 and Price 12.5 give
                // Money 37.5. With a discount rate of 0.9, DiscountMoney is 33.75, DiscountPrice
                // is 11.25 and DiscountValue is 3.75.
                newProd.Money = Math.Round(
                    newProd.Num * newProd.Price,
                    6);
                string strDiscountRate = DlgImportExcel.GetCellData(e.DataRow, "DiscountRate");
                if (strDiscountRate.Length > 0)
                {
                    newProd.DiscountRate = Utility.ParseDouble(strDiscountRate);
                }
                else
                {
                    // A blank discount rate becomes 1, so the discounted amount equals Money.
                    newProd.DiscountRate = 1;
                }
                newProd.DiscountMoney = newProd.Money * newProd.DiscountRate;
                // Dividing by a zero or negative Num is avoided by falling back to the
                // undiscounted Price.
                if (newProd.Num > 0)
                {
                    newProd.DiscountPrice = Math.Round(newProd.DiscountMoney / newProd.Num, 6);
                }
                else{
                    newProd.DiscountPrice = newProd.Price;
                }
                newProd.DiscountValue = newProd.Money - newProd.DiscountMoney;
                // Cost always uses the product's cost, even for a SKU line. Note gets the product
                // code, which export writes into the product code column.
                newProd.Cost = newProd.Num * prod.Cost;
                newProd.Note = prod.Code;
                ImportItems.Add(newProd);
                e.IsError = false;
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("编号为：{0}的产品不存在", code);
            }

        }

        // 创建实例文本,如：颜色=蓝色,尺码=170/88A
        public static string BuildDemoSpecPropsText(List<CustomProperty> customPropertys)
        {
            // Returns an empty string for a null or empty list. Each property with options
            // contributes "name=first option" followed by a comma, so the text ends with a comma.
            // For example, 颜色 with options [蓝色, 红色] plus a property with no options gives
            // "颜色=蓝色,".
            if (customPropertys == null || customPropertys.Count <= 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (CustomProperty item in customPropertys)
            {
                if (item.Options.Count > 0)
                {
                    sb.AppendFormat("{0}={1}",
                        item.Name,
                        item.Options[0].Text);
                    sb.Append(",");
                }
            }
            return sb.ToString();
        }

        public static List<CustomProperty> ParseCustomPropertyArray(string specProps)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on text that is not well-formed XML, and the parsed document is
            // passed to the XmlDocument overload of ParseSalePropsXml.
            doc.LoadXml(specProps);
            List<CustomProperty> customPropertyArray = Utility.ParseSalePropsXml(doc);

            doc = null;

            return customPropertyArray;
        }

        // 生成完整的sale_props字符串,如：colorValue(颜色=黄色)
        public static string BuildFullSpecProp(string tiptext)
        {
            // Returns null for blank input, and also for any piece without exactly one '='. For
            // example, "颜色=黄色,尺码=L" gives <SaleProps><Prop Name="颜色" Value="黄色" /><Prop Name="尺码"
            // Value="L" /></SaleProps>. Empty pieces, such as after a trailing comma, are skipped.
            if (tiptext == null || tiptext.Length <= 0)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder("<SaleProps>");
            string[] items = tiptext.Split(',');
            foreach (string item in items)
            {
                if (item.Length > 0)
                {
                    string[] splitOne = item.Split('=');
                    if (splitOne.Length != 2)
                    {
                        return null;
                    }
                    sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />",
                        splitOne[0],
                        splitOne[1]);
                }
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        private void txtFreight_TextChanged(object sender, EventArgs e)
        {
            // The totals are recomputed only while the freight text passes validation.
            if (txtFreight.Validate(false))
            {
                SumMoney();
            }
        }

        private void txtDiscount_TextChanged(object sender, EventArgs e)
        {
            // The totals are recomputed only while the discount text passes validation, the same
            // way as for freight.
            if (txtDiscount.Validate(false))
            {
                SumMoney();
            }
        }

        private void btnAddCompany_Click(object sender, EventArgs e)
        {
            // Opens the add-company dialog prefilled from the form. Type 1 gets the customer title
            // and any other type the supplier title, and the combo's text becomes the full name.
            FrmCompanyAdd dialog = new FrmCompanyAdd(null);
            dialog.Type = cmbCompany.CompanyType;
            if (dialog.Type == 1)
            {
                dialog.Title = "新增客户资料";
            }
            else
            {
                dialog.Title = "新增供应商资料";
            }
            dialog.FullName = cmbCompany.Text;

            // Note text longer than 10 characters is parsed as receiver details. If the area map
            // file is missing and firstCheckAreaMap is set, CheckAreaMap runs instead and the
            // dialog is not shown.
            if (txtNode.Text.Trim().Length > 10)
            {
                ExpressMessage expressMessage = new ExpressMessage();
                if (!File.Exists(Application.StartupPath + "\\Data\\WsAreaMap.dat") && firstCheckAreaMap)
                {
                    CheckAreaMap(sender);
                    return;
                }
                AnalyzeReceiver(btnAddCompany, expressMessage);
                dialog.ContactName = expressMessage.ReceiverName;
                // The contact name becomes the full name when the combo box was empty.
                if (string.IsNullOrEmpty(dialog.FullName))
                {
                    dialog.FullName = dialog.ContactName;
                }
                dialog.Province = expressMessage.ReceiverProvince;
                dialog.City = expressMessage.ReceiverCity;
                dialog.District = expressMessage.ReceiverTown;
                dialog.Address = expressMessage.ReceiverAddress;
                dialog.Mobile = expressMessage.ReceiverMobile;
                dialog.Telephone = expressMessage.ReceiverTel;
            }

            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                // The combo box shows the new company only after the dialog returns OK.
                cmbCompany.Text = dialog.Company.FullName;
            }
        }

        public void LoadCompanyData()
        {
            // A BackgroundWorker throws if RunWorkerAsync is called while it is busy, so a second
            // request is only logged and dropped.
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            // The worker is created once and its handlers are attached once, so repeated loads do
            // not attach duplicate handlers.
            if (requestCompanyWorker == null)
            {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += requestCompanyWorker_DoWork;
                requestCompanyWorker.RunWorkerCompleted += requestCompanyWorker_RunWorkerCompleted;
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The companies are loaded on the worker thread, and the result is handed to the
            // completed handler.
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
 			if (this.IsDisposed) return;
            // A null result leaves the cached list and the combo box unchanged.
            if (e.Result != null)
            {
                AppCache.LogisticsCompanyList = e.Result as List<Top.Api.Domain.LogisticsCompany>;
                BindLogisticsCompany();
            }
        }

        private void BindLogisticsCompany()
        {
            cmbLogisticsCompany.Items.Clear();
            // The combo box is filled from AppCache.EnableLogisticsCompanyList, not directly from
            // the list just loaded.
            foreach (Top.Api.Domain.LogisticsCompany item in AppCache.EnableLogisticsCompanyList)
            {
                cmbLogisticsCompany.Items.Add(item.Name);
            }
            // The text is cleared after rebinding, so no company is selected.
            cmbLogisticsCompany.Text = string.Empty;
        }
    }
}
