// Stands in for the XPTable library (namespace XPTable.Events): the event arguments and handlers a Table raises.
using System;
using XPTable.Editors;
using XPTable.Models;

namespace XPTable.Events
{
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);
    public delegate void CellButtonEventHandler(object sender, CellButtonEventArgs e);
    public delegate void CellFocusEventHandler(object sender, CellFocusEventArgs e);
    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);
    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    /// <summary>A cell and its place: Column is the index in the column model, Row the index in the table model.</summary>
    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell, int column, int row)
        {
            Cell = cell;
            Column = column;
            Row = row;
        }

        public Cell Cell { get; }
        public int Column { get; }
        public int Row { get; }
    }

    public class CellMouseEventArgs : CellEventArgs
    {
        public CellMouseEventArgs(Cell cell, int column, int row) : base(cell, column, row) { }
    }

    public class CellButtonEventArgs : CellEventArgs
    {
        public CellButtonEventArgs(Cell cell, int column, int row) : base(cell, column, row) { }
    }

    public class CellFocusEventArgs : CellEventArgs
    {
        public CellFocusEventArgs(Cell cell, int column, int row) : base(cell, column, row) { }
    }

    public class CellEditEventArgs : CellEventArgs
    {
        public CellEditEventArgs(Cell cell, CellEditor editor, int column, int row) : base(cell, column, row)
        {
            Editor = editor;
        }

        public CellEditor Editor { get; }
    }

    public class SelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Only the new selected indices are carried here, while XPTable's selection event
        /// arguments also give the old selected indices.
        /// </summary>
        public SelectionEventArgs(TableModel tableModel, int[] newSelectedIndicies)
        {
            TableModel = tableModel;
            NewSelectedIndicies = newSelectedIndicies;
        }

        public TableModel TableModel { get; }
        public int[] NewSelectedIndicies { get; }
    }
}
