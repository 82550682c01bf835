/*
 * Edits each store's share of stock in a two-column grid, with the store in the first cell and a
 * percentage in the second. The RatioMap setter loads the grid from fractions. The OK handler
 * parses every row back into a new map, rejects any value the number pattern refuses or that is
 * above 100, and rejects a total above 100%. Only when all rows pass does it replace the map and
 * close with OK.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 设置各店铺分配库存的比例（界面为百分数，RatioMap 为 0~1 的小数，合计不超过 1；全为 0 表示每个店铺都同步全部库存）
    /// </summary>
    public partial class DlgSynctaobaoRatio : Form
    {
        private Dictionary<string, double> ratioMap;

        public DlgSynctaobaoRatio()
        {
            InitializeComponent();
        }

        public Dictionary<string, double> RatioMap
        {
            get { return ratioMap; }
            set
            {
                ratioMap = value;
                grdRatio.Rows.Clear();
                foreach (KeyValuePair<string, double> pair in value)
                {
                    // Shows each fraction as a percent with at most two decimals: 0.5 shows as
                    // "50" and 0.3333 shows as "33.33".
                    grdRatio.Rows.Add(pair.Key, (pair.Value * 100).ToString("0.##"));
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited, so a value typed but not yet confirmed is read
            // below.
            grdRatio.EndEdit();
            Dictionary<string, double> result = new Dictionary<string, double>();
            double sum = 0;
            foreach (DataGridViewRow row in grdRatio.Rows)
            {
                // An empty cell counts as 0.
                string text = row.Cells[1].Value == null ? "0" : row.Cells[1].Value.ToString().Trim();
                if (!Regex.IsMatch(text, FormatTextBox.matchExpSet["num+"]) || double.Parse(text) > 100)
                {
                    grdRatio.CurrentCell = row.Cells[1];
                    MessageBox.Show("比例请输入 0 到 100 之间的数字");
                    return;
                }
                double ratio = double.Parse(text) / 100;
                sum += ratio;
                // Rows with the same store text write to the same key, so the later row wins.
                result[row.Cells[0].Value.ToString()] = ratio;
            }
            // The small tolerance lets rounded entries such as 33.33 + 33.33 + 33.34 pass despite
            // floating-point error.
            if (sum > 1.000001)
            {
                MessageBox.Show("各店铺比例之和不能超过100%");
                return;
            }
            ratioMap = result;
            this.DialogResult = DialogResult.OK;
        }
    }
}
