/*
 * Extends the platform Trade with local tracking state: record ID, express, receipt, send-ware and
 * take-out flags with their times, and a stock form ID. A copy constructor lifts a fetched Trade
 * into this type, and parseTradeList does that for a whole list. TradeId reads and writes the
 * inherited Tid, so the two always agree.
 */
using System;
using System.Collections.Generic;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.Entities
{
    //淘宝交易
    public class TopTrade : Trade
    {
        /// <summary>
        /// Backed by the lastUpdate field declared below. It defaults to one year before
        /// construction.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }

        int recordId;
        public int RecordId
        {
            get { return recordId; }
            set { recordId = value; }
        }

        /// <summary>
        /// An alias for base.Tid. Setting either one changes both.
        /// </summary>
        public long TradeId
        {
            get { return base.Tid; }
            set { base.Tid = value; }
        }

        /// <summary>
        /// CreateTime and ModifyTime default to one year before construction.
        /// </summary>
        DateTime createTime = DateTime.Now.AddYears(-1);
        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        DateTime modifyTime = DateTime.Now.AddYears(-1);
        public DateTime ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }

        /// <summary>
        /// The integer flags default to 0 when they are not set.
        /// </summary>
        int isExpress;

        public int IsExpress
        {
            get { return isExpress; }
            set { isExpress = value; }
        }

        /// <summary>
        /// ExpressTime, ReceiptTime, SendWareTime and TakeOutTime default to construction time.
        /// </summary>
        DateTime expressTime = DateTime.Now;

        public DateTime ExpressTime
        {
            get { return expressTime; }
            set { expressTime = value; }
        }

        int isReceipt;
        //是否联系确认
        public int IsReceipt
        {
            get { return isReceipt; }
            set { isReceipt = value; }
        }

        DateTime receiptTime = DateTime.Now;
        public DateTime ReceiptTime
        {
            get { return receiptTime; }
            set { receiptTime = value; }
        }

        int isSendWare;
        //是否已配货
        public int IsSendWare
        {
            get { return isSendWare; }
            set { isSendWare = value; }
        }

        string expressCompany = String.Empty;
        public string ExpressCompany
        {
            get { return expressCompany; }
            set { expressCompany = value; }
        }

        string expressCode = String.Empty;
        public string ExpressCode
        {
            get { return expressCode; }
            set { expressCode = value; }
        }

        DateTime sendWareTime = DateTime.Now;
        public DateTime SendWareTime
        {
            get { return sendWareTime; }
            set { sendWareTime = value; }
        }

        int isTakeOut;
        public int IsTakeOut
        {
            get { return isTakeOut; }
            set { isTakeOut = value; }
        }

        /// <summary>
        /// 0 is the default when no stock form is linked.
        /// </summary>
        int stockFormId = 0;
        public int StockFormId
        {
            get { return stockFormId; }
            set { stockFormId = value; }
        }

        DateTime takeOutTime = DateTime.Now;
        public DateTime TakeOutTime
        {
            get { return takeOutTime; }
            set { takeOutTime = value; }
        }

        DateTime lastUpdate = DateTime.Now.AddYears(-1);


        public TopTrade()
        { }

        //增加淘宝交易拷构造器,为了迁移代码
        public TopTrade(Top.Api.Domain.Trade trade)
        {
            // Copies only the properties listed here. Any other Trade property, and every local
            // tracking field, keeps its default. trade must not be null.
            this.TradeId = trade.Tid;
            this.BuyerNick = trade.BuyerNick;
            this.BuyerOpenUid = trade.BuyerOpenUid;
            this.SellerNick = trade.SellerNick;
            this.AdjustFee = trade.AdjustFee;
            this.AlipayId = trade.AlipayId;
            this.AlipayNo = trade.AlipayNo;
            this.AreaId = trade.AreaId;
            this.Oaid = trade.Oaid;
            this.BuyerArea = trade.BuyerArea;
            this.BuyerCodFee = trade.BuyerCodFee;
            this.BuyerMemo = trade.BuyerMemo;
            this.BuyerMessage = trade.BuyerMessage;
            this.BuyerObtainPointFee = trade.BuyerObtainPointFee;
            this.CodFee = trade.CodFee;
            this.CodStatus = trade.CodStatus;
            this.CommissionFee = trade.CommissionFee;
            this.Created = trade.Created;
            this.DiscountFee = trade.DiscountFee;
            this.EndTime = trade.EndTime;
            this.HasBuyerMessage = trade.HasBuyerMessage;
            this.HasYfx = trade.HasYfx;
            this.InvoiceName = trade.InvoiceName;
            this.IsForceWlb = trade.IsForceWlb;
            this.IsLgtype = trade.IsLgtype;
            this.Modified = trade.Modified;
            this.Num = trade.Num;
            this.Payment = trade.Payment;
            this.PayTime = trade.PayTime;
            this.PointFee = trade.PointFee;
            this.PostFee = trade.PostFee;
            this.RealPointFee = trade.RealPointFee;
            this.ReceiverAddress = trade.ReceiverAddress;
            this.ReceiverCity = trade.ReceiverCity;
            this.ReceiverDistrict = trade.ReceiverDistrict;
            this.ReceiverTown = trade.ReceiverTown;
            this.ReceiverMobile = trade.ReceiverMobile;
            this.ReceiverName = trade.ReceiverName;
            this.ReceiverPhone = trade.ReceiverPhone;
            this.ReceiverState = trade.ReceiverState;
            this.ReceiverZip = trade.ReceiverZip;
            this.SellerCodFee = trade.SellerCodFee;
            this.SellerFlag = trade.SellerFlag;
            this.SellerMemo = trade.SellerMemo;
            this.ShippingType = trade.ShippingType;
            this.Status = trade.Status;
            this.TotalFee = trade.TotalFee;
            this.TradeFrom = trade.TradeFrom;
            this.TradeMemo = trade.TradeMemo;
            this.Type = trade.Type;
            this.YfxFee = trade.YfxFee;
            // The Orders list is shared by reference, so changes through either object show in the
            // other.
            this.Orders = trade.Orders;
        }

        /// <summary>
        /// Returns a new list with one TopTrade per input trade, in the same order. A null list
        /// throws when the foreach runs, and an empty list gives an empty result.
        /// </summary>
        public static List<TopTrade> parseTradeList( List<Trade> trades )
        {
            List<TopTrade> results = new List<TopTrade>();

            foreach ( Trade trade in trades )
            {
                results.Add( new TopTrade( trade ) );
            }

            return results;
        }
    }
}
