/*
 * Edits and saves one shop's sender details: name, an address split into province, city, town and
 * street, phones, fax, email and website. On Load the fields come from the cached ShopMail for
 * Shop, or else from the entry for the main nick. If neither exists and the shop key has none of
 * the listed prefixes, a background worker fetches the address from a platform API. The completion
 * handler fills the fields and saves them at once through btnOK_Click with autoSave set. Saving
 * posts the record as JSON from another worker and puts it in AppCache on success, while a third
 * worker turns the website into a QR image shown in picQRCode.
 */
#region usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
    ///<summary>
    /// 寄件人资料
    ///</summary>
    public partial class DlgOrganInfo : Form
    {
        /// <summary>
        /// Shop key used for cache lookups, credentials, the title and the prefix checks that
        /// choose which API to call.
        /// </summary>
        private string shop;

        /// <summary>
        /// Set this before the form loads: when no cached entry exists, Load calls StartsWith on
        /// it, which throws on null.
        /// </summary>
        public string Shop
        {
            get { return shop; }
            set { shop = value; }
        }

        public DlgOrganInfo()
        {
            InitializeComponent();
            // With the user setting on, KeyPreview sends every key press on the form to
            // Utility.Form_KeyPress before the focused control sees it.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        #region Load

        private void DlgOrganInfo_Load(object sender, EventArgs e)
        {
            // The designer title holds a {0} placeholder for the shop key, so the format applies
            // only once; later Load runs find no placeholder left.
            Text = string.Format(Text, Shop);
            // The cached entry for this shop wins; the entry under Utility.TaobaoMainNick is the
            // fallback.
            ShopMail shopMail = AppCache.GetShopMail(Shop);
            if (shopMail == null)
            {
                shopMail = AppCache.GetShopMail(Utility.TaobaoMainNick);
            }
            if (shopMail != null)
            {
                // Trim is called on each property, so a cached entry must have non-null values in
                // all nine of them.
                txtName.Text = shopMail.Name.Trim();
                txtAddress.Text = shopMail.Address.Trim();
                txtContactMan.Text = shopMail.ContactMan.Trim();
                txtTel.Text = shopMail.Tel.Trim();
                txtMobile.Text = shopMail.ContactTel.Trim();
                txtPostCode.Text = shopMail.Postcode.Trim();
                txtFax.Text = shopMail.Fax.Trim();
                txtEmail.Text = shopMail.Email.Trim();
                txtWebsite.Text = shopMail.Website.Trim();
                // Addresses saved by btnOK_Click have the form "province|city|town|street", so
                // "A|B|C|D" fills the four boxes. With any other part count, txtAddress keeps the
                // whole trimmed string set above and the three region boxes stay as they were.
                string[] addr = shopMail.Address.Trim().Split(new char[] { '|' });
                if (addr.Length == 4)
                {
                    txtProvince.Text = addr[0];
                    txtCity.Text = addr[1];
                    txtTown.Text = addr[2];
                    txtAddress.Text = addr[3];
                }

                // Shows the QR code for a stored website at once; the click handler ignores its
                // null sender and arguments.
                if (txtWebsite.Text.Length > 0)
                {
                    btnBuildQRcode_Click(null, null);
                }
            }
            else
            {
                // Only shop keys without all ten of these prefixes are fetched remotely; a
                // prefixed shop with no cache entry opens with empty fields.
                if (!Shop.StartsWith("AL:") && !Shop.StartsWith("WD:") && !Shop.StartsWith("YZ:") && !Shop.StartsWith("ZH:") && !Shop.StartsWith("AS:") && !Shop.StartsWith("PD:") && !Shop.StartsWith("DY:") && !Shop.StartsWith("HS:") && !Shop.StartsWith("WX:") && !Shop.StartsWith("KS:"))
                {
                    LoadData();
                }
            }
        }

        /// <summary>
        /// Asks any earlier load worker to cancel and replaces it with a new one. The wait
        /// indicator shown here is cleared in requestGetWorker_RunWorkerCompleted.
        /// </summary>
        public void LoadData()
        {
            if (this.requestGetWorker != null)
            {
                this.requestGetWorker.CancelAsync();
            }
            Utility.ShowWait(this);
            requestGetWorker = new BackgroundWorker();
            requestGetWorker.WorkerSupportsCancellation = true;
            requestGetWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.requestGetWorker_DoWork);
            requestGetWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.requestGetWorker_RunWorkerCompleted);
            requestGetWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread and touches no controls. It picks the API by the shop prefix and
        /// leaves the response in e.Result, where the completion handler branches on its type. A
        /// "JD:" key yields a JD response, and every other key yields a
        /// LogisticsAddressSearchResponse.
        /// </summary>
        private void requestGetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (shop.StartsWith("JD:"))
            {
                JdClient client = new JdClient(Utility.GetSessionKey(shop));
                Jd.Api.Request.VenderShipaddressQueryRequest request = new Jd.Api.Request.VenderShipaddressQueryRequest();
                Jd.Api.Response.VenderShipaddressQueryResponse response = client.Request<Jd.Api.Response.VenderShipaddressQueryResponse>(request);
                e.Result = response;
                return;
            }
            if (shop.StartsWith("DW:"))
            {
                // The "DW:" branch wraps its one default address in a Top search response, so the
                // completion handler reads it the same way as the generic path.
                string _sessionkey = Utility.GetSessionKey(shop);
                string error;
                Top.Api.Domain.AddressResult addr = DeWuUtil.RequestDefaultDeliverAddress(Shop, _sessionkey, out error);
                Top.Api.Response.LogisticsAddressSearchResponse res1 = new Top.Api.Response.LogisticsAddressSearchResponse();
                if (error == null && addr != null)
                {
                    res1.Addresses = new System.Collections.Generic.List<Top.Api.Domain.AddressResult>();
                    res1.Addresses.Add(addr);
                }
                else
                {
                    // On failure the response gets an error code and the message instead of
                    // addresses.
                    res1.ErrCode = "500001";
                    res1.ErrMsg = error;
                }
                e.Result = res1;
                return;
            }

            Top.Api.Request.LogisticsAddressSearchRequest request1 = new Top.Api.Request.LogisticsAddressSearchRequest();
            // Asks the logistics search only for the default sending address.
            request1.Rdef = "send_def";
            TopClient topClient = new TopClient(Utility.GetTaobaoAppKey(shop), Utility.GetTaoBaoAppSecret(shop), Utility.GetSessionKey(shop));
            Top.Api.Response.LogisticsAddressSearchResponse response1 = topClient.Request<Top.Api.Response.LogisticsAddressSearchResponse>(request1);
            e.Result = response1;
        }

        private void requestGetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the request ran, so this returns before touching
            // disposed controls.
            if (IsDisposed) { return; }
            Utility.CancelWait(this);

            // An exception thrown in DoWork arrives here as e.Error and is only logged; the fields
            // stay as loaded.
            if (e.Error != null) { Utility.WriteLine(e.Error.ToString()); return; }
            if (e.Result == null) { return; }

            // The JD result carries JSON text in returnAddressResult. Only entries in
            // "ship_address_s" whose default_address_flag is "1" fill the fields.
            if (e.Result is Jd.Api.Response.VenderShipaddressQueryResponse)
            {
                Jd.Api.Response.VenderShipaddressQueryResponse response = e.Result as Jd.Api.Response.VenderShipaddressQueryResponse;
                if (response.IsError) { return; }

                try
                {
                    Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                    json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(response.returnAddressResult)));
                    if (json != null && json.Contains("ship_address_s"))
                    {
                        Jayrock.Json.JsonArray addresses = json["ship_address_s"] as Jayrock.Json.JsonArray;

                        for (int i = 0; i < addresses.Count; i++)
                        {
                            Jayrock.Json.JsonObject item = addresses.GetObject(i);
                            string def = JdUtil.GetStringValue(item["default_address_flag"]);
                            if ("1".Equals(def))
                            {
                                // Drops the three-character prefix from the key, so "JD:abc"
                                // becomes "abc".
                                txtName.Text = shop.Substring(3);

                                if (item.Contains("contact"))
                                {
                                    txtContactMan.Text = JdUtil.GetStringValue(item["contact"]);
                                }

                                if (item.Contains("phone"))
                                {
                                    string tel = JdUtil.GetStringValue(item["phone"]);
                                    // A number starting with "1" goes to the mobile box and any
                                    // other number to the landline box.
                                    if (tel != null && tel.Trim().StartsWith("1"))
                                    {
                                        txtMobile.Text = tel.Trim();
                                    }
                                    else
                                    {
                                        txtTel.Text = tel.Trim();
                                    }
                                }

                                if (item.Contains("zip_code"))
                                {
                                    txtPostCode.Text = JdUtil.GetStringValue(item["zip_code"]);
                                }

                                if (item.Contains("full_address"))
                                {
                                    string fulladdr = JdUtil.GetStringValue(item["full_address"]);
                                    // Only addresses longer than ten characters after trimming are
                                    // parsed. Spaces are removed first, and the parser writes the
                                    // parts into the Receiver fields of a scratch ExpressMessage.
                                    if (fulladdr != null && fulladdr.Trim().Length>10)
                                    {
                                        Evmenia.DranoNo.Windows.Entities.ExpressMessage em = new ExpressMessage();
                                        WSHelper.Parser.AddressParser parser = new WSHelper.Parser.AddressParser(em, fulladdr.Replace(" ", string.Empty)) { OnlyAddress = true, ParserMatchs = WSHelper.Entities.ParserMap.DefaultParserMap.Maps["AddressParser"] };
                                        parser.Do();
                                        txtProvince.Text = em.ReceiverProvince;
                                        txtCity.Text = em.ReceiverCity;
                                        txtTown.Text = em.ReceiverTown;
                                        txtAddress.Text = em.ReceiverAddress;
                                        // Saves on its own only when province and city were both
                                        // found; autoSave makes the save quiet and leaves the
                                        // dialog open.
                                        if (txtProvince.Text.Length > 0 && txtCity.Text.Length > 0)
                                        {
                                            autoSave = true;
                                            btnOK_Click(null, null);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // A parse failure is only logged; fields already filled keep their values.
                    Utility.WriteLine(ex.ToString());
                }


                return;
            }

            // Every non-JD result, including the wrapped "DW:" one, is this type.
            Top.Api.Response.LogisticsAddressSearchResponse response1 = e.Result as Top.Api.Response.LogisticsAddressSearchResponse;
            if (response1.IsError) { return; }
            if (response1.Addresses != null)
            {
                // Only the first address is used, and a null property leaves its box unchanged.
                // Country goes to the town box.
                Top.Api.Domain.AddressResult addr1 = response1.Addresses[0];
                if (addr1.SellerCompany != null)
                {
                    txtName.Text = addr1.SellerCompany;
                }
                if (addr1.ContactName != null)
                {
                    txtContactMan.Text = addr1.ContactName;
                }
                if (addr1.Phone != null)
                {
                    txtTel.Text = addr1.Phone;
                }
                if (addr1.MobilePhone != null)
                {
                    txtMobile.Text = addr1.MobilePhone;
                }
                if (addr1.ZipCode != null)
                {
                    txtPostCode.Text = addr1.ZipCode;
                }
                if (addr1.Province != null)
                {
                    txtProvince.Text = addr1.Province;
                }
                if (addr1.City != null)
                {
                    txtCity.Text = addr1.City;
                }
                if (addr1.Country != null)
                {
                    txtTown.Text = addr1.Country;
                }
                if (addr1.Addr != null)
                {
                    txtAddress.Text = addr1.Addr;
                }
                // The fetched data is saved without asking whenever the Addresses list is
                // non-null.
                autoSave = true;
                btnOK_Click(null, null);
            }
        }

        #endregion

        #region 提交

        /// <summary>
        /// Called by the button and by the load handlers with null arguments. Nothing is sent
        /// unless CheckData passes. The record starts from the cached entry's Clone(), or a new
        /// ShopMail, so the cache changes only after the server accepts the save.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                Utility.ShowWait(this);
                if (AppCache.GetShopMail(shop) == null)
                {
                    this.shopMail = new Evmenia.DranoNo.DataProviders.Entities.ShopMail();
                }
                else
                {
                    this.shopMail = AppCache.GetShopMail(shop).Clone();
                }
                shopMail.Shop = Shop;
                shopMail.Name = txtName.Text;
                // Joins the parts in the four-part form that Load splits, e.g. "A","B","C","D"
                // gives "A|B|C|D". A '|' typed inside any box changes the part count, and Load
                // then puts the whole string in txtAddress.
                shopMail.Address = string.Format("{0}|{1}|{2}|{3}", txtProvince.Text, txtCity.Text, txtTown.Text, txtAddress.Text);
                shopMail.Fax = txtFax.Text;
                shopMail.Tel = txtTel.Text;
                shopMail.Postcode = txtPostCode.Text;
                shopMail.Email = txtEmail.Text;
                shopMail.ContactMan = txtContactMan.Text;
                shopMail.ContactTel = txtMobile.Text;
                // Only the website is trimmed; the other fields are saved as typed.
                shopMail.Website = txtWebsite.Text.Trim();


                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(requestModifyWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestModifyWorker_RunWorkerCompleted);
                // The shopMail field keeps the record, and the worker gets only its JSON; the
                // completion handler later adds this same instance to the cache.
                worker.RunWorkerAsync(shopMail.ToJSONString());
            }
        }

        /// <summary>
        /// Checks the five boxes the designer marks MustInput, in screen order: contact, province,
        /// city, town, street. The first one that fails gets focus and stops the check.
        /// </summary>
        private bool CheckData()
        {
            if (!txtContactMan.Validate())
            {
                txtContactMan.Focus();
                return false;
            }

            if (!txtProvince.Validate())
            {
                txtProvince.Focus();
                return false;
            }

            if (!txtCity.Validate())
            {
                txtCity.Focus();
                return false;
            }

            if (!txtTown.Validate())
            {
                txtTown.Focus();
                return false;
            }
            if (!txtAddress.Validate())
            {
                txtAddress.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs off the UI thread. It posts the service, action and JSON fields to the HTTP server
        /// and returns the body and status code in a ResponseResult.
        /// </summary>
        private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection param = new System.Collections.Specialized.NameValueCollection();
            param.Add("service", "ExpressService");
            param.Add("action", "CreateOrModifyShopMail");
            param.Add("param1", e.Argument.ToString());
            ResponseResult res = new ResponseResult();
            res.Text = client.Post(Utility.GetHttpServerAddress(), param);
            res.Status = client.StatusCode;
            client = null;
            e.Result = res;
        }

        private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skips the update if the form is already disposed.
            if (IsDisposed) { return; }

            // On a transport exception it clears the wait indicator and autoSave before showing
            // the message, so a later manual save behaves normally.
            if (e.Error != null)
            {
                Utility.CancelWait(this);
                autoSave = false;
                MessageBox.Show(e.Error.Message);
                return;
            }
            ResponseResult r = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // Only an HTTP 200 body is checked for an error payload; any other status becomes an
            // error built from the status code.
            if (r.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(r.Text);
                if (error == null)
                {
                    if (AppCache.ShopMailList == null)
                    {
                        AppCache.ShopMailList = new System.Collections.Generic.List<ShopMail>();
                    }
                    else
                    {
                        // Scans from the end and stops at the first entry for this shop, so at
                        // most one old entry is removed before the new record is added.
                        for (int i = AppCache.ShopMailList.Count - 1; i >= 0; i--)
                        {
                            if (AppCache.ShopMailList[i].Shop.Equals(shop))
                            {
                                AppCache.ShopMailList.RemoveAt(i);
                                break;
                            }
                        }
                    }

                    AppCache.ShopMailList.Add(shopMail);

                    // A manual save confirms and sets DialogResult to OK, which closes a modal
                    // dialog; an automatic save leaves the dialog open.
                    if (!autoSave)
                    {
                        MessageBox.Show("保存成功");
                        DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(r.Status));
            }
            // Reached after every outcome except a disposed form or an exception, so only the one
            // programmatic call is quiet.
            autoSave = false;
        }

        #endregion

        /// <summary>
        /// The most recent address-fetch worker, kept so LoadData can cancel it.
        /// </summary>
        private BackgroundWorker requestGetWorker;
        /// <summary>
        /// Set just before the load handlers call btnOK_Click, so the save completion skips the
        /// message box and the dialog close.
        /// </summary>
        private bool autoSave = false;
        /// <summary>
        /// The record being saved, shared between btnOK_Click and the save completion handler.
        /// </summary>
        private ShopMail shopMail;
        /// <summary>
        /// The most recent image worker; LoadImage cancels it when it is replaced.
        /// </summary>
        private BackgroundWorker requestImgWorker;

        /// <summary>
        /// The designer also makes this button the CancelButton, so Esc closes the dialog the same
        /// way.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void btnBuildQRcode_Click(object sender, EventArgs e)
        {
            if (txtWebsite.Text.Trim().Length > 0)
            {
                if (txtWebsite.Text.Trim().ToLower().StartsWith("http"))
                {
                    string url = txtWebsite.Text.Trim();
                    string localImgPath = Utility.GenerateLocalCachePath(url);
                    if (System.IO.File.Exists(localImgPath))
                    {
                        ShowQrCode(localImgPath);
                        return;
                    }
                    LoadImage(url);
                }
            }
        }

        /// <summary>
        /// ImageLocation loads the picture from the file path. The first show grows the form by the
        /// 100-pixel picture height so the box at y=204 fits; the Visible check stops it from
        /// growing again.
        /// </summary>
        private void ShowQrCode(string localImg)
        {
            picQRCode.ImageLocation = localImg;
            if (!picQRCode.Visible)
            {
                picQRCode.Visible = true;
                Height += picQRCode.Height;
            }
        }

        /// <summary>
        /// Requests cancellation of a running image worker before starting a new one, so the
        /// completion handler can drop the older result.
        /// </summary>
        private void LoadImage(string imageUrl)
        {
            if (requestImgWorker != null && requestImgWorker.IsBusy)
            {
                requestImgWorker.CancelAsync();
            }
            requestImgWorker = new BackgroundWorker();
            requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
            requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
            requestImgWorker.WorkerSupportsCancellation = true;
            requestImgWorker.RunWorkerAsync(imageUrl);
        }

        /// <summary>
        /// Fetches the URL with a five-second timeout and writes the cache file for that URL. An
        /// "image/" content type saves the body; any other type saves a QR code of the URL itself,
        /// version 6 in byte mode with level L error correction at scale 3. e.Result carries the
        /// file path.
        /// </summary>
        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            string imageUrl = e.Argument as string;
            // Cancellation is checked only here, before the request starts.
            if (worker.CancellationPending) { e.Result = null; return; }

            try
            {
                System.Net.WebRequest webRequest = System.Net.HttpWebRequest.Create(imageUrl);
                webRequest.Timeout = 5000;
                using (System.Net.WebResponse response = webRequest.GetResponse())
                {
                    string localImgPath = Utility.GenerateLocalCachePath(imageUrl);
                    //判断是否为图片格式
                    Utility.WriteLine("response.ContentType=" + response.ContentType);
                    if (response.ContentType.StartsWith("image/"))
                    {
                        System.IO.Stream responseStream = response.GetResponseStream();
                        using (System.IO.FileStream localFileStream = new System.IO.FileStream(localImgPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            // Copies the body through a 10 KB buffer until Read returns 0.
                            byte[] buffer = new byte[1024 * 10];
                            int bytesRead = 0;
                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                localFileStream.Write(buffer, 0, bytesRead);//写到本地文件
                            }
                            responseStream.Close();
                            localFileStream.Close();
                        }
                        Utility.WriteLine("download img:" + imageUrl + " success");
                    }
                    else
                    {
                        ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                        qrCodeEncoder.QRCodeVersion = 6;
                        qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
                        qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
                        qrCodeEncoder.QRCodeScale = 3;
                        using (System.Drawing.Bitmap bitmap = qrCodeEncoder.Encode(imageUrl, System.Text.Encoding.UTF8))
                        {
                            bitmap.Save(localImgPath);
                        }
                    }
                    e.Result = localImgPath;
                }
            }
            catch (Exception ex)
            {
                // On failure, a URL ending in .gif, .jpg or .png gives a null result, and the
                // completion handler then sets the error image. Any other URL is encoded as a QR
                // code, just as for a non-image response.
                if(imageUrl.ToLower().EndsWith(".gif") || imageUrl.ToLower().EndsWith(".jpg") || imageUrl.ToLower().EndsWith(".png"))
                {
                    Utility.WriteLine("download img:" + imageUrl + " faild:" + ex.Message);
                    e.Result = null;
                }
                else
                {
                    string localImgPath = Utility.GenerateLocalCachePath(imageUrl);
                    ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                    qrCodeEncoder.QRCodeVersion = 6;
                    qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
                    qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
                    qrCodeEncoder.QRCodeScale = 3;
                    using (System.Drawing.Bitmap bitmap = qrCodeEncoder.Encode(imageUrl, System.Text.Encoding.UTF8))
                    {
                        bitmap.Save(localImgPath);
                    }
                    e.Result = localImgPath;
                }
            }
        }

        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) { return; }
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            // A worker that LoadImage cancelled and replaced is ignored, so an older download
            // cannot overwrite a newer picture.
            if (worker.CancellationPending) { return; }
            if (e.Error == null && e.Result != null)
            {
                ShowQrCode(e.Result as string);
            }
            else
            {
                // Falls back to the designer's warning icon as the picture.
                picQRCode.Image = picQRCode.ErrorImage;
            }
        }

        /// <summary>
        /// Frees the image the picture box still holds when the form is disposed.
        /// </summary>
        private void DlgOrganInfo_Disposed(object sender, EventArgs e)
        {
            if (picQRCode.Image != null)
            {
                picQRCode.Image.Dispose();
            }
        }
    }
}
