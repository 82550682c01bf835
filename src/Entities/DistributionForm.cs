/*
 * Holds one distribution form: buyer nick, city, trade ids, buyer message, seller memo, an integer
 * id and its list of SKU lines, all as plain read-write properties with no checks.
 */
using System;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    #region 配货单

    public class DistributionForm
    {
        /// <summary>
        /// Name, BuyerMessage and SellerMemo start as empty strings, while BuyerNick, City,
        /// TradeIds and Skus stay null until set.
        /// </summary>
        private string name = String.Empty;
        private string buyerNick;
        private string city;
        private string tradeIds;
        private string buyerMessage = String.Empty;
        private string sellerMemo = String.Empty;
        private int id = 0;

        private List<DistributionSku> skus;

        public string BuyerNick
        {
            get { return buyerNick; }
            set { buyerNick = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string TradeIds
        {
            get { return tradeIds; }
            set { tradeIds = value; }
        }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string BuyerMessage
        {
            get { return buyerMessage; }
            set { buyerMessage = value; }
        }

        public String SellerMemo
        {
            get { return sellerMemo; }
            set { sellerMemo = value; }
        }

        public List<DistributionSku> Skus
        {
            get { return skus; }
            set { skus = value; }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: strings and Id are copied, but clone and original
        /// share one Skus list, so adding or removing SKU lines through either shows in both.
        /// </summary>
        public DistributionForm Clone()
        {
            return this.MemberwiseClone() as DistributionForm;
        }
    }

    #endregion
}
