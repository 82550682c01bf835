/*
 * Lets the user pick a printer and a Cainiao cloud-print template for each configured logistics
 * company, and stores the choices in a JsonObject keyed by company code. The host calls Initialize
 * first, which fills the shop list and builds the four grid columns, and then BindData, which
 * starts a template fetch and adds one row per company. Templates are fetched on a
 * BackgroundWorker through the TOP API using the selected shop's session, and land in the shared
 * templates list. The template dropdown, FindTemplate and SaveSetting all read that list.
 * SaveSetting checks every row and rebuilds CnSetting from the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using static Evmenia.DranoNo.Windows.WinForms.DlgPrintWLB;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
	public partial class CnPrintRearSetting : UserControl
	{
        /// <summary>
        /// Keyed by company code; each value holds a "printer" string and a "template" object.
        /// BindRows reads it to preselect values and SaveSetting rebuilds it from scratch.
        /// </summary>
        private JsonObject cnSetting = new JsonObject();
        /// <summary>
        /// BindRows accepts a null value here, but SaveSetting calls Clear on the backing field, so
        /// it needs a non-null object.
        /// </summary>
        public JsonObject CnSetting
        {
            get { return cnSetting; }
            set { cnSetting = value;}
        }

		/// <summary>
		/// Starts empty and is replaced wholesale when a fetch completes. It holds both user
		/// templates and system-template variants for every company of the current shop.
		/// </summary>
		private List<CainiaoTemplate> templates = new List<CainiaoTemplate>();

		public CnPrintRearSetting()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Must run exactly once before BindData: it adds the columns that later code addresses by
        /// index, and a second call would add them again.
        /// </summary>
        public void Initialize()
        {
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                // Only shops whose Platform is 0 or 1 are offered.
                if (ts.Platform <= 1)
                    cmbShop.Items.Add(ts.Nick);
            }
            // Selecting the first shop lets RefreshEditor start a template fetch; with no shops,
            // no fetch is made.
            if (cmbShop.Items.Count > 0)
                cmbShop.SelectedIndex = 0;

            // Column order is relied on elsewhere: 0 is the company (its Tag holds the code), 1 is
            // the printer, 2 is the template (its Tag holds the id), and 3 is the refresh button.
            ColumnModel column_model = tbCpTemplateCols;

			TextColumn col_name = new TextColumn();
            col_name.Editable = false;
            col_name.Sortable = false;
			col_name.Width = 80;
			col_name.Text = "物流公司";
			column_model.Columns.Add(col_name);

            ComboBoxColumn col_printer = new ComboBoxColumn();
            col_printer.Editable = true;
            col_printer.ShowDropDownButton = true;
            col_printer.Sortable = false;
            col_printer.Selectable = false;
            
            col_printer.Width = 130;
            col_printer.Text = "打印机";
            column_model.Columns.Add(col_printer);

            ComboBoxColumn col_template = new ComboBoxColumn();
            col_template.Editable = true;
            col_printer.ShowDropDownButton = true;
            col_template.Sortable = false;
            col_template.Selectable = false;

            col_template.Width = 150;
            col_template.Text = "打印模板";

            // This editor's SelectedIndexChanged handler writes the chosen template id into the
            // cell Tag. Its item list is refilled per row in grdCpTemplate_BeginEditing.
            ComboBoxCellEditor combo_model = new ComboBoxCellEditor();
            combo_model.DropDownStyle = DropDownStyle.DropDownList;
            combo_model.SelectedIndexChanged += new EventHandler(colTemplate_SelectedIndexChanged);

            col_template.Editor = combo_model;
            column_model.Columns.Add(col_template);

			// Column 3; grdCpTemplate_CellButtonClicked calls RefreshEditor when its button is
			// clicked.
			ButtonColumn col_click = new ButtonColumn();
			col_click.Text = "刷新";
			col_click.Width = 70;
			col_click.Editable = true;
			col_click.Alignment = ColumnAlignment.Center;
			column_model.Columns.Add(col_click);
		}

		private void CnPrintRearSetting_Load(object sender, EventArgs e)
		{

		}

        /// <summary>
        /// The YTO shop preselection happens before the SelectedIndexChanged handler is attached,
        /// so it does not start an extra fetch; RefreshEditor then runs once explicitly. Each call
        /// adds rows and attaches the handler again.
        /// </summary>
        public void BindData()
        {
            WlbBase YTO = WlbBase.CreateInstance("YTO");
            if (YTO.UniformIdentity && !string.IsNullOrEmpty(YTO.UniformIdentityOtherShop))
                cmbShop.SelectedItem = YTO.UniformIdentityOtherShop;
            cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);

            RefreshEditor();
            BindRows();
        }
        /// <summary>
        /// Rebuilds the printer list synchronously. The template fetch is asynchronous, so
        /// templates still holds older or empty data until the worker finishes.
        /// </summary>
        private void RefreshEditor()
        {
            BindPrinterList();
            if (cmbShop.SelectedItem != null)
                RequestCainiaoTemplate();
        }
        /// <summary>
        /// Creates a new editor on every call, so the printer list reflects the printers installed
        /// at that moment.
        /// </summary>
        private void BindPrinterList()
        {
            ComboBoxColumn col = (tbCpTemplateCols.Columns[1] as ComboBoxColumn);
            ComboBoxCellEditor combo_model = new ComboBoxCellEditor();
            combo_model.DropDownStyle = DropDownStyle.DropDownList;

            col.Editor = combo_model;
            try
            {
                // A Win32Exception while enumerating printers is logged and shown; the editor
                // keeps whatever names were added before the failure.
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string printer_name = PrinterSettings.InstalledPrinters[i];
                    combo_model.Items.Add(printer_name);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Uses a new worker per call and passes the shop nick as the argument, so the worker never
        /// reads the combo box off the UI thread. If calls overlap, whichever finishes last sets
        /// templates.
        /// </summary>
        private void RequestCainiaoTemplate()
        {
            BackgroundWorker requestCainiaoTemplateWorker = new BackgroundWorker();
            requestCainiaoTemplateWorker.DoWork += new DoWorkEventHandler(requestCainiaoTemplateWorker_DoWork);
            requestCainiaoTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCainiaoTemplateWorker_RunWorkerCompleted);
            requestCainiaoTemplateWorker.RunWorkerAsync(cmbShop.SelectedItem.ToString());
        }

        /// <summary>
        /// Runs on a worker thread. It first collects the user's own standard templates (Type 2),
        /// then system standard templates (Type 0), and returns them together via e.Result.
        /// </summary>
        private void requestCainiaoTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string nick = e.Argument as string;
            TopClient client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(nick));
            List<CainiaoTemplate> items = new List<CainiaoTemplate>();

            #region 查询菜鸟用户标准模板
            CainiaoCloudprintMystdtemplatesGetRequest res1 = new CainiaoCloudprintMystdtemplatesGetRequest();
            CainiaoCloudprintMystdtemplatesGetResponse rsp1 = client.Request(res1);
            if (rsp1 != null && !rsp1.IsError && rsp1.Result != null && rsp1.Result.Datas != null && rsp1.Result.Datas.Count > 0)
            {
                for (int i = 0; i < rsp1.Result.Datas.Count; i++)
                {
                    foreach (CainiaoCloudprintMystdtemplatesGetResponse.UserTemplateDoDomain item in rsp1.Result.Datas[i].UserStdTemplates)
                    {
                        // For the carrier code LE09252050 the brand is forced to FW. The CpCode is
                        // then remapped: FW goes to FWSY, SF with brand FOP goes to SFKY, and SF
                        // with brand default goes to SF(old). GetTemplates matches these remapped
                        // codes against the row's company code.
                        if ("LE09252050".Equals(rsp1.Result.Datas[i].CpCode))
                            item.BrandCode = "FW";
                        CainiaoTemplate template = new CainiaoTemplate();
                        template.CpCode = rsp1.Result.Datas[i].CpCode;
                        if ("LE09252050".Equals(rsp1.Result.Datas[i].CpCode) || "FW".Equals(item.BrandCode))
                            template.CpCode = "FWSY";
                        if (template.CpCode.Equals("SF") && "FOP".Equals(item.BrandCode))
                            template.CpCode = "SFKY";
                        if (template.CpCode.Equals("SF") && "default".Equals(item.BrandCode))
                            template.CpCode = "SF(old)";
                        template.TemplateId = item.UserStdTemplateId;
                        template.TemplateUrl = item.UserStdTemplateUrl;
                        template.TemplateName = item.UserStdTemplateName;
                        template.Type = 2;
                        // A synchronous extra request per user template, made on the worker
                        // thread.
                        RequestCustomArea(client, item.UserStdTemplateId, template);
                        items.Add(template);
                    }
                }
            }
            #endregion
            #region 查询菜鸟系统标准模板
            CainiaoCloudprintStdtemplatesGetRequest res2 = new CainiaoCloudprintStdtemplatesGetRequest();
            CainiaoCloudprintStdtemplatesGetResponse rsp2 = client.Request(res2);
            if (rsp2 != null && !rsp2.IsError && rsp2.Result != null && rsp2.Result.Datas != null && rsp2.Result.Datas.Count > 0)
            {
                // Fetched once and shared by every system template in the loop below.
                CainiaoCloudprintIsvResourcesGetRequest res3 = new CainiaoCloudprintIsvResourcesGetRequest();
                res3.IsvResourceType = "CUSTOM_AREA";
                CainiaoCloudprintIsvResourcesGetResponse rsp3 = client.Request(res3);
                List<CainiaoTemplate> customs = new List<CainiaoTemplate>();
                for (int i = 0; i < rsp2.Result.Datas.Count; i++)
                {
                    foreach (CainiaoCloudprintStdtemplatesGetResponse.StandardTemplateDoDomain item in rsp2.Result.Datas[i].StandardTemplates)
                    {
                        if ("LE09252050".Equals(rsp2.Result.Datas[i].CpCode))
                            item.BrandCode = "FW";
                        CainiaoTemplate template = new CainiaoTemplate();
                        // Prefixes the digits, so standard id 123 becomes 999999123. This variant
                        // then has a different id from the plain copy added to customs. long.Parse
                        // throws OverflowException if the combined digits exceed the long range,
                        // and that would surface as e.Error.
                        template.TemplateId = long.Parse("999999" + item.StandardTemplateId);
                        template.CpCode = rsp2.Result.Datas[i].CpCode;
                        if ("LE09252050".Equals(rsp2.Result.Datas[i].CpCode) || "FW".Equals(item.BrandCode))
                            template.CpCode = "FWSY";
                        if (template.CpCode.Equals("SF") && "FOP".Equals(item.BrandCode))
                            template.CpCode = "SFKY";
                        if (template.CpCode.Equals("SF") && "default".Equals(item.BrandCode))
                            template.CpCode = "SF(old)";
                        template.TemplateUrl = item.StandardTemplateUrl;
                        // IndexOf > 0 requires the phrase to appear after the first character. For
                        // example, "XX标准模板" becomes "XX银狐模板"; names without any of the phrases get
                        // "-银狐" appended.
                        if (item.StandardTemplateName.IndexOf("标准模板") > 0)
                            template.TemplateName = item.StandardTemplateName.Replace("标准模板", "银狐模板");
                        else if (item.StandardTemplateName.IndexOf("标准模版") > 0)
                            template.TemplateName = item.StandardTemplateName.Replace("标准模版", "银狐模板");
                        else if (item.StandardTemplateName.IndexOf("标准面单") > 0)
                            template.TemplateName = item.StandardTemplateName.Replace("标准面单", "银狐模板");
                        else
                            template.TemplateName = item.StandardTemplateName + "-银狐";

                        template.Type = 0;

                        string hqgn = null, print_area = null;
                        // Templates whose name contains 标准三联 skip resource matching, so print_area
                        // stays null and no variant is added for them.
                        if (rsp3 != null && rsp3.Result != null && rsp3.Result.ResourceList != null && rsp3.Result.ResourceList.Count > 0 && item.StandardTemplateName.IndexOf("标准三联")<0)
                        {
                            foreach (CainiaoCloudprintIsvResourcesGetResponse.IsvResourceDoDomain resource in rsp3.Result.ResourceList)
                            {
                                // 便携 一联 标准
                                if (item.StandardTemplateName.IndexOf("便携") > 0 && resource.ResourceName.IndexOf("便携") < 0)
                                    continue;
                                // For each keyword found in the template name (past position 0), a
                                // resource lacking that keyword is skipped. The else binds only to
                                // the 标准 test, and the last surviving "[General]" resource wins.
                                if (item.StandardTemplateName.IndexOf("一联") > 0 && resource.ResourceName.IndexOf("一联") < 0)
                                    continue;
                                if (item.StandardTemplateName.IndexOf("标准") > 0 && resource.ResourceName.IndexOf("标准") < 0)
                                    continue;
                                else if (resource.ResourceName.StartsWith("[General]"))
                                    hqgn = resource.ResourceUrl;
                            }
                            // Remains null when no resource matched.
                            print_area = hqgn;
                        }

                        template.CustomAreaUrl = print_area;
                        template.WareExplain = "OrderWareExplain";
                        // The custom-area variant is listed only when a matching resource was
                        // found.
                        if (template.CustomAreaUrl != null)
                            items.Add(template);

                        // A plain entry with the original id and name and no custom area. These
                        // are collected in customs and appended after all variants.
                        CainiaoTemplate orig_template = template.Clone() as CainiaoTemplate;
                        orig_template.TemplateId = item.StandardTemplateId;
                        orig_template.CustomAreaUrl = null;
                        orig_template.TemplateName = item.StandardTemplateName;
                        customs.Add(orig_template);
                    }
                }
                items.AddRange(customs);
            }
            #endregion
            // A failed or empty response skips only its own section, so the result can be a
            // partial or empty list.
            e.Result = items;
        }

        /// <summary>
        /// Only the first data entry is read. Its URL fills CustomAreaUrl, and WareExplain is taken
        /// from the first key starting with "_data.CP_OrderWareExplain".
        /// </summary>
        private void RequestCustomArea(TopClient client, long templateId, CainiaoTemplate item)
        {
            CainiaoCloudprintCustomaresGetRequest res = new CainiaoCloudprintCustomaresGetRequest();
            res.TemplateId = templateId;
            CainiaoCloudprintCustomaresGetResponse rsp = client.Request(res);
            if (rsp != null && !rsp.IsError && rsp.Result != null && rsp.Result.Datas != null && rsp.Result.Datas.Count > 0)
            {
                item.CustomAreaUrl = rsp.Result.Datas[0].CustomAreaUrl;
                if (rsp.Result.Datas[0].Keys != null)
                {
                    foreach (CainiaoCloudprintCustomaresGetResponse.KeyResultDomain key in rsp.Result.Datas[0].Keys)
                    {
                        // The longer prefix must be tested first because it also matches the
                        // shorter one.
                        if (key.KeyName.StartsWith("_data.CP_OrderWareExplain_"))
                        {
                            // "_data.CP_OrderWareExplain_1" becomes "_data.CP_OrderWareExplain1",
                            // and Substring(9) drops the 9-character "_data.CP_", giving
                            // "OrderWareExplain1".
                            item.WareExplain = key.KeyName.Replace("CP_OrderWareExplain_", "CP_OrderWareExplain").Substring(9);
                            break;
                        }
                        else if (key.KeyName.StartsWith("_data.CP_OrderWareExplain"))
                        {
                            // "_data.CP_OrderWareExplain" yields "OrderWareExplain", the same
                            // value set for system templates.
                            item.WareExplain = key.KeyName.Substring(9);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skipped if the control was disposed while the worker ran. On error the exception is
        /// logged and the previous templates list is kept.
        /// </summary>
        private void requestCainiaoTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                return;
            }
            // Open template dropdowns pick up the new list the next time editing of a template
            // cell starts.
            templates = e.Result as List<CainiaoTemplate>;
        }

        /// <summary>
        /// Each time a template cell starts editing, its choices are refilled with the templates
        /// whose CpCode equals that row's company code from Cells[0].Tag.
        /// </summary>
        private void grdCpTemplate_BeginEditing(object sender, XPTable.Events.CellEditEventArgs e)
        {
            if (e.Editor is ComboBoxCellEditor && e.Column == 2)
            {
                ((ComboBoxCellEditor)e.Editor).Items.Clear();
                ((ComboBoxCellEditor)e.Editor).Items.AddRange(GetTemplates(tbCpTemplateRows.Rows[e.Row].Cells[0].Tag as string));
            }
        }
        /// <summary>
        /// Stores the chosen id as a string in the cell Tag. SaveSetting reads that Tag rather than
        /// the displayed text.
        /// </summary>
        private void colTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxCellEditor editor = sender as ComboBoxCellEditor;
            Cell cell = editor.EditingCell;
            CainiaoTemplate item = editor.SelectedItem as CainiaoTemplate;
            cell.Tag = item.TemplateId.ToString();
        }
        /// <summary>
        /// Exact, case-sensitive match on the remapped CpCode; returns an empty array when nothing
        /// matches.
        /// </summary>
        private CainiaoTemplate[] GetTemplates(string cpCode)
        {
            List<CainiaoTemplate> items = new List<CainiaoTemplate>();
            foreach (CainiaoTemplate item in templates)
            {
                if (item.CpCode.Equals(cpCode))
                    items.Add(item);
            }
            return items.ToArray();
        }

        /// <summary>
        /// The default printer comes from UserSetting, or else from the system default via a new
        /// PrintDocument. Companies come from a comma-separated list of codes, and codes for which
        /// CreateInstance returns null are skipped.
        /// </summary>
        private void BindRows()
        {
            string default_printer = UserSetting.DefaultPrinter;
            if (default_printer.Length <= 0)
            {
                PrintDocument p = new PrintDocument();
                default_printer = p.PrinterSettings.PrinterName;
            }
            string e_expresses = UserSetting.WlbELogistics;
            if (string.IsNullOrEmpty(e_expresses))
                e_expresses = AppCache.GetSystemSettingValue("WlbELogistics", string.Empty);
            string[] e = e_expresses.Split(',');

            foreach (string item in e)
            {
                WlbBase wlb = WlbBase.CreateInstance(item);
                if (wlb != null)
                {
                    JsonObject cp = null;
                    if (CnSetting != null && CnSetting.Contains(wlb.CpCode))
                        cp = CnSetting[wlb.CpCode] as JsonObject;

                    Cell cellCaption = new Cell(wlb.Name);
                    cellCaption.Tag = wlb.CpCode;

                    // 读取已保存的打印机

                    string printer = default_printer;
                    // Printer precedence: the saved JSON value, then the older per-company "E-"
                    // entry, then the default printer.
                    if (cp != null && cp.Contains("printer"))
                        printer = (string)cp["printer"];
                    else if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-" + wlb.CpCode))
                        printer = UserSetting.ExpressTemplatePrinter["E-" + wlb.CpCode];

                    string template = null;
                    string template_name = null;

                    // 读取已保存的打印模板
                    if (cp != null && cp.Contains("template"))
                    {
                        JsonObject template_obj = cp["template"] as JsonObject;
                        template = template_obj["templateId"].ToString();
                        template_name = (string)template_obj["templateName"];
                    }
                    // Falls back to the older per-company "E-" template id. The display name is
                    // found only if templates already holds that id, otherwise it stays null.
                    // long.Parse throws on a non-numeric stored value.
                    if (template == null && UserSetting.ExpressTemplate.ContainsKey("E-" + wlb.CpCode))
                    {
                        template = UserSetting.ExpressTemplate["E-" + wlb.CpCode];
                        CainiaoTemplate t = FindTemplate(long.Parse(template));
                        if (t != null)
                            template_name = t.TemplateName;
                    }

                    // Text shows the name while Tag holds the id, matching what
                    // colTemplate_SelectedIndexChanged writes.
                    Cell cellTemplate = new Cell(template_name);
                    cellTemplate.Tag = template;
                    Row row = new Row(new Cell[] { 
                        cellCaption, 
                        new Cell(printer), 
                        cellTemplate, 
                        new Cell("刷新") 
                    });
                    tbCpTemplateRows.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Linear search returning the first entry with that id. Returns null for an unknown id or
        /// when templates is null, for example after a worker result that was not a list.
        /// </summary>
        private CainiaoTemplate FindTemplate(long id)
        {
            if (templates != null)
            {
                foreach (CainiaoTemplate item in templates)
                {
                    if (item.TemplateId.Equals(id))
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false at the first row missing a printer or a valid template. Because the
        /// setting is cleared first, a false return leaves it holding only the rows before that
        /// one.
        /// </summary>
        public bool SaveSetting()
        {
            cnSetting.Clear();
            foreach (Row row in tbCpTemplateRows.Rows)
            {
                JsonObject cp = new JsonObject();
                
                //物流
                string cpCode = (string)row.Cells[0].Tag;
                string wlbName = (string)row.Cells[0].Text;
                
                // 打印机
                string printer = row.Cells[1].Text;
                if (string.IsNullOrEmpty(printer))
                {
                    MessageBox.Show("请为 " + wlbName + " 选择打印机");
                    return false;
                }
                cp.Put("printer", printer);

                // 打印模板
                string template = (string)row.Cells[2].Tag;
                if (string.IsNullOrEmpty(template))
                {
                    MessageBox.Show("请为 " + wlbName + " 选择打印模板");
                    return false;
                }
                // The id must exist in the current templates list. A saved id absent from the list
                // fetched for the current shop forces the user to reselect.
                CainiaoTemplate t = FindTemplate(long.Parse(template));
                if (t == null)
                {
                    MessageBox.Show("请为 " + wlbName + " 重新选择打印模板");
                    return false;
                }
                // Copies the template fields into the saved object so that reading it later does
                // not require refetching.
                JsonObject templateObj = new JsonObject();
                templateObj.Put("type", t.Type);
                templateObj.Put("templateId", t.TemplateId);
                templateObj.Put("templateName", t.TemplateName);
                templateObj.Put("templateUrl", t.TemplateUrl);
                templateObj.Put("customAreaUrl", t.CustomAreaUrl);
                templateObj.Put("wareExplain", t.WareExplain);
                cp.Put("template", templateObj);

                cnSetting.Put(cpCode, cp);
            }
            
            return true;
        }

        private void grdCpTemplate_CellButtonClicked(object sender, CellButtonEventArgs e)
        {
            // The button in column 3 refreshes both printers and templates for the selected shop.
            if (e.Column == 3)
            {
                RefreshEditor();
            }
        }

        /// <summary>
        /// Attached in BindData. A new shop means a new session key, so templates are fetched again
        /// for it.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshEditor();
        }
	}
}
