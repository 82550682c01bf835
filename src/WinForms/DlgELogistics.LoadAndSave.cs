/*
 * Loads the settings for each carrier section of the dialog (YD, SF, YTO, STO, HTKY, ZTO, UC, KYSY
 * and JD) from UserSetting into the controls on Load, and writes them back on OK. Each section has
 * an enable flag and an option string holding a JSON object; on load, each known key that is
 * present sets one control. On OK, checkData must pass before every flag and Build*Option result
 * is stored and UserSetting.Save runs. The JD section differs: JdJson keeps one option object per
 * shop nick, cmbJDShops switches between them, and BackgroundWorker calls to JdUtil fill a
 * four-level province, city, county and town cascade. The Jd*Id fields tell each completed level
 * load which area to reselect, so they must be set before LoadJDProvince starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgELogistics : Form
    {
        //设置
        private void DlgELogistics_Load(object sender, EventArgs e)
        {

            //韵达
            chkYundaELogistics.Checked = UserSetting.YundaELogistics;
            // An empty or null option string skips parsing, so the controls keep whatever state
            // they already have. Only keys present in the JSON overwrite a control; absent keys
            // leave it untouched.
            if (!string.IsNullOrEmpty(UserSetting.YundaELogisticsOption))
            {
                JsonObject json = new JsonObject();
                // An exception ends this section at the key that raised it. It can come from
                // malformed text, from a bool.Parse of text other than true or false, or from a
                // control update. Keys already applied stay applied, the error only goes to
                // Utility.WriteLine, and the later sections still load.
                try
                {
                    // The text is read into a fresh JsonObject, so nothing from another section or
                    // an earlier load leaks into this one.
                    json.Import(new JsonTextReader(new StringReader(UserSetting.YundaELogisticsOption)));
                    if (json.Contains("PartnerId"))
                    {
                        txtYDPartnerId.Text = json["PartnerId"].ToString();
                    }
                    if (json.Contains("Pwd"))
                    {
                        txtYDPwd.Text = json["Pwd"].ToString();
                    }
                    if (json.Contains("Port"))
                    {
                        txtYDPort.Text = json["Port"].ToString();
                    }
                    if (json.Contains("OrderType"))
                    {
                        // Combos here are set through SelectedByValue, so the stored value, not
                        // the item's position, decides which item is chosen.
                        SelectedByValue(this.cmbYDOrderType, json["OrderType"].ToString());
                    }
                    if (json.Contains("Area1"))
                    {
                        SelectedByValue(this.cmbYDArea1, json["Area1"].ToString());
                    }
                    if (json.Contains("Area2"))
                    {
                        SelectedByValue(this.cmbYDArea2, json["Area2"].ToString());
                    }
                    if (json.Contains("YDMergeArea1"))
                    {
                        // bool.Parse accepts only true or false text, ignoring case and
                        // surrounding whitespace. A stored "1" throws and skips every later key of
                        // this section.
                        chkYDMergeArea1.Checked = bool.Parse(json["YDMergeArea1"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //顺风
            chkSFELogistics.Checked = UserSetting.SFELogistics;
            if (!string.IsNullOrEmpty(UserSetting.SFELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.SFELogisticsOption)));
                    if (json.Contains("PartnerId"))
                    {
                        txtSFPartnerId.Text = json["PartnerId"].ToString();
                    }
                    if (json.Contains("Pwd"))
                    {
                        txtSFPwd.Text = json["Pwd"].ToString();
                    }
                    if (json.Contains("Account"))
                    {
                        txtSFAccount.Text = json["Account"].ToString();
                    }
                    if (json.Contains("Type"))
                    {
                        // The express type is applied through SelectedValue on cmbExpressType
                        // rather than through SelectedByValue like the other combos.
                        this.cmbExpressType.SelectedValue = json["Type"].ToString();
                    }
                    if (json.Contains("WareKey"))
                    {
                        txtSFWareKey.Text = json["WareKey"].ToString();
                    }
                    if (json.Contains("Area"))
                    {
                        SelectedByValue(this.cmbSFArea, json["Area"].ToString());
                    }
                    if (json.Contains("Height"))
                    {
                        // Height holds one of four literal codes, each mapped to one radio button.
                        // Any other value leaves the SF radio group as it was.
                        if (json["Height"].ToString().Equals("FM150"))
                        {
                            rdoSFFM150.Checked = true;
                        }
                        else if (json["Height"].ToString().Equals("FM180"))
                        {
                            rdoSFFM180.Checked = true;
                        }
                        else if (json["Height"].ToString().Equals("FM210"))
                        {
                            rdoSFFM210.Checked = true;
                        }
                        else if (json["Height"].ToString().Equals("FM130"))
                        {
                            rdoSFFM130.Checked = true;
                        }
                    }
                    if (json.Contains("Sender"))
                    {
                        // The sender block is kept as a JsonObject on the button's Tag. If Sender
                        // is not a JSON object, the as-cast yields null and the Tag is set to
                        // null.
                        var senderJson = json["Sender"] as JsonObject;
                        btnSFSenderAddress.Tag = senderJson;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //YTO
            chkYTOELogistics.Checked = UserSetting.YTOELogistics;
            if (!string.IsNullOrEmpty(UserSetting.YTOELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.YTOELogisticsOption)));
                    if (json.Contains("ClientId"))
                    {
                        txtYTOClientId.Text = json["ClientId"].ToString();
                    }
                    if (json.Contains("PartnerId"))
                    {
                        txtYTOPartnerId.Text = json["PartnerId"].ToString();
                    }
                    if (json.Contains("WareExplain"))
                    {
                        SelectedByValue(this.cmbYTOWareExplain, json["WareExplain"].ToString());
                    }
                    // Each YTO print flag must be stored as boolean text. The first one that is
                    // not stops all flags after it, because they share one try block.
                    if (json.Contains("Extend"))
                    {
                        chkYTOExtend.Checked = bool.Parse(json["Extend"].ToString());
                    }
                    if (json.Contains("Extend180"))
                    {
                        chkYTOExtend180.Checked = bool.Parse(json["Extend180"].ToString());
                    }
                    if (json.Contains("Extend130"))
                    {
                        chkYTOExtend130.Checked = bool.Parse(json["Extend130"].ToString());
                    }
                    if (json.Contains("PrintLogo"))
                    {
                        chkYTOPrintLogo.Checked = bool.Parse(json["PrintLogo"].ToString());
                    }
                    if (json.Contains("BuyerMessage"))
                    {
                        chkYTOBuyerMessage.Checked = bool.Parse(json["BuyerMessage"].ToString());
                    }
                    if (json.Contains("Memo"))
                    {
                        chkYTOMemo.Checked = bool.Parse(json["Memo"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //STO
            chkSTOELogistics.Checked = UserSetting.STOELogistics;
            if (!string.IsNullOrEmpty(UserSetting.STOELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.STOELogisticsOption)));
                    if (json.Contains("SiteName"))
                    {
                        txtSTOSiteName.Text = json["SiteName"].ToString();
                    }
                    if (json.Contains("CusName"))
                    {
                        txtSTOCusName.Text = json["CusName"].ToString();
                    }
                    if (json.Contains("CusPwd"))
                    {
                        txtSTOCusPwd.Text = json["CusPwd"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            // HTKY
            chkHTKYELogistics.Checked = UserSetting.HTKYELogistics;
            if (!string.IsNullOrEmpty(UserSetting.HTKYELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.HTKYELogisticsOption)));
                    // The key is read as ParternId, not PartnerId, so the stored JSON must use
                    // that exact spelling for the textbox to fill.
                    if (json.Contains("ParternId"))
                    {
                        txtHTKYParternId.Text = json["ParternId"].ToString();
                    }
                    if (json.Contains("Password"))
                    {
                        txtHTKYPassword.Text = json["Password"].ToString();
                    }
                    // "170" selects the 170 mm radio, every other stored value selects 180 mm, and
                    // a missing Height key selects 170 mm. If the whole option string is empty,
                    // none of this runs and the radios keep their current state.
                    if (json.Contains("Height"))
                    {
                        if ("170".Equals(json["Height"].ToString()))
                        {
                            rdoHTKY170mm.Checked = true;
                        }
                        else 
                        {
                            rdoHTKY180mm.Checked = true;
                        }
                    }
                    else
                    {
                        rdoHTKY170mm.Checked = true;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            
            //ZTO
            chkZTOELogistics.Checked = UserSetting.ZTOELogistics;
            if (!string.IsNullOrEmpty(UserSetting.ZTOELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.ZTOELogisticsOption)));
                    if (json.Contains("PartnerId"))
                    {
                        txtZTOPartnerId.Text = json["PartnerId"].ToString();
                    }
                    if (json.Contains("Password"))
                    {
                        txtZTOPassword.Text = json["Password"].ToString();
                    }
                    if (json.Contains("Height"))
                    {
                        // ZTO treats "190" as its special value: "190" or a missing key selects
                        // 190 mm, and any other value selects 180 mm.
                        if ("190".Equals(json["Height"].ToString()))
                        {
                            rdoZTO190mm.Checked = true;
                        }
                        else
                        {
                            rdoZTO180mm.Checked = true;
                        }
                    }
                    else
                    {
                        rdoZTO190mm.Checked = true;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                // With no ZTO option saved at all, 180 mm is chosen, unlike the 190 mm chosen when
                // saved JSON lacks Height. For example, an empty string gives 180, while
                // {"PartnerId":"x"} gives 190.
                this.rdoZTO180mm.Checked = true;
            }
            //UC
            chkUCELogistics.Checked = UserSetting.UCELogistics;
            if (!string.IsNullOrEmpty(UserSetting.UCELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.UCELogisticsOption)));
                    if (json.Contains("CustomerId"))
                    {
                        txtUCCustomerId.Text = json["CustomerId"].ToString();
                    }
                    if (json.Contains("Pwd"))
                    {
                        txtUCPwd.Text = json["Pwd"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //跨越速运
            chkKYSYELogistics.Checked = UserSetting.KYSYELogistics;
            if (!string.IsNullOrEmpty(UserSetting.KYSYELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(UserSetting.KYSYELogisticsOption)));
                    if (json.Contains("ClientId"))
                    {
                        txtKYSYClientId.Text = json["ClientId"].ToString();
                    }
                    if (json.Contains("MonthCardNo"))
                    {
                        this.txtKYSYMonthCardNo.Text = json["MonthCardNo"].ToString();
                    }
                    if (json.Contains("ServiceMode"))
                    {
                        this.ddlKYSYServiceMode.SelectedValue = json["ServiceMode"].ToString();
                    }
                    if (json.Contains("WareKey"))
                    {
                        txtKYSYWareKey.Text = json["WareKey"].ToString();
                    }
                    if (json.Contains("Height"))
                    {
                        // Only "136" and "210" map to a radio; other values leave the KYSY height
                        // choice unchanged.
                        if (json["Height"].ToString().Equals("136"))
                        {
                            rdoKYSY136.Checked = true;
                        }
                        else if (json["Height"].ToString().Equals("210"))
                        {
                            rdoKYSY210.Checked = true;
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //JD
            chkJDELogistics.Checked = UserSetting.JDELogistics;
            // Tracks whether BindJdOption ran. BindJdOption already calls LoadJDProvince, so this
            // flag avoids a second province load when it ran and guarantees one load when it did
            // not.
            bool isBindJdOption=false;
            if (!string.IsNullOrEmpty(UserSetting.JDELogisticsOption))
            {
                try
                {
                    // JdJson is a form-level object shared with the shop switch and OK handlers.
                    // In its per-shop form, the top level maps each shop nick to that shop's
                    // option object.
                    JdJson.Import(new JsonTextReader(new StringReader(UserSetting.JDELogisticsOption)));
                    if (CurrentJDNick != null && JdJson.Contains(CurrentJDNick))
                    {
                        // Per-shop form: the entry saved under the current nick is bound to the
                        // controls.
                        JsonObject json=JdJson[CurrentJDNick] as JsonObject;
                        BindJdOption(json);
                        isBindJdOption = true;
                    }
                    else if (JdJson.Contains("CustomerId"))
                    {
                        BindJdOption(JdJson);
                        isBindJdOption = true;
                        JdJson.Clear();
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            // Nothing was bound, for example on a first setup or after a parse error, but the
            // province list is still needed. A province is reselected only if JdProvinceId matches
            // one.
            if (!isBindJdOption)
            {
                LoadJDProvince();
                isBindJdOption = true;
            }
        }

        /// <summary>
        /// Switching shops first stores the controls' current values under the previous nick, so
        /// edits made for that shop survive the switch, and then loads the new shop's entry.
        /// Example: edit shop A's customer id, then choose shop B; A's edited options are put into
        /// JdJson[A] before B's are bound.
        /// </summary>
        private void cmbJDShops_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentJDNick != null)
            {
                JdJson.Put(CurrentJDNick, BuildJDELogisticsOption());
            }


            // The selected item is used as a TaobaoStatus. Its Nick becomes CurrentJDNick, the key
            // used by JdJson here and in btnOK_Click.
            TaobaoStatus shop = cmbJDShops.SelectedItem as TaobaoStatus;
            CurrentJDNick = shop.Nick;
            if (JdJson.Contains(CurrentJDNick))
            {
                JsonObject json=JdJson[CurrentJDNick] as JsonObject;
                BindJdOption(json);
            }
            else
            {
                // A shop with no saved entry only gets its customer id cleared. The other JD
                // controls and area lists still show the previous shop's values, and those are
                // stored under the new nick at the next switch or OK unless changed.
                this.txtJDCustomerId.Clear();

            }
        }

        /// <summary>
        /// Copies one shop's JD option object into the controls. Area ids are not selected
        /// directly: they are stored in JdProvinceId through JdTownId and LoadJDProvince is called
        /// last, so each asynchronous level load finds its id when it completes. Ids must be
        /// integer text for int.Parse. A missing key leaves the earlier field or control value in
        /// place.
        /// </summary>
        void BindJdOption(JsonObject json)
        {
            if (json.Contains("CustomerId"))
            {
                txtJDCustomerId.Text = json["CustomerId"].ToString();
            }
            if (json.Contains("TransType"))
            {
                SelectedByValue(this.cmbJDTransType, json["TransType"].ToString());
            }
            if (json.Contains("PickMethod"))
            {
                SelectedByValue(this.cmbJDPickMethod, json["PickMethod"].ToString());
            }
            if (json.Contains("ProvinceId"))
            {
                JdProvinceId=int.Parse(json["ProvinceId"].ToString());
            }
            if (json.Contains("CityId"))
            {
                JdCityId=int.Parse(json["CityId"].ToString());
            }
            if (json.Contains("CountyId"))
            {
                JdCountyId=int.Parse(json["CountyId"].ToString());
            }
            if (json.Contains("TownId"))
            {
                JdTownId = int.Parse(json["TownId"].ToString());
            }
            if (json.Contains("WareKey"))
            {
                txtJDWareKey.Text = json["WareKey"].ToString();
            }
            // Runs after all four ids are set, so the cascade started by the province list can
            // reselect every saved level in turn.
            LoadJDProvince();
        }

        #region 省市区
        /// <summary>
        /// Clears all four levels before fetching, so no city, county or town from an earlier
        /// selection stays listed while provinces load. The fetch runs on a new BackgroundWorker so
        /// the UI thread is not blocked.
        /// </summary>
        void LoadJDProvince()
        {
            cmbJDProvince.Items.Clear();
            cmbJDCity.Items.Clear();
            cmbJDCounty.Items.Clear();
            cmbJDTown.Items.Clear();
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(loadJDProvinceWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadJDProvinceWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
        void loadJDProvinceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so it touches no control and only hands the list back as the
            // worker result.
            e.Result = JdUtil.GetProvinces();
        }
        void loadJDProvinceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may be closed before the fetch ends. Reading e.Result when e.Error is set
            // would throw, so both cases return first, leaving the list empty with no message.
            if (this.IsDisposed || e.Error != null) { return; }

            // Any result that is not a list of Area becomes null through the as-cast and leaves
            // the combo empty.
            List<Jd.Api.Domain.Area> provinces = e.Result as List<Jd.Api.Domain.Area>;
            if (provinces != null)
            {
                // Cleared again so the combo holds only this result's provinces.
                cmbJDProvince.Items.Clear();
                // The combo shows areaName; selection code below reads areaId from the Area item
                // itself.
                cmbJDProvince.ValueMember = "areaId";
                cmbJDProvince.DisplayMember = "areaName";
                foreach (var area in provinces)
                {
                    cmbJDProvince.Items.Add(area);
                }
                // Reselecting the saved province raises cmbJDProvince_SelectedIndexChanged, which
                // starts the city load. If JdProvinceId matches no item, nothing is selected and
                // the cascade stops at this level.
                SelectedAreaByValue(cmbJDProvince, JdProvinceId);
            }
        }
        /// <summary>
        /// Selects the first item whose areaId equals areaId, scanning linearly. Every item must be
        /// an Area, because the cast result is dereferenced. With no match the selection is left as
        /// is, which after the preceding Clear means none. Setting SelectedIndex raises
        /// SelectedIndexChanged, which drives the next level's load.
        /// </summary>
        void SelectedAreaByValue(ComboBox cmb, int areaId)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                Jd.Api.Domain.Area area = cmb.Items[i] as Jd.Api.Domain.Area;
                if (areaId.Equals(area.areaId))
                {
                    cmb.SelectedIndex = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the selected area's id, or 0 when nothing is selected. The Load* methods treat 0
        /// as no parent and only clear their lists.
        /// </summary>
        int GetSelectedAreaValue(ComboBox cmb)
        {
            Jd.Api.Domain.Area area = cmb.SelectedItem as Jd.Api.Domain.Area;
            if (area != null)
            {
                return area.areaId;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Clears the city level and every level below it, so a province change never leaves the
        /// old city's counties or towns listed. For a parentId of 0 or less it stops after
        /// clearing.
        /// </summary>
        void LoadJDCity(int parentId)
        {
            cmbJDCity.Items.Clear();
            cmbJDCounty.Items.Clear();
            cmbJDTown.Items.Clear();
            if (parentId > 0)
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(loadJDCityWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadJDCityWorker_RunWorkerCompleted);
                // The parent id travels as the worker argument, so the DoWork handler reads no
                // control from its background thread.
                backgroundWorker.RunWorkerAsync(parentId);
            }
        }
        void loadJDCityWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = JdUtil.GetCitys((int)e.Argument);
        }
        void loadJDCityWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed || e.Error != null) { return; }

            List<Jd.Api.Domain.Area> items = e.Result as List<Jd.Api.Domain.Area>;
            if (items != null)
            {
                cmbJDCity.Items.Clear();
                cmbJDCity.ValueMember = "areaId";
                cmbJDCity.DisplayMember = "areaName";
                foreach (var area in items)
                {
                    cmbJDCity.Items.Add(area);
                }
                // Reselects JdCityId in the new list. When the user picks a province by hand, the
                // stored id belongs to another province, finds no match, and leaves the city
                // unselected.
                SelectedAreaByValue(cmbJDCity, JdCityId);
            }
        }

        /// <summary>
        /// The same pattern one level down: clears county and town, then fetches the counties of
        /// the selected city.
        /// </summary>
        void LoadJDCounty(int parentId)
        {
            cmbJDCounty.Items.Clear();
            cmbJDTown.Items.Clear();
            if (parentId > 0)
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(loadJDCountyWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadJDCountyWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(parentId);
            }
        }
        void loadJDCountyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = JdUtil.GetCountys((int)e.Argument);
        }
        void loadJDCountyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed || e.Error != null) { return; }

            List<Jd.Api.Domain.Area> items = e.Result as List<Jd.Api.Domain.Area>;
            if (items != null)
            {
                cmbJDCounty.Items.Clear();
                cmbJDCounty.ValueMember = "areaId";
                cmbJDCounty.DisplayMember = "areaName";
                foreach (var area in items)
                {
                    cmbJDCounty.Items.Add(area);
                }
                // A matching JdCountyId selection raises cmbJDCounty_SelectedIndexChanged and with
                // it the town load.
                SelectedAreaByValue(cmbJDCounty, JdCountyId);
            }
        }

        /// <summary>
        /// Lowest level: only the town list is cleared and refilled.
        /// </summary>
        void LoadJDTown(int parentId)
        {
            cmbJDTown.Items.Clear();
            if (parentId > 0)
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(loadJDTownWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadJDTownWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(parentId);
            }
        }
        void loadJDTownWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = JdUtil.GetTowns((int)e.Argument);
        }
        void loadJDTownWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed || e.Error != null) { return; }

            List<Jd.Api.Domain.Area> items = e.Result as List<Jd.Api.Domain.Area>;
            if (items != null)
            {
                cmbJDTown.Items.Clear();
                cmbJDTown.ValueMember = "areaId";
                cmbJDTown.DisplayMember = "areaName";
                foreach (var area in items)
                {
                    cmbJDTown.Items.Add(area);
                }
                SelectedAreaByValue(cmbJDTown, JdTownId);
            }
        }

        /// <summary>
        /// The province, city, county, town chain is driven only through these selection handlers,
        /// each loading the next level for the chosen area id.
        /// </summary>
        private void cmbJDProvince_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadJDCity(GetSelectedAreaValue(this.cmbJDProvince));
        }

        private void cmbJDCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadJDCounty(GetSelectedAreaValue(this.cmbJDCity));
        }

        private void cmbJDCounty_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadJDTown(GetSelectedAreaValue(this.cmbJDCounty));
        }
        /// <summary>
        /// Town is the last level, so a town selection starts no further load.
        /// </summary>
        private void cmbJDTown_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Opens DlgJDApp to obtain self-authorised credentials. If the selected shop's nick starts
        /// with the fixed literal used for such entries, its existing key and secret prefill the
        /// dialog. On OK, the entry with exactly that nick is updated, or created, added and
        /// selected.
        /// </summary>
        private void btnJDAuth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DlgJDApp frm = new DlgJDApp();
            TaobaoStatus shop = cmbJDShops.SelectedItem as TaobaoStatus;
            if (shop != null && shop.Nick.StartsWith("自研授权"))
            {
                frm.AppKey = shop.AppKey;
                frm.AppSecret = shop.AppSecret;
            }
            if (frm.ShowDialog(this).Equals(DialogResult.OK))
            {
                // FindJDShop also selects the matching item. That raises
                // cmbJDShops_SelectedIndexChanged, which saves the previous shop's controls and
                // switches CurrentJDNick before the credentials below are updated.
                shop = FindJDShop("自研授权");
                if (shop == null)
                {
                    shop = new TaobaoStatus();
                    shop.AppKey = frm.AppKey;
                    shop.AppSecret = frm.AppSecret;
                    shop.SessionKey = frm.SessionKey;
                    shop.Nick = "自研授权";
                    cmbJDShops.Items.Add(shop);
                    // Selecting the new last item raises the shop change handler. The new nick has
                    // no JdJson entry yet, so only the customer id field is cleared.
                    cmbJDShops.SelectedIndex = cmbJDShops.Items.Count - 1;
                }
                else
                {
                    // The credentials are set on the existing object held in cmbJDShops.Items,
                    // which is the instance btnOK_Click later reads them from.
                    shop.AppKey = frm.AppKey;
                    shop.AppSecret = frm.AppSecret;
                    shop.SessionKey = frm.SessionKey;
                    cmbJDShops.SelectedValue = shop.Nick;
                }
            }
        }

        /// <summary>
        /// Returns the first shop whose Nick equals nick exactly and selects it in cmbJDShops.
        /// Returns null and leaves the selection unchanged when none matches. Every item must be a
        /// TaobaoStatus with a non-null Nick.
        /// </summary>
        TaobaoStatus FindJDShop(string nick)
        {
            for (int i = 0; i < cmbJDShops.Items.Count; i++)
            {
                TaobaoStatus shop = cmbJDShops.Items[i] as TaobaoStatus;
                if (shop.Nick.Equals(nick))
                {
                    cmbJDShops.SelectedIndex = i;
                    return shop;
                }
            }
            return null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // When checkData returns false, nothing is written and the dialog stays open on the
            // field it focused.
            if (checkData())
            {
                //韵达
                UserSetting.YundaELogistics = chkYundaELogistics.Checked;
                // Each section's option string is rebuilt from the controls even when its checkbox
                // is off, so a disabled section keeps its entered values for the next time the
                // dialog opens.
                UserSetting.YundaELogisticsOption = BuildYundaELogisticsOption();

                //顺丰
                UserSetting.SFELogistics = chkSFELogistics.Checked;
                UserSetting.SFELogisticsOption = BuildSFELogisticsOption();

                //YTO
                UserSetting.YTOELogistics = chkYTOELogistics.Checked;
                UserSetting.YTOELogisticsOption = BuildYTOELogisticsOption();

                //STO
                UserSetting.STOELogistics = chkSTOELogistics.Checked;
                UserSetting.STOELogisticsOption = BuildSTOELogisticsOption();

                // HTKY
                UserSetting.HTKYELogistics = chkHTKYELogistics.Checked;
                UserSetting.HTKYELogisticsOption = BuildHTKYELogisticsOption();

                //ZTO
                UserSetting.ZTOELogistics = chkZTOELogistics.Checked;
                UserSetting.ZTOELogisticsOption = BuildZTOELogisticsOption();

                //UC
                UserSetting.UCELogistics = chkUCELogistics.Checked;
                UserSetting.UCELogisticsOption = BuildUCELogisticsOption();

                //KYSY
                UserSetting.KYSYELogistics = chkKYSYELogistics.Checked;
                UserSetting.KYSYELogisticsOption = BuildKYSYELogisticsOption();

                //JD
                UserSetting.JDELogistics = chkJDELogistics.Checked;
                //更新当前选择店铺的选项
                if (CurrentJDNick != null)
                {
                    // Stores the current shop's controls under its nick before serialising, since
                    // JdJson otherwise only holds values saved at the last shop switch or at load.
                    JdJson.Put(CurrentJDNick, BuildJDELogisticsOption());
                    //授权 
                    TaobaoStatus shop = cmbJDShops.SelectedItem as TaobaoStatus;
                    // Credentials are added only for the self-authorised entry and only when it is
                    // the current nick. AppKey, AppSecret and SessionKey go into the object that
                    // Put just stored.
                    if (shop != null && shop.Nick.StartsWith("自研授权") && shop.Nick.Equals(CurrentJDNick))
                    {
                        JsonObject tempJson = JdJson[CurrentJDNick] as JsonObject;
                        tempJson.Put("AppKey", shop.AppKey);
                        tempJson.Put("AppSecret", shop.AppSecret);
                        tempJson.Put("SessionKey", shop.SessionKey);
                    }
                    // The whole per-shop map is serialised, including other shops' entries. With
                    // no current nick this assignment is skipped and the previously saved JD
                    // string is kept.
                    UserSetting.JDELogisticsOption = JdJson.ToString();//京东物流
                }

                // Save runs once after every property is set. Setting DialogResult on a modal form
                // then closes it with OK.
                UserSetting.Save();
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Checks the enabled sections in tab order, from the YD tab at index 0 to the JD tab at
        /// index 8. The first failure selects that section's tab, shows its message, focuses the
        /// field and returns false, so only one problem is reported per click. Disabled sections
        /// are not checked.
        /// </summary>
        private bool checkData()
        {
            if (chkYundaELogistics.Checked)
            {
                // The result of each required control's Validate call alone decides whether that
                // field passes.
                if (!txtYDPartnerId.Validate())
                {
                    tabControl1.SelectedIndex = 0;
                    MessageBox.Show("请输入韵达合作商ID");
                    this.ActiveControl = txtYDPartnerId;
                    return false;
                }
                if (!txtYDPwd.Validate())
                {
                    tabControl1.SelectedIndex = 0;
                    MessageBox.Show("请输入韵达密码");
                    this.ActiveControl = txtYDPwd;
                    return false;
                }
                if (!txtYDPort.Validate())
                {
                    tabControl1.SelectedIndex = 0;
                    MessageBox.Show("请输入韵达打印服务端口");
                    this.ActiveControl = txtYDPort;
                    return false;
                }
            }
            if (chkSFELogistics.Checked)
            {
                if (!txtSFPartnerId.Validate())
                {
                    tabControl1.SelectedIndex = 1;
                    MessageBox.Show("请输入顺丰顾客编码");
                    this.ActiveControl = txtSFPartnerId;
                    return false;
                }
                if (!txtSFPwd.Validate())
                {
                    tabControl1.SelectedIndex = 1;
                    MessageBox.Show("请输入顺丰校验码");
                    this.ActiveControl = txtSFPwd;
                    return false;
                }
            }
            if (chkYTOELogistics.Checked)
            {
                if (!txtYTOClientId.Validate())
                {
                    tabControl1.SelectedIndex = 2;
                    MessageBox.Show("请输入圆通客户代码");
                    this.ActiveControl = txtYTOClientId;
                    return false;
                }
                if (!txtYTOPartnerId.Validate())
                {
                    tabControl1.SelectedIndex = 2;
                    MessageBox.Show("请输入圆通合作密码");
                    this.ActiveControl = txtYTOPartnerId;
                    return false;
                }
            }
            if (chkSTOELogistics.Checked)
            {
                if (!txtSTOSiteName.Validate())
                {
                    tabControl1.SelectedIndex = 3;
                    MessageBox.Show("请输入申通网点名称");
                    this.ActiveControl = txtSTOSiteName;
                    return false;
                }
                if (!txtSTOCusName.Validate())
                {
                    tabControl1.SelectedIndex = 3;
                    MessageBox.Show("请输入申通客户名称");
                    this.ActiveControl = txtSTOCusName;
                    return false;
                }
                if (!txtSTOCusPwd.Validate())
                {
                    tabControl1.SelectedIndex = 3;
                    MessageBox.Show("请输入申通客户密码");
                    this.ActiveControl = txtSTOCusPwd;
                    return false;
                }
            }
            if (chkHTKYELogistics.Checked)
            {
                if (!txtHTKYParternId.Validate())
                {
                    tabControl1.SelectedIndex = 4;
                    MessageBox.Show("请输入百世快递商家编号");
                    this.ActiveControl = txtHTKYParternId;
                    return false;
                }
                if (!txtHTKYPassword.Validate())
                {
                    tabControl1.SelectedIndex = 4;
                    MessageBox.Show("请输入百世快递商家密码");
                    this.ActiveControl = txtHTKYPassword;
                    return false;
                }
            }
            if (chkZTOELogistics.Checked)
            {
                if (!txtZTOPartnerId.Validate())
                {
                    tabControl1.SelectedIndex = 5;
                    MessageBox.Show("请输入中通商家编号");
                    this.ActiveControl = txtZTOPartnerId;
                    return false;
                }
                if (!txtZTOPassword.Validate())
                {
                    tabControl1.SelectedIndex = 5;
                    MessageBox.Show("请输入中通商家密码");
                    this.ActiveControl = txtZTOPassword;
                    return false;
                }
            }
            if (chkUCELogistics.Checked)
            {
                if (!txtUCCustomerId.Validate())
                {
                    tabControl1.SelectedIndex = 6;
                    MessageBox.Show("请输入优速商家编号");
                    this.ActiveControl = txtUCCustomerId;
                    return false;
                }
                if (!txtUCPwd.Validate())
                {
                    tabControl1.SelectedIndex = 6;
                    MessageBox.Show("请输入优速商家密码");
                    this.ActiveControl = txtUCPwd;
                    return false;
                }
            }
            if (chkKYSYELogistics.Checked)
            {
                if (!txtKYSYClientId.Validate())
                {
                    tabControl1.SelectedIndex = 7;
                    MessageBox.Show("请输入跨越速运的客户编码");
                    this.ActiveControl = txtKYSYClientId;
                    return false;
                }
                if (!txtKYSYWareKey.Validate())
                {
                    tabControl1.SelectedIndex = 7;
                    MessageBox.Show("请输入跨越速运的托寄物，如:衣服/鞋子");
                    this.ActiveControl = txtKYSYWareKey;
                    return false;
                }
            }
            if (chkJDELogistics.Checked)
            {
                // A shop must be selected, because the JD options are stored under its nick.
                if (cmbJDShops.SelectedIndex<0)
                {
                    tabControl1.SelectedIndex = 8;
                    MessageBox.Show("请选择京东店铺，或自研授权");
                    this.ActiveControl = cmbJDShops;
                    return false;
                }
                if (!txtJDCustomerId.Validate())
                {
                    tabControl1.SelectedIndex = 8;
                    MessageBox.Show("请输入京东商家编码");
                    this.ActiveControl = txtJDCustomerId;
                    return false;
                }
                // Province and city only need to have loaded items; the check counts items rather
                // than requiring a selection. County and town are not checked.
                if (cmbJDProvince.Items.Count<=0)
                {
                    tabControl1.SelectedIndex = 8;
                    MessageBox.Show("请输入发货地点-省份");
                    this.ActiveControl = cmbJDProvince;
                    return false;
                }
                if (cmbJDCity.Items.Count <= 0)
                {
                    tabControl1.SelectedIndex = 8;
                    MessageBox.Show("请输入发货地点-城市");
                    this.ActiveControl = cmbJDCity;
                    return false;
                }
                if (!txtJDWareKey.Validate())
                {
                    tabControl1.SelectedIndex = 8;
                    MessageBox.Show("请输入京东的托寄物，如:衣服/鞋子");
                    this.ActiveControl = txtJDWareKey;
                    return false;
                }
            }
            return true;
        }
    }
}
