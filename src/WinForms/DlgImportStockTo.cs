/*
 * Before a stock import, asks which warehouse to import into and whether to keep or first clear
 * its existing stock. The combo box is bound to the cached warehouse list, showing Name and using
 * WareHouseId as the value. Callers read WareHouseId and ClearOldStocks after OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 导入库存前选择目标仓库，以及保留还是先清除该仓库原有库存
    /// </summary>
    public partial class DlgImportStockTo : Form
    {
        public DlgImportStockTo()
        {
            InitializeComponent();
            cmbWareHouse.DataSource = AppCache.WareHouseList;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";
        }

        public string Title
        {
            set { this.Text = value; }
        }

        /// <summary>
        /// 是否显示库存处理方式（默认显示）
        /// </summary>
        public bool ShowStockOptions
        {
            // When the group is hidden, rdoKeep keeps its designer default of checked, so
            // ClearOldStocks stays false.
            set { grpOptions.Visible = value; }
        }

        public int WareHouseId
        {
            // This unboxes SelectedValue, so it must only be read after OK, once btnOK_Click has
            // confirmed the value is not null.
            get { return (int)cmbWareHouse.SelectedValue; }
        }

        /// <summary>
        /// 导入前清除该仓库原有库存
        /// </summary>
        public bool ClearOldStocks
        {
            get { return rdoClear.Checked; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty warehouse list leaves SelectedValue null, which is caught here.
            if (cmbWareHouse.SelectedValue == null)
            {
                Utility.ShowToolTip(cmbWareHouse, "请选择仓库", true);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
