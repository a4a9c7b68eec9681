// Stand-in for the spreadsheet host's object model (Microsoft.Office.Interop.Excel) and Office core
// (Microsoft.Office.Core): the host program cannot run here, so one application holds its active
// sheet in memory, and ranges are rectangles (areas) of cells on it. Formats, widths, cursors and
// screen updating are only stored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular, RibbonControlSizeLarge }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlPattern { xlPatternNone = -4142, xlPatternGray50 = -4125 }
    public enum XlInsertShiftDirection { xlShiftToRight = -4161 }
    public enum XlRangeValueDataType { xlRangeValueDefault = 10 }
    public enum XlMousePointer { xlDefault = -4143, xlWait = 2 }
    public enum XlPasteType { xlPasteAll = -4104 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }

    public class Window
    {
        public bool DisplayRightToLeft { get; set; }
    }

    public class WorksheetFunction
    {
        /// <summary>Counts the non-empty cells of the ranges given.</summary>
        public double CountA(object Arg1, params object[] rest)
        {
            // Arguments that are not ranges are skipped here, unlike Excel's CountA, which also
            // counts non-empty values passed in directly.
            return new[] { Arg1 }.Concat(rest).OfType<Range>().Sum(r => r.StoredCells().Count(c => !string.IsNullOrEmpty(Convert.ToString(c.Value))));
        }
    }

    public class Application
    {
        private bool interactive = true;

        /// <summary>A new application with one empty sheet, as a new workbook has.</summary>
        public Application()
        {
            // Excel's own Application starts with no workbook open, so its ActiveSheet is null
            // until one is added; this one starts with a sheet.
            ActiveSheet = new Worksheet(this);
            ActiveWindow = new Window();
            WorksheetFunction = new WorksheetFunction();
            ScreenUpdating = true;
        }

        public object ActiveSheet { get; set; }
        public Window ActiveWindow { get; private set; }
        public WorksheetFunction WorksheetFunction { get; private set; }
        public XlMousePointer Cursor { get; set; }
        public bool ScreenUpdating { get; set; }

        /// <summary>The selected cells; a new sheet has A1 selected.</summary>
        public object Selection { get; set; }

        /// <summary>True while the user is typing in a cell (the stand-in's way to show edit mode).</summary>
        public bool EditMode { get; set; }

        /// <summary>The range last copied, moved along by column inserts as the host does.</summary>
        internal Range CutCopyRange;

        public bool Interactive
        {
            get { return interactive; }
            set
            {
                if (EditMode)
                    throw new InvalidOperationException("Interactive cannot be set while a cell is being edited.");
                interactive = value;
            }
        }

        public Range Union(Range Arg1, Range Arg2, params object[] rest)
        {
            var result = new Range(Arg1.Sheet);
            foreach (Range r in new object[] { Arg1, Arg2 }.Concat(rest).OfType<Range>())
                result.Areas.AddRange(r.Areas);
            return result;
        }

        /// <summary>The cells common to both ranges, or null.</summary>
        public Range Intersect(Range Arg1, Range Arg2, params object[] rest)
        {
            var result = new Range(Arg1.Sheet);
            foreach (int[] a in Arg1.Areas)
                foreach (int[] b in Arg2.Areas)
                {
                    int[] c = { Math.Max(a[0], b[0]), Math.Max(a[1], b[1]), Math.Min(a[2], b[2]), Math.Min(a[3], b[3]) };
                    if (c[0] <= c[2] && c[1] <= c[3])
                        result.Areas.Add(c);
                }
            // Only Arg1 and Arg2 are intersected, and the extra ranges in rest are ignored, unlike
            // Excel, which intersects every range given.
            return result.Areas.Count == 0 ? null : result;
        }

        /// <summary>Turns R1C1 references into absolute A1 ones ("R2C3:R5C3" gives "$C$2:$C$5").</summary>
        public object ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, object ToReferenceStyle, object ToAbsolute, object RelativeTo)
        {
            // FromReferenceStyle, ToReferenceStyle, ToAbsolute and RelativeTo are ignored, and
            // only plain RnCn references are rewritten, always to absolute A1. Excel honours these
            // arguments and also reads relative R[n]C[n] forms.
            return Regex.Replace(Convert.ToString(Formula), @"R(\d+)C(\d+)", m => "$" + Range.ColumnName(int.Parse(m.Groups[2].Value)) + "$" + m.Groups[1].Value);
        }
    }

    /// <summary>One cell's value and formats.</summary>
    internal class Cell
    {
        public object Value;
        public bool Bold;
        public int Color;
        public XlPattern Pattern = XlPattern.xlPatternNone;
        public string NumberFormatLocal = "General";

        public Cell Copy()
        {
            return (Cell)MemberwiseClone();
        }
    }

    public class _Worksheet
    {
        public const int MaxRows = 0x100000, MaxColumns = 0x4000;
        internal readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        internal readonly Dictionary<int, double> widths = new Dictionary<int, double>();

        public _Worksheet(Application application)
        {
            Application = application;
            Name = "Sheet1";
            application.Selection = new Range(this, 1, 1, 1, 1);
        }

        public Application Application { get; private set; }
        public string Name { get; set; }

        public SheetCells Cells { get { return new SheetCells(this); } }

        public Range Columns { get { return new Range(this, 1, 1, MaxRows, MaxColumns) { kind = 1 }; } }

        /// <summary>From A1 to the last cell that holds a value (A1 alone on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                var used = cells.Where(p => p.Value.Value != null).Select(p => p.Key).ToList();
                // Only cells holding a value count, and the range always starts at A1. Excel's
                // UsedRange starts at the top-left used cell and also counts cells that only carry
                // formatting.
                return new Range(this, 1, 1, used.Count == 0 ? 1 : used.Max(k => (int)(k >> 16)), used.Count == 0 ? 1 : used.Max(k => (int)(k & 0xFFFF)));
            }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            return Cells.get_Range(Cell1, Cell2);
        }

        internal Cell GetCell(int row, int column, bool create)
        {
            long key = ((long)row << 16) | (uint)column;
            Cell cell;
            if (!cells.TryGetValue(key, out cell) && create)
                cells[key] = cell = new Cell();
            return cell;
        }

        /// <summary>Moves the cells at and right of a column by count columns (negative to close a gap).</summary>
        internal void ShiftColumns(int fromColumn, int count)
        {
            var moved = cells.Where(p => (p.Key & 0xFFFF) >= fromColumn).ToList();
            foreach (var p in moved)
                cells.Remove(p.Key);
            foreach (var p in moved)
            {
                long column = (p.Key & 0xFFFF) + count;
                if (column >= 1 && column <= MaxColumns)
                    cells[(p.Key & ~0xFFFFL) | column] = p.Value;
            }
            Range copied = Application.CutCopyRange;
            if (copied != null && copied.Sheet == this)
                foreach (int[] a in copied.Areas.Where(a => a[1] >= fromColumn))
                {
                    a[1] += count;
                    a[3] += count;
                }
        }
    }

    public class Worksheet : _Worksheet
    {
        public Worksheet(Application application) : base(application)
        {
        }
    }

    public class Font
    {
        private readonly Range range;
        internal Font(Range range) { this.range = range; }
        public object Bold
        {
            // For a range whose cells differ, this reports the first cell's setting, where Excel
            // returns null.
            get { return range.FirstCell.Bold; }
            set { range.ForEachCell(c => c.Bold = Convert.ToBoolean(value)); }
        }
        public object Color
        {
            get { return range.FirstCell.Color; }
            set { range.ForEachCell(c => c.Color = Convert.ToInt32(value)); }
        }
    }

    public class Interior
    {
        private readonly Range range;
        internal Interior(Range range) { this.range = range; }
        public object Pattern
        {
            get { return range.FirstCell.Pattern; }
            set { range.ForEachCell(c => c.Pattern = (XlPattern)value); }
        }
    }

    /// <summary>Cells of a sheet: one or more rectangular areas {top, left, bottom, right}, 1-based.</summary>
    public class Range
    {
        internal readonly List<int[]> Areas = new List<int[]>();
        /// <summary>What the indexer counts: 0 cells, 1 columns, 2 rows.</summary>
        internal int kind;

        internal Range(_Worksheet sheet)
        {
            Sheet = sheet;
        }

        internal Range(_Worksheet sheet, int top, int left, int bottom, int right) : this(sheet)
        {
            Areas.Add(new[] { top, left, bottom, right });
        }

        internal _Worksheet Sheet { get; private set; }
        private int[] Area { get { return Areas[0]; } }
        internal Cell FirstCell { get { return Sheet.GetCell(Area[0], Area[1], false) ?? new Cell(); } }

        public Application Application { get { return Sheet.Application; } }
        public int Count { get { return kind == 1 ? Area[3] - Area[1] + 1 : kind == 2 ? Area[2] - Area[0] + 1 : (Area[2] - Area[0] + 1) * (Area[3] - Area[1] + 1); } }

        public Range Cells { get { return new Range(Sheet, Area[0], Area[1], Area[2], Area[3]); } }
        public Range Rows { get { return new Range(Sheet, Area[0], Area[1], Area[2], Area[3]) { kind = 2 }; } }
        public Range Columns { get { return new Range(Sheet, Area[0], Area[1], Area[2], Area[3]) { kind = 1 }; } }
        public Range EntireColumn { get { return Map(a => new[] { 1, a[1], _Worksheet.MaxRows, a[3] }); } }
        public Range EntireRow { get { return Map(a => new[] { a[0], 1, a[2], _Worksheet.MaxColumns }); } }
        public Font Font { get { return new Font(this); } }
        public Interior Interior { get { return new Interior(this); } }

        /// <summary>Row, column (cells), or the n-th column or row, counted from the range's top left.</summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                int i = Convert.ToInt32(RowIndex);
                if (kind == 1)
                    return new Range(Sheet, Area[0], Area[1] + i - 1, Area[2], Area[1] + i - 1);
                if (kind == 2)
                    return new Range(Sheet, Area[0] + i - 1, Area[1], Area[0] + i - 1, Area[3]);
                int j = ColumnIndex is int ? (int)ColumnIndex : 1;
                return new Range(Sheet, Area[0] + i - 1, Area[1] + j - 1, Area[0] + i - 1, Area[1] + j - 1);
            }
            set { this[RowIndex, ColumnIndex].Value = value is Range ? ((Range)value).Value : (object)value; }
        }

        private Range Map(Func<int[], int[]> f)
        {
            var r = new Range(Sheet);
            r.Areas.AddRange(Areas.Select(f));
            return r;
        }

        /// <summary>The rows and columns of an area, cut at the used cells when it spans whole rows or columns.</summary>
        private IEnumerable<int[]> Positions()
        {
            int lastRow = 0, lastColumn = 0;
            if (Areas.Any(a => a[2] == _Worksheet.MaxRows || a[3] == _Worksheet.MaxColumns))
                foreach (long k in Sheet.cells.Keys)
                {
                    lastRow = Math.Max(lastRow, (int)(k >> 16));
                    lastColumn = Math.Max(lastColumn, (int)(k & 0xFFFF));
                }
            foreach (int[] a in Areas)
            {
                int bottom = a[2] == _Worksheet.MaxRows ? Math.Min(a[2], lastRow) : a[2];
                int right = a[3] == _Worksheet.MaxColumns ? Math.Min(a[3], lastColumn) : a[3];
                for (int r = a[0]; r <= bottom; r++)
                    for (int c = a[1]; c <= right; c++)
                        yield return new[] { r, c };
            }
        }

        internal IEnumerable<Cell> StoredCells()
        {
            return Positions().Select(p => Sheet.GetCell(p[0], p[1], false)).Where(c => c != null);
        }

        internal void ForEachCell(Action<Cell> action)
        {
            foreach (int[] p in Positions().ToList())
                action(Sheet.GetCell(p[0], p[1], true));
        }

        /// <summary>A single cell's value, or a 1-based object[rows, columns] of the first area.</summary>
        public object Value
        {
            get
            {
                if (Area[0] == Area[2] && Area[1] == Area[3])
                    return FirstCell.Value;
                var values = Array.CreateInstance(typeof(object), new[] { Area[2] - Area[0] + 1, Area[3] - Area[1] + 1 }, new[] { 1, 1 });
                foreach (int[] p in new Range(Sheet, Area[0], Area[1], Area[2], Area[3]).Positions())
                {
                    Cell cell = Sheet.GetCell(p[0], p[1], false);
                    values.SetValue(cell == null ? null : cell.Value, p[0] - Area[0] + 1, p[1] - Area[1] + 1);
                }
                return values;
            }
            // The same object goes into every cell, so an array is stored whole in each one. Excel
            // spreads a two-dimensional array across the cells instead.
            set { ForEachCell(c => c.Value = value is string && (string)value == "" ? null : value); }
        }

        public object get_Value(object RangeValueDataType)
        {
            return Value;
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            Value = value;
        }

        public object NumberFormatLocal
        {
            get { return FirstCell.NumberFormatLocal; }
            set { ForEachCell(c => c.NumberFormatLocal = Convert.ToString(value)); }
        }

        public object ColumnWidth
        {
            get { double w; return Sheet.widths.TryGetValue(Area[1], out w) ? w : 8.43; }
            set { for (int c = Area[1]; c <= Area[3]; c++) Sheet.widths[c] = Convert.ToDouble(value); }
        }

        /// <summary>Sizes each column to its longest text.</summary>
        public object AutoFit()
        {
            // The width is the text length plus one and is never below 8.43. Excel measures the
            // rendered text and can also narrow a column below the standard width.
            foreach (var column in Positions().GroupBy(p => p[1]))
                Sheet.widths[column.Key] = Math.Max(8.43, column.Select(p => Sheet.GetCell(p[0], p[1], false)).Max(c => c == null ? 0 : Convert.ToString(c.Value).Length) + 1);
            return true;
        }

        public object Clear()
        {
            foreach (int[] p in Positions().ToList())
                Sheet.cells.Remove(((long)p[0] << 16) | (uint)p[1]);
            return true;
        }

        public object Select()
        {
            Application.Selection = this;
            return true;
        }

        /// <summary>Inserts as many empty columns as the range spans, moving the others right.</summary>
        public object Insert(object Shift, object CopyOrigin)
        {
            // Shift and CopyOrigin are ignored, and whole columns always move right across every
            // row. In Excel, a cell range inserted with xlShiftToRight moves only the cells of its
            // own rows.
            Sheet.ShiftColumns(Area[1], Area[3] - Area[1] + 1);
            return true;
        }

        /// <summary>Deletes the range's columns, moving the others left.</summary>
        public object Delete(object Shift)
        {
            // Shift is ignored, and every column the range touches is emptied and closed up for
            // all rows. This differs from Excel's Delete on a range that is not whole columns.
            foreach (int[] a in Areas.OrderByDescending(a => a[1]).ToList())
            {
                new Range(Sheet, 1, a[1], _Worksheet.MaxRows, a[3]).Clear();
                Sheet.ShiftColumns(a[3] + 1, a[1] - a[3] - 1);
            }
            return true;
        }

        public object Copy(object Destination)
        {
            // Destination is ignored, so only the copy mark is set. Excel pastes straight into
            // Destination when one is given.
            Application.CutCopyRange = Map(a => (int[])a.Clone());
            return true;
        }

        /// <summary>Puts the copied cells, values and formats, at the range's top left.</summary>
        public object PasteSpecial(XlPasteType Paste, XlPasteSpecialOperation Operation, object SkipBlanks, object Transpose)
        {
            // Paste, Operation, SkipBlanks and Transpose are ignored, and everything is pasted as
            // is, unlike Excel, which applies them.
            Range source = Application.CutCopyRange;
            int[] s = source.Area;
            var copies = source.Positions().Select(p => new { p, cell = Sheet.GetCell(p[0], p[1], false) }).ToList();
            foreach (var c in copies)
            {
                long key = ((long)(c.p[0] - s[0] + Area[0]) << 16) | (uint)(c.p[1] - s[1] + Area[1]);
                if (c.cell == null)
                    Sheet.cells.Remove(key);
                else
                    Sheet.cells[key] = c.cell.Copy();
            }
            return true;
        }

        internal static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26)
                name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            // RowAbsolute, ColumnAbsolute and ReferenceStyle are ignored, and the address is
            // always absolute A1. Excel honours these arguments.
            return string.Join(",", Areas.Select(a => "$" + ColumnName(a[1]) + "$" + a[0] + (a[0] == a[2] && a[1] == a[3] ? "" : ":$" + ColumnName(a[3]) + "$" + a[2])));
        }

        /// <summary>A range from an A1 address ("$C$2:$C$5"), or spanning two ranges.</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            if (Cell1 is Range)
            {
                int[] a = ((Range)Cell1).Area, b = Cell2 is Range ? ((Range)Cell2).Area : a;
                return new Range(Sheet, Math.Min(a[0], b[0]), Math.Min(a[1], b[1]), Math.Max(a[2], b[2]), Math.Max(a[3], b[3]));
            }
            var refs = Regex.Matches(Convert.ToString(Cell1) + ":" + (Cell2 as string), @"\$?([A-Za-z]+)\$?(\d+)").Cast<Match>()
                .Select(m => new[] { int.Parse(m.Groups[2].Value), m.Groups[1].Value.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1) }).ToList();
            if (refs.Count == 0)
                return null;
            return new Range(Sheet, refs.Min(p => p[0]), refs.Min(p => p[1]), refs.Max(p => p[0]), refs.Max(p => p[1]));
        }
    }

    /// <summary>All cells of a sheet; adds the Range[cell1, cell2] property that the host's Cells has.</summary>
    public class SheetCells : Range
    {
        internal SheetCells(_Worksheet sheet) : base(sheet, 1, 1, _Worksheet.MaxRows, _Worksheet.MaxColumns)
        {
        }

        public SpanIndexer Range { get { return new SpanIndexer(this); } }

        public class SpanIndexer
        {
            private readonly SheetCells cells;
            internal SpanIndexer(SheetCells cells) { this.cells = cells; }
            public global::Microsoft.Office.Interop.Excel.Range this[object Cell1, object Cell2] { get { return cells.get_Range(Cell1, Cell2); } }
        }
    }
}
