/*
 * Lets the user pick, for each configured carrier, a printer and a Douyin shop print template, and
 * keeps the choices in a JSON object keyed by carrier code. The host calls Initialize to build the
 * shop list and the four grid columns, assigns DySetting if there is a saved one, and then calls
 * BindData. BindData fills one row per carrier from DySetting or fallbacks and starts background
 * template downloads for the chosen shop. Downloaded templates are cached per waybill code and
 * offered when a template cell is edited, while the chosen template object rides in that cell's
 * Tag. SaveSetting turns the rows back into DySetting, or returns false at the first incomplete
 * row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using XPTable.Models;
using XPTable.Editors;
using XPTable.Events;
using System.Drawing.Printing;
using Evmenia.DranoNo.Windows.Reports.DY;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    public partial class DyPrintRearSetting : UserControl
    {
        // key / [printer] [template]
        private JsonObject dySetting = new JsonObject();
        /// <summary>
        /// Holds, per carrier code, an object with a "printer" name and a "template" object whose
        /// keys (type, templateId, templateName, templateUrl, customAreaUrl, wareExplain) are
        /// written by SaveSetting and read back by BindRows; assign it before BindData, since
        /// BindRows is where it is read.
        /// </summary>
        public JsonObject DySetting {
            get { return dySetting; }
            set { dySetting = value; }
        }

        /// <summary>
        /// Templates downloaded per waybill code (DYBase.WpCode, not the carrier code), filled by
        /// the worker completion handler and read when a template cell starts editing; an entry is
        /// replaced only by a later non-empty download.
        /// </summary>
        private Dictionary<string, DouYinUtil.DyTemplate[]> templateMap = new Dictionary<string, DouYinUtil.DyTemplate[]>();

        public DyPrintRearSetting()
        {
            InitializeComponent();
        }

        #region 初始化
        /// <summary>
        /// Must run before BindData: later code addresses the columns by position (1 printer, 2
        /// template, 3 refresh button), and each row's cells by the same positions.
        /// </summary>
        public void Initialize()
        {
            // 初始化卖家账号
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList) {
                // Only shops whose Platform equals 11 are offered; if none match, the combo stays
                // empty and RefreshEditor then skips every download.
                if (ts.Platform == 11) {
                    this.cmbShop.Items.Add(ts.Nick);
                }
            }
            if (this.cmbShop.Items.Count > 0) {
                this.cmbShop.SelectedIndex = 0;
            }

            // 初始化快递模板
            TextColumn col0 = new TextColumn();
            col0.Editable = false;                  // 快递公司
            col0.Sortable = false;
            col0.Width = 80;
            col0.Text = "物流公司";
            tbCpTemplateCols.Columns.Add(col0);

            // [打印机]
            ComboBoxColumn col1 = new ComboBoxColumn();
            col1.Editable = true;
            col1.ShowDropDownButton = true;
            col1.Sortable = false;
            col1.Selectable = false;
            col1.Width = 130;
            col1.Text = "打印机";
            tbCpTemplateCols.Columns.Add(col1);

            // [模板格式]
            ComboBoxColumn col2 = new ComboBoxColumn();
            col2.Editable = true;
            col2.ShowDropDownButton = true;
            col2.Sortable = false;
            col2.Selectable = false;
            col2.Width = 150;
            col2.Text = "打印模板";
            ComboBoxCellEditor colEdit = new ComboBoxCellEditor();
            colEdit.DropDownStyle = DropDownStyle.DropDownList;
            // The template column's editor is created once here and keeps this handler; its item
            // list is refilled per row in grdCpTemplate_BeginEditing.
            colEdit.SelectedIndexChanged += new EventHandler(colTemplate_SelectedIndexChanged);
            col2.Editor = colEdit;
            tbCpTemplateCols.Columns.Add(col2);

            // [刷新]
            ButtonColumn col3 = new ButtonColumn();
            col3.Text = "刷新";
            col3.Width = 70;
            col3.Editable = true;
            col3.Alignment = ColumnAlignment.Center;
            tbCpTemplateCols.Columns.Add(col3);
        }

        private void DyPrintRearSetting_Load(object sender, EventArgs e)
        {
        }

        public void BindData()
        {
            DYBase temp = DYBase.CreateInstance("YTO");
            if (temp.UniformIdentity && !string.IsNullOrEmpty(temp.UniformIdentityOtherShop)) {
                // 如果设置了“订单管理-巴枪-获取重量、面单等，统一从店铺获取”，那么此处默认店铺设为该店铺
                this.cmbShop.SelectedItem = temp.UniformIdentityOtherShop;
            }
            // Subscribed only after the selection above is set, so that programmatic change does
            // not start a refresh before the rows exist.
            this.cmbShop.SelectedIndexChanged += cmbShop_SelectedIndexChanged;

            this.BindRows();   // 绑定代仓快递
            // RefreshEditor walks the rows, so BindRows has to run first.
            this.RefreshEditor();
        }

        private void RefreshEditor()
        {
            // A fresh printer editor is built on each refresh, so repeated refreshes do not pile
            // duplicate printer names into one list.
            BindPrinterList();   // 绑定打印机列表

            labError.Visible = false;
            if (this.cmbShop.SelectedItem == null)
            {
                // Without a selected shop no download is started, and templates already cached
                // stay as they are.
                return;
            }

            // 绑定模板列表
            foreach (Row row in this.tbCpTemplateRows.Rows)
            {
                string cpCode = (string)row.Cells[0].Tag;
                DYBase dyBase = DYBase.CreateInstance(cpCode);
                if (dyBase != null)
                {
                    // One download is started per row; two rows sharing a waybill code start two
                    // downloads, and the later completion wins in templateMap.
                    RequestDyTemplate(dyBase.WpCode);
                }
            }
        }

        private void BindPrinterList()
        {
            //为打印机下拉列表框添加值
            ComboBoxColumn printerCol = this.tbCpTemplateCols.Columns[1] as ComboBoxColumn;
            ComboBoxCellEditor printerEditor = new ComboBoxCellEditor();
            printerEditor.DropDownStyle = DropDownStyle.DropDownList;
            printerCol.Editor = printerEditor;
            try
            {
                // Enumerating installed printers can throw Win32Exception; the message box reports
                // it, and printers already added stay in the list.
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string printerStr = PrinterSettings.InstalledPrinters[i];
                    printerEditor.Items.Add(printerStr);
                }
            }
            catch (System.ComponentModel.Win32Exception werr)
            {
                Utility.WriteLine(werr.ToString());
                MessageBox.Show("没有可用打印机：" + werr.Message);
            }
        }

        // 从抖店下载指定物流的标准模版
        private void RequestDyTemplate(string wpCode)
        {
            // Every call shows the wait indicator and gets its own worker, and each completion
            // cancels the indicator once. The shop name is read here on the UI thread, so DoWork
            // does not need to touch controls.
            Utility.ShowWait(this);
            BackgroundWorker requestPddTemplateWorker = new BackgroundWorker();
            requestPddTemplateWorker.DoWork += new DoWorkEventHandler(requestPddTemplateWorker_DoWork);
            requestPddTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPddTemplateWorker_RunWorkerCompleted);
            requestPddTemplateWorker.RunWorkerAsync(new string[] { this.cmbShop.SelectedItem.ToString(), wpCode });
        }

        private void requestPddTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string seller = args[0];
            string sessionKey = null;
            // If the shop is not found in the cache, the session key stays null and the requests
            // are still made with it.
            TaobaoStatus sellerStatus = AppCache.FindTaobaoStatus(seller);
            if (sellerStatus != null)
            {
                sessionKey = sellerStatus.SessionKey;
            }
            string wpCode = args[1];
            string errMsg = null;
            //取标准模版
            List<DouYinUtil.DyTemplate> templates = DouYinUtil.RequestStandardTemplateList(sessionKey, wpCode, out errMsg);
            if (templates != null)
            {
                string localTemplateUrl = null;
                foreach (DouYinUtil.DyTemplate t in templates)
                {
                    // The first standard template of Type 11 supplies the URL for the local
                    // template added below.
                    if (t.Type == 11)
                    {//本地支持
                        localTemplateUrl = t.TemplateUrl;
                        break;
                    }
                }
                //取自定义模版
                List<DouYinUtil.DyTemplate> customTemplates = DouYinUtil.RequestCustomTemplateListV2(sessionKey, wpCode, out errMsg);
                if (customTemplates != null && customTemplates.Count > 0)
                {
                    foreach (DouYinUtil.DyTemplate t in customTemplates)
                    {//从标准模版中找到标准url
                        // Each custom template takes its TemplateUrl from the standard template
                        // named by its ParentId, or null when none matches.
                        t.TemplateUrl = FindStdTemplateUrl(templates, t.ParentId);
                    }
                }
                // The final order is the local entry first, then the custom ones, then the
                // standard ones: standard [S1 of Type 11, S2] plus custom [C1 with ParentId S2]
                // gives [local, C1, S1, S2], with C1 carrying S2's URL.
                templates.InsertRange(0, customTemplates);

                if (localTemplateUrl != null)
                {//本地打印模版
                    DouYinUtil.DyTemplate tmpl = new DouYinUtil.DyTemplate();
                    tmpl.TemplateName = "银狐本地临时模板";
                    tmpl.TemplateId = "[local]";
                    tmpl.TemplateUrl = localTemplateUrl;
                    // The custom area is a file URL to the report file that the YTO instance
                    // names, under the Reports folder of the application's startup path.
                    tmpl.CustomAreaUrl = "file:///" + Application.StartupPath + "/Reports/" + DYBase.CreateInstance("YTO").GetReportFile();
                    tmpl.Type = 20;
                    tmpl.ParentId = "local-1";
                    templates.Insert(0, tmpl);
                }
            }
            // templates is null when the standard request returned null; errMsg comes from the
            // custom request whenever that request ran, since both calls write the same out
            // variable.
            e.Result = new object[] { wpCode, templates, errMsg };
        }

        private string FindStdTemplateUrl(List<DouYinUtil.DyTemplate> standardTemplates, string parentId)
        {
            for (int i = 0; i < standardTemplates.Count; i++)
            {
                DouYinUtil.DyTemplate temp = standardTemplates[i];
                // A Type below 20 keeps the search to standard entries; the local entry that
                // DoWork builds has Type 20.
                if (temp.Type < 20 && temp.TemplateId.Equals(parentId))
                {//找到了
                    return temp.TemplateUrl;
                }
            }
            return null;
        }

        private void requestPddTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may have been closed while the download ran; in that case its labels are
            // left alone.
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelWait(this);
            if (e.Error != null)
            {
                this.labError.Visible = true;
                this.labError.Text = "错误：" + e.Error.Message;
                return;
            }
            object[] result = e.Result as object[];
            string wpCode = result[0] as string;
            List<DouYinUtil.DyTemplate> templates = result[1] as List<DouYinUtil.DyTemplate>;
            string errMsg = result[2] as string;
            if (templates != null && templates.Count > 0)
            {
                // Stored as an array so it can be handed straight to the editor's AddRange in
                // grdCpTemplate_BeginEditing.
                this.templateMap[wpCode] = templates.ToArray();
                return;
            }

            // An empty or missing list with no error message leaves the label hidden and keeps any
            // earlier cached templates for this code.
            if (errMsg == null)
            {
                return;
            }

            this.labError.Visible = true;
            this.labError.Text = "错误：" + errMsg;
        }
        #endregion

        #region 编辑代发快递
        private void grdCpTemplate_BeginEditing(object sender, CellEditEventArgs e)
        {
            // Column 2 is the template column; its shared editor is refilled for the row being
            // edited.
            if (e.Editor is ComboBoxCellEditor && e.Column == 2)
            {//模板下拉框特别处理
                ComboBoxCellEditor editor = (ComboBoxCellEditor)e.Editor;
                string cpCode = this.tbCpTemplateRows.Rows[e.Row].Cells[0].Tag as string;
                DYBase dyBase = DYBase.CreateInstance(cpCode);
                // Cleared first, so a row whose carrier has no cached templates does not show
                // another row's list.
                editor.Items.Clear();
                if (dyBase != null && this.templateMap.ContainsKey(dyBase.WpCode))
                {
                    editor.Items.AddRange(this.templateMap[dyBase.WpCode]);
                }
            }
        }

        private void colTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxCellEditor editor = sender as ComboBoxCellEditor;
            Cell ed = editor.EditingCell;
            DouYinUtil.DyTemplate temp = editor.SelectedItem as DouYinUtil.DyTemplate;
            // The selected template object is kept in the cell's Tag, which SaveSetting reads; the
            // cell text alone is not enough to rebuild the setting.
            ed.Tag = temp;
        }
        #endregion

        #region 其它
        // 绑定代仓快递
        private void BindRows()
        {
            string defaultPrinter = UserSetting.DefaultPrinter;
            // An empty saved default printer falls back to the system default printer name, read
            // from a new PrintDocument.
            if (defaultPrinter.Length <= 0)
            {
                PrintDocument doc = new PrintDocument();
                defaultPrinter = doc.PrinterSettings.PrinterName;
            }

            string logistics = UserSetting.DYELogistics;
            if (string.IsNullOrEmpty(logistics))
            {
                logistics = AppCache.GetSystemSettingValue("DYELogistics", string.Empty);
            }
            // Codes come comma-separated; any code for which CreateInstance returns null is
            // skipped and gets no row.
            string[] cpCodes = logistics.Split(',');
            foreach (string cpCode in cpCodes)
            {
                DYBase dyInstance = DYBase.CreateInstance(cpCode);
                if (dyInstance != null)
                {
                    JsonObject itemSetting = null;
                    // Saved settings are looked up by the instance's CpCode, which is also the key
                    // SaveSetting writes back from the name cell's Tag.
                    if (this.DySetting != null && this.DySetting.Contains(dyInstance.CpCode))
                    {
                        itemSetting = this.DySetting[dyInstance.CpCode] as JsonObject;
                    }

                    // [代仓快递名称]
                    Cell nameCell = new Cell(dyInstance.Name);
                    nameCell.Tag = dyInstance.CpCode;      //用 Tag 属性保存物流编码

                    //  [打印机]
                    string printerName = defaultPrinter;  //默认是本机默认打印机
                    // Printer precedence is the saved setting first, then the
                    // ExpressTemplatePrinter entry keyed "D-" plus the carrier code, then the
                    // default printer.
                    if (itemSetting != null && itemSetting.Contains("printer"))
                    {
                        printerName = (string)itemSetting["printer"];
                    }
                    //  考虑向下兼容:原 UserSetting.ExpressTemplatePrinter 的 Key = D-物流Code
                    else if (UserSetting.ExpressTemplatePrinter.ContainsKey("D-" + dyInstance.CpCode))
                    {
                        printerName = UserSetting.ExpressTemplatePrinter["D-" + dyInstance.CpCode];
                    }

                    // [模板]
                    DouYinUtil.DyTemplate templateItem = null;
                    if (itemSetting != null && itemSetting.Contains("template"))
                    {
                        JsonObject template = itemSetting["template"] as JsonObject;
                        templateItem = new DouYinUtil.DyTemplate();
                        templateItem.TemplateId = (string)(template["templateId"]);
                        templateItem.TemplateName = (string)(template["templateName"]);
                        templateItem.TemplateUrl = (string)(template["templateUrl"]);
                        templateItem.CustomAreaUrl = (string)(template["customAreaUrl"]);
                        // The type is parsed from its text form, so whatever numeric type the JSON
                        // value was read as, it ends up as an int.
                        templateItem.Type = int.Parse(template["type"].ToString());
                        templateItem.WareExplain = (string)(template["wareExplain"]);
                    }
                    Cell templateCell = new Cell((templateItem != null) ? templateItem.TemplateName : string.Empty);
                    templateCell.Tag = templateItem;

                    // Cell order must match the columns built in Initialize: name, printer,
                    // template, refresh button.
                    Row row = new Row(new Cell[] { nameCell, new Cell(printerName), templateCell, new Cell("刷新") });
                    this.tbCpTemplateRows.Rows.Add(row);
                }
            }
        }

        public bool SaveSetting()
        {
            // Cleared up front, so a false return leaves DySetting holding only the rows checked
            // before the incomplete one.
            DySetting.Clear();

            foreach (Row row in this.tbCpTemplateRows.Rows)
            {
                JsonObject itemSetting = new JsonObject();

                //[代仓快递名称]
                string cpCode = (string)(row.Cells[0].Tag);
                string cpName = row.Cells[0].Text;

                //[打印机]
                string printer = row.Cells[1].Text;
                // Rows are checked in grid order, and the first row without a printer or a
                // template stops the save with a message.
                if (string.IsNullOrEmpty(printer))
                {
                    MessageBox.Show("请为 " + cpName + " 选择打印机");
                    return false;
                }
                itemSetting.Put("printer", printer);

                //[打印模板]
                DouYinUtil.DyTemplate template = (DouYinUtil.DyTemplate)(row.Cells[2].Tag);
                if (template == null)
                {
                    MessageBox.Show("请为 " + cpName + " 选择打印模板");
                    return false;
                }
                JsonObject itemTemplate = new JsonObject();
                itemTemplate.Put("type", template.Type);
                itemTemplate.Put("templateId", template.TemplateId);
                itemTemplate.Put("templateName", template.TemplateName);
                itemTemplate.Put("templateUrl", template.TemplateUrl);
                itemTemplate.Put("customAreaUrl", template.CustomAreaUrl);
                itemTemplate.Put("wareExplain", template.WareExplain);
                itemSetting.Put("template", itemTemplate);

                DySetting.Put(cpCode, itemSetting);
            }
            return true;
        }

        #endregion

        #region 刷新
        private void grdCpTemplate_CellButtonClicked(object sender, CellButtonEventArgs e)
        {
            // Column 3 is the refresh button; it reloads printers and templates for every row, not
            // only the clicked one.
            if (e.Column == 3)
            {
                this.RefreshEditor();
            }
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshEditor();
        }
        #endregion
    }
}
