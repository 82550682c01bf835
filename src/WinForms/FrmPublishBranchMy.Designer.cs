namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmPublishBranchMy
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.btnRecharge = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRecord = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnStop = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colParent = new System.Windows.Forms.ColumnHeader();
            this.colAddress = new System.Windows.Forms.ColumnHeader();
            this.colContact = new System.Windows.Forms.ColumnHeader();
            this.colPhone = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colQuantity = new System.Windows.Forms.ColumnHeader();
            this.colBYCount = new System.Windows.Forms.ColumnHeader();
            this.colSYCount = new System.Windows.Forms.ColumnHeader();
            this.colShopName = new XPTable.Models.TextColumn();
            this.colApplyContact = new XPTable.Models.TextColumn();
            this.colApplyPhone = new XPTable.Models.TextColumn();
            this.colApplyQuantity = new XPTable.Models.TextColumn();
            this.colCreateDate = new XPTable.Models.TextColumn();
            this.colApplyStatus = new XPTable.Models.ComboBoxColumn();
            this.colRecharge = new XPTable.Models.ButtonColumn();
            this.colRecycle = new XPTable.Models.ButtonColumn();
            this.colRechargeRecord = new XPTable.Models.ButtonColumn();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRecharge
            // 
            this.btnRecharge.Enabled = false;
            this.btnRecharge.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_money32;
            this.btnRecharge.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRecharge.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRecharge.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRecharge.Name = "btnRecharge";
            this.btnRecharge.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRecharge.Size = new System.Drawing.Size(96, 53);
            this.btnRecharge.Text = "充值记录(&C)";
            this.btnRecharge.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRecharge.ToolTipText = "查询充值面单记录";
            this.btnRecharge.Click += new System.EventHandler(this.btnRecharge_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnRecharge,
            this.btnRecord,
            this.btnEdit,
            this.btnStop,
            this.btnDelete,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1003, 56);
            this.toolStrip1.TabIndex = 6;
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
            this.btnAdd.ToolTipText = "新增申请网点";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRecord
            // 
            this.btnRecord.Enabled = false;
            this.btnRecord.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_logs32;
            this.btnRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRecord.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRecord.Name = "btnRecord";
            this.btnRecord.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRecord.Size = new System.Drawing.Size(96, 53);
            this.btnRecord.Text = "面单记录(&C)";
            this.btnRecord.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRecord.ToolTipText = "查询充值面单记录";
            this.btnRecord.Click += new System.EventHandler(this.btnRecord_Click);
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
            this.btnEdit.Text = "修改(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "修改网点信息";
            this.btnEdit.Visible = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Cancel;
            this.btnStop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStop.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnStop.Name = "btnStop";
            this.btnStop.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnStop.Size = new System.Drawing.Size(72, 53);
            this.btnStop.Text = "停用(&A)";
            this.btnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnStop.ToolTipText = "停用网点";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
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
            this.btnDelete.ToolTipText = "删除网点，只能删除已停用的网点";
            this.btnDelete.Visible = false;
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
            this.colCode,
            this.colName,
            this.colParent,
            this.colAddress,
            this.colContact,
            this.colPhone,
            this.colStatus,
            this.colQuantity,
            this.colBYCount,
            this.colSYCount});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 56);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1003, 442);
            this.listview1.TabIndex = 8;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.SelectedIndexChanged += new System.EventHandler(this.listview1_SelectedIndexChanged);
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            // 
            // colCode
            // 
            this.colCode.Text = "网点代码";
            this.colCode.Width = 100;
            // 
            // colName
            // 
            this.colName.Text = "网点名称";
            this.colName.Width = 220;
            // 
            // colParent
            // 
            this.colParent.Text = "供应商";
            this.colParent.Width = 120;
            // 
            // colAddress
            // 
            this.colAddress.Text = "寄件地址";
            this.colAddress.Width = 250;
            // 
            // colContact
            // 
            this.colContact.Text = "联系人";
            this.colContact.Width = 80;
            // 
            // colPhone
            // 
            this.colPhone.Text = "联系电话";
            this.colPhone.Width = 80;
            // 
            // colStatus
            // 
            this.colStatus.Text = "状态";
            this.colStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // colQuantity
            // 
            this.colQuantity.Text = "面单余额";
            this.colQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colQuantity.Width = 80;
            // 
            // colBYCount
            // 
            this.colBYCount.Text = "本月用单";
            this.colBYCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colBYCount.Width = 90;
            // 
            // colSYCount
            // 
            this.colSYCount.Text = "上月用单";
            this.colSYCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colSYCount.Width = 90;
            // 
            // colShopName
            // 
            this.colShopName.Editable = false;
            this.colShopName.Text = "店铺名称";
            this.colShopName.Width = 130;
            // 
            // colApplyContact
            // 
            this.colApplyContact.Editable = false;
            this.colApplyContact.Text = "联系人";
            this.colApplyContact.Width = 70;
            // 
            // colApplyPhone
            // 
            this.colApplyPhone.Editable = false;
            this.colApplyPhone.Text = "联系电话";
            this.colApplyPhone.Width = 80;
            // 
            // colApplyQuantity
            // 
            this.colApplyQuantity.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.colApplyQuantity.Editable = false;
            this.colApplyQuantity.Text = "余额";
            this.colApplyQuantity.Width = 60;
            // 
            // colCreateDate
            // 
            this.colCreateDate.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colCreateDate.Editable = false;
            this.colCreateDate.Text = "申请日期";
            this.colCreateDate.Width = 80;
            // 
            // colApplyStatus
            // 
            this.colApplyStatus.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colApplyStatus.Text = "审核状态";
            // 
            // colRecharge
            // 
            this.colRecharge.Text = "充值";
            this.colRecharge.Width = 70;
            // 
            // colRecycle
            // 
            this.colRecycle.Text = "回收单号";
            // 
            // colRechargeRecord
            // 
            this.colRechargeRecord.Text = "充值记录";
            // 
            // FrmPublishBranchMy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1003, 498);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmPublishBranchMy";
            this.Text = "我申请的超享面单网点";
            this.Load += new System.EventHandler(this.FrmPublishBranchMy_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPublishBranchMy_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStripButton btnRecharge;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnAdd;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colCode;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colAddress;
        private System.Windows.Forms.ColumnHeader colContact;
        private System.Windows.Forms.ColumnHeader colPhone;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colQuantity;
        private XPTable.Models.TextColumn colShopName;
        private XPTable.Models.TextColumn colApplyContact;
        private XPTable.Models.TextColumn colApplyPhone;
        private XPTable.Models.TextColumn colApplyQuantity;
        private XPTable.Models.ButtonColumn colRecharge;
        private XPTable.Models.ComboBoxColumn colApplyStatus;
        private XPTable.Models.TextColumn colCreateDate;
        private XPTable.Models.ButtonColumn colRechargeRecord;
        private XPTable.Models.ButtonColumn colRecycle;
        private System.Windows.Forms.ColumnHeader colParent;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripButton btnRecord;
        private System.Windows.Forms.ColumnHeader colBYCount;
        private System.Windows.Forms.ColumnHeader colSYCount;
    }
}
