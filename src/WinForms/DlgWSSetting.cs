using System;
using System.Windows.Forms;
using WSHelper.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 微商打单设置：默认寄件人、商品关键词、自动填写寄件人（保存在 Data\wshelper.confing）。
    /// </summary>
    public partial class DlgWSSetting : Form
    {
        public DlgWSSetting()
        {
            InitializeComponent();
        }

        private void DlgWSSetting_Load(object sender, EventArgs e)
        {
            Sender s = WSHelper.UserSetting.Sender;
            txtSenderName.Text = s.Name;
            txtSenderMobile.Text = s.Mobile;
            txtSenderTel.Text = s.Tel;
            txtSenderCompany.Text = s.Company;
            txtSenderProvince.Text = s.Province;
            txtSenderCity.Text = s.City;
            txtSenderTown.Text = s.Town;
            txtSenderAddress.Text = s.Address;
            txtSenderPostCode.Text = s.PostCode;
            txtWareKeywords.Text = WSHelper.UserSetting.WareKeywords;
            chkAutoFill.Checked = WSHelper.UserSetting.AutoFill;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Sender s = new Sender();
            s.Name = txtSenderName.Text.Trim();
            s.Mobile = txtSenderMobile.Text.Trim();
            s.Tel = txtSenderTel.Text.Trim();
            s.Company = txtSenderCompany.Text.Trim();
            s.Province = txtSenderProvince.Text.Trim();
            s.City = txtSenderCity.Text.Trim();
            s.Town = txtSenderTown.Text.Trim();
            s.Address = txtSenderAddress.Text.Trim();
            s.PostCode = txtSenderPostCode.Text.Trim();
            WSHelper.UserSetting.Sender = s;
            WSHelper.UserSetting.WareKeywords = txtWareKeywords.Text.Trim().Replace("，", ",");
            WSHelper.UserSetting.AutoFill = chkAutoFill.Checked;
            WSHelper.UserSetting.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
