/*
 * Parses pasted receiver text into an ExpressMessage, downloads an area-map file in the background
 * and then resumes the button that asked for it, and lets the user edit or reset a
 * per-organization report template. It also audits, un-audits and deletes the current stock form
 * through background HTTP posts to the server. The audit and delete buttons follow the same
 * pattern: show a wait, post from a BackgroundWorker, and handle the reply on completion. The
 * fields auditFlag and editAuditedForm are set before RunWorkerAsync and read by the audit worker
 * and its completion handler, so they must be assigned first. On closing, an unsaved form that has
 * been printed can be saved instead of closed.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using LORLARA.MMS.Components.Enumerations;
using System.Text.RegularExpressions;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmTakeOut : BasicForm
    {

        /// <summary>
        /// Runs only when the area-map file exists. A throwaway probe message is parsed first, and
        /// only if the probe finds both a province and an address does the full parser chain write
        /// into em and the combined address fields get filled. When the probe fails, em is left
        /// unchanged.
        /// </summary>
        private void AnalyzeReceiver(object sender, ExpressMessage em)
        {
            if (File.Exists(Application.StartupPath + "\\Data\\WsAreaMap.dat"))
            {
              WSHelper.Entities.ParserMap map = null;
                // The parser map file is optional: when it is absent or Parse returns null,
                // ParserMap.DefaultParserMap is used instead.
                string mapfile = Application.StartupPath + "\\Data\\WsParserMap.dat";
                string xml;
                if (File.Exists(mapfile))
                {
                    xml = Utility.ReadTextFile(mapfile);
                    map = WSHelper.Entities.ParserMap.Parse(xml);
                }

                if (map == null)
                    map = WSHelper.Entities.ParserMap.DefaultParserMap;
                
                ExpressMessage probe = new ExpressMessage();
                // The probe parses into a separate ExpressMessage, with all half-width spaces
                // removed, using only the "AddressParser" entry of the map, so em is touched only
                // after the text looks like an address.
                WSHelper.Parser.AddressParser probeParser = new WSHelper.Parser.AddressParser(probe, txtNode.Text.Trim().Replace(" ", string.Empty)) { OnlyAddress = true, ParserMatchs = map.Maps["AddressParser"] };
                probeParser.Do();

                
                if (!string.IsNullOrEmpty(probe.ReceiverProvince) && !string.IsNullOrEmpty(probe.ReceiverAddress))
                {
                    Boolean failed = false;

                    // Full-width spaces and line breaks become plain spaces so the chained parsers
                    // see one line of text; unlike the probe text, single spaces are kept, except
                    // the one removed right after 街道 on the next line.
                    string mycontent = txtNode.Text.Trim().Replace("　", " ").Replace("\n"," ").Replace("\r", " ");
                    mycontent = mycontent.Replace("街道 ", "街道");

                    WSHelper.Parser.BaseParser prev = null;
                    // Only the first parser is built from em and the text; each later one is built
                    // from the previous parser, so the key order of map.Maps sets the parse order,
                    // and each parser gets its own match list.
                    foreach (string name in map.Maps.Keys)
                    {
                        WSHelper.Parser.BaseParser bp = prev == null ? WSHelper.Parser.BaseParser.CreateInstance(name, em, mycontent) : WSHelper.Parser.BaseParser.CreateInstance(name, prev);
                        bp.ParserMatchs = map.Maps[name];
                        bp.Do();
                        prev = bp;
                    }

                    // Success is judged on em after the whole chain, not on the probe result.
                    if (string.IsNullOrEmpty(em.ReceiverAddress) || string.IsNullOrEmpty(em.ReceiverProvince))
                    {
                        failed = true;
                    }

                    if (!failed)
                    {
                        // For example, province "A", city "B", town "C" and address "D" give the
                        // receiver forepart "A B C" and the full address "A B C D"; the sender
                        // forepart is joined without spaces, giving "ABC".
                        em.ReceiverForepartAdd = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown;
                        em.ReceiverFullAddress = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown + " " + em.ReceiverAddress;
                        em.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(em.ReceiverCity, em.ReceiverTown);
                        em.SenderForepartAdd = em.SenderProvince + em.SenderCity + em.SenderTown;
                        em.SenderFullAddress = em.SenderProvince + " " + em.SenderCity + " " + em.SenderTown + " " + em.SenderAddress;
                        em.SenderSite = FrmImportTaobaoOrder.GetSiteName(em.SenderCity, em.SenderTown);
                        em.OrderNote = string.Empty;                        
                    }
             }
            }
        }


        /// <summary>
        /// The clicked control is passed as the worker argument so the completion handler can rerun
        /// its click once the map download ends. firstCheckAreaMap is cleared as soon as the worker
        /// starts, not when the download succeeds.
        /// </summary>
        private void CheckAreaMap(object sender)
        {
            Utility.ShowWait(this, "加载地址库");
            System.ComponentModel.BackgroundWorker wk = new System.ComponentModel.BackgroundWorker();
            wk.DoWork += new System.ComponentModel.DoWorkEventHandler(requestAreasMapWorker_DoWork);
            wk.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestAreasMapWorker_RunWorkerCompleted);
            wk.RunWorkerAsync(sender);
            firstCheckAreaMap = false;
        }

        /// <summary>
        /// Posts the ExpressService/WSAreaMap request. The reply is treated as a URL, and the file
        /// is downloaded only on HTTP OK, with no parse error and text starting with "http".
        /// Download errors are only logged.
        /// </summary>
        private void requestAreasMapWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection querys = new System.Collections.Specialized.NameValueCollection();
            querys.Add("service", "ExpressService");
            querys.Add("action", "WSAreaMap");
            querys.Add("param1", "0");

            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), querys);
            rr.Status = wc.StatusCode;
            wc = null;
            // The argument is copied to the result before any status check, so the triggering
            // button is rerun even when the request or download fails.
            e.Result = e.Argument;

            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                ResponseError er = Utility.ParseError(rr.Text);
                if (er == null && rr.Text.Trim().Length > 0 && rr.Text.Trim().StartsWith("http"))
                {
                    string areamap = Application.StartupPath + "\\Data\\WsAreaMap.dat";
                    string err = string.Empty;
                    DownloadFile(areamap, rr.Text.Trim(), ref err);
                    if (!string.IsNullOrEmpty(err))
                        Utility.WriteLine("创建地址库失败:" + err);
                }
            }                     
        }


        /// <summary>
        /// Returns early if the form was closed meanwhile. When the stored control is btnAddCompany
        /// its click is rerun; any other non-null control goes to btnPrintExpress_Click.
        /// </summary>
        private void requestAreasMapWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
         {
            if (this.IsDisposed)
                return;
            Utility.CancelWait(this);
            if (e.Result != null)
            {
                if (e.Result == btnAddCompany)
                {
                    btnAddCompany_Click(e.Result, null);
                }
                else
                {
                    btnPrintExpress_Click(e.Result, null);
                }
            }
        }

        /// <summary>
        /// The target file is created or truncated before the request is made, so after a failure
        /// an empty or partial file stays at filePath. Returns filePath on success; on any
        /// exception it returns null and sets error.
        /// </summary>
        private static string DownloadFile(string filePath, string url, ref string error)    
        {
          using(FileStream strm = new FileStream(filePath, FileMode.Create, FileAccess.Write))
          {
            try    
            {    
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);    
                request.GetResponse();    
                
                Stream s = request.GetResponse().GetResponseStream();    
                    
                // Copies the response in 10240-byte chunks, writing only the count each Read
                // returns, until Read returns 0.
                byte[] data = new byte[10240]; 
                int readed = 0;
                while((readed = s.Read (data, 0, data.Length)) > 0)
                {
                    strm.Write(data, 0, readed);
                }
                s.Close();
                strm.Close();
                return filePath;    
            }    
            catch (Exception exc)    
            {    
                Console.WriteLine (exc.ToString());    
                error = "出错了：" + exc.Message;    
                return null;    
            }
          }
        }
        /// <summary>
        /// The split button's main part does the same as the plain print button.
        /// </summary>
        private void btnPrint_ButtonClick(object sender, EventArgs e)
        {
            btnPrint_Click(sender,e );
        }
        
        /// <summary>
        /// Each organization edits its own copy of the template, named with Utility.Ticket.OrganId.
        /// On first use that copy is made from the shared default, which the designer never opens.
        /// </summary>
        private void menuTemplate_Click(object sender, EventArgs e)
        {
            string filename = Application.StartupPath + "/Reports/rptStockForm_Out_"+Utility.Ticket.OrganId+".frx";
            if(!File.Exists(filename)){
				
                if(!File.Exists(Application.StartupPath + "/Reports/rptStockForm_Out.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptStockForm_Out.frx", filename);
            }
            
            if (!File.Exists(filename))
            {
                MessageBox.Show("无法加载报表文件：" + filename);
                return;
            }

            Form f = new FrmCustomDesigner(filename);
            f.ShowDialog(this);

        }

        /// <summary>
        /// Deleting the organization's copy makes the next template edit start again from the
        /// default file; the success message appears even when no copy existed.
        /// </summary>
        private void menuReset_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("确定要恢复默认模板吗？"))
            {
                string filename = Application.StartupPath + "/Reports/rptStockForm_Out_" + Utility.Ticket.OrganId + ".frx";
                if (File.Exists(filename))
                    File.Delete(filename);
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// An audited form ("1") needs the Utility.CheckOperation permission and the user's
        /// consent. It is then un-audited on the server through the shared audit worker, with
        /// auditFlag false and editAuditedForm set, and the edit dialog opens only after the server
        /// confirms. An unaudited form opens for editing at once.
        /// </summary>
        private void btnEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (stockForm.IsAudit.Equals("1"))
            {
                if (!Utility.CheckOperation(1202))
                {
                    MessageBox.Show("你没权限修改已审单据");
                    return;
                }

                if (Utility.ShowConfirmDialog("单据[" + stockForm.Code + "]已经审核，是否取消审核来修改？"))
                {
                    Utility.ShowWait(this, null);
                    System.ComponentModel.BackgroundWorker wk = new System.ComponentModel.BackgroundWorker();
                    auditFlag = false;
                    editAuditedForm = stockForm;

                    wk.DoWork += new System.ComponentModel.DoWorkEventHandler(requestAuditWorker_DoWork);
                    wk.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestAuditWorker_RunWorkerCompleted);

                    // Here the argument is the SBID as a string, while btnAudit passes it
                    // unconverted; the worker calls ToString, so both give the same parameter.
                    wk.RunWorkerAsync(stockForm.SBID.ToString());
                    //发送请求                   
                }
            }
            else
            {
                ShowModifyDialog(stockForm);
            }
        }
        /// <summary>
        /// param2 is "1" to audit and "0" to un-audit, read from auditFlag when the worker runs, so
        /// auditFlag must not change while a request is pending.
        /// </summary>
        private void requestAuditWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection querys = new System.Collections.Specialized.NameValueCollection();
            querys.Add("service", "StockService");
            querys.Add("action", "AuditStockForm");
            querys.Add("param1", e.Argument.ToString());
            querys.Add("param2", auditFlag ? "1" : "0");
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), querys);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        /// <summary>
        /// Success needs all four of these: HTTP OK, no ResponseError, a reply that
        /// StockError.ParseJSON returns null for, and non-empty text. Only then is the local
        /// IsAudit flag changed to match the request.
        /// </summary>
        private void requestAuditWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError er = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                er = Utility.ParseError(rr.Text);
                if (er == null)
                {
                    StockError se = StockError.ParseJSON(rr.Text);
                    string s = null;
                    if (se == null)
                        s = rr.Text;
                    if (s!=null && s.Length > 0)
                    {
                        stockForm.IsAudit = auditFlag ? "1" : "0";
                        // The un-audit path reopens the form that started the edit. The audit path
                        // marks the linked trade records as taken out, rebinds, and closes this
                        // dialog with OK.
                        if (!auditFlag && editAuditedForm != null)
                        {
                            ShowModifyDialog(editAuditedForm);
                        }
                        else if (auditFlag)
                        {
                            //判断订单号
                            //如果是淘宝订单则更新到主单
                            if (auditFlag)
                            {
                                // A positive parsed OrderSourceId is marked as taken out on its
                                // own, tagged with this form's SBID.
                                long st_orderlog_sourceid = Utility.ParseLong(stockForm.OrderSourceId);
                                if (st_orderlog_sourceid > 0)
                                    TradeStatusManager.SetTakedOut(st_orderlog_sourceid, true, stockForm.SBID);
                                // Further order ids are read from the note. The search starts one
                                // character after the marker and matches the first run of digits
                                // and commas. Example: with source id 1234567890 and the note text
                                // "订单号:1234567890,1111111111,2222222222", the match is the whole
                                // list. Removing "1234567890," leaves "1111111111,2222222222" (21
                                // characters, more than 10), which is passed on as a
                                // comma-separated list.
                                int idx = stockForm.Note.IndexOf("订单号:");
                                if (idx >= 0)
                                {
                                    string idxs = stockForm.Note.Substring(idx + 1);
                                    Regex reg = new Regex(@"[\d,]+");
                                    Match m = reg.Match(idxs);
                                    if (m.Success)
                                    {
                                        if (m.Value.IndexOf(",") > 0)
                                        {
                                            string others = m.Value.Replace(st_orderlog_sourceid.ToString() + ",", string.Empty);
                                            if (others.Length > 10)
                                            {
                                                TradeStatusManager.SetTakedOut(others, true, stockForm.SBID);
                                            }
                                        }
                                    }
                                }
                            }


                            // Setting DialogResult to OK closes the modal form and tells the
                            // caller that an audit took place.
                            BindData();
                            MessageBox.Show("审核成功");
                            this.DialogResult = DialogResult.OK;
                        }
                    }
                    else
                        MessageBox.Show(
                            (auditFlag ? "审核" : "反审核") + "失败");
                }
                else
                {
                    Utility.ShowError(er);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }

            // editAuditedForm is cleared after every handled reply, so a later plain audit never
            // reopens an old edit.
            editAuditedForm = null;
        }
        
        /// <summary>
        /// Opens a new FrmTakeOut for the given form, with the form type taken from
        /// stockForm.SBCID. When that dialog returns OK, the form is marked unaudited locally and
        /// the view is rebound.
        /// </summary>
        private void ShowModifyDialog(StockForm sf)
        {
            FrmTakeOut f = new FrmTakeOut((FormType)stockForm.SBCID, sf, false);
            DialogResult dr = f.ShowDialog(this);
            if (dr.Equals(System.Windows.Forms.DialogResult.OK))
            {
                sf.IsAudit = "0";
                BindData();
            }
        }
        /// <summary>
        /// After confirmation, posts DeleteStockForm with the form's SBID on a background worker.
        /// </summary>
        private void btnDel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Utility.ShowConfirmDialog("确定要删除本单据吗？"))
            {
                Utility.ShowWait(this, null);
                System.ComponentModel.BackgroundWorker wk = new System.ComponentModel.BackgroundWorker();
                wk.DoWork += new System.ComponentModel.DoWorkEventHandler(requestDeleteWorker_DoWork);
                wk.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);

                wk.RunWorkerAsync(stockForm.SBID);
            }
        }
        private void requestDeleteWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection querys = new System.Collections.Specialized.NameValueCollection();
            querys.Add("service", "StockService");
            querys.Add("action", "DeleteStockForm");
            querys.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), querys);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        /// <summary>
        /// A successful delete sets DialogResult to No, which closes the modal form with a result
        /// distinct from the OK used for audit.
        /// </summary>
        private void requestDeleteWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError er = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                er = Utility.ParseError(rr.Text);
                if (er == null)
                {
                    MessageBox.Show("删除成功");
                    this.DialogResult = DialogResult.No;
                }
                else
                {
                    Utility.ShowError(er);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }
        /// <summary>
        /// auditFlag is set to true before the worker starts; editAuditedForm is left as it is, so
        /// completion takes the audit branch.
        /// </summary>
        private void btnAudit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Utility.ShowConfirmDialog("确定要审核本单据吗？"))
            {
                Utility.ShowWait(this, null);
                System.ComponentModel.BackgroundWorker wk = new System.ComponentModel.BackgroundWorker();
                auditFlag = true;
                wk.DoWork += new System.ComponentModel.DoWorkEventHandler(requestAuditWorker_DoWork);
                wk.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestAuditWorker_RunWorkerCompleted);  
                wk.RunWorkerAsync(stockForm.SBID);                
            }
        }

        /// <summary>
        /// This menu entry reuses the express-print button handler unchanged.
        /// </summary>
        private void menuPrintYUNDA_Click(object sender, EventArgs e)
        {
            btnPrintExpress_Click(sender, e);
        }

        /// <summary>
        /// Applies only to a form not yet saved (null or SBID not positive) that was printed, has
        /// items and is closing without OK. If the user chooses to save, the close is cancelled and
        /// btnOK_Click is run through Invoke.
        /// </summary>
        private void FrmTakeOut_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (stockForm == null || stockForm.SBID <= 0)
            {
                if (this.DialogResult != System.Windows.Forms.DialogResult.OK && printed > 0 && GetItems().Count > 0)
                {
                    bool r = Utility.ShowQuestionDialog("单据打单后未保存，是否要保存？");
                    if (r)
                    {
                        e.Cancel = true;
                        this.Invoke(new EventHandler(delegate
                        {
                            btnOK_Click(btnOK, null);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer components container before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
    }
}
