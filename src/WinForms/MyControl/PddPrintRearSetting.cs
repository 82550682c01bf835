/*
 * A WinForms control that lets the user pick, for one shop, a printer and a print template for
 * each carrier listed in the configured carrier list. Initialize fills the shop list and builds
 * four grid columns: name, printer, template and refresh. BindData then builds one row per carrier
 * from PddSetting and the user settings, and RefreshEditor fetches templates. Each fetch runs on
 * its own BackgroundWorker and stores its templates in templateMap under the carrier's WpCode. The
 * template editor is filled from that map when editing begins, and the chosen template is kept in
 * the cell's Tag. SaveSetting rebuilds PddSetting from the rows, so Initialize must run before
 * BindData and SaveSetting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using System.Drawing.Printing;
using Evmenia.DranoNo.Windows.Reports.PDD;
using XPTable.Models;
using XPTable.Editors;
using Evmenia.DranoNo.Windows.WinForms;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    public class PddPrintRearSetting : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private XPTable.Models.Table grdCpTemplate;
        private XPTable.Models.ColumnModel tbCpTemplateCols;
        private XPTable.Models.TableModel tbCpTemplateRows;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.Label labError;

        /// <summary>
        /// Keyed by carrier CpCode; each value holds "printer" and a "template" object with type,
        /// templateId, templateName, templateUrl, customAreaUrl and wareExplain. BindRows reads it,
        /// so assign it before BindData; SaveSetting rewrites it.
        /// </summary>
        public JsonObject PddSetting { get; set; } = new JsonObject();
        /// <summary>
        /// Maps a WpCode to the templates from the last fetch that returned a non-empty list; a
        /// failed fetch leaves any earlier entry in place, and nothing here removes entries.
        /// </summary>
        private Dictionary<string, PinDuoDuoUtil.PddTemplate[]> templateMap = new Dictionary<string, PinDuoDuoUtil.PddTemplate[]>();
        public PddPrintRearSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists only shops whose Platform is 8. The columns are added in a fixed order: 0 carrier,
        /// 1 printer, 2 template, 3 refresh button. BindPrinterList, grdCpTemplate_BeginEditing,
        /// grdCpTemplate_CellButtonClicked and SaveSetting rely on these indexes. A second call
        /// would add the shops and columns again.
        /// </summary>
        public void Initialize()
        {
            foreach (var t in AppCache.TaobaoStatusList)
            {
                if (t.Platform == 8)
                {
                    this.cmbShop.Items.Add(t.Nick);
                }
            }
            if (this.cmbShop.Items.Count > 0)
            {
                this.cmbShop.SelectedIndex = 0;
            }
            {
                TextColumn col = new TextColumn();
                col.Editable = false;
                col.Sortable = false;
                col.Width = 80;
                col.Text = "物流公司";
                this.tbCpTemplateCols.Columns.Add(col);
                {
                    ComboBoxColumn col1 = new ComboBoxColumn();
                    col1.Editable = true;
                    col1.ShowDropDownButton = true;
                    col1.Sortable = false;
                    col1.Selectable = false;
                    col1.Width = 130;
                    col1.Text = "打印机";
                    this.tbCpTemplateCols.Columns.Add(col1);
                    {
                        ComboBoxColumn col2 = new ComboBoxColumn();
                        col2.Editable = true;
                        col1.ShowDropDownButton = true;
                        col2.Sortable = false;
                        col2.Selectable = false;
                        col2.Width = 150;
                        col2.Text = "打印模板";
                        {
                            // The DropDownList style allows only listed items. The
                            // SelectedIndexChanged hook copies each pick into the cell Tag, which
                            // is the value SaveSetting reads.
                            ComboBoxCellEditor editor = new ComboBoxCellEditor();
                            editor.DropDownStyle = DropDownStyle.DropDownList;
                            editor.SelectedIndexChanged += colTemplate_SelectedIndexChanged;
                            col2.Editor = editor;
                            this.tbCpTemplateCols.Columns.Add(col2);
                            {
                                ButtonColumn col3 = new ButtonColumn();
                                col3.Text = "刷新";
                                col3.Width = 70;
                                col3.Editable = true;
                                col3.Alignment = ColumnAlignment.Center;
                                this.tbCpTemplateCols.Columns.Add(col3);
                            }
                        }
                    }
                }

                
            }
        }

        private void PddPrintRearSetting_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The "YTO" instance is used only to read the uniform-identity settings; when they are
        /// set, that shop is selected. The shop handler is attached after this selection so the
        /// change does not trigger an extra RefreshEditor, and each call to BindData attaches it
        /// once more.
        /// </summary>
        public void BindData()
        {
            PDDBase pdd = PDDBase.CreateInstance("YTO");
            if (pdd.UniformIdentity && !string.IsNullOrEmpty(pdd.UniformIdentityOtherShop))
            {
                this.cmbShop.SelectedItem = pdd.UniformIdentityOtherShop;
            }
            this.cmbShop.SelectedIndexChanged += cmbShop_SelectedIndexChanged;
            BindRows();
            RefreshEditor();
        }

        /// <summary>
        /// Rebuilds the printer list and hides the old error, then starts one fetch per row when a
        /// shop is selected. Two rows with the same WpCode fetch it twice, and whichever finishes
        /// last fills templateMap.
        /// </summary>
        private void RefreshEditor()
        {
            BindPrinterList();
            this.labError.Visible = false;
            if (this.cmbShop.SelectedItem != null)
            {
                foreach (Row t in this.tbCpTemplateRows.Rows)
                {
                    string key = (string)t.Cells[0].Tag;
                    PDDBase pdd = PDDBase.CreateInstance(key);
                    if (pdd != null)
                    {
                        RequestPddTemplate(pdd.WpCode);
                    }
                }
            }
        }

        /// <summary>
        /// A new editor replaces column 1's editor on each call, so the list matches the printers
        /// installed now. If enumeration throws Win32Exception, the error is logged and shown, and
        /// the editor keeps the printers added so far.
        /// </summary>
        private void BindPrinterList()
        {
            ComboBoxColumn col = this.tbCpTemplateCols.Columns[1] as ComboBoxColumn;
            ComboBoxCellEditor editor = new ComboBoxCellEditor();
            editor.DropDownStyle = DropDownStyle.DropDownList;
            col.Editor = editor;
            try
            {
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string value = PrinterSettings.InstalledPrinters[i];
                    editor.Items.Add(value);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Needs cmbShop.SelectedItem to be non-null, which RefreshEditor checks. Each call shows
        /// the wait indicator, and each completion cancels it.
        /// </summary>
        private void RequestPddTemplate(string wpCode)
        {
            Utility.ShowWait(this, null);
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += requestPddTemplateWorker_DoWork;
            worker.RunWorkerCompleted += requestPddTemplateWorker_RunWorkerCompleted;
            worker.RunWorkerAsync(new string[] { this.cmbShop.SelectedItem.ToString(), wpCode });
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls. The session stays null when the shop
        /// is not in the cache. For each standard template, the custom-area templates are fetched
        /// and take the parent's TemplateUrl. reason holds whatever the last request wrote to it.
        /// </summary>
        void requestPddTemplateWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            string nick = args[0];
            string session = null;
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(nick);
            if (status != null)
            {
                session = status.SessionKey;
            }
            string wpCode = args[1];
            string reason = null;
            var list = PinDuoDuoUtil.RequestStdTemplates(nick, session, wpCode, out reason);
            if (list != null)
            {
                string reportTemplateUrl = null;
                List<PinDuoDuoUtil.PddTemplate> customareas = new List<PinDuoDuoUtil.PddTemplate>();
                foreach (var item in list)
                {
                    var items = PinDuoDuoUtil.RequestCustomaresTemplates(nick, session, wpCode, item.TemplateId, out reason);
                    if (items != null && items.Count > 0)
                    {
                        foreach (var subItem in items)
                        {
                            subItem.TemplateUrl = item.TemplateUrl;
                            customareas.Add(subItem);
                        }
                    }
                    // The loop overwrites reportTemplateUrl, so the last standard template with
                    // Type 3 or that name supplies it.
                    if (item.Type == 3 || item.TemplateName.Equals("快递一联单"))
                    {
                        reportTemplateUrl = item.TemplateUrl;
                    }
                }
                // Custom-area templates go ahead of standard ones. For example, standard [A, B]
                // with customs [a1, b1] gives [a1, b1, A, B]; with a report URL the local item is
                // inserted first, giving [local, a1, b1, A, B].
                list.InsertRange(0, customareas);
                if (reportTemplateUrl != null)
                {
                    // 部分shopApp 没钩快递电子面单， 所以在模板列表插入系统自己的模板文件
                    PinDuoDuoUtil.PddTemplate item = new PinDuoDuoUtil.PddTemplate();
                    item.TemplateName = "银狐本地临时模板";
                    item.TemplateId = "[local]";
                    item.TemplateUrl = reportTemplateUrl;
                    // The local file URL always uses the "YTO" instance's report file, whatever
                    // wpCode was requested.
                    item.CustomAreaUrl = "file:///" + Application.StartupPath + "/Reports/" + PDDBase.CreateInstance("YTO").GetReportFile();
                    item.Type = 100;
                    list.Insert(0, item);
                }
            }
            // list is null when the standard request fails; the WpCode travels with the result so
            // the completion handler knows which map entry to fill.
            e.Result = new object[] { wpCode, list, reason };
        }


        /// <summary>
        /// Runs on the UI thread. If the control was disposed while the fetch ran, it returns
        /// before touching controls, which also skips CancelWait. When DoWork throws, e.Error is
        /// set and reading e.Result would throw, hence the early return.
        /// </summary>
        void requestPddTemplateWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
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
            object[] state = e.Result as object[];
            string wpCode = state[0] as string;
            List<PinDuoDuoUtil.PddTemplate> items = state[1] as List<PinDuoDuoUtil.PddTemplate>;
            string reason = state[2] as string;
            // Only non-empty lists are stored. An empty or null list with a null reason shows no
            // error at all.
            if (items != null && items.Count > 0)
            {
                templateMap[wpCode] = items.ToArray();
            }
            else
            {
                if (reason != null)
                {
                    this.labError.Visible = true;
                    this.labError.Text = "错误：" + reason;
                }
            }
        }

        /// <summary>
        /// The template editor is shared by all rows, so it is cleared and refilled from the row's
        /// carrier entry each time editing starts. Before any fetch has finished, the list stays
        /// empty.
        /// </summary>
        private void grdCpTemplate_BeginEditing(object sender, XPTable.Events.CellEditEventArgs e)
        {
            if (e.Editor is ComboBoxCellEditor && e.Column == 2)
            {
                ComboBoxCellEditor editor = (ComboBoxCellEditor)e.Editor;
                string cpCode = this.tbCpTemplateRows.Rows[e.Row].Cells[0].Tag as string;
                PDDBase pdd = PDDBase.CreateInstance(cpCode);
                editor.Items.Clear();
                if (pdd != null && templateMap.ContainsKey(pdd.WpCode))
                {
                    editor.Items.AddRange(templateMap[pdd.WpCode]);
                }
            }
        }

        private void colTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxCellEditor editor = sender as ComboBoxCellEditor;
            Cell cell = editor.EditingCell;
            PinDuoDuoUtil.PddTemplate template = editor.SelectedItem as PinDuoDuoUtil.PddTemplate;
            cell.Tag = template;
        }

        /// <summary>
        /// The printer falls back from UserSetting.DefaultPrinter to the system default printer.
        /// The carrier list falls back from the user setting to the "PDDELogistics" system setting
        /// and is split on commas; keys that PDDBase cannot create are skipped. An empty setting
        /// yields one empty key, which is tried as well.
        /// </summary>
        private void BindRows()
        {
            string dftPrinter = UserSetting.DefaultPrinter;
            if (dftPrinter.Length <= 0)
            {
                dftPrinter = new PrintDocument().PrinterSettings.PrinterName;
            }
            string suppoert = UserSetting.PDDELogistics;
            if (string.IsNullOrEmpty(suppoert))
            {
                suppoert = AppCache.GetSystemSettingValue("PDDELogistics", string.Empty);
            }
            string[] cpList = suppoert.Split(',');
            foreach (string key in cpList)
            {
                PDDBase pdd = PDDBase.CreateInstance(key);
                if (pdd == null)
                {
                    continue;
                }
                JsonObject cpItem = null;
                if (PddSetting != null && PddSetting.Contains(pdd.CpCode))
                {
                    cpItem = PddSetting[pdd.CpCode] as JsonObject;
                }
                Cell cell1 = new Cell(pdd.Name);
                // Row cells hold data in their tags: column 0 holds the CpCode, and column 2 holds
                // the PddTemplate object, or null when none is saved.
                cell1.Tag = pdd.CpCode; // tag = cp-code
                Cell cell2 = new Cell(dftPrinter);
                // Printer precedence: a saved PddSetting printer first, then
                // ExpressTemplatePrinter under "P-" + CpCode, then the default printer.
                if (cpItem != null && cpItem.Contains("printer"))
                {
                    cell2.Text = (string)cpItem["printer"];
                }
                else if (UserSetting.ExpressTemplatePrinter.ContainsKey("P-" + pdd.CpCode))
                {
                    cell2.Text = UserSetting.ExpressTemplatePrinter["P-" + pdd.CpCode];
                }
                PinDuoDuoUtil.PddTemplate tmp = null;
                if (cpItem != null && cpItem.Contains("template"))
                {
                    JsonObject objTmp = cpItem["template"] as JsonObject;
                    tmp = new PinDuoDuoUtil.PddTemplate();
                    {
                        tmp.TemplateId = (string)objTmp["templateId"];
                        tmp.TemplateName = (string)objTmp["templateName"];
                        tmp.TemplateUrl = (string)objTmp["templateUrl"];
                        tmp.CustomAreaUrl = (string)objTmp["customAreaUrl"];
                        // Going through ToString lets int.Parse accept whatever numeric type the
                        // JSON value holds.
                        tmp.Type = int.Parse(objTmp["type"].ToString());
                        tmp.WareExplain = (string)objTmp["wareExplain"];
                    }
                }
                Cell cell3 = new Cell(tmp != null ? tmp.TemplateName : string.Empty);
                cell3.Tag = tmp;
                Cell cell4 = new Cell("刷新");
                Row row = new Row(new Cell[] { cell1, cell2, cell3, cell4 });
                this.tbCpTemplateRows.Rows.Add(row);
            }
        }

        /// <summary>
        /// PddSetting is cleared first and filled row by row, so a false return leaves only the
        /// rows before the failing one. For example, with row A complete and row B lacking a
        /// template, PddSetting holds A only and the method returns false after the message.
        /// </summary>
        public bool SaveSetting()
        {
            PddSetting.Clear();
            foreach (Row table in this.tbCpTemplateRows.Rows)
            {
                JsonObject item = new JsonObject();
                string cpCode = (string)table.Cells[0].Tag;
                string cpName = table.Cells[0].Text;
                string printer = table.Cells[1].Text;
                if (string.IsNullOrEmpty(printer))
                {
                    MessageBox.Show("请为 " + cpName + " 选择打印机");
                    return false;
                }
                item.Put("printer", printer);
                PinDuoDuoUtil.PddTemplate tmp = (PinDuoDuoUtil.PddTemplate)table.Cells[2].Tag;
                if (tmp == null)
                {
                    MessageBox.Show("请为 " + cpName + " 选择打印模板");
                    return false;
                }
                JsonObject subItem = new JsonObject();
                subItem.Put("type", tmp.Type);
                subItem.Put("templateId", tmp.TemplateId);
                subItem.Put("templateName", tmp.TemplateName);
                subItem.Put("templateUrl", tmp.TemplateUrl);
                subItem.Put("customAreaUrl", tmp.CustomAreaUrl);
                subItem.Put("wareExplain", tmp.WareExplain);
                item.Put("template", subItem);
                PddSetting.Put(cpCode, item);
            }
            return true;
        }

        private void grdCpTemplate_CellButtonClicked(object sender, XPTable.Events.CellButtonEventArgs e)
        {
            // The button in column 3 refreshes the printer list and the templates for every row,
            // not only the clicked one.
            if (e.Column == 3)
            {
                RefreshEditor();
            }
        }

        void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshEditor();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires grdCpTemplate's BeginEditing and CellButtonClicked to the handlers above. labError
        /// starts with sample text and visible; RefreshEditor hides it until an error occurs.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grdCpTemplate = new XPTable.Models.Table();
            this.tbCpTemplateCols = new XPTable.Models.ColumnModel();
            this.tbCpTemplateRows = new XPTable.Models.TableModel();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.labError = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCpTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.grdCpTemplate);
            this.groupBox1.Location = new System.Drawing.Point(9, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(853, 393);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "打印模板";
            // 
            // grdCpTemplate
            // 
            this.grdCpTemplate.ColumnModel = this.tbCpTemplateCols;
            this.grdCpTemplate.CustomEditKey = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.grdCpTemplate.EditStartAction = ((XPTable.Editors.EditStartAction)(3));
            this.grdCpTemplate.GridLines = XPTable.Models.GridLines.Both;
            this.grdCpTemplate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.grdCpTemplate.Location = new System.Drawing.Point(9, 32);
            this.grdCpTemplate.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grdCpTemplate.Name = "grdCpTemplate";
            this.grdCpTemplate.NoItemsText = "请先点顶部菜单：订单管理--》电子面单--》拼多多电子面单配置，钩上对应快递";
            this.grdCpTemplate.Size = new System.Drawing.Size(835, 350);
            this.grdCpTemplate.TabIndex = 6;
            this.grdCpTemplate.TableModel = this.tbCpTemplateRows;
            this.grdCpTemplate.Text = "table1";
            this.grdCpTemplate.BeginEditing += new XPTable.Events.CellEditEventHandler(this.grdCpTemplate_BeginEditing);
            this.grdCpTemplate.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.grdCpTemplate_CellButtonClicked);
            // 
            // tbCpTemplateCols
            // 
            this.tbCpTemplateCols.HeaderHeight = 24;
            // 
            // tbCpTemplateRows
            // 
            this.tbCpTemplateRows.RowHeight = 24;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 21);
            this.label1.TabIndex = 16;
            this.label1.Text = "充单店铺";
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(112, 11);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(283, 29);
            this.cmbShop.TabIndex = 15;
            // 
            // labError
            // 
            this.labError.AutoSize = true;
            this.labError.ForeColor = System.Drawing.Color.Red;
            this.labError.Location = new System.Drawing.Point(426, 14);
            this.labError.Name = "labError";
            this.labError.Size = new System.Drawing.Size(178, 21);
            this.labError.TabIndex = 18;
            this.labError.Text = "错误：授权已关闭";
            // 
            // PddPrintRearSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labError);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbShop);
            this.Name = "PddPrintRearSetting";
            this.Size = new System.Drawing.Size(870, 471);
            this.Load += new System.EventHandler(this.PddPrintRearSetting_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCpTemplate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
