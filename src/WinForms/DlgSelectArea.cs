/*
 * Lets the user tick provinces and saved custom-area sets, and returns the choice through
 * AreaNames as a comma list of names. The list may carry one suffix of the form
 * ";<option>(k1,k2)", built from the include/exclude combo and the keyword box. On Load, the
 * incoming AreaNames is split back into checked custom areas, checked provinces and the keyword
 * condition. The province list comes from AppCache.AreaMap. If that is empty, it is read from a
 * binary file, and if the file is missing or unreadable it is requested in the background and
 * bound when the request completes. OK writes the result back, and the custom-area link saves the
 * current selection as a new CustomArea.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 选择地区窗体
    /// </summary>
    public partial class DlgSelectArea : BasicForm
    {
        /// <summary>
        /// Caller sets this before showing the dialog to pre-check items, and reads it after OK.
        /// Load strips matched custom-area sets out of it, so the value changes even when the
        /// dialog is cancelled.
        /// </summary>
        string areaNames = string.Empty;

        /// <summary>
        /// 用户选择地区字符串
        /// </summary>
        public string AreaNames
        {
            get
            {
                return areaNames;
            }
            set
            {
                areaNames = value;
            }
        }

        /// <summary>
        /// When false, Load adds neither the all-regions entry nor the saved custom areas, and the
        /// save-as-custom link is hidden.
        /// </summary>
        bool allowCustomArea = true;

        /// <summary>
        /// 是否允许保存自定义地区
        /// </summary>
        public bool AllowCustomArea
        {
            get
            {
                return allowCustomArea;
            }
            set
            {
                allowCustomArea = value;
            }
        }

        /// <summary>
        /// Holds every custom-area set that Load checked, each preceded by a comma, with one comma
        /// at the end, e.g. ",A,B,C,". BindAreas then leaves any province found inside it
        /// unchecked.
        /// </summary>
        StringBuilder selectedCustomAreas = new StringBuilder();

        /// <summary>
        /// Created lazily by LoadAreaMapData and reused on later calls; only one request runs at a
        /// time.
        /// </summary>
        BackgroundWorker requestAreasWorker;

        public DlgSelectArea()
        {
            InitializeComponent();

            InitializeLastSize();

            // Text and value are the same string, and GetIncludeArea writes the selected value
            // straight into the result suffix. Load matches that suffix back with StartsWith, so
            // the two values must stay as they are.
            List<Option> optionList = new List<Option>();
            optionList.Add(new Option("包含", "包含"));
            optionList.Add(new Option("排除", "排除"));

            cmbInclude.DataSource = optionList;
            cmbInclude.DisplayMember = "Text";
            cmbInclude.ValueMember = "Value";
            cmbInclude.SelectedValue = "包含";
        }

        /// <summary>
        /// Order matters: custom areas are added and removed from AreaNames first, then provinces
        /// are bound against what remains, and only then is the include/exclude suffix parsed.
        /// </summary>
        private void DlgAutoFillNum_Load(object sender, EventArgs e)
        {
            // The all-regions entry goes in at index 0. btnOK_Click treats it as "everything" only
            // when it is the first checked item, and btnCustom_LinkClicked inserts new custom
            // areas right after it at index 1.
            if (allowCustomArea)
            {
                Top.Api.Domain.Area all = new Top.Api.Domain.Area();
                all.Name = "全部地区";
                all.Id = 0;
                this.chkList.Items.Add("全部地区");

                List<CustomArea> customAreaList = Dbase.CustomAreaDBManager.GetList();
                foreach (CustomArea item in customAreaList)
                {
                    // A custom area is pre-checked when its whole AreaNameSet string occurs
                    // anywhere in AreaNames.
                    bool check = AreaNames.IndexOf(item.AreaNameSet) >= 0;
                    chkList.Items.Add(item, check);
                    if (check)
                    {
                        //去除自定义地区所包含的地区
                        AreaNames = AreaNames.Replace(item.AreaNameSet, string.Empty);
                        // Each set gets a leading comma so the trailing comma added after the loop
                        // closes every name in the builder, which is what BindAreas' "name,"
                        // lookup relies on.
                        selectedCustomAreas.Append(",");
                        selectedCustomAreas.Append(item.AreaNameSet);
                    }
                }
                selectedCustomAreas.Append(",");
            }

            // The area map is loaded once and cached. If a background request is needed, BindAreas
            // below finds no map and adds nothing, and the completion handler binds the provinces
            // later.
            if (AppCache.AreaMap == null)
            {
                if (System.IO.File.Exists(FrmImportTaobaoOrder.AreaMapDatPath))
                {
                    try
                    {
                        using (System.IO.FileStream fileStream = new System.IO.FileStream(FrmImportTaobaoOrder.AreaMapDatPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                        {
                            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            // Any type in the stream other than the three allowed by AreaMapBinder
                            // throws. The catch below then logs the error and falls back to a
                            // fresh request.
                            formatter.Binder = new AreaMapBinder();
                            AppCache.AreaMap = formatter.Deserialize(fileStream) as List<Top.Api.Domain.Area>;
                            fileStream.Close();
                        }
                        Utility.WriteLine("loaded AreaMap from File.");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        LoadAreaMapData();
                    }
                }
                else
                {
                    LoadAreaMapData();
                }
            }
            BindAreas();

            string includeArea = null;
            string excludeArea = null;

            // Expected shape: "A,B;<option>(k1,k2)". Only the second ';'-separated part is parsed
            // for the keyword condition.
            if (AreaNames.IndexOf(";") >= 0)
            {
                string[] strAry = AreaNames.Split(';');

                // Captures everything between the first "(" and the last ")". For example,
                // "X(k1,k2)" gives "k1,k2", which is put back into txtInclude unchanged.
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\((.+)?\)");
                // Any suffix that does not start with the include value is treated as exclude.
                if (strAry[1].StartsWith("包含"))
                {
                    System.Text.RegularExpressions.Match match = reg.Match(strAry[1]);
                    if (match.Success)
                    {
                        includeArea = match.Groups[1].Value;
                    }
                }
                else//排除
                {
                    System.Text.RegularExpressions.Match match = reg.Match(strAry[1]);
                    if (match.Success)
                    {
                        excludeArea = match.Groups[1].Value;
                    }
                }
            }
            // The placeholder hint is hidden here because txtInclude now has text, and
            // txtInclude_Enter would not otherwise run.
            if (includeArea != null)
            {
                cmbInclude.SelectedValue = "包含";
                txtInclude.Text = includeArea;
                labIncludeHint.Visible = false;
            }
            else if (excludeArea != null)
            {
                cmbInclude.SelectedValue = "排除";
                txtInclude.Text = excludeArea;
                labIncludeHint.Visible = false;
            }
            this.btnCustom.Visible = AllowCustomArea;
        }

        /// <summary>
        /// 只允许反序列化地区列表所需的类型
        /// </summary>
        private sealed class AreaMapBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Builds the type from its serialized name and allows only List&lt;Area&gt;, Area and
            /// Area[]. Any other type raises SerializationException, so deserialization stops.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == typeof(List<Top.Api.Domain.Area>) || type == typeof(Top.Api.Domain.Area) || type == typeof(Top.Api.Domain.Area[]))
                {
                    return type;
                }
                throw new System.Runtime.Serialization.SerializationException("不允许的类型：" + typeName);
            }
        }

        void BindAreas()
        {
            if (AppCache.AreaMap != null)
            {
                foreach (var item in AppCache.AreaMap)
                {
                    // Only entries with Type 2 and ParentId 1 are listed. These are added as plain
                    // name strings, which btnOK_Click later appends as is.
                    if (item.Type == 2 && item.ParentId == 1)
                    {
                        // Replacing ";" with "," and appending "," gives every name in AreaNames a
                        // trailing comma. For example, "A,B;X(k)" becomes "A,B,X(k)," so "B,"
                        // matches and B is checked, unless B is already covered by a checked
                        // custom area.
                        bool check = ((AreaNames.Replace(";", ",") + ",").IndexOf(item.Name + ",") >= 0)
                            && selectedCustomAreas.ToString().IndexOf(item.Name + ",") < 0;
                        chkList.Items.Add(item.Name, check);
                    }
                }
            }
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            StringBuilder names = new StringBuilder();

            // CheckedItems follows list order, so this holds only when the all-regions entry at
            // index 0 is ticked. The result is then just the keyword suffix, or an empty string if
            // there is none.
            if (chkList.CheckedItems.Count > 0 && chkList.CheckedItems[0].ToString().Equals("全部地区"))
            {
                AreaNames = string.Empty + GetIncludeArea();
                this.DialogResult = DialogResult.OK;
                return;
            }
            else
            {
                // Two passes put all plain province names first and all custom-area sets after
                // them. For example, provinces A, B plus a custom set "C,D" give "A,B,C,D".
                for (int i = 0; i < chkList.CheckedItems.Count; i++)
                {
                    if (chkList.CheckedItems[i] is CustomArea)
                    {
                        continue;
                    }
                    if (names.Length > 0)
                    {
                        names.Append(",");
                    }
                    names.Append(chkList.CheckedItems[i].ToString());
                }
                for (int i = 0; i < chkList.CheckedItems.Count; i++)
                {
                    if (chkList.CheckedItems[i] is CustomArea)
                    {
                        CustomArea area = chkList.CheckedItems[i] as CustomArea;
                        if (names.Length > 0)
                        {
                            names.Append(",");
                        }
                        names.Append(area.AreaNameSet);
                    }
                }
                // If a custom set already brought its own ";" condition, the keyword box is
                // ignored, so the result never holds two suffixes.
                if (names.ToString().IndexOf(";") < 0)
                {
                    names.Append(GetIncludeArea());
                }

                // Returning without setting DialogResult keeps the dialog open.
                if (names.Length <= 0)
                {
                    MessageBox.Show("请选择地区");
                    return;
                }
                AreaNames = names.ToString();
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns "" when the keyword box is blank. Otherwise it returns ";" + combo value + "(" +
        /// keywords + ")". Full-width commas become ASCII commas, and items are not trimmed. For
        /// example, "k1，k2" gives ";&lt;value&gt;(k1,k2)".
        /// </summary>
        string GetIncludeArea()
        {
            if (txtInclude.Text.Trim().Length > 0)
            {
                string include = ";" + cmbInclude.SelectedValue + "(";
                string[] arry = txtInclude.Text.Trim().Replace("，", ",").Split(',');
                foreach (string item in arry)
                {
                    // With a two-character option value the prefix ";xx(" is 4 characters long. A
                    // length above 4 therefore means at least one keyword has been written and a
                    // separator is needed.
                    if (include.Length > 4)
                    {
                        include += ",";
                    }
                    include += item;
                }
                include += ")";
                return include;
            }
            return string.Empty;
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnCheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkList.Items.Count; i++)
            {
                chkList.SetItemChecked(i, true);
            }
        }

        private void chkInversion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkList.Items.Count; i++)
            {
                chkList.SetItemChecked(i, !chkList.GetItemChecked(i));
            }
        }

        private void btnUncheck_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkList.Items.Count; i++)
            {
                chkList.SetItemChecked(i, false);
            }
        }

        /// <summary>
        /// Builds the set in list order, not in OK's provinces-then-custom order. It uses the same
        /// suffix rule and the same empty check as btnOK_Click.
        /// </summary>
        private void btnCustom_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StringBuilder areaNames = new StringBuilder();
            for (int i = 0; i < chkList.CheckedItems.Count; i++)
            {
                // All regions may be saved only together with a keyword condition, because without
                // one the set would have no content.
                if (chkList.CheckedItems[i].ToString().Equals("全部地区") && txtInclude.Text.Trim().Length <= 0)
                {
                    MessageBox.Show("“全部地区”不能保存为自定义地区");
                    return;
                }
                if (chkList.CheckedItems[i] is CustomArea)
                {
                    CustomArea area = chkList.CheckedItems[i] as CustomArea;
                    if (area.AreaNameSet.IndexOf(";") < 0)//不保存其他自定义地区的需要排除条件，防止排除越来越多导致错误。
                    {
                        if (areaNames.Length > 0)
                        {
                            areaNames.Append(",");
                        }
                        areaNames.Append(area.AreaNameSet);
                    }
                }
                else
                {
                    if (areaNames.Length > 0)
                    {
                        areaNames.Append(",");
                    }
                    areaNames.Append(chkList.CheckedItems[i].ToString());
                }
            }
            if (areaNames.ToString().IndexOf(";") < 0)
            {
                areaNames.Append(GetIncludeArea());
            }

            if (areaNames.Length <= 0)
            {
                MessageBox.Show("请选择地区");
                return;
            }
            CustomArea customArea = new CustomArea();
            customArea.AreaNameSet = areaNames.ToString();
            DlgCustomArea dlg = new DlgCustomArea();
            dlg.CustomArea = customArea;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                // Index 1 places the new entry right after the all-regions item. It is added
                // unchecked.
                chkList.Items.Insert(1, dlg.CustomArea);
            }
        }

        /// <summary>
        /// 异步获取省州信息
        /// </summary>
        public void LoadAreaMapData()
        {
            // A second call while a request is still running is only logged and ignored.
            if (requestAreasWorker != null && requestAreasWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }

            // Handlers are attached only once, when the worker is created, so repeated calls do
            // not stack duplicate handlers.
            if (requestAreasWorker == null)
            {
                requestAreasWorker = new BackgroundWorker();
                requestAreasWorker.DoWork += new DoWorkEventHandler(requestAreasWorker_DoWork);
                requestAreasWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreasWorker_RunWorkerCompleted);
            }
            requestAreasWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread and only stores the response. All use of the result and all UI
        /// work happen in RunWorkerCompleted.
        /// </summary>
        private void requestAreasWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Top.Api.Request.AreasGetRequest req = new Top.Api.Request.AreasGetRequest();
            req.Fields = "id,type,name,parent_id,zip";
            Trans.TopClient get = new Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            Top.Api.Response.AreasGetResponse response = get.Request<Top.Api.Response.AreasGetResponse>(req);
            e.Result = response;
        }

        private void requestAreasWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The request can finish after the dialog has closed. Binding into a disposed form is
            // skipped.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
            }
            // A thrown request shows up as e.Error. Reading e.Result in that case would throw, so
            // the response is taken only when there is no error.
            Top.Api.Response.AreasGetResponse rs = e.Error == null ? e.Result as Top.Api.Response.AreasGetResponse : null;
            if (rs != null)
            {
                if (!rs.IsError && rs.Areas != null)
                {
                    // The map is cached before the file write, so a failed write is only logged
                    // and the provinces are still bound.
                    AppCache.AreaMap = rs.Areas;
                    try
                    {
                        using (System.IO.FileStream fileStream = new System.IO.FileStream(Application.StartupPath + "/Data/AreaMap.dat",
                            System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fileStream, AppCache.AreaMap);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                    Utility.WriteLine("AreaMap request success:" + rs.Areas);
                    // Adds provinces after anything already in the list. At this point Load's own
                    // BindAreas call has added none, because the map was still null then.
                    BindAreas();
                }
                else
                {
                    Utility.WriteLine("AreaMap request Error:" + rs.ErrCode + "," + rs.SubErrCode);
                }
            }
            else
            {
                Utility.WriteLine("AreaMap request exception.");
            }
        }

        /// <summary>
        /// labIncludeHint sits over the text box as a placeholder. It is hidden on focus and shown
        /// again on leave only if the box is still blank.
        /// </summary>
        private void txtInclude_Enter(object sender, EventArgs e)
        {
            labIncludeHint.Visible = false;
        }

        private void txtInclude_Leave(object sender, EventArgs e)
        {
            if (txtInclude.Text.Trim().Length > 0)
            {
                labIncludeHint.Visible = false;
            }
            else
            {
                labIncludeHint.Visible = true;
            }
        }

        /// <summary>
        /// Clicking the placeholder label passes focus to the text box, which in turn hides the
        /// label through txtInclude_Enter.
        /// </summary>
        private void labIncludeHint_Click(object sender, EventArgs e)
        {
            txtInclude.Focus();
            this.ActiveControl = this.txtInclude;
        }
    }
}
