/*
 * Dialog that edits three per-platform setting sections kept in one JSON string in UserSetting. On
 * load, the stored string is parsed and its "CN", "PDD" and "DY" sub-objects go to three setting
 * controls, which then bind their data. On OK, only the selected tab's control saves; its object
 * is written back under its key, and the whole JSON is stored again. The controls are initialized
 * in the constructor before Load assigns their settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgPrintRearSetting : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        TabControl tabControl1;
        TabPage tabCN;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        MyControl.CnPrintRearSetting cnPrintRearSetting;
        TabPage tabPDD;
        MyControl.PddPrintRearSetting pddPrintRearSetting;
        TabPage tabDY;
        MyControl.DyPrintRearSetting dyPrintRearSetting;
        /// <summary>
        /// Holds all three sections across load and OK, so saving one tab keeps the other sections
        /// as they were loaded.
        /// </summary>
        JsonObject scanPrintRearSetting = new JsonObject();

		public DlgPrintRearSetting()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
            // Runs after InitializeComponent has created the controls and before Load assigns
            // settings and calls BindData.
            this.cnPrintRearSetting.Initialize();
            this.pddPrintRearSetting.Initialize();
            this.dyPrintRearSetting.Initialize();
        }

        private void DlgPrintRearSetting_Load(object sender, EventArgs e)
        {
            // If the stored string is empty, the object stays empty and no control is given a
            // section.
            if (!string.IsNullOrEmpty(UserSetting.ScanPrintRearSetting))
            {
                try
                {
                    this.scanPrintRearSetting.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.ScanPrintRearSetting)));
                }
                catch (Exception ex)
                {
                    // Malformed JSON is only logged; the dialog still opens and binds.
                    Utility.WriteLine(ex.ToString());
                }
            }

            if (this.scanPrintRearSetting != null)
            {
                if (this.scanPrintRearSetting.Contains("CN"))
                {
                    // The "as" cast gives null when the CN value is not a JSON object, so the
                    // control then receives null.
                    this.cnPrintRearSetting.CnSetting = this.scanPrintRearSetting["CN"] as JsonObject;
                }
                if (this.scanPrintRearSetting.Contains("PDD"))
                {
                    this.pddPrintRearSetting.PddSetting = this.scanPrintRearSetting["PDD"] as JsonObject;
                }
                if (this.scanPrintRearSetting.Contains("DY"))
                {
                    this.dyPrintRearSetting.DySetting = this.scanPrintRearSetting["DY"] as JsonObject;
                }
            }

            // BindData runs for each control even when its section was absent.
            this.cnPrintRearSetting.BindData();
            this.pddPrintRearSetting.BindData();
            this.dyPrintRearSetting.BindData();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.scanPrintRearSetting == null)
                this.scanPrintRearSetting = new JsonObject();

            bool result = false;
            // Only the visible tab is saved. For example, if CN is edited and the user then
            // switches to PDD and clicks OK, only PDD is saved and the CN edits are lost.
            switch (this.tabControl1.SelectedTab.Name)
            {
                case "tabCN":
                    result = this.cnPrintRearSetting.SaveSetting();
                    if (result)
                        this.scanPrintRearSetting.Put("CN", this.cnPrintRearSetting.CnSetting);
                    break;
                case "tabPDD":
                    result = this.pddPrintRearSetting.SaveSetting();
                    if (result)
                        this.scanPrintRearSetting.Put("PDD", this.pddPrintRearSetting.PddSetting);
                    break;
                case "tabDY":
                    result = this.dyPrintRearSetting.SaveSetting();
                    if (result)
                        this.scanPrintRearSetting.Put("DY", this.dyPrintRearSetting.DySetting);
                    break;
            }

            // When SaveSetting returns false, nothing is persisted and the dialog stays open.
            if (result)
            {
                // The whole object, including untouched sections, is serialized and saved under
                // the "ScanPrintRearSetting" key.
                UserSetting.ScanPrintRearSetting = this.scanPrintRearSetting.ToString();
                UserSetting.SaveSettingValue("ScanPrintRearSetting", UserSetting.ScanPrintRearSetting);

                // Setting DialogResult closes the modal dialog with OK.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgPrintRearSetting));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabCN = new System.Windows.Forms.TabPage();
            this.cnPrintRearSetting = new Evmenia.DranoNo.Windows.WinForms.MyControl.CnPrintRearSetting();
            this.tabPDD = new System.Windows.Forms.TabPage();
            this.pddPrintRearSetting = new Evmenia.DranoNo.Windows.WinForms.MyControl.PddPrintRearSetting();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabDY = new System.Windows.Forms.TabPage();
            this.dyPrintRearSetting = new Evmenia.DranoNo.Windows.WinForms.MyControl.DyPrintRearSetting();
            this.tabControl1.SuspendLayout();
            this.tabCN.SuspendLayout();
            this.tabPDD.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabDY.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabCN);
            this.tabControl1.Controls.Add(this.tabPDD);
            this.tabControl1.Controls.Add(this.tabDY);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(15, 14);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(904, 526);
            this.tabControl1.TabIndex = 0;
            // 
            // tabCN
            // 
            this.tabCN.Controls.Add(this.cnPrintRearSetting);
            this.tabCN.Location = new System.Drawing.Point(4, 31);
            this.tabCN.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.tabCN.Name = "tabCN";
            this.tabCN.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.tabCN.Size = new System.Drawing.Size(896, 491);
            this.tabCN.TabIndex = 0;
            this.tabCN.Text = "菜鸟";
            this.tabCN.UseVisualStyleBackColor = true;
            // 
            // cnPrintRearSetting
            // 
            this.cnPrintRearSetting.Location = new System.Drawing.Point(10, 11);
            this.cnPrintRearSetting.Name = "cnPrintRearSetting";
            this.cnPrintRearSetting.Size = new System.Drawing.Size(870, 471);
            this.cnPrintRearSetting.TabIndex = 0;
            // 
            // tabPDD
            // 
            this.tabPDD.Controls.Add(this.pddPrintRearSetting);
            this.tabPDD.Location = new System.Drawing.Point(4, 31);
            this.tabPDD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.tabPDD.Name = "tabPDD";
            this.tabPDD.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.tabPDD.Size = new System.Drawing.Size(896, 491);
            this.tabPDD.TabIndex = 1;
            this.tabPDD.Text = "拼多多";
            this.tabPDD.UseVisualStyleBackColor = true;
            // 
            // pddPrintRearSetting
            // 
            this.pddPrintRearSetting.Location = new System.Drawing.Point(10, 11);
            this.pddPrintRearSetting.Name = "pddPrintRearSetting";
            this.pddPrintRearSetting.Size = new System.Drawing.Size(870, 471);
            this.pddPrintRearSetting.TabIndex = 0;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 540);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 69F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 69F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 69F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 69F));
            this.pnlButtonBar.Size = new System.Drawing.Size(904, 69);
            this.pnlButtonBar.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(269, 9);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(366, 50);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 0);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(147, 50);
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
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(201, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(147, 50);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabDY
            // 
            this.tabDY.Controls.Add(this.dyPrintRearSetting);
            this.tabDY.Location = new System.Drawing.Point(4, 31);
            this.tabDY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.tabDY.Name = "tabDY";
            this.tabDY.Size = new System.Drawing.Size(896, 491);
            this.tabDY.TabIndex = 2;
            this.tabDY.Text = "抖店";
            this.tabDY.UseVisualStyleBackColor = true;
            // 
            // dyPrintRearSetting
            // 
            this.dyPrintRearSetting.Location = new System.Drawing.Point(10, 11);
            this.dyPrintRearSetting.Name = "dyPrintRearSetting";
            this.dyPrintRearSetting.Size = new System.Drawing.Size(870, 471);
            this.dyPrintRearSetting.TabIndex = 0;
            // 
            // DlgPrintRearSetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(934, 623);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlButtonBar);
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MaximizeBox = false;
            this.Name = "DlgPrintRearSetting";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "后置打单设置";
            this.Load += new System.EventHandler(this.DlgPrintRearSetting_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabCN.ResumeLayout(false);
            this.tabPDD.ResumeLayout(false);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tabDY.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
