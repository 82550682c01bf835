/*
 * Holds the waybill dialog's working state: the chosen waybill backend, the Taobao client, the
 * seller nick, a background request worker, extension JSON, a parser map and an auto-fill counter,
 * plus two event delegates; disposal releases the designer container before the base form.
 */
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing.Printing;
using System.Windows.Forms;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using SplitButtonDemo;

namespace Evmenia.DranoNo.Windows.WinForms
{
    // DlgPrintWLB - 面单打印对话框

    public partial class DlgPrintWLB : BasicForm
    {
        private int sendSareSuccess = 0;                                    // 使用此值判断是否成功取号
        private Reports.WLB.WlbBase wlbServer;                              // 当前使用的面单类型
        private Trans.TopClient client;                                           // 淘宝 SDK:Topclient
        private string sellerNick;                                          // 卖家昵称
        private bool allCODs = true;                                       // 是否全部货到付款(全部勾选时)
        private bool packageApplyAll;                                       // 模板面单一单多打时是否启用同的 打印序号 + 一样的包裹内容
        private string waybillSearchError = "";                             // 获取已取单号出现异常时，该属性返回异常原因
        private string cainiaoStdtemplateUrl;                               // 菜鸟标准模板解析后的URL地址

        private BackgroundWorker requestWorker;                             // 面单请求器

        private JsonObject extend;
        private WSHelper.Entities.ParserMap parserMap = null;
        private int orderNo = 0;                // 自动转单计数器

        //
        // OnWaybillCreated - 本对话框有成功创建物流订单的事件，在此引出事件处理函数
        //
        private OnWaybillCreated onWaybillCreatedEvent;

        //
        // onAutoFillChanged - 自动转单状态变化事件
        //
        internal OnAutoFillChanged onAutoFillChangedEvent;

        //
        // Dispose - 清理所有正在使用的资源。
        //
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent fills this container with the tooltip and both context menus;
            // the null check skips it if that never ran, and the disposing flag keeps finalizer
            // calls off managed objects.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Runs last so the base form disposes its child controls after the container.
            base.Dispose(disposing);
        }
    }
}
