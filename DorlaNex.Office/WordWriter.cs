/*
 * Saves, protects and edits the Word document held by a WordReader. Every method goes through
 * WordReader.WordDocument, so the reader must hold a loaded document and must not be disposed yet.
 * Save writes to SaveFilePath and leaves the document open.
 */
using Microsoft.Office.Interop.Word;
using System;
using SaveOptions = Microsoft.Office.Interop.Word.WdSaveOptions;

namespace DorlaNex.Office
{
    /// <summary>
    /// Word文書書き込み
    /// </summary>
    public class WordWriter : IWordWriter
    {
        private Range _firstPage;
        private object _typeMissing = Type.Missing;

        /// <summary>
        /// Wordファイル作成機能初期化
        /// </summary>
        /// <param name="reader">WordReadeクラス</param>
        public WordWriter(WordReader reader)
        {
            this.WordReader = reader;
        }


        /// <summary>
        /// ワードリーダーを取得または設定する
        /// </summary>
        public WordReader WordReader { get; set; }
        
        /// <summary>
        /// 保存ファイルパスを取得または設定する
        /// </summary>
        public string SaveFilePath { get; set; }
        #region メソッド
        
        /// <summary>
        /// Wordファイルを保存する
        /// </summary>
        public void Save()
        {
            // An empty path is rejected before Word is asked to save.
            if (string.IsNullOrEmpty(SaveFilePath))
            {
                throw new Exception("SaveFilePathのプロパティを設定してください。");
            }

            object filePath = SaveFilePath;
            object typeMissing = Type.Missing;

            // SaveAs is given only the file name, and every other optional parameter is left to
            // Word's defaults.
            this.WordReader.WordDocument.SaveAs(ref filePath, ref typeMissing, ref typeMissing,
                   ref typeMissing, ref typeMissing, ref typeMissing,
                   ref typeMissing, ref typeMissing, ref typeMissing,
                   ref typeMissing, ref typeMissing, ref typeMissing,
                   ref typeMissing, ref typeMissing, ref typeMissing,
                   ref typeMissing);
        }

        /// <summary>
        /// ドキュメントの保護を解除する
        /// </summary>
        /// <param name="password"></param>
        public void UnprotectDocument(string password)
        {
            object unprotectPassword = password;

            this.WordReader.WordDocument.Unprotect(ref unprotectPassword);
        }
        /// <summary>
        /// ドキュメントを保護する
        /// </summary>
        public void ProtectDocument(string password)
        {
            object protPassword = password;
            object noReset = false;
            object useIRM = false;
            object enforceStyleLock = false;
            // Protection allows editing only in form fields. With noReset false, Word resets the
            // form fields to their defaults when it protects the document.
            this.WordReader.WordDocument.Protect(WdProtectionType.wdAllowOnlyFormFields, ref noReset, ref protPassword, ref useIRM, ref enforceStyleLock);
        }
        /// <summary>
        /// ページ区切りを挿入する
        /// </summary>
        public void InsertPageBreak()
        {
            // Moves the selection to the end of the story, inserts the break there and moves to
            // the end again, so later typing lands after the break. It acts on the active window's
            // selection, so the break goes into whichever document that window shows.
            object breakType = WdBreakType.wdPageBreak;
            object unit = WdUnits.wdStory;
            this.WordReader.WordDocument.Application.ActiveWindow.Selection.EndKey(ref unit, ref _typeMissing);
            this.WordReader.WordDocument.Application.ActiveWindow.Selection.InsertBreak(ref breakType);
            this.WordReader.WordDocument.Application.ActiveWindow.Selection.EndKey(ref unit, ref _typeMissing);
        }
        #endregion

    }
}
