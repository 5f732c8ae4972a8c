/*
 * Round-trips the typed mapping dataset through XML. Build fills the dataset twice, clearing it
 * first each time, so the second pass has to link child rows to the keys of the new parent rows.
 * The test writes the result to a temporary file and reads it into a new dataset. It then checks
 * row counts, parent–child relations, the stored column type and how unset or null columns behave.
 */
using System.Data;
using System.IO;
using DorlaNex.ExcelAddinLib;
using Xunit;

namespace DorlaNex.Tests
{
    public class MappingDataTests
    {
        /// <summary>
        /// frmMapping.SaveMappingData と同じ手順で組み立てる (Clear してから作り直す)。
        /// </summary>
        private static void Build(ExcelToWordMapping data)
        {
            // Clearing first makes a second call leave one set of rows instead of two, which the
            // counts of 1, 1 and 2 after reading back depend on.
            data.Clear();

            var mfRow = data.MappingFile.NewMappingFileRow();
            mfRow.ExcelFilePath = @"C:\data\book.xlsx";
            mfRow.WordTemplateFilePath = @"C:\data\template.docx";
            mfRow.DoIt = true;
            mfRow.MaxScanColumnNumber = 50;
            mfRow.OutputDirPath = @"C:\out";
            data.MappingFile.AddMappingFileRow(mfRow);

            var refSheetRow = data.RefSheet.NewRefSheetRow();
            // The child takes the parent's key value, which is what lets GetRefSheetRows and
            // RefSheetRow find the relation again after the XML is read back.
            refSheetRow.MappingFileID = mfRow.MappingFileID;
            refSheetRow.RefSheetName = "Sheet1";
            refSheetRow.ColumnIdRow = 1;
            refSheetRow.DataStartingRow = 2;
            data.RefSheet.AddRefSheetRow(refSheetRow);

            // 列のマッピング: スクリプトなし (null を代入)
            var columnRow = data.Mapping.NewMappingRow();
            columnRow.RefSheetID = refSheetRow.RefSheetID;
            columnRow.ExcelColumnIdName = "Name";
            columnRow.WordContentControlTitle = "氏名";
            // Null is stored through the typed setter, and the test expects this column to read
            // back as null, so the typed getter must throw.
            columnRow.Script = null;
            data.Mapping.AddMappingRow(columnRow);

            // 固定値のマッピング: RefSheetID も列名もなし
            var literalRow = data.Mapping.NewMappingRow();
            // RefSheetID and ExcelColumnIdName are never set here, so they stay null, and the
            // literal-row assertions rely on that.
            literalRow.LiteralValue = "固定";
            literalRow.WordContentControlTitle = "会社";
            literalRow.Script = "return value;";
            data.Mapping.AddMappingRow(literalRow);

            // Commits the added rows so the dataset holds no pending changes when it is written.
            data.AcceptChanges();
        }

        [Fact]
        public void SavedMappingReadsBackWithRowsRelationsAndTypes()
        {
            // GetTempFileName creates an empty file, WriteXml overwrites it, and the finally block
            // deletes it even when an assertion fails.
            var path = Path.GetTempFileName();
            try
            {
                var data = new ExcelToWordMapping();
                Build(data);
                // 2 回目の保存: Clear 後も新しいキーで関係が張り直される
                Build(data);
                data.WriteXml(path);

                var loaded = new ExcelToWordMapping();
                loaded.ReadXml(path);

                Assert.Equal(1, loaded.MappingFile.Count);
                Assert.Equal(1, loaded.RefSheet.Count);
                Assert.Equal(2, loaded.Mapping.Count);

                var mf = loaded.MappingFile[0];
                // Checks the raw column value rather than the typed property, so reading the XML
                // must produce a bool, not a string.
                Assert.IsType<bool>(((DataRow)mf)["DoIt"]);
                Assert.True(mf.DoIt);
                Assert.Equal(50, mf.MaxScanColumnNumber);
                Assert.Equal(@"C:\data\template.docx", mf.WordTemplateFilePath);
                // WriteOutFilePath was never assigned, so its typed getter throws
                // StrongTypingException instead of returning null.
                Assert.Throws<StrongTypingException>(() => mf.WriteOutFilePath);

                var sheet = Assert.Single(mf.GetRefSheetRows());
                Assert.Equal("Sheet1", sheet.RefSheetName);
                Assert.Equal(2, sheet.DataStartingRow);

                var column = Assert.Single(sheet.GetMappingRows());
                Assert.Equal("Name", column.ExcelColumnIdName);
                // Assert.Same shows that the relation resolves to the very row instance that was
                // loaded into RefSheet.
                Assert.Same(sheet, column.RefSheetRow);
                Assert.True(column.IsScriptNull());
                Assert.Throws<StrongTypingException>(() => column.Script);

                // The literal row has no parent sheet to reach it through, so it is found by its
                // title.
                var literals = (ExcelToWordMapping.MappingRow[])loaded.Mapping.Select("WordContentControlTitle='会社'");
                var literal = Assert.Single(literals);
                // With RefSheetID null, the relation finds no parent and RefSheetRow returns null.
                Assert.Null(literal.RefSheetRow);
                Assert.True(literal.IsRefSheetIDNull());
                Assert.True(literal.IsExcelColumnIdNameNull());
                Assert.Equal("固定", literal.LiteralValue);
                Assert.Equal("return value;", literal.Script);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
