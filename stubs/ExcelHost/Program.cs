// Excel の代わりにアドインを起動するホストプログラム (stubs/ の一部)。
// Office がアドインを読み込むときと同じく、Excel のスタンドインを作り、AddinModule を作成して接続し、
// コマンドラインのブックを開いてから、リボンとシートのウィンドウを表示する。
using System;
using System.IO;
using System.Windows.Forms;
using DorlaNex.ExcelAddin;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var excel = new Excel.Application();
            var module = new AddinModule();
            module.ConnectToHost(excel);
            var form = new HostForm(excel, module);
            if (args.Length > 0)
            {
                // Only args[0] is opened; Excel opens each file on its command line.
                excel.Workbooks.Open(Path.GetFullPath(args[0]));
            }
            Application.Run(form);
        }
    }
}
