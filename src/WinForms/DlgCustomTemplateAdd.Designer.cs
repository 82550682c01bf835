namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgCustomTemplateAdd
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labCP;
        private System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.ComboBox cmbCP;
        private System.Windows.Forms.Label label4;
        protected System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.CheckBox chkSplitable;
        private FormatTextBox txtName;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labCP = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbCP = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.chkSplitable = new System.Windows.Forms.CheckBox();
            this.txtName = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(72, 197);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(97, 21);
            this.label7.TabIndex = 30;
            this.label7.Text = "是否分页";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(72, 145);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(97, 21);
            this.label6.TabIndex = 28;
            this.label6.Text = "模板名称";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labCP
            // 
            this.labCP.Location = new System.Drawing.Point(72, 47);
            this.labCP.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labCP.Name = "labCP";
            this.labCP.Size = new System.Drawing.Size(97, 21);
            this.labCP.TabIndex = 35;
            this.labCP.Text = "物流公司";
            this.labCP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 250);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Size = new System.Drawing.Size(617, 122);
            this.pnlButtonBar.TabIndex = 43;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(92, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(432, 102);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 18);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 66);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "下一步(&N)";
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
            this.btnCancel.Location = new System.Drawing.Point(234, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 66);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbCP
            // 
            this.cmbCP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCP.FormattingEnabled = true;
            this.cmbCP.Location = new System.Drawing.Point(180, 46);
            this.cmbCP.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbCP.Name = "cmbCP";
            this.cmbCP.Size = new System.Drawing.Size(344, 29);
            this.cmbCP.TabIndex = 0;
            this.cmbCP.SelectedIndexChanged += new System.EventHandler(this.cmbCP_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(72, 91);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(97, 21);
            this.label4.TabIndex = 35;
            this.label4.Text = "模板类型";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Location = new System.Drawing.Point(180, 89);
            this.cmbType.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(344, 29);
            this.cmbType.TabIndex = 1;
            // 
            // chkSplitable
            // 
            this.chkSplitable.AutoSize = true;
            this.chkSplitable.Location = new System.Drawing.Point(180, 197);
            this.chkSplitable.Name = "chkSplitable";
            this.chkSplitable.Size = new System.Drawing.Size(289, 25);
            this.chkSplitable.TabIndex = 3;
            this.chkSplitable.Text = "分页(物品信息较多的情况)";
            this.chkSplitable.UseVisualStyleBackColor = true;
            // 
            // txtName
            // 
            this.txtName.BackColor = System.Drawing.Color.Linen;
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Location = new System.Drawing.Point(181, 138);
            this.txtName.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtName.Match = "";
            this.txtName.MatchMessage = "格式错误，请重输";
            this.txtName.MustInput = true;
            this.txtName.Name = "txtName";
            this.txtName.NoInputMessage = "请输入";
            this.txtName.Size = new System.Drawing.Size(343, 31);
            this.txtName.TabIndex = 44;


            // 
            // DlgCustomTemplateAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.ClientSize = new System.Drawing.Size(617, 372);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.chkSplitable);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.cmbCP);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labCP);
            this.Controls.Add(this.pnlButtonBar);
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "DlgCustomTemplateAdd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新增电子面单模板";
            this.Load += new System.EventHandler(this.DlgCustomTemplateAdd_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
