/*
 * Sets up a uniquely named temporary folder holding copies of the test workbook and Word template,
 * plus an empty out folder, and deletes the whole folder in Dispose. CreateMapping builds a
 * dataset that points at those copies. It adds one mapping file row, sheet rows through AddSheet
 * and mapping rows through AddMapping, and each child takes its parent's key. ControlText opens a
 * generated document and returns the text of one content control.
 */
using System;
using System.IO;
using DorlaNex.ExcelAddinLib;
using DorlaNex.Office;

namespace DorlaNex.Tests
{
    /// <summary>
    /// テストデータ: 一時フォルダにコピーしたブックと雛形、それを使うマッピング。Dispose でフォルダごと消す。
    /// </summary>
    internal sealed class TestData : IDisposable
    {
        public TestData()
        {
            // A new GUID in the folder name keeps it from colliding with folders left by earlier
            // runs.
            Directory = Path.Combine(Path.GetTempPath(), "dorlanex-" + Guid.NewGuid().ToString("N"));
            OutputDir = Path.Combine(Directory, "out");
            // Creating OutputDir also creates Directory, so Copy can write into it afterwards.
            System.IO.Directory.CreateDirectory(OutputDir);
            BookPath = Copy("book.xlsx");
            TemplatePath = Copy("template.docx");
        }

        public string Directory { get; }
        public string OutputDir { get; }
        public string BookPath { get; }
        public string TemplatePath { get; }

        public void Dispose()
        {
            System.IO.Directory.Delete(Directory, true);
        }

        private string Copy(string name)
        {
            var path = Path.Combine(Directory, name);
            // File.Copy without overwrite throws if the target already exists, and the fresh
            // folder rules that out.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name), path);
            return path;
        }

        /// <summary>
        /// マッピング画面が保存するのと同じ形のマッピング: 名簿の氏名・金額・区分・ランク、住所シートの住所、備考に固定値
        /// </summary>
        public ExcelToWordMapping CreateMapping(string amountScript = null)
        {
            var data = new ExcelToWordMapping();
            var file = data.MappingFile.NewMappingFileRow();
            file.ExcelFilePath = BookPath;
            file.WordTemplateFilePath = TemplatePath;
            file.DoIt = true;
            file.MaxScanColumnNumber = 50;
            file.OutputDirPath = OutputDir;
            data.MappingFile.AddMappingFileRow(file);

            var names = AddSheet(data, file, "名簿");
            AddMapping(data, names, "氏名", null, null);
            // amountScript attaches a script to the 金額 mapping only; with the default null that
            // mapping has no script either.
            AddMapping(data, names, "金額", null, amountScript);
            AddMapping(data, names, "区分", null, null);
            AddMapping(data, names, "ランク", null, null);
            AddMapping(data, AddSheet(data, file, "住所"), "住所", null, null);
            // With no sheet this becomes a literal mapping: RefSheetID and ExcelColumnIdName stay
            // unset, and 特記なし is the value.
            AddMapping(data, null, "備考", "特記なし", null);
            return data;
        }

        private static ExcelToWordMapping.RefSheetRow AddSheet(ExcelToWordMapping data, ExcelToWordMapping.MappingFileRow file, string name)
        {
            var sheet = data.RefSheet.NewRefSheetRow();
            sheet.MappingFileID = file.MappingFileID;
            sheet.RefSheetName = name;
            sheet.ColumnIdRow = 1;
            sheet.DataStartingRow = 2;
            data.RefSheet.AddRefSheetRow(sheet);
            return sheet;
        }

        private static void AddMapping(ExcelToWordMapping data, ExcelToWordMapping.RefSheetRow sheet, string title, string literal, string script)
        {
            var mapping = data.Mapping.NewMappingRow();
            // Column mappings use the title as the Excel column name, so the workbook's column IDs
            // must match the control titles.
            if (sheet != null)
            {
                mapping.RefSheetID = sheet.RefSheetID;
                mapping.ExcelColumnIdName = title;
            }
            // Literal and script are assigned even when null, which leaves those columns null.
            mapping.LiteralValue = literal;
            mapping.WordContentControlTitle = title;
            mapping.Script = script;
            data.Mapping.AddMappingRow(mapping);
        }

        /// <summary>
        /// 生成された文書のコンテンツコントロールの表示文字列
        /// </summary>
        public static string ControlText(string documentPath, string title)
        {
            var reader = new WordReader(documentPath);
            reader.LoadFile();
            var text = reader.GetContentControl(title).Range.Text;
            // The reader is disposed before returning, so only the text string leaves the method.
            reader.Dispose();
            return text;
        }
    }
}
