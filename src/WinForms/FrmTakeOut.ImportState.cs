/*
 * Keeps import state for FrmTakeOut in static fields, so every form instance shares it, and
 * supplies a comparer that sorts StockFormDetail entries by ItemId.
 */
using System;
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmTakeOut : BasicForm
    {
        private static List<StockFormDetail> ImportItems = new List<StockFormDetail>();
        private static int priceType = 0;
    }
}

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class StockFormDetailComparer : IComparer<StockFormDetail>
    {
        int IComparer<StockFormDetail>.Compare(StockFormDetail x, StockFormDetail y)
        {
            // Sorts in ascending ItemId order, and two entries with equal ids compare as zero.
            return x.ItemId.CompareTo(y.ItemId);
        }

        public StockFormDetailComparer()
        {
        }
    }
}
