/*
 * Shows a modal dialog where the user picks logistics services and fills in their attributes, then
 * hands the choices back as a JSON object and a readable summary. The caller passes the service
 * descriptions and any earlier config to the constructor, and sets CpName, Money,
 * IsLogisticsService and IsGlobalConfig before showing the dialog. Load adds one context-menu item
 * per service and builds rows for every required or already configured service. Each row panel's
 * Tag is "serviceCode,attributeCode", which FindRowByCode, btnDel_Click and btnOK_Click split to
 * find, remove or save rows. Each menu item's enabled and checked state shows whether its service
 * has rows. On OK, CheckData validates the text boxes, then ServiceConfig, ServiceText and
 * ApplyToAllLine are rebuilt and DialogResult becomes OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgWLBLogisticsService : BasicForm
    {
        /// <summary>
        /// Starts true, and Load copies it into the apply-to-all checkbox, so the box starts
        /// checked unless the caller sets this to false first.
        /// </summary>
        private bool isGlobalConfig = true;
        /// <summary>
        /// Read only in Load, where false hides the packaging and goods description panels;
        /// btnOK_Click still reads their text boxes either way.
        /// </summary>
        private bool isLogisticsService = true;
        private string cpName;
        /// <summary>
        /// Used as the default amount for number attributes of services whose code is "COD" or ends
        /// in "-COD", when no stored value above zero exists.
        /// </summary>
        private double money;
        /// <summary>
        /// Written only by btnOK_Click from the apply-to-all checkbox, so it keeps its default
        /// after Cancel.
        /// </summary>
        public bool ApplyToAllLine;
        /// <summary>
        /// Supplied by the caller and may be null, in which case Load adds no menu items and no
        /// service rows.
        /// </summary>
        private List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfoCols;
        /// <summary>
        /// On input, the saved config that Load reads: service code keys map to objects of
        /// attribute code to value, next to the plain string keys "packaging_description" and
        /// "goods_description". btnOK_Click replaces it with a new object, so a caller's reference
        /// to the old one is no longer what ServiceConfig returns.
        /// </summary>
        private JsonObject serviceConfig;
        /// <summary>
        /// Filled only in btnOK_Click; it stays as the caller set it when the dialog is cancelled.
        /// </summary>
        private string serviceText;

        /// <summary>
        /// 物流公司名
        /// </summary>
        public string CpName
        {
            get { return cpName; }
            set { cpName = value; }
        }

        /// <summary>
        /// 是否是全局定义的服务
        /// </summary>
        public bool IsGlobalConfig
        {
            get { return isGlobalConfig; }
            set { isGlobalConfig = value; }
        }

        /// <summary>
        /// 是否是物流服务（否时隐藏包装类型和货品类型）
        /// </summary>
        public bool IsLogisticsService
        {
            get { return isLogisticsService; }
            set { isLogisticsService = value; }
        }

        /// <summary>
        /// 使用该服务需要的费用
        /// </summary>
        public double Money
        {
            get { return money; }
            set { money = value; }
        }

        /// <summary>
        /// 服务配置信息，返回到调用方使用
        /// </summary>
        public JsonObject ServiceConfig
        {
            get { return serviceConfig; }
            set { serviceConfig = value; }
        }

        /// <summary>
        /// 服务配置信息的人读文本
        /// </summary>
        public string ServiceText
        {
            get { return serviceText; }
            set { serviceText = value; }
        }


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="serviceInfoCols">物流服务对象描述</param>
        /// <param name="serviceConfig">物流服务设置参数</param>
        public DlgWLBLogisticsService(List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfoCols, JsonObject serviceConfig)
        {
            InitializeComponent();
            InitializeLastSize();

            // Only stored here; rows and menu items are built in Load, so the list and config must
            // be ready before the dialog is shown.
            this.serviceInfoCols = serviceInfoCols;
            this.serviceConfig = serviceConfig;
        }

        /// <summary>
        /// 加载事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgWLBService_Load(object sender, EventArgs e)
        {
            // A null or empty CpName leaves the tab titled with just the "-物流服务" suffix.
            this.tabMain.Text = string.Format("{0}-物流服务", this.CpName);

            if (!IsLogisticsService)
            {
                this.pnlPackagingDescription.Visible = false;
                this.pnlGoodsDescription.Visible = false;
            }

            // Clearing first means the menu holds only items built from serviceInfoCols, each
            // tagged with its service info.
            this.menuService.Items.Clear();
            if (this.serviceInfoCols != null)
            {
                foreach (CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo in this.serviceInfoCols)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    // The Tag carries the service info back to menuItem_Click, RefreshMenuItems
                    // and btnDel_Click.
                    menuItem.Tag = serviceInfo;
                    menuItem.Text = serviceInfo.ServiceName;
                    menuItem.Click += new EventHandler(menuItem_Click);
                    this.menuService.Items.Add(menuItem);

                    // Rows are built for required services and for any service whose code is a
                    // top-level key of the saved config. For example, config {"X":{...}} brings
                    // back service "X" even when it is not required.
                    if (serviceInfo.Required
                        || (this.serviceConfig != null && this.serviceConfig.Contains(serviceInfo.ServiceCode)))
                    {
                        this.AddRowsFromServiceInfo(serviceInfo);
                    }
                }
            }

            // The two description keys sit beside the service keys in the same object, so they are
            // restored separately here.
            if (this.serviceConfig != null)
            {
                if (this.serviceConfig.Contains("packaging_description"))
                {
                    this.txtPackagingDescription.Text = this.serviceConfig["packaging_description"].ToString();
                }

                if (this.serviceConfig.Contains("goods_description"))
                {
                    this.txtGoodsDescription.Text = this.serviceConfig["goods_description"].ToString();
                }
            }

            // Called after all rows exist, so services already shown get their menu items disabled
            // and checked.
            this.RefreshMenuItems();
            this.chkApplyToAllLine.Checked = IsGlobalConfig;
        }

        /// <summary>
        /// Builds rows for one service: one row per supported attribute, or a single checkbox row
        /// tagged with attribute code "value" when the service has no attribute list. Each row
        /// starts with a remove button. Stored values come from serviceConfig through
        /// GetAttibuteValue.
        /// </summary>
        private void AddRowsFromServiceInfo(CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo)
        {
            if (serviceInfo.ServiceAttributes != null)
            {
                foreach (CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr in serviceInfo.ServiceAttributes)
                {
                    FlowLayoutPanel pnl = this.BuildRowPanel(serviceInfo.ServiceCode + "," + attr.AttributeCode);

                    pnl.Controls.Add(this.BuildRemoveButton(serviceInfo.ServiceName, serviceInfo.Required));

                    string attName = attr.AttributeName;
                    // With more than one attribute, the title gets the service name as a prefix.
                    // For example, service "Insure" with attributes "Amount" and "Level" shows
                    // "Insure,Amount", while a single attribute shows just "Amount".
                    if (serviceInfo.ServiceAttributes.Count > 1)
                    {
                        attName = serviceInfo.ServiceName + "," + attName;
                    }
                    switch (attr.AttributeType)
                    {
                        case "enum": //枚举  如果只有一个设置，则为必填项，否则就可以不填
                            pnl.Controls.Add(this.BuildTitleLabel(attName));

                            // Only a service's single enum attribute inherits the service's
                            // Required flag. With two or more attributes, each drop-down is
                            // treated as optional unless its own TypeDesc says otherwise.
                            bool required = false;
                            if (serviceInfo.ServiceAttributes.Count == 1)
                            {
                                required = serviceInfo.Required;
                            }
                            ComboBox cmb = this.BuildDropDownList(attr.AttributeName, attr.TypeDesc, required);
                            pnl.Controls.Add(cmb);

                            // A null or empty stored value keeps the first option, which
                            // BuildDropDownList has already selected.
                            string value = this.GetAttibuteValue(serviceInfo.ServiceCode, attr.AttributeCode);
                            if (!string.IsNullOrEmpty(value))
                            {
                                this.SelectedDropDownItem(cmb, this.GetAttibuteValue(serviceInfo.ServiceCode, attr.AttributeCode));
                            }

                            break;
                        case "number": //数字
                            pnl.Controls.Add(this.BuildTitleLabel(attName));

                            FormatTextBox txtNum = this.BuildNumberBox(attr.AttributeName, attr.TypeDesc);
                            pnl.Controls.Add(txtNum);

                            string numbertxt = this.GetAttibuteValue(serviceInfo.ServiceCode, attr.AttributeCode);
                            // A stored value is shown only if Utility.ParseDouble gives more than
                            // zero. Otherwise COD services fall back to Money and all others to
                            // "0". For example, stored "0" on service "COD" with Money 25.5 shows
                            // "25.5".
                            if (numbertxt != null && Utility.ParseDouble(numbertxt) > 0)
                            {
                                txtNum.Text = numbertxt;
                            }
                            else
                            {
                                if (serviceInfo.ServiceCode.EndsWith("-COD")
                                    || serviceInfo.ServiceCode.Equals("COD"))
                                {
                                    txtNum.Text = this.Money.ToString();
                                }
                                else
                                {
                                    txtNum.Text = "0";
                                }
                            }
                            break;
                        case "string": //字符串
                            pnl.Controls.Add(this.BuildTitleLabel(attName));

                            FormatTextBox txt = this.BuildTextBox(attr.AttributeName, attr.TypeDesc);
                            pnl.Controls.Add(txt);

                            // A missing value gives null here, which leaves the box empty.
                            txt.Text = this.GetAttibuteValue(serviceInfo.ServiceCode, attr.AttributeCode);
                            break;
                        case "boolean": //布尔值
                            // Boolean attributes have no separate label; the checkbox text carries
                            // the title, and its Tag keeps the attribute name for the summary.
                            CheckBox chk = this.BuildCheckBox(attr.AttributeName, attName);
                            pnl.Controls.Add(chk);

                            string boolvalue = this.GetAttibuteValue(serviceInfo.ServiceCode, attr.AttributeCode);
                            if (!string.IsNullOrEmpty(boolvalue))
                            {
                                chk.Checked = Boolean.Parse(boolvalue);
                            }
                            break;
                        // An unknown attribute type skips the row, so the panel and remove button
                        // built above are never added to pnlBody.
                        default:
                            continue;
                    }

                    // Rows are appended in service and attribute order, which is also the order
                    // btnOK_Click writes the summary.
                    this.pnlBody.Controls.Add(pnl);
                }
            }
            else
            {
                // A service without attributes becomes one checkbox whose text and Tag are both
                // the service name. When checked, OK saves it as {serviceCode: {"value": true}}.
                string name = serviceInfo.ServiceName;
                string att = "value";

                FlowLayoutPanel pnl = this.BuildRowPanel(serviceInfo.ServiceCode + "," + att);

                pnl.Controls.Add(this.BuildRemoveButton(serviceInfo.ServiceName, serviceInfo.Required));

                CheckBox chk = this.BuildCheckBox(name, name);
                pnl.Controls.Add(chk);

                string boolvalue = this.GetAttibuteValue(serviceInfo.ServiceCode, att);
                if (!string.IsNullOrEmpty(boolvalue))
                {
                    chk.Checked = Boolean.Parse(boolvalue);
                }

                this.pnlBody.Controls.Add(pnl);
            }
        }

        private string GetAttibuteValue(string serviceCode, string attibuteCode)
        {
            return GetAttibuteValue(serviceConfig, serviceCode, attibuteCode);
        }

        /// <summary>
        /// Reads config[serviceCode][attributeCode] as a string, or returns null when the config is
        /// null or has no such service or attribute. For example, with {"X":{"a":"1"}}, ("X","a")
        /// gives "1" and ("X","b") gives null. Being public and static, it can read a saved config
        /// without creating the dialog.
        /// </summary>
        public static string GetAttibuteValue(JsonObject config, string serviceCode, string attibuteCode)
        {
            if (config != null && config.Contains(serviceCode))
            {
                JsonObject valueObj = config[serviceCode] as JsonObject;
                if (valueObj.Contains(attibuteCode))
                {
                    return valueObj[attibuteCode].ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// 生成行容器
        /// </summary>
        /// <param name="code">物流服务代码，一个行行服务可以有多个带行控件</param>
        /// <returns></returns>
        private FlowLayoutPanel BuildRowPanel(string code)
        {
            // The code Tag is the only link between a row and its service. FindRowByCode matches
            // on its prefix, and btnOK_Click splits it to get the service and attribute codes.
            return new FlowLayoutPanel()
            {
                AutoSize = true,
                Tag = code,
                Margin = new System.Windows.Forms.Padding(3, 1, 3, 1),
                Padding = new System.Windows.Forms.Padding(0, 3, 0, 0),
                Size = new System.Drawing.Size(300, 26),
                AutoScroll = false
            };
        }

        /// <summary>
        /// 生成删除按钮
        /// </summary>
        /// <param name="name">物流服务对象描述</param>
        /// <returns></returns>
        private Control BuildRemoveButton(string name, bool required)
        {
            // The remove button is always the row's first control. btnDel_Click uses its Parent to
            // reach the row panel.
            Button btn = new Button();
            btn.FlatStyle = FlatStyle.Flat;
            btn.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_del_16;
            btn.Size = new System.Drawing.Size(27, 23);
            btn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.toolTip1.SetToolTip(btn, "移除物流服务[" + name + "]");
            btn.UseVisualStyleBackColor = true;

            // Required services get a disabled button, and the second SetToolTip replaces the
            // "remove" tip set above. Only optional services get the click handler.
            if (required)
            {
                btn.Enabled = false;
                this.toolTip1.SetToolTip(btn, "必选的物流服务不能移除");
            }
            else
            {
                btn.Click += new EventHandler(this.btnDel_Click);
            }
            return btn;
        }

        /// <summary>
        /// 生成标题文本框
        /// </summary>
        /// <param name="attName">物流服务对象描述</param>
        /// <returns></returns>
        private Control BuildTitleLabel(string attName)
        {
            Label lbl = new Label()
            {
                AutoSize = true,
                Padding = new System.Windows.Forms.Padding(0, 3, 0, 3),
                Margin = new System.Windows.Forms.Padding(3, 3, 3, 0),
                Text = attName
            };
            return lbl;
        }

        /// <summary>
        /// 生成下拉列表
        /// </summary>
        /// <param name="name">控件cmb用于识别的名字</param>
        /// <param name="json">物流服务对象描述</param>
        /// <param name="serviceRequired">物流服务对象是否强制</param>
        /// <returns></returns>
        private ComboBox BuildDropDownList(string name, string json, bool serviceRequired)
        {
            // DropDownList style allows only the listed options, so SelectedItem is always one of
            // the Option objects added below.
            ComboBox cmb = new ComboBox();
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.FormattingEnabled = true;
            cmb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            cmb.Size = new System.Drawing.Size(119, 20);

            List<Option> options = new List<Option>();
            int maxLength = 0;
            // TypeDesc is parsed as JSON that should hold a "desc" object mapping option values to
            // display text, plus an optional "required" flag. For example,
            // {"desc":{"A":"Alpha","B":"Beta"}} gives options A and B.
            JsonObject jsonObject = new JsonObject();
            try
            {
                jsonObject.Import(new JsonTextReader(new System.IO.StringReader(json)));
                if (jsonObject.Contains("desc"))
                {
                    // A "required" entry in TypeDesc overrides the value passed in from the
                    // service.
                    bool required = serviceRequired;
                    if (jsonObject.Contains("required"))
                    {
                        required = Boolean.Parse(jsonObject["required"].ToString());
                    }
                    // Optional lists get a leading entry whose Value is empty, so choosing it
                    // makes OK save an empty string for the attribute.
                    if (!required)
                    {
                        Option nullOption = new Option();
                        nullOption.Value = string.Empty;
                        nullOption.Text = "--可选--";
                        options.Add(nullOption);
                        if (nullOption.Text.Length > maxLength)
                        {
                            maxLength = nullOption.Text.Length;
                        }
                    }
                    JsonObject descs = jsonObject["desc"] as JsonObject;
                    foreach (string key in descs.Names)
                    {
                        Option option = new Option();
                        option.Value = key;
                        option.Text = descs[key].ToString();
                        options.Add(option);
                        if (option.Text.Length > maxLength)
                        {
                            maxLength = option.Text.Length;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // A parse failure is only logged, and the list keeps whatever options were added
                // before the error, possibly none.
                Utility.WriteLine(exp.ToString());
            }

            cmb.DisplayMember = "Text";
            cmb.ValueMember = "Value";
            foreach (Option option in options)
            {
                cmb.Items.Add(option);
            }
            // Width grows with the longest option text. For example, a longest text of 6
            // characters gives 30 + 6 × 14 = 114 pixels.
            cmb.Width = 30 + maxLength * 14;
            cmb.Tag = name;
            // Preselecting the first item means a list with items always has a selection, so OK
            // saves a value for it.
            if (cmb.Items.Count > 0)
            {
                cmb.SelectedIndex = 0;
            }
            return cmb;
        }

        /// <summary>
        /// Selects the option whose Value equals the given value, or the first option when none
        /// matches. The value must not be null, which the caller checks beforehand.
        /// </summary>
        private void SelectedDropDownItem(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                Option option = cmb.Items[i] as Option;
                if (value.Equals(option.Value))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            if (cmb.Items.Count > 0)
            {
                cmb.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 生成文本输入框
        /// </summary>
        /// <param name="name">控件txt用于识别的名字</param>
        /// <param name="json">物流服务对象描述</param>
        /// <returns></returns>
        private FormatTextBox BuildTextBox(string name, string json)
        {
            // Returns a FormatTextBox whose MustInput and Match settings are applied when
            // CheckData calls its Validate method.
            FormatTextBox txt = new FormatTextBox();
            txt.Size = new System.Drawing.Size(120, 21);
            txt.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            JsonObject jsonObject = new JsonObject();
            try
            {
                jsonObject.Import(new JsonTextReader(new System.IO.StringReader(json)));
                // Here "required" is read from the top level of TypeDesc. BuildNumberBox reads it
                // from inside "desc" instead.
                bool required = false;
                if (jsonObject.Contains("required"))
                {
                    required = Boolean.Parse(jsonObject["required"].ToString());
                }
                if (required)
                {
                    txt.MustInput = true;
                    txt.NoInputMessage = "请输入";
                }

                int maxLength = 512;
                int minLength = 0;

                if (jsonObject.Contains("maxLength"))
                {
                    maxLength = Int32.Parse(jsonObject["maxLength"].ToString());
                }
                if (jsonObject.Contains("minLength"))
                {
                    minLength = Int32.Parse(jsonObject["minLength"].ToString());
                }
                // Builds a length rule from the limits, with 0 to 512 as defaults. For example,
                // minLength 2 and maxLength 10 give "^(.){2,10}$".
                txt.Match = "^(.){" + minLength + "," + maxLength + "}$";
                txt.MatchMessage = string.Format("字符数要在{0}-{1}之间", minLength, maxLength);
            }
            catch (Exception exp)
            {
                // On a parse failure the error is logged and the box has no input or length rules,
                // so CheckData lets any text through.
                Utility.WriteLine(exp.ToString());
            }
            txt.Tag = name;
            return txt;
        }

        /// <summary>
        /// 生成数字输入框
        /// </summary>
        /// <param name="name">控件txt用于识别的名字</param>
        /// <param name="json">物流服务对象描述</param>
        /// <returns></returns>
        private FormatTextBox BuildNumberBox(string name, string json)
        {
            FormatTextBox txt = new FormatTextBox();
            txt.Size = new System.Drawing.Size(60, 21);
            txt.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            JsonObject jsonObject = new JsonObject();
            try
            {
                jsonObject.Import(new JsonTextReader(new System.IO.StringReader(json)));
                // When TypeDesc has a "desc" object, the "required" flag is read from inside it
                // rather than from the top level.
                if (jsonObject.Contains("desc"))
                {
                    jsonObject = jsonObject["desc"] as JsonObject;
                }
                bool required = false;
                if (jsonObject.Contains("required"))
                {
                    required = Boolean.Parse(jsonObject["required"].ToString());
                }
                if (required)
                {
                    txt.MustInput = true;
                    txt.NoInputMessage = "请输入";
                }

                // The same Match rule string is set on every number box, whether it is required or
                // not.
                txt.Match = "num+";
                txt.MatchMessage = "请填写合法的数值";
            }
            catch (Exception exp)
            {
                Utility.WriteLine(exp.ToString());
            }
            txt.Tag = name;
            return txt;
        }

        /// <summary>
        /// 生成复选框
        /// </summary>
        /// <param name="name">控件chk用于识别的名字</param>
        /// <param name="attName">物流服务对象属性综合显示用的名字</param>
        /// <returns></returns>
        private CheckBox BuildCheckBox(string name, string attName)
        {
            // The Tag is the text btnOK_Click puts after "√" in the summary when the box is
            // checked.
            CheckBox chk = new CheckBox()
            {
                AutoSize = true,
                Margin = new System.Windows.Forms.Padding(3, 5, 3, 3),
                Size = new System.Drawing.Size(100, 16),
                UseVisualStyleBackColor = true,
                Text = attName,
                Tag = name
            };
            return chk;
        }

        /// <summary>
        /// 刷新菜单的禁用状态
        /// </summary>
        private void RefreshMenuItems()
        {
            // Keeps each menu item in step with the rows: a service that has rows is disabled and
            // checked, and one without rows is enabled and unchecked, so a service cannot be added
            // twice from the menu.
            foreach (ToolStripMenuItem menuItem in this.menuService.Items)
            {
                if (menuItem.Tag != null)
                {
                    CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = menuItem.Tag as CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain;
                    List<FlowLayoutPanel> pnlCols = this.FindRowByCode(serviceInfo.ServiceCode);
                    if (pnlCols.Count > 0)
                    {
                        menuItem.Enabled = false;
                        menuItem.Checked = true;
                    }
                    else
                    {
                        menuItem.Enabled = true;
                        menuItem.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 按Code查找行控件
        /// </summary>
        /// <param name="code">物流服务代码，一个行行服务可以有多个带行控件</param>
        /// <returns></returns>
        private List<FlowLayoutPanel> FindRowByCode(string code)
        {
            // Matching on code plus a comma keeps prefixes apart. For example, "COD" matches
            // "COD,value" but not "COD2,value".
            List<FlowLayoutPanel> pnlCols = new List<FlowLayoutPanel>();
            foreach (Control control in this.pnlBody.Controls)
            {
                if (control is FlowLayoutPanel
                    && control.Tag != null
                    && control.Tag.ToString().StartsWith(code + ","))
                {
                    pnlCols.Add(control as FlowLayoutPanel);
                }
            }
            return pnlCols;
        }

        /// <summary>
        /// 从菜单中添加物流服务页面
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        private void menuItem_Click(object sender, EventArgs e)
        {
            // Adds the service's rows and disables its item directly, which gives the same state
            // RefreshMenuItems would set.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = menuItem.Tag as CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain;
            this.AddRowsFromServiceInfo(serviceInfo);
            menuItem.Checked = true;
            menuItem.Enabled = false;
        }

        /// <summary>
        /// 从界面移除物流服务页面
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnDel_Click(object sender, EventArgs e)
        {
            Control btnDel = sender as Control;
            // The button's parent is the row panel, and the part of its Tag before the comma is
            // the service code. For example, "X,a" gives "X".
            string code = btnDel.Parent.Tag as string;
            string serviceCode = code.Split(new char[] { ',' })[0];
            // All rows of the service are removed, so removing any one attribute removes the whole
            // service.
            List<FlowLayoutPanel> pnlCols = this.FindRowByCode(serviceCode);
            foreach (FlowLayoutPanel pnl in pnlCols)
            {
                this.pnlBody.Controls.Remove(pnl);
            }
            // Re-enables only the first menu item with the same service code, so the service can
            // be added again.
            foreach (ToolStripMenuItem menuItem in this.menuService.Items)
            {
                //恢复删除项对应的菜单
                if (menuItem.Tag != null)
                {
                    CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = menuItem.Tag as CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain;
                    if (serviceInfo.ServiceCode.Equals(serviceCode))
                    {
                        menuItem.Checked = false;
                        menuItem.Enabled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// OK按钮事件处理
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // If validation fails, the dialog stays open and nothing is changed.
            if (this.CheckData())
            {
                // A fresh object means services removed from the form disappear from the result
                // instead of being carried over from the old config.
                this.serviceConfig = new JsonObject();
                System.Text.StringBuilder serviceText = new System.Text.StringBuilder();

                foreach (Control container in this.pnlBody.Controls)
                {
                    if (container is FlowLayoutPanel && container.Tag != null)
                    {
                        string[] ids = container.Tag.ToString().Split(new char[] { ',' });
                        string serviceCode = ids[0];
                        string code = ids[1];
                        JsonObject attValues = null;
                        // Several rows of one service share one object, so all their attribute
                        // values end up under that one service key.
                        if (this.serviceConfig.Contains(serviceCode))
                        {
                            attValues = this.serviceConfig[serviceCode] as JsonObject;
                        }
                        else
                        {
                            attValues = new JsonObject();
                        }
                        foreach (Control control in container.Controls)
                        {
                            if (control is FormatTextBox)
                            {
                                FormatTextBox txt = control as FormatTextBox;
                                // Text and number boxes are always saved, even when empty. Only
                                // non-empty ones go into the summary, as "name:text;".
                                attValues.Put(code, txt.Text.Trim());
                                if (txt.Text.Trim().Length > 0)
                                {
                                    serviceText.AppendFormat("{0}:{1};", txt.Tag, txt.Text.Trim());
                                }
                            }
                            else if (control is ComboBox)
                            {
                                ComboBox cmb = control as ComboBox;
                                // The selected option's Value is saved, including the empty value
                                // of the optional entry. The option's text is added to the
                                // summary.
                                if (cmb.SelectedItem != null)
                                {
                                    Option option = cmb.SelectedItem as Option;
                                    attValues.Put(code, option.Value);
                                    serviceText.AppendFormat("{0};", option.Text);
                                }
                            }
                            else if (control is CheckBox)
                            {
                                CheckBox chk = control as CheckBox;
                                // Checkboxes are saved only when checked, so an unchecked checkbox
                                // row adds nothing.
                                if (chk.Checked)
                                {
                                    attValues.Put(code, chk.Checked);
                                    serviceText.AppendFormat("√{0};", chk.Tag);
                                }
                            }
                        }
                        // Services with no saved values are left out. Since text boxes and
                        // drop-downs with items always save something, in practice this drops
                        // services whose only rows are unchecked checkboxes.
                        if (attValues != null && attValues.HasMembers)
                        {
                            this.serviceConfig.Put(serviceCode, attValues);
                        }
                    }
                }
                
                // Blank descriptions leave their keys out of the config.
                if (this.txtPackagingDescription.Text.Trim().Length > 0)
                {
                    this.serviceConfig.Put("packaging_description", this.txtPackagingDescription.Text.Trim());
                }

                if (this.txtGoodsDescription.Text.Trim().Length > 0)
                {
                    this.serviceConfig.Put("goods_description", this.txtGoodsDescription.Text.Trim());

                    // The goods description becomes the summary only when no service contributed
                    // any text.
                    if (serviceText.Length <= 0)
                    {
                        serviceText.AppendFormat("物品描述:{0}", this.txtGoodsDescription.Text.Trim());
                    }
                }
                
                
                // Drops the trailing separator. For example, "√Sign;Alpha;" becomes "√Sign;Alpha".
                if (serviceText.ToString().EndsWith(";"))
                {
                    serviceText.Remove(serviceText.Length - 1, 1);
                }
                this.serviceText = serviceText.ToString();

                this.ApplyToAllLine = chkApplyToAllLine.Checked;
                // Setting DialogResult closes the modal dialog, and ShowDialog returns OK to the
                // caller.
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool CheckData()
        {
            // Checks only FormatTextBox controls inside service rows and stops at the first
            // failure. Drop-downs, checkboxes and the two description boxes are not checked here.
            foreach (Control container in this.pnlBody.Controls)
            {
                if (container is FlowLayoutPanel && container.Tag != null)
                {
                    foreach (Control control in container.Controls)
                    {
                        if (control is FormatTextBox)
                        {
                            FormatTextBox txt = control as FormatTextBox;
                            if (!txt.Validate(true))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cancel按钮事件处理
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Matches the designer's DialogResult on the button and the form's CancelButton, so
            // Escape closes the dialog the same way.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 显示菜单
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnAddService_Click(object sender, EventArgs e)
        {
            // The menu is shown first and then moved, so it appears just below the button's
            // bottom-left corner. PointToScreen of (0,0) gives the button's top-left corner in
            // screen coordinates, and the button's height is added to it.
            Control menuButton = sender as Control;
            this.menuService.Show();
            System.Drawing.Point location = menuButton.PointToScreen(new System.Drawing.Point());
            this.menuService.Left = location.X;
            this.menuService.Top = location.Y + menuButton.Height;
        }
    }
}
