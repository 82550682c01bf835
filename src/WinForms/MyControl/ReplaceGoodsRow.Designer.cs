namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    partial class ReplaceGoodsRow
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labReplaceNum = new System.Windows.Forms.Label();
            this.labRefundNum = new System.Windows.Forms.Label();
            this.btnReplace = new System.Windows.Forms.Button();
            this.labReplaceAttr = new System.Windows.Forms.Label();
            this.labRefundAttr = new System.Windows.Forms.Label();
            this.labReplaceName = new System.Windows.Forms.Label();
            this.labRefundName = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnDel = new System.Windows.Forms.Button();
            this.rdoRefund = new System.Windows.Forms.RadioButton();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.rdoScrap = new System.Windows.Forms.RadioButton();
            this.rdoReplace = new System.Windows.Forms.RadioButton();
            this.pnlReplace = new System.Windows.Forms.Panel();
            this.labError = new System.Windows.Forms.Label();
            this.grpAction.SuspendLayout();
            this.pnlReplace.SuspendLayout();
            this.SuspendLayout();
            // 
            // labReplaceNum
            // 
            this.labReplaceNum.AutoSize = true;
            this.labReplaceNum.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labReplaceNum.Location = new System.Drawing.Point(3, 54);
            this.labReplaceNum.Name = "labReplaceNum";
            this.labReplaceNum.Size = new System.Drawing.Size(149, 12);
            this.labReplaceNum.TabIndex = 31;
            this.labReplaceNum.Text = "单价：168        数量：2";
            // 
            // labRefundNum
            // 
            this.labRefundNum.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labRefundNum.Location = new System.Drawing.Point(8, 54);
            this.labRefundNum.Name = "labRefundNum";
            this.labRefundNum.Size = new System.Drawing.Size(210, 12);
            this.labRefundNum.TabIndex = 32;
            this.labRefundNum.Text = "单价：168   数量：2  金额：5685.325";
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(578, 16);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(127, 49);
            this.btnReplace.TabIndex = 27;
            this.btnReplace.Text = "选择换货商品";
            this.toolTip1.SetToolTip(this.btnReplace, "选择换货产品");
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // labReplaceAttr
            // 
            this.labReplaceAttr.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labReplaceAttr.Location = new System.Drawing.Point(3, 33);
            this.labReplaceAttr.Name = "labReplaceAttr";
            this.labReplaceAttr.Size = new System.Drawing.Size(324, 12);
            this.labReplaceAttr.TabIndex = 24;
            this.labReplaceAttr.Text = "UY89567      红色 40码";
            // 
            // labRefundAttr
            // 
            this.labRefundAttr.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labRefundAttr.Location = new System.Drawing.Point(8, 33);
            this.labRefundAttr.Name = "labRefundAttr";
            this.labRefundAttr.Size = new System.Drawing.Size(270, 12);
            this.labRefundAttr.TabIndex = 23;
            this.labRefundAttr.Text = "UY89567      红色 39码";
            // 
            // labReplaceName
            // 
            this.labReplaceName.ForeColor = System.Drawing.Color.Red;
            this.labReplaceName.Location = new System.Drawing.Point(2, 2);
            this.labReplaceName.Name = "labReplaceName";
            this.labReplaceName.Size = new System.Drawing.Size(369, 26);
            this.labReplaceName.TabIndex = 26;
            this.labReplaceName.Text = "白领丽人2013冬季新款时尚坡跟羊毛真皮高跟防水台女靴子524R";
            this.labReplaceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labRefundName
            // 
            this.labRefundName.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.labRefundName.Location = new System.Drawing.Point(7, 2);
            this.labRefundName.Name = "labRefundName";
            this.labRefundName.Size = new System.Drawing.Size(369, 26);
            this.labRefundName.TabIndex = 25;
            this.labRefundName.Text = "白领丽人2013冬季新款时尚坡跟羊毛真皮高跟防水台女靴子524R";
            this.labRefundName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnClear
            // 
            this.btnClear.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnClear.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_empty_16;
            this.btnClear.Location = new System.Drawing.Point(333, 31);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(27, 23);
            this.btnClear.TabIndex = 30;
            this.toolTip1.SetToolTip(this.btnClear, "清除换货");
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEdit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_edit16;
            this.btnEdit.Location = new System.Drawing.Point(284, 31);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(27, 23);
            this.btnEdit.TabIndex = 29;
            this.toolTip1.SetToolTip(this.btnEdit, "修改退货产品");
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDel
            // 
            this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_empty_16;
            this.btnDel.Location = new System.Drawing.Point(317, 31);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(27, 23);
            this.btnDel.TabIndex = 36;
            this.toolTip1.SetToolTip(this.btnDel, "删除当前退货商品");
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // rdoRefund
            // 
            this.rdoRefund.AutoSize = true;
            this.rdoRefund.Location = new System.Drawing.Point(15, 15);
            this.rdoRefund.Name = "rdoRefund";
            this.rdoRefund.Size = new System.Drawing.Size(47, 16);
            this.rdoRefund.TabIndex = 33;
            this.rdoRefund.TabStop = true;
            this.rdoRefund.Text = "退货";
            this.rdoRefund.UseVisualStyleBackColor = true;
            this.rdoRefund.CheckedChanged += new System.EventHandler(this.rdoRefund_CheckedChanged);
            // 
            // grpAction
            // 
            this.grpAction.Controls.Add(this.rdoScrap);
            this.grpAction.Controls.Add(this.rdoReplace);
            this.grpAction.Controls.Add(this.rdoRefund);
            this.grpAction.Location = new System.Drawing.Point(383, 1);
            this.grpAction.Name = "grpAction";
            this.grpAction.Size = new System.Drawing.Size(81, 74);
            this.grpAction.TabIndex = 34;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "操作";
            // 
            // rdoScrap
            // 
            this.rdoScrap.AutoSize = true;
            this.rdoScrap.Location = new System.Drawing.Point(15, 53);
            this.rdoScrap.Name = "rdoScrap";
            this.rdoScrap.Size = new System.Drawing.Size(47, 16);
            this.rdoScrap.TabIndex = 33;
            this.rdoScrap.TabStop = true;
            this.rdoScrap.Text = "报废";
            this.rdoScrap.UseVisualStyleBackColor = true;
            this.rdoScrap.CheckedChanged += new System.EventHandler(this.rdoRefund_CheckedChanged);
            // 
            // rdoReplace
            // 
            this.rdoReplace.AutoSize = true;
            this.rdoReplace.Location = new System.Drawing.Point(15, 34);
            this.rdoReplace.Name = "rdoReplace";
            this.rdoReplace.Size = new System.Drawing.Size(47, 16);
            this.rdoReplace.TabIndex = 33;
            this.rdoReplace.TabStop = true;
            this.rdoReplace.Text = "换货";
            this.rdoReplace.UseVisualStyleBackColor = true;
            this.rdoReplace.CheckedChanged += new System.EventHandler(this.rdoRefund_CheckedChanged);
            // 
            // pnlReplace
            // 
            this.pnlReplace.Controls.Add(this.labReplaceNum);
            this.pnlReplace.Controls.Add(this.btnClear);
            this.pnlReplace.Controls.Add(this.labReplaceName);
            this.pnlReplace.Controls.Add(this.labReplaceAttr);
            this.pnlReplace.Location = new System.Drawing.Point(475, 0);
            this.pnlReplace.Name = "pnlReplace";
            this.pnlReplace.Size = new System.Drawing.Size(377, 79);
            this.pnlReplace.TabIndex = 35;
            // 
            // labError
            // 
            this.labError.BackColor = System.Drawing.Color.LemonChiffon;
            this.labError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labError.ForeColor = System.Drawing.Color.Red;
            this.labError.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icom_alert;
            this.labError.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labError.Location = new System.Drawing.Point(482, 10);
            this.labError.Name = "labError";
            this.labError.Size = new System.Drawing.Size(360, 60);
            this.labError.TabIndex = 37;
            this.labError.Text = "匹配产品失败：缺少商家编码";
            this.labError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labError.Visible = false;
            // 
            // ReplaceGoodsRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labError);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.pnlReplace);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.labRefundNum);
            this.Controls.Add(this.labRefundAttr);
            this.Controls.Add(this.labRefundName);
            this.Name = "ReplaceGoodsRow";
            this.Size = new System.Drawing.Size(852, 79);
            this.Load += new System.EventHandler(this.ReplaceGoodsRow_Load);
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.pnlReplace.ResumeLayout(false);
            this.pnlReplace.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labReplaceNum;
        private System.Windows.Forms.Label labRefundNum;
        protected System.Windows.Forms.Button btnClear;
        protected System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Label labReplaceAttr;
        private System.Windows.Forms.Label labRefundAttr;
        private System.Windows.Forms.Label labReplaceName;
        private System.Windows.Forms.Label labRefundName;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton rdoRefund;
        private System.Windows.Forms.GroupBox grpAction;
        private System.Windows.Forms.RadioButton rdoScrap;
        private System.Windows.Forms.RadioButton rdoReplace;
        private System.Windows.Forms.Panel pnlReplace;
        protected System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Label labError;
    }
}
