/*
 * Provides the shared product form that subclasses such as FrmProductEdit fill in and submit. The
 * constructor loads brand names and the category drop-down tree from AppCache and preselects the
 * product's category. Variant data is held in one of two places: per-property editors in pnlProps,
 * which GetSalePropsList reads back into SaleProps XML, or the grdSkus grid. For the grid,
 * BindSkus loads rows and clears SkuChanged, CheckSkuRows validates them, and GetSkuItems turns
 * them into SkuItem objects. The OK, category-change and remove-property handlers are empty
 * virtual hooks for subclasses to override.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using Evmenia.DranoNo.Windows.WinForms.PropertyControl;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 产品资料窗体基类（新增、编辑、查看）：基本资料、类别下拉树（cmbCatetory.Tag 为类别编号），
    /// 非 SKU 模式下的销售属性（grpProps），SKU 模式下的 SKU 表格（pnlSkus）。
    /// </summary>
    public partial class FrmProductBasic : BasicForm
    {
        /// <summary>
        /// List tab that opened the form; FrmProductEdit passes the saved product to its
        /// UpdateProduct.
        /// </summary>
        protected TabProductList parent;
        /// <summary>
        /// Product being shown. The constructor accepts null; then no category is looked up and
        /// GetSkuItems leaves ItemId unset.
        /// </summary>
        protected Product product;
        /// <summary>
        /// Category preselected by the constructor; subclasses replace it when the drop-down
        /// changes, so it tracks the last category they handled.
        /// </summary>
        protected ProductCategory category;

        /// <summary>
        /// SKU 表格被修改过
        /// </summary>
        protected bool SkuChanged;

        /// <summary>
        /// Only builds the controls: no key handlers, brand list or category tree are set up here.
        /// </summary>
        public FrmProductBasic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers and cache data are attached after InitializeComponent, because the controls
        /// they touch are created there.
        /// </summary>
        public FrmProductBasic(TabProductList from, Product product)
        {
            this.parent = from;
            this.product = product;
            InitializeComponent();

            // With Enter-as-Tab on, KeyPreview lets Utility.Form_KeyPress see each key press
            // before the focused child control does.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            this.cmbBrand.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbUnit.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbMinStock.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbMaxStock.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);

            // A null brand cache leaves the brand combo empty, but free text can still be typed.
            if (AppCache.ProductBrandList != null)
            {
                foreach (ProductCategory brand in AppCache.ProductBrandList)
                {
                    this.cmbBrand.Items.Add(brand.CategoryName);
                }
            }

            // 类别编号 1 是根节点，取不到时用第一个类别
            if (product != null && product.CategoryId > 1)
            {
                // May return null for an unknown id; the fallback below covers that case.
                this.category = AppCache.GetProductCategory(product.CategoryId);
            }
            // Covers a new product, a root or unknown category, and a failed lookup. If the cache
            // is empty, category stays null and nothing is preselected.
            if (category == null && AppCache.ProductCategoryList.Count > 0)
            {
                category = AppCache.ProductCategoryList[0];
            }

            CategoryTreeView treeView = new CategoryTreeView();
            treeView.Dock = DockStyle.Fill;
            this.cmbCatetory.SetTreeView(treeView);
            if (category != null)
            {
                // The search starts at the tree's first top-level node and matches on the category
                // id boxed as object.
                TreeNode node = Utility.FindTreeNode(treeView.Nodes[0], (object)category.CategoryId);
                if (node != null)
                {
                    // Preselecting the node puts the category in the drop-down before any subclass
                    // Load handler runs.
                    this.cmbCatetory.SetCurSelected(node);
                }
            }
        }

        #region 销售属性

        /// <summary>
        /// 按属性列表生成属性编辑框，null 清空
        /// </summary>
        protected void BindSalePropertys(List<CustomProperty> props)
        {
            // Old editors are always removed first, so a null list (as FrmProductEdit passes from
            // the remove link) leaves the panel empty.
            pnlProps.Controls.Clear();
            if (props == null)
            {
                return;
            }
            // Running y offset. Each row starts where the previous row's initial height ends; for
            // example, holders 24 px tall give rows at 0, 30 and 60.
            int top = 0;
            foreach (CustomProperty prop in props)
            {
                Panel panel = new Panel();
                Label label = new Label();
                // The alias, when present, replaces the property name as the caption.
                label.Text = string.IsNullOrEmpty(prop.Alias) ? prop.Name : prop.Alias;
                label.Location = new System.Drawing.Point(4, 6);
                label.Width = 70;
                PropertyHolder holder = new PropertyHolder();
                holder.Location = new System.Drawing.Point(76, 2);
                // The holder starts at x 76 and is 96 px narrower than the panel's client area.
                holder.Width = pnlProps.ClientSize.Width - 96;
                // Checkbox groups keep their own multi-selection, so only the other input modes
                // take a default text. If several options are flagged Selected, the last one wins.
                if (prop.Options != null && !prop.InputMode.Equals(InputMode.选择框组))
                {
                    foreach (Option option in prop.Options)
                    {
                        if (option.Selected)
                        {
                            holder.DefaultText = option.Text;
                        }
                    }
                }
                panel.Controls.Add(label);
                panel.Controls.Add(holder);
                // GetSalePropsList reads this property back through panel.Controls[1], so the
                // label must stay at index 0 and the holder at index 1.
                holder.BindData = prop;
                // The row is 6 px taller than its holder and 20 px narrower than the client area.
                panel.SetBounds(0, top, pnlProps.ClientSize.Width - 20, holder.Height + 6);
                // Keeps the row 6 px taller than the holder when the holder changes height.
                holder.SizeChanged += delegate { panel.Height = holder.Height + 6; };
                pnlProps.Controls.Add(panel);
                top += panel.Height;
            }
        }

        /// <summary>
        /// 把编辑的销售属性写成 SpecProps 格式的 XML（&lt;SaleProps&gt;&lt;Prop ...&gt;&lt;Option Value Selected&gt;文本&lt;/Option&gt;…），没有属性时返回 null
        /// </summary>
        protected XmlDocument GetSalePropsList()
        {
            // With no editors, for example after BindSalePropertys(null), the result is null and
            // FrmProductEdit stores a null SpecProps.
            if (pnlProps.Controls.Count <= 0)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("SaleProps");
            doc.AppendChild(root);
            // Every child is expected to be a Panel built by BindSalePropertys; the cast throws
            // for any other control type.
            foreach (Panel panel in pnlProps.Controls)
            {
                PropertyHolder holder = (PropertyHolder)panel.Controls[1];
                CustomProperty prop = holder.BindData;
                XmlElement node = doc.CreateElement("Prop");
                node.SetAttribute("id", prop.Id);
                node.SetAttribute("Name", prop.Name);
                // InputMode is stored as its integer value. MustInput is always written as "True"
                // or "False"; the other optional attributes are left out when null.
                node.SetAttribute("InputMode", ((int)prop.InputMode).ToString());
                if (prop.Alias != null) node.SetAttribute("Alias", prop.Alias);
                node.SetAttribute("MustInput", prop.MustInput.ToString());
                if (prop.Match != null) node.SetAttribute("Match", prop.Match);
                if (prop.ErrorMsg != null) node.SetAttribute("ErrorMsg", prop.ErrorMsg);
                if (prop.Control != null) node.SetAttribute("Control", prop.Control);

                List<Option> options;
                // A checkbox group writes the holder's chosen options as they are; a null result
                // gives a Prop element with no Option children.
                if (prop.InputMode.Equals(InputMode.选择框组))
                {
                    options = holder.ResultOptions ?? new List<Option>();
                }
                else
                {
                    // Single-value modes copy every predefined option and mark as selected only
                    // the one whose text exactly equals the entered text.
                    string text = holder.Result;
                    options = new List<Option>();
                    if (prop.Options != null)
                    {
                        foreach (Option option in prop.Options)
                        {
                            Option item = new Option(option.Value, option.Text);
                            item.Selected = option.Text.Equals(text);
                            options.Add(item);
                        }
                    }
                    // Typed text that matches no option is added as a new selected option with
                    // value and text both set to it. For example, with options Red and Blue and
                    // input Green, three Option elements are written and only Green is selected.
                    if (!string.IsNullOrEmpty(text) && !options.Exists(o => o.Selected))
                    {
                        Option item = new Option(text, text);
                        item.Selected = true;
                        options.Add(item);
                    }
                }
                foreach (Option option in options)
                {
                    XmlElement opnode = doc.CreateElement("Option");
                    // Options without a value use their text as the Value attribute.
                    opnode.SetAttribute("Value", option.Value ?? option.Text);
                    opnode.SetAttribute("Selected", option.Selected.ToString());
                    opnode.InnerText = option.Text;
                    node.AppendChild(opnode);
                }
                root.AppendChild(node);
            }
            return doc;
        }

        protected virtual void btnRemoveProp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        #endregion

        #region SKU

        /// <summary>
        /// 把 SKU 列表填入表格，行的 Tag 为原 SkuItem
        /// </summary>
        protected void BindSkus(List<SkuItem> items)
        {
            grdSkus.Rows.Clear();
            if (items != null)
            {
                foreach (SkuItem item in items)
                {
                    // The argument order must match the grid's column order. The cells get the raw
                    // values; CellText later reads them back with ToString.
                    int index = grdSkus.Rows.Add(item.SkuCode, item.SkuName, item.Barcode, item.Shelf, item.Cost, item.Price1, item.Price2, item.Weight);
                    // The row keeps the original SkuItem so GetSkuItems can carry over its id,
                    // stock limits and cost.
                    grdSkus.Rows[index].Tag = item;
                }
            }
            // Cleared after loading, so that only edits made after binding count as changes.
            SkuChanged = false;
        }

        /// <summary>
        /// 读取表格中的 SKU（跳过空行）；withCost 为 false 时成本沿用原 SKU 的成本
        /// </summary>
        protected List<SkuItem> GetSkuItems(bool withCost)
        {
            List<SkuItem> items = new List<SkuItem>();
            foreach (DataGridViewRow row in grdSkus.Rows)
            {
                // Skips the grid's new-row placeholder and any row without an SKU code, so
                // half-typed rows are dropped instead of saved.
                if (row.IsNewRow || string.IsNullOrEmpty(CellText(row, "colSkuCode")))
                {
                    continue;
                }
                // Rows added by the user have no Tag, so their SkuId, stock and cost keep
                // SkuItem's defaults.
                SkuItem old = row.Tag as SkuItem;
                SkuItem item = new SkuItem();
                if (old != null)
                {
                    item.SkuId = old.SkuId;
                    item.Stock = old.Stock;
                    item.MinStock = old.MinStock;
                    item.MaxStock = old.MaxStock;
                    item.Cost = old.Cost;
                }
                if (product != null)
                {
                    item.ItemId = product.ItemId;
                }
                // Every item is stamped with the logged-in organisation, whatever the original row
                // held.
                item.OrganId = Utility.Ticket.OrganId;
                item.SkuCode = CellText(row, "colSkuCode").Trim();
                item.SkuName = CellText(row, "colSkuName").Trim();
                item.Barcode = CellText(row, "colBarcode").Trim();
                item.Shelf = CellText(row, "colShelf").Trim();
                if (withCost)
                {
                    // Only the grid cost is parsed here. With withCost false, the cost copied from
                    // the original row stands and the grid's cost column is ignored.
                    item.Cost = Utility.ParseDouble(CellText(row, "colCost"));
                }
                item.Price1 = Utility.ParseDouble(CellText(row, "colPrice1"));
                item.Price2 = Utility.ParseDouble(CellText(row, "colPrice2"));
                item.Weight = Utility.ParseDouble(CellText(row, "colWeight"));
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// 检查 SKU 行：编码、名称必填，编码不能重复，数字列格式正确
        /// </summary>
        protected bool CheckSkuRows()
        {
            // Trimmed codes of rows that already passed. The duplicate test uses List.Contains, so
            // it is case-sensitive.
            List<string> codes = new List<string>();
            string[] numberColumns = { "colCost", "colPrice1", "colPrice2", "colWeight" };
            foreach (DataGridViewRow row in grdSkus.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                // Unlike GetSkuItems, this check treats a row with a blank code as an error
                // instead of skipping it.
                string code = CellText(row, "colSkuCode").Trim();
                string error = null;
                string column = "colSkuCode";
                // Checks run in a fixed order: code present, code unique, name present, then
                // number columns. The first failure in the first bad row stops the check.
                if (code.Length <= 0)
                {
                    error = "请输入SKU编码";
                }
                else if (codes.Contains(code))
                {
                    error = "SKU编码“" + code + "”重复";
                }
                else if (CellText(row, "colSkuName").Trim().Length <= 0)
                {
                    error = "请输入SKU名称";
                    column = "colSkuName";
                }
                else
                {
                    // Blank number cells pass. Any other text must match the shared "num" pattern
                    // from FormatTextBox.
                    foreach (string col in numberColumns)
                    {
                        string text = CellText(row, col);
                        if (text.Length > 0 && !System.Text.RegularExpressions.Regex.IsMatch(text, FormatTextBox.matchExpSet["num"]))
                        {
                            error = "请输入数字";
                            column = col;
                            break;
                        }
                    }
                }
                if (error != null)
                {
                    // The offending cell is made current and focused before the message appears,
                    // so the user lands on it.
                    grdSkus.CurrentCell = row.Cells[column];
                    grdSkus.Focus();
                    MessageBox.Show(error);
                    return false;
                }
                // A code is recorded only after its row passes, so a later row repeating it is the
                // one reported.
                codes.Add(code);
            }
            return true;
        }

        private static string CellText(DataGridViewRow row, string column)
        {
            object value = row.Cells[column].Value;
            // Null cell values become an empty string, so callers can trim and measure them
            // without null checks.
            return value == null ? string.Empty : value.ToString();
        }

        private void grdSkus_Changed(object sender, EventArgs e)
        {
            // FrmProductEdit sends the SKU list to the server only when this flag is set.
            SkuChanged = true;
        }

        #endregion

        /// <summary>
        /// Empty hook; subclasses validate and save here.
        /// </summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empty hook; FrmProductEdit uses it to load template properties.
        /// </summary>
        protected virtual void cmbCatetory_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving; nothing is written back to product.
            this.Close();
        }
    }
}
