/*
 * A WinForms dialog for choosing which carriers get electronic waybill printing, and whether a
 * single shop account applies for all of them. The constructor fills a shop menu from
 * AppCache.TaobaoStatusList. On Load the dialog reads the saved carrier list and a JSON option
 * string from UserSetting, falling back to AppCache system settings, then ticks the matching
 * checkboxes and restores the chosen shop. On OK it rebuilds both values, saves them locally, and
 * pushes each value shorter than 500 characters to the server on a BackgroundWorker. A successful
 * reply replaces the matching cached system setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using System.ComponentModel;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Drawing;
using DrawingPoint = System.Drawing.Point;
using Jayrock.Json;
using System.IO;
using System.Management;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    ///     DlgELogisticsWLB - 物流公司电子面单开通
    /// </summary>
    public class DlgELogisticsWLB : Form
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components;

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpCompany;
        /// <summary>
        /// Every CheckBox inside grpCompany is named "chk" plus a key. That key, not the caption,
        /// is what gets saved and matched on load, so renaming a checkbox changes its stored
        /// identity.
        /// </summary>
        private System.Windows.Forms.CheckBox chkZJS;
        private System.Windows.Forms.CheckBox chkYTO;
        private System.Windows.Forms.CheckBox chkUC;
        private System.Windows.Forms.CheckBox chkSF;
        private System.Windows.Forms.CheckBox chkSTO;
        private System.Windows.Forms.CheckBox chkHTKY;
        private System.Windows.Forms.CheckBox chkTTKDEX;
        private System.Windows.Forms.CheckBox chkZTO;
        private System.Windows.Forms.CheckBox chkEMS;
        private System.Windows.Forms.CheckBox chkPOSTB;
        private System.Windows.Forms.CheckBox chkFAST;
        private System.Windows.Forms.CheckBox chkJDKD;
        private System.Windows.Forms.LinkLabel btnOldSetting;
        /// <summary>
        /// Its Tag holds the nick of the shop picked from contextMenuStrip1, or null for the main
        /// shop. btnOK_Click writes that Tag into the "OtherShop" option.
        /// </summary>
        private System.Windows.Forms.CheckBox chkUniformIdentity;
        private System.Windows.Forms.CheckBox chkCP446881;
        private System.Windows.Forms.CheckBox chkYUNDA;
        private System.Windows.Forms.CheckBox chkLE10576340;
        private System.Windows.Forms.CheckBox chkDBKD;
        /// <summary>
        /// Opens contextMenuStrip1 below itself. SetUniformIdentifyOtherShop moves it so it sits
        /// just right of chkUniformIdentity.
        /// </summary>
        private System.Windows.Forms.LinkLabel btnOtherShop;
        /// <summary>
        /// Holds menuMainShop plus one item per shop added by the constructor. Each shop item has
        /// its nick in both Tag and Text.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuMainShop;
        private System.Windows.Forms.CheckBox chkPOST_5000000007756;
        private System.Windows.Forms.CheckBox chkBESTQJT;
        private System.Windows.Forms.CheckBox chkAne56;
        private System.Windows.Forms.CheckBox chkKYSY;
        private System.Windows.Forms.CheckBox chkSNWL;
        private System.Windows.Forms.CheckBox chkSURE;
        private System.Windows.Forms.CheckBox chkCP468398;
        private System.Windows.Forms.CheckBox chkLE43020550;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.CheckBox chkCN7000001021040;
        private System.Windows.Forms.CheckBox chk3108002701_1011;
        private System.Windows.Forms.CheckBox chkCN7000001017817;
        private System.Windows.Forms.CheckBox chkCN7000001000869;
        private System.Windows.Forms.CheckBox chkHOAU;
        private System.Windows.Forms.CheckBox chk2744832184_543;
        private System.Windows.Forms.CheckBox chkCN7000001009020;
        private System.Windows.Forms.CheckBox chkCP570969;
        private System.Windows.Forms.CheckBox chk2383545689_32;
        private System.Windows.Forms.CheckBox chkXFWL;
        private System.Windows.Forms.CheckBox chkEYB;
        private System.Windows.Forms.CheckBox chkFWSY;
        private System.Windows.Forms.CheckBox chkCP449455;
        private System.Windows.Forms.CheckBox chkCP471906;
        private System.Windows.Forms.CheckBox chkCN7000001028572;
        private System.Windows.Forms.CheckBox chkLE38288910;

        // Fields
        private string wlbELogistics = string.Empty;
        /// <summary>
        /// JSON object text with at least the "UniformIdentity" (bool) and "OtherShop" (nick or
        /// empty) keys. Other keys it already holds are kept when btnOK_Click rewrites it.
        /// </summary>
        private string wlbELogisticsOption = string.Empty;

        // Methods
        public DlgELogisticsWLB()
        {
            this.InitializeComponent();
            // Only statuses with Platform 1 or lower get a menu entry. All entries share
            // menuMainShop_Click, which makes the menu behave like a single choice.
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (status.Platform <= 1)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Checked = false;
                    item.CheckOnClick = true;
                    item.Tag = status.Nick;
                    item.Text = status.Nick;
                    item.Click += new EventHandler(this.menuMainShop_Click);
                    this.contextMenuStrip1.Items.Add(item);
                }
            }
        }

        private void DlgELogisticsWLB_Load(object sender, EventArgs e)
        {
            // Forces the height to 470 at load, overriding the larger client size set in the
            // designer.
            this.Height = 470;
            this.wlbELogistics = UserSetting.WlbELogistics;
            this.wlbELogisticsOption = UserSetting.WlbELogisticsOption;
            // An empty per-user carrier list means nothing was saved locally yet. In that case
            // both values come from the cached system settings instead.
            if (string.IsNullOrEmpty(this.wlbELogistics))
            {
                this.wlbELogistics = AppCache.GetSystemSettingValue("WlbELogistics", string.Empty);
                this.wlbELogisticsOption = AppCache.GetSystemSettingValue("WlbELogisticsOption", string.Empty);
            }

            for (int i = 0; i < this.grpCompany.Controls.Count; i++)
            {
                if (this.grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox checkbox = this.grpCompany.Controls[i] as CheckBox;
                    // Turns for example chkSTO into "STO", the same key btnOK_Click writes, so a
                    // list saved as "STO,YTO," ticks those two boxes.
                    string key = checkbox.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(wlbELogistics, key))
                    {
                        checkbox.Checked = true;
                    }
                }
            }

            // With no option string, chkUniformIdentity and all menu items keep their designer
            // defaults, which leaves them unchecked.
            if (!string.IsNullOrEmpty(this.wlbELogisticsOption))
            {
                Jayrock.Json.JsonObject option = new Jayrock.Json.JsonObject();
                try
                {
                    option.Import(new Jayrock.Json.JsonTextReader(new StringReader(wlbELogisticsOption)));
                    if (option.Contains("UniformIdentity"))
                    {
                        // bool.Parse throws on anything but a boolean literal. The catch below
                        // then logs the exception, and the OtherShop state is left as it was.
                        this.chkUniformIdentity.Checked = bool.Parse(option["UniformIdentity"].ToString());

                        if (option.Contains("OtherShop"))
                        {
                            string value = option["OtherShop"].ToString();
                            // An empty "OtherShop" stands for the main shop, matching what
                            // btnOK_Click writes when chkUniformIdentity.Tag is null.
                            if (string.IsNullOrEmpty(value))
                            {
                                this.menuMainShop.Checked = true;
                            }
                            else
                            {
                                bool existsOtherShop = false;
                                foreach (ToolStripMenuItem menu in this.contextMenuStrip1.Items)
                                {
                                    // menuMainShop has no Tag, so only the shop items added in the
                                    // constructor can match here.
                                    if (value.Equals(menu.Tag))
                                    {
                                        menu.Checked = true;
                                        SetUniformIdentifyOtherShop(menu);
                                        existsOtherShop = true;
                                        break;
                                    }
                                }

                                // The saved shop nick may no longer be in the menu, for example
                                // when that shop's status is gone. In that case the selection
                                // falls back to the main shop.
                                if (!existsOtherShop)
                                {
                                    menuMainShop.Checked = true;
                                }
                            }
                        }
                        else
                        {
                            this.menuMainShop.Checked = true;
                        }
                    }
                    else
                    {
                        // The option string has no "UniformIdentity" key, so no shop is marked as
                        // selected.
                        this.menuMainShop.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // checkData returns true, so the save always proceeds.
            if (this.checkData())
            {
                StringBuilder builder = new StringBuilder();
                List<string> companyList = new List<string>();
                // Keys are appended in grpCompany.Controls order, not screen order, and each key
                // is followed by a comma. With SF and ZTO ticked, for example, this yields
                // "ZTO,SF," or a similar order with a trailing comma.
                for (int i = 0; i < this.grpCompany.Controls.Count; i++)
                {
                    if (this.grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox checkbox = this.grpCompany.Controls[i] as CheckBox;
                        if (checkbox.Checked)
                        {
                            string key = checkbox.Name.Replace("chk", string.Empty);
                            builder.Append(key);
                            builder.Append(",");
                            // The enabled-company list below is built from the checkbox caption
                            // mapped through AppCache.ToStdTopCompanyName, not from the key.
                            string stdName = AppCache.ToStdTopCompanyName(checkbox.Text);
                            companyList.Add(stdName);
                        }
                    }
                }

                // The local copy is always saved. The server copy is updated only when the value
                // is under 500 characters, so longer lists are stored on this machine only.
                UserSetting.WlbELogistics = builder.ToString();
                UserSetting.SaveSettingValue("WlbELogistics", UserSetting.WlbELogistics);
                if (UserSetting.WlbELogistics.Length < 500)
                {
                    SetSetting("WlbELogistics", UserSetting.WlbELogistics);
                }

                //设置是否使用主店账号统一申请菜鸟面单
                Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                try
                {
                    // Starting from the previous JSON keeps any other option keys. If that text
                    // fails to parse, the catch skips both the option save and the company-list
                    // update, although the carrier list has already been saved.
                    if (!string.IsNullOrEmpty(this.wlbELogisticsOption))
                    {
                        json.Import(new Jayrock.Json.JsonTextReader(new StringReader(this.wlbELogisticsOption)));
                    }
                    // Both keys are rewritten on every save, so the Load logic always finds
                    // "OtherShop" next to "UniformIdentity".
                    json.Put("UniformIdentity", this.chkUniformIdentity.Checked);
                    if (chkUniformIdentity.Tag != null)
                    {
                        json.Put("OtherShop", (string)chkUniformIdentity.Tag);
                    }
                    else
                    {
                        json.Put("OtherShop", string.Empty);
                    }
                    UserSetting.WlbELogisticsOption = json.ToString();

                    UserSetting.SaveSettingValue("WlbELogisticsOption", UserSetting.WlbELogisticsOption);
                    if (UserSetting.WlbELogisticsOption.Length < 500)
                    {
                        SetSetting("WlbELogisticsOption", UserSetting.WlbELogisticsOption);
                    }

                    if (companyList.Count > 0)
                    {
                        foreach (string color in companyList)
                        {
                            // 支持多种快递公司
                            if (!UserSetting.EnableLogisticeCompany(color))
                            {
                                // A separator is added only between entries, never at the start.
                                // For example, "A" plus "B" becomes "A,B", while "A," plus "B"
                                // becomes "A,B" without a second comma.
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 && !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                }
                                UserSetting.EnableLogisticeCompanyList += color;
                            }
                        }

                        // The list is written back only when at least one carrier was ticked.
                        // Unticking carriers never removes names from it.
                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList", UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }

                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");

                // Setting DialogResult closes the modal dialog. A server request started above may
                // still be running; its completion handler checks IsDisposed before touching the
                // form.
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool checkData()
        {
            return true;
        }

        /// <summary>
        /// Each call starts its own worker. btnOK_Click can therefore have two requests in flight
        /// at once, each having called ShowWait, with each completion calling CancelWait.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestWorker_RunWorkerCompleted);
            // The key and value travel as a two-element array, which requestWorker_DoWork reads
            // back by position.
            worker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs on a worker thread and must not touch controls. An exception thrown by Post reaches
        /// the completion handler as e.Error rather than crashing the UI.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", "SetSettingValue");
            string[] param = e.Argument as string[];
            values.Add("param1", param[0]);
            values.Add("param2", param[1]);

            ResponseResult result = new ResponseResult();
            // Sends the form fields service, action, param1 (key) and param2 (value) as a UTF-8
            // POST. The reply text and HTTP status are returned together in the ResponseResult.
            result.Text = wc.Post(Utility.GetHttpServerAddress(), values);

            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may already have been closed by OK or Cancel. Returning here avoids using
            // a disposed form, and also skips the cache update.
            if (IsDisposed)
            {
                return;
            }

            // A failed request gives a null result, so neither the error parsing nor the cache
            // update runs.
            ResponseResult result = e.Error == null ? e.Result as ResponseResult : null;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result != null && result.Status.Equals(HttpStatusCode.OK))
            {
                // A null error means the reply body is a system setting in JSON rather than an
                // error object.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    SystemSetting setting = SystemSetting.ParseJSON(result.Text);
                    // The old entry with the same key is removed before the new one is added, so
                    // AppCache keeps one entry per setting key.
                    AppCache.RemoveSystemSetting(setting.SettingKey);
                    AppCache.SystemSettingList.Add(setting);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOldSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // DialogResult is set before the other dialog opens, so this dialog closes once the
            // nested one returns. This link is hidden in the designer.
            this.DialogResult = DialogResult.Cancel;
            DlgELogistics dlg = new DlgELogistics();
            dlg.ShowDialog(this);
        }

        private void btnOtherShop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Control control = sender as Control;
            // The menu is shown first and then moved. Its position is the link's top-left corner
            // in screen coordinates, shifted down by the link's height so the menu appears just
            // below it.
            this.contextMenuStrip1.Show();
            DrawingPoint point = control.PointToScreen(new DrawingPoint());
            this.contextMenuStrip1.Left = point.X;
            this.contextMenuStrip1.Top = point.Y + control.Height;
        }

        /// <summary>
        /// Handles menuMainShop and every shop item. CheckOnClick has already toggled the clicked
        /// item; the loop then unchecks all the others so at most one stays checked.
        /// </summary>
        private void menuMainShop_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            SetUniformIdentifyOtherShop(menu);
            foreach (ToolStripMenuItem item in this.contextMenuStrip1.Items)
            {
                if (item != menu)
                {
                    item.Checked = false;
                }
            }
        }

        private void SetUniformIdentifyOtherShop(ToolStripMenuItem menu)
        {
            // Checks by control name because menuMainShop has no Tag to compare.
            if ("menuMainShop".Equals(menu.Name))
            {
                this.chkUniformIdentity.Text = "使用主店账号统一申请面单";
            }
            else
            {
                this.chkUniformIdentity.Text = "使用“" + menu.Tag + "”统一申请面单";
            }

            // chkUniformIdentity is AutoSize, so its width follows the new text. Moving the link
            // to its right edge keeps the two from overlapping.
            this.btnOtherShop.Left = this.chkUniformIdentity.Left + this.chkUniformIdentity.Width;
            // Stores null for the main shop and the nick for any other. This value is what
            // btnOK_Click saves as "OtherShop".
            this.chkUniformIdentity.Tag = menu.Tag;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns contextMenuStrip1, so disposing it also releases that menu along
            // with the menu items added in the constructor.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkCN7000001028572 = new System.Windows.Forms.CheckBox();
            this.chkCP471906 = new System.Windows.Forms.CheckBox();
            this.chkLE10576340 = new System.Windows.Forms.CheckBox();
            this.chkCP449455 = new System.Windows.Forms.CheckBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkCP446881 = new System.Windows.Forms.CheckBox();
            this.chkJDKD = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkLE43020550 = new System.Windows.Forms.CheckBox();
            this.chkCP468398 = new System.Windows.Forms.CheckBox();
            this.chk2383545689_32 = new System.Windows.Forms.CheckBox();
            this.chkCP570969 = new System.Windows.Forms.CheckBox();
            this.chkFWSY = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkKYSY = new System.Windows.Forms.CheckBox();
            this.chkSURE = new System.Windows.Forms.CheckBox();
            this.chkSNWL = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkPOST_5000000007756 = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chkCN7000001021040 = new System.Windows.Forms.CheckBox();
            this.chk3108002701_1011 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001000869 = new System.Windows.Forms.CheckBox();
            this.chkHOAU = new System.Windows.Forms.CheckBox();
            this.chk2744832184_543 = new System.Windows.Forms.CheckBox();
            this.chkLE38288910 = new System.Windows.Forms.CheckBox();
            this.chkXFWL = new System.Windows.Forms.CheckBox();
            this.chkCN7000001009020 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001017817 = new System.Windows.Forms.CheckBox();
            this.chkBESTQJT = new System.Windows.Forms.CheckBox();
            this.chkHTKY = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkTTKDEX = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.btnOldSetting = new System.Windows.Forms.LinkLabel();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.btnOtherShop = new System.Windows.Forms.LinkLabel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuMainShop = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpCompany.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 659);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(628, 122);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(111, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(406, 102);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 18);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(167, 66);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(221, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(167, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpCompany
            // 
            this.grpCompany.Controls.Add(this.chkCN7000001028572);
            this.grpCompany.Controls.Add(this.chkCP471906);
            this.grpCompany.Controls.Add(this.chkLE10576340);
            this.grpCompany.Controls.Add(this.chkCP449455);
            this.grpCompany.Controls.Add(this.pnlLine);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkCP446881);
            this.grpCompany.Controls.Add(this.chkJDKD);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkLE43020550);
            this.grpCompany.Controls.Add(this.chkCP468398);
            this.grpCompany.Controls.Add(this.chk2383545689_32);
            this.grpCompany.Controls.Add(this.chkCP570969);
            this.grpCompany.Controls.Add(this.chkFWSY);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkKYSY);
            this.grpCompany.Controls.Add(this.chkSURE);
            this.grpCompany.Controls.Add(this.chkSNWL);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkPOST_5000000007756);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chkCN7000001021040);
            this.grpCompany.Controls.Add(this.chk3108002701_1011);
            this.grpCompany.Controls.Add(this.chkCN7000001000869);
            this.grpCompany.Controls.Add(this.chkHOAU);
            this.grpCompany.Controls.Add(this.chk2744832184_543);
            this.grpCompany.Controls.Add(this.chkLE38288910);
            this.grpCompany.Controls.Add(this.chkXFWL);
            this.grpCompany.Controls.Add(this.chkCN7000001009020);
            this.grpCompany.Controls.Add(this.chkCN7000001017817);
            this.grpCompany.Controls.Add(this.chkBESTQJT);
            this.grpCompany.Controls.Add(this.chkHTKY);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkTTKDEX);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(20, 19);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Size = new System.Drawing.Size(618, 588);
            this.grpCompany.TabIndex = 6;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkCN7000001028572
            // 
            this.chkCN7000001028572.AutoSize = true;
            this.chkCN7000001028572.Location = new System.Drawing.Point(442, 514);
            this.chkCN7000001028572.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001028572.Name = "chkCN7000001028572";
            this.chkCN7000001028572.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001028572.TabIndex = 5;
            this.chkCN7000001028572.Text = "速腾快递";
            this.chkCN7000001028572.UseVisualStyleBackColor = true;
            // 
            // chkCP471906
            // 
            this.chkCP471906.AutoSize = true;
            this.chkCP471906.Location = new System.Drawing.Point(222, 514);
            this.chkCP471906.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP471906.Name = "chkCP471906";
            this.chkCP471906.Size = new System.Drawing.Size(120, 25);
            this.chkCP471906.TabIndex = 4;
            this.chkCP471906.Text = "顺心捷达";
            this.chkCP471906.UseVisualStyleBackColor = true;
            // 
            // chkLE10576340
            // 
            this.chkLE10576340.AutoSize = true;
            this.chkLE10576340.Location = new System.Drawing.Point(442, 350);
            this.chkLE10576340.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE10576340.Name = "chkLE10576340";
            this.chkLE10576340.Size = new System.Drawing.Size(120, 25);
            this.chkLE10576340.TabIndex = 0;
            this.chkLE10576340.Text = "菜鸟裹裹";
            this.chkLE10576340.UseVisualStyleBackColor = true;
            // 
            // chkCP449455
            // 
            this.chkCP449455.AutoSize = true;
            this.chkCP449455.Location = new System.Drawing.Point(442, 312);
            this.chkCP449455.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP449455.Name = "chkCP449455";
            this.chkCP449455.Size = new System.Drawing.Size(120, 25);
            this.chkCP449455.TabIndex = 3;
            this.chkCP449455.Text = "京广速递";
            this.chkCP449455.UseVisualStyleBackColor = true;
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLine.Location = new System.Drawing.Point(20, 390);
            this.pnlLine.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlLine.Name = "pnlLine";
            this.pnlLine.Size = new System.Drawing.Size(578, 2);
            this.pnlLine.TabIndex = 2;
            // 
            // chkYUNDA
            // 
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(222, 196);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(120, 25);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkCP446881
            // 
            this.chkCP446881.AutoSize = true;
            this.chkCP446881.Location = new System.Drawing.Point(26, 196);
            this.chkCP446881.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP446881.Name = "chkCP446881";
            this.chkCP446881.Size = new System.Drawing.Size(141, 25);
            this.chkCP446881.TabIndex = 1;
            this.chkCP446881.Text = "平安达腾飞";
            this.chkCP446881.UseVisualStyleBackColor = true;
            // 
            // chkJDKD
            // 
            this.chkJDKD.AutoSize = true;
            this.chkJDKD.Location = new System.Drawing.Point(222, 159);
            this.chkJDKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkJDKD.Name = "chkJDKD";
            this.chkJDKD.Size = new System.Drawing.Size(120, 25);
            this.chkJDKD.TabIndex = 0;
            this.chkJDKD.Text = "京东快递";
            this.chkJDKD.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(442, 82);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(69, 25);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkLE43020550
            // 
            this.chkLE43020550.AutoSize = true;
            this.chkLE43020550.Location = new System.Drawing.Point(442, 234);
            this.chkLE43020550.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE43020550.Name = "chkLE43020550";
            this.chkLE43020550.Size = new System.Drawing.Size(120, 25);
            this.chkLE43020550.TabIndex = 0;
            this.chkLE43020550.Text = "笨鸟速运";
            this.chkLE43020550.UseVisualStyleBackColor = true;
            // 
            // chkCP468398
            // 
            this.chkCP468398.AutoSize = true;
            this.chkCP468398.Location = new System.Drawing.Point(222, 273);
            this.chkCP468398.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP468398.Name = "chkCP468398";
            this.chkCP468398.Size = new System.Drawing.Size(141, 25);
            this.chkCP468398.TabIndex = 0;
            this.chkCP468398.Text = "承诺达特快";
            this.chkCP468398.UseVisualStyleBackColor = true;
            // 
            // chk2383545689_32
            // 
            this.chk2383545689_32.AutoSize = true;
            this.chk2383545689_32.Location = new System.Drawing.Point(442, 273);
            this.chk2383545689_32.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2383545689_32.Name = "chk2383545689_32";
            this.chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            this.chk2383545689_32.TabIndex = 0;
            this.chk2383545689_32.Text = "九曳鲜配";
            this.chk2383545689_32.UseVisualStyleBackColor = true;
            // 
            // chkCP570969
            // 
            this.chkCP570969.AutoSize = true;
            this.chkCP570969.Location = new System.Drawing.Point(222, 312);
            this.chkCP570969.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP570969.Name = "chkCP570969";
            this.chkCP570969.Size = new System.Drawing.Size(120, 25);
            this.chkCP570969.TabIndex = 0;
            this.chkCP570969.Text = "丹鸟快递";
            this.chkCP570969.UseVisualStyleBackColor = true;
            // 
            // chkFWSY
            // 
            this.chkFWSY.AutoSize = true;
            this.chkFWSY.Location = new System.Drawing.Point(222, 350);
            this.chkFWSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFWSY.Name = "chkFWSY";
            this.chkFWSY.Size = new System.Drawing.Size(120, 25);
            this.chkFWSY.TabIndex = 0;
            this.chkFWSY.Text = "丰网速运";
            this.chkFWSY.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(26, 350);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(162, 25);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "邮政电商标快";
            this.chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkKYSY
            // 
            this.chkKYSY.AutoSize = true;
            this.chkKYSY.Location = new System.Drawing.Point(26, 312);
            this.chkKYSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkKYSY.Name = "chkKYSY";
            this.chkKYSY.Size = new System.Drawing.Size(120, 25);
            this.chkKYSY.TabIndex = 0;
            this.chkKYSY.Text = "跨越速运";
            this.chkKYSY.UseVisualStyleBackColor = true;
            // 
            // chkSURE
            // 
            this.chkSURE.AutoSize = true;
            this.chkSURE.Location = new System.Drawing.Point(442, 441);
            this.chkSURE.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSURE.Name = "chkSURE";
            this.chkSURE.Size = new System.Drawing.Size(120, 25);
            this.chkSURE.TabIndex = 0;
            this.chkSURE.Text = "速尔快运";
            this.chkSURE.UseVisualStyleBackColor = true;
            // 
            // chkSNWL
            // 
            this.chkSNWL.AutoSize = true;
            this.chkSNWL.Location = new System.Drawing.Point(222, 234);
            this.chkSNWL.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSNWL.Name = "chkSNWL";
            this.chkSNWL.Size = new System.Drawing.Size(120, 25);
            this.chkSNWL.TabIndex = 0;
            this.chkSNWL.Text = "苏宁快递";
            this.chkSNWL.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            this.chkAne56.AutoSize = true;
            this.chkAne56.Location = new System.Drawing.Point(26, 273);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(120, 25);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkPOST_5000000007756
            // 
            this.chkPOST_5000000007756.AutoSize = true;
            this.chkPOST_5000000007756.Location = new System.Drawing.Point(442, 196);
            this.chkPOST_5000000007756.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOST_5000000007756.Name = "chkPOST_5000000007756";
            this.chkPOST_5000000007756.Size = new System.Drawing.Size(120, 25);
            this.chkPOST_5000000007756.TabIndex = 0;
            this.chkPOST_5000000007756.Text = "邮政标快";
            this.chkPOST_5000000007756.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(222, 121);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(162, 25);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政包裹快递";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            this.chkFAST.AutoSize = true;
            this.chkFAST.Location = new System.Drawing.Point(26, 159);
            this.chkFAST.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFAST.Name = "chkFAST";
            this.chkFAST.Size = new System.Drawing.Size(120, 25);
            this.chkFAST.TabIndex = 0;
            this.chkFAST.Text = "快捷快递";
            this.chkFAST.UseVisualStyleBackColor = true;
            // 
            // chkSTO
            // 
            this.chkSTO.AutoSize = true;
            this.chkSTO.Location = new System.Drawing.Point(26, 44);
            this.chkSTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSTO.Name = "chkSTO";
            this.chkSTO.Size = new System.Drawing.Size(120, 25);
            this.chkSTO.TabIndex = 0;
            this.chkSTO.Tag = "";
            this.chkSTO.Text = "申通快递";
            this.chkSTO.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001021040
            // 
            this.chkCN7000001021040.AutoSize = true;
            this.chkCN7000001021040.Location = new System.Drawing.Point(442, 402);
            this.chkCN7000001021040.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001021040.Name = "chkCN7000001021040";
            this.chkCN7000001021040.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001021040.TabIndex = 0;
            this.chkCN7000001021040.Text = "韵达快运";
            this.chkCN7000001021040.UseVisualStyleBackColor = true;
            // 
            // chk3108002701_1011
            // 
            this.chk3108002701_1011.AutoSize = true;
            this.chk3108002701_1011.Location = new System.Drawing.Point(222, 402);
            this.chk3108002701_1011.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk3108002701_1011.Name = "chk3108002701_1011";
            this.chk3108002701_1011.Size = new System.Drawing.Size(120, 25);
            this.chk3108002701_1011.TabIndex = 0;
            this.chk3108002701_1011.Text = "中通快运";
            this.chk3108002701_1011.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001000869
            // 
            this.chkCN7000001000869.AutoSize = true;
            this.chkCN7000001000869.Location = new System.Drawing.Point(222, 441);
            this.chkCN7000001000869.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001000869.Name = "chkCN7000001000869";
            this.chkCN7000001000869.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001000869.TabIndex = 0;
            this.chkCN7000001000869.Text = "安能快运";
            this.chkCN7000001000869.UseVisualStyleBackColor = true;
            // 
            // chkHOAU
            // 
            this.chkHOAU.AutoSize = true;
            this.chkHOAU.Location = new System.Drawing.Point(442, 480);
            this.chkHOAU.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHOAU.Name = "chkHOAU";
            this.chkHOAU.Size = new System.Drawing.Size(120, 25);
            this.chkHOAU.TabIndex = 0;
            this.chkHOAU.Text = "天地华宇";
            this.chkHOAU.UseVisualStyleBackColor = true;
            // 
            // chk2744832184_543
            // 
            this.chk2744832184_543.AutoSize = true;
            this.chk2744832184_543.Location = new System.Drawing.Point(222, 480);
            this.chk2744832184_543.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2744832184_543.Name = "chk2744832184_543";
            this.chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            this.chk2744832184_543.TabIndex = 0;
            this.chk2744832184_543.Text = "壹米滴答";
            this.chk2744832184_543.UseVisualStyleBackColor = true;
            // 
            // chkLE38288910
            // 
            this.chkLE38288910.AutoSize = true;
            this.chkLE38288910.Location = new System.Drawing.Point(23, 549);
            this.chkLE38288910.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE38288910.Name = "chkLE38288910";
            this.chkLE38288910.Size = new System.Drawing.Size(120, 25);
            this.chkLE38288910.TabIndex = 0;
            this.chkLE38288910.Text = "京东快运";
            this.chkLE38288910.UseVisualStyleBackColor = true;
            // 
            // chkXFWL
            // 
            this.chkXFWL.AutoSize = true;
            this.chkXFWL.Location = new System.Drawing.Point(23, 514);
            this.chkXFWL.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkXFWL.Name = "chkXFWL";
            this.chkXFWL.Size = new System.Drawing.Size(120, 25);
            this.chkXFWL.TabIndex = 0;
            this.chkXFWL.Text = "信丰物流";
            this.chkXFWL.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001009020
            // 
            this.chkCN7000001009020.AutoSize = true;
            this.chkCN7000001009020.Location = new System.Drawing.Point(26, 480);
            this.chkCN7000001009020.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001009020.Name = "chkCN7000001009020";
            this.chkCN7000001009020.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001009020.TabIndex = 0;
            this.chkCN7000001009020.Text = "德邦快运";
            this.chkCN7000001009020.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001017817
            // 
            this.chkCN7000001017817.AutoSize = true;
            this.chkCN7000001017817.Location = new System.Drawing.Point(26, 441);
            this.chkCN7000001017817.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001017817.Name = "chkCN7000001017817";
            this.chkCN7000001017817.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001017817.TabIndex = 0;
            this.chkCN7000001017817.Text = "申通快运";
            this.chkCN7000001017817.UseVisualStyleBackColor = true;
            // 
            // chkBESTQJT
            // 
            this.chkBESTQJT.AutoSize = true;
            this.chkBESTQJT.Location = new System.Drawing.Point(26, 402);
            this.chkBESTQJT.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkBESTQJT.Name = "chkBESTQJT";
            this.chkBESTQJT.Size = new System.Drawing.Size(120, 25);
            this.chkBESTQJT.TabIndex = 0;
            this.chkBESTQJT.Text = "百世快运";
            this.chkBESTQJT.UseVisualStyleBackColor = true;
            // 
            // chkHTKY
            // 
            this.chkHTKY.AutoSize = true;
            this.chkHTKY.Location = new System.Drawing.Point(222, 82);
            this.chkHTKY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHTKY.Name = "chkHTKY";
            this.chkHTKY.Size = new System.Drawing.Size(184, 25);
            this.chkHTKY.TabIndex = 0;
            this.chkHTKY.Text = "极兔(菜鸟)快递";
            this.chkHTKY.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(26, 234);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(120, 25);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
            // 
            // chkTTKDEX
            // 
            this.chkTTKDEX.AutoSize = true;
            this.chkTTKDEX.Location = new System.Drawing.Point(442, 159);
            this.chkTTKDEX.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkTTKDEX.Name = "chkTTKDEX";
            this.chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            this.chkTTKDEX.TabIndex = 0;
            this.chkTTKDEX.Text = "天天快递";
            this.chkTTKDEX.UseVisualStyleBackColor = true;
            // 
            // chkZTO
            // 
            this.chkZTO.AutoSize = true;
            this.chkZTO.Location = new System.Drawing.Point(442, 44);
            this.chkZTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZTO.Name = "chkZTO";
            this.chkZTO.Size = new System.Drawing.Size(120, 25);
            this.chkZTO.TabIndex = 0;
            this.chkZTO.Text = "中通快递";
            this.chkZTO.UseVisualStyleBackColor = true;
            // 
            // chkUC
            // 
            this.chkUC.AutoSize = true;
            this.chkUC.Location = new System.Drawing.Point(26, 121);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(120, 25);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(26, 82);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(120, 25);
            this.chkSF.TabIndex = 0;
            this.chkSF.Tag = "";
            this.chkSF.Text = "顺丰速运";
            this.chkSF.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(442, 121);
            this.chkZJS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZJS.Name = "chkZJS";
            this.chkZJS.Size = new System.Drawing.Size(99, 25);
            this.chkZJS.TabIndex = 0;
            this.chkZJS.Text = "宅急送";
            this.chkZJS.UseVisualStyleBackColor = true;
            // 
            // chkYTO
            // 
            this.chkYTO.AutoSize = true;
            this.chkYTO.Location = new System.Drawing.Point(222, 44);
            this.chkYTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYTO.Name = "chkYTO";
            this.chkYTO.Size = new System.Drawing.Size(120, 25);
            this.chkYTO.TabIndex = 0;
            this.chkYTO.Text = "圆通速递";
            this.chkYTO.UseVisualStyleBackColor = true;
            // 
            // btnOldSetting
            // 
            this.btnOldSetting.AutoSize = true;
            this.btnOldSetting.Location = new System.Drawing.Point(400, 618);
            this.btnOldSetting.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnOldSetting.Name = "btnOldSetting";
            this.btnOldSetting.Size = new System.Drawing.Size(241, 21);
            this.btnOldSetting.TabIndex = 1;
            this.btnOldSetting.TabStop = true;
            this.btnOldSetting.Text = "切换非菜鸟电子面单配置";
            this.btnOldSetting.Visible = false;
            this.btnOldSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnOldSetting_LinkClicked);
            // 
            // chkUniformIdentity
            // 
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(28, 616);
            this.chkUniformIdentity.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUniformIdentity.Name = "chkUniformIdentity";
            this.chkUniformIdentity.Size = new System.Drawing.Size(300, 25);
            this.chkUniformIdentity.TabIndex = 0;
            this.chkUniformIdentity.Text = "使用主店账号统一申请面单";
            this.chkUniformIdentity.UseVisualStyleBackColor = true;
            // 
            // btnOtherShop
            // 
            this.btnOtherShop.AutoSize = true;
            this.btnOtherShop.Location = new System.Drawing.Point(352, 618);
            this.btnOtherShop.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnOtherShop.Name = "btnOtherShop";
            this.btnOtherShop.Size = new System.Drawing.Size(95, 21);
            this.btnOtherShop.TabIndex = 1;
            this.btnOtherShop.TabStop = true;
            this.btnOtherShop.Text = "(其他店)";
            this.btnOtherShop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnOtherShop_LinkClicked);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMainShop});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(127, 36);
            // 
            // menuMainShop
            // 
            this.menuMainShop.CheckOnClick = true;
            this.menuMainShop.Name = "menuMainShop";
            this.menuMainShop.Size = new System.Drawing.Size(126, 32);
            this.menuMainShop.Text = "主店";
            this.menuMainShop.Click += new System.EventHandler(this.menuMainShop_Click);
            // 
            // DlgELogisticsWLB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(658, 795);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.btnOldSetting);
            this.Controls.Add(this.btnOtherShop);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.grpCompany);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgELogisticsWLB";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "淘宝菜鸟电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogisticsWLB_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
