namespace DorlaNex.Office
{
    /// <summary>
    /// Officeファイル読み取り
    /// </summary>
    public interface IOfficeFileReader
    {
        /// <summary>
        /// ファイルパスを取得または設定する
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        void LoadFile();
    }
}
