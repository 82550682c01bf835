/*
 * Holds the express shipping details synced for one Taobao trade: the numeric trade id, courier
 * company code, waybill number, seller and buyer nicknames, and created and modified times. Each
 * property only reads or writes its private backing field, with no validation or conversion.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 同步快递信息
    /// </summary>
    public class TBTradeExpressInfo
    {
        /// <summary>
        /// Tid defaults to 0 until it is set, while the string fields default to null.
        /// </summary>
        private long tid;

        /// <summary>
        /// 淘宝交易Id
        /// </summary>
        public long Tid
        {
            get { return tid; }
            set { tid = value; }
        }
        private string companyCode;

        /// <summary>
        /// 快递公司编号
        /// </summary>
        public string CompanyCode
        {
            get { return companyCode; }
            set { companyCode = value; }
        }
        private string expressCode;

        /// <summary>
        /// 快递单号
        /// </summary>
        public string ExpressCode
        {
            get { return expressCode; }
            set { expressCode = value; }
        }
        private string sellerNick;

        /// <summary>
        /// 卖家昵称
        /// </summary>
        public string SellerNick
        {
            get { return sellerNick; }
            set { sellerNick = value; }
        }
        private string buyerNick;

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string BuyerNick
        {
            get { return buyerNick; }
            set { buyerNick = value; }
        }
        /// <summary>
        /// Created and Modified are kept as raw strings and nothing here parses them into dates, so
        /// any format or ordering check is up to the caller.
        /// </summary>
        private string created;

        /// <summary>
        /// 创建时间
        /// </summary>
        public string Created
        {
            get { return created; }
            set { created = value; }
        }
        private string modified;

        /// <summary>
        /// 修改时间
        /// </summary>
        public string Modified
        {
            get { return modified; }
            set { modified = value; }
        }
    }
}
