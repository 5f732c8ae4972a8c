/*
 * Reports a failure in two steps. The message and the exception go to the log4net error log, then
 * a modal error box shows the same message. The call returns only after the user closes that box.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace DorlaNex.Core
{
    /// <summary>
    /// 例外処理クラス
    /// </summary>
    public static class ExceptionHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExceptionHandler));

        /// <summary>
        /// 例外をログに書き出し、エラーメッセージを表示する
        /// </summary>
        /// <param name="e">例外</param>
        public static void Handle(Exception e)
        {
            _log.Error(e.Message, e);
            MessageBox.Show(e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
