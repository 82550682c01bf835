/*
 * The caller sets ProductId, Stock and Cost, then shows the dialog. Editing the cost updates the
 * displayed stock value. OK posts the product id and new cost to the HTTP server on a background
 * worker. The dialog closes with OK only when the server returns HTTP 200 and its reply holds no
 * error.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 重设产品的成本均价（ProductService.ResetCost：产品编号、新成本）
    /// </summary>
    public partial class DlgSetCost : Form
    {
        /// <summary>
        /// Kept because Stock has no getter and the label holds formatted text, while the stock
        /// value calculation needs the number.
        /// </summary>
        private double stock;

        public DlgSetCost()
        {
            InitializeComponent();
        }

        public int ProductId { get; set; }

        public double Cost
        {
            get { return Utility.ParseDouble(txtCost.Text); }
            set
            {
                // Setting the text fires TextChanged, which computes the stock value from the
                // stored stock. So set Stock before Cost, or the label is computed with a stock of
                // 0.
                labOldCost.Text = value.ToString();
                txtCost.Text = value.ToString();
            }
        }

        /// <summary>
        /// 当前库存，用于显示库存金额
        /// </summary>
        public double Stock
        {
            set
            {
                stock = value;
                labStock.Text = value.ToString("0.###");
            }
        }

        private void txtCost_TextChanged(object sender, EventArgs e)
        {
            // For example, stock 12 and cost 2.5 show "30". Input that fails validation clears the
            // label.
            labMoney.Text = txtCost.Validate(false) ? (stock * Cost).ToString("0.##") : string.Empty;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Empty input is rejected explicitly before validation; focus returns to the box.
            if (txtCost.Text.Length <= 0 || !txtCost.Validate(true))
            {
                txtCost.Focus();
                return;
            }
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // Values travel as strings, with Cost re-parsed from the text box.
            worker.RunWorkerAsync(new string[] { ProductId.ToString(), Cost.ToString() });
        }

        /// <summary>
        /// Runs off the UI thread, so it only builds the form post and stores the reply with its
        /// status.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = (string[])e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "ProductService");
            pars.Add("action", "ResetCost");
            pars.Add("param1", args[0]);
            pars.Add("param2", args[1]);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skipped when the form was closed while the request was running.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            // A non-OK HTTP status is reported before the body is parsed. On any error the dialog
            // stays open for another try.
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
