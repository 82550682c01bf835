/*
 * Records an after-sales return and exchange. Each ReplaceGoodsRow in pnlRows holds a returned
 * item and, depending on its Action, a replacement item, and Sum redraws the totals label whenever
 * a row is added, changed or deleted. On OK, CheckData validates the input, then up to three
 * StockForm documents (return inbound, scrap, exchange outbound) are built from the rows and
 * posted to the server as compressed JSON on a BackgroundWorker. The split print button and all
 * its menu entries funnel into btnPrint_Click, which builds an ExpressMessage through
 * ExportToPrint and opens the matching waybill dialog; a waybill code it yields lands in
 * OriginNote, which the OK path copies into the forms. Callers set Receiver, SellerNick, Tid and
 * RefundItems before showing the dialog, because the Load handler and the OK path read them.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Net;
using System.Collections.Specialized;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using Evmenia.DranoNo.Windows.Properties;
using Top.Api.Domain;
using FastReport;
using LORLARA.MMS.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Evmenia.DranoNo.Windows.Reports.WX;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class DlgReplaceGoods : BasicForm {
        private bool readOnly;
        private Evmenia.DranoNo.DataProviders.Entities.Receiver receiver;
        private string origin;
        /// <summary>
        /// Starts empty and is overwritten with the exchange waybill number when a courier print in
        /// btnPrint_Click yields one. btnOK_Click copies it into the Note of the scrap and exchange
        /// forms, so the waybill only gets recorded on the forms if printing happens before
        /// confirming.
        /// </summary>
        private string originNote = string.Empty;
        private string sellerNick;
        private string tid;
        /// <summary>
        /// Items supplied by the caller; DlgReplaceGoods_Load turns each one into a
        /// ReplaceGoodsRow.
        /// </summary>
        private List<RefundReplaceItem> refundItems;
        /// <summary>
        /// The four totals are rebuilt from scratch by Sum on every row change. btnOK_Click reads
        /// totalRefundMoney and totalReplaceMoney for the forms' Money, so they are current only
        /// because Sum runs after every add, delete and data change.
        /// </summary>
        private double totalRefundNum;
        private double totalRefundMoney;
        private double totalReplaceNum;
        private double totalReplaceMoney;
        /// <summary>
        /// Order id made up lazily by ExportToPrint when Tid is null. It is kept in the field, so
        /// repeated prints from the same dialog reuse one id instead of minting a new timestamp
        /// each time.
        /// </summary>
        private string tempOrderId;
        /// <summary>
        /// Worker that fetches the logistics company list. LoadCompanyData creates it on first use
        /// and reuses it afterwards, so its handlers are attached only once.
        /// </summary>
        private BackgroundWorker requestCompanyWorker;
        /// <summary>
        /// Refund ids collected by GetRefundItems while btnOK_Click builds the forms, and consumed
        /// by requestAddWorker_RunWorkerCompleted after an accepted submit. The list is cleared at
        /// the start of each collection, so pressing OK again does not accumulate duplicates.
        /// </summary>
        private List<long> refundIds = new List<long>();

        /// <summary>
        /// Fills both warehouse combos, the shop list, the logistics company list and the print
        /// menu from AppCache and the settings. The per-instance inputs such as Receiver and
        /// RefundItems are applied later, in DlgReplaceGoods_Load.
        /// </summary>
        public DlgReplaceGoods() {
            InitializeComponent();
            // The default width is set first and InitializeLastSize runs afterwards, so whatever
            // size that call applies takes precedence over this one.
            this.Width = 916;
            InitializeLastSize();
            // With the user option on, KeyPreview lets the form see key presses before the focused
            // control, so the shared Utility.Form_KeyPress handler can act on them.
            if (UserSetting.UseEnterForTab) {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            // Both buttons are gated by operation permissions that are checked once, at
            // construction. btnPrint_Click checks a further permission each time it is clicked.
            this.btnOK.Enabled = Utility.CheckOperation(1201);
            btnPrint.Enabled = Utility.CheckOperation(1402);
            this.cmbWareHouse.DataSource = AppCache.WareHouseList;
            this.cmbWareHouse.DisplayMember = "Name";
            this.cmbWareHouse.ValueMember = "WareHouseId";
            // The default is the user's default warehouse, falling back to the default outbound
            // warehouse when the first is zero or negative. If neither is positive, both combos
            // keep whatever selection the data binding gives them.
            int defaultId = UserSetting.DefaultWarehouse;
            if (defaultId <= 0) {
                defaultId = UserSetting.DefaultOutWarehouse;
            }
            if (defaultId > 0) {
                // The combo is bound to WareHouse objects, so the default is found by a linear
                // search on WareHouseId. The first match wins, and an id absent from the list
                // leaves the selection unchanged.
                for (int i = 0; i < cmbWareHouse.Items.Count; i++) {
                    WareHouse wh = cmbWareHouse.Items[i] as WareHouse;
                    if (wh.WareHouseId == defaultId) {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }

            // 换货仓库不能包含虚拟仓库
            List<WareHouse> whList = new List<WareHouse>();
            // Keeps every warehouse that AppCache does not flag as virtual, plus virtual ones
            // whose name starts with the "[虚拟出]" prefix. The result is a new list, so
            // cmbOutWareHouse has a different data source from cmbWareHouse. The two selections
            // therefore do not move together, as they would if both combos were bound to one list
            // in the same BindingContext.
            foreach (WareHouse wh in AppCache.WareHouseList) {
                WareHouse copy = wh.Clone();
                if (!AppCache.IsVirtualWareHouse(copy.Name) || copy.Name.StartsWith("[虚拟出]")) {
                    whList.Add(copy);
                }
            }
            this.cmbOutWareHouse.DataSource = whList;
            this.cmbOutWareHouse.DisplayMember = "Name";
            this.cmbOutWareHouse.ValueMember = "WareHouseId";
            // The same default id is searched again. If that warehouse was filtered out as
            // virtual, the exchange combo keeps its initial selection.
            if (defaultId > 0) {
                for (int i = 0; i < cmbOutWareHouse.Items.Count; i++) {
                    WareHouse wh = cmbOutWareHouse.Items[i] as WareHouse;
                    if (wh.WareHouseId == defaultId) {
                        cmbOutWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }
            // The shop combo holds plain nick strings. DlgReplaceGoods_Load matches them against
            // SellerNick, and ExportToPrint and btnReceipt_Click pass the selected one to
            // AppCache.GetShopMail.
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList) {
                cmbShopMail.Items.Add(ts.Nick);
            }

            // Binds at once when the company list is already cached. Otherwise the list is loaded
            // in the background and bound when the worker completes, so cmbLogisticsCompany can be
            // empty for a moment after the dialog opens.
            if (AppCache.LogisticsCompanyList != null) {
                BindLogisticsCompany();
            } else {
                LoadCompanyData();
            }

            // Runs last, so the print menu shows only the courier entries that the settings
            // enable.
            BindElogisticsItem();
        }

        public bool ReadOnly {
            get { return this.readOnly; }
            set { this.readOnly = value; }
        }

        /// <summary>
        /// When set before the dialog loads, DlgReplaceGoods_Load copies it into the customer name
        /// and, through BindReceiver, into the logistics tab.
        /// </summary>
        public Evmenia.DranoNo.DataProviders.Entities.Receiver Receiver {
            get {
                return this.receiver;
            }
            set {
                this.receiver = value;
            }
        }

        public string Origin {
            get {
                return this.origin;
            }
            set {
                this.origin = value;

            }
        }

        /// <summary>
        /// btnPrint_Click overwrites this note with the exchange waybill number after a print that
        /// yields one.
        /// </summary>
        public string OriginNote {
            get {
                return this.originNote;
            }
            set {
                this.originNote = value;
            }
        }

        /// <summary>
        /// Shop nick, optionally starting with two letters and a colon. btnOK_Click maps that
        /// prefix to the forms' Note1 and strips it for OrderSource, while the print and receipt
        /// paths pass the nick through unchanged. btnOK_Click calls StartsWith on it, so it has to
        /// be set before OK is pressed.
        /// </summary>
        public string SellerNick {
            get {
                return this.sellerNick;
            }
            set {
                this.sellerNick = value;
            }
        }

        /// <summary>
        /// Source order id. It becomes the OrderSourceId of every form and the waybill order id;
        /// when it is null, ExportToPrint uses a temporary id instead.
        /// </summary>
        public string Tid {
            get {
                return this.tid;
            }
            set {
                this.tid = value;
            }
        }

        /// <summary>
        /// Read only in DlgReplaceGoods_Load, so it has to be set before the dialog is shown for
        /// any rows to appear.
        /// </summary>
        public List<RefundReplaceItem> RefundItems {
            get {
                return this.refundItems;
            }
            set {
                this.refundItems = value;
            }
        }

        /// <summary>
        /// Applies the caller's inputs once construction is done: receiver details, shop selection,
        /// handler name and the initial rows.
        /// </summary>
        private void DlgReplaceGoods_Load(object sender, EventArgs e) {
            if (this.Receiver != null) {
                cmbCompany.Text = this.Receiver.Name;
                BindReceiver();
            }
            // Selects the shop whose nick equals SellerNick exactly, prefix included. With no
            // match the shop combo stays unselected, and ExportToPrint and btnReceipt_Click then
            // fill in no sender details.
            if (!string.IsNullOrEmpty(this.SellerNick)) {
                for (int i = 0; i < cmbShopMail.Items.Count; i++) {
                    if (cmbShopMail.Items[i].ToString().Equals(this.SellerNick)) {
                        cmbShopMail.SelectedIndex = i;
                        break;
                    }
                }
            }
            // The handler picker is editable only when CheckOperation(1904) returns false, and
            // only then does it get the full list as its data source. Either way its text is set
            // to the current user's nick name, or to the user name when the nick name is empty.
            this.txtMaster.Enabled = !Utility.CheckOperation(1904);
            if (this.txtMaster.Enabled) {
                this.txtMaster.DataSource = AppCache.MasterList;
            }

            this.txtMaster.Text = Utility.Ticket.NickName;
            if (string.IsNullOrEmpty(this.txtMaster.Text)) {
                this.txtMaster.Text = Utility.Ticket.UserName;
            }

            // Each caller item becomes one row, wired to the same delete and change handlers as
            // the rows that btnAddRow_Click adds later. The totals are computed once, after all
            // the rows are in.
            if (this.RefundItems != null) {
                foreach (RefundReplaceItem item in this.RefundItems) {
                    ReplaceGoodsRow row = new ReplaceGoodsRow();
                    row.RefundItem = item;
                    row.BorderStyle = BorderStyle.FixedSingle;
                    row.DeleteRow += row_DeleteRow;
                    row.DataChanged += row_DataChanged;
                    this.pnlRows.Controls.Add(row);
                }
                this.Sum();
            }
        }

        /// <summary>
        /// The receiver's Trade is stored in txtReceiverName.Tag, and ExportToPrint reads it back
        /// as em.Trade. Replacing this text box or its Tag would cut the trade link used for
        /// waybill printing.
        /// </summary>
        private void BindReceiver() {
            this.txtReceiverOrgan.Text = this.Receiver.CompanyName;
            this.txtReceiverName.Text = this.Receiver.ReceiverName;
            this.txtReceiverName.Tag = this.Receiver.Trade;
            this.txtReceiverProvince.Text = this.Receiver.ReceiverState;
            this.txtReceiverCity.Text = this.Receiver.ReceiverCity;
            this.txtReceiverTown.Text = this.Receiver.ReceiverDistrict;
            this.txtReceiverAddress.Text = this.Receiver.ReceiverAddress;
            this.txtReceiverZipcode.Text = this.Receiver.ReceiverZip;
            this.txtReceiverTel.Text = this.Receiver.ReceiverPhone;
            this.txtReceiverMobile.Text = this.Receiver.ReceiverMobile;
            this.cmbCompany.Text = this.Receiver.Name;
        }

        /// <summary>
        /// Builds menu visibility in stages. First everything except menuPrintExpress is hidden,
        /// then the nine per-courier user flags set their own entries, then each platform's code
        /// list can only switch entries on. An entry therefore ends up visible if any of these
        /// sources enables it.
        /// </summary>
        private void BindElogisticsItem() {
            //默认都设置为不可用
            foreach (ToolStripItem item in this.menuPrint.Items) {
                // Matching on the Name prefix covers every menu item. menuPrintExpress is excluded
                // so that the plain express waybill is always offered.
                if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                    item.Visible = false;
                }
            }

            // 先读配置
            if (UserSetting.YundaELogistics || UserSetting.SFELogistics || UserSetting.YTOELogistics
                || UserSetting.STOELogistics || UserSetting.HTKYELogistics || UserSetting.UCELogistics
                || UserSetting.ZTOELogistics || UserSetting.KYSYELogistics || UserSetting.JDELogistics) {
                // This block runs only when at least one of the nine flags is on. When all are
                // off, the entries simply stay hidden from the loop above.
                this.menuPrintYUNDA.Visible = UserSetting.YundaELogistics;
                this.menuPrintSF.Visible = UserSetting.SFELogistics;
                this.menuPrintYTO.Visible = UserSetting.YTOELogistics;
                this.menuPrintSTO.Visible = UserSetting.STOELogistics;
                this.menuPrintHTKY.Visible = UserSetting.HTKYELogistics;
                this.menuPrintUC.Visible = UserSetting.UCELogistics;
                this.menuPrintZTO.Visible = UserSetting.ZTOELogistics;
                this.menuPrintKYSY.Visible = UserSetting.KYSYELogistics;
                this.menuPrintJDKD.Visible = UserSetting.JDELogistics;
            }
            // Each platform list comes from the user setting, falling back to the system setting
            // of the same key when the user value is null or empty.
            string comCodes = UserSetting.WlbELogistics;
            if (string.IsNullOrEmpty(comCodes)) {
                comCodes = AppCache.GetSystemSettingValue("WlbELogistics", string.Empty);
            }
            // A list of length one or less counts as unset, so an empty value skips the scan.
            if (comCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        // The courier code is the item Name with "menuPrint" removed;
                        // menuPrintZTO, for example, gives ZTO. Renaming a menu item in the
                        // designer therefore changes which code it answers to, and btnPrint_Click
                        // derives its code the same way.
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(comCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            // The following blocks repeat the same fallback-and-scan pattern for each further
            // platform key. A code listed under several keys just sets Visible true more than
            // once.
            string jdkComCodes = UserSetting.JdAlphaELogistics;
            if (string.IsNullOrEmpty(jdkComCodes)) {
                jdkComCodes = AppCache.GetSystemSettingValue("JdAlphaELogistics", string.Empty);
            }
            if (jdkComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(jdkComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            string pddComCodes = UserSetting.PDDELogistics;
            if (string.IsNullOrEmpty(pddComCodes)) {
                pddComCodes = AppCache.GetSystemSettingValue("PDDELogistics", string.Empty);
            }
            if (pddComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(pddComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            string dyComCodes = UserSetting.DYELogistics;
            if (string.IsNullOrEmpty(dyComCodes)) {
                dyComCodes = AppCache.GetSystemSettingValue("DYELogistics", string.Empty);
            }
            if (dyComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(dyComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            string ksComCodes = UserSetting.KSELogistics;
            if (string.IsNullOrEmpty(ksComCodes)) {
                ksComCodes = AppCache.GetSystemSettingValue("KSELogistics", string.Empty);
            }
            if (ksComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(ksComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            string hsComCodes = UserSetting.HSELogistics;
            if (string.IsNullOrEmpty(hsComCodes)) {
                hsComCodes = AppCache.GetSystemSettingValue("HSELogistics", string.Empty);
            }
            if (hsComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(hsComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
            // This is the last platform list. Nothing here hides entries, so an item enabled by an
            // earlier list stays visible.
            string alComCodes = UserSetting.ALELogistics;
            if (string.IsNullOrEmpty(alComCodes)) {
                alComCodes = AppCache.GetSystemSettingValue("ALELogistics", string.Empty);
            }
            if (alComCodes.Length > 1) {
                foreach (ToolStripItem item in this.menuPrint.Items) {
                    if (item.Name.StartsWith("menuPrint") && !item.Name.Equals("menuPrintExpress")) {
                        string comCode = item.Name.Replace("menuPrint", string.Empty);
                        if (Utility.ExistsString(alComCodes, comCode)) {
                            item.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised by a row whenever its data changes; a full recount keeps the totals label in
        /// step.
        /// </summary>
        private void row_DataChanged(object sender, ReplaceGoodsRow ctl) {
            this.Sum();
        }

        /// <summary>
        /// Rebuilds the four totals from every row. A row with a refund item adds its Num and
        /// DiscountMoney to the refund totals, and a row whose Action is 1 or 2 and that has a
        /// replacement item adds to the replacement totals. For example, two rows refunding 2 and 1
        /// pieces worth 80 and 30, where only the first replaces 2 pieces worth 90, give 退货数=3,
        /// 退货金额=110, 换货数量=2 and 换货金额=90.
        /// </summary>
        private void Sum() {
            this.totalRefundNum = .0;
            this.totalRefundMoney = .0;
            this.totalReplaceNum = .0;
            this.totalReplaceMoney = .0;
            // pnlRows holds only ReplaceGoodsRow controls, added by DlgReplaceGoods_Load and
            // btnAddRow_Click; this loop and every other loop over the panel depend on that.
            foreach (Control ctl in this.pnlRows.Controls) {
                ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                if (row.RefundItem != null) {
                    this.totalRefundNum += row.RefundItem.Num;
                    this.totalRefundMoney += row.RefundItem.DiscountMoney;
                }
                if (row.Action == 1 || row.Action == 2) {
                    if (row.ReplaceItem != null) {
                        this.totalReplaceNum += row.ReplaceItem.Num;
                        this.totalReplaceMoney += row.ReplaceItem.DiscountMoney;
                    }
                }
            }
            this.labTotal.Text = string.Format("合计：退货数={0}   退货金额={1}   换货数量={2}   换货金额={3}"
                , totalRefundNum, totalRefundMoney, totalReplaceNum, totalReplaceMoney);
        }

        /// <summary>
        /// Adds a refund-only row from an order line picked in DlgAddTBOrder. Nothing happens if
        /// the dialog is cancelled or returns no Order.
        /// </summary>
        private void btnAddRow_Click(object sender, EventArgs e) {
            DlgAddTBOrder dlg = new DlgAddTBOrder();
            dlg.PropertiesFormat = 1;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK) && dlg.Order != null) {
                ReplaceGoodsRow row = new ReplaceGoodsRow();
                row.RefundItem = new RefundReplaceItem();
                // Fields are copied from the picked order line. Price and TotalFee go through
                // Utility.ParseDouble, and TotalFee becomes the refund DiscountMoney that Sum
                // totals. Iid is parsed with int.Parse, so it must be an integer string.
                row.RefundItem.Code = dlg.Order.OuterIid;
                row.RefundItem.Name = dlg.Order.Title;
                row.RefundItem.Price = Utility.ParseDouble(dlg.Order.Price);
                row.RefundItem.Num = dlg.Order.Num;
                row.RefundItem.DiscountMoney = Utility.ParseDouble(dlg.Order.TotalFee);
                row.RefundItem.ItemId = int.Parse(dlg.Order.Iid);
                row.RefundItem.SkuCode = dlg.Order.OuterSkuId;
                row.RefundItem.SkuName = dlg.Order.SkuPropertiesName;
                // Shelf comes from the dialog itself, not from the order line. RefundId is not set
                // here, so GetRefundItems collects no refund id for rows added this way.
                row.RefundItem.Shelf = dlg.Shelf;
                row.BorderStyle = BorderStyle.FixedSingle;
                row.DeleteRow += row_DeleteRow;
                row.DataChanged += row_DataChanged;
                this.pnlRows.Controls.Add(row);
                this.Sum();
            }
        }

        /// <summary>
        /// The panel is the only record of the row, so removing it drops its items from the totals
        /// and from every form built on OK.
        /// </summary>
        private void row_DeleteRow(object sender, ReplaceGoodsRow ctl) {
            this.pnlRows.Controls.Remove(ctl);
            this.Sum();
        }

        private void btnOK_Click(object sender, EventArgs e) {
            // Nothing is submitted unless CheckData passes. The forms are then built on the UI
            // thread from the current rows, and only the network call runs on the worker; the wait
            // indicator shown here is cleared in requestAddWorker_RunWorkerCompleted.
            if (CheckData()) {
                Utility.ShowWait(this);

                // Up to three forms go to the server in one list. The return inbound form is
                // always included, the scrap form only when some row has Action 2, and the
                // exchange form only when some row yields replacement goods.
                List<StockForm> list = new List<StockForm>();

                #region 退货入库
                StockForm returnForm = new StockForm();
                // Code is just a type prefix plus the system year-month, such as "SR" followed by
                // six digits; the other two forms use the same pattern.
                returnForm.Code = "SR" + AppCache.SystemTime.ToString("yyyyMM");
                returnForm.SBCID = 4; // 退货入库
                returnForm.SBCName = EnumCollection.GetFormTypeName(FormType.SR);
                returnForm.OrganId = Utility.Ticket.OrganId;
                returnForm.TradeType = 1; // 默认类别
                returnForm.IOType = 1; // 入库
                // Month and CreateDate come from the date picker, while Code uses the system time,
                // so a back-dated form can carry a different year-month in Month than in Code.
                returnForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                returnForm.CreateDate = txtDate.Value;
                // SelectedValue is unboxed to int here; CheckData has already rejected a null
                // value for this combo.
                returnForm.TargetWAID = (int)this.cmbWareHouse.SelectedValue;
                returnForm.Company = this.cmbCompany.Text;
                returnForm.Master = this.txtMaster.Text;
                returnForm.Reason = this.txtNode.Text;
                returnForm.OrderSourceId = this.Tid;
                // A two-letter prefix and colon on SellerNick selects the Note1 label and is cut
                // off with Remove(0, 3), so "PD:myshop" gives OrderSource "myshop". A nick without
                // a known prefix is used whole, with the default label. The same chain is repeated
                // for the scrap and exchange forms.
                if (SellerNick.StartsWith("JD:")) {
                    returnForm.Note1 = "京东网店";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AL:")) {
                    returnForm.Note1 = "阿里巴巴";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AS:")) {
                    returnForm.Note1 = "阿里淘工厂 ";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WD:")) {
                    returnForm.Note1 = "微店网店";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("YZ:")) {
                    returnForm.Note1 = "有赞网店";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("ZH:")) {
                    returnForm.Note1 = "折800商城";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("PD:")) {
                    returnForm.Note1 = "拼多多";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("DY:")) {
                    returnForm.Note1 = "抖音";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("KS:")) {
                    returnForm.Note1 = "快手";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("HS:")) {
                    returnForm.Note1 = "小红书";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WX:")) {
                    returnForm.Note1 = "微信小店";
                    returnForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else {
                    returnForm.Note1 = "淘宝网店";
                    returnForm.OrderSource = SellerNick;
                }
                // CheckData has already run txtRefundFreight.Validate before this text is parsed
                // with Utility.ParseDouble.
                returnForm.Freight = Utility.ParseDouble(this.txtRefundFreight.Text);
                returnForm.Money = this.totalRefundMoney;
                returnForm.TaxRate = 0;
                returnForm.OperatorId = Utility.Ticket.UserId;
                // As a side effect, GetRefundItems refills refundIds, which the completion handler
                // relies on after the submit.
                returnForm.Items = this.GetRefundItems();
                list.Add(returnForm);
                #endregion

                #region 坏品登记
                StockForm form = new StockForm();
                form.Code = "IU" + AppCache.SystemTime.ToString("yyyyMM");
                form.IOType = 2;
                form.SBCID = 7; // 坏品登记
                form.SBCName = EnumCollection.GetFormTypeName(FormType.IU);
                form.OrganId = Utility.Ticket.OrganId;
                form.TradeType = 1; // 默认类别
                form.IOType = 1; // 入库
                form.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                form.CreateDate = txtDate.Value;
                // The scrap form targets the return warehouse, like the return form, and carries
                // OriginNote as its Note.
                form.TargetWAID = (int)this.cmbWareHouse.SelectedValue;
                form.Company = this.cmbCompany.Text;
                form.Master = this.txtMaster.Text;
                form.Note = this.OriginNote;
                form.OrderSourceId = this.Tid;
                if (SellerNick.StartsWith("JD:")) {
                    form.Note1 = "京东网店";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AL:")) {
                    form.Note1 = "阿里巴巴";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AS:")) {
                    form.Note1 = "阿里淘工厂";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WD:")) {
                    form.Note1 = "微店网店";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("YZ:")) {
                    form.Note1 = "有赞网店";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("ZH:")) {
                    form.Note1 = "折800商城";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("PD:")) {
                    form.Note1 = "拼多多";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("DY:")) {
                    form.Note1 = "抖音";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("KS:")) {
                    form.Note1 = "快手";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("HS:")) {
                    form.Note1 = "小红书";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WX:")) {
                    form.Note1 = "微信小店";
                    form.OrderSource = SellerNick.Remove(0, 3);
                }
                else {
                    form.Note1 = "淘宝网店";
                    form.OrderSource = SellerNick;
                }
                form.Freight = 0;
                form.Money = this.totalRefundMoney;
                form.TaxRate = 0;
                form.OperatorId = Utility.Ticket.UserId;
                // Scrap lines are priced at product cost rather than sale price, as GetScrapItems
                // shows; a form without lines is not sent.
                form.Items = this.GetScrapItems();
                if (form.Items.Count > 0) {
                    list.Add(form);
                }
                #endregion

                #region 换货出库
                StockForm exchangeForm = new StockForm();
                exchangeForm.Code = "RE" + AppCache.SystemTime.ToString("yyyyMM");
                exchangeForm.IOType = 2;
                exchangeForm.SBCID = 10; // 售后换货
                exchangeForm.SBCName = EnumCollection.GetFormTypeName(FormType.RE);
                exchangeForm.OrganId = Utility.Ticket.OrganId;
                exchangeForm.TradeType = 1; // 默认类别
                exchangeForm.IOType = 2; // 出库
                exchangeForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                exchangeForm.CreateDate = txtDate.Value;
                // Exchange goods are booked against cmbOutWareHouse, not against the return
                // warehouse.
                exchangeForm.TargetWAID = (int)this.cmbOutWareHouse.SelectedValue;
                exchangeForm.Company = this.cmbCompany.Text;
                exchangeForm.Master = this.txtMaster.Text;
                exchangeForm.Note = this.OriginNote;
                exchangeForm.OrderSourceId = this.Tid;
                if (SellerNick.StartsWith("JD:")) {
                    exchangeForm.Note1 = "京东网店";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AL:")) {
                    exchangeForm.Note1 = "阿里巴巴";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("AS:")) {
                    exchangeForm.Note1 = "阿里淘工厂";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WD:")) {
                    exchangeForm.Note1 = "微店网店";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("YZ:")) {
                    exchangeForm.Note1 = "有赞网店";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("ZH:")) {
                    exchangeForm.Note1 = "折800商城";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("PD:")) {
                    exchangeForm.Note1 = "拼多多";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("DY:")) {
                    exchangeForm.Note1 = "抖音";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("KS:")) {
                    exchangeForm.Note1 = "快手";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("HS:")) {
                    exchangeForm.Note1 = "小红书";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else if (SellerNick.StartsWith("WX:")) {
                    exchangeForm.Note1 = "微信小店";
                    exchangeForm.OrderSource = SellerNick.Remove(0, 3);
                }
                else {
                    exchangeForm.Note1 = "淘宝网店";
                    exchangeForm.OrderSource = SellerNick;
                }
                exchangeForm.Freight = 0;
                // FreightCost takes the exchange freight and Freight stays 0. The return freight
                // goes to returnForm.Freight instead.
                exchangeForm.FreightCost = Utility.ParseDouble(this.txtReplaceFreight.Text);
                // Takes whatever text the logistics combo holds, which btnPrint_Click may have set
                // after printing a waybill.
                exchangeForm.LogisticsCompany = this.cmbLogisticsCompany.Text;
                exchangeForm.Money = this.totalReplaceMoney;
                exchangeForm.TaxRate = 0;
                exchangeForm.OperatorId = Utility.Ticket.UserId;
                exchangeForm.Items = this.GetReplaceItems();
                // Sent only when at least one row contributes a replacement item.
                if (exchangeForm.Items.Count > 0) {
                    list.Add(exchangeForm);
                }
                #endregion

                // A new worker is created for each submit. The list is passed as the argument, so
                // DoWork touches no controls.
                BackgroundWorker requestAddWorker = new BackgroundWorker();
                requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                requestAddWorker.RunWorkerAsync(list);
            }
        }

        /// <summary>
        /// Turns every row that has a refund item into a detail line, whatever its Action. Money is
        /// recomputed as Num times Price, and the row's DiscountMoney is the amount actually
        /// charged. For Num 2, Price 50 and DiscountMoney 80, this gives Money 100, DiscountValue
        /// 20, DiscountRate 0.8 and DiscountPrice 40.
        /// </summary>
        private List<StockFormDetail> GetRefundItems() {
            this.refundIds.Clear();
            List<StockFormDetail> items = new List<StockFormDetail>();

            foreach (Control ctl in this.pnlRows.Controls) {
                ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                if (row.RefundItem != null) {
                    StockFormDetail item = new StockFormDetail();
                    item.ItemId = row.RefundItem.ItemId;
                    item.ItemName = row.RefundItem.Name;
                    item.IsComponent = row.RefundItem.IsComponent;
                    item.Num = row.RefundItem.Num;
                    item.Price = row.RefundItem.Price;
                    item.Money = item.Num * item.Price;
                    // In SKU mode the SKU code identifies the variant. Otherwise the SKU name text
                    // is parsed into properties and stored as XML; an empty name leaves SpecProps
                    // unset.
                    if (Utility.EnableSkuMode) {
                        item.SkuCode = row.RefundItem.SkuCode;
                    }
                    else if (!string.IsNullOrEmpty(row.RefundItem.SkuName)) {
                        item.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(row.RefundItem.SkuName));
                    }
                    item.DiscountMoney = row.RefundItem.DiscountMoney;
                    item.DiscountValue = item.Money - item.DiscountMoney;
                    // DiscountRate keeps its default when Money is zero, and DiscountPrice falls
                    // back to the list price when Num is zero, so neither division runs on a zero
                    // divisor.
                    if (item.Money > .0) {
                        item.DiscountRate = Math.Round(item.DiscountMoney / item.Money, 6);
                    }
                    if (item.Num > .0) {
                        item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num, 6);
                    }
                    else {
                        item.DiscountPrice = item.Price;
                    }
                    item.DiscountPM = .0;
                    item.Note = row.RefundItem.Code;
                    item.Note1 = "件";
                    items.Add(item);
                    // Only positive refund ids are remembered; the completion handler marks these
                    // trades after an accepted submit.
                    if (row.RefundItem.RefundId > 0) {
                        this.refundIds.Add(row.RefundItem.RefundId);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Same line layout as GetRefundItems, but taken from each row's replacement item and only
        /// for rows whose Action is 1 or 2. Other rows contribute nothing to the exchange form.
        /// </summary>
        private List<StockFormDetail> GetReplaceItems() {
            List<StockFormDetail> items = new List<StockFormDetail>();
            foreach (Control ctl in this.pnlRows.Controls) {
                ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                if (row.Action == 1 || row.Action == 2) {
                    if (row.ReplaceItem != null) {
                        StockFormDetail item = new StockFormDetail();
                        item.ItemId = row.ReplaceItem.ItemId;
                        item.ItemName = row.ReplaceItem.Name;
                        item.IsComponent = row.ReplaceItem.IsComponent;
                        item.Num = row.ReplaceItem.Num;
                        item.Price = row.ReplaceItem.Price;
                        item.Money = item.Num * item.Price;
                        if (Utility.EnableSkuMode) {
                            item.SkuCode = row.ReplaceItem.SkuCode;
                        }
                        else if (!string.IsNullOrEmpty(row.ReplaceItem.SkuName)) {
                            item.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(row.ReplaceItem.SkuName));
                        }
                        item.DiscountMoney = row.ReplaceItem.DiscountMoney;
                        item.DiscountValue = item.Money - item.DiscountMoney;
                        if (item.Money > .0) {
                            item.DiscountRate = Math.Round(item.DiscountMoney / item.Money, 6);
                        }
                        if (item.Num > .0) {
                            item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num, 6);
                        }
                        else {
                            item.DiscountPrice = item.Price;
                        }
                        item.DiscountPM = .0;
                        item.Note = row.ReplaceItem.Code;
                        item.Note1 = "件";
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Collects the refund item of each row with Action 2 as a scrap line. Price is the
        /// product's cost from AppCache, replaced by the SKU's cost when the product has SKU items
        /// and a SKU code is set; if the product is not cached, Price keeps its default. Num 2 at a
        /// SKU cost of 30, for example, gives Money 60.
        /// </summary>
        private List<StockFormDetail> GetScrapItems() {
            List<StockFormDetail> items = new List<StockFormDetail>();
            foreach (Control ctl in this.pnlRows.Controls) {
                ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                if (row.Action == 2 && row.RefundItem != null) {
                    StockFormDetail item = new StockFormDetail();
                    item.ItemId = row.RefundItem.ItemId;
                    item.ItemName = row.RefundItem.Name;
                    item.IsComponent = row.RefundItem.IsComponent;
                    if (Utility.EnableSkuMode) {
                        item.SkuCode = row.RefundItem.SkuCode;
                    }
                    else if (!string.IsNullOrEmpty(row.RefundItem.SkuName)) {
                        item.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(row.RefundItem.SkuName));
                    }
                    item.Num = row.RefundItem.Num;
                    // 根据成本价计算总金额
                    Product product = AppCache.GetProduct(item.ItemId);
                    if (product != null) {
                        item.Price = product.Cost;
                        // SkuCode is only set in SKU mode, so outside SKU mode the product's base
                        // cost is always used.
                        if (product.SkuItems != null && !string.IsNullOrEmpty(item.SkuCode)) {
                            SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, item.SkuCode);
                            if (skuItem != null) {
                                item.Price = skuItem.Cost;
                            }
                        }
                    }
                    item.Money = item.Num * item.Price;
                    item.DiscountMoney = row.RefundItem.DiscountMoney;
                    item.DiscountValue = item.Money - item.DiscountMoney;
                    if (item.Money > .0) {
                        item.DiscountRate = Math.Round(item.DiscountMoney / item.Money, 6);
                    }
                    if (item.Num > .0) {
                        item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num, 6);
                    }
                    else {
                        item.DiscountPrice = item.Price;
                    }
                    item.DiscountPM = .0;
                    item.Note = row.RefundItem.Code;
                    item.Note1 = "件";
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure, pointing the user at the control
        /// concerned. At least one counted refund row is required. The exchange freight and
        /// exchange warehouse are checked only when some row yields a replacement item, while the
        /// return warehouse, the date and the return freight are always checked.
        /// </summary>
        private bool CheckData() {
            int replaceItemRowCount = 0;
            int refundRowCount = 0;
            // 有效行数
            foreach (Control c in this.pnlRows.Controls) {
                ReplaceGoodsRow row = c as ReplaceGoodsRow;
                // A row counts only when its refund item has no MatchFaild text; GetRefundItems
                // does not look at MatchFaild.
                if (row.RefundItem != null && string.IsNullOrEmpty(row.RefundItem.MatchFaild)) {
                    refundRowCount++;
                }
                if (row.Action == 1 || row.Action == 2) {
                    if (row.ReplaceItem != null) {
                        replaceItemRowCount++;
                    }
                }
            }
            if (refundRowCount <= 0) {
                MessageBox.Show("请选择退货商品");
                return false;
            }
            if (replaceItemRowCount > 0) {
                // On failure, focus moves to the freight box so the user can correct it; the box's
                // rule, "num" with MustInput, is set in the designer.
                if (!this.txtReplaceFreight.Validate()) {
                    this.ActiveControl = this.txtReplaceFreight;
                    return false;
                }
                if (this.cmbOutWareHouse.SelectedValue == null) {
                    Utility.ShowToolTip(this.cmbOutWareHouse, "请指定换货仓库", true);
                    return false;
                }
            }

            if (this.cmbWareHouse.SelectedValue == null) {
                Utility.ShowToolTip(this.cmbWareHouse, "请指定退货仓库", true);
                return false;
            }
            if (this.txtDate.Text.Length <= 0) {
                Utility.ShowToolTip(this.txtDate, "请输退货日期", true);
                return false;
            }
            if (!txtRefundFreight.Validate()) {
                this.ActiveControl = txtRefundFreight;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs off the UI thread. It serialises the form list to JSON with Json.NET, compresses it
        /// with GZipWrapper.Compress as UTF-8, and posts it as param1 together with the service and
        /// action names. The reply text and the HTTP status return in a ResponseResult through
        /// e.Result.
        /// </summary>
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<StockForm> list = (List<StockForm>)e.Argument;
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(list);
            string gzipStr = GZipWrapper.Compress(json, Encoding.UTF8);
            MyWebClient myWebClient = new MyWebClient();
            myWebClient.Encoding = Encoding.UTF8;
            NameValueCollection reqparam = new NameValueCollection();
            reqparam.Add("service", "StockService");
            reqparam.Add("action", "CreateRefundAndReplaceFormWithGzipV2");
            reqparam.Add("param1", gzipStr);
            ResponseResult rr = new ResponseResult();
            rr.Text = myWebClient.Post(Utility.GetHttpServerAddress(), reqparam);
            rr.Status = myWebClient.StatusCode;
            myWebClient = null;
            e.Result = rr;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Returns early if the dialog was closed while the request ran, since its controls and
            // wait indicator belong to a disposed form.
            if (this.IsDisposed) {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError re = null;
            // With HTTP 200 the body is parsed for an error. No error means the forms were
            // accepted, and error "28" is also treated as accepted, with a message saying approval
            // is still pending. Both cases set DialogResult to OK, which closes a modal dialog;
            // any other error is shown and the dialog stays open for another try.
            if (rr.Status.Equals(HttpStatusCode.OK)) {
                re = Utility.ParseError(rr.Text);
                if (re == null) {
                    MessageBox.Show("单据提交成功(已审核)");
                    base.DialogResult = DialogResult.OK;
                }
                else {
                    if (re.Error.Equals("28")) {
                        MessageBox.Show("单据提交成功，须管理员审核才生效.");
                        base.DialogResult = DialogResult.OK;
                    }
                    else {
                        Utility.ShowError(re);
                    }
                }
                // Only after an accepted submit, each collected refund id gets a
                // TradeStatusManager record and is then flagged with SetTakedOut. When FindTrade
                // finds no record, one is created first, using the customer name and the picker
                // date for both time values.
                if (refundIds.Count > 0 && (re == null || re.Error.Equals("28"))) {
                    foreach (long tid in refundIds) {
                        if (TradeStatusManager.FindTrade(tid) <= 0) {
                            TradeStatusManager.CreateTrade(SellerNick, tid, this.cmbCompany.Text
                            , this.txtDate.Value.ToString("yyyy-MM-dd HH:mm:ss")
                            , this.txtDate.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                        TradeStatusManager.SetTakedOut(tid, true, 0);
                    }
                }
            }
            else {
                // A non-200 status is turned into an error by Utility.ParseError and shown.
                // refundIds stays as it is and is refilled on the next OK.
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// The designer also makes this button the form's CancelButton, so Escape takes the same
        /// path.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handles the split button and every menu entry, and the entry that raised the event
        /// decides which waybill dialog opens. The plain button and menuPrintExpress open the
        /// generic express input. The nine couriers with their own user flags use dedicated
        /// dialogs, and everything else goes to a platform chosen by GetELogisticsPlatform.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) {
            // 检查权限
            if (!Utility.CheckOperation(1403)) {
                MessageBox.Show("抱歉，缺少快递单打印权限");
                return;
            }
            ExpressMessage em = this.ExportToPrint();
            // OrderNum is the piece count that ExportToPrint writes as text. Zero means no row has
            // a replacement item, so there is nothing to ship.
            if (int.Parse(em.OrderNum) <= 0) {
                MessageBox.Show("没有换货商品，无需打印");
                return;
            }

            List<ExpressMessage> list = new List<ExpressMessage>();
            list.Add(em);

            string comCode = string.Empty;

            // A dedicated courier branch applies only when its user flag is on and
            // UseElectronicWaybillPriority returns false. Otherwise the click falls through to the
            // platform lookup in the final branch.
            if (sender == this.menuPrintExpress || sender == btnPrint) {
                // The "-H" suffix is appended to the order id, and AllOrderIds follows it. This
                // path returns straight away, so the waybill-code handling at the end of the
                // method is never reached from the generic dialog.
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                FrmExpressInput dlg = new FrmExpressInput(list);
                dlg.ShowDialog(this);
                return;
            }
            else if (sender == this.menuPrintYUNDA && UserSetting.YundaELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("YUNDA", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintYunda dlg = new DlgPrintYunda(list);
                dlg.ShowDialog(this);
                comCode = "YUNDA";
            }
            else if (sender == this.menuPrintSF && UserSetting.SFELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("SF", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintSF dlg = new DlgPrintSF(list);
                dlg.ShowDialog(this);
                comCode = "SF";
            }
            else if (sender == this.menuPrintYTO && UserSetting.YTOELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("YTO", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintYTO dlg = new DlgPrintYTO(list);
                dlg.ShowDialog(this);
                comCode = "YTO";
            }
            else if (sender == this.menuPrintSTO && UserSetting.STOELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("STO", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintSTO dlg = new DlgPrintSTO(list);
                dlg.ShowDialog(this);
                comCode = "STO";
            }
            else if (sender == this.menuPrintHTKY && UserSetting.HTKYELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("HTKY", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintHTKY dlg = new DlgPrintHTKY(list);
                dlg.ShowDialog(this);
                comCode = "HTKY";
            }
            else if (sender == this.menuPrintUC && UserSetting.UCELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("UC", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintUC dlg = new DlgPrintUC(list);
                dlg.ShowDialog(this);
                comCode = "UC";
            }
            else if (sender == this.menuPrintZTO && UserSetting.ZTOELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("ZTO", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintZTO dlg = new DlgPrintZTO(list);
                dlg.ShowDialog(this);
                comCode = "ZTO";
            }
            else if (sender == this.menuPrintKYSY && UserSetting.KYSYELogistics
                && !FrmImportTaobaoOrder.UseElectronicWaybillPriority("KYSY", list[0].SellerNick)) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintKYSY dlg = new DlgPrintKYSY(list);
                dlg.ShowDialog(this);
                comCode = "KYSY";
            }
            else if (sender == this.menuPrintJDKD && UserSetting.JDELogistics) {
                em.OrderId = em.OrderId + "-H";
                em.AllOrderIds = em.OrderId;
                DlgPrintJDKD dlg = new DlgPrintJDKD(list);
                dlg.ShowDialog(this);
                comCode = "JDKD";
            }
            else {
                // sender is always a menu item here, because the split button itself is handled by
                // the first branch. The courier code is derived from the item Name, as in
                // BindElogisticsItem.
                string tempComCode = ((ToolStripMenuItem)sender).Name.Replace("menuPrint", string.Empty);
                comCode = tempComCode;
                // Passes the trade's seller nick. ExportToPrint supplies a placeholder Trade when
                // the receiver had none, so em.Trade is never null at this point.
                string sellerNick = null;
                if (em.Trade != null) {
                    sellerNick = em.Trade.SellerNick;
                }
                // The returned number selects the printing family handled below. A value with no
                // branch shows an unsupported-courier message and returns without touching
                // OriginNote.
                int result = FrmImportTaobaoOrder.GetELogisticsPlatform(tempComCode, sellerNick, em.OrderNick);
                if (result == 1) { // 菜鸟面单
                    #region 菜鸟面单
                    // Unless cloud printing is configured, the local print control file must
                    // exist; without it the installer dialog opens and printing stops. The ask
                    // dialog appears only when the file exists and the user option asks for it.
                    if (!UserSetting.UseCainiaoCloudPrint) {
                        if (!File.Exists("C:/CaiNiaoPrint/CaiNiaoPrint.ocx")) {
                            new DlgInstallCaiNiaoPrintXP().ShowDialog(this);
                            return;
                        }
                        else if (UserSetting.AskWLBTYMB180) {
                            new DlgAskCaiNiaoPrint().ShowDialog(this);
                        }
                    }
                    // A null instance opens no dialog; each platform branch below applies the same
                    // null check.
                    WlbBase wlb = WlbBase.CreateInstance(tempComCode);
                    if (wlb != null) {
                        // IsLogistics chooses between the two WLB dialogs for the same instance.
                        if (wlb.IsLogistics) {
                            DlgPrintWLBLogistics dlg = new DlgPrintWLBLogistics(wlb, list);
                            dlg.ShowDialog(this);
                        }
                        else {
                            DlgPrintWLB dlg = new DlgPrintWLB(wlb, list);
                            dlg.ShowDialog(this);
                        }
                    }
                    #endregion
                }
                else if (result == 2) {
                    #region 拼多多打印 阿拉丁 对应绰机面单
                    // 阿拉丁 对应 绰机面单
                    JDAlphaBase wlb = JDAlphaBase.CreateInstance(tempComCode);
                    if (wlb != null) {
                        DlgPrintJDAlpha dlg = new DlgPrintJDAlpha(wlb, list);
                        dlg.ShowDialog(this);
                    }
                    # endregion
                }
                else if (result == 8) {
                    #region 拼多多打印 电子面单
                    PDDBase pdd = PDDBase.CreateInstance(tempComCode);
                    if (pdd != null) {
                        if (pdd.IsLogistics) {
                            DlgPrintPDDLogistics dlg = new DlgPrintPDDLogistics(pdd, list);
                            dlg.ShowDialog(this);
                        }
                        else {
                            DlgPrintPDDV2 dlg = new DlgPrintPDDV2(pdd, list);
                            dlg.ShowDialog(this);
                        }
                    }
                    #endregion
                }
                else if (result == 11) {
                    #region 抖音
                    DYBase dy = DYBase.CreateInstance(tempComCode);
                    if (dy != null) {
                        DlgPrintDY dlg = new DlgPrintDY(dy, list);
                        dlg.ShowDialog(this);
                    }
                    #endregion
                }
                else if (result == 12) {
                    #region 快手
                    KSBase ks = KSBase.CreateInstance(tempComCode);
                    if (ks != null) {
                        DlgPrintKS dlg = new DlgPrintKS(ks, list);
                        dlg.ShowDialog(this);
                    }
                    #endregion
                }
                else if (result == 13) {
                    #region 小红书
                    XHSBase xhs = XHSBase.CreateInstance(tempComCode);
                    if (xhs != null) {
                        // Utility.XiaoHongShuBillVer selects the dialog version: 0 uses
                        // DlgPrintXHS, and any other value uses DlgPrintXHSV2.
                        if (Utility.XiaoHongShuBillVer == 0) {
                            DlgPrintXHS dlg = new DlgPrintXHS(xhs, list);
                            dlg.ShowDialog(this);
                        }
                        else {
                            DlgPrintXHSV2 dlg = new DlgPrintXHSV2(xhs, list);
                            dlg.ShowDialog(this);
                        }
                    }
                    #endregion
                }
                else if (result == 14) {
                    #region 微信小店
                    WXBase wx = WXBase.CreateInstance(tempComCode);
                    if (wx != null) {
                        DlgPrintWX dlg = new DlgPrintWX(wx, list);
                        dlg.ShowDialog(this);
                    }
                    #endregion
                }
                else if (result == 3) {
                    #region 阿里打印 新版百宝袋
                    // 电子面单-新 => 对应阿里的  百宝袋
                    WlbBase wlb = WlbBase.CreateInstance(tempComCode);
                    // This branch builds its instance from WlbBase, like the first platform
                    // branch, but opens DlgPrintAL.
                    if (wlb != null) {
                        DlgPrintAL dlg = new DlgPrintAL(wlb, list);
                        dlg.ShowDialog(this);
                    }
                    #endregion
                }
                else {
                    MessageBox.Show("暂时不支持该物流公司");
                    return;
                }
            }
            // A print dialog that produced a waybill leaves its code in em.ExpressCode. The code
            // is saved into OriginNote for the forms built on OK, and when a courier code is
            // known, the logistics combo is set to that company's display name, which the exchange
            // form later stores.
            if (!string.IsNullOrEmpty(em.ExpressCode)) {
                this.OriginNote = "换货运单号:" + em.ExpressCode;
                if (comCode.Length > 0) {
                    cmbLogisticsCompany.Text = AppCache.GetLogisticsCompanyName(comCode);
                }
            }
        }

        /// <summary>
        /// Builds the single ExpressMessage used for waybills from the logistics tab, the selected
        /// shop's sender record and the replacement side of the rows. The goods are written as
        /// twelve parallel text variants, OrderWareExplain to OrderWareExplain11, which differ in
        /// which code, name, spec and shelf each line shows.
        /// </summary>
        private ExpressMessage ExportToPrint() {
            ExpressMessage em = new ExpressMessage();

            // Without a Tid the id is "H" plus a timestamp to the millisecond, made once and then
            // reused. With a Tid, the package id is fixed to "换货1".
            if (Tid == null) {
                if (tempOrderId == null) {
                    tempOrderId = "H" + AppCache.SystemTime.ToString("yyyyMMddHHmmssfff");
                }
                em.OrderId = tempOrderId;
            }
            else {
                em.OrderId = Tid;
                em.PackageId = "换货1";
            }
            em.AllOrderIds = em.OrderId;
            em.ReceiverName = this.txtReceiverName.Text;
            em.Trade = this.txtReceiverName.Tag as Trade;
            em.ReceiverOrgan = this.txtReceiverOrgan.Text; // 收件人单位
            em.ReceiverProvince = this.txtReceiverProvince.Text;
            em.ReceiverCity = this.txtReceiverCity.Text;
            em.ReceiverTown = this.txtReceiverTown.Text;
            em.ReceiverAddress = this.txtReceiverAddress.Text;
            em.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(em.ReceiverCity, em.ReceiverTown); // 收件网点
            // ForepartAdd joins province, city and district with spaces, and FullAddress adds the
            // street. The sender versions below are joined without spaces.
            em.ReceiverForepartAdd = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown;
            em.ReceiverFullAddress = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown + " " + em.ReceiverAddress;
            em.ReceiverZipcode = this.txtReceiverZipcode.Text;
            em.ReceiverTel = this.txtReceiverTel.Text;
            em.ReceiverMobile = this.txtReceiverMobile.Text;
            // Sender details come from the shop record that matches the selected nick, with the
            // main shop nick as a fallback. With no shop selected, or neither record found, all
            // sender fields stay unset, em.SellerNick included.
            if (this.cmbShopMail.SelectedItem != null) {
                ShopMail sm = AppCache.GetShopMail(this.cmbShopMail.SelectedItem.ToString());
                if (sm == null) {
                    sm = AppCache.GetShopMail(Utility.TaobaoMainNick);
                }
                if (sm != null) {
                    em.SenderName = sm.ContactMan;
                    em.SenderOrgan = sm.Name;
                    // The shop address is stored as '|'-separated parts in province, city,
                    // district, street order. Missing trailing parts leave their fields unset, so
                    // "A|B" fills only province A and city B.
                    string[] addrs = sm.Address.Split('|');
                    if (addrs.Length >= 1) {
                        em.SenderProvince = addrs[0];
                    }
                    if (addrs.Length >= 2) {
                        em.SenderCity = addrs[1];
                        em.SenderSite = FrmImportTaobaoOrder.GetSiteName(em.SenderCity, em.SenderTown); // 寄件网点
                    }
                    if (addrs.Length >= 3) {
                        em.SenderTown = addrs[2];
                    }
                    if (addrs.Length >= 4) {
                        em.SenderAddress = addrs[3];
                    }
                    em.SenderForepartAdd = em.SenderProvince + em.SenderCity + em.SenderTown;
                    em.SenderFullAddress = em.SenderProvince + em.SenderCity + em.SenderTown + em.SenderAddress;
                    em.SenderZipcode = sm.Postcode;
                    em.SenderTel = sm.Tel;
                    em.SenderMobile = sm.ContactTel;
                    em.SellerNick = this.SellerNick;
                }
            }
            em.OrderNick = cmbCompany.Text;
            // count totals the pieces to ship and becomes OrderNum. Each quantity is cast to long
            // before it is added, so a fractional 1.5 counts as 1.
            long count = 0;
            double discountMoney = 0;
            StringBuilder goodsInfo = new StringBuilder();
            StringBuilder goodsInfo1 = new StringBuilder();
            StringBuilder goodsInfo2 = new StringBuilder();
            StringBuilder goodsInfo3 = new StringBuilder();
            StringBuilder goodsInfo4 = new StringBuilder();
            StringBuilder goodsInfo5 = new StringBuilder();
            StringBuilder goodsInfo6 = new StringBuilder();
            StringBuilder goodsInfo7 = new StringBuilder();
            StringBuilder goodsInfo8 = new StringBuilder();
            StringBuilder goodsInfo9 = new StringBuilder();
            StringBuilder goodsInfo10 = new StringBuilder();
            StringBuilder goodsInfo11 = new StringBuilder();
            foreach (Control ctl in this.pnlRows.Controls) {
                ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                if (row.Action == 1 || row.Action == 2) {
                    if (row.ReplaceItem != null) {
                        discountMoney += row.ReplaceItem.DiscountMoney;
                        // outCode and sku both start as the item code. A SKU code, when present,
                        // always replaces sku, but replaces outCode only in SKU mode.
                        string outCode = row.ReplaceItem.Code;
                        string sku = row.ReplaceItem.Code;
                        if (!string.IsNullOrEmpty(row.ReplaceItem.SkuCode)) {
                            if (Utility.EnableSkuMode) {
                                outCode = row.ReplaceItem.SkuCode;
                            }
                            sku = row.ReplaceItem.SkuCode;
                        }
                        // In SKU mode the SKU name is used as it is; otherwise it is parsed and
                        // shortened by ReplaceGoodsRow.ToShortSpecText.
                        string spec = row.ReplaceItem.SkuName;
                        if (!Utility.EnableSkuMode) {
                            spec = ReplaceGoodsRow.ToShortSpecText(DlgSelectProps.ParsePropFromString(row.ReplaceItem.SkuName));
                        }
                        // 组件
                        Product product = null;
                        // For component items, newName becomes the item name and the product is
                        // looked up so its parts can be expanded. For other items, newName stays
                        // the spec text.
                        string newName = spec;
                        if (row.ReplaceItem.IsComponent == 1) {
                            newName = row.ReplaceItem.Name;
                            product = AppCache.GetProduct(row.ReplaceItem.ItemId);
                        }
                        // Parts are listed one by one only when the product has parts,
                        // Utility.PrintComponentList is on and the organ id is not in the excluded
                        // string. In every other case the item is written as a single line.
                        if (product != null && product.ComponentList != null && product.ComponentList.Count > 0
                            && Utility.PrintComponentList && !Utility.ExistsString("00047666", Utility.Ticket.OrganId)) {
                            // 组合商品的标题
                            if (Utility.PrintComponentName) {
                                // With PrintComponentName on, a header line naming the bundle goes
                                // into all twelve variants first.
                                goodsInfo.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo1.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo2.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo3.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo4.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo5.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo6.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo7.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo8.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo9.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo10.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                                goodsInfo11.AppendLine(string.Format("组合:[{0}]{1}", product.Code, product.Name));
                            }
                            for (int i = 0; i < product.ComponentList.Count; i++) {
                                Evmenia.DranoNo.DataProviders.Entities.Component com = product.ComponentList[i];
                                // A part's quantity is the row quantity times the part count; two
                                // bundles of a part counted 3, for example, give 6 pieces, which
                                // are also added to count.
                                double tempCount = row.ReplaceItem.Num * com.Count;
                                count += (long)tempCount;
                                Product p = AppCache.GetProduct(com.CompItemId);
                                // Tree prefixes are "├" for every part except the last and "└" for
                                // the last. Without the header line, the first part gets "┌"
                                // instead. Three parts thus give ┌, ├, └, and a single part gives
                                // ┌, because the first-part rule is applied after the last-part
                                // one.
                                string prefix = i < product.ComponentList.Count - 1 ? "├" : "└";
                                if (!Utility.PrintComponentName && i == 0) {
                                    prefix = "┌";
                                }
                                // sku prefers the part's SKU code over the product code, while
                                // outCode does so only in SKU mode. The spec comes from the SKU
                                // record, from the raw SKU code when no record is found, from the
                                // simplified SpecProps text, or is empty. A shelf on the SKU
                                // record overrides the product's shelf.
                                if (p != null) {
                                    sku = p.Code;
                                    if (!string.IsNullOrEmpty(com.SkuCode)) {
                                        sku = com.SkuCode;
                                    }
                                    outCode = p.Code;
                                    if (Utility.EnableSkuMode && !string.IsNullOrEmpty(com.SkuCode)) {
                                        outCode = com.SkuCode;
                                    }
                                    var compName = p.Name;
                                    var compShelf = p.Shelf;
                                    if (!string.IsNullOrEmpty(com.SkuCode)) {
                                        SkuItem skuItem = AppCache.FindSkuItem(p.SkuItems, com.SkuCode);
                                        if (skuItem != null) {
                                            spec = skuItem.SkuName;
                                            if (!string.IsNullOrEmpty(skuItem.Shelf)) {
                                                compShelf = skuItem.Shelf;
                                            }
                                        }
                                        else {
                                            spec = com.SkuCode;
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(com.SpecProps)) {
                                        spec = FrmStockQuery.BuildSpecPropsSimplifyText(com.SpecProps);
                                    }
                                    else {
                                        spec = string.Empty;
                                    }

                                    // The variants differ only in field choice. goodsInfo3, for
                                    // example, holds just the code and the quantity, goodsInfo7
                                    // adds the shelf after the quantity, and goodsInfo11 leads
                                    // with the shelf.
                                    goodsInfo.AppendLine(prefix + string.Format("{0} {1}(换{2}件)", outCode, spec, tempCount));
                                    goodsInfo1.AppendLine(prefix + string.Format("{0} {1}(换{2}件)", sku, spec, tempCount));
                                    goodsInfo2.AppendLine(prefix + string.Format("{0} {1}(换{2}件)", compName, spec, tempCount));
                                    goodsInfo3.AppendLine(prefix + string.Format("{0}(换{1}件)", sku, tempCount));
                                    goodsInfo4.AppendLine(prefix + string.Format("{0}(换{1}件)", spec, tempCount));
                                    goodsInfo5.AppendLine(prefix + string.Format("{0}(换{1}件)", compName, tempCount));
                                    goodsInfo6.AppendLine(prefix + string.Format("{0} {1}(换{2}件)", product.Code, spec, tempCount));
                                    goodsInfo7.AppendLine(prefix + string.Format("{0} {1}(换{2}件){3}", sku, spec, tempCount, compShelf));
                                    goodsInfo8.AppendLine(prefix + string.Format("{0} {1}(换{2}件)", compName, spec, tempCount));
                                    goodsInfo9.AppendLine(prefix + string.Format("{0}(换{1}件){2}", sku, tempCount, compShelf));
                                    goodsInfo10.AppendLine(prefix + string.Format("{0} {1}(换{2}件){3}", sku, compName, tempCount, compShelf));
                                    goodsInfo11.AppendLine(prefix + string.Format("{3}:{0} {1}(换{2}件)", sku, spec, tempCount, compShelf));
                                }
                                else {
                                    // A part whose product is not in the cache is still listed
                                    // with its quantity, under a placeholder name.
                                    goodsInfo.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo1.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo2.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo3.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo4.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo5.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo6.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo7.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo8.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo9.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo10.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                    goodsInfo11.AppendLine(prefix + string.Format("[组件已不存在](换{0}件)", tempCount));
                                }
                            }
                        }
                        else {
                            // Plain items use the row's own fields. goodsInfo8 shows the spec only
                            // for non-component items, and goodsInfo6, 7 and 11 use newName, which
                            // is the item name for a component item that was not expanded.
                            goodsInfo.AppendLine(string.Format("{0} {1}(换{2}件)", outCode, spec, row.ReplaceItem.Num));
                            goodsInfo1.AppendLine(string.Format("{0} {1}(换{2}件)", sku, spec, row.ReplaceItem.Num));
                            goodsInfo2.AppendLine(string.Format("{0} {1}(换{2}件)", row.ReplaceItem.Name, spec, row.ReplaceItem.Num));
                            goodsInfo3.AppendLine(string.Format("{0}(换{1}件)", sku, row.ReplaceItem.Num));
                            goodsInfo4.AppendLine(string.Format("{0}(换{1}件)", spec, row.ReplaceItem.Num));
                            goodsInfo5.AppendLine(string.Format("{0}(换{1}件)", row.ReplaceItem.Name, row.ReplaceItem.Num));
                            goodsInfo6.AppendLine(string.Format("{0} {1}(换{2}件)", row.ReplaceItem.Code, newName, row.ReplaceItem.Num));
                            goodsInfo7.AppendLine(string.Format("{0} {1}(换{2}件){3}", sku, newName, row.ReplaceItem.Num, row.ReplaceItem.Shelf));
                            goodsInfo8.AppendLine(string.Format("{0} {1}(换{2}件)", row.ReplaceItem.Name,
                                row.ReplaceItem.IsComponent == 0 ? newName : string.Empty, row.ReplaceItem.Num));
                            goodsInfo9.AppendLine(string.Format("{0}(换{1}件){2}", sku, row.ReplaceItem.Num, row.ReplaceItem.Shelf));
                            goodsInfo10.AppendLine(string.Format("{0} {1}(换{2}件){3}", sku, row.ReplaceItem.Name, row.ReplaceItem.Num, row.ReplaceItem.Shelf));
                            goodsInfo11.AppendLine(string.Format("{3}:{0} {1}(换{2}件)", sku, newName, row.ReplaceItem.Num, row.ReplaceItem.Shelf));
                            // In this branch the row's own quantity is counted, truncated to a
                            // whole number like the part quantities above.
                            count += (long)row.ReplaceItem.Num;
                        }
                    }
                }
            }
            em.TradeType = "换货出库";
            em.OrderNum = count.ToString();
            // OrderMoney takes the text of the return freight box.
            em.OrderMoney = this.txtRefundFreight.Text;
            // TrimEnd drops the line break left by the last AppendLine call.
            em.OrderWareExplain = goodsInfo.ToString().TrimEnd();
            em.OrderWareExplain1 = goodsInfo1.ToString().TrimEnd();
            em.OrderWareExplain2 = goodsInfo2.ToString().TrimEnd();
            em.OrderWareExplain3 = goodsInfo3.ToString().TrimEnd();
            em.OrderWareExplain4 = goodsInfo4.ToString().TrimEnd();
            em.OrderWareExplain5 = goodsInfo5.ToString().TrimEnd();
            em.OrderWareExplain6 = goodsInfo6.ToString().TrimEnd();
            em.OrderWareExplain7 = goodsInfo7.ToString().TrimEnd();
            em.OrderWareExplain8 = goodsInfo8.ToString().TrimEnd();
            em.OrderWareExplain9 = goodsInfo9.ToString().TrimEnd();
            em.OrderWareExplain10 = goodsInfo10.ToString().TrimEnd();
            em.OrderWareExplain11 = goodsInfo11.ToString().TrimEnd();

            // The placeholder carries a fixed status and this dialog's SellerNick, so
            // btnPrint_Click and the print dialogs can read em.Trade without checking it for null.
            if (em.Trade == null) { // 避免出错
                em.Trade = new Trade();
                em.Trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                em.Trade.SellerNick = this.SellerNick;
            }
            return em;
        }

        /// <summary>
        /// Builds a one-entry ReceiptForm listing the replacement goods and prints it. OK from
        /// DlgPrintReceipt prints straight to the chosen printer, Yes opens a preview, and any
        /// other result does nothing.
        /// </summary>
        private void btnReceipt_Click(object sender, EventArgs e) {
            DlgPrintReceipt dlg = new DlgPrintReceipt();
            dlg.Shop = this.SellerNick;
            dlg.TotalCount = 1;
            DialogResult result = dlg.ShowDialog(this);
            string title = string.Empty;
            if (result.Equals(DialogResult.OK) || result.Equals(DialogResult.Yes)) {
                title = dlg.Title;
                ReceiptForm form = new ReceiptForm();
                form.Type = "换货";
                form.Title = title;
                form.TradeId = string.Empty;
                // Creation, print and sent times all use the same formatted system time, and
                // TradeId stays empty.
                form.CreateTime = AppCache.SystemTime.ToString("yyyy年M月d日 H:mm");
                form.PrintTime = form.CreateTime;
                form.SendedTime = form.CreateTime;
                form.PostFee = 0;
                // Payment takes the return freight text, and PostFee is fixed at zero.
                form.Payment = Utility.ParseDouble(this.txtRefundFreight.Text);
                form.BuyerRealName = this.txtReceiverName.Text;
                form.BuyerNickName = this.cmbCompany.Text;
                form.BuyerMobile = this.txtReceiverMobile.Text;
                form.BuyerPhone = this.txtReceiverTel.Text;
                form.BuyerAddress = this.txtReceiverProvince.Text + this.txtReceiverCity.Text + this.txtReceiverTown.Text + this.txtReceiverAddress.Text;
                form.BuyerZipcode = this.txtReceiverZipcode.Text;
                form.BuyerMessage = string.Empty;
                form.InvoiceName = this.txtReceiverOrgan.Text;
                form.SellerNickName = this.SellerNick;
                ShopMail sm;
                // Looks up the sender record the same way ExportToPrint does. Here the address
                // parts are joined by removing the '|' separators, and a non-blank website is
                // turned into QR code bytes.
                if (this.cmbShopMail.SelectedItem != null) {
                    sm = AppCache.GetShopMail(this.cmbShopMail.SelectedItem.ToString());
                    if (sm == null) {
                        sm = AppCache.GetShopMail(Utility.TaobaoMainNick);
                    }
                    if (sm != null) {
                        form.SellerRealName = sm.ContactMan;
                        form.SellerMobile = sm.ContactTel;
                        form.SellerPhone = sm.Tel;
                        form.SellerAddress = sm.Address.Replace("|", "");
                        form.SellerZipcode = sm.Postcode;
                        form.SellerOrgan = sm.Name;
                        if (sm.Website.Trim().Length > 0) {
                            form.QRCode = Utility.GetQrCodeBytes(sm.Website.Trim());
                        }
                    }
                }
                // SellerShop copies SellerOrgan, which stays unset when no shop record was found.
                form.SellerShop = form.SellerOrgan;
                form.SellerNote = this.txtNode.Text;
                form.Master = string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName;

                // For each row, k is the list value, j the charged amount and l their difference;
                // Price 50, Num 2 and DiscountMoney 80, for example, give k 100, j 80 and l 20.
                // The sums of these become TotalMoney, Discount and TotalDiscountMoney.
                double totalNum = .0;
                double price = .0;
                double discount = .0;
                double discountMoney = .0;
                foreach (Control ctl in this.pnlRows.Controls) {
                    ReplaceGoodsRow row = ctl as ReplaceGoodsRow;
                    if (row.Action == 1 || row.Action == 2) {
                        if (row.ReplaceItem != null) {
                            double k = row.ReplaceItem.Price * row.ReplaceItem.Num;
                            double j = row.ReplaceItem.DiscountMoney;
                            double l = k - j;
                            price += k;
                            discount += j;
                            discountMoney += l;

                            Product product = null;
                            if (row.ReplaceItem.IsComponent == 1) {
                                product = AppCache.GetProduct(row.ReplaceItem.ItemId);
                            }
                            // A component item with parts is split across those parts when
                            // PrintComponentList is on. Here the product must also be flagged
                            // IsComponent, and unlike ExportToPrint there is no organ id
                            // exclusion.
                            if (product != null && product.IsComponent == 1 && product.ComponentList != null
                    && product.ComponentList.Count > 0 && Utility.PrintComponentList) {
                                // 组合金额总值,避免总和不一致的问题
                                double totalMoney = FrmImportTaobaoOrder.GetComponentTotalMoney(product.ComponentList);
                                // Each part's share, percent, is its Price1 times Count divided by
                                // totalMoney, and k, j and l are split by that share, rounded to
                                // two places. If totalMoney is 50 and a part contributes 30,
                                // percent is 0.6, so with k 100 that part's Money is 60.
                                foreach (Evmenia.DranoNo.DataProviders.Entities.Component com in product.ComponentList) {
                                    double cnt = row.ReplaceItem.Num * com.Count;
                                    Product compProduct = AppCache.GetProduct(com.CompItemId);
                                    ReceiptFormDetail compItem = new ReceiptFormDetail();
                                    compItem.PicUrl = "about:blank";
                                    compItem.Num = cnt;
                                    totalNum += compItem.Num;
                                    compItem.SkuOutCode = com.SkuCode;
                                    if (compProduct != null) {
                                        compItem.Code = compProduct.Code;
                                        compItem.Name = "→[换货]" + compProduct.Name;
                                        compItem.LocalName = "→[换货]" + compProduct.Name;
                                        double percent = compProduct.Price1 * com.Count / totalMoney;
                                        compItem.Money = Math.Round(k * percent, 2);
                                        if (com.Count > .0) {
                                            // The part's price is its Money divided by its count
                                            // per bundle, or 0 when that count is not positive.
                                            compItem.Price = Math.Round(compItem.Money / com.Count, 2);
                                        }
                                        else {
                                            compItem.Price = 0;
                                        }
                                        string shelf = compProduct.Shelf;
                                        string spec = string.Empty;
                                        if (!string.IsNullOrEmpty(com.SkuCode)) {
                                            SkuItem skuItem = AppCache.FindSkuItem(compProduct.SkuItems, com.SkuCode);
                                            if (skuItem != null) {
                                                spec = skuItem.SkuName;
                                                if (!string.IsNullOrEmpty(skuItem.Shelf)) {
                                                    shelf = skuItem.Shelf;
                                                }
                                            }
                                            else {
                                                spec = com.SkuCode;
                                            }
                                        }
                                        else if (!string.IsNullOrEmpty(com.SpecProps)) {
                                            spec = FrmStockQuery.BuildSpecPropsSimplifyText(com.SpecProps);
                                        }
                                        compItem.SpecProps = spec;
                                        compItem.SkuName = spec;
                                        compItem.Shelf = shelf;
                                        compItem.OutCode = compProduct.Code;
                                        // The shares of j and l are computed only when totalMoney
                                        // is positive; otherwise both are set to zero.
                                        if (totalMoney > .0) {
                                            compItem.DiscountFee = Math.Round(j * percent, 2);
                                            compItem.DiscountMoney = Math.Round(l * percent, 2);
                                        }
                                        else {
                                            compItem.DiscountFee = .0;
                                            compItem.DiscountMoney = .0;
                                        }
                                    }
                                    else {
                                        // A part missing from the cache still produces a line,
                                        // with placeholder names and no money fields set.
                                        compItem.Name = "→[换货]<组件已删除>";
                                        compItem.LocalName = "→[换货]<组件已删除>";
                                        compItem.OutCode = "<组件已删除>";
                                    }
                                    form.Items.Add(compItem);
                                }
                            }
                            else {
                                ReceiptFormDetail item = new ReceiptFormDetail();
                                // Plain items use the item id as Code and the row's code as
                                // OutCode, and both DiscountMoney and DiscountFee take l.
                                item.Code = row.ReplaceItem.ItemId.ToString();
                                item.Name = "[换货]" + row.ReplaceItem.Name;
                                item.LocalName = "[换货]" + row.ReplaceItem.Name;
                                item.Num = row.ReplaceItem.Num;
                                item.Price = row.ReplaceItem.Price;
                                item.Money = k;
                                item.DiscountMoney = l;
                                item.DiscountFee = l;
                                item.OutCode = row.ReplaceItem.Code;
                                item.SkuOutCode = row.ReplaceItem.SkuCode;
                                string spec = row.ReplaceItem.SkuName;
                                if (!Utility.EnableSkuMode) {
                                    spec = ReplaceGoodsRow.ToShortSpecText(DlgSelectProps.ParsePropFromString(row.ReplaceItem.SkuName));
                                }
                                item.SpecProps = spec;
                                item.SkuName = spec;
                                item.Shelf = row.ReplaceItem.Shelf;
                                form.Items.Add(item);
                            }
                        }
                    }
                }
                form.TotalNum = totalNum; // 总数量
                form.TotalMoney = price;
                form.Discount = discount;
                form.TotalDiscountMoney = discountMoney;

                // Prints only when at least one replacement line was produced.
                if (form.Items.Count > 0) {
                    // The boolean is true only for OK, meaning print now; Yes leads to a preview.
                    PrintReceipt(title, form, dlg.PrinterName, result.Equals(DialogResult.OK));
                }
                else {
                    MessageBox.Show("没有换货商品，无需打印发货单");
                }
            }
        }

        /// <summary>
        /// Chooses the report by paper type: rptReceipt by default, or a thermal variant for
        /// "Thermal" and "Thermal130". An organ-specific file, name_organId.frx in the Reports
        /// folder beside the executable, is preferred over the shared one. When neither exists, the
        /// user is told and nothing prints.
        /// </summary>
        private void PrintReceipt(string title, ReceiptForm receiptForm, string printerName, bool printNow) {
            List<ReceiptForm> list = new List<ReceiptForm>();
            list.Add(receiptForm);

            Report report = new Report();
            string rptname = "rptReceipt";
            if ("Thermal".Equals(UserSetting.ReceiptPaperType)) {
                rptname = "rptReceiptThermal";
            }
            else if ("Thermal130".Equals(UserSetting.ReceiptPaperType)) {
                rptname = "rptReceiptThermal130";
            }
            string rpt = Application.StartupPath + "/Reports/" + rptname + "_" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(rpt)) {
                rpt = Application.StartupPath + "/Reports/" + rptname + ".frx";
            }
            if (!File.Exists(rpt)) {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(rpt);
            // The single form is registered under the data source name "ReceiptForm", which the
            // .frx template has to reference.
            report.RegisterData(list, "ReceiptForm");
            try {
                // Direct printing prepares the report and sends it to the printer named by the
                // dialog; otherwise the FastReport preview is shown. Errors from either path go to
                // a message box, and the report is disposed in every case.
                if (printNow) {
                    report.Prepare();
                    // 使用指定的默认打印机
                    PrinterSettings ps = new PrinterSettings();
                    ps.PrinterName = printerName;
                    report.PrintPrepared(ps);
                }
                else {
                    report.Show();
                }
            }
            catch (Exception ex) {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally {
                report.Dispose();
            }
        }

        /// <summary>
        /// A call made while a load is still running is ignored. The worker is created and wired
        /// only once, and later calls reuse it.
        /// </summary>
        public void LoadCompanyData() {
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy) {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (requestCompanyWorker == null) {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
                requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs FrmImportTaobaoOrder.LoadLogisticsCompanys on the worker thread and hands its list
        /// back through e.Result.
        /// </summary>
        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e) {
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        /// <summary>
        /// Does nothing if the dialog has closed. A null result leaves both the cache and the combo
        /// untouched. Otherwise the list is stored in AppCache.LogisticsCompanyList, so later
        /// instances of this dialog bind directly in the constructor, and the combo is rebound.
        /// </summary>
        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (!this.IsDisposed) {
                if (e.Result != null) {
                    AppCache.LogisticsCompanyList = e.Result as List<LogisticsCompany>;
                    BindLogisticsCompany();
                }
            }
        }

        /// <summary>
        /// Refills the combo with names from AppCache.EnableLogisticsCompanyList and then clears
        /// its text, so any company name already shown is lost when this runs.
        /// </summary>
        private void BindLogisticsCompany() {
            this.cmbLogisticsCompany.Items.Clear();
            foreach (LogisticsCompany on in AppCache.EnableLogisticsCompanyList) {
                this.cmbLogisticsCompany.Items.Add(on.Name);
            }
            this.cmbLogisticsCompany.Text = string.Empty;
        }

        /// <summary>
        /// Single entry point for the split button's ButtonClick and every menu item's Click, as
        /// wired in the designer. The sender is passed on unchanged because btnPrint_Click
        /// dispatches on it.
        /// </summary>
        private void btnPrint_ButtonClick(object sender, EventArgs e) {
            btnPrint_Click(sender, e);
        }
    }
}
