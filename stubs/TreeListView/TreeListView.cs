// Stands in for the TreeListView control library (types in System.Windows.Forms): a details ListView whose items
// hold child items, shown indented under their parent with a +/- box to expand or collapse, and check boxes.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms
{
    public enum TreeListViewExpandMethod { EntireItemDoubleClick, None }

    public enum CheckStatus { Unchecked, Checked, Indeterminate }

    /// <summary>Recursive check boxes pass an item's tick to the items under it.</summary>
    public enum CheckBoxesTypes { None, Simple, Recursive }

    public class TreeListView : ListView
    {
        private const int Indent = 16;
        private CheckBoxesTypes checkBoxes;
        private TreeListViewItemCollection.TreeListViewItemCollectionComparer comparer = new TreeListViewItemCollection.TreeListViewItemCollectionComparer();

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            OwnerDraw = true;
            Items = new TreeListViewItemCollection(this, null);
        }

        /// <summary>The top-level items; each holds its children in its own Items.</summary>
        public new TreeListViewItemCollection Items { get; }

        public new List<TreeListViewItem> SelectedItems { get { return base.SelectedItems.Cast<TreeListViewItem>().ToList(); } }

        public TreeListViewExpandMethod ExpandMethod { get; set; }

        /// <summary>New items go in the order this comparer gives, unless its SortOrder is None.</summary>
        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer
        {
            get { return comparer; }
            set { comparer = value ?? new TreeListViewItemCollection.TreeListViewItemCollectionComparer(); }
        }

        public new SortOrder Sorting { get { return comparer.SortOrder; } set { comparer.SortOrder = value; } }

        /// <summary>Check boxes are drawn and toggled here (not by the ListView) so that child items have them too.</summary>
        public new CheckBoxesTypes CheckBoxes { get { return checkBoxes; } set { checkBoxes = value; Invalidate(); } }

        /// <summary>Scrolls the top-level item with this index into view.</summary>
        public new void EnsureVisible(int index)
        {
            Items[index].EnsureVisible();
        }

        public Rectangle GetSubItemRect(int index, int column)
        {
            return base.Items[index].SubItems[column].Bounds;
        }

        internal ListViewItemCollection Shown { get { return base.Items; } }

        internal void RaiseItemChecked(TreeListViewItem item)
        {
            Invalidate();
            OnItemChecked(new ItemCheckedEventArgs(item));
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = false;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            base.OnDrawSubItem(e);
            TreeListViewItem item = e.Item as TreeListViewItem;
            if (e.ColumnIndex > 0 || item == null)
            {
                e.DrawDefault = true;
                return;
            }
            Graphics g = e.Graphics;
            Rectangle r = e.Bounds;
            bool selected = item.Selected && (Focused || !HideSelection);
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : item.BackColor))
            {
                g.FillRectangle(back, r);
            }
            int x = r.X + item.Level * Indent;
            if (item.Items.Count > 0)
            {
                Rectangle box = new Rectangle(x + 3, r.Y + (r.Height - 9) / 2, 8, 8);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.ControlDark, box);
                g.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                if (!item.IsExpanded)
                {
                    g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                }
            }
            x += Indent;
            if (checkBoxes != CheckBoxesTypes.None)
            {
                ButtonState state = item.CheckStatus == CheckStatus.Checked ? ButtonState.Checked : item.CheckStatus == CheckStatus.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
                ControlPaint.DrawCheckBox(g, new Rectangle(x, r.Y + (r.Height - 13) / 2, 13, 13), state | ButtonState.Flat);
                x += Indent;
            }
            if (SmallImageList != null && item.ImageIndex >= 0 && item.ImageIndex < SmallImageList.Images.Count)
            {
                g.DrawImage(SmallImageList.Images[item.ImageIndex], x, r.Y + (r.Height - SmallImageList.ImageSize.Height) / 2);
                x += SmallImageList.ImageSize.Width + 2;
            }
            TextRenderer.DrawText(g, item.Text, item.Font, new Rectangle(x, r.Y, Math.Max(0, r.Right - x), r.Height),
                selected ? SystemColors.HighlightText : item.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeListViewItem item = GetItemAt(e.X, e.Y) as TreeListViewItem;
            if (item != null && e.Button == MouseButtons.Left)
            {
                int x = e.X - item.Bounds.X - item.Level * Indent;
                if (x >= 0 && x < Indent && item.Items.Count > 0)
                {
                    item.Toggle();
                }
                else if (checkBoxes != CheckBoxesTypes.None && x >= Indent && x < 2 * Indent)
                {
                    item.Checked = !item.Checked;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            TreeListViewItem item = GetItemAt(e.X, e.Y) as TreeListViewItem;
            if (item != null && ExpandMethod == TreeListViewExpandMethod.EntireItemDoubleClick && item.Items.Count > 0)
            {
                item.Toggle();
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            TreeListViewItem item = FocusedItem as TreeListViewItem;
            if (item != null && (e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract))
            {
                if (e.KeyCode == Keys.Add)
                {
                    item.Expand();
                }
                else
                {
                    item.Collapse();
                }
                e.Handled = true;
            }
            else if (item != null && checkBoxes != CheckBoxesTypes.None && e.KeyCode == Keys.Space)
            {
                item.Checked = !item.Checked;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        private bool isChecked;

        public TreeListViewItem(string text) : this(text, -1) { }

        public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
            Items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItemCollection Items { get; }
        public TreeListViewItem Parent { get; internal set; }
        internal bool IsExpanded { get; private set; }

        public new bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                TreeListView tree = TreeListView;
                if (tree != null)
                {
                    if (tree.CheckBoxes == CheckBoxesTypes.Recursive)
                    {
                        foreach (TreeListViewItem child in Items)
                        {
                            child.Checked = value;
                        }
                    }
                    tree.RaiseItemChecked(this);
                }
            }
        }

        /// <summary>Checked when the item is; Indeterminate when only some items under it are.</summary>
        public CheckStatus CheckStatus
        {
            get
            {
                if (isChecked)
                {
                    return CheckStatus.Checked;
                }
                return Items.Any(i => i.CheckStatus != CheckStatus.Unchecked) ? CheckStatus.Indeterminate : CheckStatus.Unchecked;
            }
        }

        internal int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

        /// <summary>The tree the item belongs to, shown or not.</summary>
        internal TreeListView TreeListView { get { return Parent != null ? Parent.TreeListView : Owner; } }

        internal TreeListView Owner { get; set; }

        internal bool IsShown { get { return ListView != null; } }

        public void Expand()
        {
            if (IsExpanded)
            {
                return;
            }
            IsExpanded = true;
            if (IsShown)
            {
                int at = Index + 1;
                foreach (TreeListViewItem child in Items)
                {
                    at = child.Show((TreeListView)ListView, at);
                }
                ListView.Invalidate();
            }
        }

        public void Collapse()
        {
            if (!IsExpanded)
            {
                return;
            }
            IsExpanded = false;
            if (IsShown)
            {
                ListView list = ListView;
                foreach (TreeListViewItem child in Items)
                {
                    child.Hide();
                }
                list.Invalidate();
            }
        }

        internal void Toggle()
        {
            if (IsExpanded)
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        public override void Remove()
        {
            if (Parent != null)
            {
                Parent.Items.Remove(this);
            }
            else if (Owner != null)
            {
                Owner.Items.Remove(this);
            }
        }

        /// <summary>Puts the item (and its open children) in the list at the given place; returns the place after them.</summary>
        internal int Show(TreeListView tree, int at)
        {
            tree.Shown.Insert(at++, this);
            if (IsExpanded)
            {
                foreach (TreeListViewItem child in Items)
                {
                    at = child.Show(tree, at);
                }
            }
            return at;
        }

        internal void Hide()
        {
            foreach (TreeListViewItem child in Items)
            {
                child.Hide();
            }
            if (IsShown)
            {
                base.Remove();
            }
        }

        /// <summary>The last row this item takes in the list (itself or its last open descendant).</summary>
        internal TreeListViewItem LastShown
        {
            get { return IsExpanded && Items.Count > 0 ? Items[Items.Count - 1].LastShown : this; }
        }
    }

    public class TreeListViewItemCollection : Collection<TreeListViewItem>
    {
        private readonly TreeListView tree;
        private readonly TreeListViewItem parent;

        internal TreeListViewItemCollection(TreeListView tree, TreeListViewItem parent)
        {
            this.tree = tree;
            this.parent = parent;
        }

        private TreeListView Tree { get { return tree ?? parent.TreeListView; } }

        protected override void InsertItem(int index, TreeListViewItem item)
        {
            TreeListView owner = Tree;
            if (owner != null && owner.Comparer.SortOrder != SortOrder.None && index == Count)
            {
                while (index > 0 && owner.Comparer.Compare(this[index - 1], item) > 0)
                {
                    index--;
                }
            }
            item.Parent = parent;
            item.Owner = tree;
            base.InsertItem(index, item);
            if (parent != null && !parent.IsShown)
            {
                return;
            }
            if (parent == null || parent.IsExpanded)
            {
                int at = index > 0 ? this[index - 1].LastShown.Index + 1 : parent == null ? 0 : parent.Index + 1;
                item.Show((TreeListView)(parent == null ? tree : parent.ListView), at);
            }
            else
            {
                parent.ListView.Invalidate();
            }
        }

        protected override void RemoveItem(int index)
        {
            TreeListViewItem item = this[index];
            item.Hide();
            item.Parent = null;
            item.Owner = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            if (tree != null)
            {
                tree.Shown.Clear();
            }
            else
            {
                foreach (TreeListViewItem item in this)
                {
                    item.Hide();
                }
            }
            foreach (TreeListViewItem item in this)
            {
                item.Parent = null;
                item.Owner = null;
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, TreeListViewItem item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        /// <summary>Orders items by the text of one column.</summary>
        public class TreeListViewItemCollectionComparer : IComparer<TreeListViewItem>
        {
            public int Column { get; set; }
            public SortOrder SortOrder { get; set; } = SortOrder.None;

            public int Compare(TreeListViewItem x, TreeListViewItem y)
            {
                string a = Column < x.SubItems.Count ? x.SubItems[Column].Text : string.Empty;
                string b = Column < y.SubItems.Count ? y.SubItems[Column].Text : string.Empty;
                int c = string.Compare(a, b, StringComparison.CurrentCulture);
                return SortOrder == SortOrder.Descending ? -c : SortOrder == SortOrder.Ascending ? c : 0;
            }
        }
    }
}
