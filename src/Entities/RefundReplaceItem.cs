/*
 * Carries one item record as plain get/set properties, each backed by its own private field with
 * no validation, conversion or side effects, so whatever a caller assigns is read back unchanged.
 * Unset members keep the language defaults: null for the String fields, 0 for ItemId, IsComponent,
 * RefundId and the Double amounts, and false for SkuMode.
 */
using System;

namespace Evmenia.DranoNo.Windows.Entities
{
    public class RefundReplaceItem
    {
        private int itemId;
        public int ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        private String name;
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private String code;
        public String Code
        {
            get { return code; }
            set { code = value; }
        }

        private String skuCode;
        public String SkuCode
        {
            get { return skuCode; }
            set { skuCode = value; }
        }

        private String skuName;
        public String SkuName
        {
            get { return skuName; }
            set { skuName = value; }
        }

        private Boolean skuMode;
        public Boolean SkuMode
        {
            get { return skuMode; }
            set { skuMode = value; }
        }

        /// <summary>
        /// Num is a Double rather than an integer count, so fractional quantities pass through as
        /// given.
        /// </summary>
        private Double num;
        public Double Num
        {
            get { return num; }
            set { num = value; }
        }

        private Double price;
        public Double Price
        {
            get { return price; }
            set { price = value; }
        }

        private Double discountMoney;
        public Double DiscountMoney
        {
            get { return discountMoney; }
            set { discountMoney = value; }
        }

        private string matchFaild;
        public string MatchFaild
        {
            get { return matchFaild; }
            set { matchFaild = value; }
        }

        /// <summary>
        /// Held as an int, not a Boolean, so the setter accepts any value, not only 0 and 1.
        /// </summary>
        private int isComponent;
        public int IsComponent
        {
            get { return isComponent; }
            set { isComponent = value; }
        }

        private String shelf;
        public String Shelf
        {
            get { return shelf; }
            set { shelf = value; }
        }

        /// <summary>
        /// A long, while ItemId is an int, so RefundId accepts values beyond the int range.
        /// </summary>
        private long refundId;
        public long RefundId
        {
            get { return refundId; }
            set { refundId = value; }
        }

    }
}
