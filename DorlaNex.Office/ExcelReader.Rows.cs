/*
 * Reads row names and column IDs from sheets of _workbook by comparing each cell's display text
 * (Range.Text), so cells match as they appear on screen, not by their stored value. Names are
 * searched and listed in column 1. Column IDs come from one row, up to _maxColumnNumber. When no
 * end row is given, the last row is derived from UsedRange.
 */
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;

namespace DorlaNex.Office
{
    /// <summary>
    /// Excelフィル読取クラス（行と列IDの読み取り）
    /// </summary>
    public partial class ExcelReader
    {
        /// <summary>
        /// 一列目が名前と一致する最初の行の番号を取得する
        /// </summary>
        /// <param name="sheet">シート</param>
        /// <param name="namae">名前</param>
        /// <returns>行番号。名前が存在しない場合は0</returns>
        public int GetRowIDByNamae(Worksheet sheet, string namae)
        {
            Range usedRange = sheet.UsedRange;
            // UsedRange can begin below row 1, so its first row is added: a used range of rows 3
            // to 7 has Row 3 and Count 5, giving 3 + 5 − 1 = 7.
            int lastRow = usedRange.Row + usedRange.Rows.Count - 1;
            // Scanning from row 1 means an empty namae matches the first blank cell in column 1,
            // often row 1 itself.
            for (int row = 1; row <= lastRow; row++)
            {
                if (((Range)sheet.Cells[row, 1]).Text == namae)
                {
                    return row;
                }
            }
            // Excel rows start at 1, so 0 can never be a real match and callers can test for it.
            return 0;
        }

        /// <summary>
        /// 一列目が名前と一致する最初の行の番号を取得する
        /// </summary>
        /// <param name="sheetName">シート名</param>
        /// <param name="namae">名前</param>
        /// <returns>行番号。名前が存在しない場合は0</returns>
        public int GetRowIDByNamae(string sheetName, string namae)
        {
            Worksheet sheet = _workbook.Sheets[sheetName];
            return GetRowIDByNamae(sheet, namae);
        }

        /// <summary>
        /// 一列目の名前のリストを取得する（空のセルは除く）
        /// </summary>
        /// <param name="sheetName">シート名</param>
        /// <param name="startingRow">開始行</param>
        /// <param name="endingRow">終了行。0以下の場合は最後の使用行まで</param>
        /// <returns>名前のリスト</returns>
        public List<string> GetIdNames(string sheetName, int startingRow, int endingRow)
        {
            List<string> names = new List<string>();
            Worksheet sheet = _workbook.Sheets[sheetName];
            int lastRow = endingRow;
            if (lastRow <= 0)
            {
                Range usedRange = sheet.UsedRange;
                lastRow = usedRange.Row + usedRange.Rows.Count - 1;
            }

            // If startingRow is past lastRow the loop never runs and an empty list is returned.
            for (int row = startingRow; row <= lastRow; row++)
            {
                string namae = ((Range)sheet.Cells[row, 1]).Text;
                if (!string.IsNullOrEmpty(namae))
                {
                    names.Add(namae);
                }
            }
            return names;
        }

        /// <summary>
        /// 列ID行の列IDと列番号を取得する（読取最大の列まで、空のセルは除く）
        /// 同じ列IDが複数ある場合は最初の列を使う
        /// </summary>
        /// <param name="columnIdRow">列IDの行</param>
        /// <param name="sheetName">シート名</param>
        /// <returns>列IDと列番号</returns>
        public Dictionary<string, int> GetColumnIdList(int columnIdRow, string sheetName)
        {
            Dictionary<string, int> columnIds = new Dictionary<string, int>();
            Worksheet sheet = _workbook.Sheets[sheetName];
            for (int column = 1; column <= _maxColumnNumber; column++)
            {
                string columnId = ((Range)sheet.Cells[columnIdRow, column]).Text;
                // The ContainsKey check keeps the first column for a repeated ID, so "A" in
                // columns 2 and 5 maps to 2. Keys compare case-sensitively, so "a" and "A" are
                // kept apart.
                if (!string.IsNullOrEmpty(columnId) && !columnIds.ContainsKey(columnId))
                {
                    columnIds.Add(columnId, column);
                }
            }
            return columnIds;
        }
    }
}
