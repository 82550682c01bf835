/*
 * Collects a courier, a starting waybill number and a step for numbering many waybills. Setting
 * Company shows the courier's name and pre-fills the start number saved for its code. BuildNextNo
 * computes each following number, and SaveBeginExpressCode writes the next start into a JSON map
 * in UserSetting, so a later run resumes from it.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jayrock.Json;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 批量填写运单号：从起始单号起，每页按增量递增；记住每个快递公司下一次的起始单号
    /// </summary>
    public partial class DlgAutoFillNo : Form
    {
        private LogisticsCompany company;

        public DlgAutoFillNo()
        {
            InitializeComponent();
        }

        public LogisticsCompany Company
        {
            get { return company; }
            set
            {
                // A null company clears both fields.
                company = value;
                labCompany.Text = value == null ? string.Empty : value.Name;
                txtBeginNo.Text = value == null ? string.Empty : LoadBeginExpressCode(value.Code);
            }
        }

        public string BeginNo
        {
            get { return txtBeginNo.Text.Trim(); }
        }

        public int Increment
        {
            get { return (int)numIncrement.Value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (company == null)
            {
                MessageBox.Show("请先选择快递公司");
                return;
            }
            // Accepts any text ending in a digit, or the full two-letter, nine-digit, two-letter
            // S10 form.
            if (BeginNo.Length == 0 || !Regex.IsMatch(BeginNo, @"\d$|^[A-Z]{2}\d{9}[A-Z]{2}$"))
            {
                MessageBox.Show("请输入以数字结尾的起始单号");
                txtBeginNo.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 下一个运单号。邮政 S10 单号（如 EA123456789CN）递增 8 位序号并重算校验位，
        /// 其他单号递增末尾的数字（保留位数）。
        /// </summary>
        public static string BuildNextNo(string code, string name, string no, int increment)
        {
            Match s10 = Regex.Match(no, @"^([A-Z]{2})(\d{8})\d([A-Z]{2})$");
            if (s10.Success)
            {
                // The old check digit is dropped, and the 8-digit serial wraps, so 99999999 + 1
                // gives 00000000.
                string serial = ((long.Parse(s10.Groups[2].Value) + increment) % 100000000).ToString("D8");
                int[] weights = { 8, 6, 4, 2, 3, 5, 9, 7 };
                int sum = 0;
                for (int i = 0; i < 8; i++)
                {
                    sum += (serial[i] - '0') * weights[i];
                }
                // Example: EA123456770CN with increment 1 gives serial 12345678, which weighs to
                // 204; 204 % 11 = 6, so the check digit is 5 and the result is EA123456785CN.
                int check = 11 - sum % 11;
                // A remainder of 1 gives 10, mapped to 0; a remainder of 0 gives 11, mapped to 5.
                if (check == 10)
                {
                    check = 0;
                }
                else if (check == 11)
                {
                    check = 5;
                }
                return s10.Groups[1].Value + serial + check + s10.Groups[3].Value;
            }
            // The lazy prefix lets the digit group take every trailing digit. A number that does
            // not end in a digit is returned unchanged.
            Match m = Regex.Match(no, @"^(.*?)(\d+)$");
            if (!m.Success)
            {
                return no;
            }
            string digits = m.Groups[2].Value;
            // 超出 18 位的数字只递增末尾 18 位
            string head = digits.Length > 18 ? digits.Substring(0, digits.Length - 18) : string.Empty;
            string tail = digits.Substring(head.Length);
            // PadLeft keeps leading zeros but never shortens the result: SF0099 + 2 gives SF0101,
            // while 99 + 1 gives 100. A carry out of the 18-digit tail lengthens the tail instead
            // of reaching head.
            string next = (decimal.Parse(tail) + increment).ToString().PadLeft(tail.Length, '0');
            return m.Groups[1].Value + head + next;
        }

        /// <summary>
        /// 保存该快递公司下次的起始单号（UserSetting.BeginExpressCode 为 {公司编码: 单号} 的 JSON）
        /// </summary>
        public static void SaveBeginExpressCode(string code, string no)
        {
            JsonObject o = ParseBeginExpressCode();
            // Put replaces any earlier number for the same code, and the whole map is written
            // back.
            o.Put(code, no);
            UserSetting.BeginExpressCode = o.ToString();
            UserSetting.SaveSettingValue("BeginExpressCode", UserSetting.BeginExpressCode);
        }

        private static string LoadBeginExpressCode(string code)
        {
            JsonObject o = ParseBeginExpressCode();
            // An unknown code gives an empty string.
            return o.Contains(code) ? o[code].ToString() : string.Empty;
        }

        private static JsonObject ParseBeginExpressCode()
        {
            JsonObject o = new JsonObject();
            if (!string.IsNullOrEmpty(UserSetting.BeginExpressCode))
            {
                try
                {
                    o.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.BeginExpressCode)));
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // An empty or unreadable setting yields an empty map after logging, so the
                    // next save overwrites it.
                    o = new JsonObject();
                }
            }
            return o;
        }
    }
}
