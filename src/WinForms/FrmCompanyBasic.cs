/*
 * Base form for customer and supplier details, holding the edited Company, its Type and the
 * caption Title. Its static helpers pack the separate address and phone fields into the single
 * Company.Address and Company.Telphone strings and split them back apart. Subclasses supply the
 * save logic by overriding btnOK_Click.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 客户/供应商资料窗体基类。地址按“省 市 区 详细地址”以空格分隔保存在 Company.Address，
    /// 电话按“固话,手机”以逗号分隔保存在 Company.Telphone。
    /// </summary>
    public partial class FrmCompanyBasic : Form
    {
        public FrmCompanyBasic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 编辑的对象（新增时为保存后的对象）
        /// </summary>
        public Company Company { get; set; }

        /// <summary>
        /// 1 客户，2 供应商
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 拆分地址，返回 省、市、区、详细地址 四项；不是合并格式的地址整体作为详细地址
        /// </summary>
        public static string[] SplitAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return new string[] { "", "", "", "" };
            }
            // A count of 4 stops splitting after the third space, so spaces inside the detailed
            // address stay in the last item: "P C D 12 Main Rd" gives P, C, D and "12 Main Rd".
            string[] parts = address.Split(new char[] { ' ' }, 4);
            if (parts.Length == 4)
            {
                return parts;
            }
            // Fewer than three spaces means the text is not in merged form, so all of it becomes
            // the detailed address.
            return new string[] { "", "", "", address };
        }

        /// <summary>
        /// 合并地址；省市区都为空时只保存详细地址
        /// </summary>
        public static string MergeAddress(string province, string city, string district, string address)
        {
            if (string.IsNullOrEmpty(province) && string.IsNullOrEmpty(city) && string.IsNullOrEmpty(district))
            {
                return address;
            }
            // Empty parts keep their slots, so city "C" with address "x" and nothing else gives "
            // C  x", which splits back into "", "C", "", "x".
            return province + " " + city + " " + district + " " + address;
        }

        /// <summary>
        /// 拆分电话，返回 固话、手机 两项；没有逗号时按是否手机号码归入其中一项
        /// </summary>
        public static string[] SplitPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return new string[] { "", "" };
            }
            int index = phone.IndexOf(',');
            if (index >= 0)
            {
                // Splits at the first comma only: ",123" gives an empty telephone and mobile
                // "123".
                return new string[] { phone.Substring(0, index), phone.Substring(index + 1) };
            }
            // Without a comma, the number is matched against the shared mobile pattern to decide
            // which slot it fills.
            if (Regex.IsMatch(phone, FormatTextBox.matchExpSet["mobile"]))
            {
                return new string[] { "", phone };
            }
            return new string[] { phone, "" };
        }

        /// <summary>
        /// 合并电话；没有手机号码时只保存固话
        /// </summary>
        public static string MergePhone(string telephone, string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                return telephone;
            }
            return telephone + "," + mobile;
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
