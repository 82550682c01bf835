/*
 * A WinForms user control that shows one ExpressMessage for editing: sender, receiver and order
 * details, the goods text, the weight, a logistics company picked from a grid and a waybill
 * number. The constructor stores the message and builds the controls. BindData then copies the
 * message into the text boxes and fills grdCompany from AppCache.EnableLogisticsCompanyList.
 * GetResult and SaveTo read the edited boxes back into a message, and SaveSendWareInfo persists a
 * changed company and waybill. CheckReachable and the address-update button run API requests on
 * BackgroundWorker threads and apply the results in RunWorkerCompleted handlers on the UI thread.
 * Every grid row keeps its LogisticsCompany in Tag, and each method that reads the grid casts it
 * back from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using System.ComponentModel;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    /// <summary>
    /// Raises OnLogisticsCompanyChanged when the selected grid row changes and SetShopMail when the
    /// sender-address button is clicked. The hosting code subscribes to both and reacts to them.
    /// </summary>
    public class ExpressForm : UserControl
    {
        /// <summary>
        /// The message being edited. BindData reads it, and BindSenderData and SaveWareExplain
        /// write into it. SaveSendWareInfo and the address-update worker also update it and its
        /// Trade in place, while GetResult works on a clone.
        /// </summary>
        private ExpressMessage message;
        /// <summary>
        /// Set by the first call to CheckOnlineLogistic, so the reachability query is started at
        /// most once for this control.
        /// </summary>
        private bool checkedOnline = false;

        public ExpressMessage Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Returns the company held in the Tag of the row of the first selected cell, or null when
        /// nothing is selected. The grid uses full-row selection, so any selected cell identifies
        /// the row.
        /// </summary>
        public LogisticsCompany LogisticsCompany
        {
            get
            {
                LogisticsCompany company = null;
                if(grdCompany.SelectedCells.Count > 0)
                {
                    company = grdCompany.Rows[grdCompany.SelectedCells[0].RowIndex].Tag as LogisticsCompany;
                }
                return company;
            }
        }

        /// <summary>
        /// Only builds the controls. Message stays null here, and BindData dereferences it, so
        /// Message must be set before BindData is called.
        /// </summary>
        public ExpressForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Message is assigned before BindData because BindData reads it. InitializeComponent runs
        /// before BindData because BindData fills the controls it creates.
        /// </summary>
        public ExpressForm(ExpressMessage message)
        {
            this.Message = message;
            InitializeComponent();
            BindData();
			// When the operation check for 1405 fails and the message belongs to a real trade (Tid
			// > 0), the receiver panel and both order group boxes are disabled, so nothing in them
			// can be edited.
			bool operationValid = Utility.CheckOperation(1405);
			if (!operationValid)
			{
				if(message.Trade != null && message.Trade.Tid > 0)
                {
                    roundPanel2.Enabled = false;
                    groupBox1.Enabled = false;
                    groupBox2.Enabled = false;
                }
			}
            // The SelectionChanged handler is attached only after BindData has selected the
            // matching row. During construction no subscriber can be attached to
            // OnLogisticsCompanyChanged yet, so ExpressForm_Load raises the event again later.
            grdCompany.SelectionChanged += new EventHandler(grdCompany_SelectionChanged);
            // Checks the menu item whose Tag ("0", "1" or "2") matches the saved
            // WareExplainSortBy, and wires every item to sortMenu_Click.
            foreach (ToolStripMenuItem item in contextMenuStrip1.Items)
            {
                if(item.Tag.ToString().Equals(UserSetting.WareExplainSortBy.ToString()))
                {
                    item.Checked = true;
                }
                item.Click += new EventHandler(sortMenu_Click);
            }
        }

        /// <summary>
        /// Raises OnLogisticsCompanyChanged for the selected row once the control loads. When
        /// BindData selected that row during construction, no handler could have been subscribed
        /// yet.
        /// </summary>
        private void ExpressForm_Load(object sender, EventArgs e)
        {
            if(grdCompany.SelectedCells.Count > 0 && OnLogisticsCompanyChanged != null)
            {
                LogisticsCompany company = grdCompany.Rows[grdCompany.SelectedCells[0].RowIndex].Tag as LogisticsCompany;
                OnLogisticsCompanyChanged(grdCompany, company);
            }
        }

        /// <summary>
        /// Copies the receiver, sender and order fields from Message into the text boxes. It
        /// decides which controls are editable from the trade status and Tid, and adds one grid row
        /// per enabled logistics company.
        /// </summary>
        public void BindData()
        {
            txtReceiverOrgan.Text = Message.ReceiverOrgan;
            txtReceiverName.Text = Message.ReceiverName;
            txtReceiverSite.Text = Message.ReceiverSite;
            txtReceiverProvince.Text = Message.ReceiverProvince;
            txtReceiverCity.Text = Message.ReceiverCity;
            txtReceiverTown.Text = Message.ReceiverTown;
            // When the trade has a receiver address, the shown address is formatted from the trade
            // by Utility.OutputReceiverAddress rather than taken from the message text.
            if (Message.Trade != null && Message.Trade.ReceiverAddress != null)
            {
                txtReceiverAddress.Text = Utility.OutputReceiverAddress(Message.Trade);
            }
            else
            {
                txtReceiverAddress.Text = Message.ReceiverAddress;
            }
            txtReceiverZipcode.Text = Message.ReceiverZipcode;
            txtReceiverTel.Text = Message.ReceiverTel;
            txtReceiverMobile.Text = Message.ReceiverMobile;
            // Disables the address-update button when there is no trade or when the trade's
            // TradeFrom equals one of the listed codes.
            if (Message.Trade == null || "JD".Equals(Message.Trade.TradeFrom) || "AL".Equals(Message.Trade.TradeFrom) || 
                "WD".Equals(Message.Trade.TradeFrom) || "YZ".Equals(Message.Trade.TradeFrom) || "ZH".Equals(Message.Trade.TradeFrom) ||
                "PD".Equals(Message.Trade.TradeFrom) || "DY".Equals(Message.Trade.TradeFrom) || "KS".Equals(Message.Trade.TradeFrom) || "HS".Equals(Message.Trade.TradeFrom))
            {
                btnUpdateAddress.Enabled = false;
            }
            BindSenderData(Message);
            txtOrderTitle.Text = Message.OrderTitle;
            txtOrderNick.Text = Message.OrderNick;
            // For a seller nick starting with "AL:", the buyer nick is stored with a ",cnalichn"
            // suffix. panel6_Click splits this Tag at the comma into a nick and a site id, and
            // uses "cntaobao" as the site when there is no comma.
            if(Message.SellerNick.StartsWith("AL:"))
            {
                picWangWang.Tag = Message.OrderNick + ",cnalichn";
            }
            else
            {
                picWangWang.Tag = Message.OrderNick;
            }
            txtOrderId.Text = Message.OrderId;
            txtOrderNote.Text = Message.OrderNote;
            txtOrderMoney.Text = Message.OrderMoney;
            txtOrderPostFee.Text = Message.OrderPostFee;
            txtOrderWareExplain.Text = Message.OrderWareExplain;
            txtOrderNum.Text = Message.OrderNum;
            // The weight box shows the number without the "KG" suffix, and SaveTo appends it
            // again. For example, "1.5KG" displays as 1.5 and is saved back as "1.5KG".
            txtWeight.Text = Message.Weight.Replace("KG", string.Empty);
            txtBuyerMessage.Text = Message.BuyerMessage;

            txtExpressCode.Text = Message.ExpressCode;
            // Only trades in WAIT_SELLER_SEND_GOODS or SELLER_CONSIGNED_PART allow the waybill
            // number to be edited. For those trades the address button is shown only when Tid is
            // positive.
            if (Message.Trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || Message.Trade.Status.Equals("SELLER_CONSIGNED_PART"))
            {
                if (Message.Trade.Tid > 0)
                {
                    btnUpdateAddress.Visible = true;
                }
                else
                {
                    btnUpdateAddress.Visible = false;
                }                
                txtExpressCode.ReadOnly = false;
            }
            else
            {
                txtExpressCode.ReadOnly = true;
                btnUpdateAddress.Visible = false;
            }

            int index;
            // Each enabled company becomes a row holding its name and an empty reachability icon.
            // The row Tag keeps the LogisticsCompany object, which CheckReachable, SaveTo and the
            // other grid readers cast back. The row whose Code equals Message.LogisticsCompany
            // becomes the current cell.
            foreach (LogisticsCompany company in AppCache.EnableLogisticsCompanyList)
            {
                index = grdCompany.Rows.Add(new object[] { company.Name, Properties.Resources.icon_empty });
                grdCompany.Rows[index].Tag = company;
                if (company.Code.Equals(Message.LogisticsCompany))
                {                    
                    grdCompany.CurrentCell = grdCompany.Rows[index].Cells[0];
                    if (OnLogisticsCompanyChanged != null)
                    {
                        OnLogisticsCompanyChanged(grdCompany, company);
                    }
                }
            }

            // A message with no trade or a Tid of 0 or less hides the waybill panel and makes the
            // buyer message editable. SaveTo copies the buyer message back only when its box is
            // not read-only.
            if (Message.Trade == null || Message.Trade.Tid <= 0)
            {
                pnlExpressCode.Visible = false;
                txtBuyerMessage.ReadOnly = false;
            }
            btnUpdateAddress.Enabled = Utility.CheckOperation(1405);
        }

        /// <summary>
        /// Shows the sender fields of em. When em is a different object, its sender fields are
        /// first copied into Message, so Message and the boxes agree. BindData passes Message
        /// itself, which skips the copy.
        /// </summary>
        public void BindSenderData(ExpressMessage em)
        {
            if(em != Message)
            {
                Message.SenderOrgan = em.SenderOrgan;
                Message.SenderName = em.SenderName;
                Message.SenderSite = em.SenderSite;
                Message.SenderProvince = em.SenderProvince;
                Message.SenderCity = em.SenderCity;
                Message.SenderTown = em.SenderTown;
                Message.SenderAddress = em.SenderAddress;
                Message.SenderZipcode = em.SenderZipcode;
                Message.SenderTel = em.SenderTel;
                Message.SenderMobile = em.SenderMobile;                
            }
            txtSenderOrgan.Text = em.SenderOrgan;
            txtSenderName.Text = em.SenderName;
            txtSenderSite.Text = em.SenderSite;
            txtSenderProvince.Text = em.SenderProvince;
            txtSenderCity.Text = em.SenderCity;
            txtSenderTown.Text = em.SenderTown;
            txtSenderAddress.Text = em.SenderAddress;
            txtSenderZipcode.Text = em.SenderZipcode;
            txtSenderTel.Text = em.SenderTel;
            txtSenderMobile.Text = em.SenderMobile;            
        }

        /// <summary>
        /// Fills a clone of Message from the controls and returns it, so Message's own fields are
        /// not overwritten. The exception is the AvailableConfirmFee that SaveTo may set on
        /// Message.Trade.
        /// </summary>
        public ExpressMessage GetResult()
        {
            ExpressMessage msg = Message.Clone();
            SaveTo(msg);
            return msg;
        }

        /// <summary>
        /// Copies every text box into msg and derives the combined address fields.
        /// </summary>
        public void SaveTo(ExpressMessage msg)
        {
            msg.ReceiverOrgan = txtReceiverOrgan.Text;
            msg.ReceiverName = txtReceiverName.Text;
            msg.ReceiverSite = txtReceiverSite.Text;
            msg.ReceiverProvince = txtReceiverProvince.Text;
            msg.ReceiverCity = txtReceiverCity.Text;
            msg.ReceiverTown = txtReceiverTown.Text;
            msg.ReceiverAddress = txtReceiverAddress.Text;
            // AutoReLine rewraps the address into lines of at most 17 characters.
            msg.ReceiverAddress = AutoReLine(msg.ReceiverAddress, 17);
            msg.ReceiverZipcode = txtReceiverZipcode.Text;
            msg.ReceiverTel = txtReceiverTel.Text;
            msg.ReceiverMobile = txtReceiverMobile.Text;
            // Receiver parts are joined with single spaces, while the sender parts below are
            // concatenated without separators. For example, province A, city B, town C and address
            // D give "A B C D" for the receiver full address and "ABCD" for the sender.
            msg.ReceiverForepartAdd = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown;
            msg.ReceiverFullAddress = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown + " " + msg.ReceiverAddress;
            msg.ReceiverFullAddress = AutoReLine(msg.ReceiverFullAddress, 17);

            msg.SenderOrgan = txtSenderOrgan.Text;
            msg.SenderName = txtSenderName.Text;
            msg.SenderSite = txtSenderSite.Text;
            msg.SenderProvince = txtSenderProvince.Text;
            msg.SenderCity = txtSenderCity.Text;
            msg.SenderTown = txtSenderTown.Text;
            msg.SenderAddress = txtSenderAddress.Text;
            msg.SenderZipcode = txtSenderZipcode.Text;
            msg.SenderTel = txtSenderTel.Text;
            msg.SenderMobile = txtSenderMobile.Text;
            msg.SenderForepartAdd = msg.SenderProvince + msg.SenderCity + msg.SenderTown;
            msg.SenderFullAddress = msg.SenderProvince + msg.SenderCity + msg.SenderTown + msg.SenderAddress;
            msg.SenderFullAddress = AutoReLine(msg.SenderFullAddress, 17);

            msg.OrderTitle = txtOrderTitle.Text;
            msg.OrderNick = txtOrderNick.Text;
            msg.OrderId = txtOrderId.Text;
            msg.OrderNote = txtOrderNote.Text;
            msg.OrderMoney = txtOrderMoney.Text;
            msg.OrderPostFee = txtOrderPostFee.Text;
            // After SetWareExplain has picked a named field, the Tag holds that name. The text is
            // then written through msg's indexer to that field instead of to OrderWareExplain.
            if(txtOrderWareExplain.Tag == null)
            {
                msg.OrderWareExplain = txtOrderWareExplain.Text;
            }
            else
            {
                msg[(string)txtOrderWareExplain.Tag] = txtOrderWareExplain.Text;
            }
            msg.OrderNum = txtOrderNum.Text;
            msg.Weight = txtWeight.Text + "KG";
            // A read-only buyer-message box leaves msg.BuyerMessage as it came from the clone.
            if (!txtBuyerMessage.ReadOnly)
            {
                msg.BuyerMessage = txtBuyerMessage.Text;
            }

            // The company and waybill are written only for trades waiting to ship or partly
            // shipped; otherwise msg keeps its cloned values. With no selected row, the company
            // code becomes an empty string.
            if (Message.Trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || Message.Trade.Status.Equals("SELLER_CONSIGNED_PART"))
            {
                if (grdCompany.SelectedRows.Count > 0)
                {
                    LogisticsCompany logisticsCompany = (LogisticsCompany)grdCompany.SelectedRows[0].Tag;
                    msg.LogisticsCompany = logisticsCompany.Code;
                }
                else
                {
                    msg.LogisticsCompany = string.Empty;
                }
                msg.ExpressCode = txtExpressCode.Text;
            }

            // msg ends up referencing the same Trade object as Message.
            msg.Trade = Message.Trade;
            // When a weight is entered and the receiver name still equals the original, the parsed
            // weight is stored as text in Message.Trade.AvailableConfirmFee. This changes the
            // bound message's trade even though msg itself is a clone.
            if(txtWeight.Text.Trim().Length > 0 && Message.Trade != null && txtReceiverName.Text.Equals(Message.ReceiverName))
            {
                Message.Trade.AvailableConfirmFee = Utility.ParseDouble(txtWeight.Text.Trim()).ToString();            
            }  
        }


        /// <summary>
        /// Removes CR and LF characters, then cuts the text into chunks of maxLength characters,
        /// each followed by a new line, and trims the result. For example, 40 characters with
        /// maxLength 17 give lines of 17, 17 and 6 characters. Trim also removes spaces at the very
        /// start and end of the whole text.
        /// </summary>
        public static string AutoReLine(string text, int maxLength)
        {
            StringBuilder sb = new StringBuilder();
           
            StringBuilder sbLine = new StringBuilder();
            //替换换行成为空白
            text = text.Replace("\n", string.Empty).Replace("\r", string.Empty);

            // Counting is per char, so each Chinese character counts as one toward maxLength.
            for(int i = 0; i < text.Length; i++)
            {
                sbLine.Append(text[i]);
                if(sbLine.Length >= maxLength)
                {
                    sb.AppendLine(sbLine.ToString());                    
                    sbLine = new StringBuilder();
                }
            }

            if (sbLine.Length > 0)
            {
                sb.AppendLine(sbLine.ToString());
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Saves a changed company and waybill for a real trade that is waiting to ship or partly
        /// shipped. With async true, each trade id is pushed to a queue through Main. With async
        /// false, TradeStatusManager writes it directly, creating the trade record first when
        /// FindTrade returns 0 or less.
        /// </summary>
        public void SaveSendWareInfo(bool async)
        {
            if (Message.Trade != null && Message.Trade.Tid > 0)
            {
                if (Message.Trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || Message.Trade.Status.Equals("SELLER_CONSIGNED_PART"))
                {
                    string companyCode = string.Empty;
                    if (grdCompany.SelectedRows.Count > 0)
                    {
                        LogisticsCompany logisticsCompany = (LogisticsCompany)grdCompany.SelectedRows[0].Tag;
                        companyCode = logisticsCompany.Code;
                    }
                    string expressCode = txtExpressCode.Text;
                    // Nothing is saved when both the selected company code and the waybill text
                    // equal what Message already holds.
                    if (!(companyCode.Equals(Message.LogisticsCompany) && expressCode.Equals(Message.ExpressCode)))
                    {
                        //存储快递信息到本地数据库
                        Top.Api.Domain.Trade ptrade = Message.Trade;
                        List<long> tids = new List<long>();
                        // A non-empty BuyerMemo is read as a comma-separated list of trade ids,
                        // and each one gets the same company and waybill. For example, "11,12,"
                        // yields 11 and 12, with the empty piece skipped. Otherwise only the
                        // trade's own Tid is used, and long.Parse throws on any non-numeric piece.
                        if (ptrade.BuyerMemo != null && ptrade.BuyerMemo.Length > 0)
                        {
                            string[] tidstrs = ptrade.BuyerMemo.Split(',');
                            foreach (string tidc in tidstrs)
                            {
                                if (tidc.Length > 0)
                                {
                                    tids.Add(long.Parse(tidc));
                                }
                            }
                        }
                        else
                        {
                            tids.Add(ptrade.Tid);
                        }
                        foreach (long ptid in tids)
                        {
                            // Ids of 0 or less are skipped, so neither the store nor the trace
                            // queue sees them.
                            if (ptid > 0)
                            {
                                if (async)
                                {
                                    Main.PushTBTradeExpressInfoToQueue(ptid, companyCode, expressCode, ptrade.SellerNick, ptrade.BuyerNick, ptrade.Created, ptrade.Modified);
                                }
                                else
                                {
                                    if (TradeStatusManager.FindTrade(ptid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(ptrade.SellerNick, ptid, ptrade.BuyerNick, ptrade.Created, ptrade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(ptid, companyCode, expressCode);
                                }
                                // Trades whose seller nick Utility.IsTBTrade accepts also get a
                                // trace entry queued with the tag "QIMEN_ERP_CHECK".
                                if (Utility.IsTBTrade(ptrade.SellerNick))
                                {
                                    Main.PushTBTradeTraceToQueue(ptid.ToString(), ptrade.SellerNick, "QIMEN_ERP_CHECK");
                                }
                            }
                        }
                        // Message is updated only with non-empty values, so clearing the selection
                        // or the waybill never blanks the stored ones.
                        if (!string.IsNullOrEmpty(companyCode))
                        {
                            Message.LogisticsCompany = companyCode;

                        }
                        if (!string.IsNullOrEmpty(expressCode))
                        {
                            Message.ExpressCode = expressCode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs CheckReachable at most once. checkedOnline is set even when the trade has no
        /// positive Tid, so later calls do nothing in that case too.
        /// </summary>
        public void CheckOnlineLogistic()
        {
            if (!checkedOnline)
            {
                if (Message.Trade != null && Message.Trade.Tid > 0)
                {
                    CheckReachable(Message.Trade);
                }
                checkedOnline = true;
            }
        }

        /// <summary>
        /// Builds a comma-separated partner id list with one entry per grid row, using each
        /// company's Id, except that EYB and GDEMS both send 2. For example, rows with Ids 5, EYB
        /// and 9 give "5,2,9". A worker then sends the query with the trade; with no rows, no
        /// request is made.
        /// </summary>
        public void CheckReachable(Trade trade)
        {          
            StringBuilder sbPartnerIds = new StringBuilder();
            for (int i = 0; i < grdCompany.Rows.Count; i++)
            {
                LogisticsCompany company = (LogisticsCompany)grdCompany.Rows[i].Tag;
                if (sbPartnerIds.Length > 0)
                {
                    sbPartnerIds.Append(",");
                }
                if (company.Code.Equals("EYB") || company.Code.Equals("GDEMS"))
                {
                    sbPartnerIds.Append("2");
                }
                else
                {
                    sbPartnerIds.Append(company.Id);
                }
            }

            if (sbPartnerIds.Length > 0)
            {
                BackgroundWorker requestPartnerWorker = new BackgroundWorker();
                requestPartnerWorker.DoWork += new DoWorkEventHandler(requestPartnerWorker_DoWork);
                requestPartnerWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPartnerWorker_RunWorkerCompleted);
                requestPartnerWorker.RunWorkerAsync(new object[] { trade, sbPartnerIds.ToString() });
            }
            
        }

        /// <summary>
        /// Runs on a worker thread. It sends the trade's receiver address together with the partner
        /// ids to the reachability API and returns a dictionary that maps each partner id to a
        /// reachability code.
        /// </summary>
        private void requestPartnerWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            Trade trade = args[0] as Trade;
            string partnerIds = args[1] as string;
            LogisticsAddressReachableRequest request = new LogisticsAddressReachableRequest();
            // The address is province, city and district concatenated, then a space, then the
            // address formatted by Utility.OutputReceiverAddress.
            request.Address = trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict + " " + Utility.OutputReceiverAddress(trade);
            request.ServiceType = 88L;
            request.PartnerIds = partnerIds;
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
            LogisticsAddressReachableResponse response = client.Request<LogisticsAddressReachableResponse>(request);

            Dictionary<long, int> result = new Dictionary<long, int>();
            if (response != null && response.ReachableResultList != null)
            {
                foreach (AddressReachableResult reachableResult in response.ReachableResultList)
                {
                    // Results with a partner id of 0 or less are dropped. The raw Reachable value
                    // is stored first and replaced by 1 or 0 for the results the condition below
                    // selects: a value of 3, or any value other than 1 for partner 100 or 200734.
                    if (reachableResult.PartnerId > 0)
                    {
                        result[reachableResult.PartnerId] = (int)reachableResult.Reachable;
                        //EMS或者EMS经济，京东EMS需要检查是否可达性
                        if (reachableResult.Reachable == 3 
                            || (reachableResult.Reachable != 1 && (reachableResult.PartnerId == 100 || reachableResult.PartnerId == 200734))
                            )
                        {
                            // A cached per-trade answer from AppCache is reused when one exists.
                            // Otherwise FrmImportTaobaoOrder.CheckOnlineLogisticsOld is asked and
                            // its answer cached, so each trade and company pair is checked there
                            // only once while the cache holds it. An unknown partner id keeps its
                            // raw value.
                            string companyCode = AppCache.GetLogisticsCompanyCode(reachableResult.PartnerId);
                            if (companyCode != null)
                            {
                                if(AppCache.ExistTradeReachable(trade.Tid, companyCode))
                                {
                                    result[reachableResult.PartnerId] = (AppCache.IsReachable(trade.Tid, companyCode) ? 1 : 0);
                                }
                                else
                                {
                                    bool reached = FrmImportTaobaoOrder.CheckOnlineLogisticsOld(trade, companyCode);
                                    result[reachableResult.PartnerId] = (reached ? 1 : 0);
                                    AppCache.SetTradeReachable(trade.Tid, companyCode, reached);
                                }
                            }
                        }
                    }
                }
            }
            e.Result = result;
        }

        /// <summary>
        /// Returns at once if the control was disposed while the request ran. Each row maps its
        /// company to a partner id the same way CheckReachable did, so EYB and GDEMS both read
        /// entry 2. A value of 1 shows the ok icon, any other value the warning icon, and rows
        /// without an entry keep their icon.
        /// </summary>
        private void requestPartnerWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // The grid is enabled whether or not the request succeeded.
            grdCompany.Enabled = true;               
            if (e.Error == null && e.Result != null)
            {
                Dictionary<long, int> result = e.Result as Dictionary<long, int>;
                for (int i = 0; i < grdCompany.Rows.Count; i++)
                {
                    LogisticsCompany company = (LogisticsCompany)grdCompany.Rows[i].Tag;
                    long partnerId = company.Id;
                    if (company.Code.Equals("EYB") || company.Code.Equals("GDEMS"))
                    {
                        partnerId = 2;
                    }
                    if (result.ContainsKey(partnerId))
                    {
                        if (result[partnerId] == 1)
                        {
                            grdCompany.Rows[i].Cells[1].Value = grdCompany.Rows[i].Cells[1].Value = Properties.Resources.icon_ok_16;
                        }
                        else
                        {
                            grdCompany.Rows[i].Cells[1].Value = grdCompany.Rows[i].Cells[1].Value = Properties.Resources.icon_warning_16;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refuses partly shipped trades, "fenxiao" trades and sellers whose nick starts with any
        /// listed prefix, each with its own message, and then checks the required receiver fields.
        /// The request carries the trimmed receiver boxes and is sent by a worker while a wait
        /// indicator shows.
        /// </summary>
        private void btnUpdateAddress_Click(object sender, EventArgs e)
        {
			if (Message.Trade.Status.Equals("SELLER_CONSIGNED_PART"))
			{
				MessageBox.Show("订单已部分发货，不能修改地址");
				return;
			}
            if ("fenxiao".Equals(Message.Trade.Type))
            {
                MessageBox.Show("分销商订单不能修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("JD:"))
            {
                System.Windows.Forms.MessageBox.Show("京东订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("AL:"))
            {
                System.Windows.Forms.MessageBox.Show("阿里巴巴订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("AS:"))
            {
                System.Windows.Forms.MessageBox.Show("阿里淘工厂订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("WD:"))
            {
                System.Windows.Forms.MessageBox.Show("微店订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("YZ:"))
            {
                System.Windows.Forms.MessageBox.Show("有赞订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("ZH:"))
            {
                System.Windows.Forms.MessageBox.Show("折800订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("PD:"))
            {
                System.Windows.Forms.MessageBox.Show("拼多多订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("DY:"))
            {
                System.Windows.Forms.MessageBox.Show("抖音订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("KS:"))
            {
                System.Windows.Forms.MessageBox.Show("快手订单，不支持修改地址");
                return;
            }
            if (Message.Trade.SellerNick.StartsWith("HS:"))
            {
                System.Windows.Forms.MessageBox.Show("小红书订单，不支持修改地址");
                return;
            }
            if (!CheckShippingaddress())
            {
                return;
            }

            TradeShippingaddressUpdateRequest req = new TradeShippingaddressUpdateRequest();
            req.Tid = Message.Trade.Tid;
            req.ReceiverName = txtReceiverName.Text.Trim();
            req.ReceiverPhone = txtReceiverTel.Text.Trim();
            req.ReceiverMobile = txtReceiverMobile.Text.Trim();
            req.ReceiverState = txtReceiverProvince.Text.Trim();
            req.ReceiverCity = txtReceiverCity.Text.Trim();
            req.ReceiverDistrict = txtReceiverTown.Text.Trim();
            req.ReceiverAddress = txtReceiverAddress.Text.Trim();
            req.ReceiverZip = txtReceiverZipcode.Text.Trim();
            //is cainiao , need clear mask all txt
            if (!string.IsNullOrEmpty(Message.Trade.Oaid) && !FrmImportTaobaoOrder.ClearMaskAddressField(req))
            {
                System.Windows.Forms.MessageBox.Show("修改失败：收货人姓名、地址或手机电话含*号");
                return;
            }

            Utility.ShowWait(this);
            BackgroundWorker requestUpdateAddressWorker = new BackgroundWorker();
            requestUpdateAddressWorker.DoWork += new DoWorkEventHandler(requestUpdateAddressWorker_DoWork);
            requestUpdateAddressWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateAddressWorker_RunWorkerCompleted);
            requestUpdateAddressWorker.RunWorkerAsync(req);
        }

        /// <summary>
        /// Requires a non-blank name, province, city and street address, checked in that order. The
        /// first blank one gets a tooltip and the method returns false; town, zip and phone numbers
        /// may be empty.
        /// </summary>
        private bool CheckShippingaddress()
        {
            if (txtReceiverName.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(txtReceiverName, "请输入收件人姓名", true);
                return false;
            }
            if (txtReceiverProvince.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(txtReceiverProvince, "请输入收件人省份", true);
                return false;
            }
            if (txtReceiverCity.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(txtReceiverCity, "请输入收件人城市", true);
                return false;
            }
            if (txtReceiverAddress.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(txtReceiverAddress, "请输入收件人街道地址", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on a worker thread and returns null on success or an error string. Seller nicks
        /// starting with "WX:" go through WXUtil; after a successful update the trade is fetched
        /// again, and its receiver fields are copied into Message.Trade and saved with
        /// TBTradeManager.SaveWXAddress. Other sellers use a Top client built from the seller's
        /// key, secret and session.
        /// </summary>
        private void requestUpdateAddressWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            TradeShippingaddressUpdateRequest req = e.Argument as TradeShippingaddressUpdateRequest;
            string sellerNick = Message.Trade.SellerNick;
            string error = null;
            if (sellerNick.StartsWith("WX:"))
            {
                error = WXUtil.UpdateAddress(sellerNick, req);
                if (error == null)
                {
                    Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
                    // With no status entry for the seller, the update still reports success, but
                    // Message.Trade and the local store are not refreshed.
                    if (taobaoStatus != null)
                    {
                        Top.Api.Domain.Trade tradex = WXUtil.RequestTrade(sellerNick, taobaoStatus.UserId.ToString(), req.Tid.Value.ToString(), false, out error);
                        if (error == null)
                        {
                            //update db to newest
                            Message.Trade.ReceiverName = tradex.ReceiverName;
                            Message.Trade.ReceiverPhone = tradex.ReceiverPhone;
                            Message.Trade.ReceiverMobile = tradex.ReceiverMobile;
                            Message.Trade.ReceiverState = tradex.ReceiverState;
                            Message.Trade.ReceiverCity = tradex.ReceiverCity;
                            Message.Trade.ReceiverDistrict = tradex.ReceiverDistrict;
                            Message.Trade.ReceiverTown = tradex.ReceiverTown;
                            Message.Trade.ReceiverAddress = tradex.ReceiverAddress;
                            Message.Trade.ReceiverZip = tradex.ReceiverZip;
                            Message.Trade.BuyerNick = tradex.BuyerNick;
                            Message.Trade.Modified = tradex.Modified;

                            TBTradeManager.SaveWXAddress(req.Tid.Value,
                                Message.Trade.ReceiverName,
                                Message.Trade.ReceiverPhone, Message.Trade.ReceiverMobile,
                                Message.Trade.ReceiverState, Message.Trade.ReceiverCity,
                                Message.Trade.ReceiverDistrict, Message.Trade.ReceiverTown, Message.Trade.ReceiverAddress,
                                Message.Trade.ReceiverZip, Message.Trade.BuyerNick);
                        }
                    }
                }
            }
            else
            {
                Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(Message.Trade.SellerNick), Utility.GetTaoBaoAppSecret(Message.Trade.SellerNick), Utility.GetSessionKey(Message.Trade.SellerNick));
                TradeShippingaddressUpdateResponse response = client.Request<TradeShippingaddressUpdateResponse>(req);
                // A null response gives an error result. An error response gives SubErrMsg
                // followed directly by SubErrCode.
                if (response != null)
                {
                    if (response.IsError)
                    {
                        error = response.SubErrMsg + response.SubErrCode;
                    }
                    else if (!string.IsNullOrEmpty(Message.Trade.Oaid))
                    {
                        //如果有菜鸟oaid需要循环请求菜鸟oaid的变化
                        //菜鸟有时会同步慢，导致拉取的oaid跟原来的相同
                        for (int i = 0; i < 3; i++)
                        {
                            // For trades with an Oaid, up to three passes each wait 2 seconds and
                            // fetch the trade again, about 6 seconds in all on this worker. The
                            // loop stops on a failed fetch, on a changed Oaid, or on a later
                            // Modified with the same Oaid. If no pass sees a change, the local
                            // data stays as it was and the result is still success.
                            System.Threading.Thread.Sleep(2000);
                            TradeFullinfoGetRequest infoReq = new TradeFullinfoGetRequest();
                            infoReq.Fields = "tid,seller_nick,buyer_nick,receiver_name,receiver_state,receiver_city,receiver_district,receiver_town,receiver_address,receiver_zip,receiver_mobile,receiver_phone,oaid,modified,created";
                            infoReq.Tid = req.Tid;
                            infoReq.IncludeOaid = "true";
                            TradeFullinfoGetResponse newTrade = client.Request<TradeFullinfoGetResponse>(infoReq);
                            if (newTrade == null || newTrade.IsError)
                            {
                                break;
                            }
                            else
                            {
                                // A different Oaid means the new address has arrived. The receiver
                                // fields, Oaid and Modified are copied into Message.Trade and
                                // saved with TBTradeManager.SaveAddress.
                                if (!Utility.Equals(Message.Trade.Oaid, newTrade.Trade.Oaid))
                                {
                                    //已修改
                                    Message.Trade.ReceiverName = newTrade.Trade.ReceiverName;
                                    Message.Trade.ReceiverPhone = newTrade.Trade.ReceiverPhone;
                                    Message.Trade.ReceiverMobile = newTrade.Trade.ReceiverMobile;
                                    Message.Trade.ReceiverState = newTrade.Trade.ReceiverState;
                                    Message.Trade.ReceiverCity = newTrade.Trade.ReceiverCity;
                                    Message.Trade.ReceiverDistrict = newTrade.Trade.ReceiverDistrict;
                                    Message.Trade.ReceiverTown = newTrade.Trade.ReceiverTown;
                                    Message.Trade.ReceiverAddress = newTrade.Trade.ReceiverAddress;
                                    Message.Trade.ReceiverZip = newTrade.Trade.ReceiverZip;
                                    Message.Trade.Oaid = newTrade.Trade.Oaid;
                                    Message.Trade.Modified = newTrade.Trade.Modified;

                                    TBTradeManager.SaveAddress(Message.Trade.Tid,
                                        Message.Trade.ReceiverName, Message.Trade.ReceiverPhone, Message.Trade.ReceiverMobile,
                                        Message.Trade.ReceiverState, Message.Trade.ReceiverCity, Message.Trade.ReceiverDistrict, Message.Trade.ReceiverTown, Message.Trade.ReceiverAddress,
                                        Message.Trade.ReceiverZip, Message.Trade.Oaid);
                                    break;
                                }
                                else
                                {
                                    //检查时间
                                    if (newTrade.Trade.Modified.CompareTo(Message.Trade.Modified) > 0)
                                    {
                                        //已修改未同步成功
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    error = "无法访问淘宝服务";
                }
            }
            e.Result = error;
        }

        /// <summary>
        /// Does nothing if the control was disposed. Otherwise it hides the wait indicator and
        /// reports the result; on success it reruns the reachability check for the changed address,
        /// and the text boxes keep what the user typed.
        /// </summary>
        private void requestUpdateAddressWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            string error = e.Result as string;
            if (error != null)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("更改失败：{0}", error));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("更改成功");
                CheckReachable(Message.Trade);
            }
        }

        /// <summary>
        /// Raised by the sender-address button with the current Message.
        /// </summary>
        public event OnSetShopMail SetShopMail;

        /// <summary>
        /// Raised with the grid as sender and the selected company, or null when no row is
        /// selected.
        /// </summary>
        public event LogisticsCompanyChanged OnLogisticsCompanyChanged;

        /// <summary>
        /// Opens DlgOrganInfo modally, passing the sender name as its shop.
        /// </summary>
        private void btnShopMail_Click(object sender, EventArgs e)
        {
            DlgOrganInfo form = new DlgOrganInfo();
            form.Shop = Message.SenderName;
            form.ShowDialog(this);
        }

        private void bthShopMail_Click(object sender, EventArgs e)
        {
            if(SetShopMail != null)
            {
                SetShopMail(this, Message);
            }
        }

        /// <summary>
        /// Makes the first row with the given company code current, which raises
        /// OnLogisticsCompanyChanged through SelectionChanged when the row changes, and then sets
        /// the waybill text. An unknown code leaves the selection as it was but still sets the
        /// text.
        /// </summary>
        public void SetExpressNoAndCompany(string companyCode, string code)
        {
            for (int i = 0; i < grdCompany.Rows.Count; i++)
            {
                LogisticsCompany company = (LogisticsCompany)grdCompany.Rows[i].Tag;
                if (company.Code.Equals(companyCode))
                {
                    grdCompany.CurrentCell = grdCompany.Rows[i].Cells[0];
                    break;
                }
            }
            txtExpressCode.Text = code; 
        }

        /// <summary>
        /// Reads the company the same way as the LogisticsCompany property, and raises the event
        /// only when there is a subscriber.
        /// </summary>
        private void grdCompany_SelectionChanged(object sender, EventArgs e)
        {
            if (OnLogisticsCompanyChanged != null)
            {
                LogisticsCompany company = null;
                if (grdCompany.SelectedCells.Count > 0)
                {
                    company = grdCompany.Rows[grdCompany.SelectedCells[0].RowIndex].Tag as LogisticsCompany;
                }
                OnLogisticsCompanyChanged(sender, company);
            }
        }

        private void ExpressForm_Disposed(object sender, EventArgs e)
        {
            Utility.WriteLine("ExpressForm_Disposed");
        }

        /// <summary>
        /// Shows the online or offline chat icon; the caller supplies the status.
        /// </summary>
        public void SetWangWangStatus(bool online)
        {
            if (online)
            {
                picWangWang.Image = Properties.Resources.icon_wangwang_on;
            }
            else
            {
                picWangWang.Image = Properties.Resources.icon_wangwang_off;
            }
        }

        /// <summary>
        /// Saves the entered weight for the trade only when the receiver name is unchanged and
        /// BuyerMemo contains no comma. A memo with a comma is the id list that SaveSendWareInfo
        /// reads, so a merged set of trades gets no single weight here.
        /// </summary>
        private void txtWeight_Leave(object sender, EventArgs e)
        {
            if (txtWeight.Text.Trim().Length > 0 && Message.Trade != null && Message.Trade.Tid > 0 && txtReceiverName.Text.Equals(Message.ReceiverName))
            {
                if (Message.Trade.BuyerMemo == null || Message.Trade.BuyerMemo.IndexOf(",") < 0)
                {
                    Dictionary<long, double> weights = new Dictionary<long, double>();
                    weights[Message.Trade.Tid] = Utility.ParseDouble(txtWeight.Text.Trim());
                    TBTradeManager.SaveTradeWeight(weights);
                }
            }
        }

        /// <summary>
        /// Splits the Tag set in BindData into a nick and a site id; the test is &gt; 0, so a comma
        /// at index 0 is not treated as a separator. Nicks containing '*' are refused with a
        /// message, and otherwise a chat page opens with the URL-encoded nick and the site id.
        /// </summary>
        private void panel6_Click(object sender, EventArgs e)
        {
            string nick = (string)picWangWang.Tag;
            string siteId = "cntaobao";
            
            if (nick.IndexOf(",") > 0)
            {
                string[] pair = nick.Split(',');
                nick = pair[0];
                siteId = pair[1];
            }
            if (nick.Contains("*"))
            {
                MessageBox.Show("买家昵称已加密，请到店铺后台订单里联系买家");
                return;
            }
            Utility.OpenWebUrl("https://amos.alicdn.com/getcid.aw?v=3&uid=" + Utility.UrlEncode(nick) + "&site="+siteId+"&s=1&charset=utf-8");     
        }

        /// <summary>
        /// Shows the Message field named labName through its indexer and stores the name in the
        /// Tag. SaveWareExplain and SaveTo then write the text back to that same field.
        /// </summary>
        public void SetWareExplain(string labName)
        {
            txtOrderWareExplain.Text = (string)Message[labName];
            txtOrderWareExplain.Tag = labName;
        }

        /// <summary>
        /// Writes the goods text into Message itself, choosing the field the same way SaveTo does,
        /// whereas SaveTo writes into the message it is given.
        /// </summary>
        public void SaveWareExplain()
        {
            if (txtOrderWareExplain.Tag == null)
            {
                Message.OrderWareExplain = txtOrderWareExplain.Text;
            }
            else
            {
                Message[(string)txtOrderWareExplain.Tag] = txtOrderWareExplain.Text;
            }
        }

        /// <summary>
        /// Shows the sort menu, then moves it to just below the sort button in screen coordinates.
        /// </summary>
        private void btnSort_Click(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            contextMenuStrip1.Show();
            Point displayPoint = ctrl.PointToScreen(new Point());
            contextMenuStrip1.Left = displayPoint.X;
            contextMenuStrip1.Top = displayPoint.Y + ctrl.Height;
        }

        /// <summary>
        /// Keeps exactly one item checked, stores the item's Tag as the new WareExplainSortBy and
        /// saves it. The message tells the user the change takes effect the next time the print
        /// window opens.
        /// </summary>
        private void sortMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.Checked = true;
            foreach (ToolStripMenuItem mItem in contextMenuStrip1.Items)
            {
                if (mItem != item)
                {
                    mItem.Checked = false;
                }
            }

            UserSetting.WareExplainSortBy = int.Parse(item.Tag.ToString());
            UserSetting.SaveSettingValue("WareExplainSortBy", UserSetting.WareExplainSortBy);
            MessageBox.Show("排序设置成功，在下次启动打印窗口才生效.");
        }

        /// <summary>
        /// Handler signature for OnLogisticsCompanyChanged; company is null when no row is
        /// selected.
        /// </summary>
        public delegate void LogisticsCompanyChanged(object sender, LogisticsCompany company);

        /// <summary>
        /// Handler signature for SetShopMail, which receives the control's current Message.
        /// </summary>
        public delegate void OnSetShopMail(object sender, ExpressMessage message);

        /// <summary>
        /// Holds the tooltip and context-menu components created in InitializeComponent and is
        /// disposed together with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every child control and wires the handlers for the sort button,
        /// weight box, chat panel, address button, sender button and Load. It also sets the sort
        /// items' Tags "0" to "2", which the constructor and sortMenu_Click parse.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.grdCompany = new System.Windows.Forms.DataGridView();
            this.colCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colReachable = new System.Windows.Forms.DataGridViewImageColumn();
            this.pnlExpressCode = new System.Windows.Forms.Panel();
            this.txtExpressCode = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnSort = new System.Windows.Forms.PictureBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.txtWeight = new FormatTextBox();
            this.txtOrderPostFee = new FormatTextBox();
            this.txtOrderNum = new FormatTextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtOrderMoney = new FormatTextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.txtOrderWareExplain = new FormatTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.picWangWang = new System.Windows.Forms.PictureBox();
            this.label26 = new System.Windows.Forms.Label();
            this.txtOrderNote = new FormatTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBuyerMessage = new FormatTextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtOrderNick = new FormatTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtOrderTitle = new FormatTextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtOrderId = new FormatTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.roundPanel3 = new RoundPanel(this.components);
            this.label17 = new System.Windows.Forms.Label();
            this.roundPanel1 = new RoundPanel(this.components);
            this.label9 = new System.Windows.Forms.Label();
            this.roundPanel2 = new RoundPanel(this.components);
            this.btnUpdateAddress = new System.Windows.Forms.Button();
            this.txtReceiverSite = new FormatTextBox();
            this.txtReceiverTown = new FormatTextBox();
            this.txtReceiverCity = new FormatTextBox();
            this.txtReceiverProvince = new FormatTextBox();
            this.txtReceiverOrgan = new FormatTextBox();
            this.txtReceiverAddress = new FormatTextBox();
            this.txtReceiverMobile = new FormatTextBox();
            this.txtReceiverZipcode = new FormatTextBox();
            this.txtReceiverTel = new FormatTextBox();
            this.txtReceiverName = new FormatTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.pnlFrom = new RoundPanel(this.components);
            this.bthShopMail = new System.Windows.Forms.Button();
            this.txtSenderSite = new FormatTextBox();
            this.txtSenderTown = new FormatTextBox();
            this.txtSenderCity = new FormatTextBox();
            this.txtSenderProvince = new FormatTextBox();
            this.txtSenderOrgan = new FormatTextBox();
            this.txtSenderAddress = new FormatTextBox();
            this.txtSenderMobile = new FormatTextBox();
            this.txtSenderZipcode = new FormatTextBox();
            this.txtSenderTel = new FormatTextBox();
            this.txtSenderName = new FormatTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSortByCode = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSortByShelf = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCompany)).BeginInit();
            this.pnlExpressCode.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSort)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWangWang)).BeginInit();
            this.roundPanel3.SuspendLayout();
            this.roundPanel1.SuspendLayout();
            this.roundPanel2.SuspendLayout();
            this.pnlFrom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(2, 220);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10);
            this.panel1.Size = new System.Drawing.Size(821, 146);
            this.panel1.TabIndex = 8;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.grdCompany);
            this.groupBox4.Controls.Add(this.pnlExpressCode);
            this.groupBox4.Location = new System.Drawing.Point(593, 10);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(216, 126);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "物流公司";
            // 
            // grdCompany
            // 
            this.grdCompany.AllowUserToAddRows = false;
            this.grdCompany.AllowUserToDeleteRows = false;
            this.grdCompany.BackgroundColor = System.Drawing.Color.White;
            this.grdCompany.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCompany.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCompany,
            this.colReachable});
            this.grdCompany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCompany.Location = new System.Drawing.Point(3, 17);
            this.grdCompany.Name = "grdCompany";
            this.grdCompany.ReadOnly = true;
            this.grdCompany.RowHeadersVisible = false;
            this.grdCompany.RowHeadersWidth = 4;
            this.grdCompany.RowTemplate.Height = 23;
            this.grdCompany.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.grdCompany.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCompany.ShowCellErrors = false;
            this.grdCompany.ShowEditingIcon = false;
            this.grdCompany.ShowRowErrors = false;
            this.grdCompany.Size = new System.Drawing.Size(210, 78);
            this.grdCompany.TabIndex = 10;
            // 
            // colCompany
            // 
            this.colCompany.HeaderText = "公司名称";
            this.colCompany.Name = "colCompany";
            this.colCompany.ReadOnly = true;
            this.colCompany.Width = 145;
            // 
            // colReachable
            // 
            this.colReachable.HeaderText = "能到";
            this.colReachable.Name = "colReachable";
            this.colReachable.ReadOnly = true;
            this.colReachable.Width = 40;
            // 
            // pnlExpressCode
            // 
            this.pnlExpressCode.Controls.Add(this.txtExpressCode);
            this.pnlExpressCode.Controls.Add(this.label28);
            this.pnlExpressCode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlExpressCode.Location = new System.Drawing.Point(3, 95);
            this.pnlExpressCode.Name = "pnlExpressCode";
            this.pnlExpressCode.Size = new System.Drawing.Size(210, 28);
            this.pnlExpressCode.TabIndex = 11;
            // 
            // txtExpressCode
            // 
            this.txtExpressCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtExpressCode.Location = new System.Drawing.Point(45, 4);
            this.txtExpressCode.Name = "txtExpressCode";
            this.txtExpressCode.Size = new System.Drawing.Size(162, 21);
            this.txtExpressCode.TabIndex = 9;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(3, 8);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(41, 12);
            this.label28.TabIndex = 8;
            this.label28.Text = "运单号";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnSort);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.label23);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.txtWeight);
            this.groupBox2.Controls.Add(this.txtOrderPostFee);
            this.groupBox2.Controls.Add(this.txtOrderNum);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.txtOrderMoney);
            this.groupBox2.Controls.Add(this.label25);
            this.groupBox2.Controls.Add(this.label27);
            this.groupBox2.Controls.Add(this.txtOrderWareExplain);
            this.groupBox2.Location = new System.Drawing.Point(330, 10);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(257, 126);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "物品资料";
            // 
            // btnSort
            // 
            this.btnSort.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSort.Image = Properties.Resources.btn_sort16;
            this.btnSort.Location = new System.Drawing.Point(41, 36);
            this.btnSort.Name = "btnSort";
            this.btnSort.Size = new System.Drawing.Size(16, 16);
            this.btnSort.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnSort.TabIndex = 2;
            this.btnSort.TabStop = false;
            this.toolTip1.SetToolTip(this.btnSort, "设置物品排序");
            this.btnSort.Click += new System.EventHandler(this.btnSort_Click);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(148, 99);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(29, 12);
            this.label22.TabIndex = 0;
            this.label22.Text = "邮费";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(148, 71);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(29, 12);
            this.label23.TabIndex = 0;
            this.label23.Text = "重量";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(9, 70);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(53, 12);
            this.label24.TabIndex = 0;
            this.label24.Text = "合计数量";
            // 
            // txtWeight
            // 
            this.txtWeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWeight.Location = new System.Drawing.Point(178, 66);
            this.txtWeight.Match = "";
            this.txtWeight.MatchMessage = "格式错误，请重输";
            this.txtWeight.MustInput = false;
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.NoInputMessage = "请输入";
            this.txtWeight.Size = new System.Drawing.Size(69, 21);
            this.txtWeight.TabIndex = 1;
            this.txtWeight.Leave += new System.EventHandler(this.txtWeight_Leave);
            // 
            // txtOrderPostFee
            // 
            this.txtOrderPostFee.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderPostFee.Location = new System.Drawing.Point(178, 95);
            this.txtOrderPostFee.Match = "";
            this.txtOrderPostFee.MatchMessage = "格式错误，请重输";
            this.txtOrderPostFee.MustInput = false;
            this.txtOrderPostFee.Name = "txtOrderPostFee";
            this.txtOrderPostFee.NoInputMessage = "请输入";
            this.txtOrderPostFee.Size = new System.Drawing.Size(69, 21);
            this.txtOrderPostFee.TabIndex = 1;
            // 
            // txtOrderNum
            // 
            this.txtOrderNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderNum.Location = new System.Drawing.Point(64, 66);
            this.txtOrderNum.Match = "";
            this.txtOrderNum.MatchMessage = "格式错误，请重输";
            this.txtOrderNum.MustInput = false;
            this.txtOrderNum.Name = "txtOrderNum";
            this.txtOrderNum.NoInputMessage = "请输入";
            this.txtOrderNum.Size = new System.Drawing.Size(75, 21);
            this.txtOrderNum.TabIndex = 1;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(9, 100);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(53, 12);
            this.label21.TabIndex = 0;
            this.label21.Text = "合计金额";
            // 
            // txtOrderMoney
            // 
            this.txtOrderMoney.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderMoney.Location = new System.Drawing.Point(64, 95);
            this.txtOrderMoney.Match = "";
            this.txtOrderMoney.MatchMessage = "格式错误，请重输";
            this.txtOrderMoney.MustInput = false;
            this.txtOrderMoney.Name = "txtOrderMoney";
            this.txtOrderMoney.NoInputMessage = "请输入";
            this.txtOrderMoney.Size = new System.Drawing.Size(75, 21);
            this.txtOrderMoney.TabIndex = 1;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(9, 72);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(0, 12);
            this.label25.TabIndex = 0;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(9, 21);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(53, 12);
            this.label27.TabIndex = 0;
            this.label27.Text = "物品说明";
            // 
            // txtOrderWareExplain
            // 
            this.txtOrderWareExplain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderWareExplain.Location = new System.Drawing.Point(64, 18);
            this.txtOrderWareExplain.Match = "";
            this.txtOrderWareExplain.MatchMessage = "格式错误，请重输";
            this.txtOrderWareExplain.Multiline = true;
            this.txtOrderWareExplain.MustInput = false;
            this.txtOrderWareExplain.Name = "txtOrderWareExplain";
            this.txtOrderWareExplain.NoInputMessage = "请输入";
            this.txtOrderWareExplain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtOrderWareExplain.Size = new System.Drawing.Size(183, 40);
            this.txtOrderWareExplain.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel6);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.txtOrderNote);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtBuyerMessage);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.txtOrderNick);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.txtOrderTitle);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.txtOrderId);
            this.groupBox1.Location = new System.Drawing.Point(6, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(318, 126);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "订单资料";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.picWangWang);
            this.panel6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panel6.Location = new System.Drawing.Point(291, 20);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(16, 16);
            this.panel6.TabIndex = 6;
            this.toolTip1.SetToolTip(this.panel6, "发送旺旺信息");
            this.panel6.Click += new System.EventHandler(this.panel6_Click);
            // 
            // picWangWang
            // 
            this.picWangWang.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picWangWang.Enabled = false;
            this.picWangWang.Location = new System.Drawing.Point(0, 0);
            this.picWangWang.Name = "picWangWang";
            this.picWangWang.Size = new System.Drawing.Size(16, 16);
            this.picWangWang.TabIndex = 4;
            this.picWangWang.TabStop = false;
            this.toolTip1.SetToolTip(this.picWangWang, "发送旺旺信息");
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(9, 75);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(53, 12);
            this.label26.TabIndex = 0;
            this.label26.Text = "卖家备注";
            // 
            // txtOrderNote
            // 
            this.txtOrderNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderNote.Location = new System.Drawing.Point(64, 69);
            this.txtOrderNote.Match = "";
            this.txtOrderNote.MatchMessage = "格式错误，请重输";
            this.txtOrderNote.MustInput = false;
            this.txtOrderNote.Name = "txtOrderNote";
            this.txtOrderNote.NoInputMessage = "请输入";
            this.txtOrderNote.Size = new System.Drawing.Size(245, 21);
            this.txtOrderNote.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "买家留言";
            // 
            // txtBuyerMessage
            // 
            this.txtBuyerMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBuyerMessage.Location = new System.Drawing.Point(64, 96);
            this.txtBuyerMessage.Match = "";
            this.txtBuyerMessage.MatchMessage = "格式错误，请重输";
            this.txtBuyerMessage.MustInput = false;
            this.txtBuyerMessage.Name = "txtBuyerMessage";
            this.txtBuyerMessage.NoInputMessage = "请输入";
            this.txtBuyerMessage.Size = new System.Drawing.Size(245, 21);
            this.txtBuyerMessage.TabIndex = 1;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(158, 22);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 12);
            this.label20.TabIndex = 0;
            this.label20.Text = "买家妮称";
            // 
            // txtOrderNick
            // 
            this.txtOrderNick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderNick.Location = new System.Drawing.Point(213, 18);
            this.txtOrderNick.Match = "";
            this.txtOrderNick.MatchMessage = "格式错误，请重输";
            this.txtOrderNick.MustInput = false;
            this.txtOrderNick.Name = "txtOrderNick";
            this.txtOrderNick.NoInputMessage = "请输入";
            this.txtOrderNick.Size = new System.Drawing.Size(96, 21);
            this.txtOrderNick.TabIndex = 1;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(9, 46);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 12);
            this.label19.TabIndex = 0;
            this.label19.Text = "订单标题";
            // 
            // txtOrderTitle
            // 
            this.txtOrderTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderTitle.Location = new System.Drawing.Point(64, 43);
            this.txtOrderTitle.Match = "";
            this.txtOrderTitle.MatchMessage = "格式错误，请重输";
            this.txtOrderTitle.MustInput = false;
            this.txtOrderTitle.Name = "txtOrderTitle";
            this.txtOrderTitle.NoInputMessage = "请输入";
            this.txtOrderTitle.Size = new System.Drawing.Size(245, 21);
            this.txtOrderTitle.TabIndex = 1;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(21, 21);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(41, 12);
            this.label18.TabIndex = 0;
            this.label18.Text = "订单号";
            // 
            // txtOrderId
            // 
            this.txtOrderId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOrderId.Location = new System.Drawing.Point(64, 18);
            this.txtOrderId.Match = "";
            this.txtOrderId.MatchMessage = "格式错误，请重输";
            this.txtOrderId.MustInput = false;
            this.txtOrderId.Name = "txtOrderId";
            this.txtOrderId.NoInputMessage = "请输入";
            this.txtOrderId.Size = new System.Drawing.Size(85, 21);
            this.txtOrderId.TabIndex = 1;
            // 
            // roundPanel3
            // 
            this.roundPanel3.BackColor = System.Drawing.Color.PaleGreen;
            this.roundPanel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.roundPanel3.Controls.Add(this.label17);
            this.roundPanel3.Location = new System.Drawing.Point(418, 0);
            this.roundPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.roundPanel3.Name = "roundPanel3";
            this.roundPanel3.RoundRadius = 10;
            this.roundPanel3.Size = new System.Drawing.Size(76, 20);
            this.roundPanel3.TabIndex = 6;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label17.ForeColor = System.Drawing.Color.DarkGreen;
            this.label17.Location = new System.Drawing.Point(9, 3);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(52, 14);
            this.label17.TabIndex = 0;
            this.label17.Text = "收件方";
            // 
            // roundPanel1
            // 
            this.roundPanel1.BackColor = System.Drawing.Color.LightBlue;
            this.roundPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.roundPanel1.Controls.Add(this.label9);
            this.roundPanel1.Location = new System.Drawing.Point(2, 0);
            this.roundPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.roundPanel1.Name = "roundPanel1";
            this.roundPanel1.RoundRadius = 10;
            this.roundPanel1.Size = new System.Drawing.Size(76, 20);
            this.roundPanel1.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label9.ForeColor = System.Drawing.Color.SteelBlue;
            this.label9.Location = new System.Drawing.Point(9, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 14);
            this.label9.TabIndex = 0;
            this.label9.Text = "寄件方";
            // 
            // roundPanel2
            // 
            this.roundPanel2.BackColor = System.Drawing.Color.PaleGreen;
            this.roundPanel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.roundPanel2.Controls.Add(this.btnUpdateAddress);
            this.roundPanel2.Controls.Add(this.txtReceiverSite);
            this.roundPanel2.Controls.Add(this.txtReceiverTown);
            this.roundPanel2.Controls.Add(this.txtReceiverCity);
            this.roundPanel2.Controls.Add(this.txtReceiverProvince);
            this.roundPanel2.Controls.Add(this.txtReceiverOrgan);
            this.roundPanel2.Controls.Add(this.txtReceiverAddress);
            this.roundPanel2.Controls.Add(this.txtReceiverMobile);
            this.roundPanel2.Controls.Add(this.txtReceiverZipcode);
            this.roundPanel2.Controls.Add(this.txtReceiverTel);
            this.roundPanel2.Controls.Add(this.txtReceiverName);
            this.roundPanel2.Controls.Add(this.label10);
            this.roundPanel2.Controls.Add(this.label11);
            this.roundPanel2.Controls.Add(this.label12);
            this.roundPanel2.Controls.Add(this.label13);
            this.roundPanel2.Controls.Add(this.label14);
            this.roundPanel2.Controls.Add(this.label15);
            this.roundPanel2.Controls.Add(this.label16);
            this.roundPanel2.Location = new System.Drawing.Point(418, 21);
            this.roundPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.roundPanel2.Name = "roundPanel2";
            this.roundPanel2.RoundRadius = 10;
            this.roundPanel2.Size = new System.Drawing.Size(404, 193);
            this.roundPanel2.TabIndex = 4;
            // 
            // btnUpdateAddress
            // 
            this.btnUpdateAddress.Location = new System.Drawing.Point(188, 156);
            this.btnUpdateAddress.Name = "btnUpdateAddress";
            this.btnUpdateAddress.Size = new System.Drawing.Size(190, 28);
            this.btnUpdateAddress.TabIndex = 2;
            this.btnUpdateAddress.Text = "更新收件地址";
            this.btnUpdateAddress.UseVisualStyleBackColor = true;
            this.btnUpdateAddress.Click += new System.EventHandler(this.btnUpdateAddress_Click);
            // 
            // txtReceiverSite
            // 
            this.txtReceiverSite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverSite.Location = new System.Drawing.Point(242, 20);
            this.txtReceiverSite.Match = "";
            this.txtReceiverSite.MatchMessage = "格式错误，请重输";
            this.txtReceiverSite.MustInput = false;
            this.txtReceiverSite.Name = "txtReceiverSite";
            this.txtReceiverSite.NoInputMessage = "请输入";
            this.txtReceiverSite.Size = new System.Drawing.Size(82, 21);
            this.txtReceiverSite.TabIndex = 1;
            // 
            // txtReceiverTown
            // 
            this.txtReceiverTown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverTown.Location = new System.Drawing.Point(287, 47);
            this.txtReceiverTown.Match = "";
            this.txtReceiverTown.MatchMessage = "格式错误，请重输";
            this.txtReceiverTown.MustInput = false;
            this.txtReceiverTown.Name = "txtReceiverTown";
            this.txtReceiverTown.NoInputMessage = "请输入";
            this.txtReceiverTown.Size = new System.Drawing.Size(60, 21);
            this.txtReceiverTown.TabIndex = 1;
            // 
            // txtReceiverCity
            // 
            this.txtReceiverCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverCity.Location = new System.Drawing.Point(197, 47);
            this.txtReceiverCity.Match = "";
            this.txtReceiverCity.MatchMessage = "格式错误，请重输";
            this.txtReceiverCity.MustInput = false;
            this.txtReceiverCity.Name = "txtReceiverCity";
            this.txtReceiverCity.NoInputMessage = "请输入";
            this.txtReceiverCity.Size = new System.Drawing.Size(62, 21);
            this.txtReceiverCity.TabIndex = 1;
            // 
            // txtReceiverProvince
            // 
            this.txtReceiverProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverProvince.Location = new System.Drawing.Point(80, 47);
            this.txtReceiverProvince.Match = "";
            this.txtReceiverProvince.MatchMessage = "格式错误，请重输";
            this.txtReceiverProvince.MustInput = false;
            this.txtReceiverProvince.Name = "txtReceiverProvince";
            this.txtReceiverProvince.NoInputMessage = "请输入";
            this.txtReceiverProvince.Size = new System.Drawing.Size(60, 21);
            this.txtReceiverProvince.TabIndex = 1;
            // 
            // txtReceiverOrgan
            // 
            this.txtReceiverOrgan.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverOrgan.Location = new System.Drawing.Point(80, 102);
            this.txtReceiverOrgan.Match = "";
            this.txtReceiverOrgan.MatchMessage = "格式错误，请重输";
            this.txtReceiverOrgan.MustInput = false;
            this.txtReceiverOrgan.Name = "txtReceiverOrgan";
            this.txtReceiverOrgan.NoInputMessage = "请输入";
            this.txtReceiverOrgan.Size = new System.Drawing.Size(291, 21);
            this.txtReceiverOrgan.TabIndex = 1;
            // 
            // txtReceiverAddress
            // 
            this.txtReceiverAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverAddress.Location = new System.Drawing.Point(80, 74);
            this.txtReceiverAddress.Match = "";
            this.txtReceiverAddress.MatchMessage = "格式错误，请重输";
            this.txtReceiverAddress.MustInput = false;
            this.txtReceiverAddress.Name = "txtReceiverAddress";
            this.txtReceiverAddress.NoInputMessage = "请输入";
            this.txtReceiverAddress.Size = new System.Drawing.Size(291, 21);
            this.txtReceiverAddress.TabIndex = 1;
            // 
            // txtReceiverMobile
            // 
            this.txtReceiverMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverMobile.Location = new System.Drawing.Point(242, 130);
            this.txtReceiverMobile.Match = "";
            this.txtReceiverMobile.MatchMessage = "格式错误，请重输";
            this.txtReceiverMobile.MustInput = false;
            this.txtReceiverMobile.Name = "txtReceiverMobile";
            this.txtReceiverMobile.NoInputMessage = "请输入";
            this.txtReceiverMobile.Size = new System.Drawing.Size(100, 21);
            this.txtReceiverMobile.TabIndex = 1;
            // 
            // txtReceiverZipcode
            // 
            this.txtReceiverZipcode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverZipcode.Location = new System.Drawing.Point(80, 161);
            this.txtReceiverZipcode.Match = "";
            this.txtReceiverZipcode.MatchMessage = "格式错误，请重输";
            this.txtReceiverZipcode.MustInput = false;
            this.txtReceiverZipcode.Name = "txtReceiverZipcode";
            this.txtReceiverZipcode.NoInputMessage = "请输入";
            this.txtReceiverZipcode.Size = new System.Drawing.Size(82, 21);
            this.txtReceiverZipcode.TabIndex = 1;
            // 
            // txtReceiverTel
            // 
            this.txtReceiverTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverTel.Location = new System.Drawing.Point(80, 130);
            this.txtReceiverTel.Match = "";
            this.txtReceiverTel.MatchMessage = "格式错误，请重输";
            this.txtReceiverTel.MustInput = false;
            this.txtReceiverTel.Name = "txtReceiverTel";
            this.txtReceiverTel.NoInputMessage = "请输入";
            this.txtReceiverTel.Size = new System.Drawing.Size(82, 21);
            this.txtReceiverTel.TabIndex = 1;
            // 
            // txtReceiverName
            // 
            this.txtReceiverName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverName.Location = new System.Drawing.Point(80, 20);
            this.txtReceiverName.Match = "";
            this.txtReceiverName.MatchMessage = "格式错误，请重输";
            this.txtReceiverName.MustInput = false;
            this.txtReceiverName.Name = "txtReceiverName";
            this.txtReceiverName.NoInputMessage = "请输入";
            this.txtReceiverName.Size = new System.Drawing.Size(82, 21);
            this.txtReceiverName.TabIndex = 1;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Location = new System.Drawing.Point(25, 50);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(353, 12);
            this.label10.TabIndex = 0;
            this.label10.Text = "收件地址           省/直辖市           地市           县区";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(199, 23);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 12);
            this.label11.TabIndex = 0;
            this.label11.Text = "目的地";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 107);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(65, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "收件人单位";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(187, 134);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 12);
            this.label13.TabIndex = 0;
            this.label13.Text = "手机号码";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(25, 165);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 12);
            this.label14.TabIndex = 0;
            this.label14.Text = "邮政编码";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(25, 134);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 12);
            this.label15.TabIndex = 0;
            this.label15.Text = "联系电话";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(13, 23);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(65, 12);
            this.label16.TabIndex = 0;
            this.label16.Text = "收件人姓名";
            // 
            // pnlFrom
            // 
            this.pnlFrom.BackColor = System.Drawing.Color.LightBlue;
            this.pnlFrom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlFrom.Controls.Add(this.bthShopMail);
            this.pnlFrom.Controls.Add(this.txtSenderSite);
            this.pnlFrom.Controls.Add(this.txtSenderTown);
            this.pnlFrom.Controls.Add(this.txtSenderCity);
            this.pnlFrom.Controls.Add(this.txtSenderProvince);
            this.pnlFrom.Controls.Add(this.txtSenderOrgan);
            this.pnlFrom.Controls.Add(this.txtSenderAddress);
            this.pnlFrom.Controls.Add(this.txtSenderMobile);
            this.pnlFrom.Controls.Add(this.txtSenderZipcode);
            this.pnlFrom.Controls.Add(this.txtSenderTel);
            this.pnlFrom.Controls.Add(this.txtSenderName);
            this.pnlFrom.Controls.Add(this.label4);
            this.pnlFrom.Controls.Add(this.label3);
            this.pnlFrom.Controls.Add(this.label5);
            this.pnlFrom.Controls.Add(this.label7);
            this.pnlFrom.Controls.Add(this.label8);
            this.pnlFrom.Controls.Add(this.label6);
            this.pnlFrom.Controls.Add(this.label2);
            this.pnlFrom.Location = new System.Drawing.Point(1, 21);
            this.pnlFrom.Margin = new System.Windows.Forms.Padding(0);
            this.pnlFrom.Name = "pnlFrom";
            this.pnlFrom.RoundRadius = 10;
            this.pnlFrom.Size = new System.Drawing.Size(386, 193);
            this.pnlFrom.TabIndex = 5;
            // 
            // bthShopMail
            // 
            this.bthShopMail.Location = new System.Drawing.Point(177, 157);
            this.bthShopMail.Name = "bthShopMail";
            this.bthShopMail.Size = new System.Drawing.Size(99, 28);
            this.bthShopMail.TabIndex = 2;
            this.bthShopMail.Text = "设置寄件地址";
            this.bthShopMail.UseVisualStyleBackColor = true;
            this.bthShopMail.Click += new System.EventHandler(this.bthShopMail_Click);
            // 
            // txtSenderSite
            // 
            this.txtSenderSite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderSite.Location = new System.Drawing.Point(230, 20);
            this.txtSenderSite.Match = "";
            this.txtSenderSite.MatchMessage = "格式错误，请重输";
            this.txtSenderSite.MustInput = false;
            this.txtSenderSite.Name = "txtSenderSite";
            this.txtSenderSite.NoInputMessage = "请输入";
            this.txtSenderSite.Size = new System.Drawing.Size(82, 21);
            this.txtSenderSite.TabIndex = 1;
            // 
            // txtSenderTown
            // 
            this.txtSenderTown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderTown.Location = new System.Drawing.Point(275, 47);
            this.txtSenderTown.Match = "";
            this.txtSenderTown.MatchMessage = "格式错误，请重输";
            this.txtSenderTown.MustInput = false;
            this.txtSenderTown.Name = "txtSenderTown";
            this.txtSenderTown.NoInputMessage = "请输入";
            this.txtSenderTown.Size = new System.Drawing.Size(60, 21);
            this.txtSenderTown.TabIndex = 1;
            // 
            // txtSenderCity
            // 
            this.txtSenderCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderCity.Location = new System.Drawing.Point(185, 47);
            this.txtSenderCity.Match = "";
            this.txtSenderCity.MatchMessage = "格式错误，请重输";
            this.txtSenderCity.MustInput = false;
            this.txtSenderCity.Name = "txtSenderCity";
            this.txtSenderCity.NoInputMessage = "请输入";
            this.txtSenderCity.Size = new System.Drawing.Size(62, 21);
            this.txtSenderCity.TabIndex = 1;
            // 
            // txtSenderProvince
            // 
            this.txtSenderProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderProvince.Location = new System.Drawing.Point(68, 47);
            this.txtSenderProvince.Match = "";
            this.txtSenderProvince.MatchMessage = "格式错误，请重输";
            this.txtSenderProvince.MustInput = false;
            this.txtSenderProvince.Name = "txtSenderProvince";
            this.txtSenderProvince.NoInputMessage = "请输入";
            this.txtSenderProvince.Size = new System.Drawing.Size(60, 21);
            this.txtSenderProvince.TabIndex = 1;
            // 
            // txtSenderOrgan
            // 
            this.txtSenderOrgan.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderOrgan.Location = new System.Drawing.Point(68, 102);
            this.txtSenderOrgan.Match = "";
            this.txtSenderOrgan.MatchMessage = "格式错误，请重输";
            this.txtSenderOrgan.MustInput = false;
            this.txtSenderOrgan.Name = "txtSenderOrgan";
            this.txtSenderOrgan.NoInputMessage = "请输入";
            this.txtSenderOrgan.Size = new System.Drawing.Size(291, 21);
            this.txtSenderOrgan.TabIndex = 1;
            // 
            // txtSenderAddress
            // 
            this.txtSenderAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderAddress.Location = new System.Drawing.Point(68, 74);
            this.txtSenderAddress.Match = "";
            this.txtSenderAddress.MatchMessage = "格式错误，请重输";
            this.txtSenderAddress.MustInput = false;
            this.txtSenderAddress.Name = "txtSenderAddress";
            this.txtSenderAddress.NoInputMessage = "请输入";
            this.txtSenderAddress.Size = new System.Drawing.Size(291, 21);
            this.txtSenderAddress.TabIndex = 1;
            // 
            // txtSenderMobile
            // 
            this.txtSenderMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderMobile.Location = new System.Drawing.Point(230, 130);
            this.txtSenderMobile.Match = "";
            this.txtSenderMobile.MatchMessage = "格式错误，请重输";
            this.txtSenderMobile.MustInput = false;
            this.txtSenderMobile.Name = "txtSenderMobile";
            this.txtSenderMobile.NoInputMessage = "请输入";
            this.txtSenderMobile.Size = new System.Drawing.Size(82, 21);
            this.txtSenderMobile.TabIndex = 1;
            // 
            // txtSenderZipcode
            // 
            this.txtSenderZipcode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderZipcode.Location = new System.Drawing.Point(68, 161);
            this.txtSenderZipcode.Match = "";
            this.txtSenderZipcode.MatchMessage = "格式错误，请重输";
            this.txtSenderZipcode.MustInput = false;
            this.txtSenderZipcode.Name = "txtSenderZipcode";
            this.txtSenderZipcode.NoInputMessage = "请输入";
            this.txtSenderZipcode.Size = new System.Drawing.Size(82, 21);
            this.txtSenderZipcode.TabIndex = 1;
            // 
            // txtSenderTel
            // 
            this.txtSenderTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderTel.Location = new System.Drawing.Point(68, 130);
            this.txtSenderTel.Match = "";
            this.txtSenderTel.MatchMessage = "格式错误，请重输";
            this.txtSenderTel.MustInput = false;
            this.txtSenderTel.Name = "txtSenderTel";
            this.txtSenderTel.NoInputMessage = "请输入";
            this.txtSenderTel.Size = new System.Drawing.Size(82, 21);
            this.txtSenderTel.TabIndex = 1;
            // 
            // txtSenderName
            // 
            this.txtSenderName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSenderName.Location = new System.Drawing.Point(68, 20);
            this.txtSenderName.Match = "";
            this.txtSenderName.MatchMessage = "格式错误，请重输";
            this.txtSenderName.MustInput = false;
            this.txtSenderName.Name = "txtSenderName";
            this.txtSenderName.NoInputMessage = "请输入";
            this.txtSenderName.Size = new System.Drawing.Size(82, 21);
            this.txtSenderName.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(13, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(353, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "寄件地址           省/直辖市           地市           县区";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(187, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "始发地";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 107);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "寄件单位";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(175, 134);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "手机号码";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 165);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "邮政编码";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 134);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "联系电话";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "寄件人";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.icon_arrow64;
            this.pictureBox1.Location = new System.Drawing.Point(366, 86);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDefault,
            this.menuSortByCode,
            this.menuSortByShelf});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(161, 92);
            // 
            // menuDefault
            // 
            this.menuDefault.CheckOnClick = true;
            this.menuDefault.Name = "menuDefault";
            this.menuDefault.Size = new System.Drawing.Size(160, 22);
            this.menuDefault.Tag = "0";
            this.menuDefault.Text = "默认排序";
            // 
            // menuSortByCode
            // 
            this.menuSortByCode.Name = "menuSortByCode";
            this.menuSortByCode.Size = new System.Drawing.Size(160, 22);
            this.menuSortByCode.Tag = "1";
            this.menuSortByCode.Text = "按编码排序";
            // 
            // menuSortByShelf
            // 
            this.menuSortByShelf.Name = "menuSortByShelf";
            this.menuSortByShelf.Size = new System.Drawing.Size(160, 22);
            this.menuSortByShelf.Tag = "2";
            this.menuSortByShelf.Text = "按货架编号排序";
            // 
            // ExpressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.roundPanel3);
            this.Controls.Add(this.roundPanel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.roundPanel2);
            this.Controls.Add(this.pnlFrom);
            this.Name = "ExpressForm";
            this.Size = new System.Drawing.Size(824, 372);
            this.Load += new System.EventHandler(this.ExpressForm_Load);
            this.panel1.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCompany)).EndInit();
            this.pnlExpressCode.ResumeLayout(false);
            this.pnlExpressCode.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSort)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picWangWang)).EndInit();
            this.roundPanel3.ResumeLayout(false);
            this.roundPanel3.PerformLayout();
            this.roundPanel1.ResumeLayout(false);
            this.roundPanel1.PerformLayout();
            this.roundPanel2.ResumeLayout(false);
            this.roundPanel2.PerformLayout();
            this.pnlFrom.ResumeLayout(false);
            this.pnlFrom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The controls created in InitializeComponent. BindData, SaveTo and the handlers read and
        /// write these boxes directly.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label24;
        private FormatTextBox txtOrderNum;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label27;
        private FormatTextBox txtOrderWareExplain;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label22;
        private FormatTextBox txtOrderPostFee;
        private System.Windows.Forms.Label label21;
        private FormatTextBox txtOrderMoney;
        private System.Windows.Forms.Label label26;
        private FormatTextBox txtOrderNote;
        private System.Windows.Forms.Label label20;
        private FormatTextBox txtOrderNick;
        private System.Windows.Forms.Label label19;
        private FormatTextBox txtOrderTitle;
        private System.Windows.Forms.Label label18;
        private FormatTextBox txtOrderId;
        private RoundPanel roundPanel3;
        private System.Windows.Forms.Label label17;
        private RoundPanel roundPanel1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox pictureBox1;
        private RoundPanel roundPanel2;
        private FormatTextBox txtReceiverSite;
        private FormatTextBox txtReceiverTown;
        private FormatTextBox txtReceiverCity;
        private FormatTextBox txtReceiverProvince;
        private FormatTextBox txtReceiverOrgan;
        private FormatTextBox txtReceiverAddress;
        private FormatTextBox txtReceiverMobile;
        private FormatTextBox txtReceiverZipcode;
        private FormatTextBox txtReceiverTel;
        private FormatTextBox txtReceiverName;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private RoundPanel pnlFrom;
        private FormatTextBox txtSenderSite;
        private FormatTextBox txtSenderTown;
        private FormatTextBox txtSenderCity;
        private FormatTextBox txtSenderProvince;
        private FormatTextBox txtSenderOrgan;
        private FormatTextBox txtSenderAddress;
        private FormatTextBox txtSenderMobile;
        private FormatTextBox txtSenderZipcode;
        private FormatTextBox txtSenderTel;
        private FormatTextBox txtSenderName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private FormatTextBox txtBuyerMessage;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox txtExpressCode;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnUpdateAddress;
        private System.Windows.Forms.Button bthShopMail;
        /// <summary>
        /// Each row's Tag holds a LogisticsCompany. Column 1 (colReachable) shows the empty, ok or
        /// warning icon set by BindData and the reachability handler.
        /// </summary>
        private System.Windows.Forms.DataGridView grdCompany;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCompany;
        private System.Windows.Forms.DataGridViewImageColumn colReachable;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel pnlExpressCode;
        private System.Windows.Forms.Label label23;
        private FormatTextBox txtWeight;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.PictureBox picWangWang;
        private System.Windows.Forms.PictureBox btnSort;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuDefault;
        private System.Windows.Forms.ToolStripMenuItem menuSortByCode;
        private System.Windows.Forms.ToolStripMenuItem menuSortByShelf;
    }
}
