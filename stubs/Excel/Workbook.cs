// Microsoft Excel の相互運用型 (Workbook, Sheets, Worksheet) のスタンドイン。
// ブックは ExcelDataReader でファイルから読み、セルの値と表示形式をメモリに持つ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using ExcelDataReader;
using ExcelNumberFormat;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// ブック
    /// </summary>
    public class Workbook
    {
        internal Workbook(Application application, string path, string name, List<Worksheet> sheets)
        {
            Application = application;
            Path = path;
            Name = name;
            Sheets = new Sheets(sheets);
        }

        public Application Application { get; private set; }

        public Sheets Sheets { get; private set; }

        /// <summary>
        /// 保存先のフォルダ（未保存のブックは空文字）
        /// </summary>
        public string Path { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// 完全パス（未保存のブックは名前だけ）
        /// </summary>
        public string FullName
        {
            get { return string.IsNullOrEmpty(Path) ? Name : System.IO.Path.Combine(Path, Name); }
        }

        public Worksheet ActiveSheet
        {
            // Always the first sheet, whatever sheet was active when the file was saved or chosen
            // later; in Excel ActiveSheet follows the sheet activated by the user or by code.
            get { return Sheets[1]; }
        }
    }

    /// <summary>
    /// ブックのシートのコレクション
    /// </summary>
    public class Sheets : IEnumerable
    {
        // Excel が存在しないインデックスに返す DISP_E_BADINDEX
        private const int DispEBadIndex = unchecked((int)0x8002000B);
        private readonly List<Worksheet> _items;

        internal Sheets(List<Worksheet> items)
        {
            _items = items;
        }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// 名前でシートを取得する（Excel と同じく大文字小文字を区別しない）
        /// </summary>
        public Worksheet this[string name]
        {
            get
            {
                var sheet = _items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                if (sheet == null)
                {
                    throw new COMException("インデックスが有効範囲にありません。", DispEBadIndex);
                }
                return sheet;
            }
        }

        /// <summary>
        /// 番号（1 から）でシートを取得する
        /// </summary>
        public Worksheet this[int index]
        {
            get
            {
                if (index < 1 || index > _items.Count)
                {
                    throw new COMException("インデックスが有効範囲にありません。", DispEBadIndex);
                }
                return _items[index - 1];
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// ワークシート。セルの値と表示形式を 0 始まりの配列で持つ
    /// </summary>
    public class Worksheet
    {
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        private readonly object[,] _values;
        private readonly string[,] _formats;

        internal Worksheet(string name, object[,] values, string[,] formats)
        {
            Name = name;
            _values = values;
            _formats = formats;
        }

        public string Name { get; private set; }

        /// <summary>
        /// シート全体のセル
        /// </summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRows, MaxColumns); }
        }

        /// <summary>
        /// A1 から値のある最後の行・列まで（空のシートは A1）
        /// </summary>
        public Range UsedRange
        {
            get
            {
                // The range always starts at A1 and counts only cells with a value; Excel's
                // UsedRange starts at the first used cell and also counts cells that carry only
                // formatting.
                int lastRow = 1, lastColumn = 1;
                for (int r = 0; r < _values.GetLength(0); r++)
                {
                    for (int c = 0; c < _values.GetLength(1); c++)
                    {
                        if (_values[r, c] != null)
                        {
                            lastRow = Math.Max(lastRow, r + 1);
                            lastColumn = Math.Max(lastColumn, c + 1);
                        }
                    }
                }
                return new Range(this, 1, 1, lastRow, lastColumn);
            }
        }

        /// <summary>
        /// 二つのセル範囲を囲む範囲を取得する
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            // Both arguments must be Range objects; Excel also accepts an address string such as
            // "A1", which here fails the cast with InvalidCastException.
            var first = (Range)Cell1;
            var second = (Range)Cell2;
            int top = Math.Min(first.Row, second.Row);
            int left = Math.Min(first.Column, second.Column);
            int bottom = Math.Max(first.Row + first.RowCount - 1, second.Row + second.RowCount - 1);
            int right = Math.Max(first.Column + first.ColumnCount - 1, second.Column + second.ColumnCount - 1);
            return new Range(this, top, left, bottom - top + 1, right - left + 1);
        }

        internal object GetValue(int row, int column)
        {
            if (row > _values.GetLength(0) || column > _values.GetLength(1))
            {
                return null;
            }
            return _values[row - 1, column - 1];
        }

        /// <summary>
        /// 表示形式に従った表示文字列（空のセルは空文字）
        /// </summary>
        internal string GetText(int row, int column)
        {
            object value = GetValue(row, column);
            if (value == null)
            {
                return string.Empty;
            }
            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }
            string format = _formats[row - 1, column - 1];
            var numberFormat = new NumberFormat(string.IsNullOrEmpty(format) ? "General" : format);
            if (!numberFormat.IsValid)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            // Formatting uses the invariant culture, so decimal separators and date names do not
            // follow the machine's regional settings as Excel's Text does.
            return numberFormat.Format(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// ブックのファイルを読むヘルパー
    /// </summary>
    internal static class WorkbookFile
    {
        /// <summary>
        /// .xlsx/.xls のすべてのシートを読み込む
        /// </summary>
        internal static List<Worksheet> Read(string path)
        {
            var sheets = new List<Worksheet>();
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rowValues = new List<object[]>();
                    var rowFormats = new List<string[]>();
                    int columnCount = 0;
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        var formats = new string[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            values[i] = ToExcelValue(reader.GetValue(i));
                            formats[i] = values[i] == null ? null : reader.GetNumberFormatString(i);
                        }
                        rowValues.Add(values);
                        rowFormats.Add(formats);
                        columnCount = Math.Max(columnCount, reader.FieldCount);
                    }

                    var cellValues = new object[rowValues.Count, columnCount];
                    var cellFormats = new string[rowValues.Count, columnCount];
                    for (int r = 0; r < rowValues.Count; r++)
                    {
                        for (int c = 0; c < rowValues[r].Length; c++)
                        {
                            cellValues[r, c] = rowValues[r][c];
                            cellFormats[r, c] = rowFormats[r][c];
                        }
                    }
                    sheets.Add(new Worksheet(reader.Name, cellValues, cellFormats));
                } while (reader.NextResult());
            }
            return sheets;
        }

        /// <summary>
        /// Excel の Value と同じく、数値は double にする
        /// </summary>
        private static object ToExcelValue(object value)
        {
            if (value == null || value is string || value is bool || value is DateTime)
            {
                return value;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
