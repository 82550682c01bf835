/*
 * Shows the user's own branch applications in a list and lets the user stop an approved one or
 * open its recharge and waybill usage dialogs. Load and Refresh call LoadList, which posts a
 * request to the HTTP server on a BackgroundWorker; the completed handler parses the JSON reply,
 * and bindList rebuilds the rows through BuildListItem, storing each record in its row's Tag.
 * Selecting a row sets currentIndex and enables the row buttons, and those handlers read the
 * record back from that row's Tag. Stopping posts a status change and, on success, rebuilds only
 * the affected row. Closing the form asks the parent to show its previous form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;

using System.Collections.Specialized;
using System.Net;


using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 公共网点管理窗口
    /// </summary>
    public partial class FrmPublishBranchMy : Form
    {
        /// <summary>
        /// Owning main window, used for status-bar text and for returning to the previous form on
        /// close.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Row icons, in a fixed order that BuildListItem's ImageIndex values depend on; the last
        /// image is the fallback for unmatched platforms.
        /// </summary>
        ImageList smallIconList = new ImageList();
        /// <summary>
        /// Index of the selected row, or -1 when none is selected; kept by
        /// listview1_SelectedIndexChanged and read by every row action.
        /// </summary>
        private int currentIndex = -1;

        /// <summary>
        /// Does not call InitializeComponent or set parent, so the handlers that use listview1 or
        /// parent need the other constructor.
        /// </summary>
        public FrmPublishBranchMy()
        {
        }

        /// <summary>
        /// 创建新实例
        /// </summary>
        /// <param name="parentForm"></param>
        public FrmPublishBranchMy(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();

            // KeyPreview lets the form see key presses before the focused control, so the shared
            // handler can treat Enter as Tab.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            // 设置临时图片列表
            smallIconList.ImageSize = new Size(32,32);
            // The order of these five adds must match the ImageIndex cases in BuildListItem.
            smallIconList.Images.Add(Properties.Resources.icon_cainiao32);
            smallIconList.Images.Add(Properties.Resources.icon_pdd32);
            smallIconList.Images.Add(Properties.Resources.icon_jdkd32);
            smallIconList.Images.Add(Properties.Resources.icon_douyin32);
            smallIconList.Images.Add(Properties.Resources.icon_store_32);
            listview1.SmallImageList = smallIconList;

            // 列的标题显示上个月的单量
            listview1.Columns[9].Text = AppCache.SystemTime.AddMonths(-1).Month + "月用单";
        }

        private void FrmPublishBranchMy_Load(object sender, EventArgs e)
        {
            LoadList();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The list is reloaded only when the dialog returns OK, so a cancelled add does not
            // trigger a server call.
            DlgPublishBranchApplyAdd dlg = new DlgPublishBranchApplyAdd();
            dlg.StartPosition = FormStartPosition.CenterParent;

            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                LoadList();
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (currentIndex >= 0)
            {
                int selectedIndex = currentIndex;
                PublishBranchApply record = listview1.Items[selectedIndex].Tag as PublishBranchApply;
            }
        }

        // 停止共享
        private void btnStop_Click(object sender, EventArgs e)
        {
            // currentIndex is -1 when no row is selected, so this check keeps the Items lookup in
            // range.
            if (currentIndex >= 0)
            {
                int selectedIndex = currentIndex;
                PublishBranchApply record = listview1.Items[selectedIndex].Tag as PublishBranchApply;

                // Only approved records (status 1) can be stopped; status 0 and 2 get a message
                // instead, and any other value is ignored.
                if (record.Status == 1)
                {
                    string message = "确定要停用吗？";
                    // The remaining waybill count is added to the prompt only when it is positive,
                    // e.g. Quantity 15 appends a line naming 15 waybills.
                    if (record.Quantity > 0)
                    {
                        message += String.Format("\n该网点还有 {0} 个面单", record.Quantity);
                    }

                    if (Utility.ShowConfirmDialog(message))
                    {
                        // The wait indicator is cleared in requestStopWorker_RunWorkerCompleted,
                        // which runs after the request finishes.
                        Utility.ShowWait(this);

                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += new DoWorkEventHandler(requestStopWorker_DoWork);
                        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStopWorker_RunWorkerCompleted);
                        // The worker receives the apply id and the target status "2" as strings,
                        // which DoWork forwards as param1 and param2.
                        worker.RunWorkerAsync(new string[] { record.ApplyId.ToString(), "2" });
                    }
                }
                else if (record.Status == 0)
                {
                    MessageBox.Show("该网点还未审核");
                }
                else if (record.Status == 2)
                {
                    MessageBox.Show("该网点已经是停用状态");
                }
            }
        }

        #region  停止共享

        /// <summary>
        /// Runs on a worker thread, so it touches no controls; it only packs the HTTP reply text
        /// and status into e.Result for the completed handler.
        /// </summary>
        private void requestStopWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] paras = e.Argument as string[];

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection reqparam = new NameValueCollection();
            reqparam.Add("service", "RdsService");
            reqparam.Add("action", "SetMyPublishBranchApplyStatus");
            reqparam.Add("param1", paras[0]);
            reqparam.Add("param2", paras[1]);            

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), reqparam);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestStopWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; returning here keeps
            // the handler from updating disposed controls.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The reply is split on commas and its first field is read as the apply id, so
                    // the row is found by id rather than by the index selected when the request
                    // was sent.
                    string[] p = result.Text.Split(new char[] { ',' });
                    ListViewItem item = FindListItem(Utility.ParseLong(p[0]));
                    if (item != null)
                    {
                        int index = item.Index;

                        // The record object is changed in place and a new row is built from it, so
                        // the Tag and the displayed status text stay in step.
                        PublishBranchApply newRecord = item.Tag as PublishBranchApply;
                        newRecord.Status = 2;

                        listview1.Items[index] = BuildListItem(newRecord);
                        // Reselecting the rebuilt row puts the selection back on it after the
                        // replacement.
                        listview1.Items[index].Selected = true;
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        #endregion

        // 删除
        private void btnDelete_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Linear scan that returns the first row whose Tag record has the given ApplyId, or null
        /// when no row matches.
        /// </summary>
        private ListViewItem FindListItem(long applyId)
        {
            for (int i = 0; i < listview1.Items.Count; i++)
            {
                PublishBranchApply record = listview1.Items[i].Tag as PublishBranchApply;
                if (record.ApplyId.Equals(applyId))
                {
                    return listview1.Items[i];
                }
            }
            return null;
        }

        #region  列表

        /// <summary>
        /// Shows the wait indicator and a status message before starting the request; the completed
        /// handler clears the wait indicator.
        /// </summary>
        private void LoadList()
        {
            Utility.ShowWait(this);
            parent.SetFormStatus("正在加载...");

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends only the service and action fields, with no paging or filter parameters, and hands
        /// the reply to requestListWorker_RunWorkerCompleted through e.Result.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection reqparam = new NameValueCollection();
            reqparam.Add("service", "RdsService");
            reqparam.Add("action", "GetMyPublishBranchApplyList");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), reqparam);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        /// <summary>
        /// Follows the same pattern as the stop handler: a non-OK HTTP status shows a status error,
        /// and an OK reply is still checked for an error body before its JSON is parsed.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    bindList(PublishBranchApply.ParseJSONArray(result.Text));    
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Replaces all rows, so any previous selection is lost and the row buttons follow whatever
        /// selection event the list raises.
        /// </summary>
        private void bindList(List<PublishBranchApply> list)
        {
            listview1.Items.Clear();

            foreach (PublishBranchApply p in list)
            {
                listview1.Items.Add(BuildListItem(p));
            }

            parent.SetFormStatus(String.Format("共 {0} 个网点", list.Count));

            // The introduction dialog appears only when the list is empty, and at most once per
            // form instance because showedAd is never reset.
            if (list.Count <= 0 && !showedAd)
            {
                AdShow ad = new AdShow();
                ad.Title = "超享电子面单介绍";
                ad.Content = "超享电子面单功能，允许您使用其他商家共享出来的面单，提高面单的使用率和周转率。\r\n\r\n点【新增】按钮，看看您的附近有哪些共享的网点，开启超享面单之旅！";
                ad.Width = 380;
                ad.Height = 180;
                DlgAdShow dlg = new DlgAdShow(ad);
                dlg.ShowDialog(this);

                showedAd = true;
            }
        }

        /// <summary>
        /// Set by bindList after the introduction dialog has been shown.
        /// </summary>
        private bool showedAd = false;

        /// <summary>
        /// The ten values follow the order of the designer's ten ListView columns. The address
        /// joins City, Town and Address with no separator, and the monthly columns show quantity
        /// and cancel count together, e.g. BYQuantity 120 and BYCancel 3 display "120/3".
        /// </summary>
        private ListViewItem BuildListItem(PublishBranchApply data)
        {
            ListViewItem item = new ListViewItem(new string[] {
                data.BranchCode,
                data.BranchName,
                data.ShopName,
                data.City+data.Town+data.Address,
                data.Contact,
                data.Phone,
                GetStatusText(data.Status),
                data.Quantity.ToString(),
                String.Format("{0}/{1}", data.BYQuantity, data.BYCancel),
                String.Format("{0}/{1}", data.SYQuantity, data.SYCancel)
            }, 0);

            // Tag carries the record that the row actions, FindListItem and the stop handler read
            // back.
            item.Tag = data;

            // Platform codes 1, 8, 2 and 11 map to images 0 to 3. Any other code uses the last
            // image, index 4 with the five images added in the constructor.
            switch(data.Platform)
            {
                case 1:
                    item.ImageIndex = 0;
                    break;
                case 8:
                    item.ImageIndex = 1;
                    break;
                case 2:
                    item.ImageIndex = 2;
                    break;
                case 11:
                    item.ImageIndex = 3;
                    break;
                default:
                    item.ImageIndex = smallIconList.Images.Count - 1;
                    break;
            }

            return item;
        }

        /// <summary>
        /// Status codes 0, 1 and 2 match the checks in btnStop_Click; any other value shows as
        /// empty text.
        /// </summary>
        private string GetStatusText(int status)
        {
            switch (status)
            {
                case 0:
                    return "申请中";
                case 1:
                    return "已审核";
                case 2:
                    return "已终止";
                default:
                    return String.Empty;
            }
        }

        #endregion

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadList();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.help-portal.example/help/publishbranch_use.htm");
        }

        /// <summary>
        /// Runs however the form closes, including through btnBack, so the parent always gets the
        /// chance to show its previous form.
        /// </summary>
        private void FrmPublishBranchMy_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }

        /// <summary>
        /// With MultiSelect off, there is at most one selected index. The four row buttons and
        /// currentIndex are updated together.
        /// </summary>
        private void listview1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listview1.SelectedIndices.Count > 0)
            {
                Utility.WriteLine("listview1_SelectedIndexChanged:" + listview1.SelectedIndices[0]);
                btnEdit.Enabled = true;
                btnStop.Enabled = true;
                btnRecharge.Enabled = true;
                btnRecord.Enabled = true;
                currentIndex = listview1.SelectedIndices[0];
            }
            else
            {
                btnEdit.Enabled = false;
                btnStop.Enabled = false;
                btnRecharge.Enabled = false;
                btnRecord.Enabled = false;
                currentIndex = -1;
            }
        }

        /// <summary>
        /// A double-click runs the same path as the Edit button.
        /// </summary>
        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            if (currentIndex >= 0)
            {
                btnEdit_Click(sender, e);
            }
        }

        private void btnRecharge_Click(object sender, EventArgs e)
        {
            // 单据充值记录
            if (currentIndex >= 0)
            {
                int selectedIndex = currentIndex;
                PublishBranchApply record = listview1.Items[selectedIndex].Tag as PublishBranchApply;

                // ShopName is passed as the dialog's Contact, and IsManager is false for this
                // window.
                DlgRechargeRecord dlg = new DlgRechargeRecord();
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ApplyId = record.ApplyId;
                dlg.Contact = record.ShopName;
                dlg.BranchName = record.BranchName;
                dlg.IsManager = false;
                dlg.ShowDialog(this);
            }
        }

        private void btnRecord_Click(object sender, EventArgs e)
        {
            if (currentIndex >= 0)
            {
                int selectedIndex = currentIndex;
                PublishBranchApply record = listview1.Items[selectedIndex].Tag as PublishBranchApply;

                // The usage dialog receives the record's apply id, platform and branch name
                // through its constructor instead of through properties.
                DlgWaybillCodeRecordUsed dlg = new DlgWaybillCodeRecordUsed(record.ApplyId, record.Platform, record.BranchName);
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowDialog(this);
            }
        }
    }
}
