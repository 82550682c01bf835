namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgDeliveryTemplate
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnUncheck = new System.Windows.Forms.LinkLabel();
            this.chkInversion = new System.Windows.Forms.LinkLabel();
            this.btnCheckAll = new System.Windows.Forms.LinkLabel();
            this.chkDestAreas = new System.Windows.Forms.CheckedListBox();
            this.chkCompanies = new System.Windows.Forms.CheckedListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.pnlValuation = new System.Windows.Forms.GroupBox();
            this.labUnit1 = new System.Windows.Forms.Label();
            this.rdoByWeigh = new System.Windows.Forms.RadioButton();
            this.rdoByNum = new System.Windows.Forms.RadioButton();
            this.txtAddFees = new FormatTextBox();
            this.txtStartFees = new FormatTextBox();
            this.txtAddStandards = new FormatTextBox();
            this.txtStartStandards = new FormatTextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.labUnit2 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtName = new FormatTextBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlValuation.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(22, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "模板名称";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 355);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(432, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(107, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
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
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.Location = new System.Drawing.Point(22, 134);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 12;
            this.label6.Text = "目的地区";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new System.Drawing.Point(22, 55);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "物流公司";
            // 
            // btnUncheck
            // 
            this.btnUncheck.AutoSize = true;
            this.btnUncheck.Font = new System.Drawing.Font("宋体", 10F);
            this.btnUncheck.Location = new System.Drawing.Point(388, 172);
            this.btnUncheck.Name = "btnUncheck";
            this.btnUncheck.Size = new System.Drawing.Size(35, 14);
            this.btnUncheck.TabIndex = 16;
            this.btnUncheck.TabStop = true;
            this.btnUncheck.Text = "取消";
            this.btnUncheck.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnUncheck_LinkClicked);
            // 
            // chkInversion
            // 
            this.chkInversion.AutoSize = true;
            this.chkInversion.Font = new System.Drawing.Font("宋体", 10F);
            this.chkInversion.Location = new System.Drawing.Point(388, 153);
            this.chkInversion.Name = "chkInversion";
            this.chkInversion.Size = new System.Drawing.Size(35, 14);
            this.chkInversion.TabIndex = 15;
            this.chkInversion.TabStop = true;
            this.chkInversion.Text = "反选";
            this.chkInversion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.chkInversion_LinkClicked);
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.AutoSize = true;
            this.btnCheckAll.Font = new System.Drawing.Font("宋体", 10F);
            this.btnCheckAll.Location = new System.Drawing.Point(388, 133);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(35, 14);
            this.btnCheckAll.TabIndex = 14;
            this.btnCheckAll.TabStop = true;
            this.btnCheckAll.Text = "全选";
            this.btnCheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCheckAll_LinkClicked);
            // 
            // chkDestAreas
            // 
            this.chkDestAreas.CheckOnClick = true;
            this.chkDestAreas.FormattingEnabled = true;
            this.chkDestAreas.IntegralHeight = false;
            this.chkDestAreas.Location = new System.Drawing.Point(79, 131);
            this.chkDestAreas.MultiColumn = true;
            this.chkDestAreas.Name = "chkDestAreas";
            this.chkDestAreas.Size = new System.Drawing.Size(308, 132);
            this.chkDestAreas.TabIndex = 2;
            // 
            // chkCompanies
            // 
            this.chkCompanies.CheckOnClick = true;
            this.chkCompanies.FormattingEnabled = true;
            this.chkCompanies.IntegralHeight = false;
            this.chkCompanies.Location = new System.Drawing.Point(79, 51);
            this.chkCompanies.MultiColumn = true;
            this.chkCompanies.Name = "chkCompanies";
            this.chkCompanies.Size = new System.Drawing.Size(308, 72);
            this.chkCompanies.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label8.Location = new System.Drawing.Point(9, 54);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "首重";
            this.label8.Visible = false;
            // 
            // pnlValuation
            // 
            this.pnlValuation.Controls.Add(this.labUnit1);
            this.pnlValuation.Controls.Add(this.rdoByWeigh);
            this.pnlValuation.Controls.Add(this.rdoByNum);
            this.pnlValuation.Controls.Add(this.txtAddFees);
            this.pnlValuation.Controls.Add(this.txtStartFees);
            this.pnlValuation.Controls.Add(this.txtAddStandards);
            this.pnlValuation.Controls.Add(this.txtStartStandards);
            this.pnlValuation.Controls.Add(this.label13);
            this.pnlValuation.Controls.Add(this.label12);
            this.pnlValuation.Controls.Add(this.label10);
            this.pnlValuation.Controls.Add(this.labUnit2);
            this.pnlValuation.Controls.Add(this.label2);
            this.pnlValuation.Controls.Add(this.label8);
            this.pnlValuation.Location = new System.Drawing.Point(24, 273);
            this.pnlValuation.Name = "pnlValuation";
            this.pnlValuation.Size = new System.Drawing.Size(363, 88);
            this.pnlValuation.TabIndex = 4;
            this.pnlValuation.TabStop = false;
            this.pnlValuation.Text = "计费方式";
            // 
            // labUnit1
            // 
            this.labUnit1.AutoSize = true;
            this.labUnit1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labUnit1.Location = new System.Drawing.Point(69, 54);
            this.labUnit1.Name = "labUnit1";
            this.labUnit1.Size = new System.Drawing.Size(17, 12);
            this.labUnit1.TabIndex = 0;
            this.labUnit1.Text = "件";
            // 
            // rdoByWeigh
            // 
            this.rdoByWeigh.AutoSize = true;
            this.rdoByWeigh.ForeColor = System.Drawing.Color.DarkBlue;
            this.rdoByWeigh.Location = new System.Drawing.Point(91, 24);
            this.rdoByWeigh.Name = "rdoByWeigh";
            this.rdoByWeigh.Size = new System.Drawing.Size(71, 16);
            this.rdoByWeigh.TabIndex = 0;
            this.rdoByWeigh.Tag = "kg";
            this.rdoByWeigh.Text = "按重量计";
            this.rdoByWeigh.UseVisualStyleBackColor = true;
            this.rdoByWeigh.CheckedChanged += new System.EventHandler(this.rdoByNum_CheckedChanged);
            // 
            // rdoByNum
            // 
            this.rdoByNum.AutoSize = true;
            this.rdoByNum.Checked = true;
            this.rdoByNum.ForeColor = System.Drawing.Color.DarkBlue;
            this.rdoByNum.Location = new System.Drawing.Point(11, 24);
            this.rdoByNum.Name = "rdoByNum";
            this.rdoByNum.Size = new System.Drawing.Size(59, 16);
            this.rdoByNum.TabIndex = 0;
            this.rdoByNum.TabStop = true;
            this.rdoByNum.Tag = "件";
            this.rdoByNum.Text = "按件计";
            this.rdoByNum.UseVisualStyleBackColor = true;
            this.rdoByNum.CheckedChanged += new System.EventHandler(this.rdoByNum_CheckedChanged);
            // 
            // txtAddFees
            // 
            this.txtAddFees.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAddFees.Location = new System.Drawing.Point(290, 50);
            this.txtAddFees.Match = "num+";
            this.txtAddFees.MatchMessage = "格式错误，请重输";
            this.txtAddFees.MustInput = true;
            this.txtAddFees.Name = "txtAddFees";
            this.txtAddFees.NoInputMessage = "请输入";
            this.txtAddFees.Size = new System.Drawing.Size(28, 21);
            this.txtAddFees.TabIndex = 2;
            this.txtAddFees.Text = "0";
            // 
            // txtStartFees
            // 
            this.txtStartFees.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStartFees.Location = new System.Drawing.Point(100, 50);
            this.txtStartFees.Match = "num+";
            this.txtStartFees.MatchMessage = "格式错误，请重输";
            this.txtStartFees.MustInput = true;
            this.txtStartFees.Name = "txtStartFees";
            this.txtStartFees.NoInputMessage = "请输入";
            this.txtStartFees.Size = new System.Drawing.Size(28, 21);
            this.txtStartFees.TabIndex = 2;
            this.txtStartFees.Text = "0";
            // 
            // txtAddStandards
            // 
            this.txtAddStandards.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAddStandards.Location = new System.Drawing.Point(203, 50);
            this.txtAddStandards.Match = "num+";
            this.txtAddStandards.MatchMessage = "格式错误，请重输";
            this.txtAddStandards.MustInput = true;
            this.txtAddStandards.Name = "txtAddStandards";
            this.txtAddStandards.NoInputMessage = "请输入";
            this.txtAddStandards.Size = new System.Drawing.Size(28, 21);
            this.txtAddStandards.TabIndex = 2;
            this.txtAddStandards.Text = "1";
            // 
            // txtStartStandards
            // 
            this.txtStartStandards.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStartStandards.Location = new System.Drawing.Point(39, 50);
            this.txtStartStandards.Match = "num+";
            this.txtStartStandards.MatchMessage = "格式错误，请重输";
            this.txtStartStandards.MustInput = true;
            this.txtStartStandards.Name = "txtStartStandards";
            this.txtStartStandards.NoInputMessage = "请输入";
            this.txtStartStandards.Size = new System.Drawing.Size(28, 21);
            this.txtStartStandards.TabIndex = 2;
            this.txtStartStandards.Text = "1";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label13.Location = new System.Drawing.Point(322, 54);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(17, 12);
            this.label13.TabIndex = 0;
            this.label13.Text = "元";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label12.Location = new System.Drawing.Point(247, 54);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(41, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "，增加";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label10.Location = new System.Drawing.Point(130, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(71, 12);
            this.label10.TabIndex = 0;
            this.label10.Text = "元， 每增加";
            // 
            // labUnit2
            // 
            this.labUnit2.AutoSize = true;
            this.labUnit2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labUnit2.Location = new System.Drawing.Point(233, 54);
            this.labUnit2.Name = "labUnit2";
            this.labUnit2.Size = new System.Drawing.Size(17, 12);
            this.labUnit2.TabIndex = 0;
            this.labUnit2.Text = "件";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(83, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "内";
            // 
            // txtName
            // 
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Location = new System.Drawing.Point(79, 22);
            this.txtName.Match = "";
            this.txtName.MatchMessage = "格式错误，请重输";
            this.txtName.MustInput = true;
            this.txtName.Name = "txtName";
            this.txtName.NoInputMessage = "请输入模板名称";
            this.txtName.Size = new System.Drawing.Size(308, 21);
            this.txtName.TabIndex = 0;
            // 
            // DlgDeliveryTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 425);
            this.Controls.Add(this.chkDestAreas);
            this.Controls.Add(this.pnlValuation);
            this.Controls.Add(this.btnUncheck);
            this.Controls.Add(this.chkInversion);
            this.Controls.Add(this.btnCheckAll);
            this.Controls.Add(this.chkCompanies);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgDeliveryTemplate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "编辑运费模板";
            this.Load += new System.EventHandler(this.DlgDeliveryTemplate_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlValuation.ResumeLayout(false);
            this.pnlValuation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public Evmenia.DranoNo.DataProviders.Entities.DeliveryTemplate Template
        {
            get { return template; }
            set { template = value; }
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private FormatTextBox txtName;
        private FormatTextBox txtStartStandards;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.LinkLabel btnUncheck;
        private System.Windows.Forms.LinkLabel chkInversion;
        private System.Windows.Forms.LinkLabel btnCheckAll;
        private System.Windows.Forms.CheckedListBox chkDestAreas;
        private System.Windows.Forms.CheckedListBox chkCompanies;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox pnlValuation;
        private System.Windows.Forms.RadioButton rdoByWeigh;
        private System.Windows.Forms.RadioButton rdoByNum;
        private FormatTextBox txtStartFees;
        private System.Windows.Forms.Label labUnit1;
        private System.Windows.Forms.Label label10;
        private FormatTextBox txtAddStandards;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label labUnit2;
        private FormatTextBox txtAddFees;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label2;
        private Evmenia.DranoNo.DataProviders.Entities.DeliveryTemplate template;
        private System.ComponentModel.BackgroundWorker requestCompanyWorker;
        private System.ComponentModel.BackgroundWorker requestAreasWorker;
    }
}
