/*
 * A ComboBox whose drop-down is replaced by a TreeView hosted in a ToolStripDropDown. SetTreeView
 * must run first: before it, TreeView is null and clicks open nothing. WndProc swallows
 * left-button clicks and shows the tree instead. Picking a node makes its text the only list item
 * and copies the node's Tag into the box's Tag.
 */
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    /// <summary>
    /// 树状的下拉列表框
    /// </summary>
    public class ComboBoxTreeView : ComboBox
    {

        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONDBLCLK = 0x203;
        ToolStripControlHost treeViewHost;
        ToolStripDropDown dropDown;

        public ComboBoxTreeView()
        {
            // Also used as the height of the hosted tree in ShowDropDown.
            this.DropDownHeight = 150;

        }

        /// <summary>
        /// 给下拉菜单设置 树状视图
        /// </summary>
        public void SetTreeView(TreeView treeView)
        {
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            treeView.BorderStyle = BorderStyle.None;
            treeView.HideSelection = false;
            // The tree is wrapped so that a ToolStripDropDown can show it, and this host is what
            // ShowDropDown sizes.
            treeViewHost = new ToolStripControlHost(treeView);
            dropDown = new ToolStripDropDown();
            dropDown.Width = this.Width;
            dropDown.Items.Add(treeViewHost);
            // In DropDownList style the displayed text can only come from Items, which is why the
            // selection handlers put the node text into Items.
            this.DropDownStyle = ComboBoxStyle.DropDownList;


        }

        public void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clearing first leaves exactly one item, the current node's text.
            this.Items.Clear();
            this.Items.Add(this.TreeView.SelectedNode.Text);
            this.Tag = this.TreeView.SelectedNode.Tag;
            this.Text = this.TreeView.SelectedNode.Text;
            dropDown.Close();
        }

        /// <summary>
        /// Needs SetTreeView to have run, since TreeView is null before that. Also copies the
        /// node's Name onto this control's Name.
        /// </summary>
        public void SetCurSelected(TreeNode node)
        {
            this.TreeView.SelectedNode = node;
            this.Items.Clear();
            this.Items.Add(this.TreeView.SelectedNode.Text);
            this.SelectedIndex = 0;
            this.Name = this.TreeView.SelectedNode.Name;
            this.Tag = this.TreeView.SelectedNode.Tag;
        }

        public TreeView TreeView
        {
            get
            {
                if (treeViewHost == null)
                    return null;
                return treeViewHost.Control as TreeView;
            }
        }

        private void MyKeyPress(object sender, KeyPressEventArgs e)
        {
            e.KeyChar = (char)0;
        }


        /// <summary>
        /// 让下拉菜单显示出来
        /// </summary>
        private void ShowDropDown()
        {
            if (dropDown != null)
            {
                // The tree is two pixels narrower than DropDownWidth, and the drop-down opens just
                // below the box at y = Height.
                treeViewHost.Size = new System.Drawing.Size(this.DropDownWidth - 2, this.DropDownHeight);
                dropDown.Show(this, 0, this.Height);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Returning without calling base keeps the native list from opening, so the tree is
            // the only drop-down the user sees.
            if (m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_LBUTTONDOWN)
            {
                 ShowDropDown();
                return;
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dropDown != null)
                {
                    dropDown.Dispose();
                    dropDown = null;
                }

            }
            base.Dispose(disposing);
        }
    }
}
