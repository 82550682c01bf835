/*
 * Edit form for a company record. On load it copies the inherited Company fields into the inputs,
 * splitting the phone and address into parts. On OK it checks the name, writes the inputs back by
 * merging those parts, and posts Company as JSON in a CompanyService Modify request on a
 * BackgroundWorker. When the worker finishes, a successful reply refreshes the parent's consumer
 * or supplier list, chosen by Type, and closes the dialog with OK; any failure is shown as an
 * error.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using System.Collections.Specialized;
using System.Net;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmCompanyEdit : FrmCompanyBasic
    {
        /// <summary>
        /// Owning list form, set only by the one-argument constructor; the success path of the
        /// completion handler calls into it.
        /// </summary>
        private FrmCompany parent;

        public FrmCompanyEdit()
        {
            InitializeComponent();
        }
        public FrmCompanyEdit(FrmCompany parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }

        private void bindData()
        {
            this.txtFullName.Text = Company.FullName;
            // Index 0 fills the landline box and index 1 the mobile box; btnOK_Click rebuilds the
            // stored value with MergePhone.
            string[] tel = FrmCompanyBasic.SplitPhone(Company.Telphone);
            this.txtTelephone.Text = tel[0];
            this.txtMobile.Text = tel[1];
            this.txtFax.Text = Company.FAX;
            // The parts are read as province, city, district and street, the same order
            // MergeAddress takes on save.
            string[] address = FrmCompanyBasic.SplitAddress(Company.Address);
            this.txtProvince.Text = address[0];
            this.txtCity.Text = address[1];
            this.txtDistrict.Text = address[2];
            this.txtAddress.Text = address[3];
            this.txtZipCode.Text = Company.ZipCode;
            this.txtContact.Text = Company.Contact;
            this.cmbBank.Text = Company.Bank;
            this.txtBankAccount.Text = Company.BankAccount;
            this.txtEmail.Text = Company.Email;
            this.txtNote.Text = Company.Note;
        }

        private bool checkData()
        {
            // Only the full name is required; an empty name shows a tooltip on that box and stops
            // the save.
            if (this.txtFullName.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtFullName, "请输入名称", true);
                return false;
            }
            return true;
        }

        private void FrmCompanyEdit_Load(object sender, EventArgs e)
        {
            this.Text = Title;
            bindData();
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (!checkData())
                return;
            // The wait indicator stays up until the completion handler calls CancelWait.
            Utility.ShowWait(this, null);

            // Company is updated in place before the request, so it keeps the edited values even
            // if the server rejects them.
            Company.FullName = this.txtFullName.Text;
            Company.Address = FrmCompanyBasic.MergeAddress(this.txtProvince.Text, this.txtCity.Text, this.txtDistrict.Text, this.txtAddress.Text);
            Company.Telphone = FrmCompanyBasic.MergePhone(this.txtTelephone.Text.Trim(), this.txtMobile.Text.Trim());
            Company.FAX = this.txtFax.Text;
            Company.Contact = this.txtContact.Text;
            Company.ZipCode = this.txtZipCode.Text;
            Company.Email = this.txtEmail.Text;
            Company.Bank = this.cmbBank.Text;
            Company.BankAccount = this.txtBankAccount.Text;
            Company.Note = this.txtNote.Text;

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += requestListWorker_DoWork;
            requestWorker.RunWorkerCompleted += requestListWorker_RunWorkerCompleted;
            // The JSON string becomes the worker argument, read back in DoWork as e.Argument.
            requestWorker.RunWorkerAsync(Company.ToJSONString());
        }

        /// <summary>
        /// Runs on a worker thread, so it reads no controls; it packs the response body and HTTP
        /// status into a ResponseResult for the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient http = new MyWebClient();
            http.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "CompanyService");
            param.Add("action", "Modify");
            param.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = http.Post(Utility.GetHttpServerAddress(), param);
            result.Status=http.StatusCode;
            http = null;
            e.Result = result;
        }
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran.
            if (this.IsDisposed) return;


            Utility.CancelWait(this);
            // An exception thrown in DoWork arrives here, and the handler returns before reading
            // e.Result.
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message);
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {//没有错误
                // A 200 reply can still carry an error; a null from ParseError means the body
                // holds none.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Type 1 refreshes the consumer list; any other value refreshes the supplier
                    // list.
                    if (Type == 1)
                    {
                        parent.BindConsumerList();
                    }
                    else
                    {
                        parent.BindSupplierList();
                    }
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else//请求错误
            {
                // For any non-OK status, the error is built from the status code alone.
                Utility.ShowError(Utility.ParseError(result.Status));
            }

        }

    }
}
