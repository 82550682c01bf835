/*
 * Builds the full category tree at construction from AppCache.ProductCategoryList, under a root
 * whose Tag is 1, and expands every node.
 */
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    /// <summary>
    /// 产品类别树：根节点“产品类别”(Tag = 1)，其下按 ParentId 挂出 AppCache.ProductCategoryList 的全部类别，节点 Tag 为类别编号
    /// </summary>
    public class CategoryTreeView : TreeView
    {
        public CategoryTreeView()
        {
            TreeNode root = new TreeNode("产品类别");
            root.Tag = 1;
            this.Nodes.Add(root);
            AddChildNodes(root);
            this.ExpandAll();
        }

        /// <summary>
        /// Recurses depth first: each call scans the whole list for categories whose ParentId
        /// equals this node's Tag, so categories not reachable from root 1 are left out.
        /// </summary>
        private void AddChildNodes(TreeNode parent)
        {
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.ParentId == (int)parent.Tag)
                {
                    TreeNode node = new TreeNode(category.CategoryName);
                    node.Tag = category.CategoryId;
                    parent.Nodes.Add(node);
                    AddChildNodes(node);
                }
            }
        }
    }
}
