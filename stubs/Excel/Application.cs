// Microsoft Excel の相互運用型 (Microsoft.Office.Interop.Excel) のスタンドイン。
// Excel 本体 (COM) の代わりに、ブックをファイルから読み込んでメモリに保持する。
// このプロジェクトが呼ぶメンバーだけを持つ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Excel アプリケーションのインターフェース
    /// </summary>
    public interface _Application
    {
        Application Application { get; }
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        Sheets Sheets { get; }
        object Selection { get; set; }
        string Caption { get; set; }
        void Quit();
    }

    /// <summary>
    /// ブックが開かれたときのイベント
    /// </summary>
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);

    /// <summary>
    /// Excel アプリケーション
    /// </summary>
    public class Application : _Application
    {
        private readonly Workbooks _workbooks;

        /// <summary>
        /// 起動直後の Excel と同じく、未保存の空のブック「Book1」を一つ持つ
        /// </summary>
        public Application()
        {
            _workbooks = new Workbooks(this);
            // Unlike Excel created through automation, which starts with no workbook open, the
            // stub starts with one empty active book named Book1.
            var book = new Workbook(this, string.Empty, "Book1",
                                    new List<Worksheet> { new Worksheet("Sheet1", new object[0, 0], new string[0, 0]) });
            _workbooks.Add(book);
            Caption = "Microsoft Excel";
        }

        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        // C# ではクラスと同名のメンバーを持てないので、明示的に実装する
        Application _Application.Application { get { return this; } }

        public Workbooks Workbooks { get { return _workbooks; } }

        public Workbook ActiveWorkbook { get; internal set; }

        public Sheets Sheets { get { return ActiveWorkbook?.Sheets; } }

        /// <summary>
        /// Here Selection is a plain value holding whatever the host assigns; in Excel it is
        /// read-only and follows the cells selected in the window.
        /// </summary>
        public object Selection { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// アプリケーションを終了する（ブックをすべて閉じる）
        /// </summary>
        public void Quit()
        {
            // Quit only empties the book list here; Excel exits its process.
            _workbooks.Clear();
            ActiveWorkbook = null;
            Selection = null;
        }

        internal void OnWorkbookOpen(Workbook workbook)
        {
            WorkbookOpen?.Invoke(workbook);
        }
    }

    /// <summary>
    /// 開いているブックのコレクション
    /// </summary>
    public class Workbooks : IEnumerable
    {
        private readonly Application _application;
        private readonly List<Workbook> _items = new List<Workbook>();

        internal Workbooks(Application application)
        {
            _application = application;
        }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// ファイル (.xlsx/.xls) を開き、アクティブなブックにして WorkbookOpen を発生させる。
        /// Filename 以外の引数は Excel と同じ並びで受け取るだけで、使わない。
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
                             object Password = null, object WriteResPassword = null,
                             object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
                             object Editable = null, object Notify = null, object Converter = null,
                             object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            string fullName = System.IO.Path.GetFullPath(Filename);
            var book = new Workbook(_application, System.IO.Path.GetDirectoryName(fullName),
                                    System.IO.Path.GetFileName(fullName), WorkbookFile.Read(fullName));
            Add(book);
            _application.ActiveWorkbook = book;
            _application.OnWorkbookOpen(book);
            return book;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        internal void Add(Workbook book)
        {
            _items.Add(book);
            if (_application.ActiveWorkbook == null)
            {
                _application.ActiveWorkbook = book;
            }
        }

        internal void Clear()
        {
            _items.Clear();
        }
    }
}
