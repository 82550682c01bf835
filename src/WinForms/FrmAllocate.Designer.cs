namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmAllocate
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAllocate));
            this.pnlProductCell = new System.Windows.Forms.Panel();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlSearchBox = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colPName = new System.Windows.Forms.ColumnHeader();
            this.colPModel = new System.Windows.Forms.ColumnHeader();
            this.colPStocks = new System.Windows.Forms.ColumnHeader();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDelete = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtMaster = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.DateTimePicker();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.labNode = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbFromWH = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labType = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.labMoney = new System.Windows.Forms.ToolStripStatusLabel();
            this.labTotal = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlProductCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSearchBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlProductCell
            // 
            this.pnlProductCell.BackColor = System.Drawing.Color.White;
            this.pnlProductCell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProductCell.Controls.Add(this.txtKeyword);
            this.pnlProductCell.Controls.Add(this.pictureBox1);
            this.pnlProductCell.Location = new System.Drawing.Point(117, 149);
            this.pnlProductCell.Name = "pnlProductCell";
            this.pnlProductCell.Padding = new System.Windows.Forms.Padding(2);
            this.pnlProductCell.Size = new System.Drawing.Size(130, 22);
            this.pnlProductCell.TabIndex = 5;
            this.pnlProductCell.Visible = false;
            // 
            // txtKeyword
            // 
            this.txtKeyword.BackColor = System.Drawing.SystemColors.Window;
            this.txtKeyword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKeyword.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtKeyword.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.txtKeyword.Location = new System.Drawing.Point(2, 2);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(108, 16);
            this.txtKeyword.TabIndex = 0;
            this.txtKeyword.TextChanged += new System.EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKeyword_KeyDown);
            this.txtKeyword.Leave += new System.EventHandler(this.txtKeyword_Leave);
            this.txtKeyword.Enter += new System.EventHandler(this.txtKeyword_Enter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(110, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pnlSearchBox
            // 
            this.pnlSearchBox.BackColor = System.Drawing.Color.White;
            this.pnlSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearchBox.Controls.Add(this.listView1);
            this.pnlSearchBox.Location = new System.Drawing.Point(117, 170);
            this.pnlSearchBox.Name = "pnlSearchBox";
            this.pnlSearchBox.Size = new System.Drawing.Size(395, 146);
            this.pnlSearchBox.TabIndex = 6;
            this.pnlSearchBox.Visible = false;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colPName,
            this.colPModel,
            this.colPStocks});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(393, 144);
            this.listView1.TabIndex = 6;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.Leave += new System.EventHandler(this.listView1_Leave);
            this.listView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listView1_PreviewKeyDown);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // colCode
            // 
            this.colCode.Text = "编号";
            this.colCode.Width = 70;
            // 
            // colPName
            // 
            this.colPName.Text = "产品名称";
            this.colPName.Width = 190;
            // 
            // colPModel
            // 
            this.colPModel.Text = "型号";
            this.colPModel.Width = 50;
            // 
            // colPStocks
            // 
            this.colPStocks.Text = "库存";
            this.colPStocks.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colProps,
            this.colUnit,
            this.colCount,
            this.colPrice,
            this.colMoney,
            this.colDelete});
            this.grdProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(0, 84);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.Size = new System.Drawing.Size(721, 246);
            this.grdProducts.TabIndex = 2;
            this.grdProducts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            this.grdProducts.Scroll += new System.Windows.Forms.ScrollEventHandler(this.grdProducts_Scroll);
            this.grdProducts.Enter += new System.EventHandler(this.grdProducts_Enter);
            this.grdProducts.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdProducts_RowPostPaint);
            this.grdProducts.Leave += new System.EventHandler(this.grdProducts_Leave);
            this.grdProducts.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellClick);
            this.grdProducts.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellEnter);
            // 
            // colName
            // 
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 208;
            // 
            // colProps
            // 
            this.colProps.HeaderText = "商品规格";
            this.colProps.Name = "colProps";
            this.colProps.ReadOnly = true;
            this.colProps.Width = 138;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 50F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 50;
            // 
            // colCount
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(241)))), ((int)(((byte)(158)))));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Red;
            this.colCount.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCount.FillWeight = 64F;
            this.colCount.HeaderText = "数量";
            this.colCount.Name = "colCount";
            this.colCount.Width = 60;
            this.colCount.ValueType = typeof(double);
            // 
            // colPrice
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            this.colPrice.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPrice.FillWeight = 94F;
            this.colPrice.HeaderText = "单价";
            this.colPrice.Name = "colPrice";
            this.colPrice.ReadOnly = true;
            this.colPrice.Width = 70;
            this.colPrice.ValueType = typeof(double);
            // 
            // colMoney
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colMoney.DefaultCellStyle = dataGridViewCellStyle3;
            this.colMoney.FillWeight = 125F;
            this.colMoney.HeaderText = "金额";
            this.colMoney.Name = "colMoney";
            this.colMoney.ReadOnly = true;
            this.colMoney.Width = 80;
            this.colMoney.ValueType = typeof(double);
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colDelete.HeaderText = "";
            this.colDelete.Name = "colDelete";
            this.colDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDelete.Text = "删除";
            this.colDelete.Width = 55;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.txtMaster);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtNode);
            this.panel1.Controls.Add(this.txtDate);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.labNode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbFromWH);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(721, 84);
            this.panel1.TabIndex = 1;
            // 
            // txtMaster
            // 
            this.txtMaster.FormattingEnabled = true;
            this.txtMaster.Location = new System.Drawing.Point(87, 46);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(110, 20);
            this.txtMaster.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(27, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 10;
            this.label1.Text = "经 办 人";
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(286, 45);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(306, 21);
            this.txtNode.TabIndex = 5;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(482, 14);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(110, 21);
            this.txtDate.TabIndex = 3;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(286, 15);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(110, 20);
            this.cmbWareHouse.TabIndex = 2;
            // 
            // labNode
            // 
            this.labNode.AutoSize = true;
            this.labNode.BackColor = System.Drawing.Color.Transparent;
            this.labNode.Location = new System.Drawing.Point(227, 49);
            this.labNode.Name = "labNode";
            this.labNode.Size = new System.Drawing.Size(53, 12);
            this.labNode.TabIndex = 2;
            this.labNode.Text = "调拨说明";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(226, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "目标仓库";
            // 
            // cmbFromWH
            // 
            this.cmbFromWH.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFromWH.FormattingEnabled = true;
            this.cmbFromWH.Location = new System.Drawing.Point(87, 16);
            this.cmbFromWH.Name = "cmbFromWH";
            this.cmbFromWH.Size = new System.Drawing.Size(110, 20);
            this.cmbFromWH.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(422, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "发生日期";
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.Location = new System.Drawing.Point(27, 20);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(53, 12);
            this.labType.TabIndex = 0;
            this.labType.Text = "源 仓 库";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 352);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(721, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnImport);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(147, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(426, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 38);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.Location = new System.Drawing.Point(118, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(95, 38);
            this.btnExport.TabIndex = 12;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnImport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImport.Location = new System.Drawing.Point(219, 10);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(95, 38);
            this.btnImport.TabIndex = 13;
            this.btnImport.Text = "导入(&I)";
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(327, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&Q)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labMoney,
            this.labTotal});
            this.statusStrip1.Location = new System.Drawing.Point(0, 330);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.statusStrip1.Size = new System.Drawing.Size(721, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.Stretch = false;
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // labMoney
            // 
            this.labMoney.Name = "labMoney";
            this.labMoney.Size = new System.Drawing.Size(82, 17);
            this.labMoney.Text = "合计金额=0.0";
            // 
            // labTotal
            // 
            this.labTotal.Margin = new System.Windows.Forms.Padding(100, 3, 0, 2);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(72, 17);
            this.labTotal.Text = "合计数量=0";
            // 
            // FrmAllocate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(721, 422);
            this.Controls.Add(this.pnlSearchBox);
            this.Controls.Add(this.pnlProductCell);
            this.Controls.Add(this.grdProducts);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAllocate";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "库存调拨";
            this.Load += new System.EventHandler(this.FrmAllocate_Load);
            this.pnlProductCell.ResumeLayout(false);
            this.pnlProductCell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSearchBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
