/*
 * Edits sender details in a two-column grid. Load adds one row per entry of the fields table,
 * taking each value from SenderInfo when present. OK reads the rows back by the same index into a
 * new JsonObject and checks the required fields. Only then does it replace SenderInfo.
 */
using System;
using System.Windows.Forms;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 顺丰面单的寄件人地址，键名同微商寄件人（Name、Mobile、Tel、Company、Province、City、Town、Address、PostCode）。
    /// </summary>
    public partial class DlgSFSender : Form
    {
        /// <summary>
        /// Row order follows this table, and the OK handler relies on row i matching entry i.
        /// </summary>
        private static readonly string[][] fields = new string[][] {
            new string[] { "Name", "寄件人" }, new string[] { "Mobile", "手机" }, new string[] { "Tel", "电话" },
            new string[] { "Company", "单位" }, new string[] { "Province", "省" }, new string[] { "City", "市" },
            new string[] { "Town", "区县" }, new string[] { "Address", "详细地址" }, new string[] { "PostCode", "邮编" } };

        public JsonObject SenderInfo { get; set; }

        public DlgSFSender()
        {
            InitializeComponent();
        }

        private void DlgSFSender_Load(object sender, EventArgs e)
        {
            foreach (string[] field in fields)
            {
                object value = SenderInfo != null && SenderInfo.Contains(field[0]) ? SenderInfo[field[0]] : null;
                grdSender.Rows.Add(field[1], Convert.ToString(value));
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            grdSender.EndEdit();
            JsonObject info = new JsonObject();
            for (int i = 0; i < fields.Length; i++)
            {
                info.Put(fields[i][0], Convert.ToString(grdSender.Rows[i].Cells[1].Value).Trim());
            }
            // Because && binds tighter than ||, this fails when Name, Province, City or Address is
            // empty, or when Mobile and Tel are both empty. For example, a Tel alone with Mobile
            // empty passes.
            if (((string)info["Name"]).Length == 0 || ((string)info["Mobile"]).Length == 0 && ((string)info["Tel"]).Length == 0
                || ((string)info["Province"]).Length == 0 || ((string)info["City"]).Length == 0 || ((string)info["Address"]).Length == 0)
            {
                MessageBox.Show("请填写寄件人、手机或电话、省、市和详细地址");
                return;
            }
            SenderInfo = info;
            DialogResult = DialogResult.OK;
        }
    }
}
