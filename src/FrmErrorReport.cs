/*
 * Shows an exception's full text in a form and can post it to the server. Setting Exp stores the
 * exception and fills the detail box. The Send button passes the stored exception's text to the
 * static SendErrorReport, which posts it as a SecurityService/SendErrorReport form. Both buttons
 * close the form.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Shows an unhandled exception and lets the user send it to the server.
    /// </summary>
    public partial class FrmErrorReport : Form
    {
        private Exception exp;

        public Exception Exp
        {
            set
            {
                exp = value;
                // A null value clears the box instead of throwing.
                txtDetail.Text = value == null ? string.Empty : value.ToString();
            }
        }

        public FrmErrorReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Posts the report text to the server (SecurityService.SendErrorReport). A failure to send
        /// is only logged.
        /// </summary>
        public static void SendErrorReport(string report)
        {
            try
            {
                MyWebClient client = new MyWebClient();
                client.Encoding = Encoding.UTF8;
                NameValueCollection posts = new NameValueCollection();
                // The service and action fields pick the server handler, and param1 carries its
                // single argument, the report text.
                posts.Add("service", "SecurityService");
                posts.Add("action", "SendErrorReport");
                posts.Add("param1", report);
                client.Post(Utility.GetHttpServerAddress(), posts);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (exp != null)
            {
                // The text is rebuilt from the stored exception, so the text box contents are
                // never what gets sent.
                SendErrorReport(exp.ToString());
            }
            // With no exception set, Send only closes the form.
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
