/*
 * Lets the user edit the receiving address of one order. Load reads ReceiverInfo, which the caller
 * must set before the dialog is shown, and starts a background request for the region list. The
 * results fill three cascading combo boxes: picking a province rebinds the cities, and picking a
 * city rebinds the districts, each preselecting the name stored in ReceiverInfo. OK validates the
 * input and writes the choices back into that same ReceiverInfo object. A second background worker
 * then reads them from it and calls UpdateAddress, and on success the dialog closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Jayrock.Json;
using System.ComponentModel;
namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPddUpdateAddress : Form
    {
        #region 变量
        /// <summary>
        /// State shared across the dialog. btnOK_Click overwrites the region, address, receiver and
        /// mobile keys before submitting, so the caller's object holds the submitted values
        /// afterwards, even when the update fails.
        /// </summary>
        private JsonObject receiverInfo; // 收货人信息
        /// <summary>
        /// The address as loaded, after ClearVirtualExtNumber has run on it. btnOK_Click compares
        /// the edited text against it to decide whether an address is sent.
        /// </summary>
        private string oldAddress; //原始详细地址
        /// <summary>
        /// Flat list of region records, each read for id, parent_id, region_type, is_enabled and
        /// region_name. It stays null until the load worker completes.
        /// </summary>
        private JsonArray areaMap; //地区
       
        #endregion

        #region 属性
        /// <summary>
        /// 收货人信息
        /// </summary>
        public JsonObject ReceiverInfo
        {
            get { return receiverInfo; }
            set { receiverInfo = value; }
        }
        #endregion
        public DlgPddUpdateAddress()
        {
            InitializeComponent();

            // With this setting on, KeyPreview sends key presses to the shared handler before the
            // focused control sees them.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        #region 操作
        private void DlgPddUpdateAddress_Load(object sender, EventArgs e)
        {
            // The cast throws if the stored value is not a string.
            oldAddress = (string)ReceiverInfo["Address"];
            PinDuoDuoUtil.ClearVirtualExtNumber(ref oldAddress); //清空手机扩展号
            // Returns at once, so the combo boxes stay empty and CheckData rejects OK until the
            // list arrives.
            LoadAreaMap(); //省市数据

            // The text box shows the raw stored address, not the cleaned copy kept in oldAddress.
            txtAddress.Text = (string)ReceiverInfo["Address"];
            txtReceiver.Text = (string)ReceiverInfo["Receiver"];

            // chkReceiver_CheckedChanged keeps the panel's visibility in step with the checkbox
            // after this.
            pnlReceiver.Visible = chkReceiver.Checked;
        }

        private void LoadAreaMap()
        {
            BackgroundWorker requestAreaMapWorker = new BackgroundWorker();
            requestAreaMapWorker.DoWork += new DoWorkEventHandler(requestAreaMapWorker_DoWork);
            requestAreaMapWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreaMapWorker_RunWorkerCompleted);
            // The completion handler runs on the UI thread because the worker is started from it.
            requestAreaMapWorker.RunWorkerAsync();

        }

        void requestAreaMapWorker_DoWork(object sender, DoWorkEventArgs e)
        {
           string errMsg=null;
           // Runs off the UI thread, so it touches no controls. An error is only logged, and the
           // response is returned even when it is null.
           object response=PinDuoDuoUtil.RequestAreaMap(out errMsg);
           if (errMsg != null)
           {
               Utility.WriteLine("RequestAreaMap Error:" + errMsg);
           }
            e.Result = response;
        }

        void requestAreaMapWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may already be closed by the time the request returns.
            if (IsDisposed)
            {
                return;
            }
            // A null result disables OK, so nothing can be submitted without regions. A non-null
            // result that is not a JsonArray leaves areaMap null and shows no message.
            if (e.Result != null)
            {
                areaMap = e.Result as JsonArray;
                if (areaMap != null)
                {
                    BindProvince();
                }
            }
            else
            {
                MessageBox.Show("加载地区数据失败");
                btnOK.Enabled = false;
            }
        }
        private void BindProvince()
        {
            if (areaMap != null)
            {
                // All three boxes are cleared because city and district choices depend on the
                // province.
                cmbProvince.Items.Clear();
                cmbCity.Items.Clear();
                cmbTown.Items.Clear();
                cmbProvince.ValueMember = "Value";
                cmbProvince.DisplayMember = "Text";
                for (int i = 0; i < areaMap.Count; i++)
                {
                    JsonObject item = areaMap.GetObject(i);
                  long isEnabled=Utility.GetLongValue(item["is_enabled"]);
                    // Keeps only enabled records whose region_type is "1"; cities use "2" and
                    // districts use "3".
                    if (isEnabled == 1 && item["region_type"].ToString().Equals("1"))
                    {                     
                        cmbProvince.Items.Add(new Option(item["id"].ToString(), item["region_name"].ToString()));
                    }
                }
                // Setting SelectedIndex raises SelectedIndexChanged, which binds the cities. Their
                // preselection in turn binds the districts, so this one call fills the whole
                // cascade.
                SelectedAreaByText(cmbProvince, ReceiverInfo["Province"].ToString());
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the display text, and the first match wins. With no match
        /// the selection stays as it was, and every item must be an Option.
        /// </summary>
        private void SelectedAreaByText(ComboBox cmb, string name)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                Option item = cmb.Items[i] as Option;
                if (name.Equals(item.Text))
                {
                    cmb.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// parentId is the selected province's id, or 0 when none is selected.
        /// </summary>
        private void BindCity(long parentId)
        {
            if (areaMap != null)
            {
                cmbCity.Items.Clear();
                cmbTown.Items.Clear();                
                cmbCity.ValueMember = "Value";
                cmbCity.DisplayMember = "Text";
                for (int i = 0; i < areaMap.Count; i++)
                {
                    JsonObject item = areaMap.GetObject(i);
                    long isEnabled = Utility.GetLongValue(item["is_enabled"]);
                    if (isEnabled == 1 && item["region_type"].ToString().Equals("2") && Utility.GetLongValue(item["parent_id"]) == parentId)
                    {
                        cmbCity.Items.Add(new Option(item["id"].ToString(), item["region_name"].ToString()));
                    }
                }
                // If the user has switched province, the stored city name usually matches nothing,
                // so the city is left unselected and has to be picked.
                SelectedAreaByText(cmbCity, ReceiverInfo["City"].ToString());
            }
        }

        private void BindTown(long parentId)
        {
            if (areaMap != null)
            {
                cmbTown.Items.Clear();                
                cmbTown.ValueMember = "Value";
                cmbTown.DisplayMember = "Text";
                for (int i = 0; i < areaMap.Count; i++)
                {
                    JsonObject item = areaMap.GetObject(i);
                    long isEnabled = Utility.GetLongValue(item["is_enabled"]);
                    if (isEnabled == 1 && item["region_type"].ToString().Equals("3") && Utility.GetLongValue(item["parent_id"]) == parentId)
                    {
                        cmbTown.Items.Add(new Option(item["id"].ToString(), item["region_name"].ToString()));
                    }
                }
                // cmbTown has no SelectedIndexChanged handler, so the cascade ends here.
                SelectedAreaByText(cmbTown, ReceiverInfo["Town"].ToString());
            }
        }      

        private void cmbProvince_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindCity(GetSelectedAreaValue(cmbProvince));
        }

        private void cmbCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindTown(GetSelectedAreaValue(cmbCity));
        }
        /// <summary>
        /// 获取选择行政区域的id
        /// </summary>
        /// <param name="cmb"></param>
        /// <returns></returns>
        private long GetSelectedAreaValue(ComboBox cmb)
        {
            // Value holds the region id as a string; long.Parse throws if it is not numeric. The 0
            // returned for no selection is what CheckData treats as missing.
            Option selectItem = cmb.SelectedItem as Option;
            if (selectItem != null)
            {
                return long.Parse(selectItem.Value);
            }
            return 0;
        }

        /// <summary>
        /// 获取选择行政区域的名称
        /// </summary>
        /// <param name="cmb"></param>
        /// <returns></returns>
        private string GetSelectedAreaText(ComboBox cmb)
        {
            Option selectItem = cmb.SelectedItem as Option;
            if (selectItem != null)
            {
                return selectItem.Text;
            }
            return string.Empty;
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                // Ids are stored as longs, and the submit worker reads them back through ToString
                // and long.Parse.
                receiverInfo.Put("Province", GetSelectedAreaText(cmbProvince));
                receiverInfo.Put("ProvinceId", GetSelectedAreaValue(cmbProvince));

                receiverInfo.Put("City", GetSelectedAreaText(cmbCity));
                receiverInfo.Put("CityId", GetSelectedAreaValue(cmbCity));

                receiverInfo.Put("Town", GetSelectedAreaText(cmbTown));
                receiverInfo.Put("TownId", GetSelectedAreaValue(cmbTown));
                string address = txtAddress.Text.Trim();
                // Unchanged text, after trimming, stores null, so UpdateAddress receives a null
                // address. A new address such as "Room 5" is sent as typed.
                if (!address.Equals(oldAddress))
                {
                    receiverInfo.Put("Address", address);
                }
                else
                {
                    receiverInfo.Put("Address", null);
                }
                // Unchecked, both keys become null and overwrite the values loaded from the
                // caller.
                if (chkReceiver.Checked)
                {
                    receiverInfo.Put("Receiver", txtReceiver.Text.Trim());
                    receiverInfo.Put("Mobile", txtMobile.Text.Trim());
                }
                else
                {
                    receiverInfo.Put("Receiver", null);
                    receiverInfo.Put("Mobile", null);
                }
                SubmitAddress();
            }
        }

        private bool CheckData()
        {
            // A value of 0 or less covers the case where nothing is selected.
            if (GetSelectedAreaValue(cmbProvince) <= 0)
            {
                MessageBox.Show("请选择省份/直辖市");
                this.ActiveControl = cmbProvince;
                return false;
            }
            
            if (GetSelectedAreaValue(cmbCity) <= 0)
            {
                MessageBox.Show("请选择市");
                this.ActiveControl = cmbCity;
                return false;
            }

            if (GetSelectedAreaValue(cmbTown) <= 0)
            {
                MessageBox.Show("请选择区/县");
                this.ActiveControl = cmbTown;
                return false;
            }
            
            // At least two characters after trimming, so "A " fails.
            if (txtAddress.Text.Trim().Length < 2)
            {
                MessageBox.Show("请填写详细地址");
                txtAddress.Focus();
                return false;
            }
            // Receiver and mobile are required only when the user chose to change them.
            if (chkReceiver.Checked)
            {
                if (txtReceiver.Text.Trim().Length < 1)
                {
                    MessageBox.Show("请填写收件人姓名");
                    txtReceiver.Focus();
                    return false;
                }
                if (txtMobile.Text.Trim().Length < 1)
                {
                    MessageBox.Show("请填写收件手机号");
                    txtMobile.Focus();
                    return false;
                }
            }
            return true;
        }
        private void SubmitAddress()
        {
            // The wait indicator is cancelled in the completion handler.
            Utility.ShowWait(this);
            BackgroundWorker requestUpdateAddressWorker = new BackgroundWorker();
            requestUpdateAddressWorker.DoWork += new DoWorkEventHandler(requestUpdateAddressWorker_DoWork);
            requestUpdateAddressWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateAddressWorker_RunWorkerCompleted);
            requestUpdateAddressWorker.RunWorkerAsync();
        }

        void requestUpdateAddressWorker_DoWork(object sender, DoWorkEventArgs e)
        {
           // Every value comes from ReceiverInfo as btnOK_Click left it. SellerNick and OrderSn
           // come from the caller, and SellerNick selects the session key.
           string errMsg= PinDuoDuoUtil.UpdateAddress(Utility.GetSessionKey((string)ReceiverInfo["SellerNick"]),
                (string)ReceiverInfo["OrderSn"],
                (string)ReceiverInfo["Province"],long.Parse(ReceiverInfo["ProvinceId"].ToString()),
                (string)ReceiverInfo["City"],long.Parse(ReceiverInfo["CityId"].ToString()),
                (string)ReceiverInfo["Town"],long.Parse(ReceiverInfo["TownId"].ToString()),
                (string)ReceiverInfo["Address"],
                (string)ReceiverInfo["Receiver"],
                (string)ReceiverInfo["Mobile"]);
            // A null string means the update succeeded.
            e.Result = errMsg;
        }

        void requestUpdateAddressWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            string errMsg = e.Result as string;
            // On error the dialog stays open, so the user can press OK again.
            if (errMsg!=null)
            {
                MessageBox.Show("修改失败:"+errMsg);
                return;
            }
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton, so Escape ends here too.
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        private void chkReceiver_CheckedChanged(object sender, EventArgs e)
        {
            pnlReceiver.Visible = chkReceiver.Checked;
        }

        private void DlgPddUpdateAddress_Disposed(object sender, EventArgs e)
        {
           
        }       
    }
}
