/*
 * Lets the user pick new SKU property values for one order line and apply them. Loading the form
 * fills the header labels and starts a background worker that fetches the item's SKUs over the TOP
 * API; its completion handler also fetches the item's property_alias on the UI thread, then builds
 * one table row per "name:value" pair of the order's current properties. When a value cell starts
 * editing, its combo box is filled from the in-stock normal SKUs. OK looks for a normal SKU that
 * contains every chosen pair. If it finds one, it changes the order locally or sends an order SKU
 * update in a second worker; if not, it offers a local-only change. Order and Nick must be set
 * before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using TopClient = Evmenia.DranoNo.Windows.Trans.TopClient;
using System.Text.RegularExpressions;
using XPTable.Editors;
using XPTable.Events;



namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgEditSkuProperty : BasicForm
    {
        /// <summary>
        /// The order being edited. The Order property returns this same object, and a local or
        /// successful remote change writes the new property string back into it for the caller.
        /// </summary>
        private Order order;
        private string nick;
        private bool onlyChangeAtLocal;
        /// <summary>
        /// The item's SKUs from the fetch. It is assigned only when the response has at least one
        /// SKU, so it stays null otherwise, and GetProperties and btnOK_Click both check for that.
        /// </summary>
        private List<Sku> skus;
        /// <summary>
        /// Raw alias text of the item, searched with a "pid:vid:" regex so that a seller's own name
        /// for a value replaces the platform's name.
        /// </summary>
        private string property_alias;
        private BackgroundWorker requestGetWorker;
        private BackgroundWorker submitWorker;

        public Order Order
        {
            get { return order; }
            set { order = value; }
        }


        public string Nick
        {
            get { return nick; }
            set { nick = value; }
        }

        public bool OnlyChangeAtLocal
        {
            get { return onlyChangeAtLocal; }
            set { onlyChangeAtLocal = value; }
        }

        public DlgEditSkuProperty()
        {
            InitializeComponent();
            this.MinimumSize = new System.Drawing.Size(200, 200);
            InitializeLastSize();
        }

        /// <summary>
        /// Runs before the SKU fetch finishes, so the table stays empty until
        /// requestGetWorker_RunWorkerCompleted calls BindTable.
        /// </summary>
        private void DlgEditSkuProperty_Load(object sender, EventArgs e)
        {
            labTitle.Text = Order.Title;
            labSkuProperty.Text = GetSkuName(order.SkuPropertiesName);
            
            LoadSkus();
        }

        /// <summary>
        /// Shows a wait indicator that requestGetWorker_RunWorkerCompleted later removes, and
        /// passes the item's NumIid as the worker argument.
        /// </summary>
        private void LoadSkus()
        {
            if (requestGetWorker != null)
            {
                requestGetWorker.CancelAsync();
            }
            Utility.ShowWait(this);

            requestGetWorker = new BackgroundWorker();
            requestGetWorker.WorkerSupportsCancellation = true;
            requestGetWorker.DoWork += new DoWorkEventHandler(requestGetWorker_DoWork);
            requestGetWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestGetWorker_RunWorkerCompleted);
            requestGetWorker.RunWorkerAsync(Order.NumIid);
        }



        /// <summary>
        /// Runs off the UI thread, so it only builds and sends the request. Credentials come from
        /// Nick, and an exception here reaches the completed handler as e.Error.
        /// </summary>
        void requestGetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemSkusGetRequest getRequest = new ItemSkusGetRequest();
            getRequest.Fields = "sku_id,properties_name,status,quantity,outer_id";
            getRequest.NumIids = e.Argument.ToString();

            TopClient client = new TopClient(Utility.GetTaobaoAppKey(Nick), Utility.GetTaoBaoAppSecret(Nick), Utility.GetSessionKey(Nick));
            ItemSkusGetResponse itemSkusGetResponse = client.Request(getRequest);

            e.Result = itemSkusGetResponse;
        }



        /// <summary>
        /// Runs on the UI thread. The IsDisposed check comes first, so a dialog closed mid-request
        /// is never touched.
        /// </summary>
        void requestGetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelWait(this);
            // A thrown error and a missing result are handled the same way: a message, then
            // DialogResult Cancel, which closes the modal dialog.
            ItemSkusGetResponse itemSkusGetResponse = e.Error == null ? e.Result as ItemSkusGetResponse : null;


            if (itemSkusGetResponse == null)
            {
                MessageBox.Show("下载规格属性失败，请稍后重试");
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            if (itemSkusGetResponse.IsError)
            {
                MessageBox.Show("下载规格属性失败，请稍后重试");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // With no SKUs nothing is bound and the dialog stays open with an empty table.
            if (itemSkusGetResponse.Skus != null && itemSkusGetResponse.Skus.Count > 0)
            {
                // This second request runs synchronously on the UI thread, after the wait
                // indicator has already been cancelled.
                Item item = FrmImportTaobao.GetItemDetailPlus(order.NumIid,Nick, "property_alias");
                if (item == null)
                {
                    MessageBox.Show("下载规格属性失败，请稍后重试");
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                property_alias = item.PropertyAlias;
                skus = itemSkusGetResponse.Skus;

                BindTable();
            }
        }


        /// <summary>
        /// Keeps only the part after the first colon of each ';' segment, trying a full-width colon
        /// when there is no ASCII one. Example: "颜色:红色;尺码:XL" gives "红色 XL " with a trailing space.
        /// Any segment with no colon of either kind, such as the empty one after a trailing ';',
        /// makes it return the input unchanged.
        /// </summary>
        public static string GetSkuName(string skuPropertyName)
        {
            if (skuPropertyName == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            string[] props = skuPropertyName.Split(';');
            foreach (string prop in props)
            {
                string[] kv = prop.Split(':');
                if (kv.Length <= 1)
                {
                    kv = prop.Split('：');
                }
                if (kv.Length <=1)
                {
                    return skuPropertyName;
                }
                sb.AppendFormat("{0} ", kv[1]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the value of the first pair whose name equals field, compared case-sensitively.
        /// Example: ("颜色:红色;尺码:XL", "尺码") gives "XL". It returns an empty string when no name
        /// matches, and the whole input if it reaches a segment with no colon first.
        /// </summary>
        public static string GetSkuName(string skuPropertyName, string field)
        {
            if (skuPropertyName == null)
            {
                return string.Empty;
            }
            string[] props = skuPropertyName.Split(';');
            foreach (string prop in props)
            {
                string[] kv = prop.Split(':');
                if (kv.Length <= 1)
                {
                    kv = prop.Split('：');
                }
                if (kv.Length <= 1)
                {
                    return skuPropertyName;
                }
                if (kv[0].Equals(field))
                {
                    return kv[1];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only segments that split into exactly two parts become rows: the name goes in the
        /// read-only column and its current value in the combo column. Rows are appended, not
        /// cleared.
        /// </summary>
        private void BindTable()
        {
            string skuPropertyName = order.SkuPropertiesName;

            foreach(string propValue in skuPropertyName.Split(';'))
            {
                string[] props = propValue.Split(':');
                if (props.Length == 2)
                {
                    tbPropertyRows.Rows.Add(new XPTable.Models.Row(new XPTable.Models.Cell[] {
                        new XPTable.Models.Cell(props[0]),
                        new XPTable.Models.Cell(GetSkuName(order.SkuPropertiesName,props[0]))
                    }));
                }

            }
           
        }

        /// <summary>
        /// Column 1 is colValue. Its choices are rebuilt from the row's name cell every time
        /// editing starts, so they reflect the current skus.
        /// </summary>
        private void tbProperty_BeginEditing(object sender, CellEditEventArgs e)
        {
            if (e.Editor is ComboBoxCellEditor && e.Column == 1)
            {
                ((ComboBoxCellEditor)e.Editor).Items.Clear();
                ((ComboBoxCellEditor)e.Editor).Items.AddRange(GetProperties(tbPropertyRows.Rows[e.Row].Cells[0].Text));
            }
        }


        /// <summary>
        /// Each SKU PropertiesName segment is expected as "pid:vid:name:value". Only SKUs with
        /// status "normal" and at least order.Num in stock count. Example: with "p1:v1:颜色:黑色" and
        /// alias text "p1:v1:深黑", field "颜色" yields "深黑". The dictionary removes duplicate display
        /// names.
        /// </summary>
        private string[] GetProperties(string field)
        {
            Dictionary<string, bool> dict = new Dictionary<string, bool>();

            if (skus != null)
            {
                foreach (Sku sku in skus)
                {

                    if ("normal".Equals(sku.Status) && sku.Quantity >= order.Num)
                    {

                        string propertiesName = sku.PropertiesName;
                        foreach (string propertyName in propertiesName.Split(';'))
                        {
                            string[] names = propertyName.Split(':');
                            if (names.Length == 4)
                            {
                                string dispName = names[3];
                                if (property_alias != null)
                                {
                                    // The capture runs up to the next ';'. The class [^;$]
                                    // excludes a literal '$' too, since '$' is not an anchor
                                    // inside brackets.
                                    Regex regex = new Regex(names[0] + ":" + names[1] + ":([^;$]+)");
                                    Match match = regex.Match(property_alias);
                                    if (match.Success)
                                    {
                                        dispName = match.Groups[1].Value;
                                    }
                                }

                                if (names[2].Equals(field) && !dict.ContainsKey(dispName))
                                {
                                    dict[dispName] = true;
                                }
                            }


                        }
                    }
                }
            }
            string[] values = new string[dict.Keys.Count];
            dict.Keys.CopyTo(values, 0);

            return values;
        }

        /// <summary>
        /// Every value cell must be non-blank; the first empty one is named in the message and
        /// nothing else happens.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tbPropertyRows.Rows.Count; i ++ )
            {
                if (tbPropertyRows.Rows[i].Cells[1].Text.Trim().Length <= 0)
                {
                    MessageBox.Show("请输入" + tbPropertyRows.Rows[i].Cells[0].Text );
                    return;
                }
            }

            Sku sku = null;
            if (skus != null)
            {
                foreach (Sku one in skus)
                {
                    if ("normal".Equals(one.Status))
                    {
                        // The appended ';' lets the last pair be matched with a terminator, so
                        // that choosing "XL" does not match "XXL". Example:
                        // "p:v:颜色:深黑;p2:v2:尺码:XL;" contains both "颜色:深黑;" and "尺码:XL;".
                        string propsName = ReplaceAlias(one.PropertiesName) + ";";
                        bool matches = true;
                        for (int i = 0; i < tbPropertyRows.Rows.Count; i++)
                        {

                            // In the four-part form each "name:value" follows "pid:vid:", so a
                            // real hit never sits at index 0.
                            if (propsName.IndexOf(string.Format("{0}:{1};", tbPropertyRows.Rows[i].Cells[0].Text, tbPropertyRows.Rows[i].Cells[1].Text)) <= 0)
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (matches)
                        {
                            Utility.WriteLine("{0}\t{1}", one.SkuId, one.PropertiesName);
                            sku = one;
                            break;
                        }
                    }
                }
            }
            if (sku != null)
            {
                // The local-only path skips the stock check; the remote path below rejects a
                // matched SKU whose Quantity is below order.Num.
                if (OnlyChangeAtLocal)
                {
                    UpdateSkuLocal();
                }
                else
                {
                    if (sku.Quantity < order.Num)
                    {
                        MessageBox.Show("“" + GetNewProperty() + "” 没有足够的库存");
                    }
                    else
                    {
                        // The order's SkuId and OuterSkuId are set before the update request is
                        // sent.
                        order.SkuId = sku.SkuId.ToString();
                        order.OuterSkuId = sku.OuterId;
                        UpdateSkuRemote(sku.SkuId);
                    }
                }
            }
            else
            {
                // When no SKU matches, only the order's property string changes, and only after
                // the user confirms.
                if(Utility.ShowConfirmDialog("本宝贝不存在规格：" + GetNewProperty() + "\n现只是临时修改以便打单和出库，不会更新到淘宝\n\n确定继续吗？"))
                {
                    UpdateSkuLocal();
                }
                
            }
        }

        /// <summary>
        /// 使用replacedPropertyName
        /// </summary>
        private string ReplaceAlias(string propertyNames)
        {
            // Rebuilds each four-part segment with the value replaced by its alias where the regex
            // finds one, keeping pid, vid and name. The result is the form that btnOK_Click
            // searches for the chosen pairs.
            StringBuilder sb = new StringBuilder();
            string[] props = propertyNames.Split(';');
            for (int i = 0; i < props.Length; i++)
            {
                if (sb.Length > 0)
                {
                    sb.Append(";");
                }
                string[] nameValue = props[i].Split(':');
                if (nameValue.Length == 4)
                {
                    string dispValue = nameValue[3];
                    if (property_alias != null)
                    {
                        Regex regex = new Regex(nameValue[0] + ":" + nameValue[1] + ":([^;$]+)");
                        Match match = regex.Match(property_alias);
                        if (match.Success)
                        {
                            dispValue = match.Groups[1].Value;
                        }
                    }

                    sb.AppendFormat("{0}:{1}:{2}:{3}", nameValue[0], nameValue[1], nameValue[2], dispValue);
                }
                else
                {
                    sb.Append(propertyNames);
                }
            }
            return sb.ToString();

        }

        /// <summary>
        /// Setting DialogResult OK closes the modal dialog, and the caller then reads the updated
        /// Order.
        /// </summary>
        private void UpdateSkuLocal()
        {
            order.SkuPropertiesName = GetNewProperty();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Joins the rows as "name:value" pairs with ';' and no trailing separator. Example: rows
        /// 颜色/深黑 and 尺码/XL give "颜色:深黑;尺码:XL", the two-part form that BindTable and GetSkuName
        /// parse.
        /// </summary>
        private string GetNewProperty()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < tbPropertyRows.Rows.Count; i ++ )
            {
                if (sb.Length > 0)
                {
                    sb.Append(";");
                }
                sb.AppendFormat("{0}:{1}", tbPropertyRows.Rows[i].Cells[0].Text, tbPropertyRows.Rows[i].Cells[1].Text);
            }
            return sb.ToString();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }




        /// <summary>
        /// The SKU id is boxed as the worker argument and cast back to long in submitWorker_DoWork;
        /// the wait indicator shown here is removed in submitWorker_RunWorkerCompleted.
        /// </summary>
        public void UpdateSkuRemote(long skuId)
        {
            if (submitWorker != null)
            {
                submitWorker.CancelAsync();
            }
            Utility.ShowWait(this);

            submitWorker = new BackgroundWorker();
            submitWorker.WorkerSupportsCancellation = true;
            submitWorker.DoWork += new DoWorkEventHandler(submitWorker_DoWork);
            submitWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(submitWorker_RunWorkerCompleted);
            submitWorker.RunWorkerAsync(skuId);

        }

        /// <summary>
        /// Sends the order line's Oid with the chosen SKU id, using the same Nick-based credentials
        /// as the fetch.
        /// </summary>
        void submitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            TradeOrderskuUpdateRequest req = new TradeOrderskuUpdateRequest();
            req.Oid = Order.Oid;
            req.SkuId = (long)e.Argument;

            TopClient client = new TopClient(Utility.GetTaobaoAppKey(Nick), Utility.GetTaoBaoAppSecret(Nick), Utility.GetSessionKey(Nick));
            TradeOrderskuUpdateResponse tradeOrderskuUpdateResponse = client.Request(req);

            e.Result = tradeOrderskuUpdateResponse;


        }

        /// <summary>
        /// On failure the dialog stays open, so the user can pick again or cancel. The logged line
        /// carries the error and sub-error codes, and the user sees only SubErrMsg.
        /// </summary>
        void submitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            TradeOrderskuUpdateResponse tradeOrderskuUpdateResponse = e.Error == null ? e.Result as TradeOrderskuUpdateResponse : null;
            if (tradeOrderskuUpdateResponse == null)
            {
                MessageBox.Show("更新规格属性失败，服务器正忙");
                return;
            }
            else if (tradeOrderskuUpdateResponse.IsError)
            {
                Utility.WriteLine("TradeMemoUpdate[Oid={0},SkuId={1}] Error:{2},{3},{4},{5}", order.Oid, order.SkuId, tradeOrderskuUpdateResponse.ErrCode, tradeOrderskuUpdateResponse.ErrMsg, tradeOrderskuUpdateResponse.SubErrCode, tradeOrderskuUpdateResponse.SubErrMsg);
                MessageBox.Show("更新失败：" + tradeOrderskuUpdateResponse.SubErrMsg);
                return;
            }

            // Only after the remote update succeeds is the local property string changed and the
            // dialog closed with OK.
            UpdateSkuLocal();
        }

        

        
    }
}
