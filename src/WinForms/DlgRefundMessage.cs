/*
 * Shows the message thread of one refund in a table and lets the user post a new message to it.
 * The caller sets RefundId, Status and SellerNick before showing the dialog. Loading and posting
 * each run on a BackgroundWorker, which sends a request through a TopClient built from the app
 * key, secret and session key that Utility returns for SellerNick. Selecting a row shows its full
 * text and loads thumbnails of any attached pictures; clicking a thumbnail opens its URL. A
 * successful post triggers a reload of the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// RefundId picks the thread, SellerNick picks the credentials, and Status decides whether
    /// posting is offered.
    /// </summary>
    public class DlgRefundMessage : Form
    {
        private long refundId;
        public long RefundId
        {
            get { return refundId; }
            set { refundId = value; }
        }

        private String status;
        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        private String sellerNick;
        public String SellerNick
        {
            get { return sellerNick; }
            set { sellerNick = value; }
        }

        private BackgroundWorker requestListWorker;
        private BackgroundWorker requestMemoWorker;

        #region Contstructor

        public DlgRefundMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes a parent but does nothing with it beyond what the parameterless constructor does.
        /// </summary>
        public DlgRefundMessage(Main parent)
        {
            InitializeComponent();
        }

        private void DlgRefundMessage_Load(object sender, EventArgs e)
        {
            // A refund whose status is CLOSED or SUCCESS gets a read-only view: the posting panel
            // is hidden, and only the list loads.
            if (Status.Equals("CLOSED") || Status.Equals("SUCCESS"))
            {
                pnlPostMessage.Visible = false;
            }
            
            LoadData();
        }

        #endregion

        #region Data Loading Event

        /// <summary>
        /// Shows the wait indicator before the busy check. The list worker is created once and
        /// reused for every reload.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, "请稍后...");
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                return;
            }

            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }

            requestListWorker.RunWorkerAsync();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RefundMessagesGetRequest get = new RefundMessagesGetRequest();
            get.Fields = "owner_role,owner_nick,message_type,content,picture_urls,created";
            get.RefundId = RefundId;
            // Requests only the first page, with up to 100 messages, in the onsale refund phase.
            get.RefundPhase = "onsale";
            get.PageNo = 1;
            get.PageSize = 100;


            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(SellerNick), Utility.GetTaoBaoAppSecret(SellerNick), Utility.GetSessionKey(SellerNick));
            RefundMessagesGetResponse response = client.Request(get);
            e.Result = response;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            // e.Error is checked first because reading e.Result throws when DoWork failed. A
            // failure of any kind shows an error and closes the dialog with Cancel.
            RefundMessagesGetResponse response = e.Error == null ? e.Result as RefundMessagesGetResponse : null;
            if (response == null || response.IsError || response.RefundMessages == null)
            {
                MessageBox.Show("加载留言失败");
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                bindList(response.RefundMessages);
            }
        }

        private void bindList(List<RefundMessage> refundMessages)
        {
            // Hides the photo panel, since a reload leaves no row selected.
            pnlPhotos.Visible = false;

            tbMsgRows.Rows.Clear();
            foreach (RefundMessage refund in refundMessages)
            {
                tbMsgRows.Rows.Add(buildListItem(refund));
            }
        }

        /// <summary>
        /// The cells must follow the column order: created, nick, type, then content. The row's Tag
        /// keeps the message so the selection handler can read its content and pictures.
        /// </summary>
        private Row buildListItem(RefundMessage item)
        {
            Image image = null;
            // The picture icon depends on PicUrls being non-null, not on its count.
            if (item.PicUrls != null)
            {
                image = Properties.Resources.icon_picture;
            }
            else
            {
                image = Properties.Resources.icon_empty;
            }

            Row row = new Row(new Cell[] { new Cell(item.Created), new Cell(item.OwnerNick), new Cell(GetTypeText(item.MessageType)), new Cell(item.Content, image) });

            row.Tag = item;

            // Tints rows by owner role: "1" gets LemonChiffon and "3" gets LightSalmon. Any other
            // role keeps the default colour.
            switch (item.OwnerRole)
            {
                case "1":
                    row.BackColor = Color.LemonChiffon;
                    break;

                case "3":
                    row.BackColor = Color.LightSalmon;
                    break;
            }

            return row;
        }

        /// <summary>
        /// Maps a message type to its display text; any type other than the two handled returns an
        /// empty string.
        /// </summary>
        public static string GetTypeText(string type)
        {
            String text = String.Empty;
            switch (type)
            {
                case "NORMAL":
                    text = "普通留言";
                    break;

                case "RETURN_GOODS_APPROVED":
                    text = "退货地址";
                    break;
            }

            return text;
        }

        #endregion

        #region 留言列表
        /// <summary>
        /// Walks the rows in order, returning the first one whose tag's ItemId equals itemId, or
        /// null if none match.
        /// </summary>
        private Row FindRowById(int itemId)
        {
            foreach (Row row in tbMsgRows.Rows)
            {
                if (((StockWarning)row.Tag).ItemId == itemId)
                {
                    return row;
                }
            }

            return null;
        }

        private void tbMsgRows_SelectionChanged(object sender, SelectionEventArgs e)
        {
            // Uses only the first newly selected index. With nothing selected, the content box is
            // hidden and the pictures are left as they are.
            if (e.NewSelectedIndicies.Length > 0)
            {
                RefundMessage message = e.TableModel.Rows[e.NewSelectedIndicies[0]].Tag as RefundMessage;                
                //显示留言内容
                labContent.Visible = true;
                labContent.Text = message.Content;

                //显示附件
                if (message.PicUrls != null && message.PicUrls.Count > 0)
                {
                    // Old thumbnails are removed first so they do not pile up across selections.
                    pnlPhotos.Controls.Clear();
                    for (int i = 0; i < message.PicUrls.Count; i++)
                    {
                        pnlPhotos.Controls.Add(BuildPicBox(message.PicUrls[i]));
                    }

                    pnlPhotos.Visible = true;
                }
                else
                {
                    pnlPhotos.Visible = false;
                }
            }
            else
            {
                labContent.Visible = false;
            }
        }

        /// <summary>
        /// Builds a 120x120 zoomed thumbnail. LoadAsync fetches the image without blocking the UI
        /// thread.
        /// </summary>
        private PictureBox BuildPicBox(PicUrl picUrl)
        {
            PictureBox pic = new PictureBox();

            pic.Size = new System.Drawing.Size(120, 120);

            pic.Margin = new Padding(10,5,0,5);
            pic.SizeMode = PictureBoxSizeMode.Zoom;

            pic.LoadAsync(picUrl.Url);

            pic.Cursor = System.Windows.Forms.Cursors.Hand;
            pic.Click += new EventHandler(pic_Click);
            // The URL is kept in Tag so pic_Click can open it without a lookup.
            pic.Tag = picUrl.Url;

            return pic;
        }

        private void pic_Click(Object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;

            Utility.OpenWebUrl((string)pic.Tag);
        }
        #endregion

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // Empty input is refused, and focus returns to the text box with its text selected.
            if(txtContent.Text.Length <= 0)
            {
                MessageBox.Show("请输入留言内容");
                this.ActiveControl = txtContent;
                txtContent.SelectAll();                
                return;
            }

            CreateMessage(txtContent.Text);
        }


        #region Create Message

        /// <summary>
        /// Each call builds a new worker and asks any earlier one to cancel. The text travels as
        /// the RunWorkerAsync argument and is read back as e.Argument.
        /// </summary>
        public void CreateMessage(string content)
        {
            if (requestMemoWorker != null)
            {
                requestMemoWorker.CancelAsync();
            }

            Utility.ShowWait(this, null);
            requestMemoWorker = new BackgroundWorker();
            requestMemoWorker.WorkerSupportsCancellation = true;
            requestMemoWorker.DoWork += new DoWorkEventHandler(requestMemoWorker_DoWork);
            requestMemoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMemoWorker_RunWorkerCompleted);
            requestMemoWorker.RunWorkerAsync(content);
        }

        private void requestMemoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RefundMessageAddRequest add = new RefundMessageAddRequest();
            add.RefundId = RefundId;
            add.Content = e.Argument.ToString();
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(SellerNick), Utility.GetTaoBaoAppSecret(SellerNick), Utility.GetSessionKey(SellerNick));
            RefundMessageAddResponse response = client.Request(add);

            e.Result = response;
        }

        private void requestMemoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            Utility.CancelWait(this);
            // A null response means the worker threw or returned something else, and is reported
            // as a busy server. An API error shows its SubErrMsg. Success reloads the thread so
            // the new message appears.
            RefundMessageAddResponse response = e.Error == null ? e.Result as RefundMessageAddResponse : null;
            if (response == null)
            {
                MessageBox.Show("发表留言失败，服务器正忙");
            }
            else if (response.IsError)
            {
                MessageBox.Show("发表留言失败，" + response.SubErrMsg);
            }
            else
            {
                MessageBox.Show("发表留言成功");
                LoadData();
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tbMsg = new XPTable.Models.Table();
            this.tbMsgCols = new XPTable.Models.ColumnModel();
            this.colCreated = new XPTable.Models.TextColumn();
            this.colNick = new XPTable.Models.TextColumn();
            this.colType = new XPTable.Models.TextColumn();
            this.colContent = new XPTable.Models.ImageColumn();
            this.tbMsgRows = new XPTable.Models.TableModel();
            this.pnlPostMessage = new System.Windows.Forms.Panel();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.txtContent = new System.Windows.Forms.TextBox();
            this.pnlPhotos = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labContent = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tbMsg)).BeginInit();
            this.pnlPostMessage.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbMsg
            // 
            this.tbMsg.ColumnModel = this.tbMsgCols;
            this.tbMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbMsg.FullRowSelect = true;
            this.tbMsg.GridLines = XPTable.Models.GridLines.Both;
            this.tbMsg.Location = new System.Drawing.Point(6, 0);
            this.tbMsg.Name = "tbMsg";
            this.tbMsg.NoItemsText = "没有留言";
            this.tbMsg.Size = new System.Drawing.Size(548, 220);
            this.tbMsg.TabIndex = 0;
            this.tbMsg.TableModel = this.tbMsgRows;
            this.tbMsg.Text = "table1";
            // 
            // tbMsgCols
            // 
            this.tbMsgCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colCreated,
            this.colNick,
            this.colType,
            this.colContent});
            this.tbMsgCols.HeaderHeight = 25;
            // 
            // colCreated
            // 
            this.colCreated.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colCreated.Editable = false;
            this.colCreated.Text = "留言时间";
            this.colCreated.Width = 130;
            // 
            // colNick
            // 
            this.colNick.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colNick.Editable = false;
            this.colNick.Text = "留言人";
            this.colNick.Width = 100;
            // 
            // colType
            // 
            this.colType.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colType.Editable = false;
            this.colType.Text = "类型";
            // 
            // colContent
            // 
            this.colContent.Text = "留言内容";
            this.colContent.Width = 512;
            // 
            // tbMsgRows
            // 
            this.tbMsgRows.RowHeight = 30;
            this.tbMsgRows.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.tbMsgRows_SelectionChanged);
            // 
            // pnlPostMessage
            // 
            this.pnlPostMessage.Controls.Add(this.btnSubmit);
            this.pnlPostMessage.Controls.Add(this.txtContent);
            this.pnlPostMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPostMessage.Location = new System.Drawing.Point(0, 0);
            this.pnlPostMessage.Name = "pnlPostMessage";
            this.pnlPostMessage.Size = new System.Drawing.Size(726, 73);
            this.pnlPostMessage.TabIndex = 1;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(605, 12);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(107, 50);
            this.btnSubmit.TabIndex = 1;
            this.btnSubmit.Text = "发表新留言(&A)";
            this.btnSubmit.UseVisualStyleBackColor = false;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // txtContent
            // 
            this.txtContent.Location = new System.Drawing.Point(6, 12);
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.Size = new System.Drawing.Size(593, 50);
            this.txtContent.TabIndex = 0;
            // 
            // pnlPhotos
            // 
            this.pnlPhotos.AutoScroll = true;
            this.pnlPhotos.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlPhotos.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlPhotos.Location = new System.Drawing.Point(560, 73);
            this.pnlPhotos.Name = "pnlPhotos";
            this.pnlPhotos.Size = new System.Drawing.Size(166, 272);
            this.pnlPhotos.TabIndex = 0;
            this.toolTip1.SetToolTip(this.pnlPhotos, "点击看大图");
            this.pnlPhotos.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tbMsg);
            this.panel2.Controls.Add(this.labContent);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 73);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.panel2.Size = new System.Drawing.Size(560, 272);
            this.panel2.TabIndex = 3;
            // 
            // labContent
            // 
            this.labContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labContent.Location = new System.Drawing.Point(6, 220);
            this.labContent.Multiline = true;
            this.labContent.Name = "labContent";
            this.labContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.labContent.Size = new System.Drawing.Size(548, 46);
            this.labContent.TabIndex = 1;
            this.labContent.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "操作提示";
            // 
            // DlgRefundMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(726, 345);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlPhotos);
            this.Controls.Add(this.pnlPostMessage);
            this.MinimizeBox = false;
            this.Name = "DlgRefundMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "退款留言";
            this.Load += new System.EventHandler(this.DlgRefundMessage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbMsg)).EndInit();
            this.pnlPostMessage.ResumeLayout(false);
            this.pnlPostMessage.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        private XPTable.Models.Table tbMsg;
        private XPTable.Models.ColumnModel tbMsgCols;
        private XPTable.Models.TableModel tbMsgRows;
        private System.Windows.Forms.Panel pnlPostMessage;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.FlowLayoutPanel pnlPhotos;
        private System.Windows.Forms.Panel panel2;
        private XPTable.Models.TextColumn colCreated;
        private XPTable.Models.TextColumn colNick;
        private XPTable.Models.TextColumn colType;
        private XPTable.Models.ImageColumn colContent;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox labContent;

        #endregion
    }
}
