// Stands in for the XPTable library (namespace XPTable.Models): cells, rows, columns and the models a Table shows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;

namespace XPTable.Models
{
    public enum ColumnAlignment { Left, Center, Right }

    public enum GridLines { None, Columns, Rows, Both }

    /// <summary>ListView: the focus frame goes round the whole row; Grid: round the focused cell.</summary>
    public enum SelectionStyle { ListView, Grid }

    public class Cell
    {
        private string text;
        private object data;
        private Image image;
        private bool check;
        private Color foreColor = Color.Empty;
        private Color backColor = Color.Empty;
        internal Row row;

        public Cell() { }
        public Cell(string text) { this.text = text; }
        public Cell(object data) { this.data = data; }
        public Cell(string text, object data) { this.text = text; this.data = data; }
        public Cell(string text, bool check) { this.text = text; this.check = check; }
        public Cell(string text, Image image) { this.text = text; this.image = image; }

        public string Text { get { return text; } set { text = value; Changed(); } }
        public object Data { get { return data; } set { data = value; Changed(); } }
        public Image Image { get { return image; } set { image = value; Changed(); } }
        public bool Checked { get { return check; } set { check = value; Changed(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Changed(); } }
        public Color BackColor { get { return backColor; } set { backColor = value; Changed(); } }
        public object Tag { get; set; }
        public Row Row { get { return row; } }
        public int Index { get { return row == null ? -1 : row.Cells.IndexOf(this); } }

        internal string Display { get { return text ?? (data == null ? string.Empty : data.ToString()); } }

        private void Changed()
        {
            if (row != null)
            {
                row.CellChanged(this);
            }
        }
    }

    public class CheckBoxCell : Cell
    {
        public CheckBoxCell(string text, bool check) : base(text, check) { }
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Row owner;

        internal CellCollection(Row owner) { this.owner = owner; }

        protected override void InsertItem(int index, Cell item)
        {
            item.row = owner;
            base.InsertItem(index, item);
            owner.CellChanged(item);
        }

        protected override void SetItem(int index, Cell item)
        {
            item.row = owner;
            base.SetItem(index, item);
            owner.CellChanged(item);
        }
    }

    public class Row
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        internal TableModel model;
        internal int index = -1;
        internal bool selected;
        internal int selectedColumn;

        public Row(params Cell[] cells)
        {
            Cells = new CellCollection(this);
            foreach (Cell cell in cells)
            {
                Cells.Add(cell);
            }
        }

        public CellCollection Cells { get; }
        public object Tag { get; set; }
        public int Index { get { return index; } }
        public Color BackColor { get { return backColor; } set { backColor = value; CellChanged(null); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; CellChanged(null); } }

        internal void CellChanged(Cell cell)
        {
            if (model != null && model.table != null)
            {
                model.table.OnCellChanged(cell, this);
            }
        }
    }

    public class RowCollection : Collection<Row>
    {
        private readonly TableModel model;

        internal RowCollection(TableModel model) { this.model = model; }

        /// <summary>Adds the row at the end and gives its index.</summary>
        public new int Add(Row row)
        {
            base.Add(row);
            return row.index;
        }

        public void AddRange(Row[] rows)
        {
            foreach (Row row in rows)
            {
                Add(row);
            }
        }

        protected override void InsertItem(int index, Row item)
        {
            item.model = model;
            item.selected = false;
            base.InsertItem(index, item);
            Renumber(index);
        }

        protected override void SetItem(int index, Row item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Row row = this[index];
            Action remove = () =>
            {
                base.RemoveItem(index);
                row.model = null;
                row.index = -1;
                row.selected = false;
                Renumber(index);
            };
            if (row.selected)
            {
                model.ChangeSelection(remove);
            }
            else
            {
                remove();
            }
        }

        protected override void ClearItems()
        {
            Action clear = () =>
            {
                foreach (Row row in this)
                {
                    row.model = null;
                    row.index = -1;
                    row.selected = false;
                }
                base.ClearItems();
                Renumber(0);
            };
            if (this.Any(r => r.selected))
            {
                model.ChangeSelection(clear);
            }
            else
            {
                clear();
            }
        }

        /// <summary>Puts the rows in the given order (sorting).</summary>
        internal void Reorder(List<Row> rows)
        {
            Items.Clear();
            foreach (Row row in rows)
            {
                Items.Add(row);
            }
            Renumber(0);
        }

        private void Renumber(int from)
        {
            for (int i = from; i < Count; i++)
            {
                this[i].index = i;
            }
            if (model.table != null)
            {
                model.table.LayoutChangedSafe();
            }
        }
    }

