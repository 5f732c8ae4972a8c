using System.Collections.Generic;
using Shape = Microsoft.Office.Interop.Word.Shape;
using WordContentControl = Microsoft.Office.Interop.Word.ContentControl;

namespace DorlaNex.Office
{
    /// <summary>
    /// Word文書読み取り
    /// </summary>
    internal interface IWordReader : IOfficeFileReader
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
        /// Shapeを取得する
        /// </summary>
        IList<Shape> GetShapes();

        /// <summary>
        /// コンテンツコントロールを取得する
        /// </summary>
        IList<WordContentControl> GetContentControls();
    }
}
