namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgScanTakeOut
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labMessage = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlSkus = new System.Windows.Forms.Panel();
            this.chkPrice2 = new System.Windows.Forms.CheckBox();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnEmpty = new System.Windows.Forms.Button();
            this.labMoney = new System.Windows.Forms.Label();
            this.btnDel = new System.Windows.Forms.Button();
            this.labTotal = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRecover = new System.Windows.Forms.Button();
            this.txtFinalMoney = new FormatTextBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSkus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.labMessage);
            this.groupBox1.Controls.Add(this.txtBarcode);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(732, 71);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "准备好条码扫描枪";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_scanner;
            this.pictureBox1.Location = new System.Drawing.Point(16, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // labMessage
            // 
            this.labMessage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labMessage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMessage.ForeColor = System.Drawing.Color.Brown;
            this.labMessage.Location = new System.Drawing.Point(238, 21);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(472, 29);
            this.labMessage.TabIndex = 8;
            this.labMessage.Text = "请开始扫描商品条码(按回车或空格键跳到下一单)...";
            this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtBarcode
            // 
            this.txtBarcode.Font = new System.Drawing.Font("宋体", 18F);
            this.txtBarcode.Location = new System.Drawing.Point(63, 20);
            this.txtBarcode.Multiline = true;
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(169, 30);
            this.txtBarcode.TabIndex = 0;
            this.txtBarcode.Leave += new System.EventHandler(this.txtBarcode_Leave);
            this.txtBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBarcode_KeyPress);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(519, 323);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(73, 34);
            this.btnSubmit.TabIndex = 9;
            this.btnSubmit.Text = "提交(&F)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pnlSkus
            // 
            this.pnlSkus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSkus.Controls.Add(this.chkPrice2);
            this.pnlSkus.Controls.Add(this.cmbWareHouse);
            this.pnlSkus.Controls.Add(this.label2);
            this.pnlSkus.Controls.Add(this.grdProducts);
            this.pnlSkus.Controls.Add(this.btnEmpty);
            this.pnlSkus.Controls.Add(this.labMoney);
            this.pnlSkus.Controls.Add(this.btnDel);
            this.pnlSkus.Controls.Add(this.labTotal);
            this.pnlSkus.Location = new System.Drawing.Point(10, 87);
            this.pnlSkus.Name = "pnlSkus";
            this.pnlSkus.Size = new System.Drawing.Size(729, 226);
            this.pnlSkus.TabIndex = 26;
            // 
            // chkPrice2
            // 
            this.chkPrice2.AutoSize = true;
            this.chkPrice2.Location = new System.Drawing.Point(185, 203);
            this.chkPrice2.Name = "chkPrice2";
            this.chkPrice2.Size = new System.Drawing.Size(96, 16);
            this.chkPrice2.TabIndex = 38;
            this.chkPrice2.Text = "按批发价销售";
            this.chkPrice2.UseVisualStyleBackColor = true;
            this.chkPrice2.CheckedChanged += new System.EventHandler(this.chkPrice2_CheckedChanged);
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(62, 200);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(110, 20);
            this.cmbWareHouse.TabIndex = 36;
            this.cmbWareHouse.SelectedIndexChanged += new System.EventHandler(this.cmbWareHouse_SelectedIndexChanged);
            this.cmbWareHouse.DropDownClosed += new System.EventHandler(this.cmbWareHouse_DropDownClosed);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(2, 204);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 37;
            this.label2.Text = "所在仓库";
            // 
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colProps,
            this.colUnit,
            this.colCount,
            this.colPrice,
            this.colMoney});
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(3, 3);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowHeadersWidth = 24;
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdProducts.Size = new System.Drawing.Size(686, 194);
            this.grdProducts.TabIndex = 20;
            this.grdProducts.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellClick);
            // 
            // colName
            // 
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 200;
            // 
            // colProps
            // 
            this.colProps.HeaderText = "商品规格";
            this.colProps.Name = "colProps";
            this.colProps.ReadOnly = true;
            this.colProps.Width = 150;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 59F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 60;
            // 
            // colCount
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colCount.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCount.FillWeight = 64F;
            this.colCount.HeaderText = "数量(可改)";
            this.colCount.Name = "colCount";
            this.colCount.ReadOnly = true;
            this.colCount.Width = 80;
            // 
            // colPrice
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colPrice.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPrice.FillWeight = 94F;
            this.colPrice.HeaderText = "单价";
            this.colPrice.Name = "colPrice";
            this.colPrice.ReadOnly = true;
            this.colPrice.Width = 60;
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
            // 
            // btnEmpty
            // 
            this.btnEmpty.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEmpty.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_empty_16;
            this.btnEmpty.Location = new System.Drawing.Point(695, 33);
            this.btnEmpty.Name = "btnEmpty";
            this.btnEmpty.Size = new System.Drawing.Size(27, 23);
            this.btnEmpty.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnEmpty, "清空列表");
            this.btnEmpty.UseVisualStyleBackColor = true;
            this.btnEmpty.Click += new System.EventHandler(this.btnEmpty_Click);
            // 
            // labMoney
            // 
            this.labMoney.AutoSize = true;
            this.labMoney.Location = new System.Drawing.Point(603, 204);
            this.labMoney.Name = "labMoney";
            this.labMoney.Size = new System.Drawing.Size(77, 12);
            this.labMoney.TabIndex = 31;
            this.labMoney.Text = "合计金额=0.0";
            // 
            // btnDel
            // 
            this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_del_16;
            this.btnDel.Location = new System.Drawing.Point(695, 4);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(27, 23);
            this.btnDel.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnDel, "移除当前商品");
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // labTotal
            // 
            this.labTotal.AutoSize = true;
            this.labTotal.Location = new System.Drawing.Point(493, 204);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(65, 12);
            this.labTotal.TabIndex = 32;
            this.labTotal.Text = "合计数量=0";
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(193, 323);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(111, 34);
            this.btnPrint.TabIndex = 9;
            this.btnPrint.Text = "打印销售小票(&S)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new System.Drawing.Point(306, 323);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(104, 34);
            this.btnTemplate.TabIndex = 9;
            this.btnTemplate.Text = "小票模板设计(&D)";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(607, 336);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 34;
            this.label5.Text = "折后总金额";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 329);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 36;
            this.btnCancel.Text = "返回";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new System.Drawing.Point(55, 330);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new System.Drawing.Size(124, 20);
            this.lstPrinter.TabIndex = 38;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(9, 333);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 39;
            this.label1.Text = "打印机";
            // 
            // btnRecover
            // 
            this.btnRecover.Location = new System.Drawing.Point(412, 323);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new System.Drawing.Size(105, 34);
            this.btnRecover.TabIndex = 40;
            this.btnRecover.Text = "恢复默认模板(&R)";
            this.btnRecover.UseVisualStyleBackColor = true;
            this.btnRecover.Click += new System.EventHandler(this.btnRecover_Click);
            // 
            // txtFinalMoney
            // 
            this.txtFinalMoney.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtFinalMoney.ForeColor = System.Drawing.Color.Maroon;
            this.txtFinalMoney.Location = new System.Drawing.Point(673, 327);
            this.txtFinalMoney.Match = "num";
            this.txtFinalMoney.MatchMessage = "格式错误，请重输";
            this.txtFinalMoney.MustInput = true;
            this.txtFinalMoney.Name = "txtFinalMoney";
            this.txtFinalMoney.NoInputMessage = "请输入";
            this.txtFinalMoney.Size = new System.Drawing.Size(63, 29);
            this.txtFinalMoney.TabIndex = 35;
            this.txtFinalMoney.Text = "0.0";
            this.txtFinalMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFinalMoney.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFinalMoney_KeyPress);
            // 
            // DlgScanTakeOut
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(752, 371);
            this.Controls.Add(this.btnRecover);
            this.Controls.Add(this.lstPrinter);
            this.Controls.Add(this.txtFinalMoney);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnTemplate);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlSkus);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgScanTakeOut";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "快速扫描出库，适用实体店销售出库";
            this.Load += new System.EventHandler(this.DlgScanTakeOut_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSkus.ResumeLayout(false);
            this.pnlSkus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.TextBox txtBarcode;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Timer timer1;
        protected System.Windows.Forms.Panel pnlSkus;
        protected System.Windows.Forms.Button btnEmpty;
        protected System.Windows.Forms.Button btnDel;
        protected System.Windows.Forms.DataGridView grdProducts;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnTemplate;
        private System.Windows.Forms.Label labMoney;
        private System.Windows.Forms.Label labTotal;
        private FormatTextBox txtFinalMoney;
        private System.Windows.Forms.Label label5;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRecover;
        private System.Windows.Forms.CheckBox chkPrice2;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProps;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMoney;
    }
}
