/*
 * Shows the categories as a checkbox tree and returns the checked ones, with any renamed labels
 * written back. The CategoryList setter stores the list and builds the tree by recursive BuildNode
 * calls that search that stored list for children. Checking a node checks or clears its whole
 * subtree. CheckedList walks the tree again on every read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 勾选要导入的店铺自定义类目（可点击名称重命名）。CheckedList 按树的先序排列，上级类目总在下级之前
    /// </summary>
    public partial class DlgSelectTBCategory : Form
    {
        /// <summary>
        /// Kept so BuildNode can search the whole list for each node's children.
        /// </summary>
        private List<ProductCategory> categoryList;

        public DlgSelectTBCategory()
        {
            InitializeComponent();
        }

        public string TipMessage
        {
            set { labTip.Text = value; }
        }

        /// <summary>
        /// CategoryId 为店铺类目编号，ParentId 为上级类目编号（顶层为 0）
        /// </summary>
        public List<ProductCategory> CategoryList
        {
            set
            {
                categoryList = value;
                treeView1.Nodes.Clear();
                foreach (ProductCategory category in value)
                {
                    // A category whose parent id is 0, or whose parent is not in the list, becomes
                    // a root instead of being dropped.
                    if (category.ParentId == 0 || !value.Exists(c => c.CategoryId == category.ParentId))
                    {
                        treeView1.Nodes.Add(BuildNode(category));
                    }
                }
                treeView1.ExpandAll();
            }
        }

        public List<ProductCategory> CheckedList
        {
            get
            {
                List<ProductCategory> list = new List<ProductCategory>();
                AddChecked(treeView1.Nodes, list);
                return list;
            }
        }

        private TreeNode BuildNode(ProductCategory category)
        {
            TreeNode node = new TreeNode(category.CategoryName);
            node.Tag = category;
            foreach (ProductCategory child in categoryList)
            {
                // A category that lists itself as its own parent is excluded, so it does not
                // recurse into itself.
                if (child.ParentId == category.CategoryId && child != category)
                {
                    node.Nodes.Add(BuildNode(child));
                }
            }
            return node;
        }

        private static void AddChecked(TreeNodeCollection nodes, List<ProductCategory> list)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked)
                {
                    ProductCategory category = (ProductCategory)node.Tag;
                    // The possibly edited label is written back into the same category object the
                    // caller supplied, so renames reach the caller's list.
                    category.CategoryName = node.Text;
                    list.Add(category);
                }
                // Each node is added before its children, which gives the parent-first order.
                AddChecked(node.Nodes, list);
            }
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // 勾选或取消上级时下级随之变化
            if (e.Action != TreeViewAction.Unknown)
            {
                // Changes made by SetChecked raise AfterCheck with Action Unknown and are ignored
                // here, so only a user's click starts the cascade; SetChecked already walks the
                // whole subtree itself.
                SetChecked(e.Node.Nodes, e.Node.Checked);
            }
        }

        private static void SetChecked(TreeNodeCollection nodes, bool check)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = check;
                SetChecked(node.Nodes, check);
            }
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A null label means the edit ended without a change; a blank label is rejected and
            // the old name is kept.
            if (e.Label != null && e.Label.Trim().Length <= 0)
            {
                e.CancelEdit = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // CheckedList rebuilds the list from the tree on this read.
            if (CheckedList.Count <= 0)
            {
                MessageBox.Show("请勾选要导入的类别");
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
