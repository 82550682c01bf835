/*
 * Prints the dialog's checked trades as waybills through a local print component and records what
 * was printed. PrintWithPddPrinter splits the messages into chunks, builds one JSON print task per
 * chunk and sends the tasks on a background worker. For each non-preview chunk it also registers
 * the waybill codes and trade ids with PDDPrinterManager. UpdatePrintStatus saves the chosen
 * printer, template and service type, then marks each trade, and each extra id listed in its
 * BuyerMemo, as printed. Grid and combo events edit per-row ware text and services, and set the
 * access token, seller nick, extend object and ware-explain format that later steps read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;
using Jayrock.Json;
using System.IO.Ports;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Reports.WLB;
using System.Text;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.IO;
using Evmenia.DranoNo.Windows.Properties;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Web;

namespace Evmenia.DranoNo.Windows.WinForms {
	public partial class DlgPrintPDDV2 : BasicForm {

        /// <summary>
        /// Saves the printer and template choices under the key "P-" plus the server code, then
        /// makes two passes over the messages. The first pass creates status records for each
        /// trade. The second pass groups trade ids by seller nick and queues one trace per seller.
        /// A seller nick containing ':' after its first character is not queued, because
        /// IndexOf(':') &lt;= 0 only admits nicks with no colon or a leading one. For example
        /// "shop" is queued but "PD:shop" is not.
        /// </summary>
        private void UpdatePrintStatus(List<ExpressMessage> ds) {
            // lstPrinter and cmbTemplate must both have a selection here; a null SelectedItem
            // throws before anything is saved.
            UserSetting.ExpressTemplatePrinter["P-" + pddServer.Code] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            PinDuoDuoUtil.PddTemplate t = cmbTemplate.SelectedItem as PinDuoDuoUtil.PddTemplate;
            UserSetting.ExpressTemplate["P-" + pddServer.Code] = t.TemplateId + ";" + t.TemplateName;
            UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
			// The SF and JDKD servers also keep the selected service type, each under its own key.
			// The settings are saved again so the extra entry persists.
			if(PddServer.Code.Equals("SF")) {
				UserSetting.ExpressTemplate["P-SF-PC"] = cmbServiceType.SelectedValue.ToString();
				UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
			} else if(PddServer.Code.Equals("JDKD")) {
				UserSetting.ExpressTemplate["P-JD-PC"] = cmbServiceType.SelectedValue.ToString();
				UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
			}
			// Records "PDD:" plus the carrier code as the last platform used for printing.
			WSHelper.UserSetting.LastPrintEPlatform = "PDD:" + PddServer.CpCode;
			WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            Dictionary<string, List<long>> tradeMaps = new Dictionary<string, List<long>>();
			// Ensures a status record exists for the trade's own Tid and for every other id in
			// BuyerMemo. An id equal to Tid is skipped because Tid was already handled.
			foreach(ExpressMessage msg in ds) {
				if(msg.Trade != null && msg.Trade.Tid > 0) {
                    SetPrintedStatus(msg.Trade.Tid, msg);

					string[] sTids;
					if(msg.Trade.BuyerMemo!=null && msg.Trade.BuyerMemo.Length>0) {
						sTids = msg.Trade.BuyerMemo.Split(',');
						foreach(string s in sTids) {
							if(s.Length>0 && long.Parse(s) != msg.Trade.Tid) {
								SetPrintedStatus(long.Parse(s), msg);
							}
						}
					}
                }
            }

            // This pass does not require Tid > 0. The only filter is a non-empty seller nick with
            // no colon after its first character.
            foreach (ExpressMessage msg in ds) {
                Trade trade = msg.Trade;
                if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(':') <= 0) {
                    if (!tradeMaps.ContainsKey(trade.SellerNick)) {
                        tradeMaps[trade.SellerNick] = new List<long>();
                    }

                    // BuyerMemo holds a comma-separated list of trade ids. When it is present, the
                    // list replaces Tid in the queue. Empty entries are skipped; any other entry must
                    // parse as a long, otherwise FormatException ends the update.
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length >0) {
                        string[] sTids = msg.Trade.BuyerMemo.Split(',');
                        foreach (string s in sTids) {
                             if (s.Length > 0) tradeMaps[trade.SellerNick].Add(long.Parse(s));
                        }
                    } else {
                        tradeMaps[trade.SellerNick].Add(trade.Tid);
                    }
                }
            }
            // Joins each seller's ids with ';', so ids 11 and 12 become "11;12". A BuyerMemo of
            // "," adds nothing, which leaves an empty list; that is why an empty builder is not
            // pushed.
            foreach (string sellerNick in tradeMaps.Keys) {
                StringBuilder sb = new StringBuilder();
                foreach (long s in tradeMaps[sellerNick]) {
                    if (sb.Length > 0) {
                        sb.Append(";");
                    }

                    sb.Append(s);
                }

                if (sb.Length > 0) {
                    Main.PushTBTradeTraceToQueue(sb.ToString(), sellerNick, "QIMEN_CP_NOTIFY");
                }
            }
        }

        /// <summary>
        /// Creates a record only when FindTrade returns zero or less, so existing records are left
        /// untouched. Ids taken from BuyerMemo get the seller, buyer and dates of the message's
        /// main trade.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg) {
            if (TradeStatusManager.FindTrade(tradeId)<=0) {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
        }

		/// <summary>
		/// Writes the string "True" or "False" into the check column of every row, matching the
		/// header checkbox.
		/// </summary>
		private void chkHeader1_CheckedChanged(object sender, EventArgs e) {
			CheckBox chk = sender as CheckBox;
			for(int i=0; i<grdTrades.Rows.Count; i++) {
				grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
			}
		}
		
		private void btnBack_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Column 5 opens a text editor for the ware list. Column 18 opens the value-added service
		/// picker for the selected site.
		/// </summary>
		private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e) {
			if(e.RowIndex >= 0 && e.ColumnIndex>=0) {
				if(e.ColumnIndex == 5) {
					DlgWareExplainText dlg = new DlgWareExplainText();
					dlg.Title = "商品清单";
					string oldVal = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
					dlg.Content = oldVal;
					if(dlg.ShowDialog(this).Equals(DialogResult.OK)) {
						grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
						// A changed text is written into OrderWareExplain and into
						// OrderWareExplain1 through OrderWareExplain10, eleven keys in all, so
						// every template field reading these keys prints the edited list.
						if(!dlg.Content.Equals(oldVal)) {
							ExpressMessage msg = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
							if(msg != null) {
								for(int i=0; i<=10; i++) {
									if(i == 0) {
										msg["OrderWareExplain"] = dlg.Content;
									} else {
										msg["OrderWareExplain" + i] = dlg.Content;
									}
								}
							}
						}
					}
				} else if(e.ColumnIndex == 18) {
					// Services can only be chosen once a site is selected and that site offers at
					// least one service.
					if(cmbSite.SelectedItem == null) {
						MessageBox.Show("请先选择物流网点");
						return;
					}
					PinDuoDuoUtil.PddBranchAccount site = cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
					if(site.ServiceInfoCols == null || site.ServiceInfoCols.Count <= 0) {
						MessageBox.Show("当前网点尚未开通任何增值服务");
						return;
					}
					// The cell Tag holds the row's previous service config and seeds the dialog;
					// it is null when nothing was chosen yet.
					DlgWLBLogisticsService dlg = new DlgWLBLogisticsService(ParseWLBServiceInfoCols(site.ServiceInfoCols), grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
					dlg.CpName = PddServer.Name;
					ExpressMessage msg = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
					dlg.Money = Utility.ParseDouble(msg.OrderPayment);
					dlg.IsLogisticsService = PddServer.IsLogistics;
                    if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
                        // The config and its display text are stored together. When applied to all
                        // rows, the pair is saved under "PD:" plus the server code plus the branch
                        // address, which is the same key cmbSite_SelectedIndexChanged reads back
                        // to prefill rows.
                        JsonObject obj = new JsonObject();
                        obj.Put("data", dlg.ServiceConfig);
                        obj.Put("text", dlg.ServiceText);

                        // An empty service text shows a placeholder, so the cell stays clickable
                        // and visible.
                        String txt = string.IsNullOrEmpty(dlg.ServiceText) ? "(点击添加)" : dlg.ServiceText;
                        if (dlg.ApplyToAllLine) {
                            UserSetting.WLBLogisticsService["PD:" + PddServer.Code + site.BranchAddress] = obj.ToString();
                            UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());
                            for (int i = 0; i < grdTrades.Rows.Count; i++) {
                                grdTrades.Rows[i].Cells["colService"].Tag = dlg.ServiceConfig;
                                grdTrades.Rows[i].Cells["colService"].Value = txt;
                            }
                        } else {
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = txt;
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = dlg.ServiceConfig;
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Copies the platform's service descriptions into the DTO shape that
		/// DlgWLBLogisticsService accepts. A null ServiceAttributes stays unset on the copy, and a
		/// null list throws.
		/// </summary>
		internal static List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ParseWLBServiceInfoCols(List<PinDuoDuoUtil.ServiceInfo> list) {
			List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> cols = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
			foreach(PinDuoDuoUtil.ServiceInfo svc in list) {
				CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
				item.Required = svc.Required;
				item.ServiceCode = svc.ServiceCode;
				item.ServiceName = svc.ServiceName;
				if(svc.ServiceAttributes != null) {
					item.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
					foreach(PinDuoDuoUtil.ServiceAttribute attr in svc.ServiceAttributes) {
						CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attributeDto = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
						attributeDto.AttributeCode = attr.AttributeCode;
						attributeDto.AttributeName = attr.AttributeName;
						attributeDto.AttributeType = attr.AttributeType;
						attributeDto.TypeDesc = attr.TypeDesc;
						// A TypeDesc that starts with '{' and lacks a "desc" key is wrapped as
						// {"desc": ...}. For example {"a":1} becomes {"desc":{"a":1}}. Other
						// values pass through unchanged.
						if (!String.IsNullOrEmpty(attributeDto.TypeDesc) && attributeDto.TypeDesc.StartsWith("{") && !attributeDto.TypeDesc.Contains("{\"desc\":")) {
							attributeDto.TypeDesc = "{\"desc\":" + attributeDto.TypeDesc + "}";
						}
						item.ServiceAttributes.Add(attributeDto);
					}
				}
				cols.Add(item);
			}
			return cols;
		}

		/// <summary>
		/// Columns 0 and 4 are committed as soon as they turn dirty, so a checkbox change takes
		/// effect without the user leaving the cell.
		/// </summary>
		private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
			DataGridView dgv = sender as DataGridView;
			if(dgv.IsCurrentCellDirty) {
				if(dgv.CurrentCell.ColumnIndex == 0 || dgv.CurrentCell.ColumnIndex == 4) {
					dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}
			}
		}

		/// <summary>
		/// A site without a branch code is not yet usable. The apply dialog opens for platform 8,
		/// and the selection is cleared; clearing fires this handler again with a null item, which
		/// then does nothing.
		/// </summary>
		private void cmbSite_SelectedIndexChanged(object sender, EventArgs e) {
			PinDuoDuoUtil.PddBranchAccount site = cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
			if(site != null) {
				if(String.IsNullOrEmpty(site.BranchCode)) {
					DlgPublishBranchApplyAdd dlg = new DlgPublishBranchApplyAdd();
					dlg.StartPosition = FormStartPosition.CenterParent;
					dlg.Platform = 8;
					dlg.CpCode = PddServer.Code;
					dlg.ShowDialog(this);
					this.cmbSite.SelectedItem = null;
				} else {
					// With cpType 1 the site's quantity is shown as the remaining balance. Any
					// other type shows a fixed text instead.
					if(cpType == 1) {
						labRemain.Text = "电子面单余额：" + site.Quantity + "单";
					} else {
						labRemain.Text = "电子面单余额：不限";
					}
					colService.Visible = false;
					// A branch address with this bracket prefix marks a shared site. Its session
					// key and shop name replace accessToken and sellerNick, and extend carries the
					// ids that identify the share. Any other site restores the initial token and
					// nick and clears extend.
					if(site.BranchAddress.StartsWith("[超享]")) {
						labRemain.Text = "电子面单余额：" + site.Quantity + "单";
						accessToken = site.SessionKey;
						sellerNick = site.ShopName;
						extend = new JsonObject();
						extend.Put("ApplyId", site.ApplyId);
						extend.Put("OrganId", Utility.Ticket.OrganId);
						extend.Put("ParentId", site.ParentId);
						extend.Put("ShareId", site.ShareId);
						extend.Put("ApplyId", site.ApplyId);
						extend.Put("CpCode", PddServer.Code);
						extend.Put("BranchCode", site.BranchCode);
						extend.Put("UserName", Utility.Ticket.UserName);
					} else {
						accessToken = accessTokenInit;
						sellerNick = sellerNickInit;
						extend = null;
						// The service column appears only for sites that offer services and whose
						// branch name is not "SVC-COD". A saved config fills only rows whose Tag
						// is still null, so a choice already made for a row survives a site
						// change. ParseServices returns the text at index 0 and the config at
						// index 1.
						if(site.ServiceInfoCols != null && site.ServiceInfoCols.Count > 0 && !"SVC-COD".Equals(site.BranchName)) {
							colService.Visible = true;
							string data = DlgPrintWLBLogistics.WLBLogisticsService("PD:" + PddServer.Code + site.BranchAddress);
							if(!String.IsNullOrEmpty(data) && data.StartsWith("{")) {
								object[] val = DlgPrintWLBLogistics.ParseServices(data);
                                String txt = val[0].ToString();

								for (int i = 0; i < grdTrades.Rows.Count; i++) {
									if (grdTrades.Rows[i].Cells["colService"].Tag == null) {
										grdTrades.Rows[i].Cells["colService"].Tag = val[1];
										grdTrades.Rows[i].Cells["colService"].Value = String.IsNullOrEmpty(txt) ? "(点击添加)" : txt;
									}
								}
							}
						} else {
							colService.Visible = false;
						}
					}
				}
			}
		}

        /// <summary>
        /// Loads the library and tries to connect. A connection that fails its test only shows a
        /// message. A failed connect offers the install dialog, and answering No cancels this whole
        /// dialog.
        /// </summary>
        private void CheckPDDPrinter() {
			// 检查是否可通过拼多多打印物流单据
			PDDPrinterManager.InitLibrary();
			if(PDDPrinterManager.Connect()) {
				if(!PDDPrinterManager.TestConnect()) {
					MessageBox.Show("无法连接打印服务，请检查拼多多打印组件是否已开启.");
					return;
				}
			} else {
				MessageBox.Show("检测失败，请先安装拼多多云打印服务.");
				DlgInstallPddPrint dlg = new DlgInstallPddPrint();
				if(dlg.ShowDialog(this).Equals(DialogResult.No)) {
					DialogResult = DialogResult.Cancel;
				}
			}
		}

		/// <summary>
		/// Splits ds into chunks of at most CNPrintLimit messages. With 7 messages and a limit of
		/// 3, the ranges are 0–2, 3–5 and 6, giving chunks of 3, 3 and 1.
		/// </summary>
		private void PrintWithPddPrinter(List<ExpressMessage> ds, string printer, bool preview) {
			List<JsonObject> printTaskList = new List<JsonObject>();
			int cnPrintLimit = UserSetting.CNPrintLimit;
			List<List<ExpressMessage>> cnPrintTaskList = new List<List<ExpressMessage>>();
			if(ds.Count <= cnPrintLimit) {
				cnPrintTaskList.Add(ds);
			} else {
				int pos = 0;
				while(pos < ds.Count) {
					int size = cnPrintLimit;
					if(ds.Count - pos < cnPrintLimit) {
						size = ds.Count - pos;
					}
					List<ExpressMessage> list = new List<ExpressMessage>();
					list.AddRange(ds.GetRange(pos, size));
					cnPrintTaskList.Add(list);

					pos += cnPrintLimit;
				}
			}

			// docId keeps counting across chunks, and the task id is the timestamp prefix, ':',
			// then the first and last document numbers. The second chunk above gets "…:4-6".
			int docId = 1;
			string taskIdPrefix = DateTime.Now.ToString("yyyyMMddHHmmssfff");
			foreach(List<ExpressMessage> task in cnPrintTaskList) {
				JsonObject printJObj = new JsonObject();
				printJObj.Put("ISVName", "dralalor");
				printJObj.Put("ERPId", "YOUR_ERP_ID");
				printJObj.Put("cmd", "print");
				printJObj.Put("requestID", Guid.NewGuid().ToString("N"));
				printJObj.Put("verson", "1.0");
				JsonObject taskInfo = new JsonObject();
				printJObj.Put("task", taskInfo);
				taskInfo.Put("taskID", String.Format("{0}:{1}-{2}",taskIdPrefix,docId, docId + task.Count - 1));
				taskInfo.Put("preview",preview);
				taskInfo.Put("printer", printer);
				taskInfo.Put("firstDocumentNumber", docId);
				// totalDocumentCount is the size of the whole batch, not of this chunk.
				taskInfo.Put("totalDocumentCount", ds.Count);

				JsonArray documents = new JsonArray();
				taskInfo.Put("documents", documents);

				List<string> bills = new List<string>();
				List<string> tids = new List<string>();
				foreach(ExpressMessage child in task) {
					JsonObject doc = new JsonObject();
					doc.Put("documentID", child.ExpressCode);
					bills.Add(child.ExpressCode);
					// tidStart marks where this message's ids begin, so a failure removes only its
					// own ids from tids.
					int tidStart = tids.Count;
					if(child.Trade != null && child.Trade.Tid>0) {
						tids.Add(child.Trade.Tid.ToString());
						if(child.Trade.BuyerMemo!=null && child.Trade.BuyerMemo.Length>0) {
							string[] sTids = child.Trade.BuyerMemo.Split(',');
							foreach(string s in sTids) {
								if(s.Length>0 && long.Parse(s) != child.Trade.Tid) {
									tids.Add(s);
								}
							}
						}
					}

					JsonArray contents = new JsonArray();
					JsonObject userdic = new JsonObject();
					long userId = 0;
					// A user id is looked up in the cache only for sellers whose nick starts with
					// "PD:". Other sellers send 0.
					if(child.SellerNick.StartsWith("PD:")) {
						TaobaoStatus ts = AppCache.FindTaobaoStatus(child.SellerNick);
						if(ts != null) {
							userId = ts.UserId;
						}
					}
					userdic.Put("userid", userId.ToString());
					JsonObject data = new JsonObject();
					userdic.Put("data", data);

					// PageNo is set before the custom data is built, so CP_PageNo carries this
					// document's number.
					child.PageNo = docId.ToString();
					try {
						// Extend10 holds the print data JSON for the waybill. A parse error lands
						// in the catch below and drops this document.
						data.Import(new JsonTextReader(new StringReader(child.Extend10)));
						PinDuoDuoUtil.PddTemplate td = cmbTemplate.SelectedItem as PinDuoDuoUtil.PddTemplate;
						// A template Type below 100 uses its own URL. A Type of 100 or more takes
						// the URL of the standard template found with Type minus 100, so Type 101
						// looks up template id "1". The selected template's own URL then goes into
						// the extra custom part added further down.
						if(td.Type < 100) {
							data.Put("templateUrl", td.TemplateUrl);
						} else {
							PinDuoDuoUtil.PddTemplate stdTd = FindStdTemplate(td.Type - 100);
							if (stdTd != null && !string.IsNullOrEmpty(stdTd.TemplateUrl)) {
								String templateUrl = stdTd.TemplateUrl;
								data.Put("templateUrl", templateUrl);
							}
						}

						// An encrypted payload is not edited; the local sender address is attached
						// beside it as addData. A plain payload has sender.address overwritten in
						// place, which requires both objects to exist.
						if(UserSetting.UseLocalSenderInfoForCaiNiao) {
							// 修改地址 ==========================================================================================
							if(data.Contains("encryptedData")) {
								JsonObject addData = new JsonObject();
								JsonObject sender = new JsonObject();
								JsonObject addr = new JsonObject();
								addr.Put("province", child.SenderProvince);
								addr.Put("city", child.SenderCity);
								addr.Put("district", child.SenderTown);
								addr.Put("detail", child.SenderAddress);
								sender.Put("address", addr);
								addData.Put("sender", sender);
								data.Put("addData", addData);
							} else {
								JsonObject sender = data["sender"] as JsonObject;
								JsonObject addr = sender["address"] as JsonObject;
								addr.Put("province", child.SenderProvince);
								addr.Put("city", child.SenderCity);
								addr.Put("district", child.SenderTown);
								addr.Put("detail", child.SenderAddress);
							}
						} 

						// 修改配置项 ==========================================================================================
						if(data.Contains("encryptedData")) {
							JsonObject objData = userdic["data"] as JsonObject;
							objData.Put("userid", userId.ToString());

							contents.Add(objData);
						} else {
							contents.Add(userdic);
						}

						if (td.Type >= 100) {
							JsonObject individuation = new JsonObject();
							JsonObject customData = new JsonObject();
							PushCustomPrintData(child, customData, templateSetting.OrderWareExplainBreak);
							individuation.Put("data", customData);
							individuation.Put("templateUrl", td.TemplateUrl);
							contents.Add(individuation);
						}

						doc.Put("contents", contents);
						documents.Add(doc);
					} catch(Exception oError) {
						Utility.WriteLine(oError.ToString());
						bills.Remove(child.ExpressCode);
						tids.RemoveRange(tidStart, tids.Count - tidStart);
						MessageBox.Show("面单 " + child.ExpressCode + " 打印数据生成失败，未加入打印任务：" + oError.Message);
					}

					docId++;
				}

                printTaskList.Add(printJObj);

				// Only real prints with at least one built document are registered, and their task
				// ids are kept in printTaskIdList.
				if(!preview && bills.Count>0) {
					PDDPrinterManager.RegisterPrintTask(taskInfo["taskID"].ToString(), PddServer.CpCode, bills, tids);
                    printTaskIdList.Add(taskInfo["taskID"].ToString());
				}
			}

            // The tasks are sent on a background worker while a wait indicator shows. An exception
            // from loading or testing the library shows a message and opens the component's
            // download page.
            try {
                PDDPrinterManager.InitLibrary();
                if (PDDPrinterManager.TestConnect()) {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestPrintCainiaoWorker = new BackgroundWorker();
                    requestPrintCainiaoWorker.DoWork += requestPrintCainiaoWorker_DoWork;
                    requestPrintCainiaoWorker.RunWorkerCompleted += requestPrintCainiaoWorker_RunWorkerCompleted;
                    requestPrintCainiaoWorker.RunWorkerAsync(printTaskList);
                } else {
                    MessageBox.Show("无法连接打印服务，请检查拼多多打印组件是否已开启.");
                }

            } catch (Exception) {
                MessageBox.Show("云打印连接器已损坏，请安装拼多多打印组件最新版.");
                Utility.OpenWebUrl("https://mms.pinduoduo.com/logistics/downloads");
            }
        }

		/// <summary>
		/// Returns the first combo entry that matches, or null when none does. Id 0 matches Type 3
		/// or a fixed template name; any other id is compared by its string form with TemplateId.
		/// </summary>
		private PinDuoDuoUtil.PddTemplate FindStdTemplate(int templateId) {
			for(int i=0; i<cmbTemplate.Items.Count; i++) {
				PinDuoDuoUtil.PddTemplate td = cmbTemplate.Items[i] as PinDuoDuoUtil.PddTemplate;
				if(templateId == 0) {
					if(td.Type == 3 || td.TemplateName.Equals("快递一联单")) {
						return td;
					}
				} else if(templateId.ToString().Equals(td.TemplateId)) {
					return td;
				}
			}
			return null;
		}

        /// <summary>
        /// Fills the CP_ fields that custom template areas print from the message and the current
        /// login.
        /// </summary>
        public static void PushCustomPrintData(ExpressMessage form, JsonObject customData, bool orderWareExplainBreak) {
            //发货人公司
            customData.Put("CP_OrderShop", ClearNull(form.OrderShop));
            //店铺订单号
            String originalOrderId = String.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId;
            customData.Put("CP_OrderId", originalOrderId);
            //订单备注
            customData.Put("CP_OrderNote", ClearNull(form.OrderNote));
            //客户备注信息
            customData.Put("CP_BuyerMessage", ClearNull(form.BuyerMessage));
            //商品描述，包含商品名称、商品编码、规格
            customData.Put("CP_OrderWareExplain", orderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain1", orderWareExplainBreak ? form.OrderWareExplain1 : form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain2", orderWareExplainBreak ? form.OrderWareExplain2 : form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain3", orderWareExplainBreak ? form.OrderWareExplain3 : form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain4", orderWareExplainBreak ? form.OrderWareExplain4 : form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain5", orderWareExplainBreak ? form.OrderWareExplain5 : form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain6", orderWareExplainBreak ? form.OrderWareExplain6 : form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain7", orderWareExplainBreak ? form.OrderWareExplain7 : form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain8", orderWareExplainBreak ? form.OrderWareExplain8 : form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain9", orderWareExplainBreak ? form.OrderWareExplain9 : form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain10", orderWareExplainBreak ? form.OrderWareExplain10 : form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            customData.Put("CP_OrderWareExplain11", orderWareExplainBreak ? form.OrderWareExplain11 : form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", String.Empty));
            //商品规格数量合计
            customData.Put("CP_OrderNum", form.OrderNum);
            //快递重量
            customData.Put("CP_Weight", ClearNull(form.Weight));
            //买家平台账号
            customData.Put("CP_OrderNick", ClearNull(form.OrderNick));
            //卖家账号
            customData.Put("CP_SellerNick", form.SellerNick);

            //商品总金额
            customData.Put("CP_OrderMoney", form.OrderMoney);
            customData.Put("CP_OrderPayment", form.OrderPayment);
            customData.Put("CP_OrderPostFee", form.OrderPostFee);
            customData.Put("CP_PageNo", form.PageNo);
            //订单下单付款时间
            customData.Put("CP_PayedDate", form.PayedDate);
            customData.Put("CP_CurrDate", form.CurrDate);
            //发票备注
            customData.Put("CP_InvoiceName", ClearNull(form.InvoiceName));
            //Website
            customData.Put("CP_Website", ClearNull(form.Website));
            //收件人信息
            customData.Put("CP_ReceiverName", form.ReceiverName);
            customData.Put("CP_ReceiverFullAddress", form.ReceiverFullAddress);
            customData.Put("CP_ReceiverTel", ClearNull(form.ReceiverTel));
            customData.Put("CP_ReceiverMobile", ClearNull(form.ReceiverMobile));
            //发件人信息
            customData.Put("CP_SenderName", ClearNull(form.SenderName));
            customData.Put("CP_SenderFullAddress", ClearNull(form.SenderFullAddress));
            customData.Put("CP_SenderTel", ClearNull(form.SenderTel));
            customData.Put("CP_SenderMobile", ClearNull(form.SenderMobile));

            // The login's nick name is used when it is set, and the user name otherwise.
            customData.Put("CP_Master", ClearNull(String.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName));
        }

        /// <summary>
        /// Turns null into an empty string so the JSON field is present as text.
        /// </summary>
        private static string ClearNull(String val) {
            if (val == null) {
                return String.Empty;
            }
            return val;
        }

        /// <summary>
        /// Runs on the worker thread. Each task is sent up to three times with a 200 ms pause after
        /// every failed try. A task still failing after the third try is passed over without a
        /// report.
        /// </summary>
        private void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<JsonObject> printTaskList = e.Argument as List<JsonObject>;
            foreach (JsonObject printJObj in printTaskList) {
                for (int i = 0; i < 3; i++) {
			        bool success = PDDPrinterManager.Send(printJObj.ToString());
                    if (success) {
                        break;
                    }
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Hides the wait indicator shown before the worker started.
        /// </summary>
        private void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            Utility.CancelWait(this);
        }

		private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e) {
			if(cmbTemplate.SelectedItem != null) {
				PinDuoDuoUtil.PddTemplate t = cmbTemplate.SelectedItem as PinDuoDuoUtil.PddTemplate;
				// An entry with an empty TemplateId only opens the waybill template page, picked
				// by whether the seller nick starts with "无店:", and asks for a restart. A real
				// template with a WareExplain key switches the ware column to that key.
				if(String.IsNullOrEmpty(t.TemplateId)) {
					if(sellerNick.StartsWith("无店:")) {
						Utility.OpenWebUrl("https://wb.pinduoduo.com/waybill/mms_list");
					} else {
						Utility.OpenWebUrl("https://mms.pinduoduo.com/waybill/");
					}
					MessageBox.Show("提醒：新增或修改拼多多云模板后，请重启本打印窗口使其生效.");
				} else {
					if(t.WareExplain != null) {
						wareExplainFormat = t.WareExplain;
						UpdateRowWareExplain();
					}
				}
			}
		}
		/// <summary>
		/// Reads each row's message through its indexer using the current wareExplainFormat key.
		/// </summary>
		private void UpdateRowWareExplain() {
			for(int i=0; i<grdTrades.Rows.Count; i++) {
				ExpressMessage msg = grdTrades.Rows[i].Tag as ExpressMessage;
				if(msg != null) {
					grdTrades.Rows[i].Cells["colExplain1"].Value = msg[wareExplainFormat];
				}
			}
		}

		/// <summary>
		/// Requires both a printer and a template to be selected. The template file path is the
		/// report file with ".xml" replaced by the carrier code plus ".cnt", so "a.xml" with code
		/// "X" becomes "aX.cnt". Settings are re-imported after the dialog closes.
		/// </summary>
		private void btnSetting_Click(object sender, EventArgs e) {
			if(this.lstPrinter.SelectedIndex < 0) {
				MessageBox.Show("请选择打印机");
				return;
			}
			if(this.cmbTemplate.SelectedItem == null) {
				MessageBox.Show("请选择打印模板");
				return;
			}
			PinDuoDuoUtil.PddTemplate t = this.cmbTemplate.SelectedItem as PinDuoDuoUtil.PddTemplate;
			this.templateSetting.TemplateName = t.TemplateName;
            DlgPddTemplateSetting dlg = new DlgPddTemplateSetting();
			dlg.CpCode = pddServer.CpCode;
			dlg.CpName = pddServer.Name;
            dlg.TemplateSetting = templateSetting;
            dlg.TemplateFile = pddServer.GetReportFile().Replace(".xml", pddServer.CpCode + ".cnt");
			dlg.Printer = this.lstPrinter.SelectedItem.ToString();
			dlg.ShowDialog(this);
			ImportPrintSetting();
			if(dlg.HadDesignTemplate) {
				MessageBox.Show("提醒：新增或修改拼多多云模板后，请重启本打印窗口使其生效.");
			}
		}

		private void menuCopy2_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rowList = GetCheckedRows(grdTrades);
			if(rowList.Count <= 0) {
				MessageBox.Show("请先选择订单");
				return;
			}

			// The copy count comes from the menu: "menuCopyMore" reads its Tag, and any other
			// "menuCopyN" parses the text after the first 8 characters, so "menuCopy2" gives 2.
			// Each checked row's edits are pushed into its message before copying, then creation
			// runs once. A count of 0 does nothing.
			int copyTimes = 0;
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			if(menu.Name.Equals("menuCopyMore")) {
				copyTimes = int.Parse((String)menu.Tag);
			} else if(menu.Name.StartsWith("menuCopy")) {
				copyTimes = int.Parse(menu.Name.Substring(8));
			}

			if(copyTimes > 0) {
				for(int i = 0; i < rowList.Count; i++) {
					ExpressMessage msg = rowList[i].Tag as ExpressMessage;
					PushRowDataToForm(rowList[i], msg);
					CopyRows(rowList[i], copyTimes);
				}
				btnCreate_Click(sender, e);
			}
		}
	}
}
