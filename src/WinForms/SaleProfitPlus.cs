/*
 * Extends SaleProfit with a product code, and can be built from an existing SaleProfit so that a
 * code can be attached to figures already computed.
 */
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    internal class SaleProfitPlus : SaleProfit
    {
        private string productCode;

        public string ProductCode { get { return productCode; } set { productCode = value; } }

        public SaleProfitPlus()
        {
        }

        /// <summary>
        /// Copies the ten base values from sp, but not ProductCode, which stays null until it is
        /// set.
        /// </summary>
        public SaleProfitPlus(SaleProfit sp)
        {
            this.ProductId = sp.ProductId;
            this.Product = sp.Product;
            this.Freight = sp.Freight;
            this.GrossProfit = sp.GrossProfit;
            this.GrossProfitRate = sp.GrossProfitRate;
            this.Profit = sp.Profit;
            this.Taxes = sp.Taxes;
            this.TotalCost = sp.TotalCost;
            this.TotalMoney = sp.TotalMoney;
            this.TotalNum = sp.TotalNum;
        }
    }
}
