/*
 * Shows orders holding stock in a read-only list. The caller assigns the whole list through
 * Trades, which rebuilds every row.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 列出锁定库存的未发货订单
    /// </summary>
    public partial class DlgLockedTrade : Form
    {
        public DlgLockedTrade()
        {
            InitializeComponent();
        }

        public List<TopOrderStock> Trades
        {
            set
            {
                lstTrades.Items.Clear();
                foreach (TopOrderStock trade in value)
                {
                    // The seven cells follow the column order of the designer: order number,
                    // buyer, item, spec, quantity, order time, status.
                    lstTrades.Items.Add(new ListViewItem(new string[] { trade.TradeId.ToString(), trade.BuyerNick, trade.Title, trade.SpecPropsText, trade.Num.ToString(), trade.Created, trade.Status }));
                }
            }
        }
    }
}
