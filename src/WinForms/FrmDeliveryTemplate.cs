/*
 * Shows the delivery cost templates held on the server in a list and lets the user add, edit and
 * delete them. LoadData runs an HTTP post on a BackgroundWorker. The completion handler checks for
 * errors, replaces AppCache.DeliveryTemplates and calls BindList, which rebuilds every row through
 * BuildListItem. The selected row index is kept in currentIndex, which turns the edit and delete
 * buttons on and off. Adding or deleting reloads the whole list from the server, while editing
 * rebuilds only the edited row. Closing the form hands control back to the parent through
 * ShowLastForm.
 */
#region

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms {
    /// <summary>
    ///     运费成本模板
    /// </summary>
    public class FrmDeliveryTemplate : Form {
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton btnHelp;
        private ToolStripButton btnEdit;
        private ToolStripButton btnRefresh;
        private ListView listview1;
        private ToolStripButton btnAdd;
        private ToolStripButton btnDelete;
        private ColumnHeader colTitle;
        private ColumnHeader colCreated;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Holds the one delivery icon added in the Load handler; every row refers to it as image
        /// index 0.
        /// </summary>
        private ImageList smallIconList = new ImageList();
        private ColumnHeader colCompanies;
        private ToolStripButton btnBack;
        private ColumnHeader colDestAreas;
        private ColumnHeader colStartStandards;
        private ColumnHeader colAddStandards;
        /// <summary>
        /// Used to show status bar text while loading and to bring back the previous form when this
        /// one closes.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Index of the selected row, or -1 when nothing is selected; the edit and delete handlers
        /// act only when it is 0 or more.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// Set to true by the refresh button and reset to false at the end of BindList.
        /// </summary>
        private bool isRefresh;

        /// <summary>
        /// The parent is stored before the controls are built because the Load handler and LoadData
        /// both call into it.
        /// </summary>
        public FrmDeliveryTemplate(Main parentForm) {
            parent = parentForm;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colTitle = new System.Windows.Forms.ColumnHeader();
            this.colCompanies = new System.Windows.Forms.ColumnHeader();
            this.colDestAreas = new System.Windows.Forms.ColumnHeader();
            this.colStartStandards = new System.Windows.Forms.ColumnHeader();
            this.colAddStandards = new System.Windows.Forms.ColumnHeader();
            this.colCreated = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnEdit,
            this.btnDelete,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1001, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Add;
            this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnAdd.Size = new System.Drawing.Size(72, 53);
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.ToolTipText = "新增模板";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Enabled = false;
            this.btnEdit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_edit_notes;
            this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnEdit.Size = new System.Drawing.Size(71, 53);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑模板";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new System.Drawing.Size(73, 53);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除选中的模板";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 56);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(72, 53);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new System.Drawing.Size(72, 53);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new System.Drawing.Size(73, 53);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTitle,
            this.colCompanies,
            this.colDestAreas,
            this.colStartStandards,
            this.colAddStandards,
            this.colCreated});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 56);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1001, 393);
            this.listview1.TabIndex = 1;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.SelectedIndexChanged += new System.EventHandler(this.listview1_SelectedIndexChanged);
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            this.listview1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listview1_KeyPress);
            // 
            // colTitle
            // 
            this.colTitle.Text = "模板名称";
            this.colTitle.Width = 130;
            // 
            // colCompanies
            // 
            this.colCompanies.Text = "物流公司";
            this.colCompanies.Width = 160;
            // 
            // colDestAreas
            // 
            this.colDestAreas.Text = "目标地区";
            this.colDestAreas.Width = 450;
            // 
            // colStartStandards
            // 
            this.colStartStandards.Text = "默认收费";
            this.colStartStandards.Width = 100;
            // 
            // colAddStandards
            // 
            this.colAddStandards.Text = "续量收费";
            this.colAddStandards.Width = 140;
            // 
            // colCreated
            // 
            this.colCreated.Text = "创建时间";
            this.colCreated.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colCreated.Width = 80;
            // 
            // FrmDeliveryTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1001, 449);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmDeliveryTemplate";
            this.Text = "运费成本模板";
            this.Load += new System.EventHandler(this.FrmDeliveryTemplate_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmDeliveryTemplate_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The image list is set up before LoadData so that rows built later in BindList can show
        /// icon index 0.
        /// </summary>
        private void FrmDeliveryTemplate_Load(object sender, EventArgs e) {
            smallIconList.ImageSize = new Size(26, 26);
            smallIconList.Images.Add(Resources.icon_delivery_26);
            listview1.SmallImageList = smallIconList;

            LoadData();
        }

        /// <summary>
        ///     加载数据
        /// </summary>
        public void LoadData() {
            // Each call starts a new BackgroundWorker, so the network request runs off the UI
            // thread while a wait indicator and status text are shown; the completed handler
            // clears the wait.
            Utility.ShowWait(this);

            parent.SetFormStatus("正在加载...");

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += requestListWorker_DoWork;
            worker.RunWorkerCompleted += requestListWorker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// Runs on the worker thread and touches no controls; it posts the service and action
        /// fields to the server address and returns the response body and HTTP status through
        /// e.Result.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e) {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "DeliveryTemplateService");
            nvc.Add("action", "GetList");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Evmenia.DranoNo.Windows.Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e) {
            // The form may have been closed while the request was running, so nothing is done on a
            // disposed form.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Evmenia.DranoNo.Windows.Utility.CancelWait(this);

            ResponseError error = null;
            // Errors are checked at two levels: a status other than OK is turned into an error
            // from the status code, and an OK body is parsed for an error, which is null when
            // there is none.
            if (result.Status.Equals(HttpStatusCode.OK)) {
                error = Evmenia.DranoNo.Windows.Utility.ParseError(result.Text);
                if (error == null) {
                    // The whole cache is replaced with the parsed array and the list is rebuilt
                    // from it.
                    AppCache.DeliveryTemplates = DeliveryTemplate.ParseJSONArray(result.Text);
                    BindList();
                    return;
                }
                Evmenia.DranoNo.Windows.Utility.ShowError(error);
                return;
            }
            Evmenia.DranoNo.Windows.Utility.ShowError(Evmenia.DranoNo.Windows.Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Clears and rebuilds every row from AppCache.DeliveryTemplates, then shows the row count
        /// in the parent's status bar.
        /// </summary>
        private void BindList() {
            listview1.Items.Clear();

            foreach (DeliveryTemplate template in AppCache.DeliveryTemplates) {
                listview1.Items.Add(BuildListItem(template));
            }

            if (isRefresh) {
                isRefresh = false;
            }
            parent.SetFormStatus(string.Format("共 {0} 个对象", listview1.Items.Count));
        }

        /// <summary>
        /// Companies is a ';' separated list of "key:name" pairs, and only entries with exactly one
        /// ':' add their name, joined with commas. For example, "1:A;2:B;x" gives "A,B".
        /// </summary>
        private static ListViewItem BuildListItem(DeliveryTemplate template) {
            StringBuilder _submitCompanies = new StringBuilder();
            if (!string.IsNullOrEmpty(template.Companies)) {
                string _submitCompantText = template.Companies;
                string[] _submitCompanyArray = _submitCompantText.Split(new char[] { ';' });
                foreach (string _companyText in _submitCompanyArray) {
                    if (_companyText.Length > 0) {
                        string[] comparr = _companyText.Split(new char[] { ':' });
                        if (comparr.Length == 2) {
                            if (_submitCompanies.Length > 0) {
                                _submitCompanies.Append(",");
                            }
                            _submitCompanies.Append(comparr[1]);
                        }
                    }
                }
            }

            // A Valuation of 0 counts by piece (件); any other value uses kg. For example,
            // StartStandards 1, StartFees 10 and Valuation 0 give "1件内10元".
            string _unit = template.Valuation == 0 ? "件" : "kg";
            string _normalLine = string.Format("{0}{1}内{2}元", template.StartStandards, _unit, template.StartFees);
            string _addLine = string.Format("每增加{0}{1}增加{2}元", template.AddStandards, _unit, template.AddFees);

            // There are six cells in column order, plus image index 0, and Tag keeps the template
            // so that the edit and delete handlers can get it back from the row.
            return new ListViewItem(new string[] { 
                    template.Name, 
                    _submitCompanies.ToString(), 
                    template.DestAreas,
                    _normalLine,
                    _addLine,
                    template.CreateDate.ToString("yyyy-MM-dd")
            }, 0) { Tag = template };
        }

        /// <summary>
        /// MultiSelect is off, so SelectedIndices[0] is the only selected row.
        /// </summary>
        private void listview1_SelectedIndexChanged(object sender, EventArgs e) {
            if (listview1.SelectedIndices.Count > 0) {
                Evmenia.DranoNo.Windows.Utility.WriteLine("listview1_SelectedIndexChanged:" + listview1.SelectedIndices[0]);
                btnEdit.Enabled = true;
                btnDelete.Enabled = true;
                currentIndex = listview1.SelectedIndices[0];
            } else {
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                currentIndex = -1;
            }
        }

        private void FrmDeliveryTemplate_FormClosed(object sender, FormClosedEventArgs e) {
            parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e) {
            Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e) {
            isRefresh = true;
            LoadData();
        }

        /// <summary>
        /// After OK the whole list is reloaded, so the new template comes from the server.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e) {
            DlgDeliveryTemplate dlg = new DlgDeliveryTemplate();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
                LoadData();
            }
        }

        /// <summary>
        /// idx keeps the row position fixed even if selection events change currentIndex while the
        /// row is replaced. The edited row is rebuilt from the template object that was handed to
        /// the dialog and then selected again, with no reload from the server.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e) {
            if (currentIndex >= 0) {
                int idx = currentIndex;
                DeliveryTemplate _template = listview1.Items[idx].Tag as DeliveryTemplate;
                DlgDeliveryTemplate dlg = new DlgDeliveryTemplate() { Template = _template };
                if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
                    listview1.Items[idx] = BuildListItem(_template);
                    listview1.Items[idx].Selected = true;
                }
            }
        }

        /// <summary>
        /// A double-click goes through the edit handler, which does nothing unless a row is
        /// selected.
        /// </summary>
        private void listview1_DoubleClick(object sender, EventArgs e) {
            if (btnEdit.Visible)
                btnEdit_Click(sender, e);
        }

        private void listview1_KeyPress(object sender, KeyPressEventArgs e) {
            // Character 13 is the Enter key, so pressing Enter opens the same edit path as a
            // double-click.
            if (e.KeyChar.Equals((char)13) && btnEdit.Visible)
                btnEdit_Click(sender, e);
        }

        /// <summary>
        /// Deleting asks for confirmation with the template's name and passes its TemplateId to the
        /// worker as the argument.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e) {
            if (currentIndex >= 0) {
                DeliveryTemplate _template = listview1.Items[currentIndex].Tag as DeliveryTemplate;
                if (Evmenia.DranoNo.Windows.Utility.ShowConfirmDialog(string.Format("确定要删除模板“{0}”吗？\n", _template.Name))) {
                    Evmenia.DranoNo.Windows.Utility.ShowWait(this);
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += requestDeleteWorker_DoWork;
                    worker.RunWorkerCompleted += requestDeleteWorker_RunWorkerCompleted;
                    worker.RunWorkerAsync(_template.TemplateId);
                }
            }
        }

        /// <summary>
        /// This works like the list request, but the action is Delete and the template id is sent
        /// as param1.
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e) {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "DeliveryTemplateService");
            nvc.Add("action", "Delete");
            nvc.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Evmenia.DranoNo.Windows.Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Evmenia.DranoNo.Windows.Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                error = Evmenia.DranoNo.Windows.Utility.ParseError(result.Text);
                if (error == null) {
                    // On success the full list is reloaded instead of removing the row here, so
                    // the cache and the list match the server.
                    LoadData();
                    return;
                }
                Evmenia.DranoNo.Windows.Utility.ShowError(error);
                return;
            }
            Evmenia.DranoNo.Windows.Utility.ShowError(Evmenia.DranoNo.Windows.Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Opens the help page for this screen through the utility helper.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e) {
            Evmenia.DranoNo.Windows.Utility.OpenWebUrl("http://www.help-site.example/help/order.htm#TakeOut");
        }
    }
}
