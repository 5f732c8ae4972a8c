/*
 * Opens a Word document through Word COM automation and reads its shapes and content controls. A
 * reader built from a path starts nothing until LoadFile starts Word and opens the file; a reader
 * built from an open document takes over that document's Word application. The list methods throw
 * until a document is present. Dispose closes the document without saving and quits Word, so
 * WordWriter, which works on the same WordDocument, needs the reader undisposed.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Word;
using System.Linq;
using Shape = Microsoft.Office.Interop.Word.Shape;
using WordContentControl = Microsoft.Office.Interop.Word.ContentControl;
using System;

namespace DorlaNex.Office
{
    /// <summary>
    /// Word文書読み取り機能
    /// </summary>
    public class WordReader : IWordReader, IDisposable
    {
        private Application _word;
        /// <summary>
        /// Type.Missing is held in a field because the interop Close and Quit calls take optional
        /// arguments by ref, which needs a variable.
        /// </summary>
        private object _typeMissing = Type.Missing;

        /// <summary>
        /// Word文書読み取り機能初期化
        /// </summary>
        /// <param name="filePath">Word文書のパス</param>
        public WordReader(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Word文書読み取り機能初期化
        /// </summary>
        /// <param name="document">Word文書オブジェクト</param>
        public WordReader(Document document)
        {
            this.WordDocument = document;
            // Dispose later closes this document and quits this application, so the caller hands
            // both over to the reader.
            _word = WordDocument.Application;
        }

        /// <summary>
        /// Word文書オブジェクト
        /// </summary>
        public Document WordDocument { get; set; }
        #region Dispose

        /// <summary>
        /// 使用しているリソースを修了する
        /// </summary>
        public void Dispose()
        {
            // Any failure while closing or quitting is swallowed, so Dispose does not throw, even
            // when Word has already exited.
            try
            {
                // The same option goes to Close and Quit, so no document in this Word instance is
                // saved on the way out.
                object saveChanges = WdSaveOptions.wdDoNotSaveChanges;

                if (WordDocument != null)
                {
                    WordDocument.Close(ref saveChanges, ref _typeMissing, ref _typeMissing);
                }
                if (_word != null)
                {
                    _word.Quit(ref saveChanges, ref _typeMissing, ref _typeMissing);
                }
                //メモリ解放
                System.GC.Collect();
            }
            catch
            {
            }
        }
        #endregion 

        #region プロパティ

        /// <summary>
        /// Word文書のパスを取得または設定する
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }


        /// <summary>
        /// 読み取り開始ページを取得または設定する
        /// </summary>
        public int StartingPage { get; set; }

        /// <summary>
        /// 読み取り終了ページを取得または設定する
        /// </summary>
        public int EndingPage { get; set; }
        #endregion
        #region Open

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        public void LoadFile()
        {
            // Both checks run before Word starts, so a missing path or a missing file leaves no
            // Word process behind.
            if (string.IsNullOrEmpty(this.FilePath))
            {
                throw new Exception("このメソッドを実行するにはFilePathのプロパティをセットする必要があります。");
            }
            if (!File.Exists(FilePath))
            {
                throw new Exception(string.Format("指定されたファイル「{0}」は存在しません。", FilePath));
            }

            _word = new Application();
            object openPath = FilePath;
            object isReadOnly = false;
            object typeMissing = Type.Missing;
            // Only the file name and the second argument are given. Every other optional parameter
            // gets Type.Missing, so Word applies its defaults.
            WordDocument = _word.Documents.Open(ref openPath, ref isReadOnly, ref typeMissing,
                ref typeMissing, ref typeMissing, ref typeMissing,
                ref typeMissing, ref typeMissing, ref typeMissing,
                ref typeMissing, ref typeMissing, ref typeMissing,
                ref typeMissing, ref typeMissing,
                ref typeMissing, ref typeMissing);
            WordDocument.ActiveWindow.View.Type = WdViewType.wdNormalView;
        }
        #endregion

        #region 図形

        /// <summary>
        /// 指定されたWord文書のShapeを取得する
        /// </summary>
        /// <returns>Shapeのリスト</returns>
        public IList<Shape> GetShapes()
        {
            if (WordDocument == null)
            {
                throw new Exception("Word文書はロードされていません。");
            }
            // ToList copies the COM collection into a new list at call time, so shapes added later
            // are not in it.
            return WordDocument.Shapes.Cast<Shape>().ToList();
        }
        #endregion
        #region コンテンツコントロール

        /// <summary>
        /// コンテンツコントロールを取得する
        /// </summary>
        /// <returns>コンテンツコントロールのリスト</returns>
        public IList<WordContentControl> GetContentControls()
        {
            if (WordDocument == null)
            {
                throw new Exception("Word文書はロードされていません。");

            }
            return WordDocument.ContentControls.Cast<WordContentControl>().ToList();
        }

        /// <summary>
        /// コンテンツコントロールを取得する
        /// </summary>
        /// <param name="contentControlName">コンテンツコントロール名</param>
        /// <returns>コンテンツコントロールのリスト</returns>
        public WordContentControl GetContentControl(string contentControlName)
        {
            // Returns the first control in collection order whose title equals the name exactly
            // (case-sensitive), or null when none does. It needs a loaded document.
            foreach (WordContentControl control in WordDocument.ContentControls)
            {
                if (contentControlName == control.Title)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// テンプレート文書のコンテンツコントロールのタイトルリストを取得する
        /// </summary>
        /// <returns>コンテンツコントロールのリスト</returns>
        public List<ContentControl> GetContentControlTitles()
        {
            if (WordDocument == null)
            {
                throw new Exception("Word文書はロードされていません。");
            }
            List<ContentControl> controlTitleList = new List<ContentControl>();
            foreach (WordContentControl control in WordDocument.ContentControls)
            {
                ContentControl con = new ContentControl();
                con.Title = control.Title;
                // The Word type name minus its "wd" text is parsed by name:
                // wdContentControlComboBox becomes ContentControlComboBox. Enum.Parse throws
                // ArgumentException for any name that has no matching member in
                // ContentControlType.
                con.ControlType = (ContentControlType)Enum.Parse(typeof(ContentControlType), control.Type.ToString().Replace("wd", string.Empty));
                // Only drop-down lists and combo boxes carry list entries, stored as display text
                // mapped to value. A repeated display text makes Add throw.
                if (control.Type == WdContentControlType.wdContentControlDropdownList || control.Type == WdContentControlType.wdContentControlComboBox)
                {
                    foreach (ContentControlListEntry listItem in control.DropdownListEntries)
                    {
                        con.ListItems.Add(listItem.Text, listItem.Value);
                    }
                }
                controlTitleList.Add(con);
            }
            return controlTitleList;
        }
        #endregion
    }
}
