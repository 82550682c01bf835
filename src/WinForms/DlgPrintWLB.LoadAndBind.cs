/*
 * Sets up a dialog that prints Cainiao electronic waybills for a list of express messages. The
 * constructor picks the seller account (sellerNick), resolves its sellerId, builds a TopClient for
 * that account and starts a background search for waybill branch accounts. On Load, the dialog
 * imports the print template. It then decrypts masked receiver phones on a BackgroundWorker,
 * grouped by seller-nick prefix, and fills grdTrades through BindTrades. The package-id column
 * looks up already fetched waybill codes in wlbWaybillCodeV2Result through BuildWaybillKey, and
 * each row's Tag points back to its ExpressMessage. A nick with a colon after its first character
 * makes the constructor return before the client exists, and Load then cancels the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintWLB : BasicForm
    {
        /// <summary>
        /// Messages being printed; BindTrades makes one grid row per entry, and the decrypt handler
        /// updates entries whose Trade object was decrypted.
        /// </summary>
        private List<Entities.ExpressMessage> expressList = new List<Entities.ExpressMessage>();

        //菜鸟电子面单
        public List<Entities.ExpressMessage> ExpressList { get => expressList; set => expressList = value; }
        /// <summary>
        /// Counts handled messages; the 子母件 branch of the package-id handler adds the child
        /// dialog's SuccessCount to it.
        /// </summary>
        public int SuccessCount { get => sendSareSuccess; set => sendSareSuccess = value; }
        public Reports.WLB.WlbBase WlbServer { get => wlbServer; set => wlbServer = value; }

        /// <summary>
        /// Replaced on Load by ImportCaiNiaoPrintSetting with an organisation file, a plain report
        /// file or a fresh default.
        /// </summary>
        public Reports.WLB.CaiNiaoPrintSetting caiNiaoTemplate = new Reports.WLB.CaiNiaoPrintSetting();
        /// <summary>
        /// Key passed to the ExpressMessage indexer in BuildListItem to fill the goods-description
        /// column.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";
        private int cpType = 2;
        private string sellerId = "0";
        /// <summary>
        /// Waybill codes keyed by BuildWaybillKey(combined order ids, filtered package id); read by
        /// the package-id handler to fill colMainNo.
        /// </summary>
        private Dictionary<string, Entities.WlbWaybillCodeV2> wlbWaybillCodeV2Result = new Dictionary<string, Entities.WlbWaybillCodeV2>();
        private Dictionary<string, Top.Api.Response.CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain> waybillResponses = new Dictionary<string, CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain>();
        private List<string> printTaskIdList = new List<string>();
        private DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// Set by the field initializer, so it holds the moment the dialog object was constructed.
        /// </summary>
        private DateTime startTime = DateTime.Now;

        public DlgPrintWLB(Reports.WLB.WlbBase wlbServer, List<Entities.ExpressMessage> ds)
        {
            InitializeComponent();
            this.Width = 1009;
            this.Height = 600;
            InitializeLastSize();
            this.Disposed += new EventHandler(DlgPrintWLB_Disposed);

            // WlbServer must be assigned before bindPrinterList, which reads WlbServer.CpCode to
            // find the per-carrier saved printer.
            this.WlbServer = wlbServer;
            this.Text = string.Format("{0}菜鸟电子面单", this.WlbServer.Name);
            this.ExpressList = ds;

            bindPrinterList();
            pnlServiceType.Visible = false;

            // With a uniform identity, or a first message whose nick has a colon after index 0
            // (for example "DY:shop", where IndexOf gives 2), the dialog prints under a Taobao
            // account rather than the message's own seller.
            if (this.WlbServer.UniformIdentity ||
                (ds.Count > 0 && ds[0].SellerNick.IndexOf(":") > 0))
            {
                // The configured other shop is used only when AppCache holds a status for it;
                // otherwise the main nick is used.
                if (!string.IsNullOrEmpty(this.WlbServer.UniformIdentityOtherShop) &&
                    AppCache.FindTaobaoStatus(this.WlbServer.UniformIdentityOtherShop) != null)
                    this.sellerNick = this.WlbServer.UniformIdentityOtherShop; // 使用西线仓等特殊品牌的原因
                else
                {
                    this.sellerNick = Utility.TaobaoMainNick;
                    // If the main nick is itself a prefixed nick, the first cached Taobao status
                    // supplies a usable nick; with no cached status the prefixed nick stays and
                    // the constructor returns early below.
                    if (sellerNick.Contains(":"))
                    {
                        var taobaoStatus = AppCache.FirstTaobaoStatus; // 使用自己有效的授权
                        if (taobaoStatus != null)
                            this.sellerNick = taobaoStatus.Nick;
                    }
                }
            }
            else
            {
                // With an empty list, sellerNick keeps whatever it held, and the fallback below
                // covers the empty case.
                if (ds.Count > 0)
                    this.sellerNick = ds[0].SellerNick;
            }
            if (string.IsNullOrEmpty(this.sellerNick))
            {
                this.sellerNick = Utility.TaobaoMainNick;
            }
            // sellerId is the cached user id as a string, or "0" when no status is cached for the
            // nick.
            var addUser = AppCache.FindTaobaoStatus(this.sellerNick);
            if (addUser != null)
                this.sellerId = addUser.UserId.ToString();
            else
                this.sellerId = "0";

            // Nicks with a colon after the first character stop here, so no client is created and
            // no branch search starts; DlgPrintWLB_Load then shows a message and cancels. A colon
            // at index 0 does not count.
            if (sellerNick.IndexOf(":") > 0)
            {
                return;
            }

            // The client is built from the app key, secret and session of sellerNick and is later
            // used on the worker thread by wlbWaybillSearchWorker_DoWork.
            client = new Trans.TopClient(Utility.GetTaobaoAppKey(sellerNick), Utility.GetTaoBaoAppSecret(sellerNick), Utility.GetSessionKey(sellerNick));

            // 初始化淘宝ISV面单数据
            WlbWaybillSearch();

            colService.Visible = false;
            this.labPublishBranchHelp.Visible = false; //发布网点

            // 检测是否可以使用子母件
            if (this.WlbServer.MultiPackagesShipment)
            {
                // Inserting at Count - 1 keeps the current last item at the end: items [A, B]
                // become [A, 子母件, B]. Custom package ids are inserted the same way.
                colPackageId.Items.Insert(colPackageId.Items.Count - 1, "子母件");
            }
        }

        /// <summary>
        /// Picks the user's default printer, or the system default when none is stored, then lists
        /// installed printers and selects the default. A printer saved for this carrier under "E-"
        /// + CpCode overrides that choice. A Win32Exception while listing is logged and shown as a
        /// message.
        /// </summary>
        private void bindPrinterList()
        {
            string defaultPrinter = UserSetting.DefaultPrinter;
            if (defaultPrinter.Length <= 0)
            {
                System.Drawing.Printing.PrintDocument p = new System.Drawing.Printing.PrintDocument();
                defaultPrinter = p.PrinterSettings.PrinterName;
            }
            this.lstPrinter.Items.Clear();
            try
            {
                for (int i = 0; i < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string value = System.Drawing.Printing.PrinterSettings.InstalledPrinters[i];
                    this.lstPrinter.Items.Add(value);
                    // When no installed printer matches, nothing is selected, because Items.Clear
                    // has reset the selection.
                    if (value.Equals(defaultPrinter))
                    {
                        this.lstPrinter.SelectedIndex = i;
                    }
                }
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-" + WlbServer.CpCode))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-" + WlbServer.CpCode]);
                }
            }
            catch (System.ComponentModel.Win32Exception w)
            {
                Utility.WriteLine(w.ToString());
                MessageBox.Show("没有可用打印机：" + w.Message);
            }
        }

        /// <summary>
        /// Selects the first item whose text equals the name exactly; with no match the current
        /// selection is left as it is.
        /// </summary>
        private void SelectedPrinter(string printer)
        {
            for (int i = 0; i < lstPrinter.Items.Count; i++)
            {
                if (lstPrinter.Items[i].ToString().Equals(printer))
                {
                    lstPrinter.SelectedIndex = i;
                    return;
                }
            }
        }

        private void DlgPrintWLB_Load(System.Object sender, System.EventArgs e)
        {
            // This repeats the constructor's colon test; the constructor returned before creating
            // client, so such accounts cannot request waybills.
            if (sellerNick.IndexOf(":") > 0)
            {
                MessageBox.Show("抱歉，" + sellerNick + " 不能使用菜鸟电子面单");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }

            if (this.WlbServer == null)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }

            // The template is loaded before any binding so later template and printer checks see
            // the right setting.
            ImportCaiNiaoPrintSetting();
            List<Top.Api.Domain.Trade> decryptTrades = new List<Top.Api.Domain.Trade>();
            // A trade is queued for decryption only when its seller nick starts with DY:, KS:, HS:
            // or WX: and its receiver mobile is non-empty and contains '*'; trades with other
            // prefixes are never queued.
            foreach (var express in ExpressList)
            {
                bool needDecrypt = false;
                if (express.Trade != null && express.Trade.SellerNick != null)
                {
                    if (express.Trade.SellerNick.StartsWith("DY:") &&
                        !string.IsNullOrEmpty(express.Trade.ReceiverMobile) &&
                        express.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (express.Trade.SellerNick.StartsWith("KS:") &&
                        !string.IsNullOrEmpty(express.Trade.ReceiverMobile) &&
                        express.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (express.Trade.SellerNick.StartsWith("HS:") &&
                        !string.IsNullOrEmpty(express.Trade.ReceiverMobile) &&
                        express.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (express.Trade.SellerNick.StartsWith("WX:") &&
                        !string.IsNullOrEmpty(express.Trade.ReceiverMobile) &&
                        express.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    if (needDecrypt)
                    {
                        decryptTrades.Add(express.Trade);
                    }
                }
            }
            // With web decryption on, DlgDyOrderDecrypt is shown only when its static
            // TradeListSize is positive; on OK the current process window is brought back to the
            // front.
            if (Utility.DecryptDyTradeWithWeb)
            {
                DlgDyOrderDecrypt dlg = new DlgDyOrderDecrypt(decryptTrades);
                if (DlgDyOrderDecrypt.TradeListSize > 0 &&
                    dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //拉起本程序
                    Utility.SwitchToThisWindow(System.Diagnostics.Process.GetCurrentProcess());
                }
            }
            // With queued trades, binding waits for the decrypt worker; otherwise rows are bound
            // at once. In both cases RequestCainiaoTemplate and CheckCaiNiaoPrinter run right
            // after, so they can run before the asynchronous binding finishes.
            if (decryptTrades.Count > 0)
            {
                Utility.ShowWait(this);

                var requestDecryptWorker = new BackgroundWorker();
                requestDecryptWorker.DoWork += new DoWorkEventHandler(requestDecryptWorker_DoWork);
                requestDecryptWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
                requestDecryptWorker.RunWorkerAsync(decryptTrades);
            }
            else
            {
                BindTrades();
            }
            RequestCainiaoTemplate();
            CheckCaiNiaoPrinter();
        }

        /// <summary>
        /// Runs on the worker thread. It groups trades by seller nick and calls the decrypt routine
        /// that matches the prefix. Result is the original list, so the completed handler sees only
        /// changes made to those same Trade objects.
        /// </summary>
        private void requestDecryptWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            List<Trade> decryptTrades = e.Argument as List<Top.Api.Domain.Trade>;
            if (decryptTrades.Count > 0)
            {
                Dictionary<string, List<Trade>> tradeListBySellerNick = new Dictionary<string, List<Trade>>();
                foreach (var trade in decryptTrades)
                {
                    if (!tradeListBySellerNick.ContainsKey(trade.SellerNick))
                        tradeListBySellerNick[trade.SellerNick] = new List<Trade>();
                    tradeListBySellerNick[trade.SellerNick].Add(trade);
                }
                foreach (var sellerNick in tradeListBySellerNick.Keys)
                {
                    if (sellerNick.StartsWith("DY:"))
                    {
                        // Trades with the DY: prefix are decrypted here only when print-time
                        // decryption is on and web decryption is off; the web path is handled by
                        // the dialog on Load.
                        if (Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb)
                        {
                            var dyTrades = tradeListBySellerNick[sellerNick];
                            DouYinUtil.DecryptTrades(ref dyTrades);
                        }
                    }
                    else if (sellerNick.StartsWith("KS:"))
                    {
                        // Trades with the KS: prefix are decrypted only when decryption is allowed
                        // for this carrier's company code.
                        if (KuaiShouUtil.AllowDecryptForCp(WlbServer.CompanyCode))
                        {
                            var ksTrades = tradeListBySellerNick[sellerNick];
                            KuaiShouUtil.DecryptTrades(ref ksTrades);
                        }
                    }
                    else if (sellerNick.StartsWith("HS:"))
                    {
                        var hsTrades = tradeListBySellerNick[sellerNick];
                        XiaoHongShuUtil.DecryptTrades(ref hsTrades, "2");
                    }
                    else if (sellerNick.StartsWith("WX:"))
                    {
                        var wxTrades = tradeListBySellerNick[sellerNick];
                        WXUtil.DecryptTrades(ref wxTrades);
                    }
                }
            }
            e.Result = decryptTrades;
        }

        /// <summary>
        /// Returns without cancelling the wait indicator if the form is already disposed. Otherwise
        /// it matches each trade to its message by reference and copies receiver data only when the
        /// mobile is now non-null and unmasked.
        /// </summary>
        private void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            List<Trade> decryptTrades = e.Result as List<Top.Api.Domain.Trade>;
            foreach (var trade in decryptTrades)
            {
                foreach (var express in ExpressList)
                {
                    if (trade == express.Trade)
                    {
                        if (trade.ReceiverMobile != null && !trade.ReceiverMobile.Contains("*"))
                        {
                            express.ReceiverMobile = trade.ReceiverMobile;
                            express.ReceiverName = Utility.CleanEmoji(trade.ReceiverName);
                            express.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(trade));
                            // The full address joins province, city, town and the cleaned detail
                            // address with single spaces, such as "P C T A".
                            express.ReceiverFullAddress = express.ReceiverProvince + " " + express.ReceiverCity + " " + express.ReceiverTown + " " + express.ReceiverAddress;
                        }
                    }
                }
            }
            // The wait indicator is cleared before BindTrades, which may open a question dialog.
            Utility.CancelWait(this);
            BindTrades();
        }

        //先找管理员自定义的模板文件
        private void ImportCaiNiaoPrintSetting()
        {
            string fileTQDefault = this.WlbServer.GetReportFile(true).Replace(".cnt", "_" + Utility.Ticket.OrganId + ".cnt");
            string file = System.Windows.Forms.Application.StartupPath + "/Reports/" + fileTQDefault;
            if (System.IO.File.Exists(file))
            {
                caiNiaoTemplate = Reports.WLB.CaiNiaoPrintSetting.ImportFrom(file);
                return;
            }
            file = System.Windows.Forms.Application.StartupPath + "/Reports/" + this.WlbServer.GetReportFile(true);
            if (System.IO.File.Exists(file))
            {
                caiNiaoTemplate = Reports.WLB.CaiNiaoPrintSetting.ImportFrom(file);
                return;
            }
            caiNiaoTemplate = new Reports.WLB.CaiNiaoPrintSetting();
        }

        /// <summary>
        /// Rebuilds all grid rows from ExpressList and tags each row with its message. allCODs
        /// stays true only if every TradeType is 货到付款, so an empty list leaves it true. The method
        /// also counts orders from other platforms so the user can confirm printing them on Cainiao
        /// waybills.
        /// </summary>
        private void BindTrades()
        {
            allCODs = true;
            this.grdTrades.Rows.Clear();
            int qsCount = 0;
            int ksCount = 0;
            int dyCount = 0;
            int hsCount = 0;
            int rowIndex;
            foreach (Entities.ExpressMessage form in ExpressList)
            {
                rowIndex = this.grdTrades.Rows.Add(this.BuildListItem(form));
                this.grdTrades.Rows[rowIndex].Tag = form;

                if (allCODs && !"货到付款".Equals(form.TradeType))
                {
                    allCODs = false;
                }
                if (form.Trade != null && form.Trade.SellerNick != null)
                {
                    // For AL: sellers the platform comes from a lowercase prefix on the buyer
                    // nick; for the others it comes from an uppercase prefix on the seller nick.
                    if (form.Trade.SellerNick.StartsWith("AL:"))
                    {
                        if (form.Trade.BuyerNick.StartsWith("dy:"))
                        {
                            dyCount++;
                        }
                        else if (form.Trade.BuyerNick.StartsWith("pd:"))
                        {
                            qsCount++;
                        }
                        else if (form.Trade.BuyerNick.StartsWith("ks:"))
                        {
                            ksCount++;
                        }
                        else if (form.Trade.BuyerNick.StartsWith("hs:"))
                        {
                            hsCount++;
                        }
                    }
                    else if (form.Trade.SellerNick.StartsWith("DY:"))
                    {
                        dyCount++;
                    }
                    else if (form.Trade.SellerNick.StartsWith("PD:"))
                    {
                        qsCount++;
                    }
                    else if (form.Trade.SellerNick.StartsWith("KS:"))
                    {
                        ksCount++;
                    }
                    else if (form.Trade.SellerNick.StartsWith("HS:"))
                    {
                        hsCount++;
                    }
                }
            }
            this.chkHeader1.Checked = true;
            // Mono starts editing the current check box cell with a "True" string read as unchecked: drop that edit.
            this.grdTrades.CancelEdit();

            // The handler is attached only after the rows are filled, so adding rows does not fire
            // the package-id logic.
            this.grdTrades.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellValueChanged);

            // Only platforms for which this carrier's company code creates a base instance are
            // added to the count and names. For example, 2 DY orders and 1 HS order with both
            // instances available give "发现3个抖店/小红书订单…".
            if (dyCount + qsCount + ksCount + hsCount > 0)
            {
                int qstryCount = 0;
                string qsNames = string.Empty;
                if (dyCount > 0 &&
                    Reports.DY.DYBase.CreateInstance(WlbServer.CompanyCode) != null)
                {
                    qstryCount += dyCount;
                    qsNames += "抖店/";
                }
                if (qsCount > 0 && Reports.PDD.PDDBase.CreateInstance(WlbServer.CompanyCode) != null)
                {
                    qstryCount += qsCount;
                    qsNames += "拼多多/";
                }
                if (ksCount > 0 && Reports.KS.KSBase.CreateInstance(WlbServer.CompanyCode) != null)
                {
                    qstryCount += ksCount;
                    qsNames += "快手/";
                }
                if (hsCount > 0 && Reports.XHS.XHSBase.CreateInstance(WlbServer.CompanyCode) != null)
                {
                    qstryCount += hsCount;
                    qsNames += "小红书/";
                }
                // Removes the trailing "/" added after the last platform name.
                if (qsNames.EndsWith("/"))
                {
                    qsNames = qsNames.Remove(qsNames.Length - 1);
                }
                DlgQuestionS1 dlg = new DlgQuestionS1("发现" + qstryCount + "个" + qsNames + "订单，是否继续打印菜鸟面单？");
                dlg.BtnOneText = "继续打印";
                dlg.BtnTowText = "取消打印";
                DialogResult dr = dlg.ShowDialog(this);
                // Only a No result cancels the dialog; any other result, including closing the
                // question, continues.
                if (!dr.Equals(DialogResult.Yes) && dr.Equals(DialogResult.No))
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
            }

            // With no messages, the second tab is shown instead of the empty grid.
            if (ExpressList.Count <= 0)
            {
                tabControl1.SelectedIndex = 1;
                return;
            }
        }

        /// <summary>
        /// Array order must match the grid's column order. Index 0 is the checkbox, filled with the
        /// string "True", and index 4 is PackageId, the column handled as case 4 in
        /// grdTrades_CellValueChanged.
        /// </summary>
        private object[] BuildListItem(Entities.ExpressMessage form)
        {
            //订单编号，商品名称，数量，收件人姓名，手机号,省
            return (new object[] {
                "True",
                "等待处理",
                form.ExpressCode,
                form.AllOrderIds,
                form.PackageId,
                form[wareExplainFormat],
                form.OrderNum,
                form.Weight,
                form.ReceiverName,
                form.ReceiverTel,
                form.ReceiverMobile,
                form.ReceiverProvince,
                form.ReceiverCity,
                form.ReceiverTown,
                form.ReceiverAddress,
                form.ReceiverZipcode,
                form.BuyerMessage,
                form.OrderNote,
                "(点击添加)",
                form.SenderName,
                form.SenderMobile,
            });
        }

        /// <summary>
        /// 可以多选
        /// </summary>
        /// <param name="grd"></param>
        /// <returns></returns>
        private List<System.Windows.Forms.DataGridViewRow> GetCheckedRows(System.Windows.Forms.DataGridView grd)
        {
            // Uses EditedFormattedValue, so a checkbox still being edited counts with its current
            // state; Boolean.Parse expects "True" or "False" text.
            List<System.Windows.Forms.DataGridViewRow> ret = new List<System.Windows.Forms.DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (Boolean.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    ret.Add(grd.Rows[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Draws a 1-based row number in the row header, 12 pixels right of and 5 below the row's
        /// top-left corner, in black with the row font or the grid's default font.
        /// </summary>
        private void grdTrades_RowPostPaint(Object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
            {
                string strRowNumber = e.RowIndex.ToString();
                int iRow = 0;
                // RowIndex 0 is shown as "1".
                iRow = Convert.ToInt32(strRowNumber) + 1;
                strRowNumber = iRow.ToString();
                e.Graphics.DrawString(strRowNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, sb, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
                System.Drawing.SolidBrush sbr = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// Handles only column 4, the package id. 自定义 opens the custom-id dialog, 子母件 opens the
        /// multi-package dialog for the row, and any other value looks up the waybill cached for
        /// that order and package.
        /// </summary>
        private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header changes (RowIndex -1) and indexes past the last row.
            if (e.RowIndex < 0 || e.RowIndex >= grdTrades.Rows.Count)
            {
                return;
            }
            int next = e.ColumnIndex;
            switch (next)
            {
                case 4:
                    {
                        string packageId = grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                        string combineTid = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();

                        // A new custom id is added to the dropdown before its last item. ApplyAll
                        // is kept in packageApplyAll so the next dialog opens with the same
                        // choice. Setting a cell value here raises CellValueChanged again, and the
                        // new id then takes the plain lookup branch.
                        if ("自定义".Equals(packageId))
                        {
                            DlgPackageDefine dlg = new DlgPackageDefine();
                            dlg.ApplyAll = packageApplyAll;
                            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                            {
                                string pkgId = dlg.PackageId;
                                if (!this.colPackageId.Items.Contains(pkgId))
                                {
                                    this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, pkgId);
                                }
                                packageApplyAll = dlg.ApplyAll;
                                if (dlg.ApplyAll)
                                {
                                    // Apply-all writes the id into every row and refreshes each
                                    // row's colMainNo from the cache, or clears it when no waybill
                                    // exists for that key.
                                    for (int i = 0; i < grdTrades.Rows.Count; i++)
                                    {
                                        grdTrades.Rows[i].Cells[e.ColumnIndex].Value = dlg.PackageId;
                                        combineTid = grdTrades.Rows[i].Cells["colOrderId"].Value.ToString();

                                        string waybillKey = BuildWaybillKey(combineTid, PackageIdFilter(dlg.PackageId));
                                        if (this.wlbWaybillCodeV2Result.ContainsKey(waybillKey))
                                        {
                                            grdTrades.Rows[i].Cells["colMainNo"].Value = this.wlbWaybillCodeV2Result[waybillKey].WaybillCode;
                                        }
                                        else
                                        {
                                            grdTrades.Rows[i].Cells["colMainNo"].Value = string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.PackageId;

                                    string waybillKey = BuildWaybillKey(combineTid, PackageIdFilter(dlg.PackageId));
                                    if (this.wlbWaybillCodeV2Result.ContainsKey(waybillKey))
                                    {
                                        grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = this.wlbWaybillCodeV2Result[waybillKey].WaybillCode;
                                    }
                                    else
                                    {
                                        grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                // On cancel the package id is cleared and the waybill is looked up
                                // with an empty package id.
                                grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                                string waybillKey = BuildWaybillKey(combineTid, string.Empty);
                                if (this.wlbWaybillCodeV2Result.ContainsKey(waybillKey))
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = this.wlbWaybillCodeV2Result[waybillKey].WaybillCode;
                                }
                                else
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                                }
                            }
                            // Makes the editing control show the value replaced in code instead of
                            // the 自定义 choice.
                            grdTrades.RefreshEdit();
                        }
                        else if ("子母件".Equals(packageId))
                        {
                            // Only this row's message is passed on. On success the row is removed,
                            // its count is added to SuccessCount, and once no rows remain the
                            // dialog closes with OK.
                            List<Entities.ExpressMessage> ds = new List<Entities.ExpressMessage>();
                            ds.Add(grdTrades.Rows[e.RowIndex].Tag as Entities.ExpressMessage);
                            DlgPrintWLBLogistics dlg = new DlgPrintWLBLogistics(this.WlbServer, ds);
                            dlg.ShowDialog(this.Parent);
                            int success = dlg.SuccessCount;
                            if (success > 0)
                            {
                                SuccessCount += success;
                                grdTrades.Rows.Remove(grdTrades.Rows[e.RowIndex]);
                                if (grdTrades.Rows.Count <= 0)
                                {
                                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                                }
                            }
                            else
                            {
                                // When nothing succeeded, the 子母件 choice is cleared so the row
                                // stays printable normally.
                                grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                                grdTrades.RefreshEdit();
                            }
                        }
                        else
                        {
                            {
                                // The key is built from the combined order ids and the filtered
                                // package id, the same way as in the other branches, so a known
                                // waybill code shows in colMainNo.
                                string waybillKey = BuildWaybillKey(combineTid, PackageIdFilter(packageId));
                                if (this.wlbWaybillCodeV2Result.ContainsKey(waybillKey))
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = this.wlbWaybillCodeV2Result[waybillKey].WaybillCode;
                                }
                                else
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // 发布网点
        private void LoadPublishBranchApplyList()
        {
            // Posts the branch-apply query on a worker thread and binds the result in the
            // completed handler.
            var requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestPublishBranchApplyListWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPublishBranchApplyListWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync();
        }

        void requestPublishBranchApplyListWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            var parameters = e.Argument;
            var webClient = new Trans.MyWebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            var form = new System.Collections.Specialized.NameValueCollection();
            // Form fields select the service and action; param2 limits the query to this carrier's
            // company code.
            form.Add("service", "RdsService");
            form.Add("action", "GetPublishBranchApplyValidList");
            form.Add("param1", "1");
            form.Add("param2", WlbServer.CompanyCode);

            var result = new Entities.ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), form);
            // The HTTP status is kept with the text so the completed handler can ignore non-OK
            // replies.
            result.Status = webClient.StatusCode;
            webClient = null;
            e.Result = result;
        }

        /// <summary>
        /// Binds branches only for an OK status whose text contains no parsed error; in any other
        /// case nothing is shown, though the wait indicator is still cleared.
        /// </summary>
        void requestPublishBranchApplyListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            var result = e.Result as Entities.ResponseResult;
            Utility.CancelWait(this);

            Entities.ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    var applyList = DataProviders.Entities.PublishBranchApply.ParseJSONArray(result.Text);
                    Utility.WriteLine("applyList:" + applyList.Count);
                    BindPublishBranchApply(applyList);
                }
            }
        }

        /// <summary>
        /// Turns each apply record into a WaybillBranchAccount in cmbSite. CpCode is the combo's
        /// DisplayMember, so it is overwritten with a "[超享]" label built from city, town and
        /// address. SessionKey carries the contact value.
        /// </summary>
        private void BindPublishBranchApply(List<DataProviders.Entities.PublishBranchApply> applyList)
        {
            foreach (var apply in applyList)
            {
                WaybillBranchAccount account = new WaybillBranchAccount();
                account.BranchCode = apply.BranchCode;
                account.CpCode = "[超享]" + apply.City + apply.Town + apply.Address;
                account.Quantity = apply.Quantity;
                account.SessionKey = apply.Contact;
                account.ApplyId = apply.ApplyId;
                account.ShareId = apply.ShareId;
                account.ParentId = apply.ParentId;
                account.ShippAddressCols = new List<Top.Api.Domain.WaybillAddress>();
                Top.Api.Domain.WaybillAddress shippAddress = new Top.Api.Domain.WaybillAddress();
                shippAddress.Province = apply.Province;
                shippAddress.City = apply.City;
                shippAddress.Area = apply.Town;
                shippAddress.AddressDetail = apply.Address;
                account.ShippAddressCols.Add(shippAddress);
                this.cmbSite.Items.Add(account);
            }

            if (applyList.Count > 0)
            {
                // The branch saved for this carrier under "E-" + CpCode is preferred; otherwise
                // the global default branch code is selected.
                if (UserSetting.DefaultELogisticsBranch.ContainsKey("E-" + WlbServer.CpCode))
                {
                    SelectedWLSite(cmbSite, UserSetting.DefaultELogisticsBranch["E-" + WlbServer.CpCode]);
                }
                else
                {
                    SelectedWLSite(cmbSite, UserSetting.DefaultWLBBranchCode);
                }

                this.labPublishBranchHelp.Visible = false;
            }
            else
            {
                // With no applies, a placeholder entry with an empty branch code and one blank
                // address is added, and any stored search error is shown.
                WaybillBranchAccount noneBranch = new WaybillBranchAccount();
                noneBranch.BranchCode = string.Empty;
                noneBranch.CpCode = "[超享]去申请超享网点，用别人的面单";
                noneBranch.Quantity = 0;
                noneBranch.BranchName = string.Empty;
                noneBranch.ShippAddressCols = new List<Top.Api.Domain.WaybillAddress>();
                Top.Api.Domain.WaybillAddress shippAddress = new Top.Api.Domain.WaybillAddress();
                noneBranch.ShippAddressCols.Add(shippAddress);

                this.cmbSite.Items.Add(noneBranch);
                if (!string.IsNullOrEmpty(this.waybillSearchError))
                {
                    MessageBox.Show(waybillSearchError);
                }
            }
        }
        #region 菜鸟面单
        /// <summary>
        /// Sets the combo to show CpCode and use BranchCode as the value before the search runs, so
        /// entries added later display correctly.
        /// </summary>
        private void WlbWaybillSearch()
        {
            cmbSite.ValueMember = "BranchCode";
            cmbSite.DisplayMember = "CpCode";

            var requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(wlbWaybillSearchWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(wlbWaybillSearchWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread with the client built in the constructor and searches
        /// subscriptions under ParentCpCode. For one particular CpCode, a second search under a
        /// fixed code is merged in, with its accounts marked with BrandCode "FW_default". e.Result
        /// carries the merged response.
        /// </summary>
        void wlbWaybillSearchWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            var req = new Top.Api.Request.CainiaoWaybillIiSearchRequest();
            req.CpCode = WlbServer.ParentCpCode;
            var rsp = client.Request(req);

            if ("FWSY".Equals(WlbServer.CpCode))
            {
                var req2 = new Top.Api.Request.CainiaoWaybillIiSearchRequest();
                req2.CpCode = "LE09252050";
                var rsp2 = client.Request(req2);
                if (rsp2 != null && rsp2.WaybillApplySubscriptionCols != null && rsp2.WaybillApplySubscriptionCols.Count > 0)
                {
                    // 一款品牌也是属于同一个账户
                    foreach (var account in rsp2.WaybillApplySubscriptionCols[0].BranchAccountCols)
                    {
                        account.BrandCode = "FW_default";
                    }
                    // If the first search returned no subscriptions, the second search's
                    // subscriptions are used as they are.
                    if (rsp.WaybillApplySubscriptionCols == null ||
                        rsp.WaybillApplySubscriptionCols.Count <= 0)
                    {
                        rsp.WaybillApplySubscriptionCols = rsp2.WaybillApplySubscriptionCols;
                    }
                    else
                    {
                        // Otherwise only the first subscription's branch accounts from each
                        // response are merged.
                        rsp.WaybillApplySubscriptionCols[0].BranchAccountCols.AddRange(rsp2.WaybillApplySubscriptionCols[0].BranchAccountCols);
                    }
                }
            }
            e.Result = rsp;
        }
        #endregion
    }
}
