/*
 * Variant of the Cainiao waybill dialog for logistics carriers. It changes only the title and adds
 * static helpers for the saved "apply to all" added-service settings, which are stored as JSON
 * strings in UserSetting.WLBLogisticsService.
 */
using System;
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 菜鸟快运面单（IsLogistics 的快递公司）：与菜鸟电子面单同一套接口，增值服务按快运服务编辑
    /// </summary>
    public class DlgPrintWLBLogistics : DlgPrintWLB
    {
        public DlgPrintWLBLogistics(WlbBase wlbServer, List<ExpressMessage> ds)
            : base(wlbServer, ds)
        {
            this.Text = string.Format("{0}菜鸟快运面单", wlbServer.Name);
        }

        /// <summary>
        /// 保存过的"应用到全部"增值服务（{"data":配置,"text":显示文字}），没有时返回 null
        /// </summary>
        public static string WLBLogisticsService(string key)
        {
            string value;
            // Null when nothing was saved under the key.
            return UserSetting.WLBLogisticsService.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// 解析保存的增值服务：[0] 显示文字，[1] 配置（JsonObject，放在单元格的 Tag 里）
        /// </summary>
        public static object[] ParseServices(string json)
        {
            JsonObject o = new JsonObject();
            try
            {
                o.Import(new JsonTextReader(new System.IO.StringReader(json)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            string text = o.Contains("text") && o["text"] != null ? o["text"].ToString() : string.Empty;
            // A parse failure is only logged and leaves o empty, so the result is empty text and a
            // null config; a data value that is not a JsonObject also becomes null.
            return new object[] { text, o.Contains("data") ? o["data"] as JsonObject : null };
        }
    }
}
