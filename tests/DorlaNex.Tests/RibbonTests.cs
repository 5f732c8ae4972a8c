/*
 * Drives the add-in's ribbon buttons end to end. Each test starts with the user settings deleted
 * and a new AddinModule connected to an Excel application that has the test workbook open. The
 * test queues the answers TestUser will give to each modal window, clicks a button found by its
 * caption, and checks files on disk, saved settings or the texts the user saw. The queued steps
 * run from a timer while the windows are open, so they must be queued before the click and in the
 * order the windows appear. Dispose stops the timer, deletes the temporary data folder and resets
 * the settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using DorlaNex.ExcelAddin;
using DorlaNex.ExcelAddin.Forms;
using DorlaNex.ExcelAddin.Properties;
using DorlaNex.ExcelAddinLib;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace DorlaNex.Tests
{
    /// <summary>
    /// リボンの各ボタンの仕事を、ホストプログラムと同じくアドインを Excel のスタンドインに接続して行う。
    /// 画面の操作は TestUser が行う（X ディスプレイが必要）。
    /// </summary>
    public class RibbonTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own temporary copies of the workbook and the template.
        /// </summary>
        private readonly TestData _data = new TestData();
        /// <summary>
        /// It is created before the module connects, so its timer is already running when the
        /// registration window opens during construction.
        /// </summary>
        private readonly TestUser _user = new TestUser();
        private readonly AddinModule _module;

        public RibbonTests()
        {
            // 初めて使う利用者と同じく、保存された設定のない状態から始める
            // (Mono はユーザー設定を LocalApplicationData/<会社名>/<アセンブリ名>_…/user.config に置く)
            foreach (var dir in Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                                         .SelectMany(company => Directory.GetDirectories(company, "DorlaNex.Tests*")))
            {
                // Only user.config is deleted. Reload then makes Settings.Default drop values
                // cached from an earlier test and read the defaults.
                File.Delete(Path.Combine(dir, "user.config"));
            }
            Settings.Default.Reload();
            // 起動時の利用登録チェック: 登録サーバーは拒否するので、登録画面が表示される
            _user.Then(form => { Assert.IsType<frmRegister>(form); form.Close(); });
            // The registration window opens during connection or opening, so its step has to be
            // queued before these calls.
            var excel = new Excel.Application();
            _module = new AddinModule();
            _module.ConnectToHost(excel);
            excel.Workbooks.Open(_data.BookPath);
            // Done is true only if the queued step was used, which proves the registration window
            // actually opened.
            Assert.True(_user.Done);
        }

        public void Dispose()
        {
            _user.Dispose();
            _data.Dispose();
            // Reset brings back the defaults, so values a test changed, such as
            // MaxScanColumnNumber or AssignSequentialNumber, do not carry into the next test.
            Settings.Default.Reset();
        }

        /// <summary>
        /// ヘルプとログはファイルやフォルダを既定のアプリケーションで開く。それがない環境では
        /// Process.Start が Win32Exception を投げるが、その前の仕事は済んでいる。
        /// </summary>
        private void ClickToOpen(string caption)
        {
            // Record.Exception catches whatever the click throws, so a Win32Exception is the only
            // exception tolerated. The exception text becomes the assertion message.
            var error = Record.Exception(() => Click(caption));
            Assert.True(error == null || error is System.ComponentModel.Win32Exception, Convert.ToString(error));
        }

        private void Click(string caption)
        {
            RibbonButton(caption).PerformClick();
        }

        private ADXRibbonButton RibbonButton(string caption)
        {
            // Single fails the test unless exactly one ribbon button in the module's container has
            // the caption.
            return _module.GetContainer().Components.OfType<ADXRibbonButton>().Single(button => button.Caption == caption);
        }

        [Fact]
        public void LoadTemplate_MapInMappingWindow_AndSave()
        {
            var mappingPath = Path.Combine(_data.Directory, "mapping.xml");
            // Steps are used in the order the windows open, including windows opened from inside
            // an earlier step: the template file dialog, a question answered Yes, the mapping
            // window, the dialog opened by the 固定値 menu item, the save dialog opened by 保存, and
            // finally an OK message.
            _user.ChooseFile(_data.TemplatePath)
                .Answer("Yes")
                .Then(form =>
                {
                    var mapping = Assert.IsType<frmMapping>(form);
                    Assert.Equal(new[] { "ID", "氏名", "金額", "区分", "日付", "ランク" },
                        TestUser.Find<ListBox>(form, "lstIdColumns").Items.Cast<string>().ToArray());
                    var buttons = TestUser.Find<FlowLayoutPanel>(form, "flpContentControlList").Controls.Cast<MappingButton>().ToList();
                    Func<string, MappingButton> button = title => buttons.Single(b => b.ContentControlTitle == title);

                    Drop(mapping, button("氏名"), "氏名");
                    // Switching the sheet before the second drop makes the 住所 mapping refer to the
                    // 住所 sheet, which the saved RefSheetRow assertion checks.
                    TestUser.Find<ComboBox>(form, "cboRefSheets").SelectedItem = "住所";
                    Drop(mapping, button("住所"), "住所");
                    // Choosing a list item from a button's context menu is expected to store that
                    // item as the literal value.
                    MenuItem(button("区分").ContextMenuStrip.Items, "会員").PerformClick();
                    MenuItem(button("備考").ContextMenuStrip.Items, "固定値").PerformClick();
                    TestUser.Click(form, "保存");
                    MenuItem(form.MainMenuStrip.Items, "ファイル").DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "閉じる").PerformClick();
                })
                .Then(form =>
                {
                    TestUser.Find<TextBox>(form, "txtLiteralValue").Text = "特記なし";
                    TestUser.Click(form, "OK");
                })
                .ChooseFile(mappingPath)
                .Answer("OK");
            // The click returns only after its modal windows have closed, so Done can be checked
            // at once. Seen serves as the failure message.
            Click("ワードの雛形を読み込む");
            Assert.True(_user.Done, string.Join(" / ", _user.Seen));

            var saved = new ExcelToWordMapping();
            saved.ReadXml(mappingPath);
            Assert.Equal(_data.TemplatePath, saved.MappingFile[0].WordTemplateFilePath);
            Assert.Equal(new[] { "名簿", "住所" }, saved.RefSheet.Select(sheet => sheet.RefSheetName).ToArray());
            Assert.Equal("住所", saved.Mapping.Single(row => row.WordContentControlTitle == "住所").RefSheetRow.RefSheetName);
            Assert.Equal("会員", saved.Mapping.Single(row => row.WordContentControlTitle == "区分").LiteralValue);
            Assert.Equal("特記なし", saved.Mapping.Single(row => row.WordContentControlTitle == "備考").LiteralValue);
        }

        private static void Drop(frmMapping form, MappingButton button, string columnId)
        {
            // Builds a text drag payload that carries the column ID. The zeros are key state and
            // coordinates; only the text and the Copy effect matter here.
            var e = new DragEventArgs(new DataObject(DataFormats.Text, columnId), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // The drop handler is non-public, so it is called through reflection with the button
            // as sender. If the handler is renamed, GetMethod returns null and Invoke fails.
            typeof(frmMapping).GetMethod("button_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { button, e });
        }

        private static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string text)
        {
            // OfType skips separators and other items that are not menu items before the texts are
            // matched.
            return items.OfType<ToolStripMenuItem>().Single(item => item.Text == text);
        }

        [Fact]
        public void LoadExistingMapping_ThenGenerate_AndGenerateAgainFromRibbon()
        {
            var mappingPath = Path.Combine(_data.Directory, "mapping.xml");
            // A complete mapping is written to disk, so loading it needs no mapping window.
            _data.CreateMapping().WriteXml(mappingPath);

            // ブックを開いたまま既存のマッピングを読み込み、「生成しますか？」に「はい」
            _user.ChooseFile(mappingPath).Answer("Yes").Answer("OK").Answer("OK").Answer("No");
            Click("既存のマッピングを読み込む");
            // 生成中はボタンが使用不可で、完了すると戻る
            Assert.False(RibbonButton("生成する").Enabled);
            // WaitUntil pumps messages so that the background completion and the remaining message
            // boxes are handled.
            _user.WaitUntil(() => _user.Done);
            Assert.True(RibbonButton("生成する").Enabled);
            Assert.Equal("山田太郎", TestData.ControlText(Path.Combine(_data.OutputDir, "A001.docx"), "氏名"));
            // The message before the final one, which is answered No, is expected to report the
            // count 3件.
            Assert.Contains("3件", _user.Seen[_user.Seen.Count - 2]);

            // 別のブックを開いてから生成すると、そのブックのデータで生成される（マッピングファイルのパスは消える）。
            // 設定は生成に引き渡される: 連番付き
            _module.ExcelApp.Workbooks.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "book2.xlsx"));
            // Set after the second workbook opens and before the click, so the generation that the
            // click starts picks it up.
            Settings.Default.AssignSequentialNumber = true;
            _user.Answer("OK").Answer("OK").Answer("No");
            Click("生成する");
            _user.WaitUntil(() => _user.Done);
            // The expected name depends on both the sequential-number setting and the data in
            // book2.xlsx.
            Assert.True(File.Exists(Path.Combine(_data.OutputDir, "3_xyz01.docx")), string.Join(" / ", _user.Seen));
        }

        [Fact]
        public void LoadExistingMapping_WithMissingColumnAndControl_ReportsError()
        {
            var mappingPath = Path.Combine(_data.Directory, "mapping.xml");
            var mapping = _data.CreateMapping();
            var row = mapping.Mapping.Single(m => m.WordContentControlTitle == "金額");
            // Renames both the column and the control, so the workbook lacks the column and the
            // template lacks the control.
            row.ExcelColumnIdName = "無い列";
            row.WordContentControlTitle = "無い項目";
            mapping.WriteXml(mappingPath);

            // 列がないエラーは、後に見つかったコンテンツコントロールがない警告に下がらない
            _user.ChooseFile(mappingPath).Answer("Yes");
            Click("既存のマッピングを読み込む");
            // Only one step is queued, so the error is the last window, recorded and closed by
            // TestUser.
            Assert.StartsWith("エラー：", _user.Seen.Last());
            Assert.Contains("無い項目", _user.Seen.Last());
        }

        [Fact]
        public void Mapping_KeepsRowsOfControlsMissingFromTheTemplate()
        {
            var mappingPath = Path.Combine(_data.Directory, "mapping.xml");
            var mapping = _data.CreateMapping();
            // Gives one row a control title that the template does not contain.
            mapping.Mapping.Single(m => m.WordContentControlTitle == "ランク").WordContentControlTitle = "旧項目";
            mapping.WriteXml(mappingPath);

            // 雛形にない「旧項目」の削除を断って保存しても、その行は残る
            _user.ChooseFile(mappingPath).Answer("No");
            Click("既存のマッピングを読み込む");
            // Queued after the first click has returned, because these steps belong to the windows
            // that the マッピング button opens.
            _user.Then(form =>
                {
                    TestUser.Find<FlowLayoutPanel>(form, "flpContentControlList").Controls.Cast<MappingButton>()
                        .Single(b => b.ContentControlTitle == "旧項目").PerformClick();
                    TestUser.Click(form, "保存");
                    form.Close();
                })
                .Answer("No")
                .Answer("OK");
            Click("マッピング");
            Assert.True(_user.Done, string.Join(" / ", _user.Seen));

            var saved = new ExcelToWordMapping();
            saved.ReadXml(mappingPath);
            var kept = saved.Mapping.Single(m => m.WordContentControlTitle == "旧項目");
            // The kept row still refers to its original column and sheet.
            Assert.Equal("ランク", kept.ExcelColumnIdName);
            Assert.Equal("名簿", kept.RefSheetRow.RefSheetName);
        }

        [Fact]
        public void Mapping_WithNoWorkbookOpen_OffersToOpenOne()
        {
            // Quitting Excel leaves no workbook open, which is the case under test.
            _module.ExcelApp.Quit();
            _user.Answer("Yes").ChooseFile(_data.BookPath).Answer("No");
            Click("マッピング");
            Assert.True(_user.Done);
            // Seen[0] holds the registration window from the constructor, so the question is
            // expected at index 1.
            Assert.Equal("Excelファイルが読み込まれていません。読み込みますか？", _user.Seen[1]);
        }

        [Fact]
        public void Settings_SaveAndReload()
        {
            // 100 を超える列番号も、そのまま表示され保存される
            Settings.Default.MaxScanColumnNumber = 200;
            _user.Then(form =>
            {
                TestUser.Find<CheckBox>(form, "chkZenkaku").Checked = true;
                TestUser.Find<NumericUpDown>(form, "txtDataStartingRow").Value = 3;
                TestUser.Click(form, "保存");
            });
            Click("設定");
            // Reload rereads what the settings window saved, so the assertions check stored values
            // rather than values in memory.
            Settings.Default.Reload();
            Assert.True(Settings.Default.ConvertToZenkaku);
            Assert.Equal(3, Settings.Default.DataStartingRow1);
            // 触れなかった設定は表示された値のまま、既定値のままの設定も空にならずに保存される
            Assert.Equal(1, Settings.Default.ColumnIdRow1);
            Assert.Equal(200, Settings.Default.MaxScanColumnNumber);
            Assert.Equal("帳票かんたん作成", Settings.Default.AppName);

            _user.Then(form =>
            {
                Assert.True(TestUser.Find<CheckBox>(form, "chkZenkaku").Checked);
                TestUser.Click(form, "閉じる");
            });
            Click("設定");
            Assert.True(_user.Done);
        }

        [Fact]
        public void ViewLog_ThenPurgeFromSettings()
        {
            var logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DorlaNexExcelAddin", "log");
            ClickToOpen("ログを表示");
            // The only entry is the registration window from the constructor, so viewing the log
            // opens no window of its own.
            Assert.Equal(new[] { "このソフトについて" }, _user.Seen);
            Assert.NotEmpty(Directory.GetFiles(logDir));

            // Yes confirms the deletion, and OK closes the message that follows.
            _user.Then(form => TestUser.Click(form, "ログファイルを削除する")).Answer("Yes").Answer("OK");
            Click("設定");
            Assert.True(_user.Done);
            Assert.Empty(Directory.GetFiles(logDir));
        }

        [Fact]
        public void Help_ExtractsThePdf_AndAbout_ShowsTheRegistrationForm()
        {
            ClickToOpen("ヘルプ");
            var help = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DorlaNexExcelAddin", "Help", "Help.pdf");
            // The PDF is read as text only to check the header that every PDF file starts with.
            Assert.StartsWith("%PDF", File.ReadAllText(help));

            // The about button is expected to open the same registration window that appeared at
            // startup.
            _user.Then(form => { Assert.IsType<frmRegister>(form); form.Close(); });
            Click("このソフトについて");
            Assert.True(_user.Done);
        }
    }
}
