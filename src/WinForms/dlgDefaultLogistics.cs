/*
 * Modal dialog where the user picks how a default logistics company is chosen: one fixed company,
 * a lookup by area, or none, plus two checkboxes. On load it restores the choice from the JSON in
 * UserSetting.DefaultLogisticsOption. If AppCache has no area map yet, it also fetches one from
 * the server on a BackgroundWorker without blocking the form. On OK it validates the choice,
 * writes it back as JSON and saves it, then exposes it through Options, which is null when no
 * default is wanted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Trans;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class dlgDefaultLogistics : Form
    {
        /// <summary>
        /// Set by btnOK_Click to the saved JSON for the fixed or map strategy, or to null for none;
        /// it also stays null when the dialog is cancelled.
        /// </summary>
        private JsonObject options;

        public JsonObject Options
        {
            get { return options; }
            set { options = value; }
        }


        public dlgDefaultLogistics()
        {
            InitializeComponent();
        }
        public dlgDefaultLogistics(List<DataGridViewRow> waitFillRows)
        {
            InitializeComponent();
        }

        private void dlgDefaultLogistics_Load(object sender, EventArgs e)
        {
            // The fetch runs in the background and Load carries on at once, so the map can still
            // be null while the user works the form.
            if (AppCache.AreaLogisticsMap == null)
            {
                LoadAreaLogistics();
            }
            cmbLogistics.DataSource = AppCache.EnableLogisticsCompanyList;
            cmbLogistics.DisplayMember = "name";
            cmbLogistics.ValueMember = "code";

            if (!string.IsNullOrEmpty(UserSetting.DefaultLogisticsOption))
            {
                JsonObject defaultobj = new JsonObject();

                try
                {
                    // Expected shape is {"Type":...,"Value":...,"Buyer":bool,"Memo":bool}; Value
                    // is read only for fixed, and Buyer and Memo only when Type is present.
                    defaultobj.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.DefaultLogisticsOption)));
                    if (defaultobj.Contains("Type"))
                    {
                        string type = defaultobj["Type"].ToString();
                        if ("fixed".Equals(type))
                        {
                            rdoFixed.Checked = true;
                            // Matched against the code column set as ValueMember just above.
                            cmbLogistics.SelectedValue = defaultobj["Value"].ToString();
                        }
                        else if ("map".Equals(type))
                        {
                            rdoMap.Checked = true;
                        }
                        else if ("intelli".Equals(type) || "no".Equals(type))
                        {
                            // intelli is treated like no, so loading and then saving rewrites it
                            // as no.
                            rdoNo.Checked = true;
                        }
                        if (defaultobj.Contains("Buyer"))
                        {
                            // A non-boolean value makes the cast throw; the catch below logs it
                            // and leaves the remaining controls as they are.
                            chkBuyer.Checked = (bool)defaultobj["Buyer"];
                        }
                        if (defaultobj.Contains("Memo"))
                        {
                            chkMemo.Checked = (bool)defaultobj["Memo"];
                        }
                    }
                }
                catch (Exception ce)
                {
                    Utility.WriteLine(ce.ToString());
                }
            }


        }
        public void LoadAreaLogistics()
        {
            Utility.ShowWait(this, null);
            BackgroundWorker requestLoadAreaLogisticsWorker = new BackgroundWorker();
            requestLoadAreaLogisticsWorker.DoWork += new DoWorkEventHandler(requestLoadAreaLogisticsWorker_DoWork);
            requestLoadAreaLogisticsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestLoadAreaLogisticsWorker_RunWorkerCompleted);
            requestLoadAreaLogisticsWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls; it posts the service and action
        /// fields and hands back the body text and HTTP status in a ResponseResult.
        /// </summary>
        private void requestLoadAreaLogisticsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            System.Collections.Specialized.NameValueCollection values =
                new System.Collections.Specialized.NameValueCollection();
            values.Add("service", "ExpressService");
            values.Add("action", "GetAreaLogisticsList");
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), values);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }
        private void requestLoadAreaLogisticsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may close before the request finishes; returning here avoids touching a
            // disposed form.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Only a 200 response whose body parses to no error replaces the cached map.
                    AppCache.AreaLogisticsMap =AreaLogistics.ParseJSONArray(result.Text);
                }
                else
                {
                    Utility.ShowError(error);
                    // Setting DialogResult on a modal form closes it, so a failed fetch ends the
                    // dialog as cancelled.
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                JsonObject obj = new JsonObject();
                string defaultType = GetDefaultType();
                // Keys go in as Type, Value, Buyer, Memo; fixed with code abc and both boxes
                // ticked gives {"Type":"fixed","Value":"abc","Buyer":true,"Memo":true}.
                obj.Put("Type", GetDefaultType());
                if ("fixed".Equals(defaultType))
                {
                    obj.Put("Value", cmbLogistics.SelectedValue);
                }
                obj.Put("Buyer", chkBuyer.Checked);
                obj.Put("Memo", chkMemo.Checked);
                // Kept in memory and persisted under the same key, so the next Load reads it back.
                UserSetting.DefaultLogisticsOption = obj.ToString();
                UserSetting.SaveSettingValue("DefaultLogisticsOption", UserSetting.DefaultLogisticsOption);
                if ("no".Equals(defaultType))
                {
                    this.Options = null;
                }
                else
                {
                    this.Options = obj;
                }
                this.DialogResult = DialogResult.OK;
            }
        }
        /// <summary>
        /// Returning false keeps the dialog open. Fixed needs a selected company, and map needs a
        /// non-empty area map; when the map is empty the user may open dlgAreaLogisticsMap, and an
        /// OK result from it is accepted without counting the map again.
        /// </summary>
        private bool CheckData()
        {
            if (rdoFixed.Checked)
            {
                if (cmbLogistics.SelectedItem == null)
                {
                    MessageBox.Show("请选择默认物流公司");
                    return false;
                }
            }
            else if (rdoMap.Checked)
            {
                if (AppCache.AreaLogisticsMap.Count <= 0)
                {
                    if (Utility.ShowQuestionDialog("尚未设置地区物流关系，请前往设置？"))
                    {
                        dlgAreaLogisticsMap dlgLogisticsMap = new dlgAreaLogisticsMap();
                        if (!dlgLogisticsMap.ShowDialog(this).Equals(DialogResult.OK))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Falls through to no when neither fixed nor map is checked, which covers rdoNo.
        /// </summary>
        private string GetDefaultType()
        {
            if (rdoFixed.Checked)
            {
                return "fixed";
            }
            else if (rdoMap.Checked)
            {
                return "map";
            }
            return "no";
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens the area mapping dialog modally; its result is not used here.
        /// </summary>
        private void btnSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            dlgAreaLogisticsMap dlgLogisticsMap = new dlgAreaLogisticsMap();
            dlgLogisticsMap.ShowDialog(this);
        }

    }
}