    public class Selection
    {
        private readonly TableModel model;

        internal Selection(TableModel model) { this.model = model; }

        public Row[] SelectedItems { get { return model.Rows.Where(r => r.selected).ToArray(); } }

        internal int[] SelectedIndicies { get { return model.Rows.Where(r => r.selected).Select(r => r.index).ToArray(); } }

        public void Clear()
        {
            model.ChangeSelection(() =>
            {
                foreach (Row row in model.Rows)
                {
                    row.selected = false;
                }
            });
        }

        public void AddCell(int row, int column)
        {
            model.ChangeSelection(() =>
            {
                model.Rows[row].selected = true;
                model.Rows[row].selectedColumn = column;
            });
        }
    }

    public class TableModel
    {
        private int rowHeight = 20;
        internal Table table;

        public TableModel()
        {
            Rows = new RowCollection(this);
            Selections = new Selection(this);
        }

        public RowCollection Rows { get; }
        public Selection Selections { get; }
        public event SelectionEventHandler SelectionChanged;

        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                rowHeight = Math.Max(1, value);
                if (table != null)
                {
                    table.LayoutChangedSafe();
                }
            }
        }

        /// <summary>Runs a change of the selected rows and tells the listeners when the set of selected rows changed.</summary>
        internal void ChangeSelection(Action change)
        {
            int[] before = Selections.SelectedIndicies;
            change();
            int[] after = Selections.SelectedIndicies;
            if (table != null)
            {
                table.LayoutChangedSafe();
            }
            if (!before.SequenceEqual(after))
            {
                SelectionEventArgs e = new SelectionEventArgs(this, after);
                SelectionChanged?.Invoke(this, e);
                if (table != null)
                {
                    table.OnSelectionChanged(e);
                }
            }
        }
    }

    public class ColumnCollection : Collection<Column>
    {
        private readonly ColumnModel model;

        internal ColumnCollection(ColumnModel model) { this.model = model; }

        public void AddRange(Column[] columns)
        {
            foreach (Column column in columns)
            {
                Add(column);
            }
        }

        protected override void InsertItem(int index, Column item)
        {
            item.model = model;
            base.InsertItem(index, item);
            model.Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            model.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            model.Changed();
        }
    }

    public class ColumnModel
    {
        private int headerHeight = 22;
        internal Table table;

        public ColumnModel() { Columns = new ColumnCollection(this); }

        public ColumnCollection Columns { get; }
        public int HeaderHeight { get { return headerHeight; } set { headerHeight = value; Changed(); } }

        internal void Changed()
        {
            if (table != null)
            {
                table.LayoutChangedSafe();
            }
        }
    }

    /// <summary>A column: its caption, width and what its cells may do; subclasses draw the cells and give the editor.</summary>
    public abstract class Column
    {
        private string text;
        private int width = 75;
        private bool visible = true;
        private ColumnAlignment alignment;
        private CellEditor editor;
        internal ColumnModel model;

        public string Text { get { return text; } set { text = value; Changed(); } }
        public int Width { get { return width; } set { width = Math.Max(0, value); Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public ColumnAlignment Alignment { get { return alignment; } set { alignment = value; Changed(); } }
        public bool Editable { get; set; } = true;
        public bool Sortable { get; set; } = true;
        public bool Selectable { get; set; } = true;

        public CellEditor Editor
        {
            get { return editor ?? (editor = CreateEditor()); }
            set { editor = value; }
        }

        internal virtual CellEditor CreateEditor() { return new TextCellEditor(); }

        internal virtual int Compare(Cell a, Cell b)
        {
            return string.Compare(a == null ? null : a.Display, b == null ? null : b.Display, StringComparison.CurrentCulture);
        }

        internal virtual void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            DrawText(g, r, cell.Display, font, fore);
        }

        internal void DrawText(Graphics g, Rectangle r, string s, Font font, Color fore)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush brush = new SolidBrush(fore))
            {
                sf.Alignment = alignment == ColumnAlignment.Left ? StringAlignment.Near : alignment == ColumnAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                r.Inflate(-2, 0);
                g.DrawString(s, font, brush, r, sf);
            }
        }

        /// <summary>Where a box of the given width sits in the cell, following the column's alignment.</summary>
        internal Rectangle Place(Rectangle r, Size size)
        {
            int x = alignment == ColumnAlignment.Left ? r.X + 2 : alignment == ColumnAlignment.Center ? r.X + (r.Width - size.Width) / 2 : r.Right - size.Width - 2;
            return new Rectangle(x, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height);
        }

        private void Changed()
        {
            if (model != null)
            {
                model.Changed();
            }
        }
    }

    public class TextColumn : Column { }

    /// <summary>
    /// A number column here edits through the plain text editor that every column gets by default,
    /// unlike XPTable, whose number column uses its own number editor with up and down buttons.
    /// </summary>
    public class NumberColumn : Column
    {
        internal override int Compare(Cell a, Cell b)
        {
            return Number(a).CompareTo(Number(b));
        }

        private static double Number(Cell c)
        {
            double d;
            if (c == null)
            {
                return double.MinValue;
            }
            if (c.Data is IConvertible && c.Text == null)
            {
                try
                {
                    return Convert.ToDouble(c.Data);
                }
                catch (FormatException)
                {
                }
            }
            return double.TryParse(c.Display, out d) ? d : double.MinValue;
        }
    }

    public class ImageColumn : Column
    {
        internal override CellEditor CreateEditor() { return null; }

        internal override void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            Image image = cell.Image;
            if (image == null)
            {
                base.PaintCell(g, r, cell, font, fore);
                return;
            }
            int h = Math.Min(r.Height - 2, image.Height);
            int w = image.Height == 0 ? 0 : image.Width * h / image.Height;
            if (string.IsNullOrEmpty(cell.Text))
            {
                g.DrawImage(image, Place(r, new Size(w, h)));
                return;
            }
            g.DrawImage(image, r.X + 2, r.Y + (r.Height - h) / 2, w, h);
            DrawText(g, new Rectangle(r.X + w + 4, r.Y, Math.Max(0, r.Width - w - 4), r.Height), cell.Text, font, fore);
        }
    }

    public class CheckBoxColumn : Column
    {
        internal override CellEditor CreateEditor() { return null; }

        internal override int Compare(Cell a, Cell b)
        {
            return (a != null && a.Checked).CompareTo(b != null && b.Checked);
        }

        internal override void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            Rectangle box = string.IsNullOrEmpty(cell.Text) ? Place(r, new Size(13, 13)) : new Rectangle(r.X + 2, r.Y + (r.Height - 13) / 2, 13, 13);
            ControlPaint.DrawCheckBox(g, box, (cell.Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
            if (!string.IsNullOrEmpty(cell.Text))
            {
                DrawText(g, new Rectangle(box.Right + 2, r.Y, Math.Max(0, r.Right - box.Right - 2), r.Height), cell.Text, font, fore);
            }
        }
    }

    public class ButtonColumn : Column
    {
        internal override CellEditor CreateEditor() { return null; }

        internal override void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            Rectangle button = Rectangle.Inflate(r, -2, -2);
            if (button.Width > 4 && button.Height > 4)
            {
                ControlPaint.DrawButton(g, button, ButtonState.Normal);
            }
            DrawText(g, button, cell.Display, font, SystemColors.ControlText);
        }
    }

    public class ComboBoxColumn : Column
    {
        public bool ShowDropDownButton { get; set; } = true;

        internal override CellEditor CreateEditor() { return new ComboBoxCellEditor(); }

        internal override void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            if (ShowDropDownButton && r.Width > 20)
            {
                Rectangle button = new Rectangle(r.Right - 17, r.Y + 1, 16, r.Height - 2);
                ControlPaint.DrawComboButton(g, button, ButtonState.Flat);
                r.Width -= 17;
            }
            base.PaintCell(g, r, cell, font, fore);
        }
    }

    /// <summary>Shows the cell's Data as a percentage (0..100).</summary>
    public class ProgressBarColumn : Column
    {
        internal override CellEditor CreateEditor() { return null; }

        internal override int Compare(Cell a, Cell b)
        {
            return Percent(a).CompareTo(Percent(b));
        }

        internal override void PaintCell(Graphics g, Rectangle r, Cell cell, Font font, Color fore)
        {
            Rectangle bar = Rectangle.Inflate(r, -2, -3);
            if (bar.Width <= 2 || bar.Height <= 2)
            {
                return;
            }
            int p = Percent(cell);
            g.FillRectangle(SystemBrushes.Window, bar);
            g.FillRectangle(Brushes.LimeGreen, bar.X, bar.Y, bar.Width * p / 100, bar.Height);
            g.DrawRectangle(SystemPens.ControlDark, bar.X, bar.Y, bar.Width - 1, bar.Height - 1);
            using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(p + "%", font, Brushes.Black, bar, sf);
            }
        }

        private static int Percent(Cell c)
        {
            int p = 0;
            if (c != null && c.Data is IConvertible)
            {
                try
                {
                    p = Convert.ToInt32(c.Data);
                }
                catch (FormatException)
                {
                }
            }
            return Math.Max(0, Math.Min(100, p));
        }
    }
}
