using System.Collections.Generic;

namespace DorlaNex.Core
{
    /// <summary>
    /// Excelファイル読み取り
    /// </summary>
    public interface IExcelReader
    {
        /// <summary>
        /// 読み取り開始ページを取得または設定する
        /// </summary>
        int StartingPage { get; set; }

        /// <summary>
        /// 読み取り終了ページを取得または設定する
        /// </summary>
        int EndingPage { get; set; }

        /// <summary>
        /// 名前の行の指定列の値（表示文字列と値）を取得する
        /// </summary>
        Dictionary<int, Pair> GetValues(string sheetName, List<int> targetColumnNumbers, string namae);

        /// <summary>
        /// 名前の行の指定列の表示文字列を取得する
        /// </summary>
        string GetText(string sheetName, int targetColumnNumber, string namae);

        /// <summary>
        /// シート名のリストを取得する
        /// </summary>
        List<string> GetSheets();

        /// <summary>
        /// 一列目の名前のリストを取得する
        /// </summary>
        List<string> GetIdNames(string sheetName, int startingRow, int endingRow);

        /// <summary>
        /// 列ID行の列IDと列番号を取得する
        /// </summary>
        Dictionary<string, int> GetColumnIdList(int columnIdRow, string sheetName);
    }
}
