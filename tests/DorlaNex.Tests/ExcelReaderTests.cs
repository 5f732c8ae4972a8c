/*
 * Tests ExcelReader against Data/book.xlsx in the test output folder, using the sheets 名簿 and 住所.
 * Each test opens a new reader with a column limit and checks three things: collecting IDs from
 * the first column, mapping header names to column numbers, and reading the displayed text and
 * typed values of the row that a name selects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorlaNex.Office;
using Xunit;

namespace DorlaNex.Tests
{
    /// <summary>
    /// ExcelReader を Data/book.xlsx（Excel のスタンドイン経由）で確かめる。
    /// スタンドインは COM ではないため Dispose（FinalReleaseComObject）は呼ばない。
    /// </summary>
    public class ExcelReaderTests
    {
        /// <summary>
        /// maxColumnNumber caps how far GetColumnIdList reads across the header row: 50 gives all
        /// six headers, while 3 keeps only ID, 氏名 and 金額.
        /// </summary>
        private static ExcelReader Open(int maxColumnNumber)
        {
            return new ExcelReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "book.xlsx"), maxColumnNumber);
        }

        [Fact]
        public void GetIdNames_SkipsBlankFirstCells_AndStopsAtEndingRow()
        {
            var reader = Open(50);

            // 終了行 0: 最後の使用行 (5) まで。A4 は空なので含まれない
            Assert.Equal(new List<string> { "A001", "A002", "abc01" }, reader.GetIdNames("名簿", 2, 0));
            // Start row 3 and end row 4 cover A002 in row 3 and the empty row 4, so one ID comes
            // back.
            Assert.Equal(new List<string> { "A002" }, reader.GetIdNames("名簿", 3, 4));

            Assert.Equal(5, reader.GetRowIDByNamae("名簿", "abc01"));
            // A name that is not on the sheet gives 0 here, whereas GetText below throws an
            // Exception for the same case.
            Assert.Equal(0, reader.GetRowIDByNamae("住所", "abc01"));
        }

        [Fact]
        public void GetColumnIdList_MapsIdsToColumns_UpToMaxColumn()
        {
            var expected = new Dictionary<string, int>
            {
                { "ID", 1 }, { "氏名", 2 }, { "金額", 3 }, { "区分", 4 }, { "日付", 5 }, { "ランク", 6 }
            };
            Assert.Equal(expected, Open(50).GetColumnIdList(1, "名簿"));

            Assert.Equal(new Dictionary<string, int> { { "ID", 1 }, { "氏名", 2 }, { "金額", 3 } },
                         Open(3).GetColumnIdList(1, "名簿"));
        }

        [Fact]
        public void GetValuesAndGetText_ReadTheNamedRow()
        {
            var reader = Open(50);

            // Each entry is keyed by column and pairs the displayed text (First) with the cell
            // value (Second): column 3 shows "1,000" over 1000.0, and column 5 shows "2024/4/1"
            // over a DateTime.
            var values = reader.GetValues("名簿", new List<int> { 3, 5 }, "A001");
            Assert.Equal("1,000", values[3].First);
            Assert.Equal(1000.0, values[3].Second);
            Assert.Equal("2024/4/1", values[5].First);
            Assert.Equal(new DateTime(2024, 4, 1), values[5].Second);
            Assert.Null(reader.GetValues("名簿", new List<int> { 3 }, "A999"));

            Assert.Equal("2500.5", reader.GetText("名簿", 3, "A002"));
            Assert.Equal("大阪府", reader.GetText("住所", 2, "A002"));
            var ex = Assert.Throws<Exception>(() => reader.GetText("住所", 2, "abc01"));
            Assert.Equal("シート「住所」には「abc01」という名前は存在しません。", ex.Message);
        }
    }
}
