/*
 * Lets the user pick a platform, a logistics company and a sender province, city and district,
 * then fetches matching branch listings from the HTTP server and submits an application built from
 * the chosen listing plus the typed contact and phone. Choices cascade: picking a province rebinds
 * cities, a city rebinds districts, and a district (or a city with no districts) calls
 * LoadPublishBranch, whose result fills the shop list and then the site list. The area tree lives
 * in AppCache.AreaMap, which is read from a local file or else requested in the background through
 * the Top API. Branch listings are cached per selection key, and only the latest key's response is
 * shown. Submission runs on a background worker, and the dialog closes with DialogResult.OK only
 * once the server reports no error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.Net;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using WSHelper.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPublishBranchApplyAdd : BasicForm
    {
        /// <summary>
        /// Filled by btnOK_Click before the request is sent, so it is non-null after any submit
        /// attempt, even one the server rejects.
        /// </summary>
        private PublishBranchApply publishBranchApply;
        public PublishBranchApply PublishBranchApply
        {
            get { return this.publishBranchApply; }
            set { this.publishBranchApply = value; }
        }
        /// <summary>
        /// Values matched in Load against the Value of each option; one that matches nothing falls
        /// back to the first option.
        /// </summary>
        public int Platform = 1;
        public string CpCode = string.Empty;

        /// <summary>
        /// Default sender built from the shop's mail settings. Event handlers in this class take a
        /// parameter with the same name, which hides this field inside them, so only BindAreas,
        /// BindCity and BindTown read the field.
        /// </summary>
        private Sender sender;
        /// <summary>
        /// Created on first use and then reused, so the DoWork and RunWorkerCompleted handlers are
        /// attached only once.
        /// </summary>
        private BackgroundWorker requestAreasWorker;
        /// <summary>
        /// Listings keyed by the string LoadPublishBranch builds from the five selections, so going
        /// back to an earlier combination binds from memory without a request.
        /// </summary>
        private Dictionary<string, List<PublishBranch>> publishBranchCache = new Dictionary<string, List<PublishBranch>>();
        /// <summary>
        /// Key of the most recent LoadPublishBranch call. It is null while the selections are
        /// incomplete, so a response that arrives after the user has moved on is cached but not
        /// bound.
        /// </summary>
        private string currentBranchKey;

        public DlgPublishBranchApplyAdd()
        {
            // Setting DataSource below raises SelectedIndexChanged, which reaches
            // LoadPublishBranch; it returns early because no province is bound yet.
            InitializeComponent();

            InitializeLastSize();

            // Option values are the platform codes that Platform is matched against in Load and
            // that LoadPublishBranch sends as param1.
            List<Option> ps = new List<Option>();
            ps.Add(new Option("1", "菜鸟"));
            ps.Add(new Option("8", "拼多多"));
            ps.Add(new Option("11", "抖店"));
            this.cmbPlatform.DisplayMember = "Text";
            this.cmbPlatform.ValueMember = "Value";
            this.cmbPlatform.DataSource = ps;
            this.cmbCP.DisplayMember = "Text";
            this.cmbCP.ValueMember = "Value";
            this.cmbCP.DataSource = PublishBranchUtil.LogisticsOptionList;
        }

        private void DlgPublishBranchApplyAdd_Load(object sender, EventArgs e)
        {
            // Platform is an int, so it is turned into the string form used as the option values.
            this.SelectedComboxItem(this.cmbPlatform, this.Platform.ToString());
            this.SelectedComboxItem(this.cmbCP, this.CpCode);

            // AreaMap is loaded only once; if it is already set, the file and the request are both
            // skipped.
            if (AppCache.AreaMap == null)
            {
                if (File.Exists(FrmImportTaobaoOrder.AreaMapDatPath))
                {
                    //如果本地数据存在，优先加载
                    try
                    {
                        using (FileStream fs = new FileStream(FrmImportTaobaoOrder.AreaMapDatPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            // The binder makes Deserialize throw for any type other than the area
                            // types. That exception is caught below, and the code falls back to
                            // the remote request.
                            formatter.Binder = new AreaMapBinder();
                            // The "as" cast leaves AreaMap null if the stream holds something
                            // other than List<Area>; BindAreas then binds nothing.
                            AppCache.AreaMap = formatter.Deserialize(fs) as List<Area>;
                            fs.Close();
                        }
                        Utility.WriteLine("loaded AreaMap from File.");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        //请求淘宝的api接口
                        LoadAreaMapData();
                    }
                }
                else
                {
                    //请求淘宝的api接口
                    LoadAreaMapData();
                }
            }

            // When LoadAreaMapData was just started, AreaMap is still null here, so this call only
            // builds the sender. The worker's completion calls BindAreas again once the data
            // arrives.
            this.BindAreas();
        }

        /// <summary>
        /// Resolves each type name the formatter reads and accepts only List&lt;Area&gt;, Area[]
        /// and Area. Anything else, including names that do not resolve, throws
        /// SerializationException.
        /// </summary>
        private sealed class AreaMapBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && (type == typeof(List<Area>) || type == typeof(Area[]) || type == typeof(Area)))
                    return type;
                throw new SerializationException("Unexpected type in area data: " + typeName);
            }
        }

        /// <summary>
        /// Selects the item whose Value equals value, or else the first item. SelectArea below does
        /// the same but matches on Text.
        /// </summary>
        private void SelectedComboxItem(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                Option o = cmb.Items[i] as Option;
                if (o.Value.Equals(value))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;
        }

        #region 地址加载
        /// <summary>
        /// A call made while a request is still running is logged and dropped, so at most one area
        /// request is in flight.
        /// </summary>
        public void LoadAreaMapData()
        {
            if (requestAreasWorker != null && requestAreasWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }

            if (requestAreasWorker == null)
            {
                requestAreasWorker = new BackgroundWorker();
                requestAreasWorker.DoWork += new DoWorkEventHandler(requestAreasWorker_DoWork);
                requestAreasWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreasWorker_RunWorkerCompleted);
            }
            requestAreasWorker.RunWorkerAsync();
        }

        private void requestAreasWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AreasGetRequest req = new AreasGetRequest();
            // Type, name and parent_id are the fields BindAreas, BindCity and BindTown filter on.
            req.Fields = "id,type,name,parent_id,zip";
            TopClient client = new TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            AreasGetResponse rsp = client.Request(req);

            e.Result = rsp;
        }

        private void requestAreasWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Completion runs on the UI thread even after the dialog has been closed and disposed,
            // so nothing is bound in that case.
            if (this.IsDisposed)
                return;

            AreasGetResponse rsp = e.Result as AreasGetResponse;
            if (rsp != null)
            {
                if (!rsp.IsError && rsp.Areas != null)
                {
                    // The map is cached before the file write, so a write failure only loses the
                    // on-disk copy and binding still goes ahead.
                    AppCache.AreaMap = rsp.Areas;

                    //保存到本地文件
                    try
                    {
                        using (FileStream fs = new FileStream(Application.StartupPath + "/Data/AreaMap.dat",
                            FileMode.Create, FileAccess.Write))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            formatter.Serialize(fs, AppCache.AreaMap);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }

                    // BindAreas is reached only on success; a failed or empty response leaves the
                    // province list unbound.
                    Utility.WriteLine("AreaMap request success:" + rsp.Areas);
                    BindAreas();
                }
                else
                {
                    Utility.WriteLine("AreaMap request Error:" + rsp.ErrCode + "," + rsp.SubErrCode);
                }
            }
            else
            {
                Utility.WriteLine("AreaMap request exception.");
            }
        }

        private void BindAreas()
        {
            //根据店铺的设置信息作为默认选择的地区，需要设置到地址库中
            ShopMail shopMail = AppCache.GetShopMail(Utility.TaobaoMainNick);
            if (shopMail != null)
            {
                sender = new Sender();
                sender.Name = shopMail.ContactMan;
                sender.Company = shopMail.Name;
                string[] items = shopMail.Address.Split('|');
                if (items.Length >= 1)
                {
                    sender.Province = items[0];
                }
                if (items.Length >= 2)
                {
                    sender.City = items[1];
                }
                if (items.Length >= 3)
                {
                    sender.Town = items[2];
                }
                if (items.Length >= 4)
                {
                    sender.Address = items[3];
                }
                sender.Tel = shopMail.Tel;
                sender.Mobile = shopMail.ContactTel;
            }

            if (AppCache.AreaMap != null)
            {
                // Selecting a province below raises cmbProvince_SelectedIndexChanged, which in
                // turn drives the city, district and branch loading.
                cmbProvince.Items.Clear();
                //绑定省份
                cmbProvince.DisplayMember = "Text";
                cmbProvince.ValueMember = "Value";
                List<Option> ps = new List<Option>();
                foreach (Area area in AppCache.AreaMap)
                {
                    // Provinces are areas of type 2 whose parent id is 1. Cities (type 3) and
                    // districts (type 4) are found by parent id in BindCity and BindTown.
                    if (area.Type == 2 && area.ParentId == 1)
                    {
                        long id = area.Id;
                        Utility.WriteLine(id.ToString() + "," + area.Name);
                        ps.Add(new Option(area.Id.ToString(), area.Name));
                    }
                }
                // Ids are sorted as numbers, not strings. For example, "12" comes before "110000",
                // while string order would put "110000" first.
                ps.Sort(compareByAreaId);

                cmbProvince.Items.AddRange(ps.ToArray());
                if (sender != null)
                {
                    // Matches by display name because the sender stores names, not area ids. An
                    // unmatched name selects the first province.
                    SelectArea(cmbProvince, sender.Province);
                }
                else
                    cmbProvince.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Parses both option values with Int32.Parse and compares the numbers. The area lists use
        /// it so that they sort by numeric id.
        /// </summary>
        public static int compareByAreaId(Option x, Option y)
        {
            return Int32.Parse(x.Value).CompareTo(Int32.Parse(y.Value));
        }

        private void SelectArea(ComboBox cmb, string v)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                Option o = cmb.Items[i] as Option;
                if (o.Text.Equals(v))
                {
                    cmb.SelectedIndex = i;
                    Utility.WriteLine("SelectArea:" + i + ":" + o.Value);
                    return;
                }
            }
            if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;
        }

        private void cmbProvince_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbProvince.SelectedItem != null)
            {
                // Districts are cleared too, so a district from the previous province cannot stay
                // selected while the cities rebind.
                cmbCity.Items.Clear();
                cmbTown.Items.Clear();
                Option p = cmbProvince.SelectedItem as Option;
                // Option.Value holds the area id as text, which is parsed back to match ParentId.
                BindCity(long.Parse(p.Value));
            }
        }

        private void BindCity(long pid)
        {
            cmbCity.Items.Clear();
            //绑定城市
            cmbCity.DisplayMember = "Text";
            cmbCity.ValueMember = "Value";
            List<Option> cs = new List<Option>();
            foreach (Area area in AppCache.AreaMap)
            {
                if (area.Type == 3)
                {
                    long pId = area.ParentId;
                    if (pId.Equals(pid))
                    {
                        cs.Add(new Option(area.Id.ToString(), area.Name));
                    }
                }
            }
            cs.Sort(compareByAreaId);
            cmbCity.Items.AddRange(cs.ToArray());
            // Setting SelectedIndex raises cmbCity_SelectedIndexChanged, which calls BindTown for
            // the chosen city.
            if (sender != null)
            {
                SelectArea(cmbCity, sender.City);
            }
            else
                cmbCity.SelectedIndex = 0;
        }

        private void cmbCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCity.SelectedItem != null)
            {
                cmbTown.Items.Clear();
                Option c = cmbCity.SelectedItem as Option;
                BindTown(long.Parse(c.Value));
            }
        }

        private void BindTown(long cityId)
        {
            cmbTown.Items.Clear();
            //绑定区域
            cmbTown.DisplayMember = "Text";
            cmbTown.ValueMember = "Value";
            List<Option> ts = new List<Option>();
            foreach (Area area in AppCache.AreaMap)
            {
                if (area.Type == 4)
                {
                    long pId = area.ParentId;
                    if (pId.Equals(cityId))
                    {
                        ts.Add(new Option(area.Id.ToString(), area.Name));
                    }
                }
            }
            ts.Sort(compareByAreaId);
            cmbTown.Items.AddRange(ts.ToArray());
            // Some cities have no districts. In that case no district event will fire, so branch
            // loading is started here directly, with an empty district name.
            if (cmbTown.Items.Count > 0)
            {
                if (sender != null)
                {
                    SelectArea(cmbTown, sender.Town);
                }
                else
                    cmbTown.SelectedIndex = 0;
            }
            else
            {
                LoadPublishBranch();
            }
        }

        private void cmbTown_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTown.SelectedItem != null)
            {
                // LoadPublishBranch clears this list as well; the branch results fill it in again.
                this.cmbShop.Items.Clear();

                //异步获获取物流公司网点信息
                this.LoadPublishBranch();
            }
        }
        #endregion

        private void cmbPlatform_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Platform and company changes reload listings for the current area, because both are
            // part of the cache key.
            this.LoadPublishBranch();
        }

        private void cmbCP_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.LoadPublishBranch();
        }

        private void LoadPublishBranch()
        {
            Option p = this.cmbPlatform.SelectedItem as Option;
            Option cp = this.cmbCP.SelectedItem as Option;
            Option po = this.cmbProvince.SelectedItem as Option;
            Option c = this.cmbCity.SelectedItem as Option;
            Option t = this.cmbTown.SelectedItem as Option;           

            this.cmbShop.Items.Clear();
            this.cmbSite.Items.Clear();
            this.txtNote.Clear();
            this.currentBranchKey = null;

            // Returns until every required choice exists. This covers the events raised while the
            // constructor and the area cascade are still binding.
            if (p == null || cp == null || po == null || c == null)
                return;
            // Waits for a district choice unless the city has none; only then does the district
            // part of the key become empty.
            if (t == null && cmbTown.Items.Count > 0)
                return;
            string ts = t == null ? string.Empty : t.Text;            

            // For example, platform "1", company value "C1", province "P", city "Q" and no
            // districts give the key "1.C1.P.Q.".
            string key = p.Value + "." + cp.Value + "." + po.Text + "." + c.Text + "." + ts;
            this.currentBranchKey = key;
            if (publishBranchCache.ContainsKey(key))
            {
                this.BindShop(publishBranchCache[key]);
                return;
            }

            // The wait indicator is shown only when a request is made; the matching CancelWait is
            // in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this);

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // The key is passed as the sixth element so the completion handler can tell which
            // selection the response belongs to.
            requestListWorker.RunWorkerAsync(new String[] { p.Value, cp.Value, po.Text, c.Text, ts, key });
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "RdsService");
            parameters.Add("action", "SearchPublishBranchList");
            // Sends the platform and company option values followed by the province, city and
            // district display names, in the order LoadPublishBranch packed them.
            parameters.Add("param1", args[0]);
            parameters.Add("param2", args[1]);
            parameters.Add("param3", args[2]);
            parameters.Add("param4", args[3]);
            parameters.Add("param5", args[4]);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;

            e.Result = new object[] { args[5], result };
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            object[] o = e.Result as object[];
            string key = o[0] as string;
            ResponseResult result = o[1] as ResponseResult;
            // The wait indicator is cancelled before the result is checked, so it is removed on
            // success and on failure alike.
            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                // ParseError returning null is taken to mean the body holds a branch list rather
                // than an error.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The response is cached even when stale. It is bound only if the user has not
                    // changed any selection since the request.
                    this.publishBranchCache[key] = PublishBranch.ParseJSONArray(result.Text);
                    if (key == this.currentBranchKey)
                        this.BindShop(this.publishBranchCache[key]);
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(result.Status));
        }
        
        /// <summary>
        /// Adds each shop name once, in first-seen order. For example, listings for shops A, B, A
        /// give the items A and B. The full list goes into cmbShop.Tag for BindSite and
        /// cmbSite_SelectedIndexChanged.
        /// </summary>
        private void BindShop(List<PublishBranch> list)
        {
            List<string> shops = new List<string>();
            foreach (PublishBranch p in list)
            {
                if (!shops.Contains(p.ShopName))
                {
                    this.cmbShop.Items.Add(p.ShopName);
                    shops.Add(p.ShopName);
                }
            }
            this.cmbShop.Tag = list;
            // Selecting the first shop raises cmbShop_SelectedIndexChanged, which fills the site
            // list.
            if (this.cmbShop.Items.Count > 0)
                this.cmbShop.SelectedIndex = 0;
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            string shop = this.cmbShop.SelectedItem as string;
            if (shop != null)
            {
                List<PublishBranch> list = this.cmbShop.Tag as List<PublishBranch>;
                this.BindSite(list, shop);
            }
        }

        /// <summary>
        /// Lists each listing for the given shop as City + Town + Address, with the ShareId as its
        /// value. The shop name comes from the same list, so at least one listing matches and
        /// selecting index 0 is valid.
        /// </summary>
        private void BindSite(List<PublishBranch> list, string shop)
        {
            this.cmbSite.Items.Clear();
            List<PublishBranch> shops = new List<PublishBranch>();
            foreach (PublishBranch s in list)
            {
                if (shop.Equals(s.ShopName))
                {
                    shops.Add(s);
                    string addr = s.City + s.Town + s.Address;
                    this.cmbSite.Items.Add(new Option(s.ShareId.ToString(), addr));
                }
            }
            this.cmbSite.DisplayMember = "Text";
            this.cmbSite.ValueMember = "Value";
            this.cmbSite.Tag = shops;
            this.cmbSite.SelectedIndex = 0;
        }

        private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            Option o = this.cmbSite.SelectedItem as Option;
            if (o != null)
            {
                // Looks the listing up by ShareId in the full list held in cmbShop.Tag.
                List<PublishBranch> shops = this.cmbShop.Tag as List<PublishBranch>;
                foreach (PublishBranch p in shops)
                {
                    if (p.ShareId.Equals(long.Parse(o.Value)))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("网点代码:{0}\t联系人:{1}\r\n电话:{2}\r\n说明:{3}", p.BranchCode, p.Contact,
                            p.Phone, p.Note);
                        this.txtNote.Text = sb.ToString();
                        // The chosen listing is kept in the Tag; btnOK_Click copies the branch
                        // fields from it.
                        this.txtNote.Tag = p;
                        this.txtContact.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// btnOK has no DialogResult set, so the dialog stays open until the server accepts the
        /// request.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (this.checkData())
            {                   
                Utility.ShowWait(this);
                this.publishBranchApply = new PublishBranchApply();
                Option o = this.cmbSite.SelectedItem as Option;
                PublishBranch p = this.txtNote.Tag as PublishBranch;
                // Organisation, branch and address data all come from the listing, and only the
                // contact and phone come from the text boxes.
                this.publishBranchApply.ParentId = p.OrganId;
                this.publishBranchApply.ShareId = p.ShareId;
                this.publishBranchApply.Platform = p.Platform;
                this.publishBranchApply.ShopName = p.ShopName;
                this.publishBranchApply.CpCode = p.CpCode;
                this.publishBranchApply.BranchCode = p.BranchCode;
                this.publishBranchApply.BranchName = p.BranchName;
                this.publishBranchApply.Province = p.Province;                
                this.publishBranchApply.City = p.City;
                this.publishBranchApply.Town = p.Town;
                this.publishBranchApply.Address = p.Address;
                this.publishBranchApply.Contact = this.txtContact.Text;
                this.publishBranchApply.Phone = this.txtPhone.Text;
                this.publishBranchApply.Note = string.Empty;

                BackgroundWorker requestAddWorker = new BackgroundWorker();
                requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                // The apply is sent as JSON in param1 of the AddPublishBranchApply action.
                requestAddWorker.RunWorkerAsync(this.publishBranchApply.ToJSONString());
            }
        }

        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "RdsService");
            parameters.Add("action", "AddPublishBranchApply");
            parameters.Add("param1", e.Argument as string);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may be disposed before the request returns; in that case the result is
            // dropped without a message.
            if (this.IsDisposed)
                return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    MessageBox.Show("申请提交成功，需等待面单供应商审核");
                    // Setting DialogResult closes a form shown with ShowDialog and returns OK to
                    // the caller. On an error the form stays open so the user can retry.
                    this.DialogResult = DialogResult.OK;
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Both the site selection and txtNote.Tag are required. LoadPublishBranch clears the site
        /// list, so a listing left in the Tag from an earlier search is not enough on its own.
        /// Contact and phone must be non-empty; whitespace counts as input.
        /// </summary>
        private Boolean checkData()
        {
            if (this.cmbSite.SelectedItem == null || this.txtNote.Tag == null)
            {
                MessageBox.Show("请选择物流网点");
                return false;
            }
            if (this.txtContact.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtContact, "请输入联系人", true);
                return false;
            }
            if (this.txtPhone.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtPhone, "请输入联系电话", true);
                return false;
            }
            return true;
        }
    }
}
