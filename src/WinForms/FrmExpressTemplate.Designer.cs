using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class FrmExpressTemplate : Form
	{
		private IContainer components;
		private ColumnHeader colDefault;

		private ToolStrip toolStrip1;

		private ToolStripButton btnAdd;

		private ToolStripButton btnEdit;

		private ToolStripButton btnSetDef;

		private ToolStripButton btnDelete;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton btnBack;

		private ToolStripButton btnRefresh;

		private ToolStripButton btnHelp;

		private ColumnHeader colName;

		private ColumnHeader colDate;

		private ColumnHeader colType;

		private ListView listview1;

		private ColumnHeader colNote;

		private ToolStripButton btnCopy;

		private ToolStripButton btnHide;

		private ColumnHeader colHiden;

		private ToolStripButton btnApplyTo;

		private ColumnHeader colApplyTo;

		private Panel pnlTip;

		private Label label1;

		private PictureBox pictureBox1;

		private LinkLabel btnFeiCaiNiaoHelp;

		private LinkLabel btnCaiNiaoHelp;

		private PictureBox btnCloseTip;

		private Main parent;

		private bool isRefresh;

		private BackgroundWorker requestListWorker;

		private BackgroundWorker requestDeleteWorker;

		private BackgroundWorker requestApplyToWorker;

		private System.Windows.Forms.ImageList smallIconList = new System.Windows.Forms.ImageList();

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.colDefault = new ColumnHeader();
			this.toolStrip1 = new ToolStrip();
			this.btnAdd = new ToolStripButton();
			this.btnEdit = new ToolStripButton();
			this.btnCopy = new ToolStripButton();
			this.btnSetDef = new ToolStripButton();
			this.btnHide = new ToolStripButton();
			this.btnApplyTo = new ToolStripButton();
			this.btnDelete = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.btnBack = new ToolStripButton();
			this.btnRefresh = new ToolStripButton();
			this.btnHelp = new ToolStripButton();
			this.colName = new ColumnHeader();
			this.colDate = new ColumnHeader();
			this.colType = new ColumnHeader();
			this.listview1 = new ListView();
			this.colNote = new ColumnHeader();
			this.colHiden = new ColumnHeader();
			this.colApplyTo = new ColumnHeader();
			this.pnlTip = new Panel();
			this.pictureBox1 = new PictureBox();
			this.label1 = new Label();
			this.btnCaiNiaoHelp = new LinkLabel();
			this.btnFeiCaiNiaoHelp = new LinkLabel();
			this.btnCloseTip = new PictureBox();
			this.toolStrip1.SuspendLayout();
			this.pnlTip.SuspendLayout();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			((ISupportInitialize)this.btnCloseTip).BeginInit();
			this.SuspendLayout();
			this.colDefault.Text = "是否默认";
			this.colDefault.TextAlign = HorizontalAlignment.Center;
			this.colDefault.Width = 100;
			this.toolStrip1.ImageScalingSize = new Size(32, 32);
			this.toolStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.btnAdd,
				this.btnEdit,
				this.btnCopy,
				this.btnSetDef,
				this.btnHide,
				this.btnApplyTo,
				this.btnDelete,
				this.toolStripSeparator1,
				this.btnBack,
				this.btnRefresh,
				this.btnHelp
			});
			this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new Size(820, 56);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "工具栏";
			this.btnAdd.Image = Resources.icon_Add;
			this.btnAdd.ImageScaling = ToolStripItemImageScaling.None;
			this.btnAdd.ImageTransparentColor = Color.Magenta;
			this.btnAdd.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnAdd.Size = new Size(72, 53);
			this.btnAdd.Text = "新增(&A)";
			this.btnAdd.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnAdd.ToolTipText = "新增模板";
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.btnEdit.Enabled = false;
			this.btnEdit.Image = Resources.icon_edit_notes;
			this.btnEdit.ImageScaling = ToolStripItemImageScaling.None;
			this.btnEdit.ImageTransparentColor = Color.Magenta;
			this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnEdit.Size = new Size(71, 53);
			this.btnEdit.Text = "设计(&E)";
			this.btnEdit.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnEdit.ToolTipText = "设计快递单模板";
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			this.btnCopy.Enabled = false;
			this.btnCopy.Image = Resources.btn_copy;
			this.btnCopy.ImageScaling = ToolStripItemImageScaling.None;
			this.btnCopy.ImageTransparentColor = Color.Magenta;
			this.btnCopy.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnCopy.Size = new Size(72, 53);
			this.btnCopy.Text = "复制(&C)";
			this.btnCopy.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnCopy.ToolTipText = "复制系统模板";
			this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
			this.btnSetDef.Enabled = false;
			this.btnSetDef.Image = Resources.btn_default;
			this.btnSetDef.ImageScaling = ToolStripItemImageScaling.None;
			this.btnSetDef.ImageTransparentColor = Color.Magenta;
			this.btnSetDef.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnSetDef.Name = "btnSetDef";
			this.btnSetDef.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnSetDef.Size = new Size(71, 53);
			this.btnSetDef.Text = "默认(&S)";
			this.btnSetDef.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnSetDef.ToolTipText = "设置为默认模板";
			this.btnSetDef.Click += new EventHandler(this.btnSetDef_Click);
			this.btnHide.Enabled = false;
			this.btnHide.Image = Resources.icon_gwenview32;
			this.btnHide.ImageScaling = ToolStripItemImageScaling.None;
			this.btnHide.ImageTransparentColor = Color.Magenta;
			this.btnHide.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnHide.Name = "btnHide";
			this.btnHide.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnHide.Size = new Size(73, 53);
			this.btnHide.Text = "隐藏(&H)";
			this.btnHide.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnHide.ToolTipText = "隐藏后打印时不再出现";
			this.btnHide.Click += new EventHandler(this.btnHide_Click);
			this.btnApplyTo.Image = Resources.icon_express;
			this.btnApplyTo.ImageScaling = ToolStripItemImageScaling.None;
			this.btnApplyTo.ImageTransparentColor = Color.Magenta;
			this.btnApplyTo.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnApplyTo.Name = "btnApplyTo";
			this.btnApplyTo.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnApplyTo.Size = new Size(94, 53);
			this.btnApplyTo.Text = "物流公司(&L)";
			this.btnApplyTo.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnApplyTo.ToolTipText = "设置快递单模板适用于哪些物流公司";
			this.btnApplyTo.Click += new EventHandler(this.btnApplyTo_Click);
			this.btnDelete.Enabled = false;
			this.btnDelete.Image = Resources.icon_DeleteRed;
			this.btnDelete.ImageScaling = ToolStripItemImageScaling.None;
			this.btnDelete.ImageTransparentColor = Color.Magenta;
			this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnDelete.Size = new Size(73, 53);
			this.btnDelete.Text = "删除(&D)";
			this.btnDelete.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnDelete.ToolTipText = "删除选中仓库";
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 56);
			this.btnBack.Image = Resources.icon_Previous;
			this.btnBack.ImageScaling = ToolStripItemImageScaling.None;
			this.btnBack.ImageTransparentColor = Color.Magenta;
			this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnBack.Name = "btnBack";
			this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnBack.Size = new Size(72, 53);
			this.btnBack.Text = "返回(&B)";
			this.btnBack.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnBack.ToolTipText = "返回主界面";
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			this.btnRefresh.Image = Resources.icon_Refresh_32;
			this.btnRefresh.ImageScaling = ToolStripItemImageScaling.None;
			this.btnRefresh.ImageTransparentColor = Color.Magenta;
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnRefresh.Size = new Size(72, 53);
			this.btnRefresh.Text = "刷新(&R)";
			this.btnRefresh.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnRefresh.ToolTipText = "刷新数据";
			this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
			this.btnHelp.Image = Resources.icon_Help;
			this.btnHelp.ImageScaling = ToolStripItemImageScaling.None;
			this.btnHelp.ImageTransparentColor = Color.Magenta;
			this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnHelp.Size = new Size(73, 53);
			this.btnHelp.Text = "帮助(&H)";
			this.btnHelp.TextImageRelation = TextImageRelation.ImageAboveText;
			this.btnHelp.ToolTipText = "在线帮助";
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			this.colName.Text = "模板名称";
			this.colName.Width = 150;
			this.colDate.Text = "发布时间";
			this.colDate.TextAlign = HorizontalAlignment.Center;
			this.colDate.Width = 120;
			this.colType.Text = "类型";
			this.colType.TextAlign = HorizontalAlignment.Center;
			this.colType.Width = 70;
			this.listview1.Columns.AddRange(new ColumnHeader[]
			{
				this.colName,
				this.colType,
				this.colNote,
				this.colDefault,
				this.colHiden,
				this.colApplyTo,
				this.colDate
			});
			this.listview1.Dock = DockStyle.Fill;
			this.listview1.FullRowSelect = true;
			this.listview1.GridLines = true;
			this.listview1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listview1.Location = new System.Drawing.Point(0, 104);
			this.listview1.MultiSelect = false;
			this.listview1.Name = "listview1";
			this.listview1.ShowGroups = false;
			this.listview1.Size = new Size(820, 415);
			this.listview1.TabIndex = 3;
			this.listview1.UseCompatibleStateImageBehavior = false;
			this.listview1.View = System.Windows.Forms.View.Details;
			this.listview1.SelectedIndexChanged += new EventHandler(this.listview1_SelectedIndexChanged);
			this.listview1.DoubleClick += new EventHandler(this.listview1_DoubleClick);
			this.colNote.Text = "备注";
			this.colNote.Width = 150;
			this.colHiden.Text = "是否隐藏";
			this.colHiden.TextAlign = HorizontalAlignment.Center;
			this.colHiden.Width = 100;
			this.colApplyTo.Text = "适用物流公司";
			this.colApplyTo.Width = 150;
			this.pnlTip.BackColor = Color.OldLace;
			this.pnlTip.BorderStyle = BorderStyle.FixedSingle;
			this.pnlTip.Controls.Add(this.btnCloseTip);
			this.pnlTip.Controls.Add(this.btnFeiCaiNiaoHelp);
			this.pnlTip.Controls.Add(this.btnCaiNiaoHelp);
			this.pnlTip.Controls.Add(this.label1);
			this.pnlTip.Controls.Add(this.pictureBox1);
			this.pnlTip.Dock = DockStyle.Top;
			this.pnlTip.Location = new System.Drawing.Point(0, 56);
			this.pnlTip.Name = "pnlTip";
			this.pnlTip.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
			this.pnlTip.Size = new Size(820, 48);
			this.pnlTip.TabIndex = 4;
			this.pictureBox1.Image = Resources.icon_Information;
			this.pictureBox1.Location = new System.Drawing.Point(13, 7);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(51, 7);
			this.label1.Name = "label1";
			this.label1.Size = new Size(437, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "说明：这里是普通面单模板设计，如果要开通电子面单，请点击下面按钮了解详情";
			this.btnCaiNiaoHelp.AutoSize = true;
			this.btnCaiNiaoHelp.Location = new System.Drawing.Point(52, 27);
			this.btnCaiNiaoHelp.Name = "btnCaiNiaoHelp";
			this.btnCaiNiaoHelp.Size = new Size(125, 12);
			this.btnCaiNiaoHelp.TabIndex = 2;
			this.btnCaiNiaoHelp.TabStop = true;
			this.btnCaiNiaoHelp.Text = "菜鸟电子面单配置教程";
			this.btnCaiNiaoHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnCaiNiaoHelp_LinkClicked);
			this.btnFeiCaiNiaoHelp.AutoSize = true;
			this.btnFeiCaiNiaoHelp.Location = new System.Drawing.Point(193, 27);
			this.btnFeiCaiNiaoHelp.Name = "btnFeiCaiNiaoHelp";
			this.btnFeiCaiNiaoHelp.Size = new Size(137, 12);
			this.btnFeiCaiNiaoHelp.TabIndex = 2;
			this.btnFeiCaiNiaoHelp.TabStop = true;
			this.btnFeiCaiNiaoHelp.Text = "非菜鸟电子面单配置教程";
			this.btnFeiCaiNiaoHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnFeiCaiNiaoHelp_LinkClicked);
			this.btnCloseTip.Cursor = Cursors.Hand;
			this.btnCloseTip.Dock = DockStyle.Right;
			this.btnCloseTip.Image = Resources.btn_close16;
			this.btnCloseTip.Location = new System.Drawing.Point(797, 5);
			this.btnCloseTip.Name = "btnCloseTip";
			this.btnCloseTip.Size = new Size(16, 41);
			this.btnCloseTip.TabIndex = 3;
			this.btnCloseTip.TabStop = false;
			this.btnCloseTip.Click += new EventHandler(this.btnCloseTip_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(820, 519);
			base.Controls.Add(this.listview1);
			base.Controls.Add(this.pnlTip);
			base.Controls.Add(this.toolStrip1);
			base.Icon = Resources.app;
			base.Name = "FrmExpressTemplate";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "快递单模板管理";
			base.Load += new EventHandler(this.FrmExpressTemplate_Load);
			base.FormClosed += new FormClosedEventHandler(this.FrmExpressTemplate_FormClosed);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.pnlTip.ResumeLayout(false);
			this.pnlTip.PerformLayout();
			((ISupportInitialize)this.pictureBox1).EndInit();
			((ISupportInitialize)this.btnCloseTip).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public FrmExpressTemplate()
		{
			this.InitializeComponent();
		}

		public FrmExpressTemplate(Main parent)
		{
			this.parent = parent;
			this.InitializeComponent();
			this.smallIconList.ImageSize = new Size(20, 20);
			this.smallIconList.Images.Add(Resources.icon_template);
			this.listview1.SmallImageList = this.smallIconList;
		}

		private void FrmExpressTemplate_Load(object sender, System.EventArgs e)
		{
			if (AppCache.ExpressTemplateList == null)
			{
				this.LoadData();
				return;
			}
			this.bindList();
		}

		public void LoadData()
		{
			if (this.requestListWorker != null && this.requestListWorker.IsBusy)
			{
				return;
			}
			Utility.ShowWait(this, null);
			this.parent.SetFormStatus("正在加载...");
			if (this.requestListWorker == null)
			{
				this.requestListWorker = new BackgroundWorker();
				this.requestListWorker.DoWork += new DoWorkEventHandler(this.requestListWorker_DoWork);
				this.requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestListWorker_RunWorkerCompleted);
			}
			this.requestListWorker.RunWorkerAsync();
		}

		private void bindList()
		{
			this.SetButtonDisable();
			this.listview1.Items.Clear();
			foreach (ExpressTemplate current in AppCache.ExpressTemplateList)
			{
				this.listview1.Items.Add(this.BuildListItem(current));
			}
			if (this.isRefresh)
			{
				this.isRefresh = false;
			}
			this.parent.SetFormStatus(string.Format("共 {0} 个对象", AppCache.ExpressTemplateList.Count));
		}

		private ListViewItem BuildListItem(ExpressTemplate temp)
		{
			bool hidden = this.IsHidden(temp.TemplateId);
			ListViewItem listViewItem = new ListViewItem(new string[]
			{
				temp.Name,
				(temp.OrganId.Length > 0) ? "自定义" : "[内置]",
				temp.Note,
				(temp.TemplateId == UserSetting.DefaultExpress)?"√默认":"",
				hidden?"隐藏":"显示",
				temp.ApplyTo,
				temp.CreateDate.ToString("yyyy-MM-dd")
			}, 0);
			listViewItem.Tag = temp;
			if (temp.OrganId.Length <= 0)
			{
				listViewItem.BackColor = Color.FromArgb(230, 230, 230);
			}
			if (hidden)
			{
				listViewItem.ForeColor = Color.Gray;
			}
			return listViewItem;
		}

		private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("service", "ExpressService");
			nameValueCollection.Add("action", "GetTemplateList");
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			e.Result = responseResult;
		}

		private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (base.IsDisposed)
			{
				return;
			}
			ResponseResult response = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError responseError = null;
			if (response.Status.Equals(HttpStatusCode.OK))
			{
				responseError = Utility.ParseError(response.Text);
				if (responseError == null)
				{
					AppCache.ExpressTemplateList = ExpressTemplate.ParseJSONArray(response.Text);
					this.bindList();
					return;
				}
				Utility.ShowError(responseError);
				return;
			}
			else
			{
				Utility.ShowError(Utility.ParseError(response.Status));
			}
		}

		private bool IsHidden(int templateId)
		{
			return UserSetting.HideExpressTemplates.Contains(templateId.ToString());
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			this.isRefresh = true;
			this.LoadData();
		}

		private void listview1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetButtonDisable();
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				this.btnCopy.Enabled = true;
				this.btnEdit.Enabled = true;
				if (expressTemplate.TemplateId != UserSetting.DefaultExpress)
				{
					this.btnSetDef.Enabled = true;
				}
				if (expressTemplate.OrganId.Length > 0)
				{
					this.btnDelete.Enabled = true;
					this.btnApplyTo.Enabled = true;
				}
				this.btnHide.Enabled = true;
				if (this.IsHidden(expressTemplate.TemplateId))
				{
					this.btnHide.Text = "显示(V)";
					return;
				}
				this.btnHide.Text = "隐藏(H)";
			}
		}

		private void SetButtonDisable()
		{
			this.btnSetDef.Enabled = false;
			this.btnEdit.Enabled = false;
			this.btnCopy.Enabled = false;
			this.btnDelete.Enabled = false;
			this.btnHide.Enabled = false;
			this.btnApplyTo.Enabled = false;
		}

		private void btnSetDef_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				UserSetting.DefaultExpress = expressTemplate.TemplateId;
				UserSetting.SaveSettingValue("DefaultExpress", UserSetting.DefaultExpress);
				int index = this.listview1.SelectedIndices[0];
				this.bindList();
				this.listview1.Items[index].Selected = true;
			}
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				if (expressTemplate.OrganId.Length <= 0 && !Utility.Ticket.UserId.Equals("00000022"))
				{
					if (Utility.ShowQuestionDialog("不能编辑内置模板，是否复制一个副本来修改？"))
					{
						this.btnCopy_Click(sender, e);
						return;
					}
				}
				else
				{
					FrmExpressDesign frmExpressDesign = new FrmExpressDesign(expressTemplate);
					frmExpressDesign.ShowDialog(this);
					if (frmExpressDesign.SaveSuccess)
					{
						this.bindList();
					}
				}
			}
		}

		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				expressTemplate = expressTemplate.Clone();
				expressTemplate.TemplateId = 0;
				expressTemplate.OrganId = string.Empty;
				expressTemplate.Name += "-副本";
				FrmExpressDesign frmExpressDesign = new FrmExpressDesign(expressTemplate);
				frmExpressDesign.ShowDialog(this);
				if (frmExpressDesign.SaveSuccess)
				{
					this.bindList();
				}
			}
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				if (this.requestDeleteWorker != null && this.requestDeleteWorker.IsBusy)
				{
					return;
				}
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				if (expressTemplate.OrganId.Length <= 0)
				{
					return;
				}
				if (Utility.ShowConfirmDialog("确定删除快递单模板“" + expressTemplate.Name + "”吗？"))
				{
					Utility.ShowWait(this, null);
					if (this.requestDeleteWorker == null)
					{
						this.requestDeleteWorker = new BackgroundWorker();
						this.requestDeleteWorker.DoWork += new DoWorkEventHandler(this.requestDeleteWorker_DoWork);
						this.requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestDeleteWorker_RunWorkerCompleted);
					}
					this.requestDeleteWorker.RunWorkerAsync(expressTemplate.TemplateId);
				}
			}
		}

		private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("service", "ExpressService");
			nameValueCollection.Add("action", "DeleteTemplate");
			nameValueCollection.Add("param1", e.Argument.ToString());
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			e.Result = responseResult;
		}

		private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (base.IsDisposed)
			{
				return;
			}
			ResponseResult response = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError responseError = null;
			if (response.Status.Equals(HttpStatusCode.OK))
			{
				responseError = Utility.ParseError(response.Text);
				if (responseError == null)
				{
					foreach (ExpressTemplate current in AppCache.ExpressTemplateList)
					{
						if (current.TemplateId == int.Parse(response.Text))
						{
							AppCache.ExpressTemplateList.Remove(current);
							this.bindList();
							break;
						}
					}
				}
				else
				{
					Utility.ShowError(responseError);
				}
			}
			else
			{
				Utility.ShowError(Utility.ParseError(response.Status));
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			DlgEMSAttr dlgEMSAttr = new DlgEMSAttr();
			dlgEMSAttr.TemplateWidth = 23f;
			dlgEMSAttr.TemplateHeight = 12.7f;
			if (dlgEMSAttr.ShowDialog(this).Equals(DialogResult.OK))
			{
				ExpressTemplate expressTemplate = new ExpressTemplate();
				expressTemplate.OrganId = Utility.Ticket.OrganId;
				expressTemplate.Name = dlgEMSAttr.TemplateName;
				expressTemplate.ApplyTo = dlgEMSAttr.ApplyTo;
				ExpressTemplateContent expressTemplateContent = new ExpressTemplateContent();
				expressTemplateContent.Width = dlgEMSAttr.TemplateWidth;
				expressTemplateContent.Height = dlgEMSAttr.TemplateHeight;
				expressTemplateContent.LabelSet = new List<ExpressLabel>();
				expressTemplate.Content = expressTemplateContent.ToXmlString();
				FrmExpressDesign frmExpressDesign = new FrmExpressDesign(expressTemplate);
				if (dlgEMSAttr.PicPath.Length > 0)
				{
					if (dlgEMSAttr.PicPath.StartsWith("http://") || dlgEMSAttr.PicPath.StartsWith("https://"))
					{
						expressTemplate.Background = dlgEMSAttr.PicPath;
					}
					else
					{
						frmExpressDesign.LocalPic = dlgEMSAttr.PicPath;
					}
				}
				frmExpressDesign.ShowDialog(this);
				if (frmExpressDesign.SaveSuccess)
				{
					this.bindList();
				}
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			base.Close();
		}

		private void FrmExpressTemplate_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.parent.ShowLastForm();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			Utility.OpenWebUrl("http://www.inventory-help.example/help/express_template.htm");
		}

		private void btnHide_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				if (this.IsHidden(expressTemplate.TemplateId))
				{
					UserSetting.HideExpressTemplates.Remove(expressTemplate.TemplateId.ToString());
					UserSetting.SaveSettingValue("HideExpressTemplates", UserSetting.HideExpressTemplatesToString());
					this.listview1.SelectedItems[0].SubItems[4].Text = "显示";
					this.listview1.SelectedItems[0].ForeColor = Color.Black;
					this.btnHide.Text = "隐藏(H)";
					return;
				}
				UserSetting.HideExpressTemplates.Add(expressTemplate.TemplateId.ToString());
				UserSetting.SaveSettingValue("HideExpressTemplates", UserSetting.HideExpressTemplatesToString());
				this.listview1.SelectedItems[0].SubItems[4].Text = "隐藏";
				this.listview1.SelectedItems[0].ForeColor = Color.Gray;
				this.btnHide.Text = "显示(V)";
			}
		}

		private void listview1_DoubleClick(object sender, System.EventArgs e)
		{
			this.btnEdit_Click(sender, e);
		}

		private void btnApplyTo_Click(object sender, System.EventArgs e)
		{
			if (this.listview1.SelectedIndices.Count > 0)
			{
				ExpressTemplate expressTemplate = this.listview1.SelectedItems[0].Tag as ExpressTemplate;
				if (string.IsNullOrEmpty(expressTemplate.OrganId))
				{
					MessageBox.Show("内置模板不能绑定物流公司，请先添加自定义模板");
					return;
				}
				DlgApplyToLogistics dlgApplyToLogistics = new DlgApplyToLogistics();
				dlgApplyToLogistics.AllowEmpty = true;
				if (!string.IsNullOrEmpty(expressTemplate.ApplyTo))
				{
					dlgApplyToLogistics.LogisticsCompanyList = new List<string>(expressTemplate.ApplyTo.Split(new char[]
					{
						','
					}));
				}
				if (dlgApplyToLogistics.ShowDialog(this).Equals(DialogResult.OK))
				{
					StringBuilder stringBuilder = new StringBuilder();
					foreach (string current in dlgApplyToLogistics.LogisticsCompanyList)
					{
						if (stringBuilder.Length > 0)
						{
							stringBuilder.Append(",");
						}
						stringBuilder.Append(current);
					}
					expressTemplate.ApplyTo = stringBuilder.ToString();
					Utility.ShowWait(this, null);
					if (this.requestApplyToWorker == null)
					{
						this.requestApplyToWorker = new BackgroundWorker();
						this.requestApplyToWorker.DoWork += new DoWorkEventHandler(this.requestApplyToWorker_DoWork);
						this.requestApplyToWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestApplyToWorker_RunWorkerCompleted);
					}
					this.requestApplyToWorker.RunWorkerAsync(new string[]
					{
						expressTemplate.TemplateId.ToString(),
						expressTemplate.ApplyTo
					});
				}
			}
		}

		private void requestApplyToWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			string[] array = e.Argument as string[];
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("service", "ExpressService");
			nameValueCollection.Add("action", "SetTemplateApplyTo");
			nameValueCollection.Add("param1", array[0]);
			nameValueCollection.Add("param2", array[1]);
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			e.Result = responseResult;
		}

		private void requestApplyToWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (base.IsDisposed)
			{
				return;
			}
			ResponseResult response = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError responseError = null;
			if (response.Status.Equals(HttpStatusCode.OK))
			{
				responseError = Utility.ParseError(response.Text);
				if (responseError == null)
				{
					for (int i = 0; i < this.listview1.Items.Count; i++)
					{
						ExpressTemplate expressTemplate = this.listview1.Items[i].Tag as ExpressTemplate;
						if (expressTemplate.TemplateId == int.Parse(response.Text))
						{
							this.listview1.Items[i].SubItems[5].Text = expressTemplate.ApplyTo;
							break;
						}
					}
					return;
				}
				Utility.ShowError(responseError);
				return;
			}
			else
			{
				Utility.ShowError(Utility.ParseError(response.Status));
			}
		}

		private void btnCaiNiaoHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Utility.OpenWebUrl("http://www.inventory-help.example/help/elogistics.htm");
		}

		private void btnFeiCaiNiaoHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Utility.OpenWebUrl("http://www.inventory-help.example/help/elogistics1.htm");
		}

		private void btnCloseTip_Click(object sender, System.EventArgs e)
		{
			this.pnlTip.Visible = false;
		}
	}
}
