#region Using directives

using System;
using System.Data;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;

using FastReport;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using LORLARA.MMS.Components.Enumerations;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmStocktakeForm : Form
    {
        #region Class Variables

        private StockForm stockForm;
        private FormType formType;
        private bool changedItems;
        private DateTime setupTime = AppCache.SystemTime.AddDays(-1);

        #endregion

        #region Constructors and Destructors

        public FrmStocktakeForm()
        {
            this.InitializeComponent();
        }

        public FrmStocktakeForm(FormType type, StockForm stockForm)
        {
            this.stockForm = stockForm;

            formType = type;

            this.InitializeComponent();

            cmbWareHouse.DataSource = AppCache.WareHouseList;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            List<Option> list = new List<Option>();
            list.Add(new Option("IA", "库存盘点"));
            cmbType.DataSource = list;
            cmbType.DisplayMember = "Text";
            cmbType.ValueMember = "Value";
            cmbType.SelectedIndex = 0;

            txtMaster.Enabled = !Utility.CheckOperation(1904);
            if (txtMaster.Enabled)
            {
                txtMaster.DataSource = AppCache.MasterList;
            }
            txtMaster.Text = Utility.Ticket.NickName;
            if (string.IsNullOrEmpty(txtMaster.Text))
            {
                txtMaster.Text = Utility.Ticket.UserName;
            }

            this.Text += " [" + stockForm.Code + "]";

            grdProducts.ReadOnly = true;
            btnOK.Visible = false;
            btnCancel.Text = "返回";

            cmbWareHouse.Enabled = false;
            cmbType.Enabled = false;
        }

        #endregion

        #region Data Binding

        private void BindData()
        {
            if (stockForm != null)
            {
                cmbWareHouse.SelectedValue = stockForm.TargetWAID;
                txtDate.Value = (DateTime)stockForm.CreateDate;
                txtMaster.Text = stockForm.Master;

                txtNode.Text = stockForm.Note;
                if (stockForm.Items == null)
                {
                    LoadDetailData(stockForm.SBID);
                }
                else
                {
                    BindGridViewItems(stockForm.Items);
                }

                grdProducts.CurrentCell = null;
            }
        }

        private void BindGridViewItems(List<StockFormDetail> items)
        {
            object[] rowData = null;
            Product product = null;
            int index = 0;

            foreach (StockFormDetail detail in items)
            {
                product = AppCache.GetProduct(detail.ItemId);

                rowData = BuildRowDataFromDetail(product, detail);
                index = grdProducts.Rows.Add(rowData);
                grdProducts.Rows[index].Tag = product;
            }

            changedItems = false;
        }

        private object[] BuildRowDataFromDetail(Product product, StockFormDetail sfd)
        {
            object[] rowData;

            string code = (product == null) ? "[已删]" : product.Code;
            string name = sfd.ItemName;
            string unit = (product == null) ? "件" : product.Unit;

            string props = string.Empty;
            if (Utility.EnableSkuMode)
            {
                if (!string.IsNullOrEmpty(sfd.SkuCode))
                {
                    SkuItem si = AppCache.FindSkuItem(product == null ? null : product.SkuItems, sfd.SkuCode);
                    if (si != null)
                    {
                        props = si.SkuName;
                    }
                    else
                    {
                        props = "[" + sfd.SkuCode + "]";
                    }
                }
            }
            else
            {
                if (sfd.SpecProps != null)
                {
                    props = FrmStockQuery.BuildSpecPropsSimplifyText(sfd.SpecProps);
                }
            }
            string oldHouseNum = "未记录";
            string currHouseNum = "未记录";
            if (!string.IsNullOrEmpty(sfd.Note1))
            {
                double c = sfd.Num - Utility.ParseDouble(sfd.Note1);
                currHouseNum = c.ToString();
                oldHouseNum = sfd.Note1;
            }

            rowData = new object[] { code, name, props, unit, oldHouseNum, sfd.Num, currHouseNum };

            return rowData;
        }

        #endregion

        #region Event Handling

        private void FrmStocktakeForm_Load(object sender, System.EventArgs e)
        {
            Utility.WriteLine("FrmTakeOut_Load");

            setupTime = AppCache.SystemTime;

            this.BindData();

            grdProducts.ClearSelection();
        }

        protected virtual void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion

        private void grdProducts_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                string rowIdx = e.RowIndex.ToString();
                int idx = 0;
                idx = Convert.ToInt32(rowIdx) + 1;
                string strId = idx.ToString();

                e.Graphics.DrawString(strId, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, brush, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);

                new System.Drawing.SolidBrush(System.Drawing.Color.Red);
            }
        }

        #region LoadDetailData

        public void LoadDetailData(int sbid)
        {
            Utility.ShowWait(this);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestDetailWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDetailWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(sbid);
        }

        private void requestDetailWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = UTF8Encoding.UTF8;

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "StockService");
            parameters.Add("action", "GetStockFormDetail");
            parameters.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestDetailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    this.BindDetailList(result.Text);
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

        private void BindDetailList(string result)
        {
            stockForm.Items = JsonConvert.DeserializeObject(result, typeof(List<StockFormDetail>)) as List<StockFormDetail>;
            BindGridViewItems(stockForm.Items);
        }

        #endregion

        private void txtTaxRate_Leave(object sender, EventArgs e)
        {

        }

        #region Export

        private void btnExport_Click(object sender, EventArgs e)
        {
            ExportToExcel(stockForm.Code);
        }

        private void ExportToExcel(string code)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xls";
            dlg.CheckPathExists = true;
            dlg.FileName = "盘点明细_" + code;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string tempPath = dlg.FileName;

                if (Utility.SaveResourceToFile(Resources.oledb_empty, tempPath))
                {
                    dlg.Dispose();

                    DataSet ds = new DataSet();
                    ds.Tables.Add("盘点明细表");

                    ds.Tables[0].Columns.Add("产品编码");
                    ds.Tables[0].Columns.Add("产品名称");
                    ds.Tables[0].Columns.Add("规格属性");
                    ds.Tables[0].Columns.Add("计量单位");
                    ds.Tables[0].Columns.Add("盘前库存");
                    ds.Tables[0].Columns.Add("盘后库存");
                    ds.Tables[0].Columns.Add("盈亏值", typeof(double));

                    for (int i = 0; i < grdProducts.Rows.Count; i++)
                    {
                        object[] dataRow = new object[grdProducts.ColumnCount];
                        for (int j = 0; j < grdProducts.ColumnCount; j++)
                        {
                            dataRow[j] = grdProducts.Rows[i].Cells[j].Value;
                            double diff;
                            if (j == 6 && !double.TryParse(Convert.ToString(dataRow[j]), out diff))
                            {
                                dataRow[j] = DBNull.Value;
                            }
                        }
                        ds.Tables[0].Rows.Add(dataRow);
                    }

                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, tempPath);

                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }

        #endregion

        #region Print

        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<StockFormForPrint> stockForms = new List<StockFormForPrint>();
            StockFormForPrint stockPrint = new StockFormForPrint();

            stockPrint.IOType = stockForm.IOType;

            stockPrint.Title = stockForm.SBCName;
            stockPrint.Code = stockForm.Code;

            stockPrint.TargetHouseWare = AppCache.GetWareHouseName(cmbWareHouse.SelectedValue == null ? 0 : (int)cmbWareHouse.SelectedValue);
            stockPrint.Master = txtMaster.Text;
            stockPrint.Operator = AppCache.GetUserName(Utility.Ticket.UserId);
            stockPrint.CreateDate = this.txtDate.Value.ToString("yyyy-MM-dd");
            stockPrint.Note = txtNode.Text;

            stockPrint.Items = new List<StockFormDetailPlus>();
            StockFormDetailPlus detail;
            Product p;
            double totalNum = 0;
            for (int i = 0; i < this.grdProducts.Rows.Count; i++)
            {
                p = grdProducts.Rows[i].Tag as Product;
                detail = new StockFormDetailPlus();
                if (p != null)
                {
                    detail.ItemId = p.ItemId;
                    detail.ItemName = p.Name;
                    detail.ProductCode = p.Code;
                    detail.Model = p.Model;
                    detail.IsComponent = p.IsComponent;
                    detail.Shelf = p.Shelf;
                }
                else
                {
                    detail.ItemName = Convert.ToString(grdProducts.Rows[i].Cells[1].Value);
                    detail.ProductCode = Convert.ToString(grdProducts.Rows[i].Cells[0].Value);
                }
                detail.SpecProps = grdProducts.Rows[i].Cells[2].Value.ToString() ;
                detail.Unit = grdProducts.Rows[i].Cells[3].Value.ToString();

                detail.Note1 = grdProducts.Rows[i].Cells[4].Value.ToString();
                detail.Note = grdProducts.Rows[i].Cells[5].Value.ToString();
                detail.Num = Utility.ParseDouble(grdProducts.Rows[i].Cells[6].Value.ToString());
                stockPrint.Items.Add(detail);

                totalNum += detail.Num;
            }

            stockPrint.Num = totalNum;

            stockForms.Add(stockPrint);

            Report rpt = new Report();

            string rptPath = Application.StartupPath + "/Reports/rptStockForm_Stocktake.frx";

            if (!File.Exists(rptPath))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }

            rpt.Load(rptPath);

            rpt.RegisterData(stockForms, "StockForm");

            try
            {
                rpt.Show();
            }
            catch (Exception exc)
            {
                MessageBox.Show("显示报表时错误：" + exc.Message);
            }
            finally
            {
                rpt.Dispose();
            }
        }

        #endregion

        private List<StockFormDetail> GetItems()
        {
            List<StockFormDetail> items = new List<StockFormDetail>();

            for (int i = 0; i < this.grdProducts.Rows.Count; i++)
            {
                Product p = grdProducts.Rows[i].Tag as Product;
                StockFormDetail detail = new StockFormDetail();
                detail.ItemId = p.ItemId;
                detail.ItemName = p.Name;
                detail.SkuCode = p.Code;
                detail.IsComponent = p.IsComponent;
                detail.SpecProps = grdProducts.Rows[i].Cells[2].Value.ToString();
                detail.OrganId = grdProducts.Rows[i].Cells[3].Value.ToString();

                detail.Note1 = grdProducts.Rows[i].Cells[4].Value.ToString();
                detail.Note = grdProducts.Rows[i].Cells[5].Value.ToString();
                detail.Num = Utility.ParseDouble(grdProducts.Rows[i].Cells[6].Value.ToString());
                items.Add(detail);
            }

            return items;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.ComboBox cmbType;
        protected System.Windows.Forms.Label labType;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.DateTimePicker txtDate;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.DataGridView grdProducts;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Label labNode;
        public System.Windows.Forms.TextBox txtNode;
        protected System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.DataGridViewTextBoxColumn Code;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProps;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMoney;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCount;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.ComboBox txtMaster;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle priceCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle moneyCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle countCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.Code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.DateTimePicker();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.labNode = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labType = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtMaster = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.AllowUserToDeleteRows = false;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Code,
            this.colName,
            this.colProps,
            this.colUnit,
            this.colPrice,
            this.colMoney,
            this.colCount});
            this.grdProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(0, 71);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowHeadersWidth = 30;
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.Size = new System.Drawing.Size(738, 273);
            this.grdProducts.TabIndex = 1;
            this.grdProducts.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdProducts_RowPostPaint);
            // 
            // Code
            // 
            this.Code.HeaderText = "产品编码";
            this.Code.Name = "Code";
            this.Code.Width = 80;
            // 
            // colName
            // 
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.Width = 160;
            // 
            // colProps
            // 
            this.colProps.HeaderText = "商品规格";
            this.colProps.Name = "colProps";
            this.colProps.Width = 160;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 59F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.Width = 54;
            // 
            // colPrice
            // 
            priceCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colPrice.DefaultCellStyle = priceCellStyle;
            this.colPrice.FillWeight = 94F;
            this.colPrice.HeaderText = "盘前库存";
            this.colPrice.Name = "colPrice";
            this.colPrice.ToolTipText = "显示\"未记录\"说明是旧版数据，未保存该数值";
            this.colPrice.Width = 80;
            // 
            // colMoney
            // 
            moneyCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colMoney.DefaultCellStyle = moneyCellStyle;
            this.colMoney.FillWeight = 125F;
            this.colMoney.HeaderText = "盘后库存";
            this.colMoney.Name = "colMoney";
            this.colMoney.ToolTipText = "显示\"未记录\"说明是旧版数据，未保存该数值";
            this.colMoney.Width = 80;
            // 
            // colCount
            // 
            countCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colCount.DefaultCellStyle = countCellStyle;
            this.colCount.FillWeight = 64F;
            this.colCount.HeaderText = "盈亏值";
            this.colCount.Name = "colCount";
            this.colCount.Width = 80;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = Resources.bg_putin_header;
            this.panel1.Controls.Add(this.txtMaster);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtNode);
            this.panel1.Controls.Add(this.txtDate);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.labNode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Enabled = false;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(738, 71);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(39, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "经 办 人";
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(343, 42);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(330, 21);
            this.txtNode.TabIndex = 5;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(563, 11);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(110, 21);
            this.txtDate.TabIndex = 2;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(343, 11);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(110, 20);
            this.cmbWareHouse.TabIndex = 1;
            // 
            // labNode
            // 
            this.labNode.AutoSize = true;
            this.labNode.BackColor = System.Drawing.Color.Transparent;
            this.labNode.Location = new System.Drawing.Point(283, 46);
            this.labNode.Name = "labNode";
            this.labNode.Size = new System.Drawing.Size(53, 12);
            this.labNode.TabIndex = 2;
            this.labNode.Text = "备　　注";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(283, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "目标仓库";
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Enabled = false;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Location = new System.Drawing.Point(99, 13);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(110, 20);
            this.cmbType.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(503, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "盘点日期";
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.Location = new System.Drawing.Point(39, 17);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(53, 12);
            this.labType.TabIndex = 0;
            this.labType.Text = "入库类型";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 344);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(738, 70);
            this.pnlButtonBar.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(145, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(448, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 38);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPrint.Image = Resources.btn_print;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(125, 10);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(10);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(95, 38);
            this.btnPrint.TabIndex = 14;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExport.Image = Resources.btn_export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.Location = new System.Drawing.Point(240, 10);
            this.btnExport.Margin = new System.Windows.Forms.Padding(10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(89, 38);
            this.btnExport.TabIndex = 11;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(349, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtMaster
            // 
            this.txtMaster.FormattingEnabled = true;
            this.txtMaster.Location = new System.Drawing.Point(98, 43);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(111, 20);
            this.txtMaster.TabIndex = 7;
            // 
            // FrmStocktakeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(738, 414);
            this.Controls.Add(this.grdProducts);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmStocktakeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "库存盘点单";
            this.Load += new System.EventHandler(this.FrmStocktakeForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
