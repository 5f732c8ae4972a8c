/*
 * Reads cell text and values from an Excel workbook through Excel COM automation. A reader either
 * starts its own Excel instance and opens a file, or wraps an already open workbook and takes over
 * that workbook's Excel application. The lookups find a sheet by name and a row by a name key,
 * then read the requested columns of that row. Dispose quits the held Excel application, so no
 * workbook from it can be used afterwards.
 */
using DorlaNex.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DorlaNex.Office
{
    /// <summary>
    /// Excelフィル読取クラス
    /// </summary>
    public partial class ExcelReader : IExcelReader, IOfficeFileReader, IDisposable
    {
        private readonly int _maxColumnNumber;
        private Application  _excel;
        private string _filePath;
        private Workbook _workbook;

        #region コンストラクタ

        /// <summary>
        /// Excelフィル読取クラス初期化
        /// </summary>
        /// <param name="excelFilePath">Excel の完全パス</param>        
        /// <param name="maxColumnNumber">読取最大の列</param>        
        public ExcelReader(string excelFilePath, int maxColumnNumber)
        {
            // FilePath must be set before LoadFile runs, because LoadFile reads it to check and
            // open the file.
            this.FilePath = excelFilePath;
            this._maxColumnNumber = maxColumnNumber;
            LoadFile();
        }

        /// <summary>
        /// Excelフィル読取クラス初期化
        /// </summary>
        /// <param name="workbook">Excel のワークブック</param>        
        /// <param name="maxColumnNumber">読取最大の列</param>        
        public ExcelReader(Workbook workbook, int maxColumnNumber)
        {
            // The workbook's own application is kept, so Dispose later quits the Excel instance
            // that owns the passed-in workbook.
            _excel = workbook.Application;
            this._workbook = workbook;
            _maxColumnNumber = maxColumnNumber;
        }
        #endregion

        /// <summary>
        /// 読み取り開始ページを取得または設定する
        /// </summary>
        public int StartingPage { get; set; }

        /// <summary>
        /// 読み取り終了ページを取得または設定する
        /// </summary>
        public int EndingPage { get; set; }

        #region Dispose処理
        /// <summary>
        /// 使用しているリソースを修了する
        /// </summary>
        public void Dispose()
        {
            if (_excel != null)
            {
                // Quit is called before the releases, so the workbook and application must not be
                // used after Dispose. The active workbook is read before Quit, while Excel still
                // answers.
                var activeWorkbook = _excel.ActiveWorkbook;
                _excel.Quit();

                if (activeWorkbook != null)
                {
                    Marshal.FinalReleaseComObject(activeWorkbook);
                }

                Marshal.FinalReleaseComObject(_excel);
            }

            _excel = null;
            // Forcing a collection and waiting for finalizers lets unreferenced COM wrappers be
            // finalized now, so their references to Excel are dropped without waiting for a later
            // collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion        

        #region Excel処理

        /// <summary>
        /// ファイルパスを取得または設定する
        /// 
        /// </summary>
        public string FilePath
        {
            get
            {
                // A reader built from a workbook has no path, so the first read takes the
                // workbook's full name and caches it.
                if (string.IsNullOrEmpty(_filePath) && _workbook != null)
                {
                    _filePath = _workbook.FullName;
                }
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        public void LoadFile()
        {
            // The file check runs before Excel starts, so a missing file throws IOException and
            // leaves no Excel process.
            if (!File.Exists(FilePath))
            {
                throw new IOException(String.Format("指定されたファイル{0}は存在しません", FilePath));
            }

            // Each call starts a new Excel instance and replaces _excel and _workbook.
            _excel = new Application();
            try
            {
                _workbook = _excel.Workbooks.Open(FilePath);
            }
            catch
            {
                // 開けなかった場合は、起動したExcelを終了してから例外を伝える
                _excel.Quit();
                throw;
            }
        }

        public Dictionary<int, Pair> GetValues(string sheetName, List<int> targetColumnNumbers, string namae)
        {
            Dictionary<int, Pair> values = new Dictionary<int, Pair>();
             // The as cast gives null when the named sheet is not a worksheet, such as a chart
             // sheet, which then raises the exception below.
             Worksheet sheet = _workbook.Sheets[sheetName] as Worksheet;
            if (sheet == null)
            {
                throw new Exception(String.Format("シート「{0}」は存在しません。", sheetName));
            }
            // A row number of 0 means no row matched the name. This method then returns null,
            // while GetText throws instead.
            int rowNumber = GetRowIDByNamae(sheet, namae);
            if (rowNumber == 0)
            {
                return null;
            }
            
            // Each column adds one entry keyed by its number, so a column listed twice makes
            // Dictionary.Add throw ArgumentException.
            foreach (var columnNumber in targetColumnNumbers)
            {
                // Text is the cell as displayed and Value is the stored value. For example, a cell
                // holding 0.5 formatted as a percentage gives text "50%" and value 0.5.
                string text = (sheet.Cells[rowNumber, columnNumber] as Range).Text ?? string.Empty;
                object value = (sheet.Cells[rowNumber, columnNumber] as Range).Value;
                Pair pair = new Pair(text, value);
                values.Add(columnNumber, pair);
            }            



            return values;
        }

        public string GetText(string sheetName, int targetColumnNumber, string namae)
        {
            Worksheet sheet = _workbook.Sheets[sheetName];
            if (sheet == null)
            {
                throw new Exception(String.Format("シート「{0}」は存在しません。", sheetName));
            }
            int rowNumber = GetRowIDByNamae(sheet, namae);
            if (rowNumber == 0)
            {
                throw new Exception(String.Format("シート「{0}」には「{1}」という名前は存在しません。", sheetName, namae));
            }

            return ((Range)sheet.Cells[rowNumber, targetColumnNumber]).Text ?? string.Empty;
        }

        public List<string> GetSheets()
        {
            List<string> names = new List<string>();
            // Sheets also contains chart sheets, so only the worksheets are taken.
            names.AddRange(_workbook.Sheets.OfType<Worksheet>().Select(sheet => sheet.Name));
            return names;
        }        
        #endregion        
    }
}
