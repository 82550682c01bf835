/*
 * Lets the user pick, for each province in a fixed list, a first and a second logistics company
 * plus a fall-back flag, and saves the choices to the server. Load fills the two combo columns
 * from AppCache.EnableLogisticsCompanyList and seeds each row from AppCache.AreaLogisticsMap. OK
 * gathers the rows into AreaLogistics items and posts them as JSON on a BackgroundWorker. Only
 * after the server reports no error does it write the same list back to AppCache.AreaLogisticsMap
 * and close with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 地区物流关系：每个省份的首选、备选物流公司（自动匹配物流用），保存到服务端。
    /// </summary>
    public partial class dlgAreaLogisticsMap : Form
    {
        /// <summary>
        /// Each entry becomes one grid row, in this order; its text is both the row's label and the
        /// AreaName saved for it.
        /// </summary>
        private static readonly string[] provinces = new string[] { "北京", "天津", "河北省", "山西省", "内蒙古自治区", "辽宁省", "吉林省", "黑龙江省",
            "上海", "江苏省", "浙江省", "安徽省", "福建省", "江西省", "山东省", "河南省", "湖北省", "湖南省", "广东省", "广西壮族自治区", "海南省",
            "重庆", "四川省", "贵州省", "云南省", "西藏自治区", "陕西省", "甘肃省", "青海省", "宁夏回族自治区", "新疆维吾尔自治区",
            "台湾", "香港特别行政区", "澳门特别行政区" };

        public dlgAreaLogisticsMap()
        {
            InitializeComponent();
        }

        private void dlgAreaLogisticsMap_Load(object sender, EventArgs e)
        {
            List<Top.Api.Domain.LogisticsCompany> companies = new List<Top.Api.Domain.LogisticsCompany>();
            // A blank company heads both lists, so a row with no saved code (added below with an
            // empty string) has an item to match, and the user can clear a choice.
            companies.Add(new Top.Api.Domain.LogisticsCompany() { Code = string.Empty, Name = string.Empty });
            companies.AddRange(AppCache.EnableLogisticsCompanyList);
            (grdMap.Columns[1] as DataGridViewComboBoxColumn).DataSource = companies;
            (grdMap.Columns[2] as DataGridViewComboBoxColumn).DataSource = new List<Top.Api.Domain.LogisticsCompany>(companies);
            foreach (string province in provinces)
            {
                AreaLogistics al = null;
                if (AppCache.AreaLogisticsMap != null)
                {
                    // This is a substring match where the first hit wins: a saved AreaName of
                    // "北京市" fills the row "北京".
                    al = AppCache.AreaLogisticsMap.Find(item => item.AreaName != null && item.AreaName.IndexOf(province) >= 0);
                }
                // Cells go in column order: province, first code, second code, and the check box,
                // which is ticked only when AutoFillOption is 1.
                grdMap.Rows.Add(province, al == null ? string.Empty : al.FirstCompanyCode ?? string.Empty, al == null ? string.Empty : al.SecondCompanyCode ?? string.Empty, al != null && al.AutoFillOption == 1);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so a combo or check box changed last is
            // read with its new value.
            grdMap.EndEdit();
            List<AreaLogistics> list = new List<AreaLogistics>();
            foreach (DataGridViewRow row in grdMap.Rows)
            {
                string first = row.Cells[1].Value as string, second = row.Cells[2].Value as string;
                // Provinces with neither company chosen are left out of the saved list.
                if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(second)) continue;
                // true.Equals is false for a null or unticked cell, so only a ticked box gives
                // AutoFillOption 1.
                list.Add(new AreaLogistics() { AreaName = (string)row.Cells[0].Value, FirstCompanyCode = first, SecondCompanyCode = second, AutoFillOption = true.Equals(row.Cells[3].Value) ? 1 : 0 });
            }
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object s, DoWorkEventArgs args)
            {
                MyWebClient client = new MyWebClient();
                client.Encoding = System.Text.Encoding.UTF8;
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("service", "ExpressService");
                nvc.Add("action", "SaveAreaLogisticsList");
                nvc.Add("param1", JsonConvert.SerializeObject(list));
                ResponseResult result = new ResponseResult();
                result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
                result.Status = client.StatusCode;
                args.Result = result;
            };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                // If the dialog was closed while the request ran, nothing is shown and the cache
                // is left as it was.
                if (IsDisposed) return;
                Utility.CancelWait(this);
                ResponseResult result = args.Result as ResponseResult;
                // A 200 answer is still checked through its body text; any other status is turned
                // into an error from the status code. A null error means the save succeeded.
                ResponseError error = result == null ? new ResponseError() { Message = "保存失败" } : result.Status.Equals(HttpStatusCode.OK) ? Utility.ParseError(result.Text) : Utility.ParseError(result.Status);
                if (error != null)
                {
                    Utility.ShowError(error);
                    return;
                }
                // The cache takes the list as sent, so it holds only the provinces with at least
                // one company chosen.
                AppCache.AreaLogisticsMap = list;
                DialogResult = DialogResult.OK;
            };
            worker.RunWorkerAsync();
        }
    }
}
