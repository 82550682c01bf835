/*
 * Describes a product to take out: a product-level name, code, quantity and stock, plus one
 * TakeProductDetail per SKU with its props, quantity, stock and shelf.
 */
using System;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// Num and Stock are doubles, so they can hold fractional quantities. Nothing here relates them
    /// to the totals of Items.
    /// </summary>
    public class TakeProduct
    {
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
        private double num;

        public double Num
        {
            get { return num; }
            set { num = value; }
        }
        private double stock;

        public double Stock
        {
            get { return stock; }
            set { stock = value; }
        }
        /// <summary>
        /// Items is null until it is assigned, so callers should check it before enumerating.
        /// </summary>
        private List<TakeProductDetail> items;

        public List<TakeProductDetail> Items
        {
            get { return items; }
            set { items = value; }
        }
    }

    /// <summary>
    /// One SKU line of a product. Shelf gives where the stock is kept, and Num and Stock are the
    /// per-SKU quantity and stock.
    /// </summary>
    public class TakeProductDetail
    {
        private String skuCode;
        public String SkuCode
        {
            get { return skuCode; }
            set { skuCode = value; }
        }
        private String props;
        public String Props
        {
            get { return props; }
            set { props = value; }
        }
        private double num;
        public double Num
        {
            get { return num; }
            set { num = value; }
        }
        private double stock;
        public double Stock
        {
            get { return stock; }
            set { stock = value; }
        }
        private String shelf;
        public String Shelf
        {
            get { return shelf; }
            set { shelf = value; }
        }
    }
}
