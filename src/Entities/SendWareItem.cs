/*
 * Carries what is needed to mark one trade as shipped: the trade ID, the carrier, the tracking
 * number, the trade itself, the offline flag and a sub-trade ID.
 */
using System;
using Top.Api.Domain;


namespace Evmenia.DranoNo.Windows.Entities
{
    public class SendWareItem
    {
        public long tid;
        public string company;
        public string mailno;
        public Trade trade;
        public string subTid;
        public bool offline = true;//默认就是3方发货

        public SendWareItem(long tid, string company, string mailno, Trade trade, bool offline, string subTid)
        {
            this.tid = tid;
            this.company = company;
            // mailno must not be null. Full-width commas become ASCII commas.
            this.mailno = mailno.Replace("，", ",");//去掉可能出现的中文分隔符
            this.trade = trade;
            this.offline = offline;
            this.subTid = subTid;
        }
    }
}
