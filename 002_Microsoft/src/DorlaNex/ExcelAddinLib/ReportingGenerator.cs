using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DorlaNex.Office;
using Microsoft.Office.Interop.Word;

namespace DorlaNex.ExcelAddinLib
{
    //データを元に伝票を作成する
    public class ReportingGenerator : IDisposable
    {
        readonly ExcelReader _excelReader;
        readonly ExcelToWordMapping _mappingData;

        readonly List<string> _namespaces = new List<string>
            { "System", "Microsoft.Office.Interop.Word", "System.IO", "log4net", "System.Reflection"
            };

        public ReportingGenerator(ExcelToWordMapping mappingData, ExcelReader excelReader)
        {
            _mappingData = mappingData;
            _excelReader = excelReader;

            // Validation runs in the constructor, so a generator never exists for a mapping with
            // no enabled rows or with missing files; the exception carries the message.
            Initialize();
        }

        public string OutputDirPath { get; set; }
        public bool OverwriteExistingFiles { get; set; }
        public bool WriteOutToOneFile { get; set; }
        public bool ConvertToZenkaku { get; set; }
        public string ProtectPassword { get; set; }
        public int MaxDataPoints { get; set; }
        public bool AssignSequentialNumber { get; set; }
        public bool AssignRowIndexNumber { get; set; }
        public bool CancelRequested { get; set; }
        public int StartingRow { get; set; }
        public int EndingRow { get; set; }

        void Initialize()
        {
            string outputMessage;
            if (!ValidateDataFile(out outputMessage))
            {
                throw new Exception(outputMessage);
            }
        }

        int GetPercentage(int current, int max)
        {
            // The decimal cast keeps the fraction before scaling; e.g. 1 of 3 gives 33.33,
            // truncated to 33. A max of zero throws DivideByZeroException.
            var percentage = (decimal)current/max*100;
            return (int)percentage;
        }

        void SetContentControlValue(ContentControl control, string text)
        {

            switch( control.Type)
            {
                case WdContentControlType.wdContentControlComboBox:
                case WdContentControlType.wdContentControlDropdownList:
                    // Every entry whose text equals the value exactly is selected, so with
                    // duplicate texts the last match wins; with no match the control keeps its
                    // current choice.
                    foreach (ContentControlListEntry entry in control.DropdownListEntries)
                    {
                        if (text == entry.Text)
                        {
                            entry.Select();
                        }
                    }
                break;
                // Only rich text controls get free text; plain text, date, checkbox and other
                // types fall through and are left unchanged.
                case WdContentControlType.wdContentControlRichText:
                    control.Range.Text = text;
                break;
            }
        }

        ContentControl GetContentControl(ContentControls controls, string title)
        {
            //あるコンテンツコントロールが存在しなかったとき
            return controls.Cast<ContentControl>().FirstOrDefault(control => control.Title == title);
        }

        bool ValidateDataFile(out string outputMessage)
        {
            outputMessage = string.Empty;
            // An empty mapping and a mapping with nothing enabled give different messages, so the
            // empty case is checked first.
            if (_mappingData.MappingFile.Rows.Count == 0)
            {
                outputMessage = "生成するマッピングデータが存在していません。";
                return false;
            }

            // Only rows with DoIt set are checked for files; disabled rows may point at missing
            // paths without failing validation.
            var mappingFiles = _mappingData.MappingFile.Where(mappingFileRow => mappingFileRow.DoIt).ToList();
            if (mappingFiles.Count == 0)
            {
                outputMessage = "生成するマッピングデータで生成許可されているのがありません。";
                return false;
            }

            var badExcelFilePaths = new List<string>();
            var badWordFilePaths = new List<string>();

            foreach (var mappingFileRow in mappingFiles)
            {
                if (!File.Exists(mappingFileRow.ExcelFilePath))
                {
                    badExcelFilePaths.Add(mappingFileRow.ExcelFilePath);
                }

                if (!File.Exists(mappingFileRow.WordTemplateFilePath))
                {
                    badWordFilePaths.Add(mappingFileRow.WordTemplateFilePath);
                }
            }

            // Both lists are reported together so every missing file shows in one message, Excel
            // paths first, then template paths.
            if ((badExcelFilePaths.Count > 0) || (badWordFilePaths.Count > 0))
            {
                outputMessage = badExcelFilePaths.Aggregate("以下のファイルが存在しません。\r\n", (current, badExcelFilePath) => current + (badExcelFilePath + "\r\n"));

                outputMessage = badWordFilePaths.Aggregate(outputMessage, (current, badWordFilePath) => current + (badWordFilePath + "\r\n"));

                return false;
            }

            // Only the first reference sheet is counted, and it is read by index 0, so an empty
            // RefSheet list throws here.
            var dataCount = _excelReader.GetIdNames(_mappingData.RefSheet[0].RefSheetName, _mappingData.RefSheet[0].DataStartingRow, 0).Count;

            // Progress budget: mapping entries times (data rows + 20) times reference sheets; e.g.
            // 3 mappings, 10 rows, 2 sheets gives 3*22*2 = 132 steps.
            MaxDataPoints = _mappingData.Mapping.Count*(dataCount + 20)*_mappingData.RefSheet.Count;

            return true;
        }

        public void Dispose()
        {
            // The reader passed in is owned and disposed here.
            _excelReader?.Dispose();
        }
    }

    //いわゆるError
    public delegate void ErrorOccurredDelegate(object sender, ReportingGeneratorEventArgs args);

    //いわゆるStatusChanged
    public delegate void StatusChangedDelegate(object sender, ReportingGeneratorEventArgs args);

    public class ReportingGeneratorEventArgs : EventArgs
    {
        public int ProgressCount { get; set; }
        public string Text { get; set; }
        public bool Completed { get; set; }
    }

    public enum GeneratorProcessResult
    {
        Success,
        Fail,
        Canceled
    }
}
