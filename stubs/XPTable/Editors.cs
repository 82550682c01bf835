// Stands in for the XPTable library (namespace XPTable.Editors): how a cell's edit starts and the editors laid over the cell.
using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Editors
{
    [Flags]
    public enum EditStartAction
    {
        DoubleClickAndF2Key = 1,
        SingleClick = 2,
        /// <summary>The key in Table.CustomEditKey starts the edit.</summary>
        CustomKey = 4
    }

    public enum DropDownStyle { DropDown, DropDownList }

    /// <summary>An editor shows a control over the cell; Enter or leaving the control keeps the value, Escape drops it.</summary>
    public abstract class CellEditor
    {
        private Table table;
        private int column;
        private int row;

        public Cell EditingCell { get; private set; }
        /// <summary>
        /// Only EndEdit is raised here, and its arguments carry no way to cancel; XPTable's cell
        /// editors also raise BeginEdit, and its edit event arguments let a handler cancel the
        /// edit.
        /// </summary>
        public event CellEditEventHandler EndEdit;

        internal abstract Control Control { get; }
        internal abstract void Load(Cell cell);
        internal abstract void Save(Cell cell);
        internal virtual void Shown() { }

        internal void Start(Table table, Cell cell, int column, int row, Rectangle bounds)
        {
            this.table = table;
            this.column = column;
            this.row = row;
            EditingCell = cell;
            Load(cell);
            if (Control.Parent != table)
            {
                table.Controls.Add(Control);
            }
            Control.Bounds = bounds;
            Control.Visible = true;
            Control.BringToFront();
            Control.Focus();
            Shown();
        }

        /// <summary>Ends the edit; refocus gives the focus back to the table (when the edit ends by a key, not by leaving).</summary>
        internal void Finish(bool keep, bool refocus = false)
        {
            Cell cell = EditingCell;
            if (cell == null)
            {
                return;
            }
            if (keep)
            {
                Save(cell);
                EndEdit?.Invoke(this, new CellEditEventArgs(cell, this, column, row));
            }
            EditingCell = null;
            Control.Visible = false;
            table.EditEnded(refocus);
        }

        private protected void Keys_Down(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                Finish(e.KeyCode == Keys.Enter, true);
            }
        }
    }

    /// <summary>The editor of text and number columns. A cell that holds only Data (a number) gets the parsed number back.</summary>
    internal class TextCellEditor : CellEditor
    {
        private readonly TextBox box = new TextBox { Visible = false, BorderStyle = BorderStyle.FixedSingle };

        public TextCellEditor()
        {
            box.KeyDown += Keys_Down;
            box.Leave += (s, e) => Finish(true);
        }

        internal override Control Control { get { return box; } }

        internal override void Load(Cell cell)
        {
            box.Text = cell.Display;
            box.SelectAll();
        }

        internal override void Save(Cell cell)
        {
            double d;
            if (cell.Text == null && cell.Data != null && double.TryParse(box.Text, out d))
            {
                cell.Data = d;
            }
            else
            {
                cell.Text = box.Text;
            }
        }
    }

    public class ComboBoxCellEditor : CellEditor
    {
        private readonly ComboBox combo = new ComboBox { Visible = false };
        private bool loading;

        public ComboBoxCellEditor()
        {
            combo.KeyDown += Keys_Down;
            combo.Leave += (s, e) => Finish(true);
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (!loading && EditingCell != null)
                {
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            };
            combo.DropDownClosed += (s, e) =>
            {
                // A pick from the list ends the edit once the list's own events are done.
                if (EditingCell != null && combo.DropDownStyle == ComboBoxStyle.DropDownList && combo.IsHandleCreated)
                {
                    combo.BeginInvoke((Action)(() => Finish(true, true)));
                }
            };
        }

        public ComboBox.ObjectCollection Items { get { return combo.Items; } }
        public object SelectedItem { get { return combo.SelectedItem; } }
        public event EventHandler SelectedIndexChanged;

        public DropDownStyle DropDownStyle
        {
            get { return combo.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { combo.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        internal override Control Control { get { return combo; } }

        internal override void Load(Cell cell)
        {
            loading = true;
            string text = cell.Display;
            int found = -1;
            for (int i = 0; i < combo.Items.Count && found < 0; i++)
            {
                if (text.Equals(combo.GetItemText(combo.Items[i])))
                {
                    found = i;
                }
            }
            combo.SelectedIndex = found;
            if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                combo.Text = text;
            }
            loading = false;
        }

        internal override void Shown()
        {
            if (combo.DropDownStyle == ComboBoxStyle.DropDownList && combo.Items.Count > 0)
            {
                combo.DroppedDown = true;
            }
        }

        internal override void Save(Cell cell)
        {
            cell.Text = combo.DropDownStyle == ComboBoxStyle.DropDownList ? (combo.SelectedItem == null ? cell.Text : combo.GetItemText(combo.SelectedItem)) : combo.Text;
        }
    }
}
