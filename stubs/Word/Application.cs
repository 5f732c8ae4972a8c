// Microsoft Word の相互運用型 (Microsoft.Office.Interop.Word) のスタンドイン。
// Word 本体 (COM) の代わりに、.docx を Open XML SDK でメモリ上に開いて編集する。
// このファイルはアプリケーション・ウィンドウ・選択範囲と列挙型。このプロジェクトが呼ぶメンバーだけを持つ。
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word アプリケーション
    /// </summary>
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        /// <summary>
        /// 開いている文書のコレクション
        /// </summary>
        public Documents Documents { get; }

        /// <summary>
        /// 最後に開いた文書のウィンドウ
        /// </summary>
        public Window ActiveWindow
        {
            get
            {
                // The last opened document's window stands for the active one; Word returns the
                // window that has focus.
                var document = Documents.Items.LastOrDefault();
                if (document == null)
                {
                    throw new COMException("文書が開かれていません。");
                }
                return document.ActiveWindow;
            }
        }

        /// <summary>
        /// 開いている文書をすべて閉じて終了する
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // Quit only closes each open document here; Word also ends its process.
            foreach (var document in Documents.Items.ToList())
            {
                document.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
        }
    }

    /// <summary>
    /// 開いている文書のコレクション
    /// </summary>
    public class Documents
    {
        private readonly Application _application;

        internal Documents(Application application)
        {
            _application = application;
        }

        internal List<Document> Items { get; } = new List<Document>();

        /// <summary>
        /// 文書を開く。ファイルの内容をメモリに読み込むので、元のファイルは変更されない。
        /// FileName 以外の引数は使わない。
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
            ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate,
            ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate,
            ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection,
            ref object NoEncodingDialog, ref object XMLTransform)
        {
            var path = (string)FileName;
            var document = new Document(_application, path, File.ReadAllBytes(path));
            Items.Add(document);
            return document;
        }
    }

    /// <summary>
    /// 文書のウィンドウ
    /// </summary>
    public class Window
    {
        internal Window(Document document)
        {
            View = new View();
            Selection = new Selection(document);
        }

        public View View { get; }

        public Selection Selection { get; }
    }

    /// <summary>
    /// ウィンドウの表示方法 (値を保持するだけ)
    /// </summary>
    public class View
    {
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
    }

    /// <summary>
    /// 選択範囲。位置は文書の先頭か末尾だけを表し、挿入は末尾でのみ行える。
    /// </summary>
    public class Selection
    {
        private readonly Document _document;
        private bool _atEnd;

        internal Selection(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// 文書の末尾へ移動する (wdStory のみ)
        /// </summary>
        public void EndKey(ref object Unit, ref object Extend)
        {
            // Extend is ignored, so the selection is never extended as Word does for wdExtend;
            // Word's EndKey also returns a count, which this method does not.
            if (!(Unit is WdUnits.wdStory))
            {
                throw new System.NotSupportedException("EndKey は wdStory のみ対応しています。");
            }
            _atEnd = true;
        }

        /// <summary>
        /// 末尾に改ページだけの段落を追加する (wdPageBreak のみ)
        /// </summary>
        public void InsertBreak(ref object Type)
        {
            if (!(Type is WdBreakType.wdPageBreak))
            {
                throw new System.NotSupportedException("InsertBreak は wdPageBreak のみ対応しています。");
            }
            CheckAtEnd();
            _document.AppendToBody(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
        }

        /// <summary>
        /// 指定された .docx の本文 (最後のセクション設定を除く) を末尾に追加する。
        /// 要素を複製するだけなので、画像・スタイル・番号付けなどの別パーツは引き継がれない。
        /// </summary>
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            // Range, ConfirmConversions, Link and Attachment are ignored, so the whole body is
            // always inserted; in Word a Range argument limits the insert to that bookmark or
            // range.
            CheckAtEnd();
            using (var source = WordprocessingDocument.Open(FileName, false))
            {
                foreach (var element in source.MainDocumentPart.Document.Body.ChildElements.Where(e => !(e is W.SectionProperties)))
                {
                    _document.AppendToBody(element.CloneNode(true));
                }
            }
        }

        private void CheckAtEnd()
        {
            if (!_atEnd)
            {
                throw new System.NotSupportedException("スタンドインは文書の末尾への挿入のみ対応しています。先に EndKey(wdStory) を呼んでください。");
            }
        }
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
        wdSaveChanges = -1,
        wdPromptToSaveChanges = -2
    }

    public enum WdViewType
    {
        wdNormalView = 1,
        wdOutlineView = 2,
        wdPrintView = 3
    }

    public enum WdProtectionType
    {
        wdNoProtection = -1,
        wdAllowOnlyRevisions = 0,
        wdAllowOnlyComments = 1,
        wdAllowOnlyFormFields = 2,
        wdAllowOnlyReading = 3
    }

    public enum WdBreakType
    {
        wdPageBreak = 7
    }

    public enum WdUnits
    {
        wdCharacter = 1,
        wdWord = 2,
        wdSentence = 3,
        wdParagraph = 4,
        wdLine = 5,
        wdStory = 6
    }
}
