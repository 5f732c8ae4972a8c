// Microsoft Excel の相互運用型 Range のスタンドイン。
// シート上の長方形のセル範囲（行・列は 1 から）を表す。
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// セル範囲
    /// </summary>
    public class Range
    {
        // Count が数える単位（Rows はその行数、Columns はその列数）
        private enum CountUnit { Cells, Rows, Columns }

        private readonly CountUnit _unit;

        internal Range(Worksheet worksheet, int row, int column, int rowCount, int columnCount)
            : this(worksheet, row, column, rowCount, columnCount, CountUnit.Cells)
        {
        }

        private Range(Worksheet worksheet, int row, int column, int rowCount, int columnCount, CountUnit unit)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
            _unit = unit;
        }

        public Worksheet Worksheet { get; private set; }

        /// <summary>
        /// 先頭の行番号
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// 先頭の列番号
        /// </summary>
        public int Column { get; private set; }

        internal int RowCount { get; private set; }

        internal int ColumnCount { get; private set; }

        /// <summary>
        /// 範囲の左上からの相対位置（1 から）のセル
        /// </summary>
        public Range this[int row, int column]
        {
            get { return new Range(Worksheet, Row + row - 1, Column + column - 1, 1, 1); }
        }

        /// <summary>
        /// 左上のセルの表示文字列（空のセルは空文字）
        /// </summary>
        public string Text
        {
            get { return Worksheet.GetText(Row, Column); }
        }

        /// <summary>
        /// 左上のセルの値（string, double, bool, DateTime または null）
        /// </summary>
        public object Value
        {
            // Only the top-left cell is read even for a larger range; Excel returns a 1-based
            // two-dimensional array for a multi-cell range.
            get { return Worksheet.GetValue(Row, Column); }
        }

        public Range Rows
        {
            get { return new Range(Worksheet, Row, Column, RowCount, ColumnCount, CountUnit.Rows); }
        }

        public Range Columns
        {
            get { return new Range(Worksheet, Row, Column, RowCount, ColumnCount, CountUnit.Columns); }
        }

        /// <summary>
        /// セル数（Rows では行数、Columns では列数）。シート全体のセル数は Excel と同じく int を超えて例外になる
        /// </summary>
        public int Count
        {
            get
            {
                switch (_unit)
                {
                    case CountUnit.Rows:
                        return RowCount;
                    case CountUnit.Columns:
                        return ColumnCount;
                    default:
                        return checked(RowCount * ColumnCount);
                }
            }
        }

        /// <summary>
        /// 同じ行の全列
        /// </summary>
        public Range EntireRow
        {
            get { return new Range(Worksheet, Row, 1, RowCount, Worksheet.MaxColumns); }
        }

        /// <summary>
        /// 絶対参照のアドレス（"$A$3:$C$5"、"$B$2"、行全体は "$3:$5"）
        /// </summary>
        public string get_Address()
        {
            int lastRow = Row + RowCount - 1;
            // Only full rows get the short form; a range spanning all rows of some columns comes
            // out as "$A$1:$A$1048576", where Excel writes "$A:$A".
            if (Column == 1 && ColumnCount == Worksheet.MaxColumns)
            {
                return "$" + Row + ":$" + lastRow;
            }
            string first = "$" + ColumnName(Column) + "$" + Row;
            if (RowCount == 1 && ColumnCount == 1)
            {
                return first;
            }
            return first + ":$" + ColumnName(Column + ColumnCount - 1) + "$" + lastRow;
        }

        /// <summary>
        /// 列番号を列名（1 → A、27 → AA）にする
        /// </summary>
        private static string ColumnName(int column)
        {
            string name = string.Empty;
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }
    }
}
