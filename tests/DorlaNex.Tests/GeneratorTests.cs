/*
 * Runs ReportingGenerator.Generate directly on the test thread against the workbook, template and
 * output folder held by TestData. It checks output file names, overwrite and protection, one-file
 * output with a row range, script results, compile errors and cancellation. Generate is called the
 * way a BackgroundWorker DoWork handler would be called, and its outcome is read back from the
 * anonymous object that it stores in DoWorkEventArgs.Result (its Result flag and Text message) or
 * from the Cancel flag.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using DorlaNex.Core;
using DorlaNex.ExcelAddinLib;
using DorlaNex.Office;
using Xunit;

namespace DorlaNex.Tests
{
    /// <summary>
    /// ReportingGenerator.Generate の規則（出力ファイル名、上書き、保護、一つのファイル、行選択、スクリプト、キャンセル）
    /// </summary>
    public class GeneratorTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own TestData, which
        /// xUnit disposes through Dispose after the test.
        /// </summary>
        private readonly TestData _data = new TestData();

        public void Dispose()
        {
            _data.Dispose();
        }

        private ReportingGenerator CreateGenerator(ExcelToWordMapping mapping)
        {
            return new ReportingGenerator(mapping, new ExcelReader(_data.BookPath, 50)) { OutputDirPath = _data.OutputDir };
        }

        private static DoWorkEventArgs Run(ReportingGenerator generator)
        {
            var e = new DoWorkEventArgs(null);
            // The worker is never started, so Generate runs synchronously. With
            // WorkerReportsProgress true, any ReportProgress call made through the worker is
            // accepted instead of throwing InvalidOperationException.
            generator.Generate(new BackgroundWorker { WorkerReportsProgress = true }, e);
            return e;
        }

        private static string Text(DoWorkEventArgs e)
        {
            // The Text property of the result object carries the summary message, such as the
            // document count ("2件") and the names that were skipped.
            return e.Result.GetValueFromAnonymousType<string>("Text");
        }

        [Fact]
        public void FileNames_Numbering_Zenkaku_Overwrite_AndPassword()
        {
            var generator = CreateGenerator(_data.CreateMapping());
            generator.AssignSequentialNumber = true;
            generator.ConvertToZenkaku = true;
            generator.ProtectPassword = "secret";
            // Sequential numbering prefixes 1_, 2_, 3_ in row order, and full-width conversion
            // applies to the name part, so A001 becomes 1_Ａ００１.docx.
            Assert.True(Run(generator).Result.GetValueFromAnonymousType<bool>("Result"));
            Assert.Equal(new[] { "1_Ａ００１.docx", "2_Ａ００２.docx", "3_ａｂｃ０１.docx" },
                Directory.GetFiles(_data.OutputDir).Select(Path.GetFileName).OrderBy(name => name).ToArray());

            // 保護された文書は正しいパスワードでのみ解除できる
            var reader = new WordReader(Path.Combine(_data.OutputDir, "1_Ａ００１.docx"));
            reader.LoadFile();
            Assert.ThrowsAny<System.Exception>(() => new WordWriter(reader).UnprotectDocument("wrong"));
            new WordWriter(reader).UnprotectDocument("secret");
            reader.Dispose();

            // 行番号の付与。既存のファイルは上書きせず、その名前を結果に挙げる
            generator = CreateGenerator(_data.CreateMapping());
            generator.AssignRowIndexNumber = true;
            // 3_A002.docx is the row-index name for A002 in row 3. Because the existing file is
            // kept, only 2 documents are counted and A002 appears in the message.
            File.WriteAllText(Path.Combine(_data.OutputDir, "3_A002.docx"), "既存");
            var e = Run(generator);
            Assert.Contains("2件", Text(e));
            Assert.Contains("A002", Text(e));
            Assert.Equal("既存", File.ReadAllText(Path.Combine(_data.OutputDir, "3_A002.docx")));
            Assert.True(File.Exists(Path.Combine(_data.OutputDir, "5_abc01.docx")));

            generator = CreateGenerator(_data.CreateMapping());
            generator.AssignRowIndexNumber = true;
            // With OverwriteExistingFiles all three records are written, and the placeholder text
            // file is replaced by a real document whose 氏名 control holds 鈴木花子.
            generator.OverwriteExistingFiles = true;
            Assert.Contains("3件", Text(Run(generator)));
            Assert.Equal("鈴木花子", TestData.ControlText(Path.Combine(_data.OutputDir, "3_A002.docx"), "氏名"));
        }

        [Fact]
        public void OneFile_WithSelectedRows_AppendsEachRecordOnANewPage()
        {
            var mapping = _data.CreateMapping();
            var outputPath = Path.Combine(_data.OutputDir, "all.docx");
            // In one-file mode the output path comes from the first mapping file's
            // WriteOutFilePath rather than from the IDs.
            mapping.MappingFile[0].WriteOutFilePath = outputPath;
            var generator = CreateGenerator(mapping);
            generator.WriteOutToOneFile = true;
            // 行3〜5を選択: 行4は名前がないので、A002 と abc01 の二件
            generator.StartingRow = 3;
            generator.EndingRow = 5;
            Assert.Contains("2件", Text(Run(generator)));

            Assert.Equal(new[] { "all.docx" }, Directory.GetFiles(_data.OutputDir).Select(Path.GetFileName).ToArray());
            var reader = new WordReader(outputPath);
            reader.LoadFile();
            var names = reader.GetContentControls().Where(control => control.Title == "氏名").Select(control => control.Range.Text).ToArray();
            reader.Dispose();
            Assert.Equal(new[] { "鈴木花子", "Sato" }, names);
            // Records are separated by page breaks, which appear as w:type="page" in the main
            // document XML.
            Assert.Contains("w:type=\"page\"", DocumentXml(outputPath));
        }

        [Fact]
        public void Values_FixedValue_ListEntry_Script_AndMissingName()
        {
            // The script receives the cell text and the control. The assertions show it applied
            // only to 金額, where 1,000 becomes 1,000円（金額）.
            var generator = CreateGenerator(_data.CreateMapping("public class Script { public static string Main(string value, ContentControl control) { return value + \"円（\" + control.Title + \"）\"; } }"));
            Assert.True(Run(generator).Result.GetValueFromAnonymousType<bool>("Result"));

            var first = Path.Combine(_data.OutputDir, "A001.docx");
            Assert.Equal("山田太郎", TestData.ControlText(first, "氏名"));
            Assert.Equal("1,000円（金額）", TestData.ControlText(first, "金額"));
            Assert.Equal("会員", TestData.ControlText(first, "区分"));
            Assert.Equal("A", TestData.ControlText(first, "ランク"));
            Assert.Equal("東京都", TestData.ControlText(first, "住所"));
            Assert.Equal("特記なし", TestData.ControlText(first, "備考"));
            // 住所シートにない名前では、住所は雛形のまま
            Assert.Equal(TestData.ControlText(_data.TemplatePath, "住所"), TestData.ControlText(Path.Combine(_data.OutputDir, "abc01.docx"), "住所"));
        }

        [Fact]
        public void ScriptThatDoesNotCompile_EndsWithCompilerMessages()
        {
            // A script that fails to compile gives Result false and a message that names the 金額
            // mapping, and no file is written.
            var e = Run(CreateGenerator(_data.CreateMapping("public class Script { これはC#ではない }")));
            Assert.False(e.Result.GetValueFromAnonymousType<bool>("Result"));
            Assert.Contains("金額", Text(e));
            Assert.Empty(Directory.GetFiles(_data.OutputDir));
        }

        [Fact]
        public void CancelRequested_StopsBeforeTheNextRecord()
        {
            var generator = CreateGenerator(_data.CreateMapping());
            // With CancelRequested set before the run, Generate stops before the first record:
            // e.Cancel is true and the output folder stays empty.
            generator.CancelRequested = true;
            Assert.True(Run(generator).Cancel);
            Assert.Empty(Directory.GetFiles(_data.OutputDir));
        }

        private static string DocumentXml(string path)
        {
            // The file is opened read-only, so reading its main document XML leaves the generated
            // file unchanged.
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(path, false))
            {
                return document.MainDocumentPart.Document.OuterXml;
            }
        }
    }
}
