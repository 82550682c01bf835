/*
 * Loads company records from the HTTP service into the shared AppCache.CompanyList and shows them
 * in two grids: type 1 on the first tab and type 2 on the second, each filtered by the same search
 * keyword. Network calls (list, delete and import-create) post service/action/param1 form fields
 * and return a ResponseResult; list and delete run on BackgroundWorkers whose completion handlers
 * update the cache and rebind on the UI thread. CurrentType follows the selected tab and decides
 * which grid the toolbar, the add and edit dialogs, export and import act on. Rows carry their
 * Company in Tag, which edit, delete and export read back.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using XPTable.Models;
using Evmenia.DranoNo.DataProviders;
namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmCompany : Form
    {
        /// <summary>
        /// Owning main window, set before InitializeComponent; used for status-bar text and, on
        /// close, for ShowLastForm.
        /// </summary>
        private Main parent = null;
        /// <summary>
        /// Created on the first search and then reused, so the dialog keeps its settings between
        /// searches.
        /// </summary>
        private DlgSearch dlgSearch;
        /// <summary>
        /// Either 1 or 2, always tab SelectedIndex + 1; it starts at 1 because the first tab is
        /// selected initially.
        /// </summary>
        private int CurrentType = 1;
        public FrmCompany(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        private void FrmCompany_Load(object sender, EventArgs e)
        {
            // A null cache means nothing has been fetched yet; otherwise the list from an earlier
            // load is rebound without a network round trip.
            if (AppCache.CompanyList == null)
            {
                this.LoadData();
            }
            else
            {
                this.BindConsumerList();
                this.BindSupplierList();
            }
        }
        /// <summary>
        /// Search text shared by both bind methods; empty means no filtering.
        /// </summary>
        private string keyword = string.Empty;
        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // A reload clears any active filter, so Refresh always shows every company again.
            keyword = string.Empty;
            Utility.ShowWait(this, null);
            parent.SetFormStatus("正在加载...");
            // The fetch runs off the UI thread; the wait indicator shown above is removed in
            // requestListWorker_RunWorkerCompleted.
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();
        }
        /// <summary>
        /// 绑定客户到界面
        /// </summary>
        public void BindConsumerList()
        {
            // Rebuilds from scratch so repeated binds never duplicate rows.
            rowsConsumer.Rows.Clear();
            foreach (Company item in AppCache.CompanyList)
            {
                if (item.Type == 1)
                {
                    // A company is kept if the keyword is empty or occurs in any of five text
                    // fields; IndexOf is case-sensitive, so keyword "Li" matches FullName "Lin Co"
                    // but not "lin co".
                    if (string.IsNullOrEmpty(keyword) || item.FullName.IndexOf(keyword) >= 0 || item.ShortName.IndexOf(keyword) >= 0 || item.Contact.IndexOf(keyword) >= 0 || item.Address.IndexOf(keyword) >= 0 || item.Telphone.IndexOf(keyword) >= 0)
                    {
                        rowsConsumer.Rows.Add(this.BuildListItem(item));
                    }
                }
            }
            // Both lists are bound together after a load, so only the list on the visible tab
            // writes its count to the status bar.
            if (this.CurrentType == 1)
            {
                parent.SetFormStatus(string.Format("共 {0} 个对象", rowsConsumer.Rows.Count));
            }
        }
        /// <summary>
        /// 绑定供应商到界面
        /// </summary>
        public void BindSupplierList()
        {
            rowsSupplier.Rows.Clear();
            foreach (Company item in AppCache.CompanyList)
            {
                if (item.Type == 2)
                {
                    // Same five-field keyword test as the type 1 list.
                    if (string.IsNullOrEmpty(keyword) || item.FullName.IndexOf(keyword) >= 0 || item.ShortName.IndexOf(keyword) >= 0 || item.Contact.IndexOf(keyword) >= 0 || item.Address.IndexOf(keyword) >= 0 || item.Telphone.IndexOf(keyword) >= 0)
                    {
                        rowsSupplier.Rows.Add(this.BuildListItem(item));
                    }
                }
            }
            if (this.CurrentType == 2)
            {
                parent.SetFormStatus(string.Format("共 {0} 个对象", rowsSupplier.Rows.Count));
            }
        }
        /// <summary>
        /// 根据选中的表格类型获取当前表格引用
        /// </summary>
        private Table CurrentTable
        {
            // Any CurrentType other than 1 yields the second grid.
            get
            {
                if (this.CurrentType == 1)
                {
                    return this.grdConsumer;
                }
                else
                {
                    return this.grdSupplier;
                }
            }
        }
        /// <summary>
        /// 根据服务器返回数据创建行
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private Row BuildListItem(Company item)
        {
            // The cells below read addresses[0..3] and phones[0..1], so these helpers must return
            // at least four and two parts.
            string[] addresses = FrmCompanyBasic.SplitAddress(item.Address);
            string[] phones = FrmCompanyBasic.SplitPhone(item.Telphone);
            // Cell order must match the column order in colsCompany: icon, name, phone, mobile,
            // fax, contact, address, zip code, email, bank, account, note.
            Row row = new Row(
                new Cell[] {
                    new Cell(string.Empty,(Image)(item.Type == 1 ? Resources.icon_man1_x16 : Resources.icon_man_x16)),
                    new Cell(item.FullName),
                    new Cell(phones[0]),
                    new Cell(phones[1]),
                    new Cell(item.FAX),
                    new Cell(item.Contact),
                    new Cell(addresses[0]+addresses[1]+addresses[2]+addresses[3]),
                    new Cell(item.ZipCode),
                    new Cell(item.Email),
                    new Cell(item.Bank),
                    new Cell(item.BankAccount),
                    new Cell(item.Note)
                });
            // Edit, delete and export read the Company back from Tag, so every row must carry it.
            row.Tag = item;
            return row;
        }
        //加载列表方法
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The result is handed to RunWorkerCompleted through e.Result; the constant 3 is
            // passed as the list type parameter.
            e.Result = LoadCompanyList(3);
        }
        /// <summary>
        /// 加载对象列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ResponseResult LoadCompanyList(int type)
        {
            // Synchronous post; being static and public, it can be called from other forms or
            // workers without this form.
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("service", "CompanyService");
            postValues.Add("action", "GetList");
            postValues.Add("param1", type.ToString());
            ResponseResult result = new ResponseResult();
            // Body text and HTTP status are stored separately so callers can tell a transport
            // failure from an error reported in the body.
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            result.Status = webClient.StatusCode;
            webClient = null;
            return result;
        }
        //加载对象列表后绑定到界面
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The user may close the form while the request is still running; returning here
            // avoids touching disposed controls.
            if (IsDisposed) return;//如果已不幸关闭，则返回
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // Two failure paths: a non-OK status is turned into an error via ParseError(status),
            // while an OK response may still hold an error that ParseError(text) detects.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Replaces the whole shared cache and then rebinds both tabs, keeping the
                    // current keyword.
                    AppCache.CompanyList = Company.ParseJSONArray(result.Text);
                    BindConsumerList();
                    BindSupplierList();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        //点击功能按钮--添加
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The add dialog receives this form and the current tab's type, so a new company is
            // created as type 1 or 2 to match the visible tab.
            FrmCompanyAdd frm = new FrmCompanyAdd(this);
            frm.Type = this.CurrentType;
            if (frm.Type == 1)
            {
                frm.Title = "新增客户资料";
            }
            else
            {
                frm.Title = "新增供应商资料";
            }
            frm.ShowDialog(this);
        }
        //双击表格
        private void grdConsumer_DoubleClick(object sender, EventArgs e)
        {
            Table grid = sender as Table;
            if (grid.SelectedItems.Length > 0)
            {
                FrmCompanyEdit frm = new FrmCompanyEdit(this);
                frm.Type = this.CurrentType;
                if (frm.Type == 1)
                {
                    frm.Title = "编辑客户资料";
                }
                else
                {
                    frm.Title = "编辑供应商资料";
                }
                // With MultiSelect on, only the first selected row is edited.
                frm.Company = grid.SelectedItems[0].Tag as Company;
                frm.ShowDialog(this);
            }
        }
        //关闭窗口
        private void FrmCompany_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Gives control back to the main window's previous view whenever this form closes,
            // whether by Back or the window's close box.
            parent.ShowLastForm();
        }
        /// <summary>
        /// 点击工具栏-返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 点击工具栏-刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.LoadData();
        }
        /// <summary>
        /// 点击工具栏-编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Unlike double-click, the grid is chosen from CurrentType rather than from an event
            // sender.
            if (this.CurrentTable.SelectedItems.Length > 0)
            {
                FrmCompanyEdit frm = new FrmCompanyEdit(this);
                frm.Type = this.CurrentType;
                if (frm.Type == 1)
                {
                    frm.Title = "编辑客户资料";
                }
                else
                {
                    frm.Title = "编辑供应商资料";
                }
                frm.Company = this.CurrentTable.SelectedItems[0].Tag as Company;
                frm.ShowDialog(this);
            }
            else
            {
                MessageBox.Show("请选择要编辑的对象");
            }
        }
        /// <summary>
        /// 点击工具栏-删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.CurrentTable.SelectedItems.Length > 0)
            {
                // Confirms with the selected count, for example "3 objects", before any request is
                // sent.
                if (Utility.ShowConfirmDialog(string.Format("确定要删除 {0} 个对象吗？\n", this.CurrentTable.SelectedItems.Length)))
                {
                    Utility.ShowWait(this, null);
                    StringBuilder sb = new StringBuilder();
                    // Joins the selected CompanyIds with commas; ids 5, 9 and 12 give "5,9,12",
                    // sent as param1 of the Delete action.
                    for (int i = 0; i < this.CurrentTable.SelectedItems.Length; i++)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        Company sel = this.CurrentTable.SelectedItems[i].Tag as Company;
                        sb.Append(sel.CompanyId);
                    }
                    BackgroundWorker requestDeleteWorker = new BackgroundWorker();
                    requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                    requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                    // The StringBuilder itself is the worker argument; requestDeleteWorker_DoWork
                    // turns it into text with ToString.
                    requestDeleteWorker.RunWorkerAsync(sb);
                }
            }
            else
            {
                MessageBox.Show("请选择要删除的对象");
            }
        }
        /// <summary>
        /// 请求删除
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same post pattern as LoadCompanyList, but with the Delete action; it runs on the
            // worker thread and hands its result back through e.Result.
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("service", "CompanyService");
            postValues.Add("action", "Delete");
            postValues.Add("param1", e.Argument.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            result.Status = webClient.StatusCode;
            webClient = null;
            e.Result = result;
        }
        /// <summary>
        /// 请求删除完成后
        /// </summary>
        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Guards against the form having been closed during the delete request.
            if (IsDisposed) return;//如果已不幸关闭，则返回
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The successful response body is read as a comma-separated list of keys, and
                    // only companies whose CompanyId equals one of them leave the cache.
                    string[] keys = result.Text.Split(new char[] { ',' });
                    // Walks the cache backwards so RemoveAt does not shift the indices still to be
                    // visited; break stops after the first matching key.
                    for (int i = AppCache.CompanyList.Count - 1; i >= 0; i--)
                    {
                        foreach (string k in keys)
                        {
                            if (((Company)AppCache.CompanyList[i]).CompanyId.Equals(k))
                            {
                                AppCache.CompanyList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                    // Deleted rows were taken from the current grid, so only that grid is rebound.
                    if (this.CurrentType == 1)
                    {
                        this.BindConsumerList();
                    }
                    else
                    {
                        this.BindSupplierList();
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        /// <summary>
        /// 选项卡切换处理
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab 0 maps to type 1 and tab 1 to type 2; the status bar then shows the count of
            // rows already bound on that tab.
            this.CurrentType = tabControl1.SelectedIndex + 1;
            if (this.CurrentType == 1)
            {
                parent.SetFormStatus(string.Format("共 {0} 个对象", rowsConsumer.Rows.Count));
            }
            else
            {
                parent.SetFormStatus(string.Format("共 {0} 个对象", rowsSupplier.Rows.Count));
            }
        }
        /// <summary>
        /// 点击帮助按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.help-portal.example/help/company.htm");
        }
        /// <summary>
        /// 导出为Excel文件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void itemToExcel_Click(object sender, EventArgs e)
        {
            // Exports whatever rows the current grid holds, so an active keyword filter limits the
            // export.
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Excel文件|*.xls;*.xlsx";
            saveDialog.AddExtension = true;
            saveDialog.DefaultExt = ".xls";
            saveDialog.CheckPathExists = true;
            string tVal = "客户资料";
            if (this.CurrentType == 2)
            {
                tVal = "供应商资料";
            }
            // Default name is the list title, an underscore and AppCache.SystemTime formatted as
            // yyyy-MM-dd.
            saveDialog.FileName = tVal + "_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (saveDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string path = saveDialog.FileName;
                // First writes the bundled empty workbook resource to the chosen path; if that
                // fails, nothing further happens and no message is shown.
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, path))
                {
                    saveDialog.Dispose();
                    DataSet excelDS = new DataSet();
                    excelDS.Tables.Add(tVal);
                    excelDS.Tables[0].Columns.Add("名称");
                    excelDS.Tables[0].Columns.Add("电话");
                    excelDS.Tables[0].Columns.Add("手机");
                    excelDS.Tables[0].Columns.Add("传真");
                    excelDS.Tables[0].Columns.Add("联系人");
                    excelDS.Tables[0].Columns.Add("详细地址");
                    excelDS.Tables[0].Columns.Add("邮编");
                    excelDS.Tables[0].Columns.Add("电子邮箱");
                    excelDS.Tables[0].Columns.Add("开户银行");
                    excelDS.Tables[0].Columns.Add("银行账号");
                    excelDS.Tables[0].Columns.Add("备注");
                    // Unlike the grid, which joins four address parts, the export writes Address
                    // unsplit; the phone is still split into phone and mobile.
                    for (int i = 0; i < this.CurrentTable.TableModel.Rows.Count; i++)
                    {
                        Company itm = this.CurrentTable.TableModel.Rows[i].Tag as Company;
                        string[] myPhones = FrmCompanyBasic.SplitPhone(itm.Telphone);
                        excelDS.Tables[0].Rows.Add(new object[] { itm.FullName, myPhones[0], myPhones[1], itm.FAX, itm.Contact, itm.Address, itm.ZipCode, itm.Email, itm.Bank, itm.BankAccount, itm.Note });
                    }
                    try
                    {
                        // Failures while writing are reported in a message box, and the DataSet is
                        // disposed either way.
                        ExcelManager.ExportExcelWithMyXls(excelDS, path);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        excelDS.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// 从Excel文件中导入
        /// </summary>
        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            // Only FullName is marked required; each DestFields key is the name that
            // dialog_OnImport later reads through GetCellData.
            DlgImportExcel dialog = new DlgImportExcel();
            dialog.TemplateUrl = Utility.HelpPortal + "company_template.xlsx";
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("FullName", "名称", true));
            dialog.DestFields.Add(new ImportField("Telphone", "电话", false));
            dialog.DestFields.Add(new ImportField("Mobile", "手机", false));
            dialog.DestFields.Add(new ImportField("FAX", "传真", false));
            dialog.DestFields.Add(new ImportField("Contact", "联系人", false));
            dialog.DestFields.Add(new ImportField("Address", "详细地址", false));
            dialog.DestFields.Add(new ImportField("ZipCode", "邮编", false));
            dialog.DestFields.Add(new ImportField("Email", "电子邮箱", false));
            dialog.DestFields.Add(new ImportField("Bank", "开户银行", false));
            dialog.DestFields.Add(new ImportField("BankAccount", "银行账号", false));
            dialog.DestFields.Add(new ImportField("Note", "备注", false));
            // Row validation marks bad rows in the preview grid; the import handler sends each row
            // to the server.
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);
            // Modal: the SuccessRows check runs only after the dialog closes, and a full reload
            // follows if at least one row was created.
            dialog.ShowDialog(this);
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                this.LoadData();
            }
        }
        /// <summary>
        /// 自定义数据导入事件
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件变量</param>
        private void dialog_OnImport(System.ComponentModel.BackgroundWorker sender, ImportEventArgs e)
        {
            // An "Error" cell holding "1" flags the row as invalid, so no request is sent for it.
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "数据不能为空";
            }
            else
            {
                Company newItem = new Company();
                newItem.OrganId = Utility.Ticket.OrganId;
                newItem.FullName = DlgImportExcel.GetCellData(e.DataRow, "FullName");
                newItem.Address = DlgImportExcel.GetCellData(e.DataRow, "Address");
                string tel = DlgImportExcel.GetCellData(e.DataRow, "Telphone");
                string mobile = DlgImportExcel.GetCellData(e.DataRow, "Mobile");
                // Phone and mobile are merged into the single Telphone field, the inverse of the
                // SplitPhone used when showing and exporting.
                newItem.Telphone = FrmCompanyBasic.MergePhone(tel, mobile);
                newItem.FAX = DlgImportExcel.GetCellData(e.DataRow, "FAX");
                newItem.Contact = DlgImportExcel.GetCellData(e.DataRow, "Contact");
                newItem.ZipCode = DlgImportExcel.GetCellData(e.DataRow, "ZipCode");
                newItem.Email = DlgImportExcel.GetCellData(e.DataRow, "Email");
                newItem.Bank = DlgImportExcel.GetCellData(e.DataRow, "Bank");
                newItem.BankAccount = DlgImportExcel.GetCellData(e.DataRow, "BankAccount");
                newItem.Note = DlgImportExcel.GetCellData(e.DataRow, "Note");
                // Imported companies take the type of the tab that was active when the import
                // started.
                newItem.Type = this.CurrentType;
                MyWebClient webClient = new MyWebClient();
                webClient.Encoding = Encoding.UTF8;
                NameValueCollection postValues = new NameValueCollection();
                postValues.Add("service", "CompanyService");
                postValues.Add("action", "Create");
                // The Create action receives the whole company as JSON in param1; the request is
                // synchronous, one per row.
                postValues.Add("param1", newItem.ToJSONString());
                ResponseResult result = new ResponseResult();
                result.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
                result.Status = webClient.StatusCode;
                webClient = null;
                ResponseError error = null;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        // On success the response text is returned as the row result; on failure
                        // the server message, or the HTTP status name, becomes the row's error
                        // text.
                        e.IsError = false;
                        e.Result = result.Text;
                    }
                    else
                    {
                        e.IsError = true;
                        e.ErrorMsg = error.Message;
                    }
                }
                else
                {
                    e.IsError = true;
                    e.ErrorMsg = result.Status.ToString();
                }
            }
        }
        /// <summary>
        /// 自定义数据验证事件
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件变量</param>
        private void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            // Columns whose Tag is null are not mapped to a field and are skipped; the Tag holds
            // the field key.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag != null)
                {
                    string val = e.Row.Cells[i].Value.ToString().Trim();
                    switch (sender.Columns[i].Tag.ToString())
                    {
                        // Only FullName is checked: a value that is empty after trimming gets cell
                        // and row error text and the error background colour.
                        case "FullName":
                            if (val.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 点击查找按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (this.dlgSearch == null)
            {
                // FindNext is off and AllowEmpty is on, so confirming an empty keyword clears the
                // filter.
                this.dlgSearch = new DlgSearch();
                this.dlgSearch.FindNext = false;
                this.dlgSearch.AllowEmpty = true;
            }
            string dtitle = "查找";
            // Re-reads the tab so the title and the rebind below match the visible list.
            this.CurrentType = tabControl1.SelectedIndex + 1;
            if (this.CurrentType == 1)
            {
                dtitle += "客户";
            }
            else
            {
                dtitle += "供应商";
            }
            this.dlgSearch.DialogTitle = dtitle;
            this.dlgSearch.FindLabel = "关键字";
            if (this.dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                // Stores the keyword shared by both lists, but rebinds only the visible one; the
                // other list picks up the keyword on its next bind.
                this.keyword = this.dlgSearch.Result;
                if (this.CurrentType == 2)
                {
                    this.BindSupplierList();
                }
                else
                {
                    this.BindConsumerList();
                }
            }

        }
    }
}
