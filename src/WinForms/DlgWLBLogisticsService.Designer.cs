namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgWLBLogisticsService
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAddService = new System.Windows.Forms.Button();
            this.menuService = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.pnlBody = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlPackagingDescription = new System.Windows.Forms.FlowLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPackagingDescription = new System.Windows.Forms.TextBox();
            this.pnlGoodsDescription = new System.Windows.Forms.FlowLayoutPanel();
            this.button2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtGoodsDescription = new System.Windows.Forms.TextBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.chkApplyToAllLine = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlPackagingDescription.SuspendLayout();
            this.pnlGoodsDescription.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 602);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(794, 140);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(177, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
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
            this.btnCancel.Location = new System.Drawing.Point(240, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAddService);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(12, 12, 12, 12);
            this.panel1.Size = new System.Drawing.Size(794, 602);
            this.panel1.TabIndex = 0;
            // 
            // btnAddService
            // 
            this.btnAddService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddService.ContextMenuStrip = this.menuService;
            this.btnAddService.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddService.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAddService.Location = new System.Drawing.Point(720, 4);
            this.btnAddService.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.btnAddService.Name = "btnAddService";
            this.btnAddService.Size = new System.Drawing.Size(54, 46);
            this.btnAddService.TabIndex = 22;
            this.toolTip1.SetToolTip(this.btnAddService, "添加物流服务");
            this.btnAddService.UseVisualStyleBackColor = true;
            this.btnAddService.Click += new System.EventHandler(this.btnAddService_Click);
            // 
            // menuService
            // 
            this.menuService.Name = "menuService";
            this.menuService.Size = new System.Drawing.Size(61, 4);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.SaddleBrown;
            this.label1.Location = new System.Drawing.Point(326, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(370, 24);
            this.label1.TabIndex = 11;
            this.label1.Text = "添加物流服务请点右侧的+按钮-->";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabMain);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(770, 532);
            this.tabControl1.TabIndex = 0;
            // 
            // tabMain
            // 
            this.tabMain.AutoScroll = true;
            this.tabMain.Controls.Add(this.pnlBody);
            this.tabMain.Location = new System.Drawing.Point(8, 39);
            this.tabMain.Margin = new System.Windows.Forms.Padding(0);
            this.tabMain.Name = "tabMain";
            this.tabMain.Padding = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.tabMain.Size = new System.Drawing.Size(754, 485);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "百世快运-物流服务";
            this.tabMain.UseVisualStyleBackColor = true;
            // 
            // pnlBody
            // 
            this.pnlBody.AutoSize = true;
            this.pnlBody.Controls.Add(this.pnlPackagingDescription);
            this.pnlBody.Controls.Add(this.pnlGoodsDescription);
            this.pnlBody.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlBody.Location = new System.Drawing.Point(20, 20);
            this.pnlBody.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(726, 438);
            this.pnlBody.TabIndex = 10;
            this.pnlBody.WrapContents = false;
            // 
            // pnlPackagingDescription
            // 
            this.pnlPackagingDescription.Controls.Add(this.button1);
            this.pnlPackagingDescription.Controls.Add(this.label2);
            this.pnlPackagingDescription.Controls.Add(this.txtPackagingDescription);
            this.pnlPackagingDescription.Location = new System.Drawing.Point(6, 2);
            this.pnlPackagingDescription.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.pnlPackagingDescription.Name = "pnlPackagingDescription";
            this.pnlPackagingDescription.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.pnlPackagingDescription.Size = new System.Drawing.Size(714, 60);
            this.pnlPackagingDescription.TabIndex = 6;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Enabled = false;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_del_16;
            this.button1.Location = new System.Drawing.Point(2, 8);
            this.button1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(54, 46);
            this.button1.TabIndex = 23;
            this.toolTip1.SetToolTip(this.button1, "添加物流服务");
            this.button1.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(64, 12);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 0);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            this.label2.Size = new System.Drawing.Size(106, 36);
            this.label2.TabIndex = 0;
            this.label2.Text = "包装类型";
            this.toolTip1.SetToolTip(this.label2, "必选的物流服务不能移除");
            // 
            // txtPackagingDescription
            // 
            this.txtPackagingDescription.Location = new System.Drawing.Point(176, 12);
            this.txtPackagingDescription.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.txtPackagingDescription.MaxLength = 64;
            this.txtPackagingDescription.Name = "txtPackagingDescription";
            this.txtPackagingDescription.Size = new System.Drawing.Size(236, 35);
            this.txtPackagingDescription.TabIndex = 1;
            // 
            // pnlGoodsDescription
            // 
            this.pnlGoodsDescription.Controls.Add(this.button2);
            this.pnlGoodsDescription.Controls.Add(this.label3);
            this.pnlGoodsDescription.Controls.Add(this.txtGoodsDescription);
            this.pnlGoodsDescription.Location = new System.Drawing.Point(6, 66);
            this.pnlGoodsDescription.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.pnlGoodsDescription.Name = "pnlGoodsDescription";
            this.pnlGoodsDescription.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.pnlGoodsDescription.Size = new System.Drawing.Size(714, 60);
            this.pnlGoodsDescription.TabIndex = 7;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Enabled = false;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_del_16;
            this.button2.Location = new System.Drawing.Point(2, 8);
            this.button2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(54, 46);
            this.button2.TabIndex = 23;
            this.toolTip1.SetToolTip(this.button2, "添加物流服务");
            this.button2.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(64, 12);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 0);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            this.label3.Size = new System.Drawing.Size(106, 36);
            this.label3.TabIndex = 24;
            this.label3.Text = "货品类型";
            this.toolTip1.SetToolTip(this.label3, "必选的物流服务不能移除");
            // 
            // txtGoodsDescription
            // 
            this.txtGoodsDescription.Location = new System.Drawing.Point(176, 12);
            this.txtGoodsDescription.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.txtGoodsDescription.MaxLength = 64;
            this.txtGoodsDescription.Name = "txtGoodsDescription";
            this.txtGoodsDescription.Size = new System.Drawing.Size(236, 35);
            this.txtGoodsDescription.TabIndex = 25;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.chkApplyToAllLine);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(12, 544);
            this.panel4.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(770, 46);
            this.panel4.TabIndex = 7;
            // 
            // chkApplyToAllLine
            // 
            this.chkApplyToAllLine.AutoSize = true;
            this.chkApplyToAllLine.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkApplyToAllLine.Location = new System.Drawing.Point(416, 0);
            this.chkApplyToAllLine.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkApplyToAllLine.Name = "chkApplyToAllLine";
            this.chkApplyToAllLine.Size = new System.Drawing.Size(354, 46);
            this.chkApplyToAllLine.TabIndex = 6;
            this.chkApplyToAllLine.Text = "将以上物流服务应用到所有行";
            this.chkApplyToAllLine.UseVisualStyleBackColor = true;
            // 
            // DlgWLBLogisticsService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(794, 742);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgWLBLogisticsService";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "指定物流服务";
            this.Load += new System.EventHandler(this.DlgWLBService_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.tabMain.PerformLayout();
            this.pnlBody.ResumeLayout(false);
            this.pnlPackagingDescription.ResumeLayout(false);
            this.pnlPackagingDescription.PerformLayout();
            this.pnlGoodsDescription.ResumeLayout(false);
            this.pnlGoodsDescription.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.CheckBox chkApplyToAllLine;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.FlowLayoutPanel pnlBody;
        protected System.Windows.Forms.Button btnAddService;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip menuService;
        private System.Windows.Forms.FlowLayoutPanel pnlPackagingDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPackagingDescription;
        protected System.Windows.Forms.Button button1;
        private System.Windows.Forms.FlowLayoutPanel pnlGoodsDescription;
        protected System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtGoodsDescription;
    }
}
