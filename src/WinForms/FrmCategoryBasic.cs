/*
 * Base form for category and brand dialogs. The full constructor stores the owner page and the
 * edited category, sets the title and any label texts, then fills the template combo box.
 * btnOK_Click is an empty virtual, so saving belongs to subclasses; Cancel only closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 类别/品牌资料窗体基类：上级（txtParent.Tag 为上级编号）、名称和产品模板
    /// </summary>
    public partial class FrmCategoryBasic : Form
    {
        /// <summary>
        /// 打开本窗体的页面（TabProductCategory 或 TabBrandCategory），保存后由子类刷新
        /// </summary>
        protected UserControl parent;
        /// <summary>
        /// May be null; when it is set, its TemplateId chooses which template is preselected.
        /// </summary>
        protected ProductCategory category;

        /// <summary>
        /// This constructor leaves parent and category null and never fills the template list.
        /// </summary>
        public FrmCategoryBasic()
        {
            InitializeComponent();
        }

        /// <param name="labParentText">上级标签文字，null 用默认</param>
        /// <param name="labNameText">名称标签文字，null 用默认</param>
        public FrmCategoryBasic(UserControl owner, CategoryType type, string title, string labParentText, string labNameText, ProductCategory category)
        {
            InitializeComponent();
            this.parent = owner;
            this.category = category;
            this.Text = title;
            if (labParentText != null)
            {
                labParent.Text = labParentText;
            }
            if (labNameText != null)
            {
                labName.Text = labNameText;
            }
            // BindTemplates runs after category is assigned, because it reads category.TemplateId
            // to choose the selection.
            BindTemplates();
        }

        /// <summary>
        /// 模板下拉框：第 0 项为“无”，第 i 项为 AppCache.ProductTemplateList[i - 1]，以模板的属性名显示
        /// </summary>
        private void BindTemplates()
        {
            // Index 0 is the "无" entry and stays selected when no template matches the category.
            cmbTemplate.Items.Add("无");
            cmbTemplate.SelectedIndex = 0;
            if (AppCache.ProductTemplateList == null)
            {
                return;
            }
            foreach (ProductTemplate template in AppCache.ProductTemplateList)
            {
                List<string> names = new List<string>();
                XmlDocument doc = new XmlDocument();
                // Content must be valid XML: LoadXml throws on malformed content, and the
                // templates after it are not added.
                doc.LoadXml(template.Content);
                List<CustomProperty> props = Utility.ParseSalePropsXml(doc);
                if (props != null)
                {
                    foreach (CustomProperty prop in props)
                    {
                        names.Add(prop.Name);
                    }
                }
                // A template with no parsed properties still adds an empty item, which keeps item
                // i mapped to list entry i - 1; for example, properties 颜色 and 尺码 show as "颜色,尺码".
                cmbTemplate.Items.Add(string.Join(",", names.ToArray()));
                if (category != null && category.TemplateId == template.TemplateId)
                {
                    // Count - 1 is the item just added, so if several templates share the
                    // TemplateId, the last one is selected.
                    cmbTemplate.SelectedIndex = cmbTemplate.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// The base does nothing and leaves the form open; subclasses override this to save.
        /// </summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
