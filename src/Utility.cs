/*
 * Static helpers shared across the Windows client: form overlays for waiting and progress, parsing
 * of server error replies (including forced logout and expiry), expansion of a product's selected
 * sale options into every combination, permission and system-setting lookups, per-shop session-key
 * checks with authorization dialogs, and assorted encryption, parsing, logging, file and
 * user-setting calls. Shared state sits in static fields: HttpServerAddress and the API and RDS
 * addresses derived from it, Ticket, the forcedExist guard, the session-key result dictionary and
 * the warning-province map. Server calls post form fields to GetHttpServerAddress() and pass the
 * reply through ParseError, where null means the text is not an error object. Sale options flow
 * from product XML through ParseSalePropsXml and ParseSaleProps into SalePropsValidOptions, which
 * TileSaleProps expands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using System.Reflection;
using System.Web;
using System.Diagnostics;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.WinForms.MyControl;

using Jayrock.Json;

using Jayrock.Json.Conversion;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Trans;

using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Components.Enumerations;
using System.Runtime.InteropServices;
using ZedGraph;
using Top.Api.Response;
using Jd.Api;
using Jd.Api.Request;
using Jd.Api.Response;
using System.Security.Authentication;
using System.Linq;
using Top.Api.Util;

using Message = System.Collections.Generic.Dictionary<string, object>;

using System.Runtime.CompilerServices;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Every member is static, so the class is used only through its name and all state lives in
    /// the static fields below.
    /// </summary>
    class Utility
    {
        public static bool DEBUG = false;
        /// <summary>
        /// When non-null it replaces the configured server address in GetHttpServerAddress;
        /// ApiServerAddress and RdsServerAddress read this field directly and do not use the
        /// settings fallback.
        /// </summary>
        public static string HttpServerAddress = null;

        /// <summary>
        /// The logged-in user; CheckOperation reads its OperationIds, and ParseError sets it to
        /// null when it handles forced-logout code 15.
        /// </summary>
        public static Users Ticket = null;

        /// <summary>
        /// Set the first time code 15 is handled, so further error replies that arrive before the
        /// restart do not show the dialog or restart again; nothing in this class resets it.
        /// </summary>
        private static bool forcedExist = false;

        /// <summary>
        /// DES key and IV texts from resources; DESEncrypt and DESDecrypt use their UTF-8 bytes, so
        /// each must encode to the 8 bytes that DES requires.
        /// </summary>
        private static string iv = Properties.Resources.DES_IV;
        private static string key = Properties.Resources.DES_KEY;

        /// <summary>
        /// Win32 ShellExecute, called by OpenWebUrl with SW_SHOWNORMAL from the enum below; it
        /// reports failure through its return value rather than by throwing.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        // <summary>显示状态
        public enum ShowWindowCommands
        {
            //// <summary>隐藏窗口并激活其他窗口
            SW_HIDE = 0,

            //// <summary>激活并显示一个窗口。如果窗口被最小化或最大化，系统将其恢复到原来的尺寸和大小。应用程序在第一次显示窗口的时候应该指定此标志
            SW_SHOWNORMAL = 1,

            //// <summary>激活并显示一个窗口
            SW_NORMAL = 1,

            //// <summary>激活窗口并将其最小化
            SW_SHOWMINIMIZED = 2,

            //// <summary>激活窗口并将其最大化
            SW_SHOWMAXIMIZED = 3,

            //// <summary>最大化指定的窗口
            SW_MAXIMIZE = 3,

            //// <summary>以窗口最近一次的大小和状态显示窗口。激活窗口仍然维持激活状态
            SW_SHOWNOACTIVATE = 4,

            //// <summary>以窗口原来的状态激活并显示窗口
            SW_SHOW = 5,

            //// <summary>最小化指定的窗口并且激活在Z序中的下一个顶层窗口
            SW_MINIMIZE = 6,

            //// <summary>窗口最小化，激活窗口仍然维持激活状态
            SW_SHOWMINNOACTIVE = 7,

            //// <summary>以窗口最近一次的大小和状态显示窗口。激活窗口仍然维持激活状态
            SW_SHOWNA = 8,

            //// <summary>激活并显示窗口。如果窗口最小化或最大化，则系统将窗口恢复到原来的尺寸和大小。应用程序在恢复一个最小化窗口时，应指定这个标志
            SW_RESTORE = 9,

            //// <summary>依据在STARTUPINFO结构中指定的SW_FLAG标志设定显示状态，STARTUPINFO 结构是由启动应用程序的程序传递给CreateProcess函数的
            SW_SHOWDEFAULT = 10,

            //// <summary>最大显示状态
            SW_MAX = 10
        }

        //使窗口成为Activate并最大化显示：
        [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        //封装等待界面
        public static void ShowWait(Control form, string message = null)
        {
            // One mask per container: it is found again by the name "waitPanel", so CancelWait
            // only hides it and the next call reuses the same control instead of adding another.
            OpaqueMaskLayer mask = null;
            if (!form.Controls.ContainsKey("waitPanel"))
            {
                mask = new OpaqueMaskLayer(125, null);
                mask.Name = "waitPanel";
                form.Controls.Add(mask);
                // Index 0 in the child collection is the top of the z-order, so the mask covers
                // every control already on the container.
                form.Controls.SetChildIndex(mask, 0);
                // Anchoring to all four sides keeps the mask covering the container through later
                // resizes; its starting size is the container's outer Size.
                mask.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                mask.Size = form.Size;
                mask.Location = new Point(0, 0);
                mask.BackColor = Color.White;
            }
            else
            {
                // The reuse path only shows and re-enables the mask; size and position set when it
                // was created are kept.
                mask = form.Controls["waitPanel"] as OpaqueMaskLayer;
                mask.Visible = true;
                mask.Enabled = true;
            }
        }

        public static void CancelWait(Control form)
        {
            // The mask is hidden and disabled rather than removed so ShowWait can reuse it; a
            // container that never showed the mask is left as it is.
            if (form.Controls.ContainsKey("waitPanel"))
            {
                OpaqueMaskLayer panel = form.Controls["waitPanel"] as OpaqueMaskLayer;
                panel.Visible = false;
                panel.Enabled = false;
            }
        }

        #region 进度条
        public static void ShowProgressBar(Control form, Int32 max, string message)
        {
            // Same create-once pattern under the name "progressBar1": the panel is centered only
            // when it is created, and a reused panel is reset to progress 0 before the new Max and
            // text are applied.
            ProgressPanel newPanel = null;
            if (!form.Controls.ContainsKey("progressBar1"))
            {
                newPanel = new ProgressPanel();
                newPanel.Name = "progressBar1";
                form.Controls.Add(newPanel);
                form.Controls.SetChildIndex(newPanel, 0);
                // Centering example: a container 800 wide and a panel 300 wide give Left = (800 -
                // 300) / 2 = 250.
                newPanel.Left = (form.Width - newPanel.Width) / 2;
                newPanel.Top = (form.Height - newPanel.Height) / 2;
            }
            else
            {
                newPanel = form.Controls["progressBar1"] as ProgressPanel;
                newPanel.Progress = 0;
                newPanel.Visible = true;
            }
            newPanel.Max = max;
            newPanel.StatusText = message;
        }

        public static void SetProgressBar(Control form, Int32 progress, string message)
        {
            // Nothing happens when the panel was never created or is hidden, so updates after
            // CancelProgressBar are ignored.
            ProgressPanel panel = form.Controls["progressBar1"] as ProgressPanel;
            if (panel != null && panel.Visible)
            {
                // Progress is clamped into 0..Max; with Max 100, a value of 130 becomes 100 and -5
                // becomes 0.
                if (progress < 0)
                {
                    progress = 0;
                }
                if (progress > panel.Max) {
                    progress = panel.Max;
                }
                panel.Progress = progress;
                panel.StatusText = message;
                // Refresh repaints at once, so the bar moves even while the UI thread is busy in
                // the caller's loop.
                panel.Refresh();
            }
        }

        public static void SetProgressBar(Control form, Int32 progress, Int32 max, string message)
        {
            ProgressPanel panel = form.Controls["progressBar1"] as ProgressPanel;
            if (panel != null && panel.Visible)
            {
                // Max is replaced before the clamp, so the clamp uses the new maximum; unlike the
                // overload above this one does not call Refresh.
                panel.Max = max;
                if (progress < 0)
                {
                    progress = 0;
                }
                if (progress > panel.Max) {
                    progress = panel.Max;
                }
                panel.Progress = progress;
                panel.StatusText = message;
            }
        }

        public static void CancelProgressBar(Control form)
        {
            // Only hides the panel; ShowProgressBar makes the same control visible again.
            if (form.Controls["progressBar1"] != null)
            {
                form.Controls["progressBar1"].Visible = false;
            }
        }
        #endregion

        #region 错误解析
        public static string GetHttpServerAddress()
        {
            // The runtime override wins; without one the address comes from application settings.
            if (HttpServerAddress == null)
            {
                return Properties.Settings.Default.HttpServerAddress;
            }
            else
            {
                return HttpServerAddress;
            }
        }

        // APIHTTP地址
        private static string apiServerAddress = null;
        public static string ApiServerAddress
        {
            get {
                // Derived once on first read and cached; the setter replaces it, and assigning
                // null or empty makes the next read derive it again.
                if (string.IsNullOrEmpty(apiServerAddress))
                {
                    // Reads the HttpServerAddress field itself, so that field has to be assigned
                    // before the first read. A localhost server is sent to a fixed proxy address;
                    // any other address keeps its path and swaps the do.aspx page for
                    // apiproxy.aspx.
                    if (HttpServerAddress.IndexOf("http://localhost") >= 0)
                    {
                        apiServerAddress = "http://203.0.113.10/apiproxy.aspx";
                    }
                    else
                    {
                        apiServerAddress = HttpServerAddress.Replace("do.aspx", "apiproxy.aspx");
                    }
                }
                return apiServerAddress;
            }
            set
            {
                apiServerAddress = value;
            }
        }

        // RDS地址
        private static string rdsServerAddress = null;
        public static string RdsServerAddress
        {
            get
            {
                if (string.IsNullOrEmpty(rdsServerAddress))
                {
                    // Removing "/do.aspx" leaves the server's base path, so an address ending in
                    // /app/do.aspx becomes one ending in /app; like ApiServerAddress it is cached
                    // after the first read.
                    rdsServerAddress = HttpServerAddress.Replace("/do.aspx", string.Empty);
                }
                return rdsServerAddress;
            }
            set
            {
                rdsServerAddress = value;
            }
        }

        public static string HelpPortal
        {
            get
            {
                // Unlike the two properties above this goes through GetHttpServerAddress, so the
                // settings fallback applies, and it is rebuilt on every read.
                return GetHttpServerAddress().Replace("do.aspx","help/");
            }
        }

        public static ResponseError ParseError(HttpStatusCode status)
        {
            ResponseError error = new ResponseError();
            // Error holds the numeric status as text, e.g. RequestTimeout gives "408".
            error.Error = ((int)status).ToString();
            switch (status)
            {
                case HttpStatusCode.BadRequest:
                    error.Message = "无法连接网络";
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    error.Message = "服务执行错误，请与管理员联系";
                    break;
                case HttpStatusCode.RequestTimeout:
                    error.Message = "连接超时，请重试";
                    break;
                case HttpStatusCode.InternalServerError:
                    error.Message = "服务器繁忙，请稍后重试";
                    break;
                default:
                    // Statuses without a mapped message use the enum name, e.g. NotFound.
                    error.Message = status.ToString();
                    break;
            }

            return error;
        }

        public static ResponseError ParseError(string text)
        {
            // Only text that, after trimming, starts as a JSON object whose first key is Error
            // counts as an error; any other reply returns null, which the user-setting calls below
            // treat as a normal result.
            if (text.Trim().StartsWith("{\"Error\":"))
            {
                //Error: 用户操作错误(10-用户名密码错误,11-用户未登录,12-用户已失效/15-重登录操作,13-无有效会话,14-模块操作权限[无],15-强制退出,16-网络未连接,20-操作失败,21-系统过期);
                //     系统异常(30-数据库异常,31-TOP异常,32-京东异常,33-淘宝接口请求超时,34-京东接口请求超时,40-系统错误,41-服务器数据错误,42-网络连接错误[客户端],43-未知系统错误,44-网络请求超时);
                //     数据错误(50-数据库错误,51-缺少参数/无效参数,52-参数不允许编辑,53-单据不完整,54-部分商品没有相关仓库商品记录,55-系统参数错误);
                //     平台错误(60-平台错误)

                ResponseError resError = null;
                try
                {
                    // Malformed JSON is logged and turned into code 40 with the raw text as the
                    // message, so the caller still receives an error object.
                    resError = Newtonsoft.Json.JsonConvert.DeserializeObject(text, typeof(ResponseError)) as ResponseError;
                }
                catch (Newtonsoft.Json.JsonReaderException jre)
                {
                    LogErr(jre.ToString());
                    resError = new ResponseError();
                    resError.Error = "40";
                    resError.Message = text;
                }

                // Code 15: the first time, the message is shown, the cache and Ticket are cleared
                // and the application restarts. Message is set to null so a caller that passes the
                // result on to ShowError shows nothing a second time.
                if (resError.Error.Equals("15"))
                {
                    if (!forcedExist)
                    {
                        forcedExist = true;
                        ShowError(resError);
                        AppCache.Clear();
                        Ticket = null;
                        resError.Message = null;
                        Application.Restart();
                    }
                }
                else if (resError.Error.Equals("21"))
                {
                    //显示订购授权码界面
                    if (Properties.Settings.Default.TopOnlineApp){
                        // Code 21: an online-app build shows the payment dialog marked as a
                        // timeout, any other build a plain warning box; both then null the message
                        // and exit.
                        new DlgToPay(){
                            Message=resError.Message,
                            IsTimeout =true,
                            IsOnlineApp = Properties.Settings.Default.TopOnlineApp
                        }.ShowDialog();
                    }else{
                        ShowError(resError);
                    }


                    resError.Message = null;
                    // Exit is requested only after the modal dialog has closed, and the error
                    // object is still returned to the caller.
                    System.Windows.Forms.Application.Exit();
                }
                return resError;
            }
            else
            {
                return null;
            }
        }

        public static void ShowError(ResponseError error)
        {
            // A null Message suppresses the box; ParseError relies on this to keep codes 15 and 21
            // from being shown twice.
            if (error.Message != null)
            {
                MessageBox.Show(error.Message, "操作失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public static void ShowToolTip(Control ctl, string msg, bool setFouce)
        {
            // A new ToolTip is created per call and shown beside the control for 3000 ms; when
            // setFouce is true the control also takes focus.
            ToolTip ttWarning = null;
            ttWarning = new ToolTip();
            ttWarning.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            ttWarning.ToolTipTitle = "提示";
            ttWarning.Show(msg, ctl, 3000);
            if (setFouce)
            {
                ctl.Focus();
            }
        }

        public static void ShowToolTip(Control ctl, string msg, ToolTipIcon icon)
        {
            ToolTip ttWarning = null;
            ttWarning = new ToolTip();
            // Same three-second tooltip with the caller's icon and no focus change.
            ttWarning.ToolTipIcon = icon;
            ttWarning.ToolTipTitle = "提示";
            ttWarning.Show(msg, ctl, 3000);
        }

        public static bool ShowConfirmDialog(string msg)
        {
            // True only for OK; Cancel or closing the box gives false.
            System.Windows.Forms.DialogResult result = MessageBox.Show(msg, "系统提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (result.Equals(DialogResult.OK)) { 
                return true;
            }
            return false;
        }


        public static bool ShowQuestionDialog(string msg)
        {
            // True only for Yes; No or closing the box gives false.
            System.Windows.Forms.DialogResult result = MessageBox.Show(msg, "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result.Equals(DialogResult.Yes))
            {
                return true;
            }
            return false;
        }
        #endregion

        
        public static ProductTemplate findTemplate(int templateId) {
            // Linear scan of the cached template list; each visited id is passed to WriteLine, and
            // null is returned when no id matches.
            foreach (ProductTemplate tpl in AppCache.ProductTemplateList)
            {
                WriteLine("templateId:" + tpl.TemplateId);
                if (tpl.TemplateId == templateId) {
                    return tpl;
                }
            }
            return null;
        }

        public static List<CustomProperty> ParseSalePropsXml(XmlDocument xmlDocument)
        {

            List<CustomProperty> list = null;

            // The XPath //SaleProps takes the first such element anywhere in the document; without
            // one the result is null rather than an empty list.
            XmlNode root = xmlDocument.SelectSingleNode("//SaleProps");
            if (root == null)
            {
                return null;
            }

            list = new List<CustomProperty>();
            foreach (XmlNode node in root.ChildNodes)
            {
                CustomProperty property = new CustomProperty();
                // id, Name and InputMode are read without null checks and must be present;
                // attribute names are case-sensitive, so the lowercase id and the capitalised Name
                // are both exact. InputMode is parsed as an integer and cast to the enum.
                property.Id = node.Attributes["id"].Value;
                property.Name = node.Attributes["Name"].Value;
                property.InputMode = (Evmenia.DranoNo.Components.Enumerations.InputMode)(int.Parse(node.Attributes["InputMode"].Value));
                if (node.Attributes["Alias"] != null)
                {
                    property.Alias = node.Attributes["Alias"].Value;
                }
                // Optional attributes keep the CustomProperty defaults when absent; MustInput must
                // be text that bool.Parse accepts, such as true or False.
                if (node.Attributes["MustInput"] != null)
                {
                    property.MustInput = bool.Parse(node.Attributes["MustInput"].Value);
                }
                if (node.Attributes["Match"] != null)
                {
                    property.Match = node.Attributes["Match"].Value;
                }
                if (node.Attributes["ErrorMsg"] != null)
                {
                    property.ErrorMsg = node.Attributes["ErrorMsg"].Value;
                }
                if (node.Attributes["Control"] != null)
                {
                    property.Control = node.Attributes["Control"].Value;
                }
                // Each child element of a property becomes one option: its inner text is the
                // label, and Value and Selected are optional attributes.
                if (node.ChildNodes.Count > 0)
                {
                    List<Option> options = new List<Option>();
                    foreach (XmlNode opnode in node.ChildNodes)
                    {
                        Option option = new Option();
                        option.Text = opnode.InnerText;
                        if (opnode.Attributes["Value"] != null)
                        {
                            option.Value = opnode.Attributes["Value"].Value;
                        }
                        if (opnode.Attributes["Selected"] != null)
                        {
                            option.Selected = bool.Parse(opnode.Attributes["Selected"].Value);
                        }
                        options.Add(option);
                    }
                    property.Options = options;
                }
                list.Add(property);
            }
            return list;
        }

        public static List<CustomProperty> ParseSalePropsXml(string specProps, bool onlySelected)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities named in
            // the text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(specProps);
            List<CustomProperty> properties = ParseSalePropsXml(xmlDoc);
            xmlDoc = null;
            // With onlySelected, options without Selected=true are removed in place; a property
            // stays in the list even when all of its options are removed.
            if (onlySelected && properties != null && properties.Count > 0)
            {
                foreach (CustomProperty property in properties)
                {
                    if (property.Options != null && property.Options.Count > 0)
                    {
                        // Walking backwards keeps the indices of options not yet visited valid
                        // while RemoveAt shifts later items down.
                        for (Int32 n = property.Options.Count - 1; n >= 0; n--)
                        {
                            if (!property.Options[n].Selected)
                            {
                                property.Options.RemoveAt(n);
                            }
                        }
                    }
                }
            }
            return properties;
        }

        public static void ParseSaleProps(Product product)
        {
            // Builds a property-name to option-list map from the product's XML and stores it on
            // the product for TileSaleProps; a product without SpecProps keeps whatever
            // SalePropsValidOptions it already had.
            var optionSet = new Dictionary<string, List<Option>>();
            if (product.SpecProps != null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(product.SpecProps);
                List<CustomProperty> properties = ParseSalePropsXml(xmlDoc);
                foreach (CustomProperty property in properties)
                {
                    if (property.Options != null)
                    {
                        var options = new List<Option>();
                        foreach (var opt in property.Options) {
                            // An option is kept only if it is selected and its text is not blank
                            // after trimming. A property with no kept options is left out of the
                            // map, which removes it as a dimension in TileSaleProps; a repeated
                            // property name overwrites the earlier entry.
                            if (opt.Selected && !string.IsNullOrEmpty(opt.Text.Trim())) {
                                options.Add(opt);
                            }
                        }
                        if (options.Count > 0) {
                            optionSet[property.Name] = options;
                        }
                    }
                }
                product.SalePropsValidOptions = optionSet;
            }
        }

        public static List<string> TileSaleProps(Dictionary<string, List<Option>> optionSet, int format)
        {
            // Expands the map into the Cartesian product of its option lists, one string per
            // combination, with the first key varying slowest. Example with Color {Red, Blue} and
            // Size {S}: format 0 gives "Red S" and "Blue S", format 1 gives "Color=Red,Size=S" and
            // "Color=Blue,Size=S". A null map gives null; an empty map gives an empty list.
            if (optionSet == null)
            {
                return null;
            }

            List<string> propList = new List<string>();
            if (optionSet.Count > 0)
            {
                // One to five properties each have their own nesting depth; key order comes from
                // the dictionary's enumeration and sets both loop order and field order in the
                // output.
                if (optionSet.Count == 1)
                {
                    foreach (var propName in optionSet.Keys)
                    {
                        foreach (var opt in optionSet[propName])
                        {
                            if (format == 0)
                            {
                                propList.Add(opt.Text);
                            }
                            else if (format == 2)
                            {
                                // Format 2 writes one JSON object per combination with property
                                // names as keys, e.g. {"Color":"Red"}.
                                var jobject = new Jayrock.Json.JsonObject();
                                jobject.Put(propName, opt.Text);
                                propList.Add(jobject.ToString());
                            }
                            else
                            {
                                propList.Add(string.Format("{0}={1}", propName, opt.Text));
                            }
                        }
                    }
                }
                else if (optionSet.Count == 2)
                {
                    // Keys are copied into an array so each option list can be picked by position.
                    var names = new string[2];
                    var n = 0;
                    foreach (var propName in optionSet.Keys)
                    {
                        names[n++] = propName;
                    }
                    var props1 = optionSet[names[0]];
                    var props2 = optionSet[names[1]];
                    foreach (var opt1 in props1)
                    {
                        foreach (var opt2 in props2)
                        {
                            if (format == 0)
                            {
                                propList.Add(string.Format("{0} {1}", opt1.Text, opt2.Text));
                            }
                            else if (format == 2)
                            {
                                var jobject = new Jayrock.Json.JsonObject();
                                jobject.Put(names[0], opt1.Text);
                                jobject.Put(names[1], opt2.Text);
                                propList.Add(jobject.ToString());
                            }
                            else
                            {
                                propList.Add(string.Format("{0}={1},{2}={3}", names[0], opt1.Text, names[1], opt2.Text));
                            }
                        }
                    }
                }
                else if (optionSet.Count == 3)
                {
                    var names = new string[3];
                    var n = 0;
                    foreach (var propName in optionSet.Keys)
                    {
                        names[n++] = propName;
                    }
                    var props1 = optionSet[names[0]];
                    var props2 = optionSet[names[1]];
                    var props3 = optionSet[names[2]];
                    foreach (var opt1 in props1)
                    {
                        foreach (var opt2 in props2)
                        {
                            foreach (var opt3 in props3)
                            {
                                if (format == 0)
                                {
                                    propList.Add(string.Format("{0} {1} {2}", opt1.Text, opt2.Text, opt3.Text));
                                }
                                else if (format == 2)
                                {
                                    var jobject = new Jayrock.Json.JsonObject();
                                    jobject.Put(names[0], opt1.Text);
                                    jobject.Put(names[1], opt2.Text);
                                    jobject.Put(names[2], opt3.Text);
                                    propList.Add(jobject.ToString());
                                }
                                else
                                {
                                    propList.Add(string.Format("{0}={1},{2}={3},{4}={5}", names[0], opt1.Text, names[1], opt2.Text, names[2], opt3.Text));
                                }
                            }
                        }
                    }
                }
                else if (optionSet.Count == 4)
                {
                    var names = new string[4];
                    var n = 0;
                    foreach (var propName in optionSet.Keys)
                    {
                        names[n++] = propName;
                    }
                    var props1 = optionSet[names[0]];
                    var props2 = optionSet[names[1]];
                    var props3 = optionSet[names[2]];
                    var props4 = optionSet[names[3]];
                    foreach (var opt1 in props1)
                    {
                        foreach (var opt2 in props2)
                        {
                            foreach (var opt3 in props3)
                            {
                                foreach (var opt4 in props4)
                                {
                                    if (format == 0)
                                    {
                                        propList.Add(string.Format("{0} {1} {2} {3}", opt1.Text, opt2.Text, opt3.Text, opt4.Text));
                                    }
                                    else if (format == 2)
                                    {
                                        var jobject = new Jayrock.Json.JsonObject();
                                        jobject.Put(names[0], opt1.Text);
                                        jobject.Put(names[1], opt2.Text);
                                        jobject.Put(names[2], opt3.Text);
                                        jobject.Put(names[3], opt4.Text);
                                        propList.Add(jobject.ToString());
                                    }
                                    else
                                    {
                                        propList.Add(string.Format("{0}={1},{2}={3},{4}={5},{6}={7}", names[0], opt1.Text, names[1], opt2.Text, names[2], opt3.Text, names[3], opt4.Text));
                                    }
                                }
                            }
                        }
                    }
                }
                else if (optionSet.Count == 5)
                {
                    var names = new string[5];
                    var n = 0;
                    foreach (var propName in optionSet.Keys)
                    {
                        names[n++] = propName;
                    }
                    var props1 = optionSet[names[0]];
                    var props2 = optionSet[names[1]];
                    var props3 = optionSet[names[2]];
                    var props4 = optionSet[names[3]];
                    var props5 = optionSet[names[4]];
                    foreach (var opt1 in props1)
                    {
                        foreach (var opt2 in props2)
                        {
                            foreach (var opt3 in props3)
                            {
                                foreach (var opt4 in props4)
                                {
                                    foreach (var opt5 in props5)
                                    {
                                        if (format == 0)
                                        {
                                            propList.Add(string.Format("{0} {1} {2} {3} {4}", opt1.Text, opt2.Text, opt3.Text, opt4.Text, opt5.Text));
                                        }
                                        else if (format == 2)
                                        {
                                            var jobject = new Jayrock.Json.JsonObject();
                                            jobject.Put(names[0], opt1.Text);
                                            jobject.Put(names[1], opt2.Text);
                                            jobject.Put(names[2], opt3.Text);
                                            jobject.Put(names[3], opt4.Text);
                                            jobject.Put(names[4], opt5.Text);
                                            propList.Add(jobject.ToString());
                                        }
                                        else
                                        {
                                            propList.Add(string.Format("{0}={1},{2}={3},{4}={5},{6}={7},{8}={9}", names[0], opt1.Text, names[1], opt2.Text, names[2], opt3.Text, names[3], opt4.Text, names[4], opt5.Text));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // More than five properties yield a one-item list holding a fixed message
                    // instead of combinations, not an exception.
                    propList.Add("不支持的属性集");
                }
            }
            return propList;
        }

        public static List<string> TileSaleProps(Product product, int format)
        {
            // The map is parsed on first use; later calls reuse it even if SpecProps has changed,
            // unless SalePropsValidOptions is set back to null.
            if (product.SalePropsValidOptions == null)
            {
                ParseSaleProps(product);
            }
            return TileSaleProps(product.SalePropsValidOptions, format);
        }

        #region 字符串加密
        public static string EncryptString(string s, string format)
        {
            // Hashes through the FormsAuthentication helper, which returns uppercase hex; any
            // format other than SHA1 or MD5 returns the input unchanged.
            if (format == "SHA1")
            {
                s = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(s, "SHA1");
            }
            else if (format == "MD5")
            {
                s = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(s, "MD5");
            }

            return s;
        }
        #endregion

        #region 操作权限运算
        public static Main MainWindow
        {
            // Main form reference, stored in the mainWindow field declared at the end of this
            // region.
            get { return mainWindow; }
            set { mainWindow = value; }
        }
        public static bool CheckOperation(int operationId)
        {
            // No logged-in user or no permission list means no permission.
            if (Ticket == null)
            {
                return false;
            }
            if (Ticket.OperationIds == null)
            {
                return false;
            }
            return Utility.CheckOperation(Ticket.OperationIds, operationId);
        }

        public static bool CheckOperation(List<int> operationIdsList, int operationId)
        {
            // Binary search, so the list must be sorted ascending. With [3, 7, 12] and 12: lo 0,
            // hi 2, m 1 holds 7 < 12 so lo becomes 2, then m 2 matches. On an unsorted list an id
            // that is present can be missed.
            int lo = 0, hi = operationIdsList.Count - 1;
            while (lo <= hi)
            {
                int m = (lo + hi) / 2;
                if (operationId == operationIdsList[m])
                {
                    return true;
                }
                else if (operationId <= operationIdsList[m])
                {
                    hi = m - 1;
                }
                else
                {
                    lo = m + 1;
                }
            }
            return false;
        }

        public static bool CheckOperations(string operationIds)
        {
            // Every comma-separated id must pass and the first failure returns false; items go
            // through Convert.ToInt32, so a blank or non-numeric item throws FormatException.
            String[] items = operationIds.Split(',');
            foreach (string id in items)
            {
                if (!Utility.CheckOperation(Convert.ToInt32(id)))
                {
                    return false;
                }
            }
            return true;
        }

        private static Main mainWindow = null;
        #endregion 操作权限运算


        #region 对应系统设置

        public static bool AutoAudit
        {
            // The flags below are read from AppCache on every access and are true only when the
            // stored value is exactly "1"; the second argument is the default, so this flag is on
            // unless set otherwise.
            get { return AppCache.GetSystemSettingValue("AutoAudit", "1").Equals("1"); }
        }

        public static bool EnableFenXiao
        {
            get { return AppCache.GetSystemSettingValue("EnableFenXiao", "1").Equals("1"); }
        }

        public static bool ApplyTBOfflineSend
        {
            get { return AppCache.GetSystemSettingValue("TBOfflineSend", "1").Equals("1"); }
        }

        public static bool PrintComponentList
        {
            // Unlike its neighbours this flag defaults to "0", so it is off unless set.
            get { return AppCache.GetSystemSettingValue("PrintComponentList", "0").Equals("1"); }
        }

        public static bool PrintComponentName
        {
            get { return AppCache.GetSystemSettingValue("PrintComponentName", "1").Equals("1"); }
        }

        public static bool SyncStockToTaobao
        {
            get
            {
                // Looks only at the first status entry; an empty list gives false.
                return (AppCache.TaobaoStatusList.Count > 0 && AppCache.TaobaoStatusList[0].SyncStock.Equals("1"));
            }
        }

        public static bool TBAutoPublish
        {
            get { return AppCache.GetSystemSettingValue("TBAutoPublish", "0").Equals("1"); }
        }

        public static bool WeightedAverageCost
        {
            get { return AppCache.GetSystemSettingValue("WeightedAverageCost", "1").Equals("1"); }
        }

        public static int VirtualNumForTaobao
        {
            get
            {
                if (AppCache.TaobaoStatusList.Count > 0)
                {
                    // SyncBaseNum of the first status entry, or 0 when there is none.
                    return AppCache.TaobaoStatusList[0].SyncBaseNum;
                }
                return 0;
            }
        }

        /// <summary>
        /// SKU模式
        /// </summary>
        public static bool EnableSkuMode
        {
            get
            {
                // Defaults to "0", so SKU mode is off unless set.
                return AppCache.GetSystemSettingValue("SkuMode", "0").Equals("1");
            }
        }

        
        public static bool EnableTBTradeTrace(string status)
        {
            // A plain substring test on the stored text, not a list lookup, so a status contained
            // inside a longer stored token also matches.
            string extStatus = AppCache.GetSystemSettingValue("TBTradeTrace", string.Empty);
            return (extStatus.IndexOf(status) >= 0);
        }

        /// <summary>
        /// 自动屏蔽外地收件人
        /// </summary>
        /// 

        public static bool IsMaskOutReceiver(string platform)
        {
            // Three cases: unset masks for every platform, "NO" never masks, and anything else is
            // a comma list of platforms, e.g. "PD,DY" masks for "DY" but not for "JD".
            string enableMasking = AppCache.GetSystemSettingValue("MaskOutReceiver", string.Empty);
            if (string.IsNullOrEmpty(enableMasking))
            {
                return true;
            }
            if("NO".Equals(enableMasking))
            {
                return false;
            }
            return ExistsString(enableMasking,platform);
        }

        public static bool IsMaskListReceiver(string platform)
        {
            // Same three rules as IsMaskOutReceiver, applied to a separate setting.
            string enableMasking = AppCache.GetSystemSettingValue("MaskListReceiver", string.Empty);
            if (string.IsNullOrEmpty(enableMasking))
            {
                return true;
            }
            if ("NO".Equals(enableMasking))
            {
                return false;
            }
            return ExistsString(enableMasking, platform);
        }

        /// <summary>
        /// 新疆等交易警告
        /// </summary>
        /// 
        public static bool WarningReceiverAddress
        {
            get
            {
                // An unset setting counts as enabled; a set one enables only when it is "1".
                string warningAddress = AppCache.GetSystemSettingValue("WarningReceiverAddress", string.Empty);
                if (string.IsNullOrEmpty(warningAddress))
                {
                    return true;
                }
                return "1".Equals(warningAddress);
            }
        }

        /// <summary>
        /// Province-name to setting-code map, built on first use by IsWarningReceiverAddress and
        /// kept for the process lifetime.
        /// </summary>
        private static Dictionary<string, string> warningReceiverProvinceMap = null;

        public static bool IsWarningReceiverAddress(string province, string address)
        {
            // An empty province or address never triggers a warning.
            if (string.IsNullOrEmpty(province) || string.IsNullOrEmpty(address))
            {
                return false;
            }

            if (warningReceiverProvinceMap == null)
            {
                warningReceiverProvinceMap = new Dictionary<string, string>();
                warningReceiverProvinceMap.Add("新疆", "XJ");
                warningReceiverProvinceMap.Add("内蒙古", "NMG");
                warningReceiverProvinceMap.Add("西藏", "XZ");
                warningReceiverProvinceMap.Add("青海", "QH");
                warningReceiverProvinceMap.Add("宁夏", "NX");
                warningReceiverProvinceMap.Add("甘肃", "GS");
                warningReceiverProvinceMap.Add("黑龙江", "HLJ");
                warningReceiverProvinceMap.Add("吉林", "JL");
            }

            // For each province, the setting named by its code plus WarningReceiverAddress, e.g.
            // XJWarningReceiverAddress for the first entry, holds comma-separated place keywords;
            // provinces whose setting is unset are skipped.
            foreach (string key in warningReceiverProvinceMap.Keys)
            {
                string value = AppCache.GetSystemSettingValue(warningReceiverProvinceMap[key] + "WarningReceiverAddress", string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    // For this province only, a built-in list of place names is appended to the
                    // configured text before it is split.
                    if (key.Equals("新疆"))
                    {
                        value = value + "疏附,疏勒,英吉沙,泽普,莎车,叶城,麦盖提,温宿,库车,沙雅,新和县,拜城,乌什,阿瓦提,柯枰,和田县,墨玉县,皮山,洛浦,策勒,于田,民丰县,鄯善县托克逊,伊吾,阿克陶,阿合奇,乌恰,精河,温泉县,呼图壁,玛纳斯,奇台,吉木萨尔,轮台,尉犁,若羌,且末,和静,和硕县,博湖,伊宁,霍城,巩留,新源县,昭苏,特克斯,额敏,沙湾县,托里,裕民县,布尔津,富蕴,福海县,哈巴河,吉木乃,察布查尔,和布克赛尔,木垒,巴里坤,焉耆,塔什库尔干";
                    }
                    string[] keywords = value.Split(',');
                    foreach(string keyword in keywords){
                        // Warns when the address mentions a keyword belonging to one province
                        // while the province field does not start with that province's name, i.e.
                        // the two fields disagree; a province field that matches never warns for
                        // its own keywords.
                        if (address.Contains(keyword) && !province.StartsWith(key))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 将快手物流日志保存到文件
        /// </summary>
        public static bool KuaiShouLog { 
            get{
                // Defaults to "1", so the log is kept unless switched off.
                return AppCache.GetSystemSettingValue("KuaiShouLog", "1").Equals("1");
            }
        }

        /// <summary>
        /// 解密抖音发货单
        /// </summary>
        public static bool DecryptDyTradePrint { 
            get{
                // Defaults to "1", so decryption for printing is on unless switched off.
                return AppCache.GetSystemSettingValue("DecryptDyTradePrint", "1").Equals("1");
            }
        }

        /// <summary>
        /// 抖音解密是否通过Web查找本地配置
        /// </summary>
        public static bool DecryptDyTradeWithWeb {
            get {
                 // Defaults to "0", so the web lookup is off unless set.
                 return AppCache.GetSystemSettingValue("DYDecryptWithWeb", "0").Equals("1");
            }
        }

        /// <summary>
        /// 小红书发货订单查询API版本
        /// </summary>
        public static int XiaoHongShuBillVer {
            // Fixed at 2 rather than read from settings.
            get { return 2; }
        }
        #endregion 对应系统设置


        #region 平台授权

        public static string GetSessionKey(string nick) {
            // A null nick means the main shop, the first status entry; an unknown nick yields an
            // empty string rather than null.
            if (nick == null) {
                nick = TaobaoMainNick;
            }
            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
            if (tbStatus == null)
            {
                return string.Empty;
            }
            return tbStatus.SessionKey;
        }

        public static string GetSessionKey() {
            return GetSessionKey(null);
        }

        public static string GetDefaultTopSessionKey()
        {
            // Returns the stored value, or the literal "[NONE]" marker when the setting is unset.
            string defaultTopSessionKey = AppCache.GetSystemSettingValue("DefaultTopSessionKey", "[NONE]");
            return defaultTopSessionKey;
        }


        // 检查授权
        public static bool CheckTopAppSessionKey(string nick, System.Windows.Forms.Form currForm)
        {
            // A nick already proven valid returns at once without a network test. Otherwise the
            // key is tested again, and if the result is invalid or undetermined the nick's prefix
            // picks the authorization dialog, with unprefixed nicks going to the Taobao dialog;
            // the result is whatever that dialog returns.
            if (topAppSessionKeyValids.ContainsKey(nick) && topAppSessionKeyValids[nick])
            {
                return true;
            }

            //重新测试授权，以防授权发生变化
            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
            // A nick with no cached status can be neither tested nor authorized.
            if (tbStatus == null)
            {
                return false;
            }
            TestTopAppSessionKey(nick, tbStatus.SessionKey);
            if (!topAppSessionKeyValids.ContainsKey(nick) || !topAppSessionKeyValids[nick])
            {
                if (nick.StartsWith("JD:"))
                {
                    return JDAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("AL:"))
                {
                    return ALAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("WD:"))
                {
                    return WDAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("YZ:"))
                {
                    return YZAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("ZH:"))
                {
                    return ZHAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("PD:"))
                {
                    return PDAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("AS:"))
                {
                    return ASCPAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("DY:"))
                {
                    return DYAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("KS:"))
                {
                    return KSAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("HS:"))
                {
                    return XHSAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("WX:"))
                {
                    return WXAuthorize(nick, currForm, tbStatus);
                }
                else if (nick.StartsWith("DW:"))
                {
                    return DWAuthorize(nick, currForm, tbStatus);
                }
                else
                {
                    return TaobaoAuthorize(nick, currForm, tbStatus);
                }
            }
            else
            {
                return true;
            }
        }

        // 检查授权
        public static bool TaobaoAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {  
            // When the status has an empty AppKey, the configured app key and default secret are
            // written into the passed status object before the dialog opens. Only DialogResult.OK
            // counts as authorized, after which the calling form is activated again to regain
            // focus.
            DlgTaobaoAuthorizeCS taobaoAuth = new DlgTaobaoAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (taobaoAuth.TbStatus.AppKey.Length <= 0) {
                taobaoAuth.TbStatus.AppKey = Properties.Settings.Default.TopAppkey;
                taobaoAuth.TbStatus.AppSecret = TOP_APPSECRET;
            }
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK)) {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool JDAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus) {
            // This and the platform methods below share one pattern: set nick and status, show the
            // dialog modally over currForm, and return true only on OK after reactivating the
            // caller.
            DlgJDAuthorizeCS taobaoAuth = new DlgJDAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool WDAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgWDAuthorizeCS taobaoAuth = new DlgWDAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool ALAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus) {
            DlgALAuthorizeCS taobaoAuth = new DlgALAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool ASCPAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgALASCPAuthorizeCS taobaoAuth = new DlgALASCPAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool YZAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgYZAuthorizeCS taobaoAuth = new DlgYZAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool ZHAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgZHAuthorizeCS taobaoAuth = new DlgZHAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool PDAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgPDAuthorizeCS taobaoAuth = new DlgPDAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool DYAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgDYAuthorizeCS taobaoAuth = new DlgDYAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool KSAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgKSAuthorizeCS taobaoAuth = new DlgKSAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool XHSAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgHSAuthorizeCS taobaoAuth = new DlgHSAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool WXAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            DlgWXAuthorizeCS taobaoAuth = new DlgWXAuthorizeCS();
            taobaoAuth.UserName = nick;
            taobaoAuth.TbStatus = tbStatus;
            if (!taobaoAuth.ShowDialog(currForm).Equals(System.Windows.Forms.DialogResult.OK))
            {
                return false;
            }
            currForm.Activate();
            return true;
        }

        public static bool DWAuthorize(string nick, System.Windows.Forms.Form currForm, TaobaoStatus tbStatus)
        {
            return false;
        }

        public static bool CheckTopAppSessionKey(System.Windows.Forms.Form currForm) {
            // With no status entries there is no main shop to check.
            if (AppCache.TaobaoStatusList == null || AppCache.TaobaoStatusList.Count <= 0)
            {
                return false;
            }
            return CheckTopAppSessionKey(TaobaoMainNick, currForm);
        }

        public static string TaobaoMainNick
        {
            get
            {
                // The main shop is the first status entry whatever its platform; an empty string
                // when there are none.
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    return AppCache.TaobaoStatusList[0].Nick;
                }
                return string.Empty;
            }
        }

        public static string FirstTaobaoNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        // First entry in list order whose Platform is 0 or 1.
                        if (tbStatus.Platform<=1)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string JdMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        // This and the following main-nick properties return the first entry whose
                        // Platform equals one fixed code, or an empty string.
                        if (tbStatus.Platform == 2)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string AlMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 3)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }


        public static string PddMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 8)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }


        public static string DyMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 11)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string KsMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 12)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string XhsMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 13)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string WxMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus tbStatus in AppCache.TaobaoStatusList)
                    {
                        if (tbStatus.Platform == 14)
                        {
                            return tbStatus.Nick;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public static string TaoBaoMainAppkey
        {
            get
            {
                // Trimmed AppKey of the first entry when it is not blank, otherwise the configured
                // key.
                if (AppCache.TaobaoStatusList != null 
                    && AppCache.TaobaoStatusList.Count > 0
                    && AppCache.TaobaoStatusList[0].AppKey.Trim().Length > 0)
                {
                    return AppCache.TaobaoStatusList[0].AppKey.Trim();
                }
                return Properties.Settings.Default.TopAppkey;
            }
        }

        public static string GetTaobaoAppKey(string nick) {
            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
            // Same fallback for a given nick; an unknown nick also gets the configured key.
            if (tbStatus != null && tbStatus.AppKey.Trim().Length > 0) {
                return tbStatus.AppKey.Trim();
            }
            return Properties.Settings.Default.TopAppkey;
        }

        /// <summary>
        /// Default secret returned whenever a shop's own secret is not used.
        /// </summary>
        internal static string TOP_APPSECRET = "YOUR_TOP_APP_SECRET";

        /// <summary>
        /// 淘宝相关授权(只针对当前店铺,以后多店授权从下面入手)
        /// </summary>
        public static string TaoBaoMainAppSecret
        {
            get
            {
                // The first entry's secret is used only when it is not blank and that entry's
                // AppKey is longer than five characters; otherwise the default secret is returned.
                if (AppCache.TaobaoStatusList != null
                    && AppCache.TaobaoStatusList.Count > 0
                    && AppCache.TaobaoStatusList[0].AppSecret.Trim().Length > 0
                    && AppCache.TaobaoStatusList[0].AppKey.Length > 5)
                {
                    return AppCache.TaobaoStatusList[0].AppSecret.Trim();
                }
                return TOP_APPSECRET;
            }
        }

        public static string GetTaoBaoAppSecret(string nick) {
            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
            // Same rule for a given nick; an unknown nick gets the default secret.
            if (tbStatus != null && tbStatus.AppSecret.Trim().Length > 0 && tbStatus.AppKey.Length > 5)
            {
                return tbStatus.AppSecret.Trim();
            }
            return TOP_APPSECRET;
        }

        /// <summary>
        /// Per-nick session test results: true is cached and never tested again, false forces a new
        /// test next time, and a missing entry means no definite result yet.
        /// </summary>
        private static Dictionary<string, bool> topAppSessionKeyValids = new Dictionary<string, bool>();

        public static bool TestTopAppSessionKey(string nick, string sessionKey)
        {
            if (topAppSessionKeyValids.ContainsKey(nick) && topAppSessionKeyValids[nick])
            {
                return true;
            }
            if (nick.StartsWith("JD:"))
            {
                // JD keys are tested with a vendor-info request: success caches true, error code
                // "19" caches false, and any other error is only logged, leaving the nick without
                // a definite result.
                JdClient client = new JdClient(sessionKey);
                SellerVenderInfoGetRequest req = new SellerVenderInfoGetRequest();
                SellerVenderInfoGetResponse response = client.Request<SellerVenderInfoGetResponse>(req);
                if (response != null && !response.IsError)
                {
                    topAppSessionKeyValids[nick] = true;
                }
                else if (response != null)
                {
                    //invalid-session
                    if ("19".Equals(response.ErrCode))
                    {
                        topAppSessionKeyValids[nick] = false;
                    }
                    else
                    {
                        WriteLine("TestTopAppSessionKey Faild:{0},{1},{2},{3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
                    }
                }
            }
            else if (nick.StartsWith("AL:"))
            {
                // For AL and AS nicks a missing status caches false without any network call;
                // otherwise the helper's nullable result is stored only when it has a value.
                TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
                if (tbStatus != null)
                {
                    bool? retVal = AlibabaUtil.TestSessionKey(nick, sessionKey);
                    if (retVal.HasValue)
                    {
                        topAppSessionKeyValids[nick] = retVal.Value;
                    }
                }
                else
                {
                    topAppSessionKeyValids[nick] = false;
                }
            }
            else if (nick.StartsWith("AS:"))
            {
                TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
                if (tbStatus != null)
                {
                    bool? retVal = AlibabaASCPUtil.TestSessionKey(nick, sessionKey);
                    if (retVal.HasValue)
                    {
                        topAppSessionKeyValids[nick] = retVal.Value;
                    }
                }
                else
                {
                    topAppSessionKeyValids[nick] = false;
                }
            }
            else if (nick.StartsWith("WD:"))
            {
                // The remaining platforms store the helper's result when it has a value and leave
                // the entry untouched when the helper returns null.
                bool? retVal = WeiDianUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("YZ:"))
            {
                bool? retVal = YouZanUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("ZH:"))
            {
                bool? retVal = Zhe800Util.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("PD:"))
            {
                bool? retVal = PinDuoDuoUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("DY:"))
            {
                bool? retVal = DouYinUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("KS:"))
            {
                bool? retVal = KuaiShouUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("HS:"))
            {
                bool? retVal = XiaoHongShuUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("WX:"))
            {
                bool? retVal = WXUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else if (nick.StartsWith("DW:"))
            {
                bool? retVal = DeWuUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            else
            {
                // Nicks without a platform prefix are tested as Taobao shops.
                bool? retVal = TopUtil.TestSessionKey(nick, sessionKey);
                if (retVal.HasValue)
                {
                    topAppSessionKeyValids[nick] = retVal.Value;
                }
            }
            // True when the key tested valid or no result was reached, false only for a definite
            // invalid result; CheckTopAppSessionKey treats the no-result case as needing
            // authorization instead.
            return !topAppSessionKeyValids.ContainsKey(nick) || topAppSessionKeyValids[nick];
        }

        #endregion



        #region 界面相关操作
        public static bool IsTBTrade(string sellerNick) { 
            // Nicks of other platforms carry a prefix such as "JD:", so only a non-empty nick
            // without a colon counts.
            return !string.IsNullOrEmpty(sellerNick) && sellerNick.IndexOf(":")<0;
        }

        public static void Form_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // 判断是否是回车键
            if (e.KeyChar == Convert.ToChar(Keys.Enter))
            {
                // Handled stops the Enter key's own effect, and the sent Tab moves focus to the
                // next control, so Enter steps through fields like Tab.
                e.Handled = true;
                SendKeys.Send("{TAB}");
            }
        }

        public static void Combobox_KeyDown(Object sender, KeyEventArgs e)
        {
            // 判断是否是回车键
            if (e.KeyCode.Equals(Keys.Enter))
            {
                ComboBox cbo = sender as ComboBox;
                // Moves forward, stopping only at tab stops, searching nested containers and
                // wrapping past the last control.
                cbo.FindForm().SelectNextControl(cbo, true, true, true, true);
            }
        }
        #endregion 界面相关操作

        public static void CreateShortcutLnk(string FolderPath, string LnkName, string TargetLink, string LnkNote, string IconLocationPath)
        {

            // The shortcut is written as FolderPath, a backslash, LnkName and ".lnk"; any failure
            // in the COM calls is swallowed, so the caller gets no sign that nothing was created.
            try
            {
                //创建快捷方式
                IWshRuntimeLibrary.IWshShell shell = new IWshRuntimeLibrary.WshShellClass();

                //快捷方式的真实路径和名称
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(FolderPath + "\\" + LnkName + ".lnk");
                shortcut.TargetPath = TargetLink;
                shortcut.WindowStyle = 1;//打开方式1.Normal window普通窗口 3.Maximized image最大化窗口 7.Minimized最小化  
                shortcut.Description = LnkNote;//描述 
                shortcut.IconLocation = IconLocationPath;//图标地址
                shortcut.Save();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 解析BASE64字符串。
        /// </summary>
        /// <param name="base64Str"></param>
        /// <returns></returns>
        public static string Base64Decode(string base64Str)
        {
            // Invalid Base64 throws FormatException; the bytes are read as UTF-8 here and in the
            // caller's encoding in the overload below.
            byte[] bytes = Convert.FromBase64String(base64Str);//从经Base64编码的字符串排码返回等效的8位无符号整型数组 
            return System.Text.Encoding.UTF8.GetString(bytes);//再经过UTF编码后返回String 
        }

        public static string Base64Decode(string base64Str,System.Text.Encoding encoding)
        {
            byte[] bytes = Convert.FromBase64String(base64Str);//从经Base64编码的字符串排码返回等效的8位无符号整型数组 
            return encoding.GetString(bytes);//再按指定编码返回String 
        }

        /// <summary>
        /// 计算机时间计算
        /// </summary>
        /// <param name="timeInSeconds"></param>
        /// <returns></returns>
        public static string FormatElapsedTime(long timeInSeconds)   
        {   
            long resultInt;
            long resultRemainder;
            // Splits seconds into days, hours, minutes and seconds by successive division, e.g.
            // 90061 gives 1 day, 1 hour, 1 minute and 1 second; zero parts are omitted.
            resultInt = timeInSeconds / 86400;
            resultRemainder = timeInSeconds - resultInt * 86400;
            long days = resultInt;
            resultInt = resultRemainder / 3600;
            resultRemainder = resultRemainder - resultInt * 3600;
            long hours = resultInt;
            resultInt = resultRemainder / 60;
            resultRemainder = resultRemainder - resultInt * 60;
            long minutes = resultInt;
            long seconds = resultRemainder;

            StringBuilder result = new StringBuilder();
            if(days>0){
                result.Append(days + "天");
            }
            if(hours>0){
                result.Append(hours + "小时");
            }
            if(minutes>0){
                result.Append(minutes + "分钟");
            }
            // Seconds are written when non-zero or when nothing else was, so 0 yields "0秒" while
            // 3600 yields only the hours part.
            if (seconds > 0 || result.Length<=0 )
            {
                result.Append(seconds + "秒");
            }
            return result.ToString();   
        }   

        /// <summary>
        /// 从资源读取报表
        /// </summary>
        /// <param name="resName"></param>
        /// <returns></returns>
        public static XmlDocument LoadRdlcFromResource(string resName) {
            // resName must be the full manifest resource name in this assembly; an unknown name
            // gives a null stream.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            System.IO.Stream stream = myAssembly.GetManifestResourceStream(resName);
            XmlTextReader reader = new XmlTextReader(stream);
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            return doc;
        }


        public static TreeNode FindTreeNode(TreeNode parentNode, Object tag)
        {
            // Depth-first pre-order search: the node itself first, then each subtree in order,
            // returning the first node whose Tag equals the given tag, or null; each visited
            // node's Tag is the receiver of Equals.
            if (parentNode == null)
            {
                return null;
            }
            if (parentNode.Tag.Equals(tag))
            {
                return parentNode;
            }
            TreeNode dstNode = null;
            TreeNode node = null;
            foreach (TreeNode subNode in parentNode.Nodes)
            {
                node = FindTreeNode(subNode, tag);
                if (node != null && node.Tag.Equals(tag))
                {
                    dstNode = node;
                    break;
                }
            }
            return dstNode;
        }
        /// <summary>
        /// 检查数据目录，不存在就创建
        /// </summary>
        public static void CheckDataDir()
        {
            // The Data folder sits under the application's startup folder; CreateDirectory is only
            // called when it is missing.
            string dataDir = System.Windows.Forms.Application.StartupPath + "\\Data";
            if (!System.IO.Directory.Exists(dataDir))
            {
                System.IO.Directory.CreateDirectory(dataDir);
            }
        }

        /// <summary>
        /// 从文件路径获取文件名
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFileName(string filePath)
        {
            string fileName = "";

            // Backslashes become slashes first, so both separators work. A name is taken only when
            // a slash appears after the first character: "dir\a.txt" gives "a.txt", while "a.txt"
            // or "/a.txt" give an empty string.
            filePath = filePath.Replace("\\", "/");
            if (filePath.IndexOf("/") > 0)
            {
                fileName = filePath.Substring(filePath.LastIndexOf("/") + 1);
            }
            return fileName;
        }

        /// <summary>
        /// 选中指定值的Combo Item
        /// </summary>
        /// <param name="cmb">下拉选择框</param>
        /// <param name="value">指定的值</param>
        /// <returns>找到的位置，-1表示没有找到</returns>
        public static int SelectedComboBoxItem(ComboBox cmb, Object value)
        {
            // Items are compared with value.Equals in list order, so value must not be null; the
            // first match is selected and its index returned.
            for (int n = 0; n < cmb.Items.Count; n++)
            {
                if (value.Equals(cmb.Items[n]))
                {
                    cmb.SelectedIndex = n;
                    return n;
                }
            }
            return -1;
        }


        #region 判断是否平台集成
        public static bool IsJoinInTop()
        {
            // True when any status entry has Platform 0 or 1; a null list gives false.
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform <= 1)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInAlibaba()
        {
            // The IsJoinIn checks below each scan the same list for one fixed Platform code, stop
            // at the first hit, and give false for a null list.
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 3)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInJD()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 2)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInPDD()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 8)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInYZ()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 6)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInWD()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 5)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInZHE()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 7)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInAS()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 10)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInDY()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 11)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInKS()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 12)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInXHS()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 13)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }

        public static bool IsJoinInWX()
        {
            bool joinIn = false;
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus authStatus in AppCache.TaobaoStatusList)
                {
                    if (authStatus.Platform == 14)
                    {
                        joinIn = true;
                        break;
                    }
                }
            }
            return joinIn;
        }
        #endregion

        #region 加密解密DES/AES/RSA
        public static string DESEncrypt(string content)
        {
            // Null or empty content is returned as is. Key and IV are the UTF-8 bytes of the
            // resource strings, and the result is the Base64 of the DES ciphertext using the
            // provider's default mode and padding.
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }
            
            byte[] Key = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] IV = System.Text.Encoding.UTF8.GetBytes(iv);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(content);
            string encryptStr = null;

            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                try
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, desProvider.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(data, 0, data.Length);
                        // FlushFinalBlock writes the padded last block; reading msEncrypt before
                        // it would miss that block.
                        csEncrypt.FlushFinalBlock();

                        if (msEncrypt.Length > 0)
                            encryptStr = Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
                finally
                {
                    msEncrypt.Close();
                }
            }
            return encryptStr;
        }

        public static string DESDecrypt(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }

            byte[] Key = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] IV = System.Text.Encoding.UTF8.GetBytes(iv);

            byte[] data = null;
            // Text that is not valid Base64 is returned unchanged. Valid Base64 is decrypted, and
            // a wrong key or bad padding raises CryptographicException from FlushFinalBlock.
            try
            {
                data = Convert.FromBase64String(content);
            }
            catch (FormatException)
            {
                // 格式错误，非加密数据
                return content;
            }

            string decryptStr = null;
            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
            using (var msDecrypt = new MemoryStream())
            {
                using (var csDecrypt = new CryptoStream(msDecrypt, desProvider.CreateDecryptor(Key, IV), CryptoStreamMode.Write))
                {
                    csDecrypt.Write(data, 0, data.Length);
                    csDecrypt.FlushFinalBlock();

                    if (msDecrypt.Length >= 0)
                        decryptStr = Encoding.UTF8.GetString(msDecrypt.ToArray());
                }
            }
            return decryptStr;
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="text">待加密文件</param>
        /// <param name="password">加密密钥</param>
        /// <returns></returns>
        public static string AESEncrypt(string text, string password)
        {
            // AES-128 in CBC mode with PKCS7 padding; the ciphertext is returned as Base64.
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(password);
            // The password's UTF-8 bytes fill the 16-byte key: longer passwords are cut to 16
            // bytes and shorter ones zero-padded, so "abc" fills bytes 0 to 2 and leaves 13 zeros.
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            System.Array.Copy(pwdBytes, keyBytes, len);
            rijndaelCipher.Key = keyBytes;
            string ivtext = "0102030405060708";
            byte[] ivBytes = System.Text.Encoding.UTF8.GetBytes(ivtext);
            rijndaelCipher.IV = new byte[16];
            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);
            byte[] cipherBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length);

            return Convert.ToBase64String(cipherBytes);
        }

        /// <summary>
        /// .NET AES解密的函数 text=需要解密的文本;password=密钥
        /// </summary>
        /// <param name="text"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string AESDecrypt(string text, string password)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            // Input must be valid Base64 or FormatException is thrown; the key is built from the
            // password the same way as in AESEncrypt.
            byte[] encryptedData = Convert.FromBase64String(text);
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(password);
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            System.Array.Copy(pwdBytes, keyBytes, len);

            rijndaelCipher.Key = keyBytes;
            string ivtext = "0102030405060708";
            byte[] ivBytes = System.Text.Encoding.UTF8.GetBytes(ivtext);
            // The IV is the UTF-8 bytes of the 16-character ivtext.
            rijndaelCipher.IV = ivBytes;
            ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return System.Text.Encoding.UTF8.GetString(plainText);
        }

        /// <summary>  
        /// 创建RAS算法的Provider  
        /// </summary>  
        /// <param name="privateKey">RSA私有密钥</param>  
        /// <returns></returns>  
        public static RSACryptoServiceProvider CreateRsaProviderFromPrivateKey(String privateKey)
        {
            // Parses a Base64 DER RSAPrivateKey (PKCS#1) by hand: an outer SEQUENCE header, a
            // one-byte INTEGER version that must be 0, then eight INTEGERs in fixed order:
            // modulus, public exponent, private exponent, the two primes, the two CRT exponents
            // and the coefficient.
            byte[] privateKeyBits = Convert.FromBase64String(privateKey);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSAParameters RSAparams = new RSAParameters();
            using (BinaryReader binr = new BinaryReader(new MemoryStream(privateKeyBits)))
            {
                byte bt = 0;
                ushort twobytes = 0;
                twobytes = binr.ReadUInt16();
                // ReadUInt16 is little-endian, so 0x8130 is the bytes 30 81 (SEQUENCE with one
                // length byte, skipped) and 0x8230 is 30 82 (two length bytes, skipped); any other
                // start throws.
                if (twobytes == 0x8130) binr.ReadByte();
                else if (twobytes == 0x8230) binr.ReadInt16();
                else throw new Exception("Unexpected value read binr.ReadUInt16()");
                twobytes = binr.ReadUInt16();
                // 0x0102 is the bytes 02 01, an INTEGER one byte long, and that byte must be 0.
                if (twobytes != 0x0102) throw new Exception("Unexpected version");
                bt = binr.ReadByte();
                if (bt != 0x00) throw new Exception("Unexpected value read binr.ReadByte()");
                // Each field is read with the length GetIntegerSize returns after dropping leading
                // zero bytes, giving the unsigned big-endian values RSAParameters expects.
                RSAparams.Modulus = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.Exponent = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.D = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.P = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.Q = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.DP = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.DQ = binr.ReadBytes(GetIntegerSize(binr));
                RSAparams.InverseQ = binr.ReadBytes(GetIntegerSize(binr));
            }

            // ImportParameters throws CryptographicException if the fields do not form a usable
            // key.
            RSA.ImportParameters(RSAparams);
            return RSA;
        }

        private static int GetIntegerSize(BinaryReader binr)
        {
            // Reads one DER INTEGER header and returns its content length minus leading zero
            // bytes, leaving the stream on the first non-zero byte; a tag other than 02 returns 0
            // after consuming only the tag.
            byte bt = 0;
            byte lowbyte = 0x00;
            byte highbyte = 0x00;
            int count = 0;
            bt = binr.ReadByte();
            if (bt != 0x02)
                return 0;
            bt = binr.ReadByte();

            // A length byte of 0x81 means one length byte follows, 0x82 two in big-endian order,
            // which are swapped into a little-endian int; any other byte is itself the length.
            // Example: 02 82 01 01 00 C3 gives 0x0101 = 257, and the one zero byte brings it to
            // 256.
            if (bt == 0x81)
                count = binr.ReadByte();
            else
                if (bt == 0x82)
                {
                    highbyte = binr.ReadByte();
                    lowbyte = binr.ReadByte();
                    byte[] modint ={ lowbyte, highbyte, 0x00, 0x00 };
                    count = BitConverter.ToInt32(modint, 0);
                }
                else
                {
                    count = bt;
                }

            while (binr.ReadByte() == 0x00)
            {
                count -= 1;
            }
            // The loop also consumed the first non-zero byte, so the stream steps back one byte.
            binr.BaseStream.Seek(-1, SeekOrigin.Current);
            return count;
        }

        public static string ReplaceFWNum(string strNum)
        {
            // Maps full-width digits U+FF10 to U+FF19 to ASCII, e.g. "１２３" becomes "123"; every
            // other character, full-width letters included, is left as is.
            strNum = strNum.Replace("０", "0");
            strNum = strNum.Replace("１", "1");
            strNum = strNum.Replace("２", "2");
            strNum = strNum.Replace("３", "3");
            strNum = strNum.Replace("４", "4");
            strNum = strNum.Replace("５", "5");
            strNum = strNum.Replace("６", "6");
            strNum = strNum.Replace("７", "7");
            strNum = strNum.Replace("８", "8");
            strNum = strNum.Replace("９", "9");
            return strNum;
        }
        #endregion

        public static void ProcessStart(string command) {
            try
            {
                // Process.Start also opens documents and URLs through the shell; failures are only
                // logged.
                Process.Start(command);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        public static void ProcessStartWithAdmin(string command, string args) {
            try
            {
                System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo();
                procInfo.FileName = command;
                if (args != null)
                {
                    procInfo.Arguments = args;
                }
                // The runas verb asks Windows to elevate, which shows a UAC prompt; declining it
                // throws, and that is logged like any other failure.
                procInfo.Verb = "runas";
                System.Diagnostics.Process.Start(procInfo);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        public static void ProcessStartWithAdmin(string command) {
            ProcessStartWithAdmin(command, null);
        }

        public static void OpenWebUrl(string url) {
            try
            {
                // Only an exception from the call itself leads to the Process.Start fallback; a
                // failure that ShellExecute reports through its return value is not checked.
                Utility.ShellExecute(0, "open", url, null, null, (int)Utility.ShowWindowCommands.SW_SHOWNORMAL);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                ProcessStart(url);
            }
        }

        /// <summary>
        /// 打开特定进程为activate并最大化显示:
        /// </summary>
        public static void SwitchToThisWindow(System.Diagnostics.Process instance)
        {
            try
            {
                // Errors are logged and otherwise ignored; a process without a main window has a
                // zero handle.
                SwitchToThisWindow(instance.MainWindowHandle, true);
                Utility.WriteLine("SwitchToThisWindow");
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        #region 过时资源数据存于本地文件的方式
        public static bool SaveResourceToFile(byte[] data, string fileName)
        {
            try
            {
                // Creates or overwrites the file; any failure is logged and reported as false.
                File.WriteAllBytes(fileName, data);
                return true;
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return false;
            }
        }
        #endregion

        #region 字符编码
        /// <summary>
        /// MD5字符串加密
        /// </summary>
        /// <param name="input">传入要加密的字符串</param>
        /// <returns></returns>
        public static string MD5Encode(string input, Encoding encoder)
        {
            // Returns 32 uppercase hex characters, whereas GetMD5HashFromFile returns lowercase,
            // so the two outputs differ in case. The encoder decides which bytes are hashed, so
            // UTF-8 and Unicode give different hashes for the same text.
            MD5 md5 = MD5.Create();//实例化一个md5对像
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] encryptdata = md5.ComputeHash(encoder.GetBytes(input));
            StringBuilder encryptResult = new StringBuilder();
            for (int i = 0; i < encryptdata.Length; i++)
            {

                encryptResult.Append(encryptdata[i].ToString("x2"));

            }

            return encryptResult.ToString().ToUpper();

        }

        /// <summary>
        /// 字符串长度(byte)
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static int GetStringLenInByte(string txt)
        {
            if (string.IsNullOrEmpty(txt))
            {
                return 0;
            }
            // Counts bytes in GBK, where ASCII takes one byte and Chinese characters two, so "ab中"
            // gives 4; null or empty gives 0.
            return Encoding.GetEncoding("GBK").GetByteCount(txt);
        }

        /// <summary>
        /// Url编码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string UrlEncode(string value)
        {
            if (value == null)
            {
                return null;
            }
            // HttpUtility encodes spaces as '+'; null passes through.
            return System.Web.HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// 转换为双精度实数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static double ParseDouble(string num)
        {
            if (num == null || num.Trim().Length <= 0)
            {
                return 0.00d;
            }
            // The pattern allows an optional sign, digits, an optional dot and at least one digit
            // at the end, so "12.5", "-.5" and "7" parse, while "1.", "1e3", "1,000" or text with
            // surrounding spaces give 0 instead of throwing.
            Regex re = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
            if (re.IsMatch(num))
            {
                return Double.Parse(num);
            }
            else
            {
                return 0.00d;
            }
        }

        public static decimal ParseDecimal(string num)
        {
            if (num == null || num.Trim().Length <= 0)
            {
                return 0.00M;
            }
            // Same pattern and fallback to 0 as ParseDouble, returning decimal.
            Regex re = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
            if (re.IsMatch(num))
            {
                return Decimal.Parse(num);
            }
            else
            {
                return 0.00M;
            }
        }


        /// <summary>
        /// 转换为整型
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int ParseInt(string num)
        {
            if (num == null || num.Trim().Length <= 0)
            {
                return 0;
            }
            // Digits with an optional sign only; text that matches but is outside the Int32 range,
            // such as eleven digits, still throws OverflowException from Int32.Parse.
            Regex re = new Regex(@"^([+-]?)[0-9]+$");
            if (re.IsMatch(num))
            {
                return System.Int32.Parse(num);
            }
            else
            {
                return 0;
            }
        }

        public static long ParseLong(string num)
        {
            if (num == null || num.Trim().Length <= 0)
            {
                return 0;
            }
            // At most 19 digits, yet a 19-digit value above Int64.MaxValue still throws
            // OverflowException.
            Regex re = new Regex(@"^([+-]?)[0-9]{1,19}$");
            if (re.IsMatch(num))
            {
                return System.Int64.Parse(num);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 1470283421000 GMT+8 10位为秒，后三位为毫秒
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime ParseDateTime(long timeStamp)
        {
            // The start is 1970-01-01 treated as UTC and shifted to local time. Appending seven
            // zeros multiplies the seconds by 10^7 to get ticks, so 1000 becomes 10,000,000,000
            // ticks, i.e. 1000 seconds after the epoch.
            DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(timeStamp +"0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        public static DateTime ParseDateTimeMs(long timeStamp)
        {
            DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Four zeros turn milliseconds into ticks (1 ms is 10,000 ticks); this is the inverse
            // of ParseTimeStamp.
            long lTime = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }
        public static DateTime ParseDateTime(String strDt)
        {
            // Length 19 with a dash is parsed exactly as yyyy-MM-dd HH:mm:ss, length 10 with a
            // dash as yyyy-MM-dd, and anything else by DateTime.Parse with the current culture; a
            // null string throws.
            if (strDt.Length == 19 && strDt.Contains("-"))
            {
                return DateTime.ParseExact(strDt, "yyyy-MM-dd HH:mm:ss", null);
            }
            else if (strDt.Length == 10 && strDt.Contains("-"))
            {
                return DateTime.ParseExact(strDt, "yyyy-MM-dd", null);
            }
            else
            {
                return DateTime.Parse(strDt);
            }
        }

        //时间转为时间戳
        public static long ParseTimeStamp(DateTime dtNow) {
            // Returns milliseconds since the local-time epoch, matching ParseDateTimeMs rather
            // than the seconds-based ParseDateTime.
            DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)dtNow.Subtract(dtStart).TotalMilliseconds;
        }

        public static string ParseString<T>(List<T> list)
        {
            // Joins each item's string form with commas, e.g. [1, 2, 3] gives "1,2,3"; an empty
            // list gives an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (T obj in list)
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(obj);
            }
            return sb.ToString();
        }

        public static String FormatMoney(string val)
        {
            // Null, blank or "0" give "0.00"; other text must parse as a double or FormatException
            // is thrown, and "3.5" becomes "3.50".
            if (val == null || val.Trim().Length <= 0 || val.Equals("0"))
            {
                return "0.00";
            }
            return double.Parse(val).ToString("0.00");
	    }
        #endregion

        #region 日志功能界面
        /// <summary>
        /// Lock object for Log, so threads of this process do not interleave their lines in the
        /// same file.
        /// </summary>
        private static Byte[] logLock = new byte[0];
        public static void Log(string logTag, string log)
        {
            lock (logLock)
            {
                if (logTag == null)
                {
                    logTag = "Normal";
                }
                // One file per tag in the application base directory, e.g. the Error tag writes
                // Error_log.txt; a null tag uses Normal.
                String logFile = AppDomain.CurrentDomain.BaseDirectory + logTag + "_log.txt";
                try
                {
                    FileInfo fileInfo = new FileInfo(logFile);
                    // OpenWrite does not truncate, and seeking to the end before writing appends
                    // the timestamped, tab-separated line.
                    using (FileStream file = fileInfo.OpenWrite())
                    {
                        StreamWriter sw = new StreamWriter(file);
                        sw.BaseStream.Seek(0, SeekOrigin.End);
                        sw.WriteLine("{0}\t{1}", DateTime.Now.ToString(), log);
                        sw.Flush();
                        sw.Close();
                        file.Close();
                    }
                }
                catch (Exception e)
                {
                    // Logging failures go only to the console, so Log never throws into its
                    // caller.
                    Console.WriteLine(e.ToString());
                }
            }
        }

        public static void LogErr(String message)
        {
            Log("Error", message);
        }

        public static void Log(String message)
        {
            Log(null, message);
        }

        public static void WriteLine(object msg, params object[] paras)
        {
            // With the Debug setting on, the message is formatted and appended to the Normal log;
            // otherwise it goes to the console only when format arguments are given, so a call
            // with an empty argument array prints nothing. A call with only a message binds to the
            // overload below.
            if (Properties.Settings.Default.Debug)
            {
                Log(string.Format(msg.ToString(), paras));
            }
            else
            {
                if (paras != null && paras.Length > 0)
                {
                    Console.WriteLine(msg.ToString(), paras);
                }
            }
        }

        public static void WriteLine(object msg)
        {
            // Debug on logs to file; otherwise the message goes to the console.
            if (Properties.Settings.Default.Debug)
            {
                Log(msg.ToString());
            }
            else
            {
                Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// 读取文本文件
        /// </summary>
        /// <param name="fileName">数据文件名</param>
        /// <returns></returns>
        public static string ReadTextFile(string fileName)
        {
            string content = string.Empty;
            // A missing file gives an empty string; the file is read as UTF-8.
            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
                {
                    content = reader.ReadToEnd();
                    reader.Close();
                }
            }
            return content;
        }

        /// <summary>
        /// 写文本文件
        /// </summary>
        /// <param name="fileName">数据文件名</param>
        /// <param name="content">构建好的</param>
        public static void WriteTextFile(string fileName, string content)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(fileName);
                // Create truncates or creates the file; the content is written with a trailing
                // line break and the UTF-8 preamble that Encoding.UTF8 emits, and failures are
                // logged.
                using (FileStream file = fileInfo.Create())
                {
                    StreamWriter sw = new StreamWriter(file, Encoding.UTF8);
                    sw.WriteLine(content);
                    sw.Flush();
                    sw.Close();
                    file.Close();
                }
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }
        #endregion

        #region 判断某个文件是否发生修改
        /// <summary>
        /// 去取文件的Md5哈希值
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // Lowercase hex of the file's MD5; any failure, such as a missing or locked file,
                // returns null.
                FileStream file = new FileStream(fileName, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        // 获取当前异常栈
        public static string CatchStackTrace()
        {
            // Captures the current call stack with file information; without debug symbols a
            // frame's line number reads 0.
            StackTrace st = new StackTrace(true);

            StringBuilder sbTrace = new StringBuilder();
            for (int i = 0; i < st.FrameCount; i++)
            {
                string className = st.GetFrame(i).GetType().ToString();
                int lineNumber = st.GetFrame(i).GetFileLineNumber();
                string methodName = st.GetFrame(i).GetMethod().Name;
                sbTrace.AppendLine("在 " + className + "." + methodName + " 第" + lineNumber + "行");
            }
            return sbTrace.ToString();
        }
        #region 用户信息
        /// <summary>
        /// 上报用户正在操作的日志
        /// </summary>
        public static ResponseResult ReportUserLog(string moduleId, string moduleName, string operationId, string operationName, string content)
        {
            // Posts the five values as param1 to param5 of the SecurityService ReportUserLog
            // action and returns the raw reply and status without passing them through ParseError.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection posts = new System.Collections.Specialized.NameValueCollection();
            posts.Add("service", "SecurityService");
            posts.Add("action", "ReportUserLog");
            posts.Add("param1", moduleId);
            posts.Add("param2", moduleName);
            posts.Add("param3", operationId);
            posts.Add("param4", operationName);
            posts.Add("param5", content);

            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(GetHttpServerAddress(), posts);
            responseResult.Status = client.StatusCode;

            client = null;

            return responseResult;
        }
        #endregion

        #region 用户自定义设置
        public static List<UserSetting> GetUserSettings(string include, string exclude, string prefix, out string errorMsg)
        {
            errorMsg = null;
            List<UserSetting> settingList = new List<UserSetting>();
            // Success needs status OK, a non-empty body that ParseError does not treat as an
            // error, and JSON whose "list" array holds objects with settingKey and settingValue.
            // Each failing step sets errorMsg instead; the list is never null, and entries read
            // before a parse failure remain in it.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection posts = new System.Collections.Specialized.NameValueCollection();
            posts.Add("service", "SecurityService");
            posts.Add("action", "GetUserSettingList");
            posts.Add("param1", include);
            posts.Add("param2", exclude);
            posts.Add("param3", prefix);
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(GetHttpServerAddress(), posts);
            responseResult.Status = client.StatusCode;
            client = null;

            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty( responseResult.Text))
                {
                    // ParseError also acts on forced-logout and expiry codes, which can restart or
                    // exit the application.
                    ResponseError errorObject = ParseError(responseResult.Text);
                    if (errorObject == null)
                    {
                        JsonObject jsonObject = new JsonObject();
                        try
                        {
                            jsonObject.Import(new JsonTextReader(new System.IO.StringReader(responseResult.Text)));
                            if (jsonObject.Contains("list"))
                            {
                                JsonArray itemArray = jsonObject["list"] as JsonArray;
                                for (int i = 0; i < itemArray.Count; i++)
                                {
                                    JsonObject itemObject = itemArray.GetObject(i);
                                    UserSetting userSetting = new UserSetting();
                                    userSetting.SettingKey = (string)itemObject["settingKey"];
                                    userSetting.SettingValue = (string)itemObject["settingValue"];
                                    settingList.Add(userSetting);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Utility.WriteLine(e.ToString());
                            errorMsg = "查询失败：" + e.Message;
                        }
                    }
                    else
                    {
                        errorMsg = errorObject.Message;
                    }
                }
                else
                {
                    errorMsg = "查询失败：无响应";
                }
            }
            else
            {
                errorMsg = "访问错误：" + responseResult.Status.ToString();
            }
            return settingList;
        }
        public static string GetUserSettingValue(string settingKey, out string errorMsg)
        {
            errorMsg = null;
            // Returns the trimmed body as the value, or null with errorMsg set. Only a null body
            // counts as no reply here, so an empty body comes back as an empty value.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection posts = new System.Collections.Specialized.NameValueCollection();
            posts.Add("service", "SecurityService");
            posts.Add("action", "GetUserSettingValue");
            posts.Add("param1", settingKey);
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(GetHttpServerAddress(), posts);
            responseResult.Status = client.StatusCode;
            client = null;

            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                if (responseResult.Text != null)
                {
                    ResponseError errorObject = ParseError(responseResult.Text);
                    if (errorObject == null)
                    {
                        return responseResult.Text.Trim();
                    }
                    else
                    {
                        errorMsg = errorObject.Message;
                    } //已有错误处理
                }
                else
                {
                    errorMsg = "查询失败：无响应";
                }
            }
            else
            {
                errorMsg = "访问错误：" + responseResult.Status.ToString();
            }
            return null;
        }

        public static bool SetUserSetting(string settingKey, string settingValue, out string errorMsg)
        {
            errorMsg = null;
            bool isSuccess = false;
            // True only when the reply is JSON with a success field that is true; a reply without
            // that field gives false while errorMsg stays null.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection posts = new System.Collections.Specialized.NameValueCollection();
            posts.Add("service", "SecurityService");
            posts.Add("action", "SetUserSetting");
            posts.Add("param1", settingKey);
            posts.Add("param2", settingValue);
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(GetHttpServerAddress(), posts);
            responseResult.Status = client.StatusCode;
            client = null;

            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseResult.Text))
                {
                    ResponseError errorObject = ParseError(responseResult.Text);
                    if (errorObject == null)
                    {
                        JsonObject jsonObject = new JsonObject();
                        try
                        {
                            jsonObject.Import(new JsonTextReader(new System.IO.StringReader(responseResult.Text)));
                            if (jsonObject.Contains("success"))
                            {
                                isSuccess = (bool)jsonObject["success"];
                            }

                        }
                        catch (Exception e)
                        {
                            Utility.WriteLine(e.ToString());
                            errorMsg = "解析用户设置列表错误：" + e.Message;
                        }
                    }
                    else
                    {
                        errorMsg = errorObject.Message;
                    }
                }
                else
                {
                    errorMsg = "设置失败：无响应";
                }
            }
            else
            {
                errorMsg = "访问错误：" + responseResult.Status.ToString();
            }
            return isSuccess;
        }
        #endregion

        #region 计算日期
        public static string GetTimeOutText(DateTime begin, DateTime end)
        {
            string timeoutTxt = string.Empty;
            // When begin is not after end the overdue text is returned. Otherwise the whole
            // minutes of begin - end are split into days, hours and minutes, e.g. 1 day, 2 hours
            // and 30 minutes give all three parts in that order; zero parts are omitted, so under
            // one minute gives an empty string.
            if (begin <= end)
            {
                timeoutTxt = "已超时";
            }
            else
            {
                TimeSpan span = begin - end;
                int totalMinutes = (int)span.TotalMinutes;
                int days = totalMinutes / (24 * 60);
                if (days > 0)
                {
                    timeoutTxt = days + "天";
                    totalMinutes -= days * 24 * 60;
                }
                int hours = totalMinutes / (60);
                if (hours > 0)
                {
                    timeoutTxt = timeoutTxt + hours + "小时";
                    totalMinutes -= hours * 60;
                }
                if (totalMinutes > 0)
                {
                    timeoutTxt = timeoutTxt + totalMinutes + "分钟";
                }
            }
            return timeoutTxt;
        }
        #endregion

        #region 播放提示音
        public static void PlayWarningSound() {
            try
            {
                // Each of these methods plays a wav file from the startup folder asynchronously; a
                // missing file or playback error is logged, not thrown.
                System.Media.SoundPlayer sp = new System.Media.SoundPlayer(System.Windows.Forms.Application.StartupPath + "/warning.wav");
                sp.Play();
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        public static void PlayNotifySound()
        {
            try
            {
                System.Media.SoundPlayer sp = new System.Media.SoundPlayer(System.Windows.Forms.Application.StartupPath + "/notify.wav");
                sp.Play();
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        public static void PlayWeightSound()
        {
            try
            {
                var sp = new System.Media.SoundPlayer(System.Windows.Forms.Application.StartupPath + "/weight.wav");
                sp.Play();
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        public static void PlaySuccessSound() {
            try {
                System.Media.SoundPlayer sp = new System.Media.SoundPlayer(System.Windows.Forms.Application.StartupPath + "/success.wav");
                sp.Play();
            } catch (Exception e) {
                Utility.WriteLine(e.ToString());
            }
        }
        #endregion

        #region 坐标
        public static System.Drawing.Point GetPointToWindow(Control ctl)
        {
            // Starts from the control's offset in its parent and adds each ancestor's Left and Top
            // up to, but not including, the top-level form, giving a position relative to the
            // form's client area; a button at (10,5) in a panel at (100,40) gives (110,45).
            Point point = new Point(ctl.Left, ctl.Top);
            ctl = ctl.Parent;
            while (!ctl.Equals(ctl.TopLevelControl))
            {
                Utility.WriteLine("ctl "+ctl+" left="+ctl.Left+",top="+ctl.Top);
                point.X += ctl.Left;
                point.Y += ctl.Top;
                ctl = ctl.Parent;
            }
            return point;
        }
        #endregion

        #region NULL相等
        public static bool Equals(object a, object b)
        {
            // Both null are equal; otherwise the non-null side's Equals decides, so Equals(null,
            // x) calls x.Equals(null).
            if (a == null && b == null)
            {
                return true;
            }
            else if (a != null)
            {
                return a.Equals(b);
            }
            return b.Equals(a);
        }
        #endregion

        #region XML解析
        public static String EscapeXmlContent(String xml)
        {
            if (xml == null)
            {
                return null;
            }
            // & is replaced first so the ampersands of entities added afterwards are not escaped
            // again; "a<b & c" becomes "a&lt;b &amp; c".
            return xml.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }

        public static String DscapeXmlContent(String xml)
        {
            if (xml == null)
            {
                return null;
            }
            // Turns the five entities produced by EscapeXmlContent back into their characters.
            return xml.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&").Replace("&apos;", "'").Replace("&quot;", "\"");
        }

        public static String FormatXmlCDATA(String xml)
        {
            if (xml == null)
            {
                return null;
            }
            // Wraps the text unchanged in a CDATA section; null passes through.
            return string.Format("<![CDATA[{0}]]>", xml);
        }


        public static string CleanEmoji(String input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Each UTF-16 char is encoded alone to UTF-32; a surrogate half cannot be encoded
                // by itself and comes out as the replacement character U+FFFD, whose first two
                // bytes are 253 and 255. Every such half is removed, which strips characters
                // outside the Basic Multilingual Plane, most emoji among them; the loop walks the
                // original string while input is reassigned.
                foreach (char ss in input)
                {
                    byte[] encodedBytes =
                    System.Text.Encoding.UTF32.GetBytes(ss.ToString());
                    if (encodedBytes.Length > 1 && encodedBytes[0].ToString().Equals("253") && encodedBytes[1].ToString().Equals("255"))
                    {
                        input = input.Replace(ss.ToString(), string.Empty);
                    }
                }
            }
            return input;
        }
        #endregion

        #region 字节和流相互转换
        public static byte[] Bitmap2Byte(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes as PNG and rewinds the stream before reading the bytes back.
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                byte[] bytes = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(bytes, 0, Convert.ToInt32(stream.Length));
                return bytes;
            }
        }

        public static byte[] Stream2Byte(Stream stream)
        {
            // Reads Length bytes from the current position in a single Read call, so the stream
            // must be seekable and is expected to be at its start; it is rewound afterwards for
            // further use.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);

            // 设置当前流的位置为流的开始 
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }
        #endregion

        #region 字符串判断处理
        public static bool ExistsString(string sourceStr, char splitChar, string targetStr)
        {
            // Exact, case-sensitive match of whole items; items are not trimmed, so "a, b" does
            // not contain "b" because that item is " b". Blank items never match.
            if (!string.IsNullOrEmpty(sourceStr))
            {
                String[] items = sourceStr.Split(splitChar);
                foreach (String item in items)
                {
                    if (item.Trim().Length > 0 && item.Equals(targetStr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool ExistsString(string sourceStr, string targetStr)
        {
            // Comma-separated shorthand for the overload above.
            return ExistsString(sourceStr, ',', targetStr);
        }

        public static string RepeatChar(string c, int count)
        {
            // A count of zero or less gives an empty string.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {  
                sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion

        #region 掩码相关
        [Obsolete]
        internal static bool EqualsMaskVal(string realVal, string maskVal)
        {
            // Strings of equal length match when each position is equal or either side has '*'
            // there, e.g. "13*4" matches "1394" but not "139".
            if (realVal == null || maskVal == null)
            {
                return false;
            }
            if (realVal.Length != maskVal.Length)
            {
                return false;
            }
            for (int i = 0; i < realVal.Length; i++)
            {
                string maskChar = maskVal.Substring(i, 1);
                string realChar = realVal.Substring(i, 1);
                if (!maskChar.Equals(realChar) && !maskChar.Equals("*") && !realChar.Equals("*"))
                {
                    return false;
                }
            }
            return true;
        }

        public static string OutputReceiverAddress(Trade trade) {
            // For DY and KS trades the town is put in front of the address text; other trades use
            // the address alone.
            if ("DY".Equals(trade.TradeFrom) || "KS".Equals(trade.TradeFrom)) {
                return trade.ReceiverTown + trade.ReceiverAddress;
            }
            return trade.ReceiverAddress;
        }

        public static string ClearOrderIdNum(string subTidsWithNum) {
            // Drops everything from the first colon in each comma item, so "a:2,b:1,c" gives
            // "a,b,c".
            StringBuilder results = new StringBuilder();
            string[] subs = subTidsWithNum.Split(',');
            foreach (string sub in subs)
            { 
                string[] items = sub.Split(new char[]{':'});
                if (results.Length > 0)
                {
                    results.Append(",");
                }
                results.Append(items[0]);
            }
            return results.ToString();
        }
        #endregion

        public static string GetOrderStatusText(string status) {
            // Unknown or null statuses give an empty string; both closed statuses share one label.
            switch (status)
            { 
                case "TRADE_NO_CREATE_PAY":
                    return "非支付宝交易";
                case "PAY_PENDING":
                    return "付款确认中";
                case "WAIT_BUYER_PAY":
                    return "待买家付款";
                case "WAIT_SELLER_SEND_GOODS":
                    return "待卖家发货";
                case "SELLER_CONSIGNED_PART":
                    return "卖家部分发货";
                case "WAIT_BUYER_CONFIRM_GOODS":
                    return "待买家确认收货";
                case "TRADE_BUYER_SIGNED":
                    return "买家已签收";
                case "TRADE_FINISHED":
                    return "交易成功";
                case "WAIT_SELLER_CONFIRM_PAY":
                    return "待确认收款";
                case "TRADE_REFUNDING":
                    return "退款中";
                case "TRADE_CLOSED":
                    return "交易关闭";
                case "TRADE_CLOSED_BY_TAOBAO":
                    return "交易关闭";
                default:
                    return string.Empty;
            }
        }

        public static string GetRefundStatusText(string status) { 
            // Unlike GetOrderStatusText, an unknown status gives a fixed placeholder label; only
            // null gives an empty string.
            if (status==null)
            {
                return string.Empty;
            }
            switch (status)
            { 
                case "WAIT_SELLER_AGREE":
                    return "待卖家同意";
                case "WAIT_BUYER_PROCESS":
                    return "待买家处理";
                case "WAIT_PLATFORM_PROCESS":
                    return "待平台处理";
                case "WAIT_BUYER_RETURN_GOODS":
                    return "待买家退货";
                case "WAIT_SELLER_CONFIRM_GOODS":
                    return "待卖家确认收货";
                case "SELLER_REFUSE_BUYER":
                    return "卖家拒绝退款";
                case "CLOSED":
                    return "退款关闭";
                case "SUCCESS":
                    return "退款成功";
                case "UNDEFINED":
                    return "未知待查";
                case "PARTIAL_REFUNDING":
                    return "部分退款中";
                case "PARTIAL_REFUNDED":
                    return "已部分退款";
                case "PARTIAL_REFUND_FAILED":
                    return "部分退款失败";
                case "FULL_REFUNDING":
                    return "全额退款中";
                case "FULL_REFUNDED":
                    return "已全额退款";
                case "FULL_REFUND_FAILED":
                    return "全额退款失败";
                default:
                    return "无";
            }
        }


        public static String GenerateLocalCachePath(string url) {
            // The Cache folder under the startup path is created when missing. The file name is
            // the MD5 of the trimmed, lower-cased URL with no extension, so URLs differing only in
            // case or outer spaces share one file.
            string LocalAppImageCache = System.Windows.Forms.Application.StartupPath + "\\Cache\\";
            if (!Directory.Exists(LocalAppImageCache))
            {
                Directory.CreateDirectory(LocalAppImageCache);
            }
            return LocalAppImageCache + MD5Encode(url.Trim().ToLower(), Encoding.UTF8);
        }

        internal static byte[] GetQrCodeBytes(string url)
        {
            string localQrCodePath = url;
            // Values starting with http in any case are mapped to their cache file, anything else
            // is taken as a local path; this only reads, returning null when the file is missing
            // or reading fails.
            if (url.ToLower().StartsWith("http"))
            {
                localQrCodePath =GenerateLocalCachePath(url);
            }
            if (File.Exists(localQrCodePath))
            {
                try
                {
                    MemoryStream retVal = new MemoryStream();

                    using (FileStream fs = new FileStream(localQrCodePath, FileMode.Open, FileAccess.Read))
                    {
                        int val = -1;
                        // Copies the file byte by byte into memory and returns the collected
                        // array.
                        while ((val = fs.ReadByte()) != -1)
                        {
                            retVal.WriteByte((byte)val);
                        }
                        return retVal.ToArray();
                    }
                }
                catch(Exception ex)
                {
                    Utility.WriteLine(ex);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        


        public static int CheckPasswordLevel(string pwd)
        {
            // Scores how many character classes appear. For six or more characters the repeated
            // group leaves in groups 1 to 4 the last lowercase, uppercase, digit and other
            // character, and the replacement concatenates them, so "abc123" becomes "c3" and
            // scores 2, and "aB3$xy" scores 4. Shorter text matches the second branch, keeps its
            // last character and scores 1; an empty string scores 0.
            string result = Regex.Replace(pwd, @"^(?:([a-z])|([A-Z])|([0-9])|(.)){6,}|(.)+$", "$1$2$3$4$5");
            return result.Length;
        }

        /// <summary>
        /// 模糊手机号
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public static string FuzzifyMobile(string mobile)
        {
            // count = (length - 4) / 2 characters are kept at the front, the next four become
            // stars and the rest is kept, so 11 characters give count 3 and "12345678901" becomes
            // "123****8901". Under six characters the text is returned unchanged.
            if (mobile.Length < 6) {
                return mobile;
            }
            int count = (mobile.Length - 4) / 2;
            string first = mobile.Substring(0, count);
            return first + "****" + mobile.Substring(first.Length + 4, mobile.Length - first.Length - 4);
        }

        /// <summary>
        /// 模糊姓名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string FuzzifyName(string name)
        {
            // Keeps the first character and stars the rest, e.g. "abc" gives "a**"; a single
            // character is returned unchanged.
            if (name.Length > 1)
            {
                return name.Substring(0,1)+GenerateStars(name.Length - 1);
            }
            return name;
        }

        /// <summary>
        /// 模糊地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string FuzzifyAddress(string address)
        {
            // Keeps the first half rounded down and stars the rest, so 7 characters keep 3 and
            // star 4; up to two characters are returned unchanged.
            if (address.Length > 2)
            {
                int keepLen = address.Length / 2;
                return address.Substring(0, keepLen) + GenerateStars(address.Length - keepLen);
            }
            return address;
        }

        /// <summary>
        /// 生成一串星号
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private static string GenerateStars(int count)
        {
            // Capacity is preset to count; a count of zero or less gives an empty string.
            StringBuilder sb = new StringBuilder(count);
            for (int i = 0; i < count; i++)
            {
                sb.Append('*');
            }
            return sb.ToString();
        }

        /// <summary>
        /// 手机号未能解密的原因
        /// </summary>
        /// <param name="trade"></param>
        /// <returns></returns>
        internal static string AlterEncryptError(Trade trade)
        {
            // Picks, by trade source, the message telling the user which electronic waybill to
            // configure; a null trade and unlisted sources get generic texts.
            if (trade == null)
            {
                return "手机号不完整";
            }
            if ("PD".Equals(trade.TradeFrom))
            {
                return "请配置拼多多电子面单";
            }
            else if ("DY".Equals(trade.TradeFrom))
            {
                return "请配置抖店电子面单";
            }
            else if ("KS".Equals(trade.TradeFrom))
            {
                return "请配置快手电子面单";
            }
            else if ("HS".Equals(trade.TradeFrom))
            {
                return "请配置小红书电子面单";
            }
            else if ("WX".Equals(trade.TradeFrom))
            {
                return "请配置微信电子面单";
            }
            else if ("JD".Equals(trade.TradeFrom))
            {
                return "请配置京东无界电子面单";
            }
            else
            {
                return "手机号已加密";
            }
        }


        public static bool MatchBarcode(string source, string target) {
            // Case-insensitive. A source containing a comma is treated as a list and the target
            // must equal one whole item, so "A1,B2" matches "b2"; otherwise the two values must be
            // equal.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target))
            {
                return false;
            }
            if (source.Contains(","))
            {
                return Utility.ExistsString(source.ToLower(), target.ToLower());
            }
            else
            {
                return source.ToLower().Equals(target.ToLower());
            }
        }

        public static long GetLongValue(object val) {
            // Null or blank give 0; other text must parse as Int64, otherwise FormatException or
            // OverflowException is thrown.
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return Int64.Parse(val.ToString());
            }
            return 0;
        }

        public static double GetDoubleValue(object val)
        {
            // Null or blank give 0; other text must parse as double or FormatException is thrown.
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return Double.Parse(val.ToString());
            }
            return 0;
        }

        public static bool GetBooleanValue(object val) { 
            // Null or blank is false; otherwise the text must be true or false in any case, and
            // anything else throws FormatException.
            return (val != null) && (val.ToString().Trim().Length > 0) && (bool.Parse(val.ToString()));
        }

        public static string GetStringValue(object val)
        {
            // Both null and an empty string form give null, so callers see a single value for
            // missing text.
            if (val != null)
            {
                string valString = val.ToString();
                if (valString.Length <= 0)
                {
                    return null;
                }
                return valString;
            }
            return null;
        }

    }
}
