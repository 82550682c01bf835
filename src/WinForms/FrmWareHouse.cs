/*
 * Lists the current organization's warehouses from an HTTP service and lets the user add, view,
 * edit, delete, mark a personal default, export to Excel and import from Excel. Loading and
 * deleting run on BackgroundWorker threads, which POST service, action and param fields and hand
 * back a ResponseResult. Their completion handlers check the HTTP status, then check the body for
 * an error, and only then update AppCache.WareHouseList and rebind the list or reload it.
 * SelectedIndexChanged keeps the selected row in currentIndex, and the view, edit, delete and
 * default handlers read the WareHouse stored in that row's Tag. Import checks each grid row
 * through dialog_OnRowValidate and sends rows as Create calls through dialog_OnImport, and the
 * list reloads when any row succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 仓库管理界面
    /// </summary>
    public partial class FrmWareHouse : Form
    {
        //应用程序的主入口类
        Main parent;
        //当前选中项索引
        int currentIndex = -1;
        //是否刷新
        bool isRefresh = false;

        /// <summary>
        /// The parent is stored before InitializeComponent because Load calls LoadData, which
        /// reports progress through parent.SetFormStatus, and FormClosed calls parent.ShowLastForm.
        /// </summary>
        public FrmWareHouse(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }

        private void FrmWareHouse_Load(object sender, EventArgs e)
        {
            // BindList gives every row image index 0, so this single 24x24 image must be in
            // smallIconList before rows are bound; largeIconList gets no images here.
            smallIconList.ImageSize = new Size(24, 24);
            smallIconList.Images.Add(Resources.icon_Home);

            // The designer hides ddlView and starts the list in Details view; selecting the item
            // only copies its image and caption onto the dropdown, and only DropDownItemClicked
            // changes listview1.View.
            this.ddlView.DropDownItems["itemBigIcon"].Select();
            ddlView.Image = ddlView.DropDownItems["itemBigIcon"].Image;
            ddlView.Text = ddlView.DropDownItems["itemBigIcon"].Text;
            listview1.SmallImageList = smallIconList;
            listview1.LargeImageList = largeIconList;
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // Returns at once after starting the worker; rows appear later, when
            // requestListWorker_RunWorkerCompleted runs on the UI thread.
            Utility.ShowWait(this, null);
            parent.SetFormStatus("正在加载...");
            // create worker thread here
            BackgroundWorker bw = new BackgroundWorker();
            // DoWork runs off the UI thread, so it builds only the request; all control updates
            // are left to the completed handler.
            bw.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// 显示列表
        /// </summary>
        private void BindList()
        {
            // Rebuilds the rows from the cached AppCache.WareHouseList without asking the server,
            // which is why btnSetDef_Click can call it to redraw the default mark cheaply.
            listview1.Items.Clear();
            ListViewItem lvi;
            foreach (WareHouse category in AppCache.WareHouseList)
            {
                // Cells follow the designer's column order: name, code, address, phone, total (a
                // zero-width column), default. If UserSetting.DefaultWarehouse is 5, only the
                // warehouse whose id is 5 shows "√" and every other row shows an empty string.
                lvi = new ListViewItem(new string[] { category.Name, category.Code, category.Address, category.Telphone, category.Total.ToString(), UserSetting.DefaultWarehouse==category.WareHouseId? "√":"" }, 0);
                // The WareHouse object is kept in Tag, and every handler reads the selected record
                // from there rather than from the cell text.
                lvi.Tag = category;
                listview1.Items.Add(lvi);
            }
            if (isRefresh)
            {
                isRefresh = false;
            }
            // For example, with three cached warehouses the parent status reads "共 3 个对象".
            parent.SetFormStatus(string.Format("共 {0} 个对象", AppCache.WareHouseList.Count));
        }

        /// <summary>
        /// 获取数据工作线程
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The request posts the service name, the GetList action, the organization id from the
            // login ticket as param1 and "true" as param2; the response text and status code are
            // packed into a ResponseResult and passed to the completed handler as e.Result.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "WareHouseService");
            parameters.Add("action", "GetList");
            parameters.Add("param1", Utility.Ticket.OrganId);
            parameters.Add("param2", "true");   //包含基本的存货数量

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form was closed and disposed while the request was running, the handler stops
            // here so nothing is bound to disposed controls.
            if (this.IsDisposed) return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // There are two failure paths. A non-OK status is turned into an error by
            // ParseError(status); an OK response can still carry an error in its body. Only when
            // both checks pass is the JSON array parsed.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The cache is replaced as a whole, so BindList and any other reader of
                    // AppCache.WareHouseList see the fresh server data.
                    AppCache.WareHouseList = WareHouse.ParseJSONArray(result.Text);
                    BindList();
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

        private void ddlView_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Any clicked item other than itemBigIcon (here only itemListView) switches the list
            // to Details, and the dropdown then takes on the chosen item's image and caption.
            if (e.ClickedItem.Name.Equals("itemBigIcon"))
            {
                listview1.View = View.LargeIcon;
            }
            else
            {
                listview1.View = View.Details;
            }
            ddlView.Image = e.ClickedItem.Image;
            ddlView.Text = e.ClickedItem.Text;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // The add dialog is modal and gets this form as its owner argument; this handler does
            // not reload the list itself.
            Form frmWareHouseAdd = new FrmWareHouseAdd(this);
            frmWareHouseAdd.ShowDialog();
        }
        
        private void listview1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one index is selected and index 0 is it. A selection
            // enables the four row actions and stores currentIndex; clearing it disables them and
            // resets currentIndex to -1, which every row handler checks.
            if (listview1.SelectedIndices.Count > 0)
            {
                Utility.WriteLine("listview1_SelectedIndexChanged:" + listview1.SelectedIndices[0]);
                btnEdit.Enabled = true;
                btnView.Enabled = true;
                btnDelete.Enabled = true;
                btnSetDef.Enabled = true;
                currentIndex = listview1.SelectedIndices[0];
                //修改默认仓库按钮显示
                if (UserSetting.DefaultWarehouse == (listview1.Items[currentIndex].Tag as WareHouse).WareHouseId)
                {
                    // When the selected warehouse is already the default, the same button offers
                    // to cancel it instead, matching the toggle in btnSetDef_Click.
                    this.btnSetDef.Text = "取消默认(&S)";
                    this.btnSetDef.ToolTipText = "取消该默认仓库";
                }
                else
                {
                    this.btnSetDef.Text = "设为默认(&S)";
                    this.btnSetDef.ToolTipText = "设置该仓库为个人默认";
                }
            }
            else
            {
                btnEdit.Enabled = false;
                btnView.Enabled = false;
                btnDelete.Enabled = false;
                btnSetDef.Enabled = false;
                currentIndex = -1;
            }
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            // View details has three entry points that share the same currentIndex guard: this
            // button, a double-click and the Enter key.
            if (currentIndex >= 0)
            {
                FrmWareHouseView frmWareHouseView = new FrmWareHouseView(this, listview1.Items[currentIndex].Tag as WareHouse);
                frmWareHouseView.ShowDialog(this);
            }
        }



        private void FrmWareHouse_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Both the back button and the window's own close box end up here, so the parent
            // always gets to show its previous form.
            parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Setting the flag after LoadData still comes before BindList reads it, because the
            // completed handler is queued to the UI thread and runs only after this method
            // returns.
            LoadData(); //重新加载数据
            isRefresh = true;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (currentIndex >= 0)
            {
                // The edit dialog receives the WareHouse object taken from the selected row's Tag.
                FrmWareHouseEdit frmWareHouseEdit = new FrmWareHouseEdit(this, listview1.Items[currentIndex].Tag as WareHouse);
                frmWareHouseEdit.ShowDialog(this);
            }
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            if (currentIndex >= 0)
            {
                FrmWareHouseView frmWareHouseView = new FrmWareHouseView(this, listview1.Items[currentIndex].Tag as WareHouse);
                frmWareHouseView.ShowDialog(this);
            }
        }

        private void listview1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyChar 13 is the carriage return sent by Enter, so pressing Enter on a selected row
            // opens the same view as a double-click.
            if (e.KeyChar == 13 && currentIndex >= 0)
            {
                FrmWareHouseView frmWareHouseView = new FrmWareHouseView(this, listview1.Items[currentIndex].Tag as WareHouse);
                frmWareHouseView.ShowDialog(this);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The index is bounds-checked on both sides before the row is read, and because &&
            // short-circuits, the confirmation dialog appears only when a valid row is selected.
            if (currentIndex >= 0 && currentIndex < listview1.Items.Count && Utility.ShowConfirmDialog(string.Format("删除仓库将同时删除其下属库存数.\n确定要删除“{0}”吗？\n", (listview1.Items[currentIndex].Tag as WareHouse).Name)))
            {
                Utility.ShowWait(this, null);
                // create worker thread here
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                // The warehouse id is read on the UI thread and passed as the worker argument, so
                // the worker never touches listview1.
                bw.RunWorkerAsync((listview1.Items[currentIndex].Tag as WareHouse).WareHouseId);
            }
        }

        /// <summary>
        /// 删除数据工作线程
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "WareHouseService");
            parameters.Add("action", "Delete");
            // The id reaches the service as text through e.Argument.ToString().
            parameters.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // After a successful delete the whole list is fetched again instead of
                    // removing the row locally, so the cache and the rows follow the server's
                    // state.
                    LoadData();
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
        private void btnSetDef_Click(object sender, EventArgs e)
        {
            //设置为个人默认仓库
            if (currentIndex >= 0 && currentIndex < listview1.Items.Count)
            {
                
                // This toggles the default. Cancelling the current default asks for confirmation
                // and stores 0, while choosing a new default is applied without asking; either way
                // the value is saved under "DefaultWarehouse" and BindList redraws the "√" column
                // from the cache.
                if (UserSetting.DefaultWarehouse == (listview1.Items[currentIndex].Tag as WareHouse).WareHouseId)
                {
                    if (Utility.ShowQuestionDialog("是否取消该默认仓库"))
                    {
                        UserSetting.DefaultWarehouse = 0;
                        UserSetting.SaveSettingValue("DefaultWarehouse", UserSetting.DefaultWarehouse);
                        BindList(); //重新显示
                    }
                }
                else
                {
                    UserSetting.DefaultWarehouse = (listview1.Items[currentIndex].Tag as WareHouse).WareHouseId;
                    UserSetting.SaveSettingValue("DefaultWarehouse", UserSetting.DefaultWarehouse);
                    BindList(); //重新显示
                }
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/warehouse.htm");
        }

        /// <summary>
        /// Export works from the rows currently loaded, not from a new server query, and includes
        /// the email, which the list does not show.
        /// </summary>
        private void itemToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.CheckPathExists = true;
            // The suggested name is "仓库资料_" followed by AppCache.SystemTime in yyyy-MM-dd form;
            // the dialog adds the .xls extension when none is typed.
            dialog.FileName = "仓库资料_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string file = dialog.FileName;
                //将文件保存到本地
                if (Utility.SaveResourceToFile(Resources.oledb_empty, file))
                {
                    dialog.Dispose();
                    DataSet srcData = new DataSet();
                    srcData.Tables.Add("仓库资料");
                    srcData.Tables[0].Columns.Add("仓库编号");
                    srcData.Tables[0].Columns.Add("仓库名称");
                    srcData.Tables[0].Columns.Add("地址");
                    srcData.Tables[0].Columns.Add("电话");
                    srcData.Tables[0].Columns.Add("电子邮箱");
                    // This column is typed Double so stock totals are written as numbers, while
                    // the other columns hold strings.
                    srcData.Tables[0].Columns.Add("存货量", Type.GetType("System.Double"));
                    for (int i = 0; i < listview1.Items.Count; i++)
                    {
                        WareHouse wareHouse = listview1.Items[i].Tag as WareHouse;
                        srcData.Tables[0].Rows.Add(wareHouse.Code, wareHouse.Name, wareHouse.Address, wareHouse.Telphone, wareHouse.Mail, wareHouse.Total);
                    }
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(srcData, file);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        // Export errors are reported in a message box, and the finally block
                        // disposes the DataSet whether or not the export succeeded.
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        srcData.Dispose();
                    }
                }
            }
        }

        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            DlgImportExcel dialog = new DlgImportExcel();
            dialog.TemplateUrl = Utility.HelpPortal+"warehouse_template.xlsx";
            dialog.DestFields = new List<ImportField>();
            // Each ImportField gives a field key, the column caption and a required flag; only
            // Code and Name are required, and the keys match the column Tag values checked in
            // dialog_OnRowValidate.
            dialog.DestFields.Add(new ImportField("Code", "仓库编号", true));
            dialog.DestFields.Add(new ImportField("Name", "仓库名称", true));
            dialog.DestFields.Add(new ImportField("Address", "地址", false));
            dialog.DestFields.Add(new ImportField("Telphone", "电话", false));
            dialog.DestFields.Add(new ImportField("Mail", "电子邮箱", false));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);
            dialog.ShowDialog(this);
            // ShowDialog is modal, so SuccessRows is read only after the import dialog closes, and
            // the list reloads only when at least one row was created.
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                LoadData();
                isRefresh = true;
            }
        }

        void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            // A row whose "Error" cell is "1" is rejected with a message and no request is sent
            // for it.
            if (DlgImportExcel.GetCellData(e.DataRow, "Error") == "1")
            {
                e.IsError = true;
                e.ErrorMsg = "数据不能为空";
                return;
            }
            //将数据提交到服务器
            WareHouse wareHouse = new WareHouse();
            // The new warehouse belongs to the logged-in organization; the other fields are copied
            // from the mapped cells by key.
            wareHouse.OrganId = Utility.Ticket.OrganId;
            wareHouse.Code = DlgImportExcel.GetCellData(e.DataRow, "Code");
            wareHouse.Name = DlgImportExcel.GetCellData(e.DataRow, "Name");
            wareHouse.Address = DlgImportExcel.GetCellData(e.DataRow, "Address");
            wareHouse.Telphone = DlgImportExcel.GetCellData(e.DataRow, "Telphone");
            wareHouse.Mail = DlgImportExcel.GetCellData(e.DataRow, "Mail");
            
            //提交数据
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "WareHouseService");
            parameters.Add("action", "Create");
            parameters.Add("param1", wareHouse.ToJSONString());

            ResponseResult result = new ResponseResult();
            // The Create call is a blocking post that runs on the import dialog's BackgroundWorker
            // passed in as sender, one request per row.
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    e.IsError = false;
                    e.Result = result.Text; //返回json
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
                // The failure message is the status enum's name; for example, a 404 response gives
                // "NotFound".
                e.ErrorMsg = result.Status.ToString();
            }
        }

        void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            // Only columns with a Tag are mapped fields, and the Tag string is the field key; each
            // cell value is trimmed before checking, so a Name of "  " counts as empty.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag != null)
                {
                    string cellStr = e.Row.Cells[i].Value.ToString().Trim();
                    switch (sender.Columns[i].Tag.ToString())
                    {
                        case "Code":
                        case "Name":
                            // An empty Code or Name flags both the cell and the row and paints the
                            // row with ERROR_BGCOLOR; the row text says the row will not be
                            // imported.
                            if (cellStr.Length == 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                        case "Mail":
                            // An empty Mail is allowed, while a non-empty one must match the
                            // "email" pattern from FormatTextBox.matchExpSet; a mismatch flags the
                            // row with a milder message than the required-field case.
                            if (cellStr.Length > 0)
                            {
                                Regex regex = new Regex(FormatTextBox.matchExpSet["email"]);
                                if (!regex.IsMatch(cellStr))
                                {
                                    e.Row.Cells[i].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
