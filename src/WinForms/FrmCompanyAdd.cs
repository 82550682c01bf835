/*
 * Collects a new customer or supplier from the inherited form's fields and checks that a name was
 * entered. It then builds a Company and posts its JSON to the server's CompanyService Create
 * action on a BackgroundWorker. The Company is stored in the base Company property before the
 * request, and the completion handler sets its CompanyId from the response body. It then appends
 * the Company to AppCache.CompanyList when that cache is loaded and asks the parent FrmCompany to
 * rebind the list matching Type. Callers set Title and Type, and may pre-fill fields, before
 * showing the form.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新增客户/供应商：调用者可预先填入名称、联系人、地址、电话；保存（CompanyService.Create，返回新编号）后加入缓存
    /// </summary>
    public class FrmCompanyAdd : FrmCompanyBasic
    {
        /// <summary>
        /// Owning list form that is rebound after a successful save; it may be null, and then no
        /// list is refreshed.
        /// </summary>
        private FrmCompany parent;

        /// <summary>
        /// Title is copied to the caption in Load rather than here, so a caller may set it after
        /// construction but before showing the form.
        /// </summary>
        public FrmCompanyAdd(FrmCompany parentForm)
        {
            parent = parentForm;
            this.Name = "FrmCompanyAdd";
            this.Load += new EventHandler(this.FrmCompanyAdd_Load);
        }

        /// <summary>
        /// These properties read and write the text boxes directly. The base constructor has
        /// already created those boxes, so a caller can pre-fill them before showing the form. On
        /// save, Province, City and District are merged into Company.Address, and Mobile and
        /// Telephone into Company.Telphone.
        /// </summary>
        public string FullName
        {
            get { return txtFullName.Text; }
            set { txtFullName.Text = value; }
        }

        public string ContactName
        {
            get { return txtContact.Text; }
            set { txtContact.Text = value; }
        }

        public string Province
        {
            get { return txtProvince.Text; }
            set { txtProvince.Text = value; }
        }

        public string City
        {
            get { return txtCity.Text; }
            set { txtCity.Text = value; }
        }

        public string District
        {
            get { return txtDistrict.Text; }
            set { txtDistrict.Text = value; }
        }

        public string Address
        {
            get { return txtAddress.Text; }
            set { txtAddress.Text = value; }
        }

        public string Mobile
        {
            get { return txtMobile.Text; }
            set { txtMobile.Text = value; }
        }

        public string Telephone
        {
            get { return txtTelephone.Text; }
            set { txtTelephone.Text = value; }
        }

        private void FrmCompanyAdd_Load(object sender, EventArgs e)
        {
            this.Text = Title;
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // An empty name stops here with a tooltip, before the wait indicator is shown, so
            // there is nothing to cancel.
            if (txtFullName.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtFullName, "请输入名称", true);
                return;
            }
            Utility.ShowWait(this, null);
            Company company = new Company();
            company.OrganId = Utility.Ticket.OrganId;
            company.Type = Type;
            company.FullName = txtFullName.Text;
            company.ShortName = string.Empty;
            // Address parts are joined with spaces by MergeAddress; both phone numbers are
            // trimmed, then joined as telephone,mobile by MergePhone.
            company.Address = MergeAddress(txtProvince.Text, txtCity.Text, txtDistrict.Text, txtAddress.Text);
            company.Telphone = MergePhone(txtTelephone.Text.Trim(), txtMobile.Text.Trim());
            company.FAX = txtFax.Text;
            company.Contact = txtContact.Text;
            company.ZipCode = txtZipCode.Text;
            company.Email = txtEmail.Text;
            company.Bank = cmbBank.Text;
            company.BankAccount = txtBankAccount.Text;
            company.Note = txtNote.Text;
            // Kept on the form so the completion handler can set the id the server returns on this
            // same object.
            Company = company;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(company.ToJSONString());
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread, so it touches no controls; the response body and
            // status code go back through e.Result.
            MyWebClient http = new MyWebClient();
            http.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "CompanyService");
            param.Add("action", "Create");
            param.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = http.Post(Utility.GetHttpServerAddress(), param);
            result.Status = http.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; then nothing is
            // updated.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            // An exception thrown in DoWork arrives as e.Error, and reading e.Result would rethrow
            // it, so this check comes first.
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message);
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            // A 200 response can still carry an error; when ParseError finds none, the body is
            // taken as the new company id.
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            Company.CompanyId = result.Text;
            // The cache is only appended to when it is already loaded; an unloaded cache stays
            // null.
            if (AppCache.CompanyList != null)
            {
                AppCache.CompanyList.Add(Company);
            }
            if (parent != null)
            {
                // Type 1 is a customer, so the consumer list is rebound; any other value rebinds
                // the supplier list.
                if (Type == 1)
                {
                    parent.BindConsumerList();
                }
                else
                {
                    parent.BindSupplierList();
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
