// Stand-in for Microsoft.Office.Interop.Excel: one application with one worksheet,
// holding only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public enum XlCalculationState { xlDone = 0, xlCalculating = 1, xlPending = 2 }

    public enum XlSortOrder { xlAscending = 1, xlDescending = 2 }

    public class Application
    {
        public Application() { ActiveSheet = new Worksheet(this); ActiveCell = ActiveSheet.Cells[1, 1]; }

        public Worksheet ActiveSheet { get; }
        public Range ActiveCell { get; set; }
        /// <summary>
        /// Always xlDone, unlike Excel, which reports xlCalculating or xlPending while a
        /// recalculation is under way.
        /// </summary>
        public XlCalculationState CalculationState => XlCalculationState.xlDone;
        /// <summary>The cell whose formula is being computed.</summary>
        public Range Caller { get; internal set; }
        /// <summary>
        /// Always "16.0", unlike Excel, which gives the version of the running installation.
        /// </summary>
        public string Version => "16.0";
    }

    public class Worksheet
    {
        public const int MaxRows = 1048576, MaxColumns = 16384;
        internal readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
        internal readonly Dictionary<(int, int), string> formulas = new Dictionary<(int, int), string>();
        /// <summary>Counts the changes, so that a window knows when to redraw.</summary>
        internal int Changes { get; set; }

        public Worksheet(Application application) { Application = application; }

        public int Index => 1;
        public Application Application { get; }
        public Range Cells => new Range(this, 1, 1, MaxRows, MaxColumns);
        public RangeIndexer Range => new RangeIndexer(this);
    }

    /// <summary>Worksheet.Range[cell1, cell2]: an A1 address or a Range, and with cell2 the rectangle between them.</summary>
    public class RangeIndexer
    {
        private readonly Worksheet _sheet;
        internal RangeIndexer(Worksheet sheet) { _sheet = sheet; }

        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                Range a = ToRange(cell1), b = cell2 == null ? a : ToRange(cell2);
                int row = Math.Min(a.Row, b.Row), col = Math.Min(a.Column, b.Column);
                int lastRow = Math.Max(a.Row + a.RowCount, b.Row + b.RowCount) - 1;
                int lastCol = Math.Max(a.Column + a.ColumnCount, b.Column + b.ColumnCount) - 1;
                return new Range(_sheet, row, col, lastRow - row + 1, lastCol - col + 1);
            }
        }

        private Range ToRange(object cell)
        {
            if (cell is Range range) return range;
            // Accepts only a single-cell A1 address and throws ArgumentException for anything
            // else, unlike Excel, which also accepts addresses such as "A1:C3" and defined names.
            var m = Regex.Match(cell.ToString(), @"^\$?([A-Za-z]{1,3})\$?(\d+)$");
            if (!m.Success) throw new ArgumentException("Not an A1 address: " + cell);
            int col = m.Groups[1].Value.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);
            return new Range(_sheet, int.Parse(m.Groups[2].Value), col);
        }
    }

    public class Range
    {
        public Range(Worksheet sheet, int row, int column, int rowCount = 1, int columnCount = 1)
        {
            Worksheet = sheet; Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
        }

        public Worksheet Worksheet { get; }
        public int Row { get; }
        public int Column { get; }
        internal int RowCount { get; }
        internal int ColumnCount { get; }

        public Range Cells => this;

        /// <summary>1-based, relative to the range's top-left cell.</summary>
        public dynamic this[int row, int column] => new Range(Worksheet, Row + row - 1, Column + column - 1);

        public ColumnIndexer Columns => new ColumnIndexer(this);

        public object Formula
        {
            get => Worksheet.formulas.TryGetValue((Row, Column), out var f) ? f : Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
            set => ExcelDna.Integration.Formulas.Enter(this, Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
        }

        public object Value
        {
            // Reads only the top-left cell even for a range of several cells, unlike Excel, which
            // returns an object[,] of all of them. The Formula getter above does the same.
            get => Worksheet.values.TryGetValue((Row, Column), out var v) ? v : null;
            set
            {
                // An array smaller than the range leaves the extra cells unchanged, unlike Excel,
                // which writes #N/A there. A 1-D array falls to the else branch and is stored
                // whole in every cell, where Excel spreads it across the row.
                if (value is object[,] table)
                {
                    for (int r = 0; r < Math.Min(table.GetLength(0), RowCount); r++)
                        for (int c = 0; c < Math.Min(table.GetLength(1), ColumnCount); c++)
                            Put(Row + r, Column + c, table[r, c]);
                }
                else
                {
                    for (int r = 0; r < RowCount; r++)
                        for (int c = 0; c < ColumnCount; c++)
                            Put(Row + r, Column + c, value);
                }
            }
        }

        /// <summary>A 1-D array fills a row.</summary>
        public object Value2
        {
            // Returns the same as Value, so dates stay DateTime, unlike Excel, whose Value2 gives
            // dates as serial numbers.
            get => Value;
            set
            {
                if (value is Array row && row.Rank == 1)
                    for (int c = 0; c < Math.Min(row.Length, ColumnCount); c++) Put(Row, Column + c, row.GetValue(c));
                else
                    Value = value;
            }
        }

        /// <summary>Address[rowAbsolute, columnAbsolute, referenceStyle]: "B2", "$B$2".</summary>
        public AddressIndexer Address => new AddressIndexer(this);

        public string get_AddressLocal(bool rowAbsolute = true, bool columnAbsolute = true, XlReferenceStyle referenceStyle = XlReferenceStyle.xlA1)
            => Address[rowAbsolute, columnAbsolute, referenceStyle];

        /// <summary>The stand-in keeps no formats, so there is nothing to clear.</summary>
        public void ClearFormats() { }

        /// <summary>Sorts the range's rows by the key columns (Ranges within it).</summary>
        public void Sort(object key1, object order1, object key2 = null, object type = null, object order2 = null)
        {
            var rows = Enumerable.Range(Row, RowCount)
                .Select(r => Enumerable.Range(Column, ColumnCount).Select(c => new Range(Worksheet, r, c).Value).ToArray()).ToList();
            IOrderedEnumerable<object[]> sorted = Order(rows, key1, order1, null);
            if (key2 is Range) sorted = Order(rows, key2, order2, sorted);
            var result = sorted.ToList();
            for (int r = 0; r < result.Count; r++)
                for (int c = 0; c < ColumnCount; c++) Put(Row + r, Column + c, result[r][c]);
        }

        private IOrderedEnumerable<object[]> Order(List<object[]> rows, object key, object order, IOrderedEnumerable<object[]> then)
        {
            int index = ((Range)key).Column - Column;
            bool descending = order is XlSortOrder o && o == XlSortOrder.xlDescending;
            // Excel's order: numbers and dates, then text, then logical values; blanks last either way.
            Func<object[], int> blank = row => row[index] == null ? 1 : 0;
            Func<object[], IComparable> value = row => row[index] switch
            {
                null => 0,
                DateTime d => d.ToOADate(),
                string s => s.ToLowerInvariant(),
                bool b => b,
                IConvertible n => Convert.ToDouble(n, CultureInfo.InvariantCulture),
                var other => other.ToString().ToLowerInvariant()
            };
            Func<object[], int> kind = row => row[index] switch { bool _ => 2, string _ => 1, IConvertible _ => 0, null => 0, _ => 1 };
            var byBlank = then == null ? rows.OrderBy(blank) : then.ThenBy(blank);
            return descending ? byBlank.ThenByDescending(kind).ThenByDescending(value) : byBlank.ThenBy(kind).ThenBy(value);
        }

        internal void Put(int row, int column, object value)
        {
            // As COM hands a value to Excel: a convertible wrapper becomes its plain value.
            if (value is IConvertible cv)
                value = cv.GetTypeCode() is TypeCode.Empty or TypeCode.DBNull ? null : Convert.ChangeType(cv, cv.GetTypeCode(), CultureInfo.InvariantCulture);
            Worksheet.formulas.Remove((row, column));
            if (value == null) Worksheet.values.Remove((row, column));
            else Worksheet.values[(row, column)] = value;
            Worksheet.Changes++;
        }

        internal static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }
    }

    public class AddressIndexer
    {
        private readonly Range _range;
        internal AddressIndexer(Range range) { _range = range; }

        public string this[bool rowAbsolute = true, bool columnAbsolute = true, XlReferenceStyle referenceStyle = XlReferenceStyle.xlA1]
        {
            get
            {
                // Ignores referenceStyle and always gives A1 style, unlike Excel, which gives
                // "R2C2" for xlR1C1.
                string Cell(int row, int column) => (columnAbsolute ? "$" : "") + Range.ColumnName(column) + (rowAbsolute ? "$" : "") + row;
                string first = Cell(_range.Row, _range.Column);
                return _range.RowCount == 1 && _range.ColumnCount == 1 ? first
                    : first + ":" + Cell(_range.Row + _range.RowCount - 1, _range.Column + _range.ColumnCount - 1);
            }
        }
    }

    /// <summary>Range.Columns[i]: the range's i-th column, 1-based.</summary>
    public class ColumnIndexer
    {
        private readonly Range _range;
        internal ColumnIndexer(Range range) { _range = range; }

        public Range this[int column] => new Range(_range.Worksheet, _range.Row, _range.Column + column - 1, _range.RowCount, 1);
    }
}
