namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgSelectArea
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
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkList = new System.Windows.Forms.CheckedListBox();
            this.btnCheckAll = new System.Windows.Forms.LinkLabel();
            this.chkInversion = new System.Windows.Forms.LinkLabel();
            this.btnUncheck = new System.Windows.Forms.LinkLabel();
            this.btnCustom = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labIncludeHint = new System.Windows.Forms.Label();
            this.txtInclude = new System.Windows.Forms.TextBox();
            this.cmbInclude = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(20, 514);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(954, 140);
            this.pnlButtonBar.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(259, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(436, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(178, 76);
            this.btnOK.TabIndex = 0;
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
            this.btnCancel.Location = new System.Drawing.Point(238, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(178, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkList
            // 
            this.chkList.CheckOnClick = true;
            this.chkList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkList.FormattingEnabled = true;
            this.chkList.Location = new System.Drawing.Point(20, 20);
            this.chkList.Margin = new System.Windows.Forms.Padding(6);
            this.chkList.MultiColumn = true;
            this.chkList.Name = "chkList";
            this.chkList.Size = new System.Drawing.Size(846, 424);
            this.chkList.TabIndex = 0;
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.AutoSize = true;
            this.btnCheckAll.Font = new System.Drawing.Font("宋体", 10F);
            this.btnCheckAll.Location = new System.Drawing.Point(6, 0);
            this.btnCheckAll.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(35, 14);
            this.btnCheckAll.TabIndex = 2;
            this.btnCheckAll.TabStop = true;
            this.btnCheckAll.Text = "全选";
            this.btnCheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCheckAll_LinkClicked);
            // 
            // chkInversion
            // 
            this.chkInversion.AutoSize = true;
            this.chkInversion.Font = new System.Drawing.Font("宋体", 10F);
            this.chkInversion.Location = new System.Drawing.Point(6, 46);
            this.chkInversion.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.chkInversion.Name = "chkInversion";
            this.chkInversion.Size = new System.Drawing.Size(35, 14);
            this.chkInversion.TabIndex = 3;
            this.chkInversion.TabStop = true;
            this.chkInversion.Text = "反选";
            this.chkInversion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.chkInversion_LinkClicked);
            // 
            // btnUncheck
            // 
            this.btnUncheck.AutoSize = true;
            this.btnUncheck.Font = new System.Drawing.Font("宋体", 10F);
            this.btnUncheck.Location = new System.Drawing.Point(6, 96);
            this.btnUncheck.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnUncheck.Name = "btnUncheck";
            this.btnUncheck.Size = new System.Drawing.Size(49, 14);
            this.btnUncheck.TabIndex = 4;
            this.btnUncheck.TabStop = true;
            this.btnUncheck.Text = "全取消";
            this.btnUncheck.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnUncheck_LinkClicked);
            // 
            // btnCustom
            // 
            this.btnCustom.Location = new System.Drawing.Point(496, 8);
            this.btnCustom.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnCustom.Name = "btnCustom";
            this.btnCustom.Size = new System.Drawing.Size(236, 36);
            this.btnCustom.TabIndex = 5;
            this.btnCustom.TabStop = true;
            this.btnCustom.Text = "保存为自定义地区";
            this.btnCustom.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCustom_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labIncludeHint);
            this.panel1.Controls.Add(this.txtInclude);
            this.panel1.Controls.Add(this.cmbInclude);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(492, 46);
            this.panel1.TabIndex = 6;
            // 
            // labIncludeHint
            // 
            this.labIncludeHint.AutoSize = true;
            this.labIncludeHint.BackColor = System.Drawing.SystemColors.Window;
            this.labIncludeHint.ForeColor = System.Drawing.Color.Silver;
            this.labIncludeHint.Location = new System.Drawing.Point(188, 8);
            this.labIncludeHint.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labIncludeHint.Name = "labIncludeHint";
            this.labIncludeHint.Size = new System.Drawing.Size(250, 24);
            this.labIncludeHint.TabIndex = 7;
            this.labIncludeHint.Text = "多个关键字用逗号间隔";
            this.labIncludeHint.Click += new System.EventHandler(this.labIncludeHint_Click);
            // 
            // txtInclude
            // 
            this.txtInclude.Location = new System.Drawing.Point(180, 0);
            this.txtInclude.Margin = new System.Windows.Forms.Padding(6);
            this.txtInclude.Name = "txtInclude";
            this.txtInclude.Size = new System.Drawing.Size(278, 35);
            this.txtInclude.TabIndex = 2;
            this.txtInclude.Leave += new System.EventHandler(this.txtInclude_Leave);
            this.txtInclude.Enter += new System.EventHandler(this.txtInclude_Enter);
            // 
            // cmbInclude
            // 
            this.cmbInclude.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInclude.FormattingEnabled = true;
            this.cmbInclude.Location = new System.Drawing.Point(64, 0);
            this.cmbInclude.Margin = new System.Windows.Forms.Padding(6);
            this.cmbInclude.Name = "cmbInclude";
            this.cmbInclude.Size = new System.Drawing.Size(96, 32);
            this.cmbInclude.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 8);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 24);
            this.label1.TabIndex = 8;
            this.label1.Text = "地址";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCheckAll);
            this.panel2.Controls.Add(this.chkInversion);
            this.panel2.Controls.Add(this.btnUncheck);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(866, 20);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(108, 494);
            this.panel2.TabIndex = 7;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Controls.Add(this.btnCustom);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(20, 466);
            this.panel3.Margin = new System.Windows.Forms.Padding(6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(846, 48);
            this.panel3.TabIndex = 8;
            // 
            // DlgSelectArea
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(994, 654);
            this.Controls.Add(this.chkList);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectArea";
            this.Padding = new System.Windows.Forms.Padding(20, 20, 20, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择地区";
            this.Load += new System.EventHandler(this.DlgAutoFillNum_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckedListBox chkList;
        private System.Windows.Forms.LinkLabel btnCheckAll;
        private System.Windows.Forms.LinkLabel chkInversion;
        private System.Windows.Forms.LinkLabel btnUncheck;
        private System.Windows.Forms.LinkLabel btnCustom;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbInclude;
        private System.Windows.Forms.TextBox txtInclude;
        private System.Windows.Forms.Label labIncludeHint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
    }
}
