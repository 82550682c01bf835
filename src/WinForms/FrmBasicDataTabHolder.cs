/*
 * Hosts four list controls, one per tab page, each built with the Main form and docked to fill its
 * page. SelectTab switches pages by page name, and closing the form calls parent.ShowLastForm.
 */
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 基础数据窗体：产品、组合产品、产品类别、产品品牌四个页面（页面第一次显示时才加载数据）
    /// </summary>
    public partial class FrmBasicDataTabHolder : Form
    {
        /// <summary>
        /// Kept so that closing this form can hand control back through ShowLastForm.
        /// </summary>
        private Main parent;

        public FrmBasicDataTabHolder(Main parent)
        {
            this.parent = parent;
            InitializeComponent();
            AddPage(tabProduct, new TabProductList(parent), "ctlProduct");
            AddPage(tabComponent, new TabComponentList(parent), "ctlComponent");
            AddPage(tabCategory, new TabProductCategory(parent), "ctlCategory");
            AddPage(tabBrand, new TabBrandCategory(parent), "ctlBrand");
        }

        /// <summary>
        /// The control names given here are separate from the page names that SelectTab looks up.
        /// </summary>
        private static void AddPage(TabPage page, UserControl control, string name)
        {
            control.Name = name;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
        }

        /// <summary>
        /// 切换到指定名称的页面
        /// </summary>
        public void SelectTab(string pageName)
        {
            // pageName must match a TabPage Name such as "tabProduct"; for an unknown name the
            // collection indexer returns null.
            tabHolder.SelectedTab = tabHolder.TabPages[pageName];
        }

        private void FrmBasicDataTabHolder_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }
    }
}
