/*
 * Shows a modal notice and, as the form loads, reports on a background thread that the notice was
 * shown, sending the carrier code plus one or two account fields read from that carrier's stored
 * JSON option. CpCode must be set before the form is shown, because Load reads it once to build
 * that report text. The OK button closes the dialog and, if the checkbox is ticked, turns off the
 * AskForceWLB user setting and saves it. The link opens a fixed web page.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Web.Services;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 电子面单通知
    /// </summary>
    public partial class DlgAskCaiNiaoPrint1 : Form
    {
        /// <summary>
        /// Carrier code that selects which stored option Load reads; a change after Load has no
        /// effect on the report already sent.
        /// </summary>
        public string CpCode
        {
            get { return this.cpCode; }
            set { this.cpCode = value; }
        }

        /// <summary>
        /// Starts empty, so an unset code falls to the default case and the report carries an empty
        /// description.
        /// </summary>
        private string cpCode = string.Empty;

        public DlgAskCaiNiaoPrint1()
        {
            InitializeComponent();
        }

        private void DlgAskCaiNiaoPrint1_Load(object sender, EventArgs e)
        {
            // The setting defaults to "0" when absent; only the exact string "1" hides the
            // checkbox, so in that mode the user cannot opt out of the notice.
            bool forcewlb = AppCache.GetSystemSettingValue("ForceCaiNiao", "0").Equals("1");
            if (forcewlb)
            {
                this.chkAskForceWLB.Visible = false;
            }

            // A new worker per load, not kept in a field; no completion handler is attached, so
            // the report's result is never read and the dialog never waits for it.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            // Starts as the bare code, and each case appends fields. Example: code "YUNDA" with
            // option {"PartnerId":"123"} gives "YUNDA:PartnerId=123".
            string userDes = cpCode;
            switch (this.CpCode)
            {
                case "YUNDA":
                    if (!string.IsNullOrEmpty(UserSetting.YundaELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        // The append comes after the parse, so malformed JSON is only logged and
                        // the bare code is still reported.
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.YundaELogisticsOption)));
                            if (jo.Contains("PartnerId"))
                            {
                                userDes = userDes + ":PartnerId=" + jo["PartnerId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "SF":
                    if (!string.IsNullOrEmpty(UserSetting.SFELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.SFELogisticsOption)));
                            if (jo.Contains("PartnerId"))
                            {
                                userDes = userDes + ":PartnerId=" + jo["PartnerId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "YTO":
                    if (!string.IsNullOrEmpty(UserSetting.YTOELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.YTOELogisticsOption)));
                            if (jo.Contains("ClientId"))
                            {
                                userDes = userDes + ":ClientId=" + jo["ClientId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "STO":
                    if (!string.IsNullOrEmpty(UserSetting.STOELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.STOELogisticsOption)));
                            // STO appends two fields, SiteName after a colon and CusName after a
                            // comma, giving "STO:SiteName=A,CusName=B". If only CusName exists,
                            // the text is "STO,CusName=B".
                            if (jo.Contains("SiteName"))
                            {
                                userDes = userDes + ":SiteName=" + jo["SiteName"].ToString();
                            }
                            if (jo.Contains("CusName"))
                            {
                                userDes = userDes + ",CusName=" + jo["CusName"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "HTKY":
                    if (!string.IsNullOrEmpty(UserSetting.HTKYELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.HTKYELogisticsOption)));
                            // The key is matched exactly as written, so an option that stores the
                            // field under another spelling adds nothing.
                            if (jo.Contains("ParternId"))
                            {
                                userDes = userDes + ":ParternId=" + jo["ParternId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "UC":
                    if (!string.IsNullOrEmpty(UserSetting.UCELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.UCELogisticsOption)));
                            if (jo.Contains("CustomerId"))
                            {
                                userDes = userDes + ":CustomerId=" + jo["CustomerId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case "ZTO":
                    if (!string.IsNullOrEmpty(UserSetting.ZTOELogisticsOption))
                    {
                        JsonObject jo = new JsonObject();
                        try
                        {
                            jo.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.ZTOELogisticsOption)));
                            if (jo.Contains("PartnerId"))
                            {
                                userDes = userDes + ":ParternId=" + jo["PartnerId"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    break;
                // Any other code, including the empty default, is reported unchanged.
                default:
                    break;
            }
            // The five values go to ReportUserLog in array order through DoWork's args[0] to
            // args[4], so adding or reordering entries here changes which parameter each lands in.
            worker.RunWorkerAsync(new string[] { "14", "订单管理", "140302", "非菜鸟电子面单", userDes });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only a ticked box changes anything; unticked leaves the stored setting as it was.
            if (this.chkAskForceWLB.Checked)
            {
                // Sets the in-memory flag and persists it under the key "AskForceWLB", so both the
                // current session and later runs see false.
                UserSetting.AskForceWLB = false;
                UserSetting.SaveSettingValue("AskForceWLB", false);
            }
            // Assigning DialogResult on a form shown with ShowDialog closes it and returns OK to
            // the caller.
            DialogResult = DialogResult.OK;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("http://open.taobao.com/support/announcement_detail.htm?&id=24981");
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is always the five-element array built in Load; anything shorter would
            // make the indexing throw on the worker thread.
            string[] args = e.Argument as string[];
            // BackgroundWorker captures an exception thrown here into the completion event's
            // Error, and with no handler attached, such a failure goes unseen by the UI.
            e.Result = Utility.ReportUserLog(args[0], args[1], args[2], args[3], args[4]);
        }
    }
}
