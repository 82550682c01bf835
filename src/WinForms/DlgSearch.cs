/*
 * Collects a trimmed keyword and the state of one checkbox per option of the assigned Property.
 * Assigning Property rebuilds the checkboxes, and PropertyResultSet reads them back by position.
 * On OK, the keyword is checked and compared with the previous Result to set FindNext, so one
 * instance should be kept and reused across searches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 查找对话框：关键字和可选的勾选项（Property 的每个选项一个勾选框）。
    /// 调用者创建一次反复使用；同一关键字再次查找时 FindNext 为 true。
    /// </summary>
    public partial class DlgSearch : Form
    {
        private CustomProperty property;

        public DlgSearch()
        {
            InitializeComponent();
        }

        public string DialogTitle
        {
            set { this.Text = value; }
        }

        public string FindLabel
        {
            set { labFind.Text = value; }
        }

        /// <summary>
        /// 允许空关键字（空关键字匹配全部）
        /// </summary>
        public bool AllowEmpty { get; set; }

        /// <summary>
        /// 是否接着上次的位置查找
        /// </summary>
        public bool FindNext { get; set; }

        /// <summary>
        /// 输入的关键字
        /// </summary>
        public string Result { get; private set; }

        /// <summary>
        /// 附加的勾选项
        /// </summary>
        public CustomProperty Property
        {
            get { return property; }
            set
            {
                property = value;
                // Any previous checkboxes are removed, so assigning again replaces the options
                // instead of adding to them.
                pnlOptions.Controls.Clear();
                if (property != null && property.Options != null)
                {
                    foreach (Option option in property.Options)
                    {
                        CheckBox box = new CheckBox();
                        box.AutoSize = true;
                        box.Text = option.Text;
                        box.Checked = option.Selected;
                        pnlOptions.Controls.Add(box);
                    }
                }
            }
        }

        /// <summary>
        /// 勾选项的结果，顺序同 Property.Options
        /// </summary>
        public List<Option> PropertyResultSet
        {
            get
            {
                List<Option> result = new List<Option>();
                // The i-th checkbox belongs to the i-th option because the setter adds them in
                // order and nothing else goes into the panel; new Option objects are returned, so
                // Property.Options itself is left unchanged.
                for (int i = 0; property != null && i < property.Options.Count; i++)
                {
                    Option option = new Option(property.Options[i].Value, property.Options[i].Text);
                    option.Selected = ((CheckBox)pnlOptions.Controls[i]).Checked;
                    result.Add(option);
                }
                return result;
            }
        }

        private void DlgSearch_Shown(object sender, EventArgs e)
        {
            txtKeyword.Focus();
            // Selecting the text lets a repeat search type straight over the old keyword.
            txtKeyword.SelectAll();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string keyword = txtKeyword.Text.Trim();
            // A keyword that is empty after trimming is rejected unless AllowEmpty is set.
            if (keyword.Length <= 0 && !AllowEmpty)
            {
                Utility.ShowToolTip(txtKeyword, "请输入关键字", true);
                return;
            }
            // The comparison runs before Result is overwritten: the first search compares against
            // null and gives false, and entering the same keyword again gives true.
            FindNext = keyword.Equals(Result);
            Result = keyword;
            this.DialogResult = DialogResult.OK;
        }
    }
}
