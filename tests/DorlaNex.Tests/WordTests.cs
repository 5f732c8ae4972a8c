/*
 * Checks WordReader and WordWriter against template files in the Data folder and against small
 * documents built with the Open XML SDK. It covers content control titles, types and list items,
 * errors on missing paths, inserting a page break and saving to another path, counting floating
 * shapes, and password protection. Every test that writes a file uses the instance's unique
 * temporary path, which Dispose deletes. A reader is loaded with LoadFile before it is queried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using DorlaNex.Office;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DorlaNex.Tests
{
    /// <summary>
    /// WordReader / WordWriter を Data/template.docx（Word のスタンドイン経由）で確かめる。
    /// </summary>
    public class WordTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own output path.
        /// </summary>
        private readonly string _outPath = Path.Combine(Path.GetTempPath(), "WordTests-" + Guid.NewGuid().ToString("N") + ".docx");

        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        private static WordReader Load(string path)
        {
            var reader = new WordReader(path);
            reader.LoadFile();
            return reader;
        }

        public void Dispose()
        {
            // File.Delete does nothing when the test never wrote the file.
            File.Delete(_outPath);
        }

        [Fact]
        public void GetContentControlTitles_ParsesEveryKind_AndListItems()
        {
            var reader = Load(DataPath("template.docx"));
            var controls = reader.GetContentControlTitles();
            reader.Dispose();

            // The order checked is the order in which the reader returns the controls.
            Assert.Equal(new[] { "ID", "氏名", "金額", "区分", "ランク", "日付", "住所", "備考", "確認" }, controls.Select(c => c.Title));
            Assert.Equal(new[]
            {
                ContentControlType.ContentControlText, ContentControlType.ContentControlRichText, ContentControlType.ContentControlRichText,
                ContentControlType.ContentControlDropdownList, ContentControlType.ContentControlComboBox, ContentControlType.ContentControlDate,
                ContentControlType.ContentControlRichText, ContentControlType.ContentControlRichText, ContentControlType.ContentControlCheckBox
            }, controls.Select(c => c.ControlType).ToArray());
            // The 区分 dropdown pairs each text with a different value, while the ランク combo box
            // pairs each text with itself.
            Assert.Equal(new Dictionary<string, string> { { "会員", "1" }, { "非会員", "2" } }, controls[3].ListItems);
            Assert.Equal(new Dictionary<string, string> { { "A", "A" }, { "B", "B" } }, controls[4].ListItems);
            Assert.All(controls.Where(c => c.Title != "区分" && c.Title != "ランク"), c => Assert.Empty(c.ListItems));

            // 見つからないタイトルは null
            var reader2 = Load(DataPath("template2.docx"));
            // template2.docx has 備考 but not 住所, so a missing title returns null instead of
            // throwing.
            Assert.Null(reader2.GetContentControl("住所"));
            Assert.NotNull(reader2.GetContentControl("備考"));
            reader2.Dispose();
        }

        [Fact]
        public void LoadAndSave_WithoutPaths_Throw()
        {
            // Assert.Throws requires the exact type Exception, so a more specific exception type
            // would fail these checks.
            Assert.Throws<Exception>(() => new WordReader((string)null).LoadFile());
            var missing = Assert.Throws<Exception>(() => new WordReader(DataPath("none.docx")).LoadFile());
            Assert.Contains("none.docx", missing.Message);
            // Querying before LoadFile is expected to throw.
            Assert.Throws<Exception>(() => new WordReader(DataPath("template.docx")).GetContentControlTitles());

            var reader = Load(DataPath("template.docx"));
            // A writer without a SaveFilePath is expected to refuse to save.
            Assert.Throws<Exception>(() => new WordWriter(reader).Save());
            reader.Dispose();
        }

        [Fact]
        public void InsertPageBreakAndSave_WriteElsewhere_LeavingTemplateUnchanged()
        {
            // The template bytes are read first, to show that Save writes only to SaveFilePath.
            var templateBytes = File.ReadAllBytes(DataPath("template.docx"));
            var reader = Load(DataPath("template.docx"));
            reader.GetContentControl("氏名").Range.Text = "山田太郎";
            var writer = new WordWriter(reader) { SaveFilePath = _outPath };
            writer.InsertPageBreak();
            writer.Save();
            reader.Dispose();

            Assert.Equal(templateBytes, File.ReadAllBytes(DataPath("template.docx")));
            using (var saved = WordprocessingDocument.Open(_outPath, false))
            {
                var body = saved.MainDocumentPart.Document.Body;
                // The section properties must stay the body's last child, so the page break is
                // expected in the paragraph just before them.
                Assert.IsType<W.SectionProperties>(body.LastChild);
                var last = (W.Paragraph)body.LastChild.PreviousSibling();
                Assert.Equal(W.BreakValues.Page, last.Descendants<W.Break>().Single().Type.Value);
            }
            var reopened = Load(_outPath);
            Assert.Equal("山田太郎", reopened.GetContentControl("氏名").Range.Text);
            reopened.Dispose();
        }

        /// <summary>
        /// 本文が指定の XML の文書を _outPath に作る
        /// </summary>
        private void CreateDocument(string bodyXml)
        {
            using (var document = WordprocessingDocument.Create(_outPath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // The root element declares the w, wp, v and mc prefixes, so the body fragments
                // can use them.
                document.AddMainDocumentPart().Document = new W.Document(
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\"" +
                    " xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"><w:body>" + bodyXml + "</w:body></w:document>");
            }
        }

        [Fact]
        public void GetShapes_CountsFloatingShapesOnly()
        {
            // An anchored drawing floats, unlike the inline drawing added later.
            const string anchor = "<w:drawing><wp:anchor><wp:docPr id=\"1\" name=\"a\"/></wp:anchor></w:drawing>";
            // position:absolute in the VML style marks the shape as floating; the later rect
            // without it is not counted.
            const string floatingVml = "<w:pict><v:rect style=\"position:absolute;width:10pt\"/></w:pict>";
            CreateDocument("<w:p><w:r>" + anchor + "</w:r><w:r>" + floatingVml + "</w:r>" +
                "<w:r><w:drawing><wp:inline><wp:docPr id=\"2\" name=\"b\"/></wp:inline></w:drawing></w:r>" +
                "<w:r><w:pict><v:shapetype id=\"t\"/><v:rect style=\"width:10pt\"/></w:pict></w:r></w:p>");
            var reader = Load(_outPath);
            // Of the four shapes, only the anchor and the absolutely positioned rect count, which
            // gives 2.
            Assert.Equal(2, reader.GetShapes().Count);
            reader.Dispose();

            // 代替表現 (mc:Fallback) の VML は同じ図形なので一つと数える
            CreateDocument("<w:p><w:r><mc:AlternateContent><mc:Choice Requires=\"wps\">" + anchor + "</mc:Choice>" +
                "<mc:Fallback>" + floatingVml + "</mc:Fallback></mc:AlternateContent></w:r></w:p>");
            reader = Load(_outPath);
            // Choice and Fallback describe one shape, so the count is 1, not 2.
            Assert.Single(reader.GetShapes());
            reader.Dispose();
        }

        [Fact]
        public void ProtectDocument_SavedFile_UnprotectsOnlyWithTheRightPassword()
        {
            var reader = Load(DataPath("template.docx"));
            var protector = new WordWriter(reader) { SaveFilePath = _outPath };
            protector.ProtectDocument("secret");
            protector.Save();
            reader.Dispose();

            var reopened = Load(_outPath);
            var writer = new WordWriter(reopened);
            // A wrong password is expected to come back as a COMException.
            Assert.Throws<COMException>(() => writer.UnprotectDocument("wrong"));
            writer.UnprotectDocument("secret");
            // 解除後はもう保護されていない
            Assert.Throws<COMException>(() => writer.UnprotectDocument("secret"));
            reopened.Dispose();
        }
    }
}
