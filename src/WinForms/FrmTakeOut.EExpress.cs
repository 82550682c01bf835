/*
 * Builds one express waybill message from the current stock-out form and opens the print dialog
 * that matches the clicked menu item. The sender block comes from the shop mail of the selected
 * origin shop, or from the user's own sender settings, or from the main shop. The receiver block
 * comes from the selected company, or is parsed out of the note text. The item lines are rendered
 * into twelve alternative text layouts, and item count and weight are totalled alongside them.
 * After the dialog closes, a waybill code that a dialog left on the message is written back into
 * the form's note, company and logistics fields, and the form is marked as printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.WX;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmTakeOut
    {
        /// <summary>
        /// Shared click handler for the print menu items, so the sender argument decides which
        /// dialog opens at the end. The menuPrintExpress item returns right after its input dialog
        /// and skips the write-back at the bottom. Two paths stop before any dialog: a failed
        /// permission check, and the first-time area-map check.
        /// </summary>
        private void btnPrintExpress_Click(object sender, EventArgs e)
        {
            // Permission 1403 is checked before anything else is built; without it the user only
            // sees a message and nothing is printed.
            if (!Utility.CheckOperation(1403))
            {
                MessageBox.Show("抱歉，缺少快递单打印权限");
                return;
            }
            // A synthetic Trade with a fixed waiting-to-ship status and the current system time is
            // attached, so that the print dialogs receive a message shaped like an online order
            // even though this one comes from a manual form.
            ExpressMessage message = new ExpressMessage();
            message.Trade = new Trade();
            message.Trade.Status = "WAIT_SELLER_SEND_GOODS";
            message.Trade.Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            // The default nick is the main shop. It is replaced only when the origin combo is
            // visible, and its value decides which cached shop mail supplies the sender fields.
            string nickName = Utility.TaobaoMainNick;
            if (cmbOrigin.Visible)
            {
                // Origin items look like "label:shopName". Each known label maps to its own
                // prefix, so "拼多多:ShopA" becomes "PD:ShopA", while both video-shop labels share
                // "WX:". Unknown labels keep the bare shop name, like the first label does. Items
                // with no colon at an index above zero are treated as external shops and get an
                // "EX:" prefix.
                if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                {
                    string[] shopInfo = cmbOrigin.SelectedItem.ToString().Split(':');
                    switch (shopInfo[0])
                    {
                        case "淘宝网店":
                            nickName = shopInfo[1];
                            break;
                        case "京东网店":
                            nickName = "JD:" + shopInfo[1];
                            break;
                        case "阿里巴巴":
                            nickName = "AL:" + shopInfo[1];
                            break;
                        case "微店网店":
                            nickName = "WD:" + shopInfo[1];
                            break;
                        case "有赞网店":
                            nickName = "YZ:" + shopInfo[1];
                            break;
                        case "折800商城":
                            nickName = "ZH:" + shopInfo[1];
                            break;
                        case "拼多多":
                            nickName = "PD:" + shopInfo[1];
                            break;
                        case "抖音":
                            nickName = "DY:" + shopInfo[1];
                            break;
                        case "快手":
                            nickName = "KS:" + shopInfo[1];
                            break;
                        case "小红书":
                            nickName = "HS:" + shopInfo[1];
                            break;
                        case "视频号小店":
                        case "微信小店":
                            nickName = "WX:" + shopInfo[1];
                            break;
                        default:
                            nickName = shopInfo[1];
                            break;
                    }
                }
                else
                {
                    nickName ="EX:" + cmbOrigin.SelectedItem.ToString();
                }
            }
            if (!string.IsNullOrEmpty(nickName))
            {
                ShopMail shopEmail = AppCache.GetShopMail(nickName);
                // Only an "EX:" nick with no cached shop mail falls back to the user's configured
                // sender, and only when that sender is not empty. Its address is packed into the
                // same pipe-separated form that shop mail uses, so the split below handles both
                // sources the same way.
                if (shopEmail == null && nickName.StartsWith("EX:") && !WSHelper.UserSetting.Sender.IsEmpty())
                {
                    shopEmail=new ShopMail();
                    shopEmail.ContactMan=WSHelper.UserSetting.Sender.Name;
                    shopEmail.Name=WSHelper.UserSetting.Sender.Company;
                    shopEmail.Address = string.Format("{0}|{1}|{2}|{3}",
                        WSHelper.UserSetting.Sender.Province,
                        WSHelper.UserSetting.Sender.City,
                        WSHelper.UserSetting.Sender.Town,
                        WSHelper.UserSetting.Sender.Address
                        );
                    shopEmail.Postcode=WSHelper.UserSetting.Sender.PostCode;
                    shopEmail.ContactTel=WSHelper.UserSetting.Sender.Mobile;
                    shopEmail.Tel=WSHelper.UserSetting.Sender.Tel;
                }
                // This is the last fallback: the main shop's mail is used when neither the
                // selected shop nor the sender settings produced one. If that is also missing, the
                // sender fields stay unset.
                if (shopEmail == null)
                {
                    shopEmail = AppCache.GetShopMail(Utility.TaobaoMainNick);
                }
                if (shopEmail != null)
                {
                    message.SenderName = shopEmail.ContactMan;
                    message.SenderOrgan = shopEmail.Name;
                    // The address is stored as "Province|City|Town|Address", and each part is
                    // copied only if it exists. For example, "A|B" fills only province and city,
                    // and leaves town and street address null.
                    string[] address = shopEmail.Address.Split('|');
                    if (address.Length >= 1) message.SenderProvince = address[0];
                    if (address.Length >= 2)
                    {
                        message.SenderCity = address[1];
                        message.SenderSite=FrmImportTaobaoOrder.GetSiteName(message.SenderCity, message.SenderTown);
                    } 
                    if (address.Length >= 3) message.SenderTown = address[2];
                    if (address.Length >= 4) message.SenderAddress = address[3];

                    // The forepart is province, city and town joined without separators, and the
                    // full address adds the street part. With "A|B|C|D" they become "ABC" and
                    // "ABCD". Null parts simply add nothing to the concatenation.
                    message.SenderForepartAdd = message.SenderProvince + message.SenderCity + message.SenderTown;
                    message.SenderFullAddress = message.SenderProvince + message.SenderCity + message.SenderTown + message.SenderAddress;
                    message.SenderZipcode = shopEmail.Postcode;
                    message.SenderTel = shopEmail.Tel;
                    message.SenderMobile = shopEmail.ContactTel;
                    // SellerNick receives the prefixed nick, for example "PD:ShopA", and not the
                    // plain shop name.
                    message.SellerNick = nickName;
                }
            }
            message.OrderNote = txtNode.Text;
            // A selected company supplies every receiver field. Its address is cut into four
            // parts, and its phone value into a telephone part and a mobile part. When no company
            // is picked, only the typed combo text is kept, as the order nick.
            Company cp = cmbCompany.SelectedCompany;
            if (cp != null)
            {
                message.ReceiverName = cp.Contact;
                message.ReceiverOrgan = cp.FullName;
                message.OrderNick = cp.FullName;
                string[] address = FrmCompanyBasic.SplitAddress(cp.Address);
                message.ReceiverProvince = address[0];
                message.ReceiverCity = address[1];
                message.ReceiverTown = address[2];
                message.ReceiverSite=FrmImportTaobaoOrder.GetSiteName(message.ReceiverCity, message.ReceiverTown);
                message.ReceiverAddress = address[3];
                message.ReceiverFullAddress = cp.Address;
                message.ReceiverZipcode = cp.ZipCode;
                string[] phone = FrmCompanyBasic.SplitPhone(cp.Telphone);
                message.ReceiverTel = phone[0];
                message.ReceiverMobile = phone[1];
            }
            else
            {
                message.OrderNick = cmbCompany.Text;
            }
            // A note longer than ten non-blank characters is read as a pasted receiver address,
            // but only when the company left both province and street address empty. On the first
            // check, if the area map data file is missing, CheckAreaMap is run and the click ends
            // without printing. Later clicks go straight to AnalyzeReceiver.
            if (txtNode.Text.Trim().Length > 10 && string.IsNullOrEmpty(message.ReceiverProvince) && string.IsNullOrEmpty(message.ReceiverAddress))
            {
                if (!File.Exists(Application.StartupPath + "\\Data\\WsAreaMap.dat")&&firstCheckAreaMap)
                {
                    CheckAreaMap(sender);
                    return;
                }
                else
                {
                    AnalyzeReceiver(sender,message);
                }
            }
            // When no receiver organisation or name has been found by now, the typed company text
            // is used for both, so the label never carries an empty receiver.
            if (string.IsNullOrEmpty(message.ReceiverOrgan)) message.ReceiverOrgan = cmbCompany.Text;
            if (string.IsNullOrEmpty(message.ReceiverName)) message.ReceiverName = cmbCompany.Text;
            double quantity = 0;
            double weight = 0;
            // Twelve builders are filled in parallel, one per description layout. sb goes to
            // OrderWareExplain, sb1 to OrderWareExplain1, and so on, so a print template can pick
            // any layout. Every item adds one line, or one header plus one line per component, to
            // each builder, which keeps them aligned.
            StringBuilder sb = new StringBuilder(),
                sb1 = new StringBuilder(),
                sb2 = new StringBuilder(),
                sb3 = new StringBuilder(),
                sb4 = new StringBuilder(),
                sb5 = new StringBuilder(),
                sb6 = new StringBuilder(),
                sb7 = new StringBuilder(),
                sb8 = new StringBuilder(),
                sb9 = new StringBuilder(),
                sb10 = new StringBuilder(),
                sb11 = new StringBuilder();
            // Items whose product is no longer in the cache are skipped completely. They add
            // nothing to the text, the quantity or the weight.
            List<StockFormDetail> items = GetItems();
            foreach (StockFormDetail detail in items)
            {
                Product pd = AppCache.GetProduct(detail.ItemId);
                if (pd != null)
                {
                    // code follows the SKU code only in SKU mode, while code2 switches to the SKU
                    // code whenever the item has one. So with product code "P01", SKU "P01-R" and
                    // SKU mode off, code stays "P01" and code2 becomes "P01-R".
                    string code = pd.Code;
                    string shelf = pd.Shelf;
                    string code2 = pd.Code;
                    string comboModel = null;
                    double pdWeight = pd.Weight;
                    if (!string.IsNullOrEmpty(detail.SkuCode))
                    {
                        if(Utility.EnableSkuMode)
                        {
                            code = detail.SkuCode;
                        }
                        code2 = detail.SkuCode;
                    }
                    string name = pd.Name;
                    
                    // The model text is chosen in this order: the SKU item's name when the SKU is
                    // found among the product's SKU items; otherwise the simplified spec-props
                    // text; otherwise, for a combo product, its own name. A SKU code that matches
                    // nothing leaves the model null. A SKU item can also replace the shelf and,
                    // when its weight is positive, the unit weight.
                    if (pd.SkuItems != null && !string.IsNullOrEmpty(detail.SkuCode))
                    {
                        
                        SkuItem item = AppCache.FindSkuItem(pd.SkuItems, detail.SkuCode);
                        if (item != null)
                        {
                            if (!string.IsNullOrEmpty(item.Shelf)) shelf = item.Shelf;
                        }
                        comboModel = item != null ? item.SkuName : null;
                        if (item != null && item.Weight > 0)
                        {
                            pdWeight = item.Weight;
                        }
                    }
                    else if (!string.IsNullOrEmpty(detail.SpecProps))
                    {
                        comboModel = FrmStockQuery.BuildSpecPropsSimplifyText(detail.SpecProps);
                    }
                    else if (pd.IsComponent == 1)
                    {
                        comboModel = pd.Name;
                    }
                    // A combo product is expanded into its component lines only when it has
                    // components, component printing is turned on, and the ticket's organ id does
                    // not pass the ExistsString check against the fixed code. In every other case
                    // the combo prints as a single line, like an ordinary product.
                    if (pd.IsComponent == 1 && pd.ComponentList != null && pd.ComponentList.Count > 0
                        && Utility.PrintComponentList && !Utility.ExistsString("00047666", Utility.Ticket.OrganId)
                        )
                    {
                        // The optional header names the combo once, in brackets, in every layout,
                        // above the component lines.
                        if (Utility.PrintComponentName)
                        {
                            sb.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb1.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb2.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb3.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb4.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb5.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb6.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb7.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb8.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb9.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb10.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                            sb11.AppendLine(string.Format("组合:[{0}]{1}", pd.Code, pd.Name));
                        }
                        for (int i = 0; i < pd.ComponentList.Count; i++)
                        {
                            Component com = pd.ComponentList[i];
                            // The component quantity is the ordered quantity times the component
                            // count. For example, 2 combos with a count of 3 give 6. Only the
                            // whole part goes into the total, so 1 × 0.5 prints "0.5件" but adds 0
                            // to quantity.
                            double comNum = detail.Num * com.Count;
                            quantity += (long)comNum;
                            Product cpd = AppCache.GetProduct(com.CompItemId);
                            // Tree glyphs: middle components get "├" and the last one gets "└".
                            // Without a header the first line is forced to "┌", so three
                            // components print ┌, ├, └, and a single component prints only "┌".
                            string the=i<pd.ComponentList.Count-1?"├":"└";
                            if (!Utility.PrintComponentName && i == 0) the = "┌";
                            if (cpd != null)
                            {
                                // The component's codes, name and shelf overwrite the outer
                                // variables, and they keep the last component's values after the
                                // loop. These variables are set again for each item, so the next
                                // item starts fresh.
                                code2 = cpd.Code;
                                if(!string.IsNullOrEmpty(com.SkuCode))
                                {
                                    code2 = com.SkuCode;
                                }
                                code = cpd.Code;
                                if (Utility.EnableSkuMode&&!string.IsNullOrEmpty(com.SkuCode))
                                {
                                    code = com.SkuCode;
                                }
                                name = cpd.Name;
                                shelf = cpd.Shelf;
                                string cmodel = comboModel;
                                // The component's model is its SKU item name, or the raw SKU code
                                // when that SKU is not found, or its simplified spec props, or
                                // empty. The combo-level model is never printed on component
                                // lines.
                                if (!string.IsNullOrEmpty(com.SkuCode))
                                {
                                    SkuItem item = AppCache.FindSkuItem(cpd.SkuItems, com.SkuCode);
                                    if(item!=null)
                                    {
                                        cmodel = item.SkuName;
                                        if (!string.IsNullOrEmpty(item.Shelf)) shelf = item.Shelf;
                                    }
                                    else
                                    {
                                        cmodel = com.SkuCode;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(com.SpecProps))
                                {
                                    cmodel =FrmStockQuery. BuildSpecPropsSimplifyText(com.SpecProps);
                                }
                                else
                                {
                                    cmodel = string.Empty;
                                }
                                // The layouts differ only in which fields they show. sb6 always
                                // uses the combo's own code, sb7, sb9 and sb10 add the shelf at
                                // the end, and sb11 puts the shelf in front followed by a colon.
                                // For example, with code2 "C1", model "Red", 6 pieces and shelf
                                // "A3", the sb11 line is "A3:C1 Red(6件)".
                                sb.AppendLine(the + string.Format("{0} {1}({2}件)", code, cmodel,  comNum));
                                sb1.AppendLine(the + string.Format("{0} {1}({2}件)", code2, cmodel ,  comNum));
                                sb2.AppendLine(the + string.Format("{0} {1}({2}件)", name, cmodel,  comNum));
                                sb3.AppendLine(the + string.Format("{0}({1}件)", code2,  comNum));
                                sb4.AppendLine(the + string.Format("{0}({1}件)", cmodel,  comNum));
                                sb5.AppendLine(the + string.Format("{0}({1}件)", name,  comNum));
                                sb6.AppendLine(the + string.Format("{0} {1}({2}件)", pd.Code, cmodel,  comNum));
                                sb7.AppendLine(the + string.Format("{0} {1}({2}件){3}", code2, cmodel, comNum, shelf));
                                sb8.AppendLine(the + string.Format("{0} {1}({2}件)", name, cmodel,  comNum));
                                sb9.AppendLine(the + string.Format("{0}({1}件){2}", code2,  comNum, shelf));
                                sb10.AppendLine(the + string.Format("{0} {1}({2}件){3}", code2, name, comNum, shelf));
                                
                                sb11.AppendLine(the + string.Format("{3}:{0} {1}({2}件)", code2, cmodel, comNum, shelf));
                            }
                            else
                            {
                                // A component whose product has been removed still prints a
                                // placeholder line with its quantity in every layout, so the tree
                                // stays complete and the builders stay aligned.
                                sb.AppendLine(the + string.Format("[组件已不存在]({0}件)",  comNum));
                                sb1.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb2.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb3.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb4.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb5.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb6.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb7.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb8.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb9.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb10.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                                sb11.AppendLine(the + string.Format("[组件已不存在]({0}件)", comNum));
                            }
                        }
                    }
                    else
                    {
                        // For a line that is not expanded, the full ordered quantity is added
                        // without truncation. With code "P01", model "Red" and quantity 2, the sb
                        // line reads "P01 Red(2件)". sb8 leaves the model out for combo products,
                        // where the model would only repeat the product name.
                        sb.AppendLine(string.Format("{0} {1}({2}件)", code, comboModel, detail.Num));
                        sb1.AppendLine(string.Format("{0} {1}({2}件)", code2, comboModel, detail.Num));
                        sb2.AppendLine(string.Format("{0} {1}({2}件)", name, comboModel, detail.Num));
                        sb3.AppendLine(string.Format("{0}({1}件)", code2, detail.Num));
                        sb4.AppendLine(string.Format("{0}({1}件)", comboModel, detail.Num));
                        sb5.AppendLine(string.Format("{0}({1}件)", name, detail.Num));
                        sb6.AppendLine(string.Format("{0} {1}({2}件)", pd.Code, comboModel, detail.Num));
                        sb7.AppendLine(string.Format("{0} {1}({2}件){3}", code2, comboModel, detail.Num, shelf));
                        sb8.AppendLine(string.Format("{0} {1}({2}件)", name, pd.IsComponent == 0 ? comboModel : string.Empty, detail.Num));
                        sb9.AppendLine(string.Format("{0}({1}件){2}", code2, detail.Num, shelf));
                        sb10.AppendLine(string.Format("{0} {1}({2}件){3}", code2, name, detail.Num, shelf));
                        
                        sb11.AppendLine(string.Format("{3}:{0} {1}({2}件)", code2, comboModel, detail.Num, shelf));
                        quantity += detail.Num;
                    }
                    // Weight is always the item's own unit weight times the ordered quantity, even
                    // when the item was expanded into components. For example, a 0.5 unit weight
                    // and 4 pieces add 2.
                    weight += pdWeight * detail.Num;
                }
            }
            // AppendLine leaves a line break after the last line, and TrimEnd removes it so that
            // the templates get no trailing empty line.
            message.OrderWareExplain = sb.ToString().TrimEnd();
            message.OrderWareExplain1 = sb1.ToString().TrimEnd();
            message.OrderWareExplain2 = sb2.ToString().TrimEnd();
            message.OrderWareExplain3 = sb3.ToString().TrimEnd();
            message.OrderWareExplain4 = sb4.ToString().TrimEnd();
            message.OrderWareExplain5 = sb5.ToString().TrimEnd();
            message.OrderWareExplain6 = sb6.ToString().TrimEnd();
            message.OrderWareExplain7 = sb7.ToString().TrimEnd();
            message.OrderWareExplain8 = sb8.ToString().TrimEnd();
            message.OrderWareExplain9 = sb9.ToString().TrimEnd();
            message.OrderWareExplain10 = sb10.ToString().TrimEnd();
            message.OrderWareExplain11 = sb11.ToString().TrimEnd();
            // The trade type is the text of the selected Option in the type combo. Both payment
            // and order money come from the form's allmoney total.
            message.TradeType = (cmbType.SelectedItem as Option).Text;
            message.OrderNum = quantity.ToString();
            message.Weight = weight.ToString();
            message.LogisticsCompany = cmbLogisticsCompany.Text;
            message.OrderPostFee = txtFreight.Text;
            message.OrderPayment = allmoney.ToString();
            message.OrderMoney = allmoney.ToString();
            message.PageNo = "1";
            message.PayedDate = txtDate.Value.ToString("yyyy-MM-dd HH:mm:ss");

            // A saved form whose code is longer than five characters uses that code as the order
            // id. Any other form gets "T" plus a yyyyMMddHHmmssfff timestamp, 18 characters in
            // all. This id is kept in tempOrderId, so printing again from the same form reuses it
            // and does not create a new order id.
            if (stockForm != null && stockForm.Code.Length > 5)
            {
                message.OrderId = stockForm.Code;
            }
            else
            {
                if (tempOrderId == null)
                {
                    tempOrderId = "T" + AppCache.SystemTime.ToString("yyyyMMddHHmmssfff");
                }
                message.OrderId = tempOrderId;
            }
            message.AllOrderIds = message.OrderId;
            // The dialogs take a list, so the single message is wrapped in one. The write-back
            // below reads message.ExpressCode afterwards to see what the dialog left behind.
            List<ExpressMessage> messages = new List<ExpressMessage>();
            messages.Add(message);

            string openedPrintTool = string.Empty;
            if (sender == this.menuPrintExpress)
            {
                FrmExpressInput frm = new FrmExpressInput(messages);
                frm.ShowDialog(this);
                return;
            }
            else if (sender == menuPrintYUNDA && UserSetting.YundaELogistics && FrmWSHelper.GetELogisticsPlatform("YUNDA") <= 0)
            {
                DlgPrintYunda frm = new DlgPrintYunda(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "YUNDA";
            }
            else if (sender == menuPrintSF && UserSetting.SFELogistics && FrmWSHelper.GetELogisticsPlatform("SF") <= 0)
            {
                DlgPrintSF frm = new DlgPrintSF(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "SF";
            }
            else if (sender == menuPrintYTO && UserSetting.YTOELogistics && FrmWSHelper.GetELogisticsPlatform("YTO") <= 0)
            {
                DlgPrintYTO frm = new DlgPrintYTO(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "YTO";
            }
            else if (sender == menuPrintSTO && UserSetting.STOELogistics && FrmWSHelper.GetELogisticsPlatform("STO") <= 0)
            {
                DlgPrintSTO frm = new DlgPrintSTO(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "STO";
            }
            else if (sender == menuPrintHTKY && UserSetting.HTKYELogistics && FrmWSHelper.GetELogisticsPlatform("HTKY") <= 0)
            {
                DlgPrintHTKY frm = new DlgPrintHTKY(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "HTKY";
            }
            else if (sender == menuPrintUC && UserSetting.UCELogistics && FrmWSHelper.GetELogisticsPlatform("UC") <= 0)
            {
                DlgPrintUC frm = new DlgPrintUC(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "UC";
            }
            else if (sender == menuPrintZTO && UserSetting.ZTOELogistics && FrmWSHelper.GetELogisticsPlatform("ZTO") <= 0)
            {
                DlgPrintZTO frm = new DlgPrintZTO(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "ZTO";
            }
            else if (sender == menuPrintKYSY && UserSetting.KYSYELogistics && FrmWSHelper.GetELogisticsPlatform("KYSY") <= 0)
            {
                DlgPrintKYSY frm = new DlgPrintKYSY(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "KYSY";
            }
            else if (sender == menuPrintJDKD && UserSetting.JDELogistics)
            {
                DlgPrintJDKD frm = new DlgPrintJDKD(messages);
                frm.ShowDialog(this);
                int val = frm.SuccessCount;
                openedPrintTool = "JDKD";
            }
            else
            {
                // The carrier code comes from the menu item's name, for example "menuPrintZTO"
                // gives "ZTO". This assumes the sender is a ToolStripItem named in that pattern,
                // because the cast throws for any other sender. The same code is later used to
                // look up the logistics company name.
                string type = ((ToolStripItem)sender).Name.Replace("menuPrint", string.Empty);
                openedPrintTool = type;
                int platform= FrmWSHelper.GetELogisticsPlatform(type);
                if(platform==1)
                {
                    // Platform 1 needs the local CaiNiaoPrint control at a fixed path unless cloud
                    // printing is enabled. If the control is missing, the install dialog is shown
                    // and the click ends there. The AskWLBTYMB180 setting adds a prompt dialog
                    // before printing.
                    if (!UserSetting.UseCainiaoCloudPrint)
                    {
                        if (!File.Exists(@"C:/CaiNiaoPrint/CaiNiaoPrint.ocx"))
                        {
                            new DlgInstallCaiNiaoPrintXP().ShowDialog(this);
                            return;
                        }
                        if (UserSetting.AskWLBTYMB180)
                        {
                            new DlgAskCaiNiaoPrint().ShowDialog(this);
                        }
                    }
                    // The report class is created from the carrier code. If it returns null, no
                    // dialog opens, and the write-back below still runs on the unchanged message.
                    // IsLogistics chooses between the logistics dialog and the standard one, and
                    // the same pattern is used for platform 8.
                    WlbBase report = WlbBase.CreateInstance(type);
                    if (report != null)
                    {
                        if (report.IsLogistics)
                        {
                            DlgPrintWLBLogistics frm = new DlgPrintWLBLogistics(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                        else
                        {
                            DlgPrintWLB frm = new DlgPrintWLB(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                    }
                }
                else if(platform==2)
                {
                    JDAlphaBase report = JDAlphaBase.CreateInstance(type);
                    if (report != null)
                    {
                        DlgPrintJDAlpha frm = new DlgPrintJDAlpha(report, messages);
                        frm.ShowDialog(this);
                        int val = frm.SuccessCount;
                    }
                }
                else if(platform==8)
                {
                    PDDBase report = PDDBase.CreateInstance(type);
                    if (report != null)
                    {
                        if (report.IsLogistics)
                        {
                            DlgPrintPDDLogistics frm = new DlgPrintPDDLogistics(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                        else
                        {
                            DlgPrintPDDV2 frm = new DlgPrintPDDV2(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                    }
                }
                else if (platform == 11)
                {
                    DYBase report = DYBase.CreateInstance(type);
                    if (report != null)
                    {
                        DlgPrintDY frm = new DlgPrintDY(report, messages);
                        frm.ShowDialog(this);
                        int val = frm.SuccessCount;
                    }
                }
                else if (platform == 12)
                {
                    KSBase report = KSBase.CreateInstance(type);
                    if (report != null)
                    {
                        DlgPrintKS frm = new DlgPrintKS(report, messages);
                        frm.ShowDialog(this);
                        int val = frm.SuccessCount;
                    }
                }
                else if (platform == 13)
                {
                    XHSBase report = XHSBase.CreateInstance(type);
                    if (report != null)
                    {
                        // Platform 13 picks its dialog from XiaoHongShuBillVer: 0 uses
                        // DlgPrintXHS, and any other value uses DlgPrintXHSV2.
                        if (Utility.XiaoHongShuBillVer == 0)
                        {
                            DlgPrintXHS frm = new DlgPrintXHS(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                        else
                        {
                            DlgPrintXHSV2 frm = new DlgPrintXHSV2(report, messages);
                            frm.ShowDialog(this);
                            int val = frm.SuccessCount;
                        }
                    }
                }
                else if (platform == 14)
                {
                    WXBase report = WXBase.CreateInstance(type);
                    if (report != null)
                    {
                        DlgPrintWX frm = new DlgPrintWX(report, messages);
                        frm.ShowDialog(this);
                        int val = frm.SuccessCount;
                    }
                }
                else if (platform == 3)
                {
                    // Platform 3 builds its report with the same WlbBase factory as platform 1,
                    // but prints through DlgPrintAL and skips the local print-control checks.
                    WlbBase report = WlbBase.CreateInstance(type);
                    if (report != null)
                    {
                        DlgPrintAL frm = new DlgPrintAL(report, messages);
                        frm.ShowDialog(this);
                        int val = frm.SuccessCount;
                    }
                }
                else
                {
                    // Any platform value not handled above shows a not-supported message and
                    // returns before the write-back.
                    MessageBox.Show("暂时不支持该物流公司");
                    return;
                }
            }
            // The form is updated only when a dialog has set a waybill code. The code is appended
            // to the note, an empty company text is filled with the receiver name, the logistics
            // company is set from the carrier code, and printed is set to 2. If the dialog was
            // cancelled or failed without setting a code, the form is left as it was.
            if (!string.IsNullOrEmpty(message.ExpressCode))
            {
                this.txtNode.Text += " 运单号:" + message.ExpressCode;
                if (cmbCompany.Text.Length <= 0)
                {
                    cmbCompany.Text = message.ReceiverName;
                }
                if (openedPrintTool.Length > 0)
                {
                    cmbLogisticsCompany.Text = AppCache.GetLogisticsCompanyName(openedPrintTool);
                }
                printed = 2;
            }
        }
    }
}
