/*
 * Edits the stored WeChat-shop settings: the Load handler copies the default sender, the ware
 * keywords and the dialog option from WSHelper.UserSetting into the controls. The OK handler
 * builds a new Sender from the trimmed text boxes, writes all three values back, calls Save and
 * closes the dialog with OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 微商打单设置：默认寄件人、商品关键字（逗号分隔）、商品清单是否弹框编辑
    /// </summary>
    public partial class DlgWSSetting : Form
    {
        public DlgWSSetting()
        {
            InitializeComponent();
        }

        private void DlgWSSetting_Load(object sender, EventArgs e)
        {
            WSHelper.Entities.Sender s = WSHelper.UserSetting.Sender;
            txtName.Text = s.Name;
            txtMobile.Text = s.Mobile;
            txtTel.Text = s.Tel;
            txtCompany.Text = s.Company;
            txtProvince.Text = s.Province;
            txtCity.Text = s.City;
            txtTown.Text = s.Town;
            txtAddress.Text = s.Address;
            txtPostCode.Text = s.PostCode;
            txtKeywords.Text = WSHelper.UserSetting.WareKeywords;
            chkWareExplainInDialog.Checked = WSHelper.UserSetting.WareExplainInDialog;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A new Sender replaces the stored one, so a box left empty stores an empty string and
            // does not keep the old value.
            WSHelper.Entities.Sender s = new WSHelper.Entities.Sender();
            s.Name = txtName.Text.Trim();
            s.Mobile = txtMobile.Text.Trim();
            s.Tel = txtTel.Text.Trim();
            s.Company = txtCompany.Text.Trim();
            s.Province = txtProvince.Text.Trim();
            s.City = txtCity.Text.Trim();
            s.Town = txtTown.Text.Trim();
            s.Address = txtAddress.Text.Trim();
            s.PostCode = txtPostCode.Text.Trim();
            WSHelper.UserSetting.Sender = s;
            // 关键字用英文逗号分隔，中文逗号一并换掉
            WSHelper.UserSetting.WareKeywords = txtKeywords.Text.Trim().Replace("，", ",");
            WSHelper.UserSetting.WareExplainInDialog = chkWareExplainInDialog.Checked;
            // Save comes after all three assignments, so it persists the values entered in this
            // form.
            WSHelper.UserSetting.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
