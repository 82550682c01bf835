// Stands in for the DataGridViewAutoFilter library's custom filter header cell: a column header with a drop-down
// button at its right that lists the Filters (caption -> value); picking one raises OnFilterChanged with its value.
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace DataGridViewAutoFilter
{
    /// <summary>
    /// Paint adds a combo button at the header's right when Filters is not empty, drawn pressed
    /// while a filter value is set. A left click on that button opens a menu of the Filters
    /// captions with the current one ticked; choosing one sets SelectedFilterValue and raises
    /// OnFilterChanged with its value.
    /// </summary>
    public delegate void FilterChangedEventHandler(DataGridViewColumnHeaderCell sender, string selectedFilterValue);

    public class DataGridViewCustomFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        private const int ButtonWidth = 16;
        private string selectedFilterValue;

        public DataGridViewCustomFilterColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell)
        {
            ContextMenuStrip = oldHeaderCell.ContextMenuStrip;
            ErrorText = oldHeaderCell.ErrorText;
            Tag = oldHeaderCell.Tag;
            ToolTipText = oldHeaderCell.ToolTipText;
            Value = oldHeaderCell.Value;
            ValueType = oldHeaderCell.ValueType;
            if (oldHeaderCell.HasStyle)
            {
                Style = oldHeaderCell.Style;
            }
        }

        /// <summary>The captions the drop-down lists, each with the value it filters by, in the order added.</summary>
        public OrderedDictionary Filters { get; } = new OrderedDictionary();

        public event FilterChangedEventHandler OnFilterChanged;

        /// <summary>The value of the filter in force; null when none is.</summary>
        public string SelectedFilterValue
        {
            get { return selectedFilterValue; }
            set
            {
                selectedFilterValue = value;
                if (DataGridView != null)
                {
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        public void ResetFilter()
        {
            SelectedFilterValue = null;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (Filters.Count > 0 && cellBounds.Width > ButtonWidth + 4)
            {
                Rectangle button = Button(cellBounds);
                ControlPaint.DrawComboButton(graphics, button, string.IsNullOrEmpty(selectedFilterValue) ? ButtonState.Normal : ButtonState.Checked);
            }
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            Rectangle cell = DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
            if (Filters.Count > 0 && e.Button == MouseButtons.Left && Button(new Rectangle(0, 0, cell.Width, cell.Height)).Contains(e.X, e.Y))
            {
                ShowFilters(cell);
                return;
            }
            base.OnMouseDown(e);
        }

        private static Rectangle Button(Rectangle cell)
        {
            return new Rectangle(cell.Right - ButtonWidth - 3, cell.Y + (cell.Height - ButtonWidth) / 2, ButtonWidth, ButtonWidth);
        }

        private void ShowFilters(Rectangle cell)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (DictionaryEntry filter in Filters)
            {
                string filterValue = filter.Value as string;
                ToolStripMenuItem item = new ToolStripMenuItem(filter.Key.ToString()) { Checked = selectedFilterValue != null && selectedFilterValue == filterValue };
                item.Click += (s, e) =>
                {
                    SelectedFilterValue = filterValue;
                    OnFilterChanged?.Invoke(this, filterValue);
                };
                menu.Items.Add(item);
            }
            menu.Show(DataGridView, new Point(cell.Left, cell.Bottom));
        }
    }
}
