using System;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Management;
using System.Windows.Forms;


namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 表示具有各个仓库商品库存的产品信息
    /// </summary>
    public class ProductStock : Product
    {
        #region 字段
        /// <summary>
        /// Fields default to 0 until set, so a product with fewer warehouses simply keeps zeros in
        /// the rest.
        /// </summary>
        private double stock1;
        private double stock2;
        private double stock3;
        private double stock4;
        private double stock5;
        private double stock6;
        private double stock7;
        private double stock8;
        private double stock9;
        private double stock10;
        #endregion

        #region 属性
        /// <summary>
        /// 仓库1
        /// </summary>
        public double Stock1
        {
            get { return stock1; }
            set { stock1 = value; }
        }
        public double Stock2
        {
            get { return stock2; }
            set { stock2 = value; }
        }
        public double Stock3
        {
            get { return stock3; }
            set { stock3 = value; }
        }
        public double Stock4
        {
            get { return stock4; }
            set { stock4 = value; }
        }
        public double Stock5
        {
            get { return stock5; }
            set { stock5 = value; }
        }
        public double Stock6
        {
            get { return stock6; }
            set { stock6 = value; }
        }
        public double Stock7
        {
            get { return stock7; }
            set { stock7 = value; }
        }
        public double Stock8
        {
            get { return stock8; }
            set { stock8 = value; }
        }
        public double Stock9
        {
            get { return stock9; }
            set { stock9 = value; }
        }
        public double Stock10
        {
            get { return stock10; }
            set { stock10 = value; }
        }

        /// <summary>
        /// 获取或设置指定的属性值
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // A null propertyName throws here, because ToLower is called before the switch.
                switch (propertyName.ToLower())
                {
                    case "stock1":
                        return Stock1;
                    case "stock2":
                        return Stock2;
                    case "stock3":
                        return Stock3;
                    case "stock4":
                        return Stock4;
                    case "stock5":
                        return Stock5;
                    case "stock6":
                        return Stock6;
                    case "stock7":
                        return Stock7;
                    case "stock8":
                        return Stock8;
                    case "stock9":
                        return Stock9;
                    case "stock10":
                        return Stock10;
                    // Unknown names return null rather than throwing, so callers can tell "not a
                    // stock column" from a stock of 0.
                    default:
                        return null;
                }
            }
            set
            {
                switch (propertyName.ToLower())
                {
                    case "stock1":
                        Stock1 = Convert.ToDouble(value);
                        break;
                    case "stock2":
                        Stock2 = Convert.ToDouble(value);
                        break;
                    case "stock3":
                        Stock3 = Convert.ToDouble(value);
                        break;
                    case "stock4":
                        Stock4 = Convert.ToDouble(value);
                        break;
                    case "stock5":
                        Stock5 = Convert.ToDouble(value);
                        break;
                    case "stock6":
                        Stock6 = Convert.ToDouble(value);
                        break;
                    case "stock7":
                        Stock7 = Convert.ToDouble(value);
                        break;
                    case "stock8":
                        Stock8 = Convert.ToDouble(value);
                        break;
                    case "stock9":
                        Stock9 = Convert.ToDouble(value);
                        break;
                    case "stock10":
                        Stock10 = Convert.ToDouble(value);
                        break;
                    // Writes to unknown names are dropped silently; they do not reach any base
                    // Product property.
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
