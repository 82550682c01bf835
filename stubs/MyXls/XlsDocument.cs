// Stands in for org.in2bits.MyXls, the .xls reader and writer of the Excel exports and imports. The work is handed
// on to NPOI's HSSF workbook. Rows and columns count from 1, as in MyXls.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace org.in2bits.MyXls
{
    public enum VerticalAlignments
    {
        Centered
    }

    /// <summary>Colours by their index in the .xls palette.</summary>
    public enum Colors : short
    {
        Black = 8
    }

    public class XlsDocument
    {
        internal readonly HSSFWorkbook Book;

        public XlsDocument()
        {
            Book = new HSSFWorkbook();
            Workbook = new Workbook(Book);
        }

        public XlsDocument(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                Book = new HSSFWorkbook(stream);
            }
            Workbook = new Workbook(Book);
            FileName = Path.GetFileName(fileName);
        }

        public Workbook Workbook { get; }

        public string FileName { get; set; }

        /// <summary>NPOI always writes the standard OLE2 stream.</summary>
        public bool ForceStandardOle2Stream { get; set; }

        public XF NewXF()
        {
            return new XF(Book);
        }

        public void Save(string path, bool overwrite)
        {
            using (FileStream stream = new FileStream(Path.Combine(path, FileName), overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                Book.Write(stream);
            }
        }
    }

    public class Workbook
    {
        internal Workbook(HSSFWorkbook book)
        {
            Worksheets = new Worksheets(book);
        }

        public Worksheets Worksheets { get; }
    }

    public class Worksheets
    {
        private readonly HSSFWorkbook book;

        internal Worksheets(HSSFWorkbook book)
        {
            this.book = book;
        }

        public int Count
        {
            get { return book.NumberOfSheets; }
        }

        public Worksheet this[int index]
        {
            get { return new Worksheet(book.GetSheetAt(index)); }
        }

        public Worksheet Add(string name)
        {
            return new Worksheet(book.CreateSheet(name));
        }
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet)
        {
            this.sheet = sheet;
            Rows = new Rows(sheet);
            Cells = new Cells(sheet);
        }

        public Rows Rows { get; }

        public Cells Cells { get; }

        public void AddColumnInfo(ColumnInfo info)
        {
            for (int column = info.ColumnIndexStart; column <= info.ColumnIndexEnd; column++)
            {
                sheet.SetColumnWidth(column, info.Width);
            }
        }
    }

    public class ColumnInfo
    {
        public ColumnInfo(XlsDocument document, Worksheet sheet)
        {
        }

        public ushort ColumnIndexStart { get; set; }

        public ushort ColumnIndexEnd { get; set; }

        /// <summary>In 1/256 of a character.</summary>
        public ushort Width { get; set; }
    }

    public class Rows
    {
        private readonly ISheet sheet;

        internal Rows(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public int Count
        {
            get { return sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1; }
        }

        public Row this[ushort number]
        {
            get { return new Row(sheet.GetRow(number - 1)); }
        }
    }

    public class Row
    {
        private readonly IRow row;

        internal Row(IRow row)
        {
            this.row = row;
        }

        public int CellCount
        {
            get { return row == null || row.LastCellNum < 0 ? 0 : row.LastCellNum; }
        }

        public bool CellExists(ushort column)
        {
            return row != null && row.GetCell(column - 1) != null;
        }

        public Cell GetCell(ushort column)
        {
            return new Cell(row == null ? null : row.GetCell(column - 1));
        }

        public Cell CellAtCol(ushort column)
        {
            return GetCell(column);
        }
    }

    public class Cell
    {
        private readonly ICell cell;

        internal Cell(ICell cell)
        {
            this.cell = cell;
        }

        /// <summary>A number as double, text as string, a truth value as bool; null for a blank cell.</summary>
        public object Value
        {
            get
            {
                if (cell == null)
                {
                    return null;
                }
                CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                switch (type)
                {
                    case CellType.Numeric:
                        return cell.NumericCellValue;
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue;
                }
                return null;
            }
        }
    }

    public class Cells
    {
        private readonly ISheet sheet;

        internal Cells(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public void Add(int row, int column, object value, XF xf)
        {
            ICell cell = (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).CreateCell(column - 1);
            if (value is bool)
            {
                cell.SetCellValue((bool)value);
            }
            else if (value is double || value is float || value is decimal || value is int || value is long || value is short)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(Convert.ToString(value));
            }
            cell.CellStyle = xf.Style;
        }
    }

    /// <summary>A cell format: font, wrapping, alignment and borders.</summary>
    public class XF
    {
        internal readonly ICellStyle Style;

        internal XF(HSSFWorkbook book)
        {
            Style = book.CreateCellStyle();
            IFont font = book.CreateFont();
            Style.SetFont(font);
            Font = new Font(font);
        }

        public Font Font { get; }

        public bool TextWrapRight
        {
            set { Style.WrapText = value; }
        }

        public VerticalAlignments VerticalAlignment
        {
            set { Style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; }
        }

        /// <summary>Turned off, the cell has no borders.</summary>
        public bool UseBorder
        {
            set
            {
                if (!value)
                {
                    Style.BorderLeft = Style.BorderRight = Style.BorderTop = Style.BorderBottom = BorderStyle.None;
                }
            }
        }

        public ushort LeftLineStyle
        {
            set { Style.BorderLeft = (BorderStyle)value; }
        }

        public ushort RightLineStyle
        {
            set { Style.BorderRight = (BorderStyle)value; }
        }

        public ushort TopLineStyle
        {
            set { Style.BorderTop = (BorderStyle)value; }
        }

        public ushort BottomLineStyle
        {
            set { Style.BorderBottom = (BorderStyle)value; }
        }

        public Colors LeftLineColor
        {
            set { Style.LeftBorderColor = (short)value; }
        }

        public Colors RightLineColor
        {
            set { Style.RightBorderColor = (short)value; }
        }

        public Colors TopLineColor
        {
            set { Style.TopBorderColor = (short)value; }
        }

        public Colors BottomLineColor
        {
            set { Style.BottomBorderColor = (short)value; }
        }
    }

    public class Font
    {
        private readonly IFont font;

        internal Font(IFont font)
        {
            this.font = font;
        }

        /// <summary>In twentieths of a point.</summary>
        public ushort Height
        {
            set { font.FontHeightInPoints = value / 20.0; }
        }
    }
}
