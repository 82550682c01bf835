/*
 * Holds a trade's shipping and stock progress as int flags and timestamps for express, receipt,
 * sending and take-out. Rows from an IDataReader are loaded column by column through the string
 * indexer, which maps a column name to a property and converts the raw value. The two Parse
 * overloads copy the same eighteen properties to and from TopTradeStatus, and Clone gives an
 * independent copy.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.Entities
{
    public class TopTradeLocal
    {
        public TopTradeLocal()
        {
        }

        public object this[string propertyName]
        {
            get
            {
                // The name is lowered before matching, so "TradeId" and "TRADEID" reach the same
                // case; a null name throws at ToLower.
                switch (propertyName.ToLower())
                {
                    case "recordid": return this.RecordId;
                    case "sellernick": return this.SellerNick;
                    case "tradeid": return this.TradeId;
                    case "buyernick": return this.BuyerNick;
                    case "createtime": return this.CreateTime;
                    case "modifytime": return this.ModifyTime;
                    case "isexpress": return this.IsExpress;
                    case "expresstime": return this.ExpressTime;
                    case "isreceipt": return this.IsReceipt;
                    case "receipttime": return this.ReceiptTime;
                    case "issendware": return this.IsSendWare;
                    case "expresscompany": return this.ExpressCompany;
                    case "expresscode": return this.ExpressCode;
                    case "sendwaretime": return this.SendWareTime;
                    case "istakeout": return this.IsTakeOut;
                    case "stockformid": return this.StockFormId;
                    case "takeouttime": return this.TakeOutTime;
                    case "lastupdate": return this.LastUpdate;
                    // Unknown names return null rather than throwing.
                    default: return null;
                }
            }
            set
            {
                switch (propertyName.ToLower())
                {
                    // Numeric and text columns go through Convert, which accepts any convertible
                    // value such as a boxed long for RecordId; a value outside the Int32 range
                    // throws OverflowException.
                    case "recordid": this.RecordId = Convert.ToInt32(value); break;
                    case "sellernick": this.SellerNick = Convert.ToString(value); break;
                    case "tradeid": this.TradeId = Convert.ToInt64(value); break;
                    case "buyernick": this.BuyerNick = Convert.ToString(value); break;
                    // Time columns are unboxed straight to long, so the value must be a boxed
                    // Int64; a boxed int or a string throws InvalidCastException instead of being
                    // converted. SqliteHelper.ParseDateTime then turns that number into a
                    // DateTime.
                    case "createtime": this.CreateTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "modifytime": this.ModifyTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "isexpress": this.IsExpress = Convert.ToInt32(value); break;
                    case "expresstime": this.ExpressTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "isreceipt": this.IsReceipt = Convert.ToInt32(value); break;
                    case "receipttime": this.ReceiptTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "issendware": this.IsSendWare = Convert.ToInt32(value); break;
                    case "expresscompany": this.ExpressCompany = Convert.ToString(value); break;
                    case "expresscode": this.ExpressCode = Convert.ToString(value); break;
                    case "sendwaretime": this.SendWareTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "istakeout": this.IsTakeOut = Convert.ToInt32(value); break;
                    case "stockformid": this.StockFormId = Convert.ToInt32(value); break;
                    case "takeouttime": this.TakeOutTime = SqliteHelper.ParseDateTime((long)value); break;
                    case "lastupdate": this.LastUpdate = SqliteHelper.ParseDateTime((long)value); break;
                    // Unknown names are ignored, so PopulateTopTradeFromIDataReader can pass every
                    // column of a wider query.
                    default: return;
                }
            }
        }
        #region Fields

        private int recordId = 0;
        private string sellerNick = String.Empty;
        private long tradeId = 0;
        private string buyerNick = String.Empty;
        /// <summary>
        /// Creation, modification and last-update times default to the moment the object is built,
        /// so two new objects can differ in these fields.
        /// </summary>
        private DateTime createTime = DateTime.Now;
        private DateTime modifyTime = DateTime.Now;
        private int isExpress = 0;
        /// <summary>
        /// Times of events not yet recorded default to 1970-01-01 passed through the current time
        /// zone's ToLocalTime, not to DateTime.MinValue.
        /// </summary>
        private DateTime expressTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        private int isReceipt = 0;
        private DateTime receiptTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        private int isSendWare = 0;
        private string expressCompany = String.Empty;
        private string expressCode = String.Empty;
        private DateTime sendWareTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        private int isTakeOut = 0;
        private int stockFormId = 0;
        private DateTime takeOutTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        private DateTime lastUpdate = DateTime.Now;
        #endregion

        #region Properties
        /// <summary>
        /// Filled from the lastupdate column or from TopTradeStatus; nothing in this class changes
        /// it when other properties are set.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return this.lastUpdate; }
            set { this.lastUpdate = value; }
        }

        public Int32 RecordId
        {
            get { return this.recordId; }
            set { this.recordId = value; }
        }

        public String SellerNick
        {
            get { return this.sellerNick; }
            set { this.sellerNick = value; }
        }

        public Int64 TradeId
        {
            get { return this.tradeId; }
            set { this.tradeId = value; }
        }

        public String BuyerNick
        {
            get { return this.buyerNick; }
            set { this.buyerNick = value; }
        }

        public DateTime CreateTime
        {
            get { return this.createTime; }
            set { this.createTime = value; }
        }

        public DateTime ModifyTime
        {
            get { return this.modifyTime; }
            set { this.modifyTime = value; }
        }

        /// <summary>
        /// Flags such as IsExpress are ints read with Convert.ToInt32, not bools; the code gives
        /// them no meaning beyond their 0 default.
        /// </summary>
        public Int32 IsExpress
        {
            get { return this.isExpress; }
            set { this.isExpress = value; }
        }

        public DateTime ExpressTime
        {
            get { return this.expressTime; }
            set { this.expressTime = value; }
        }

        public Int32 IsReceipt
        {
            get { return this.isReceipt; }
            set { this.isReceipt = value; }
        }

        public DateTime ReceiptTime
        {
            get { return this.receiptTime; }
            set { this.receiptTime = value; }
        }

        public Int32 IsSendWare
        {
            get { return this.isSendWare; }
            set { this.isSendWare = value; }
        }

        public String ExpressCompany
        {
            get { return this.expressCompany; }
            set { this.expressCompany = value; }
        }

        public String ExpressCode
        {
            get { return this.expressCode; }
            set { this.expressCode = value; }
        }

        public DateTime SendWareTime
        {
            get { return this.sendWareTime; }
            set { this.sendWareTime = value; }
        }

        public Int32 IsTakeOut
        {
            get { return this.isTakeOut; }
            set { this.isTakeOut = value; }
        }

        public Int32 StockFormId
        {
            get { return this.stockFormId; }
            set { this.stockFormId = value; }
        }

        public DateTime TakeOutTime
        {
            get { return this.takeOutTime; }
            set { this.takeOutTime = value; }
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// MemberwiseClone copies every field, and all are value types or immutable strings, so the
        /// copy shares nothing that can change under the original.
        /// </summary>
        public TopTradeLocal Clone()
        {
            return this.MemberwiseClone() as TopTradeLocal;
        }
        #endregion

        /// <summary>
        /// Each column is written through the indexer by its name, so column names must match the
        /// indexer cases to be loaded. For example, a row with TradeId = 42 as Int64 and
        /// ExpressTime = NULL gives TradeId 42 and leaves ExpressTime at the 1970 default.
        /// </summary>
        public static TopTradeLocal PopulateTopTradeFromIDataReader(IDataReader dr)
        {
            TopTradeLocal temp = new TopTradeLocal();
            for (int i = 0; i < dr.FieldCount; i++)
            {
                // Skipping DBNull keeps the constructor default and is needed because the numeric
                // and time cases of the indexer would throw InvalidCastException on DBNull.
                if (dr[i] != DBNull.Value)
                {
                    temp[dr.GetName(i)] = dr[i];
                }
            }
            return (temp);
        }

        /// <summary>
        /// Copies the eighteen properties the indexer lists from a TopTradeStatus into a new local
        /// object; the overload is picked by argument type.
        /// </summary>
        public static TopTradeLocal Parse(TopTradeStatus remote)
        {
            return new TopTradeLocal()
            { 
                RecordId = remote.RecordId, 
                SellerNick = remote.SellerNick, 
                TradeId = remote.TradeId, 
                BuyerNick = remote.BuyerNick, 
                CreateTime = remote.CreateTime, 
                ModifyTime = remote.ModifyTime, 
                IsExpress = remote.IsExpress, 
                ExpressTime = remote.ExpressTime, 
                IsReceipt = remote.IsReceipt, 
                ReceiptTime = remote.ReceiptTime, 
                IsSendWare = remote.IsSendWare, 
                ExpressCompany = remote.ExpressCompany,
                ExpressCode = remote.ExpressCode,
                SendWareTime = remote.SendWareTime, 
                IsTakeOut = remote.IsTakeOut, 
                StockFormId = remote.StockFormId, 
                TakeOutTime = remote.TakeOutTime,
                LastUpdate = remote.LastUpdate,
            };
        }
        /// <summary>
        /// Copies the same eighteen properties the other way, into a new TopTradeStatus.
        /// </summary>
        public static TopTradeStatus Parse(TopTradeLocal local)
        {
            return new TopTradeStatus()
            { 
                RecordId = local.RecordId, 
                SellerNick = local.SellerNick, 
                TradeId = local.TradeId, 
                BuyerNick = local.BuyerNick, 
                CreateTime = local.CreateTime, 
                ModifyTime = local.ModifyTime, 
                IsExpress = local.IsExpress, 
                ExpressTime = local.ExpressTime, 
                IsReceipt = local.IsReceipt, 
                ReceiptTime = local.ReceiptTime, 
                IsSendWare = local.IsSendWare, 
                ExpressCompany = local.ExpressCompany,
                ExpressCode = local.ExpressCode,
                SendWareTime = local.SendWareTime, 
                IsTakeOut = local.IsTakeOut, 
                StockFormId = local.StockFormId, 
                TakeOutTime = local.TakeOutTime,
                LastUpdate = local.LastUpdate,
            };
        }
    }
}
