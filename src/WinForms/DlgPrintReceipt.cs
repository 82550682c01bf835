/*
 * Dialog that collects a receipt title and a printer before receipts are printed. The caller sets
 * Shop before showing it, because Load reads Shop. Load fills the title and printer list from
 * saved settings. Print or Preview go through Finish, which saves both choices and closes with OK
 * or Yes. The cancel button closes with Cancel and saves nothing.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 打印发货单前选择标题和打印机：打印返回 OK，预览返回 Yes
    /// </summary>
    public partial class DlgPrintReceipt : Form
    {
        public DlgPrintReceipt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 店铺（没有设置发货单标题时用店铺名作标题）
        /// </summary>
        public string Shop { get; set; }

        public int TotalCount
        {
            set { labCount.Text = "共 " + value + " 张发货单"; }
        }

        public string Title
        {
            get { return txtTitle.Text.Trim(); }
        }

        public string PrinterName
        {
            // Null when no printer is selected, which lets Finish avoid overwriting the saved
            // printer.
            get { return lstPrinter.SelectedItem == null ? null : lstPrinter.SelectedItem.ToString(); }
        }

        private void DlgPrintReceipt_Load(object sender, EventArgs e)
        {
            // An empty saved title falls back to the shop name plus the receipt suffix, so a null
            // Shop yields just the suffix.
            txtTitle.Text = string.IsNullOrEmpty(UserSetting.ReceiptFormTitle) ? Shop + "发货单" : UserSetting.ReceiptFormTitle;
            string defaultPrint = UserSetting.DefaultReceiptPrinter;
            if (defaultPrint.Length <= 0)
            {
                // With no saved printer, the system default printer of a fresh PrintDocument is
                // preselected instead.
                defaultPrint = new PrintDocument().PrinterSettings.PrinterName;
            }
            try
            {
                foreach (string pn in PrinterSettings.InstalledPrinters)
                {
                    lstPrinter.Items.Add(pn);
                    if (pn.Equals(defaultPrint))
                    {
                        lstPrinter.SelectedIndex = lstPrinter.Items.Count - 1;
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                return;
            }
            Finish(DialogResult.OK);
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            Finish(DialogResult.Yes);
        }

        // 记住标题和打印机
        private void Finish(DialogResult result)
        {
            // The title is saved even when empty, which makes the next Load fall back to the shop
            // name again.
            UserSetting.ReceiptFormTitle = Title;
            UserSetting.SaveSettingValue("ReceiptFormTitle", UserSetting.ReceiptFormTitle);
            if (PrinterName != null)
            {
                UserSetting.DefaultReceiptPrinter = PrinterName;
                UserSetting.SaveSettingValue("DefaultReceiptPrinter", UserSetting.DefaultReceiptPrinter);
            }
            DialogResult = result;
        }
    }
}
