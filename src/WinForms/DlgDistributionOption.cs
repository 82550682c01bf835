/*
 * Shows the options dialog for printing grouped picking lists from a caller-supplied list of
 * express messages, and prints the result. The caller fills ExpressList before showing the dialog.
 * Load restores the group size, title format, memo, explode and printer choices from a JSON string
 * in UserSetting. OK validates the input, saves the choices back as JSON and calls
 * BuildDistributionGroup. That method turns each trade into a DistributionForm, splits the forms
 * into groups of GroupSize and totals the SKUs in each group. PrintDistribution then prints the
 * groups through a FastReport template, preferring a per-organization copy that the template links
 * can create or delete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Trade = Top.Api.Domain.Trade;
using Order = Top.Api.Domain.Order;
using Product = Evmenia.DranoNo.DataProviders.Entities.Product;
using Component = Evmenia.DranoNo.DataProviders.Entities.Component;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgDistributionOption : Form
    {
        #region 属性
        /// <summary>
        /// Input set by the caller before OK is pressed; only entries whose Trade is non-null with
        /// a positive Tid become forms.
        /// </summary>
        private List<ExpressMessage> expressList;
        /// <summary>
        /// 物流消息列表
        /// </summary>
		public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        /// <summary>
        /// Number of forms per printed group; it is set from cmbSize only after CheckData passes,
        /// so BuildDistributionGroup never divides by a value the check rejected.
        /// </summary>
        private int groupSize;
        public int GroupSize
        {
            get { return groupSize; }
            set { groupSize = value; }
        }
        /// <summary>
        /// Title template holding placeholders such as {OuterId} and {SpecProp}; it takes the Value
        /// of the chosen cmbTitleFormat option and is expanded for every SKU line.
        /// </summary>
        private string titleFormat;
        public string TitleFormat
        {
            get { return titleFormat; }
            set { titleFormat = value; }
        }
        /// <summary>
        /// When false, each form's buyer message and seller memo are blanked before grouping, so
        /// they never reach the report.
        /// </summary>
        private bool showMemo = true;
        public bool ShowMemo
        {
            get { return showMemo; }
            set { showMemo = value; }
        }
        #endregion

        #region 控件
        private IContainer components;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private Label label6;
        private Label label8;
        private OpenFileDialog openFileDialog1;
        private ComboBox cmbTitleFormat;
        private ComboBox cmbSize;
        private CheckBox chkMemo;
        private LinkLabel btnTemplate;
        private LinkLabel btnRecover;
        private ComboBox lstPrinter;
        private Label label5;
        private CheckBox chkExplode;
        #endregion

        #region 窗口
        /// <summary>
        /// Fills the title-format list and the printer list before Load runs, so the saved settings
        /// applied in Load override these defaults.
        /// </summary>
        public DlgDistributionOption()
        {
            InitializeComponent();
            // With this user setting on, the form previews key presses so Utility.Form_KeyPress
            // can handle Enter.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += Utility.Form_KeyPress;
            }
            cmbTitleFormat.Items.Clear();
            // Each Option pairs a template (Value, later stored as TitleFormat) with a display
            // label (Text); the tokens include their braces, so {OuterId} never matches inside
            // {OuterIdOrSkuOuterId}.
            cmbTitleFormat.Items.Add(new Option("{OuterId} {SpecProp}", "商家编码+规格属性"));
            cmbTitleFormat.Items.Add(new Option("{ItemName} {SpecProp}", "商品名称+规格属性"));
            cmbTitleFormat.Items.Add(new Option("{OuterId} {SkuOuterId}", "商家编码+SKU编码"));
            cmbTitleFormat.Items.Add(new Option("{OuterId} {ItemName}", "商家编码+商品名称"));
            cmbTitleFormat.Items.Add(new Option("{ItemName} {SkuOuterId}", "商品名称+SKU编码"));
            cmbTitleFormat.Items.Add(new Option("{ItemName} {OuterIdOrSkuOuterId}", "商品名称+智能编码"));
            cmbTitleFormat.Items.Add(new Option("{OuterIdOrSkuOuterId} {SpecProp}", "智能编码+规格属性"));
            cmbTitleFormat.Items.Add(new Option("{OuterIdOrSkuOuterId} {ItemName}", "智能编码+商品名称"));
            cmbTitleFormat.Items.Add(new Option("{OuterId}", "商家编码"));
            cmbTitleFormat.Items.Add(new Option("{SkuOuterId}", "SKU编码"));
            cmbTitleFormat.Items.Add(new Option("{OuterIdOrSkuOuterId}", "智能编码"));

            cmbTitleFormat.ValueMember = "Value";
            cmbTitleFormat.DisplayMember = "Text";
            // Index 0 stays selected unless Load finds a saved template equal to one of these
            // Values.
            cmbTitleFormat.SelectedIndex = 0;
            bindPrinterList();
        }
        #endregion

        /// <summary>
        /// 加载用户设置
        /// </summary>
        private void DlgDistributionOption_Load(object sender, EventArgs e)
        {
            // Nothing is restored when no settings were saved, leaving the designer and
            // constructor defaults.
            if (!string.IsNullOrEmpty(UserSetting.DistributionOption))
            {
                JsonObject settings = new JsonObject();
                try
                {
                    // Keys are applied in order inside one try; a parse or cast failure is only
                    // logged and leaves every later key unapplied.
                    settings.Import(new JsonTextReader(new StringReader(UserSetting.DistributionOption)));
                    if (settings.Contains("Size"))
                    {
                        this.cmbSize.Text = settings["Size"].ToString();
                    }
                    if (settings.Contains("ShowMemo"))
                    {
                        ShowMemo = (bool)settings["ShowMemo"];
                    }
                    // The checkbox is synced even when the key is absent, so it reflects the
                    // property's current value.
                    chkMemo.Checked = ShowMemo;
                    if (settings.Contains("Explode"))
                    {
                        this.chkExplode.Checked = (bool)settings["Explode"];
                    }
                    if (settings.Contains("TitleFormat"))
                    {
                        TitleFormat = settings["TitleFormat"].ToString();
                        // A saved template with no matching option leaves the combo at its
                        // default, though TitleFormat holds the saved text until OK replaces it
                        // from the combo.
                        for (int i = 0; i < cmbTitleFormat.Items.Count; i++)
                        {
                            Option t = cmbTitleFormat.Items[i] as Option;
                            if (t.Value.Equals(TitleFormat))
                            {
                                cmbTitleFormat.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    if (settings.Contains("Printer"))
                    {
                        // If the saved printer is no longer installed, the default picked by
                        // bindPrinterList stays selected.
                        this.SelectedPrinter(settings["Printer"].ToString());
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                }
            }
        }

        /// <summary>
        /// Lists installed printers in enumeration order, so index i in the combo matches
        /// InstalledPrinters[i] and can be selected directly.
        /// </summary>
        private void bindPrinterList()
        {
            string defaultName = UserSetting.DefaultPrinter;
            // With no configured default, the name comes from a new PrintDocument's
            // PrinterSettings, which is the system default printer.
            if (defaultName.Length <= 0)
            {
                PrintDocument pd = new PrintDocument();
                defaultName = pd.PrinterSettings.PrinterName;
            }
            this.lstPrinter.Items.Clear();
            try
            {
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string name = PrinterSettings.InstalledPrinters[i];
                    this.lstPrinter.Items.Add(name);
                    if (name.Equals(defaultName))
                    {
                        lstPrinter.SelectedIndex = i;
                    }
                }
            }
            catch (Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the first entry whose text equals the name exactly; with no match the selection
        /// is untouched.
        /// </summary>
        private void SelectedPrinter(string printer)
        {
            for (int i = 0; i < this.lstPrinter.Items.Count; i++)
            {
                if (this.lstPrinter.Items[i].ToString().Equals(printer))
                {
                    this.lstPrinter.SelectedIndex = i;
                    return;
                }
            }
        }


        /// <summary>
        /// Settings are only read, saved and printed when CheckData passes; the DialogResult
        /// becomes OK only once PrintDistribution prints.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                GroupSize = int.Parse(cmbSize.Text);
                Option option = cmbTitleFormat.SelectedItem as Option;
                TitleFormat = option.Value;
                ShowMemo = this.chkMemo.Checked;
                JsonObject settings = new JsonObject();
                settings.Put("Size", GroupSize);
                settings.Put("TitleFormat", TitleFormat);
                settings.Put("ShowMemo", ShowMemo);
                settings.Put("Explode", this.chkExplode.Checked);
                // SelectedItem is non-null here because CheckData rejected a negative
                // SelectedIndex.
                settings.Put("Printer", this.lstPrinter.SelectedItem.ToString());
                UserSetting.DistributionOption = settings.ToString();
                Utility.WriteLine("UserSetting.DistributionOption=" + UserSetting.DistributionOption);

                // 保存到用户设置
                UserSetting.SaveSettingValue("DistributionOption", UserSetting.DistributionOption);

                BuildDistributionGroup();
            }
        }

        /// <summary>
        /// Rejects a group size that Utility.ParseInt reads as zero or less, or no chosen printer,
        /// focusing or flagging the offending control.
        /// </summary>
        private bool CheckData()
        {
            if (Utility.ParseInt(cmbSize.Text) <= 0)
            {
                MessageBox.Show("每组单数格式错误");
                cmbSize.Focus();
                cmbSize.SelectAll();
                return false;
            }
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return false;
            }
            return true;
        }


        /// <summary>
        /// 编制配货单
        /// </summary>
        private void BuildDistributionGroup()
        {
            // Builds one form per usable trade, in ExpressList order; that order sets each
            // receiver's position within its group.
            List<DistributionForm> forms = new List<DistributionForm>();
            for (int i = 0; i < ExpressList.Count; i++)
            {
                if (ExpressList[i].Trade != null && ExpressList[i].Trade.Tid > 0)
                {
                    Trade trade = ExpressList[i].Trade;
                    DistributionForm form = new DistributionForm();
                    form.BuyerNick = trade.BuyerNick;
                    form.City = trade.ReceiverCity;
                    form.Name = trade.ReceiverName;
                    // The buyer memo is shown in place of the trade id when it is non-empty.
                    form.TradeIds = string.IsNullOrEmpty(trade.BuyerMemo) ? trade.Tid.ToString() : trade.BuyerMemo;
                    if (trade.BuyerMessage != null)
                    {
                        form.BuyerMessage = trade.BuyerMessage;
                    }
                    if (trade.SellerMemo != null)
                    {
                        form.SellerMemo = trade.SellerMemo;
                    }
                    form.Skus = new List<DistributionSku>();
                    foreach (Order order in trade.Orders)
                    {
                        // 淘宝打款前用户主动关闭交易，退款不退货，淘宝已经回收商品，不应计算库存
                        if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status)) continue; // 交易关闭

                        // 如果没有物流信息，说明款项未到账
                        if ("TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order)) continue; // 交易关闭

                        DistributionSku sku = new DistributionSku();
                        sku.ItemId = order.NumIid;
                        sku.OuterId = order.OuterIid;
                        sku.SkuOuterId = order.OuterSkuId;

                        // 获取对应货品的名称，淘宝的商品名称可能已经修改，而要与WMS同步
                        // 很可能出现ERP里面是韩版衣服，到这里变成了腈纶毛线

                        string productName = string.Empty;
                        Product product = AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
                        if (product != null)
                        {
                            // Bundles are split only when the product is flagged with IsComponent
                            // 1 and the explode box is checked; if no component resolves, the
                            // bundle falls through and prints as one item.
                            if (product.IsComponent == 1 && chkExplode.Checked)
                            {
                                // 组合商品，尝试展开为各子商品
                                List<DistributionSku> skus = ExplodeComponent(product, order.NumIid, (int)order.Num);
                                if (skus.Count > 0)
                                {
                                    form.Skus.AddRange(skus);
                                    continue;
                                }
                            }
                            productName = product.Name;
                            sku.Shelf = product.Shelf;
                            if (product.SkuItems != null)
                            {
                                // Shelf lookup tries the SKU code first, then the item code; a SKU
                                // item shelf replaces the product shelf only when non-empty.
                                SkuItem item = AppCache.FindSkuItem(product.SkuItems, order.OuterSkuId);
                                if (item == null)
                                {
                                    item = AppCache.FindSkuItem(product.SkuItems, order.OuterIid);
                                }
                                if (item != null
                                    && !string.IsNullOrEmpty(item.Shelf))
                                {
                                    sku.Shelf = item.Shelf;
                                }
                            }
                        }

                        // 订单中有快照名称时优先使用，否则取货品名称，都没有则取订单标题
                        if (!string.IsNullOrEmpty(order.Snapshot))
                        {
                            productName = order.Snapshot;
                        }

                        if (string.IsNullOrEmpty(productName))
                        {
                            sku.ItemName = order.Title;
                        }
                        else
                        {
                            sku.ItemName = productName;
                        }

                        string skuName = null;
                        // For trades from "JD" with no property name, the SKU code stands in as
                        // the spec text; otherwise TopUtil.GetSkuName formats it, told whether the
                        // trade type is "fenxiao".
                        if ("JD".Equals(trade.TradeFrom) && order.SkuPropertiesName == null)
                        {
                            skuName = order.OuterSkuId;
                        }
                        else
                        {
                            skuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                        }
                        sku.SkuName = skuName;
                        sku.Num = (int)order.Num;
                        // Expands the template with this line's values, e.g. "{OuterId}
                        // {SpecProp}" with OuterId "A1" and SkuName "Red" gives "A1 Red"; the last
                        // token uses SkuOuterId when present, else OuterId.
                        sku.Title = TitleFormat.Replace("{OuterId}", sku.OuterId)
                            .Replace("{SkuOuterId}", sku.SkuOuterId)
                            .Replace("{ItemName}", sku.ItemName)
                            .Replace("{SpecProp}", sku.SkuName)
                            .Replace("{OuterIdOrSkuOuterId}", string.IsNullOrEmpty(sku.SkuOuterId) ? sku.OuterId : sku.SkuOuterId);
                        form.Skus.Add(sku);
                    }
                    form.Id = form.GetHashCode();
                    forms.Add(form);
                }
            }

            List<DistributionGroup> dgs = new List<DistributionGroup>();

            // 每N单一组
            if (forms.Count > 0)
            {
                int size = GroupSize;
                // Ceiling division: 17 forms with size 8 gives (16 / 8) + 1 = 3 groups, holding 8,
                // 8 and 1 forms as k walks the list.
                int count = (forms.Count - 1) / size + 1;
                int k = 0;
                for (int i = 0; i < count; i++)
                {
                    Dictionary<string, DistributionSku> skuMap = new Dictionary<string, DistributionSku>();
                    List<DistributionForm> items = new List<DistributionForm>();
                    for (int j = 0; j < size && k < forms.Count; j++)
                    {
                        DistributionForm form = forms[k++];
                        // Blanking happens on the form itself, so the cleared text is what the
                        // report receives.
                        if (!ShowMemo)
                        {
                            form.BuyerMessage = string.Empty;
                            form.SellerMemo = string.Empty;
                        }
                        items.Add(form);
                        foreach (DistributionSku sku in form.Skus)
                        {
                            // Lines with the same key are merged across the group's forms into one
                            // total.
                            string key = GetSkuKey(sku);
                            if (skuMap.ContainsKey(key))
                            {
                                skuMap[key].Num += sku.Num;
                            }
                            else
                            {
                                // The map holds a Clone rather than the form's own sku, because
                                // totals are added to the map entry while GetSkuNum later reads
                                // each form's own Num.
                                skuMap[key] = sku.Clone();
                            }
                        }
                    }

                    foreach (string key in skuMap.Keys)
                    {
                        StringBuilder sb = new StringBuilder();
                        // Lists which receivers need this SKU, by 1-based position in the group:
                        // forms 1 and 3 needing 2 and 1 give "(1)*2 (3)*1".
                        for (int j = 0; j < items.Count; j++)
                        {
                            int skuNum = GetSkuNum(key, items[j]);
                            if (skuNum > 0)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(" ");
                                }
                                sb.AppendFormat("({0})*{1}", j + 1, skuNum);
                            }
                        }
                        skuMap[key].SkuMap = sb.ToString();
                    }

                    DistributionGroup dg = new DistributionGroup();
                    dg.Receivers = items;

                    List<DistributionSku> skuList = new List<DistributionSku>();
                    foreach (DistributionSku sku in skuMap.Values)
                    {
                        skuList.Add(sku);
                    }
                    dg.Items = skuList;

                    dgs.Add(dg);
                }
            }

            // 编制配货单
            PrintDistribution(dgs);
        }

        /// <summary>
        /// Returns one line per component that AppCache.GetProduct resolves, skipping the rest; an
        /// empty list tells the caller to print the bundle unexploded.
        /// </summary>
        List<DistributionSku> ExplodeComponent(Product product, long numIid, int bundleCount)
        {
            List<DistributionSku> skus = new List<DistributionSku>();
            if (product.ComponentList != null)
            {
                foreach (Component component in product.ComponentList)
                {
                    Product subProduct = AppCache.GetProduct(component.CompItemId);
                    if (subProduct != null)
                    {
                        DistributionSku sku = new DistributionSku();
                        // Each line keeps the bundle's listing id while its codes, name and shelf
                        // come from the component product.
                        sku.ItemId = numIid;
                        sku.OuterId = subProduct.Code;
                        sku.SkuOuterId = component.SkuCode;
                        sku.Shelf = subProduct.Shelf;
                        sku.ItemName = subProduct.Name;
                        // Spec text comes from the matching SKU item when the component product
                        // has SKU items, otherwise from the component's SpecProps in simplified
                        // form.
                        if (subProduct.SkuItems != null)
                        {
                            SkuItem skuItem = AppCache.FindSkuItem(subProduct.SkuItems, component.SkuCode);
                            if (skuItem != null)
                            {
                                sku.SkuName = skuItem.SkuName;
                                if (!string.IsNullOrEmpty(skuItem.Shelf))
                                {
                                    sku.Shelf = skuItem.Shelf;
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(component.SpecProps))
                        {
                            sku.SkuName = FrmStockQuery.BuildSpecPropsSimplifyText(component.SpecProps);
                        }
                        // Quantity scales by the bundle count: 3 bundles with a component Count of
                        // 2 gives 6 pieces.
                        sku.Num = (int)(bundleCount * component.Count);
                        sku.Title = TitleFormat.Replace("{OuterId}", sku.OuterId)
                            .Replace("{SkuOuterId}", sku.SkuOuterId)
                            .Replace("{ItemName}", sku.ItemName)
                            .Replace("{SpecProp}", sku.SkuName)
                            .Replace("{OuterIdOrSkuOuterId}", string.IsNullOrEmpty(sku.SkuOuterId) ? sku.OuterId : sku.SkuOuterId);
                        skus.Add(sku);
                    }
                }
            }
            return skus;
        }

        /// <summary>
        /// Sums every line in the form sharing the key, since one form can hold the same key twice,
        /// such as an exploded component and a separate order.
        /// </summary>
        int GetSkuNum(string key, DistributionForm form)
        {
            int total = 0;
            foreach (DistributionSku sku in form.Skus)
            {
                if (key.Equals(GetSkuKey(sku)))
                {
                    total += sku.Num;
                }
            }
            return total;
        }

        /// <summary>
        /// Groups by SKU code when present; otherwise by item code joined to spec text, e.g. "A1"
        /// and "Red" give "A1Red".
        /// </summary>
        string GetSkuKey(DistributionSku sku)
        {
            if (!string.IsNullOrEmpty(sku.SkuOuterId))
            {
                return sku.SkuOuterId;
            }
            return sku.OuterId + sku.SkuName;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 显示打印对话框
        /// </summary>
        private void PrintDistribution(List<DistributionGroup> ds)
        {
            string fileName = "rptDistribution_" + Utility.Ticket.OrganId + ".frx"; // 使用企业帐套定制的报表模板
            string filePath = Application.StartupPath + @"/Reports/" + fileName;

            // A per-organization template, named from Utility.Ticket.OrganId, takes precedence
            // over the shared rptDistribution.frx.
            if (!File.Exists(filePath))
            {
                filePath = Application.StartupPath + @"/Reports/rptDistribution.frx";
            }

            FastReport.Report report = new FastReport.Report();
            if (File.Exists(filePath))
            {
                report.Load(filePath);
            }
            else
            {
                MessageBox.Show("无法加载报表文件");
                // Returning here leaves DialogResult unset, so the dialog stays open.
                return;
            }
            report.RegisterData(ds, "DistributionGroup");

            try
            {
                report.Prepare();
                PrinterSettings settings = new PrinterSettings();
                settings.PrinterName = lstPrinter.SelectedItem.ToString();
                // Prints straight to the printer chosen in the dialog, without a preview.
                report.PrintPrepared(settings);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception exp)
            {
                MessageBox.Show("显示报表时错误：" + exp.Message);
            }
            finally
            {
                ((FastReport.Report)report).Dispose();
            }
        }

        /// <summary>
        /// Deleting the per-organization copy makes printing and design fall back to the shared
        /// template.
        /// </summary>
        private void btnRecover_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                string fileName = "rptDistribution_" + Utility.Ticket.OrganId + ".frx"; // 使用企业帐套定制的报表模板
                string filePath = Application.StartupPath + @"/Reports/" + fileName;
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        private void btnTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // 自定义报表
            string fileName = "rptDistribution_" + Utility.Ticket.OrganId + ".frx"; // 使用企业帐套定制的报表模板
            string filePath = Application.StartupPath + @"/Reports/" + fileName;

            // The first design session copies the shared template, so edits go only to this
            // organization's copy; the existence check keeps File.Copy from meeting an existing
            // target.
            if (!File.Exists(filePath))
            {
                // 默认报表
                string srcPath = Application.StartupPath + @"/Reports/rptDistribution.frx";
                if (!File.Exists(srcPath))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(srcPath, filePath);
            }

            if (!File.Exists(filePath))
            {
                MessageBox.Show("无法加载报表文件：" + filePath);
                return;
            }
            FrmCustomDesigner frmCD = new FrmCustomDesigner(filePath);
            frmCD.ShowDialog(this);
        }

        #region 设计器代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: cmbSize is editable and starts at "8" with presets, both checkboxes
        /// start checked, and btnCancel is the CancelButton, so Esc closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.label6 = new Label();
            this.label8 = new Label();
            this.openFileDialog1 = new OpenFileDialog();
            this.cmbTitleFormat = new ComboBox();
            this.cmbSize = new ComboBox();
            this.chkMemo = new CheckBox();
            this.btnTemplate = new LinkLabel();
            this.btnRecover = new LinkLabel();
            this.lstPrinter = new ComboBox();
            this.label5 = new Label();
            this.chkExplode = new CheckBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(0, 139);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new Size(277, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(29, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(10, 10);
            this.btnOK.Margin = new Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(89, 38);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(119, 10);
            this.btnCancel.Margin = new Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(15, 22);
            this.label6.Name = "label6";
            this.label6.Size = new Size(77, 12);
            this.label6.TabIndex = 2;
            this.label6.Text = "每组配货单数";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(15, 48);
            this.label8.Name = "label8";
            this.label8.Size = new Size(77, 12);
            this.label8.TabIndex = 2;
            this.label8.Text = "商品标题格式";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "图片文件|*.jpg;*.gif;*.png";
            // 
            // cmbTitleFormat
            // 
            this.cmbTitleFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTitleFormat.FormattingEnabled = true;
            this.cmbTitleFormat.Location = new Point(98, 45);
            this.cmbTitleFormat.Name = "cmbTitleFormat";
            this.cmbTitleFormat.Size = new Size(153, 20);
            this.cmbTitleFormat.TabIndex = 10;
            // 
            // cmbSize
            // 
            this.cmbSize.FormattingEnabled = true;
            this.cmbSize.Items.AddRange(new object[] { "5", "6", "8", "10", "12", "20" });
            this.cmbSize.Location = new Point(98, 18);
            this.cmbSize.Name = "cmbSize";
            this.cmbSize.Size = new Size(153, 20);
            this.cmbSize.TabIndex = 10;
            this.cmbSize.Text = "8";
            // 
            // chkMemo
            // 
            this.chkMemo.AutoSize = true;
            this.chkMemo.Checked = true;
            this.chkMemo.CheckState = CheckState.Checked;
            this.chkMemo.Location = new Point(17, 106);
            this.chkMemo.Name = "chkMemo";
            this.chkMemo.Size = new Size(132, 16);
            this.chkMemo.TabIndex = 11;
            this.chkMemo.Text = "买家留言和卖家备注";
            this.chkMemo.UseVisualStyleBackColor = true;
            // 
            // btnTemplate
            // 
            this.btnTemplate.AutoSize = true;
            this.btnTemplate.Location = new Point(77, 133);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new Size(53, 12);
            this.btnTemplate.TabIndex = 12;
            this.btnTemplate.TabStop = true;
            this.btnTemplate.Text = "模板设计";
            this.btnTemplate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnTemplate_LinkClicked);
            // 
            // btnRecover
            // 
            this.btnRecover.AutoSize = true;
            this.btnRecover.Location = new Point(136, 133);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new Size(77, 12);
            this.btnRecover.TabIndex = 12;
            this.btnRecover.TabStop = true;
            this.btnRecover.Text = "恢复默认模板";
            this.btnRecover.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnRecover_LinkClicked);
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new Point(98, 74);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new Size(156, 20);
            this.lstPrinter.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new Point(51, 78);
            this.label5.Name = "label5";
            this.label5.Size = new Size(41, 12);
            this.label5.TabIndex = 14;
            this.label5.Text = "打印机";
            // 
            // chkExplode
            // 
            this.chkExplode.AutoSize = true;
            this.chkExplode.Checked = true;
            this.chkExplode.CheckState = CheckState.Checked;
            this.chkExplode.Location = new Point(155, 106);
            this.chkExplode.Name = "chkExplode";
            this.chkExplode.Size = new Size(96, 16);
            this.chkExplode.TabIndex = 11;
            this.chkExplode.Text = "分解组合产品";
            this.chkExplode.UseVisualStyleBackColor = true;
            // 
            // DlgDistributionOption
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(277, 209);
            this.Controls.Add(this.lstPrinter);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnRecover);
            this.Controls.Add(this.btnTemplate);
            this.Controls.Add(this.chkExplode);
            this.Controls.Add(this.chkMemo);
            this.Controls.Add(this.cmbSize);
            this.Controls.Add(this.cmbTitleFormat);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Icon = Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgDistributionOption";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "分组配货单选项";
            this.Load += new EventHandler(this.DlgDistributionOption_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
