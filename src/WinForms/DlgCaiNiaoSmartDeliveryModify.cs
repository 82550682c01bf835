/*
 * Modal dialog that lets the user move an existing waybill to a different logistics company.
 * Before showing it, the caller sets CompanyCodeList, the current CompanyCode and the ExpressCode
 * to display. On load, the combo box is filled with one Option per code, named through AppCache,
 * and the current company is preselected. OK accepts only a selection that differs from the
 * current company, writes it back into CompanyCode and closes with DialogResult.OK; the caller
 * then reads the new code from CompanyCode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgCaiNiaoSmartDeliveryModify : Form
    {
        /// <summary>
        /// Holds the current company code on entry and the newly chosen code after OK.
        /// </summary>
        private string companyCode;
        private string expressCode;
        private List<string> companyCodeList;
        private TopClient topClient;

        public string CompanyCode
        {
            get { return companyCode; }
            set { companyCode = value; }
        }

        public string ExpressCode
        {
            get { return expressCode; }
            set { expressCode = value; }
        }
        public List<string> CompanyCodeList
        {
            get { return companyCodeList; }
            set { companyCodeList = value; }
        }

        public TopClient TopClient
        {
            get { return topClient; }
            set { topClient = value; }
        }

        public DlgCaiNiaoSmartDeliveryModify()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// CompanyCodeList must be set before the dialog loads, because the foreach throws on a
        /// null list.
        /// </summary>
        private void DlgCaiNiaoSmartDeliveryModify_Load(object sender, EventArgs e)
        {
            foreach (string s in CompanyCodeList)
            {
                Option option = new Option();
                option.Value = s;
                // The second argument false is passed on to AppCache; the returned name becomes
                // the option's display text.
                option.Text = AppCache.GetLogisticsCompanyName(s, false);
                this.cmbCompany.Items.Add(option);
            }
            this.cmbCompany.ValueMember = "Value";
            this.cmbCompany.DisplayMember = "Text";
            this.labExpressCode.Text = this.ExpressCode;
            // Selects the option that matches the current company. If none matches, nothing is
            // selected and OK will ask the user to choose.
            for (int i = 0; i < cmbCompany.Items.Count; i++)
            {
                Option option = cmbCompany.Items[i] as Option;
                if (option.Value.Equals(CompanyCode))
                {
                    cmbCompany.SelectedIndex = i;
                    break;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Stops here when nothing is selected, for example when the list was empty or had no
            // match.
            if (this.cmbCompany.SelectedItem == null)
            {
                MessageBox.Show("请选择物流公司");
                cmbCompany.Focus();
                return;
            }
            Option option = this.cmbCompany.SelectedItem as Option;
            // Choosing the company already in use is rejected, so DialogResult.OK always means the
            // company changed.
            if (option.Value.Equals(this.CompanyCode))
            {
                MessageBox.Show("不能选择相同的物流公司");
                cmbCompany.Focus();
                return;
            }
            // Stores the new code so the caller can read it once the dialog returns.
            this.CompanyCode = option.Value.ToString();            
            // Setting DialogResult on a modal form closes it with that result.
            this.DialogResult = DialogResult.OK;

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog without touching CompanyCode.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
