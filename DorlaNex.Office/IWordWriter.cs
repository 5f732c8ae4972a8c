namespace DorlaNex.Office
{
    /// <summary>
    /// Word文書書き込み
    /// </summary>
    public interface IWordWriter
    {
        /// <summary>
        /// ワードリーダーを取得または設定する
        /// </summary>
        WordReader WordReader { get; set; }

        /// <summary>
        /// 保存ファイルパスを取得または設定する
        /// </summary>
        string SaveFilePath { get; set; }

        /// <summary>
        /// Wordファイルを保存する
        /// </summary>
        void Save();
    }
}
