/*
 * Lets the user tick logistics companies in a checked list and hands the ticked names back to the
 * caller. The caller can preset LogisticsCompanyList to pre-tick names before showing the dialog,
 * then read the same property after an OK result. On load the list is filled straight from
 * AppCache when the company list is already cached. Otherwise a background worker fetches the
 * companies, stores them in AppCache for later dialogs, and then fills the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using XPTable.Models;
using XPTable.Events;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgApplyToLogistics : Form
    {
        /// <summary>
        /// Holds two things at different times: the names to pre-tick when the dialog opens, and
        /// the ticked names after OK. Null means nothing is pre-ticked.
        /// </summary>
        private List<string> logisticsCompanyList;
        public List<string> LogisticsCompanyList
        {
            get { return logisticsCompanyList; }
            set { logisticsCompanyList = value; }
        }

        /// <summary>
        /// Defaults to false, so OK refuses an empty selection. When true, OK is accepted with
        /// nothing ticked and yields an empty list.
        /// </summary>
        private bool allowEmpty = false;
        public bool AllowEmpty
        {
            get { return allowEmpty; }
            set { allowEmpty = value; }
        }
        #region Contstructor

        public DlgApplyToLogistics()
        {
            InitializeComponent();
        }
         
        /// <summary>
        /// Binds at once from the cache if it is filled; otherwise the list is bound later, from
        /// the worker's completion handler.
        /// </summary>
        private void DlgAutoFillNum_Load(object sender, EventArgs e)
        {
            if (AppCache.LogisticsCompanyList != null)
            {
                BindCompany();
            }
            else
            {
                LoadCompanyData();
            }
        }

        #endregion


        /// <summary>
        /// Appends one item per enabled company without clearing first, so it should run once per
        /// dialog. Each item's tick state comes from ExistLogisticsCompany.
        /// </summary>
        private void BindCompany()
        {
            var goa = AppCache.EnableLogisticsCompanyList;
            for (int i = 0; i < goa.Count; i++)
            {
                chkList.Items.Add(goa[i].Name, ExistLogisticsCompany(goa[i].Name));
            }
        }

        /// <summary>
        /// Matching uses List&lt;string&gt;.Contains, which is an exact, case-sensitive comparison
        /// against the company name.
        /// </summary>
        private bool ExistLogisticsCompany(string companyName)
        {
            if (LogisticsCompanyList == null)
            {
                return false;
            }
            return (LogisticsCompanyList.Contains(companyName));
        }

        #region Data Loading Event

        /// <summary>
        /// Created on first use and reused by later loads.
        /// </summary>
        private BackgroundWorker requestCompanyWorker;

        public void LoadCompanyData()
        {
            // Returns early while a load is running, because RunWorkerAsync throws on a busy
            // worker.
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }

            if (requestCompanyWorker == null)
            {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
                requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            }

            requestCompanyWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a pool thread, so it only produces a result and does not touch any controls.
        /// </summary>
        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed before the fetch finished, and its controls must not
            // be used then.
            if (this.IsDisposed) return;

            if (e.Result != null)
            {
                // The cached list is shared, so dialogs opened later skip the fetch entirely.
                AppCache.LogisticsCompanyList = e.Result as List<LogisticsCompany>;
                BindCompany();
            }
            else
            {
                MessageBox.Show("加载数据失败，淘宝服务器正忙，请稍后重试");
            }
        }

        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (chkList.CheckedItems.Count > 0 || AllowEmpty)
            {
                // Assigns a fresh list instead of editing the caller's preset list, in the order
                // the items are ticked.
                LogisticsCompanyList = new List<string>();
                for (int i = 0; i < chkList.CheckedItems.Count; i++)
                {
                    LogisticsCompanyList.Add(chkList.CheckedItems[i].ToString());
                }

                // Setting DialogResult on a modal form closes it and returns OK to ShowDialog.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("请选择物流公司");
            }
            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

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
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkList = new System.Windows.Forms.CheckedListBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 222);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(399, 70);
            this.pnlButtonBar.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(90, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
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
            this.btnCancel.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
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
            // chkList
            // 
            this.chkList.CheckOnClick = true;
            this.chkList.FormattingEnabled = true;
            this.chkList.Location = new System.Drawing.Point(12, 12);
            this.chkList.MultiColumn = true;
            this.chkList.Name = "chkList";
            this.chkList.Size = new System.Drawing.Size(373, 196);
            this.chkList.TabIndex = 0;
            // 
            // DlgApplyToLogistics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(399, 292);
            this.Controls.Add(this.chkList);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgApplyToLogistics";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择物流公司";
            this.Load += new System.EventHandler(this.DlgAutoFillNum_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckedListBox chkList;

        #endregion
    }
}
