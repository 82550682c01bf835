/*
 * Home page shown as an MDI child of Main, with links to the main business windows and static
 * helpers that open each window inside Main. Every helper goes through ShowChild, which brings an
 * existing live child of the requested type to the front (optionally filtered by a predicate) or
 * creates a new one, and maximizes it. The product, component, category and brand pages share one
 * FrmBasicDataTabHolder and differ only in the tab that gets selected.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 首页（Main 的 MDI 子窗体），以及打开各业务窗体的入口：每种窗体只开一个，再次打开时提到前面
    /// </summary>
    public partial class Welcome : Form
    {
        private Main parent;

        public Welcome(Main parent)
        {
            this.parent = parent;
            InitializeComponent();
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Picks the window to open by which link label raised the click.
            if (sender == linkProducts) ShowFrmProducts(parent);
            else if (sender == linkCompanys) ShowFrmCompanys(parent);
            else if (sender == linkStocktake) ShowFrmStocktake(parent);
            else if (sender == linkStockForm) ShowFrmStockForm(parent);
            else if (sender == linkStockStats) ShowFrmStockStats(parent);
            else if (sender == linkSaleProfit) ShowFrmSaleProfit(parent);
        }

        /// <summary>
        /// 已打开的同类窗体（match 为 null 时任一个）提到前面，否则新建为 main 的 MDI 子窗体并最大化
        /// </summary>
        private static T ShowChild<T>(Main main, Func<T> create, Predicate<T> match = null) where T : Form
        {
            // The first matching child wins, so at most one window of each kind (per predicate) is
            // reused.
            foreach (Form child in main.MdiChildren)
            {
                T frm = child as T;
                // A child that is already disposed is skipped, so a fresh window is created in its
                // place.
                if (frm != null && !frm.IsDisposed && (match == null || match(frm)))
                {
                    frm.Activate();
                    frm.WindowState = FormWindowState.Maximized;
                    return frm;
                }
            }
            T form = create();
            // MdiParent must be set before Show so the form opens inside Main rather than as a
            // top-level window.
            form.MdiParent = main;
            form.Show();
            form.WindowState = FormWindowState.Maximized;
            return form;
        }

        private static void ShowBasicData(Main main, string page)
        {
            // SelectTab runs on the reused or the new holder alike, so ShowFrmBrands on an open
            // holder just switches it to the brand tab.
            ShowChild(main, () => new FrmBasicDataTabHolder(main)).SelectTab(page);
        }

        public static void ShowFrmProducts(Main main)
        {
            ShowBasicData(main, "tabProduct");
        }

        public static void ShowFrmComponents(Main main)
        {
            ShowBasicData(main, "tabComponent");
        }

        public static void ShowFrmCategory(Main main)
        {
            ShowBasicData(main, "tabCategory");
        }

        public static void ShowFrmBrands(Main main)
        {
            ShowBasicData(main, "tabBrand");
        }

        public static void ShowFrmCompanys(Main main)
        {
            ShowChild(main, () => new FrmCompany(main));
        }

        public static void ShowFrmCustomAreas(Main main)
        {
            ShowChild(main, () => new FrmCustomAreas(main));
        }

        public static void ShowFrmWareHouse(Main main)
        {
            ShowChild(main, () => new FrmWareHouse(main));
        }

        public static void ShowFrmUsers(Main main)
        {
            ShowChild(main, () => new FrmUsers(main));
        }

        public static void ShowFrmUserLog(Main main)
        {
            ShowChild(main, () => new FrmUserLog(main));
        }

        /// <summary>
        /// 全部单据
        /// </summary>
        public static void ShowFrmStockForm(Main main)
        {
            ShowFrmStockForm(main, null);
        }

        /// <summary>
        /// 经手人为 userId 的单据（我的单据），null 为全部单据
        /// </summary>
        public static void ShowFrmStockForm(Main main, string userId)
        {
            // Matching on operatorId keeps the full list and each user's list in separate windows:
            // with a null-user window open, asking for user "u1" finds no match and creates a
            // second one.
            FrmStockForm frm = ShowChild(main, () => new FrmStockForm(main, -1, userId), f => f.operatorId == userId);
            if (userId != null)
            {
                // The title is set whether the window was reused or just created.
                frm.Text = "我的单据";
            }
        }

        public static void ShowFrmStocktake(Main main)
        {
            ShowChild(main, () => new FrmStocktake(main));
        }

        public static void ShowFrmStockStats(Main main)
        {
            ShowChild(main, () => new FrmStockStats(main));
        }

        public static void ShowFrmSaleProfit(Main main)
        {
            ShowChild(main, () => new FrmSaleProfit(main));
        }

        public static void ShowFrmSynctotaobao(Main main)
        {
            ShowChild(main, () => new FrmSynctotaobao(main));
        }

        public static void ShowFrmExpressTemplate(Main main)
        {
            ShowChild(main, () => new FrmExpressTemplate(main));
        }

        public static void ShowFrmDeliveryTemplate(Main main)
        {
            ShowChild(main, () => new FrmDeliveryTemplate(main));
        }

        public static void ShowFrmImportTaobaoOrder(Main main)
        {
            ShowChild(main, () => new FrmImportTaobaoOrder(main));
        }

        public static void ShowFrmWSHelper(Main main)
        {
            ShowChild(main, () => new FrmWSHelper(main));
        }
    }
}
