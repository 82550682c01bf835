/*
 * Carries one Taobao logistics trace record: the trade numbers, the buyer nickname and the trade
 * status, all held as plain strings behind pass-through properties.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 淘宝物流跟踪信息
    /// </summary>
    public class TBTradeTrace
    {
        /// <summary>
        /// Tids is text rather than a long like Tid in TBTradeExpressInfo, so no parsing or range
        /// check happens here.
        /// </summary>
        private string tids;

        /// <summary>
        /// 交易编号
        /// </summary>
        public string Tids
        {
            get { return tids; }
            set { tids = value; }
        }
        private string nick;

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string Nick
        {
            get { return nick; }
            set { nick = value; }
        }
        private string status;

        /// <summary>
        /// 交易状态
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }   
    }
}
