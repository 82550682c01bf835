namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgELogisticsJdAlpha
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
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkGTO = new System.Windows.Forms.CheckBox();
            this.chkQFKD = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkPOST_5000000007756 = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkZYKD = new System.Windows.Forms.CheckBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(16, 404);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(686, 140);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(123, 12);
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
            // grpCompany
            // 
            this.grpCompany.Controls.Add(this.chkZYKD);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkGTO);
            this.grpCompany.Controls.Add(this.chkQFKD);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkPOST_5000000007756);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(22, 22);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpCompany.Size = new System.Drawing.Size(674, 318);
            this.grpCompany.TabIndex = 6;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkYUNDA
            // 
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(242, 180);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(138, 28);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkGTO
            // 
            this.chkGTO.AutoSize = true;
            this.chkGTO.Location = new System.Drawing.Point(28, 180);
            this.chkGTO.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkGTO.Name = "chkGTO";
            this.chkGTO.Size = new System.Drawing.Size(138, 28);
            this.chkGTO.TabIndex = 1;
            this.chkGTO.Text = "国通速递";
            this.chkGTO.UseVisualStyleBackColor = true;
            // 
            // chkQFKD
            // 
            this.chkQFKD.AutoSize = true;
            this.chkQFKD.Location = new System.Drawing.Point(242, 138);
            this.chkQFKD.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkQFKD.Name = "chkQFKD";
            this.chkQFKD.Size = new System.Drawing.Size(138, 28);
            this.chkQFKD.TabIndex = 0;
            this.chkQFKD.Text = "全峰快递";
            this.chkQFKD.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(482, 138);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(174, 28);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "EMS经济快递";
            this.chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(482, 94);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(78, 28);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            this.chkAne56.AutoSize = true;
            this.chkAne56.Location = new System.Drawing.Point(242, 224);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(138, 28);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkPOST_5000000007756
            // 
            this.chkPOST_5000000007756.AutoSize = true;
            this.chkPOST_5000000007756.Location = new System.Drawing.Point(482, 226);
            this.chkPOST_5000000007756.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkPOST_5000000007756.Name = "chkPOST_5000000007756";
            this.chkPOST_5000000007756.Size = new System.Drawing.Size(138, 28);
            this.chkPOST_5000000007756.TabIndex = 0;
            this.chkPOST_5000000007756.Text = "邮政标快";
            this.chkPOST_5000000007756.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(242, 94);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(186, 28);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政快递包裹";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            this.chkFAST.AutoSize = true;
            this.chkFAST.Location = new System.Drawing.Point(28, 138);
            this.chkFAST.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkFAST.Name = "chkFAST";
            this.chkFAST.Size = new System.Drawing.Size(138, 28);
            this.chkFAST.TabIndex = 0;
            this.chkFAST.Text = "快捷快递";
            this.chkFAST.UseVisualStyleBackColor = true;
            // 
            // chkSTO
            // 
            this.chkSTO.AutoSize = true;
            this.chkSTO.Location = new System.Drawing.Point(28, 50);
            this.chkSTO.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkSTO.Name = "chkSTO";
            this.chkSTO.Size = new System.Drawing.Size(138, 28);
            this.chkSTO.TabIndex = 0;
            this.chkSTO.Tag = "";
            this.chkSTO.Text = "申通快递";
            this.chkSTO.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(28, 268);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(138, 28);
            this.chkSF.TabIndex = 0;
            this.chkSF.Text = "顺丰速递";
            this.chkSF.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(28, 224);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(138, 28);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
            // 
            // chkZTO
            // 
            this.chkZTO.AutoSize = true;
            this.chkZTO.Location = new System.Drawing.Point(482, 50);
            this.chkZTO.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkZTO.Name = "chkZTO";
            this.chkZTO.Size = new System.Drawing.Size(138, 28);
            this.chkZTO.TabIndex = 0;
            this.chkZTO.Text = "中通快递";
            this.chkZTO.UseVisualStyleBackColor = true;
            // 
            // chkUC
            // 
            this.chkUC.AutoSize = true;
            this.chkUC.Location = new System.Drawing.Point(28, 94);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(138, 28);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(482, 182);
            this.chkZJS.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkZJS.Name = "chkZJS";
            this.chkZJS.Size = new System.Drawing.Size(114, 28);
            this.chkZJS.TabIndex = 0;
            this.chkZJS.Text = "宅急送";
            this.chkZJS.UseVisualStyleBackColor = true;
            // 
            // chkYTO
            // 
            this.chkYTO.AutoSize = true;
            this.chkYTO.Location = new System.Drawing.Point(242, 50);
            this.chkYTO.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkYTO.Name = "chkYTO";
            this.chkYTO.Size = new System.Drawing.Size(138, 28);
            this.chkYTO.TabIndex = 0;
            this.chkYTO.Text = "圆通速递";
            this.chkYTO.UseVisualStyleBackColor = true;
            // 
            // chkUniformIdentity
            // 
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Checked = true;
            this.chkUniformIdentity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(30, 360);
            this.chkUniformIdentity.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkUniformIdentity.Name = "chkUniformIdentity";
            this.chkUniformIdentity.Size = new System.Drawing.Size(192, 28);
            this.chkUniformIdentity.TabIndex = 0;
            this.chkUniformIdentity.Text = "共享电子面单";
            this.chkUniformIdentity.UseVisualStyleBackColor = true;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(230, 352);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(328, 32);
            this.cmbShop.TabIndex = 10;
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(574, 358);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(118, 24);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如何开通?";
            this.toolTip1.SetToolTip(this.btnHelp, "前往开通京东版电子面单");
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // chkZYKD
            // 
            this.chkZYKD.AutoSize = true;
            this.chkZYKD.Location = new System.Drawing.Point(242, 268);
            this.chkZYKD.Margin = new System.Windows.Forms.Padding(6);
            this.chkZYKD.Name = "chkZYKD";
            this.chkZYKD.Size = new System.Drawing.Size(138, 28);
            this.chkZYKD.TabIndex = 2;
            this.chkZYKD.Text = "众邮快递";
            this.chkZYKD.UseVisualStyleBackColor = true;
            // 
            // DlgELogisticsJdAlpha
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(718, 560);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.grpCompany);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgELogisticsJdAlpha";
            this.Padding = new System.Windows.Forms.Padding(16, 16, 16, 16);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "京东无界电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogisticsJdAlpha_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpCompany;
        private System.Windows.Forms.CheckBox chkZJS;
        private System.Windows.Forms.CheckBox chkYTO;
        private System.Windows.Forms.CheckBox chkUC;
        private System.Windows.Forms.CheckBox chkSTO;
        private System.Windows.Forms.CheckBox chkZTO;
        private System.Windows.Forms.CheckBox chkEMS;
        private System.Windows.Forms.CheckBox chkPOSTB;
        private System.Windows.Forms.CheckBox chkFAST;
        private System.Windows.Forms.CheckBox chkQFKD;
        private System.Windows.Forms.CheckBox chkUniformIdentity;
        private System.Windows.Forms.CheckBox chkGTO;
        private System.Windows.Forms.CheckBox chkYUNDA;
        private System.Windows.Forms.CheckBox chkEYB;
        private System.Windows.Forms.CheckBox chkPOST_5000000007756;
        private System.Windows.Forms.CheckBox chkAne56;
        private System.Windows.Forms.CheckBox chkDBKD;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.LinkLabel btnHelp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkSF;
        private System.Windows.Forms.CheckBox chkZYKD;
    }
}
