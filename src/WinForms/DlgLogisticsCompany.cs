/*
 * Lets the user pick which logistics companies are offered. The names come from a shared cache in
 * AppCache, and the checked set is stored in UserSetting. On load the list is filled from the
 * cache, or downloaded first when the cache is empty. OK saves the choice and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 物流公司管理：勾选在订单、出库单里使用的物流公司（全选等于不限制）。
    /// </summary>
    public partial class DlgLogisticsCompany : Form
    {
        public DlgLogisticsCompany()
        {
            InitializeComponent();
        }

        private void DlgLogisticsCompany_Load(object sender, EventArgs e)
        {
            if (AppCache.LogisticsCompanyList == null)
            {
                btnRefresh_Click(sender, e);
            }
            else
            {
                BindList();
            }
        }

        private void BindList()
        {
            lstCompany.Items.Clear();
            foreach (LogisticsCompany company in AppCache.LogisticsCompanyList)
            {
                // Each row's check state comes from the saved setting, so reopening the dialog
                // shows the last choice.
                lstCompany.Items.Add(company.Name, UserSetting.EnableLogisticeCompany(company.Name));
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            // The download runs on a worker thread; the completed handler below runs back on the
            // UI thread, where the controls can be touched.
            worker.DoWork += delegate (object s, DoWorkEventArgs args) { args.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys(); };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                // The dialog may have been closed while the download ran; the handler then stops
                // before touching its controls.
                if (IsDisposed) return;
                Utility.CancelWait(this);
                // A failed download or a result that is not a list leaves the cache as it was, so
                // an earlier list is still shown. The message appears only when there was never a
                // list.
                List<LogisticsCompany> list = args.Error == null ? args.Result as List<LogisticsCompany> : null;
                if (list != null)
                {
                    AppCache.LogisticsCompanyList = list;
                }
                if (AppCache.LogisticsCompanyList == null)
                {
                    MessageBox.Show("无法下载物流公司列表，请稍后重试");
                    return;
                }
                BindList();
            };
            worker.RunWorkerAsync();
        }

        private void btnAll_Click(object sender, EventArgs e)
        {
            // Acts as a toggle: with 3 of 5 rows checked every row is checked, and with 5 of 5
            // every row is cleared.
            bool check = lstCompany.CheckedItems.Count < lstCompany.Items.Count;
            for (int i = 0; i < lstCompany.Items.Count; i++)
            {
                lstCompany.SetItemChecked(i, check);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (lstCompany.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少勾选一个物流公司");
                return;
            }
            StringBuilder names = new StringBuilder();
            // When every company is checked the saved string stays empty, which stands for no
            // restriction. Otherwise the names are joined with a trailing comma, e.g. "A,B,".
            if (lstCompany.CheckedItems.Count < lstCompany.Items.Count)
            {
                foreach (object item in lstCompany.CheckedItems)
                {
                    names.Append(item).Append(",");
                }
            }
            UserSetting.EnableLogisticeCompanyList = names.ToString();
            UserSetting.SaveSettingValue("EnableLogisticeCompany", UserSetting.EnableLogisticeCompanyList);
            DialogResult = DialogResult.OK;
        }
    }
}
