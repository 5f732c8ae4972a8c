/*
 * Fills a Word template once per name listed in an Excel sheet and saves the results, either as
 * one document per name or appended into a single document. Construction validates the mapping
 * data and the files it points to, and throws on failure. Generate then runs on a
 * BackgroundWorker. It compiles each distinct mapping script once, then for each name loads the
 * template, lets FillContentControls copy literal values or sheet cells into controls matched by
 * title, and passes the document to SaveDocument. Progress is sent through ReportProgress and the
 * outcome through DoWorkEventArgs.Result, so the public properties should be set before Generate
 * runs.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Reflection;
using DorlaNex.Office;
using Microsoft.CSharp;
using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;

namespace DorlaNex.ExcelAddinLib
{
    //データを元に伝票を作成する
    public class ReportingGenerator : IDisposable
    {
        readonly ExcelReader _excelReader;
        readonly ExcelToWordMapping _mappingData;

        /// <summary>
        /// Prepended as using directives to every user script before it is compiled.
        /// </summary>
        readonly List<string> _namespaces = new List<string>
            { "System", "Microsoft.Office.Interop.Word", "System.IO", "log4net", "System.Reflection"
            };

        /// <summary>
        /// The generator takes over the reader, and Dispose disposes it. Validation runs here, so
        /// bad mapping data throws a plain Exception with the message before Generate can be
        /// called; on success it also sets MaxDataPoints.
        /// </summary>
        public ReportingGenerator(ExcelToWordMapping mappingData, ExcelReader excelReader)
        {
            _mappingData = mappingData;
            _excelReader = excelReader;

            Initialize();
        }

        public string OutputDirPath { get; set; }
        public bool OverwriteExistingFiles { get; set; }
        public bool WriteOutToOneFile { get; set; }
        public bool ConvertToZenkaku { get; set; }
        public string ProtectPassword { get; set; }
        /// <summary>
        /// Scale for progress values: ValidateDataFile sets it, and Generate reports
        /// MaxDataPoints*done/total.
        /// </summary>
        public int MaxDataPoints { get; set; }
        public bool AssignSequentialNumber { get; set; }
        public bool AssignRowIndexNumber { get; set; }
        /// <summary>
        /// Checked before each record; when it is true, Generate sets e.Cancel and stops, and files
        /// already saved stay in place.
        /// </summary>
        public bool CancelRequested { get; set; }
        /// <summary>
        /// When above zero, Generate reads names from the larger of StartingRow and the sheet's
        /// data starting row, passing EndingRow as the end row; zero means every row from the data
        /// start.
        /// </summary>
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

        /// <summary>
        /// Casting to decimal before dividing avoids integer division: current 1 and max 3 give
        /// 33.33, truncated to 33. Generate only calls this when max is above zero.
        /// </summary>
        int GetPercentage(int current, int max)
        {
            var percentage = (decimal)current/max*100;
            return (int)percentage;
        }

        /// <summary>
        /// 帳票を生成する。AddinModule の BackgroundWorker の DoWork で実行される。
        /// </summary>
        /// <param name="sender">BackgroundWorker</param>
        /// <param name="e">結果は Text と Result を持つ匿名型</param>
        public void Generate(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker) sender;
            // Only the first mapping file flagged DoIt is generated, and its first reference sheet
            // supplies the names, one document per name.
            var mappingFile = _mappingData.MappingFile.First(mappingFileRow => mappingFileRow.DoIt);
            var firstSheet = mappingFile.GetRefSheetRows()[0];

            // 行全体が選択されている場合は、選択された行のみ（データ開始行より上は対象外）
            var names = StartingRow > 0
                ? _excelReader.GetIdNames(firstSheet.RefSheetName, Math.Max(StartingRow, firstSheet.DataStartingRow), EndingRow)
                : _excelReader.GetIdNames(firstSheet.RefSheetName, firstSheet.DataStartingRow, 0);
            // With no names the run reports failure before any script is compiled.
            if (names.Count == 0)
            {
                e.Result = new { Text = "生成するデータが存在していません。", Result = false };
                return;
            }

            // スクリプトは一回の生成につき一度だけコンパイルする
            var scripts = new Dictionary<string, MethodInfo>();
            // Scripts are keyed by their source text, so mappings that share an identical script
            // compile once. Any compile failure, or a missing Main, aborts the whole run before
            // any document is written.
            foreach (var mapping in _mappingData.Mapping.Where(row => !row.IsScriptNull() && !string.IsNullOrEmpty(row.Script)))
            {
                if (scripts.ContainsKey(mapping.Script))
                {
                    continue;
                }
                string errors;
                var method = CompileScript(mapping.Script, out errors);
                if (method == null)
                {
                    e.Result = new { Text = string.Format("コンテンツコントロール「{0}」のスクリプトをコンパイルできませんでした。\r\n{1}", mapping.WordContentControlTitle, errors), Result = false };
                    return;
                }
                scripts.Add(mapping.Script, method);
            }

            // 参照シートごとの列IDと列番号
            var columnIdLists = mappingFile.GetRefSheetRows().ToDictionary(sheet => sheet.RefSheetID,
                sheet => _excelReader.GetColumnIdList(sheet.ColumnIdRow, sheet.RefSheetName));

            var skippedNames = new List<string>();
            var writtenCount = 0;
            // In one-file mode this holds the first filled document, which collects every later
            // record. It stays open across iterations, and the finally block disposes it if the
            // loop ends early through cancel or an exception.
            WordReader oneFileReader = null;
            try
            {
                for (var i = 0; i < names.Count; i++)
                {
                    if (CancelRequested)
                    {
                        e.Cancel = true;
                        return;
                    }

                    var name = names[i];
                    // The sequence number is 1-based; the row ID is looked up on the first sheet
                    // for the row-number prefix.
                    var saveFilePath = GetSaveFilePath(name, i + 1, _excelReader.GetRowIDByNamae(firstSheet.RefSheetName, name));
                    // The existing-file check applies only in per-file mode; in one-file mode
                    // every name goes into the combined document.
                    if (!WriteOutToOneFile && File.Exists(saveFilePath) && !OverwriteExistingFiles)
                    {
                        // 既存のファイルは上書きしない
                        skippedNames.Add(name);
                    }
                    else
                    {
                        // A fresh copy of the template is loaded for each record, so values from
                        // one record never carry into the next.
                        var reader = new WordReader(mappingFile.WordTemplateFilePath);
                        reader.LoadFile();
                        FillContentControls(reader, name, columnIdLists, scripts);

                        if (!WriteOutToOneFile)
                        {
                            SaveDocument(reader, saveFilePath);
                        }
                        else if (oneFileReader == null)
                        {
                            // 一件目の文書に二件目以降を改ページして追加していく
                            oneFileReader = reader;
                        }
                        else
                        {
                            // Each later record is saved to a uniquely named temporary .docx and
                            // closed. A page break is added to the combined document, the
                            // temporary file is inserted at its current selection, and the
                            // temporary file is then deleted.
                            var tempFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
                            new WordWriter(reader) { SaveFilePath = tempFilePath }.Save();
                            reader.Dispose();

                            new WordWriter(oneFileReader).InsertPageBreak();
                            object typeMissing = Type.Missing;
                            oneFileReader.WordDocument.ActiveWindow.Selection.InsertFile(tempFilePath, ref typeMissing, ref typeMissing, ref typeMissing, ref typeMissing);
                            File.Delete(tempFilePath);
                        }
                        writtenCount++;
                    }

                    // Example: with MaxDataPoints 300 and 10 names, the value after the third
                    // record is 90, and the text shows 3/10 and 30%.
                    worker.ReportProgress(MaxDataPoints * (i + 1) / names.Count,
                        string.Format("「{0}」を処理しました。（{1}/{2}件 {3}%）", name, i + 1, names.Count, GetPercentage(i + 1, names.Count)));
                }

                if (oneFileReader != null)
                {
                    SaveDocument(oneFileReader, mappingFile.WriteOutFilePath);
                    // SaveDocument has already disposed this reader; clearing the variable keeps
                    // the finally block from disposing it a second time.
                    oneFileReader = null;
                }
            }
            finally
            {
                if (oneFileReader != null)
                {
                    oneFileReader.Dispose();
                }
            }

            var text = string.Format("処理が完了し、{0}件の帳票を生成しました。", writtenCount);
            if (skippedNames.Count > 0)
            {
                text += skippedNames.Aggregate("\r\n以下の名前はファイルが既に存在するため生成しませんでした。", (current, skippedName) => current + "\r\n" + skippedName);
            }
            // Result is true only when at least one document was written. If every name was
            // skipped, it is false and Text lists the skipped names.
            e.Result = new { Text = text, Result = writtenCount > 0 };
        }

        /// <summary>
        /// 一件分のコンテンツコントロールに値を設定する
        /// </summary>
        void FillContentControls(WordReader reader, string name, Dictionary<int, Dictionary<string, int>> columnIdLists, Dictionary<string, MethodInfo> scripts)
        {
            // Mappings are applied in table order. A mapping is skipped, leaving its control as it
            // is in the template, when no control has its title, when its column ID is not on the
            // sheet, or when the sheet has no row for the name.
            foreach (var mapping in _mappingData.Mapping)
            {
                //雛形にないコンテンツコントロールは飛ばす
                var control = GetContentControl(reader.WordDocument.ContentControls, mapping.WordContentControlTitle);
                if (control == null)
                {
                    continue;
                }

                string text;
                // A mapping without a reference sheet uses its literal value, or empty text when
                // the literal is null.
                if (mapping.IsRefSheetIDNull())
                {
                    // 固定値
                    text = mapping.IsLiteralValueNull() ? string.Empty : mapping.LiteralValue;
                }
                else
                {
                    int columnNumber;
                    if (!columnIdLists[mapping.RefSheetID].TryGetValue(mapping.ExcelColumnIdName, out columnNumber))
                    {
                        continue;
                    }
                    // シートにその名前がなければコントロールはそのまま
                    var values = _excelReader.GetValues(mapping.RefSheetRow.RefSheetName, new List<int> { columnNumber }, name);
                    if (values == null)
                    {
                        continue;
                    }
                    // The values are keyed by column number, and the cell's First value is cast to
                    // string.
                    text = (string) values[columnNumber].First;
                }

                MethodInfo script;
                // The script receives the current text and the control, and its return value
                // replaces the text. A mapping with an empty script is not in scripts, so its text
                // is used unchanged.
                if (!mapping.IsScriptNull() && scripts.TryGetValue(mapping.Script, out script))
                {
                    text = (string) script.Invoke(null, new object[] { text, control });
                }
                SetContentControlValue(control, text);
            }
        }

        /// <summary>
        /// 保存先のファイルパスを取得する。名前の前に連番または行番号を付ける。
        /// </summary>
        string GetSaveFilePath(string name, int sequentialNumber, int rowIndexNumber)
        {
            // 1041 is the Japanese locale ID; VbStrConv.Wide turns narrow characters into
            // full-width ones.
            var fileName = ConvertToZenkaku ? Strings.StrConv(name, VbStrConv.Wide, 1041) : name;
            // The sequence number wins if both flags are set. For example, name "abc" with number
            // 2 gives "2_abc.docx" in OutputDirPath, or a relative path when that property is
            // null.
            if (AssignSequentialNumber)
            {
                fileName = sequentialNumber + "_" + fileName;
            }
            else if (AssignRowIndexNumber)
            {
                fileName = rowIndexNumber + "_" + fileName;
            }
            return Path.Combine(OutputDirPath ?? string.Empty, fileName + ".docx");
        }

        /// <summary>
        /// 文書を保護して保存し、閉じる
        /// </summary>
        void SaveDocument(WordReader reader, string saveFilePath)
        {
            var writer = new WordWriter(reader) { SaveFilePath = saveFilePath };
            // Protection is applied only when a password is set. The reader is disposed after
            // saving, so callers must not use it afterwards.
            if (!string.IsNullOrEmpty(ProtectPassword))
            {
                writer.ProtectDocument(ProtectPassword);
            }
            writer.Save();
            reader.Dispose();
        }

        /// <summary>
        /// スクリプトをコンパイルし、Main(string value, ContentControl control) を取得する
        /// </summary>
        /// <returns>コンパイルできなかった場合は null</returns>
        MethodInfo CompileScript(string script, out string errors)
        {
            // For a script holding a class with Main, the source becomes five using lines followed
            // by that class, compiled in memory against System, the Word interop types and
            // log4net.
            var source = string.Concat(_namespaces.Select(ns => "using " + ns + ";\r\n")) + script;
            var parameters = new CompilerParameters { GenerateInMemory = true };
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add(typeof(ContentControl).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(log4net.ILog).Assembly.Location);

            using (var provider = new CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromSource(parameters, source);
                // Only errors are collected, not warnings, joined by CRLF. The text is replaced
                // below when compilation succeeds but no suitable Main is found.
                errors = string.Join("\r\n", results.Errors.Cast<CompilerError>().Where(error => !error.IsWarning).Select(error => error.ToString()));
                if (results.Errors.HasErrors)
                {
                    return null;
                }
                // Every compiled type is searched for a public static Main taking exactly (string,
                // ContentControl), and the first one found is used. The return type is not checked
                // here; FillContentControls casts the result to string.
                var method = results.CompiledAssembly.GetTypes()
                    .Select(type => type.GetMethod("Main", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), typeof(ContentControl) }, null))
                    .FirstOrDefault(found => found != null);
                if (method == null)
                {
                    errors = "public static string Main(string value, ContentControl control) が見つかりません。";
                }
                return method;
            }
        }

        void SetContentControlValue(ContentControl control, string text)
        {

            // Combo boxes and drop-down lists select each entry whose display Text equals the
            // value exactly; if none matches, the selection is unchanged. Rich text controls get
            // their range text replaced, and other control types are left as they are.
            switch( control.Type)
            {
                case WdContentControlType.wdContentControlComboBox:
                case WdContentControlType.wdContentControlDropdownList:
                    foreach (ContentControlListEntry entry in control.DropdownListEntries)
                    {
                        if (text == entry.Text)
                        {
                            entry.Select();
                        }
                    }
                break;
                case WdContentControlType.wdContentControlRichText:
                    control.Range.Text = text;
                break;
            }
        }

        /// <summary>
        /// Linear search by Title: the first control with that title wins, and null means the
        /// template has no such control.
        /// </summary>
        ContentControl GetContentControl(ContentControls controls, string title)
        {
            //あるコンテンツコントロールが存在しなかったとき
            return controls.Cast<ContentControl>().FirstOrDefault(control => control.Title == title);
        }

        /// <summary>
        /// Checks run in order and return on the first failure: no mapping files, none flagged
        /// DoIt, or a missing Excel file or Word template. In the last case the message lists the
        /// Excel paths before the Word paths.
        /// </summary>
        bool ValidateDataFile(out string outputMessage)
        {
            outputMessage = string.Empty;
            if (_mappingData.MappingFile.Rows.Count == 0)
            {
                outputMessage = "生成するマッピングデータが存在していません。";
                return false;
            }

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

            if ((badExcelFilePaths.Count > 0) || (badWordFilePaths.Count > 0))
            {
                outputMessage = badExcelFilePaths.Aggregate("以下のファイルが存在しません。\r\n", (current, badExcelFilePath) => current + (badExcelFilePath + "\r\n"));

                outputMessage = badWordFilePaths.Aggregate(outputMessage, (current, badWordFilePath) => current + (badWordFilePath + "\r\n"));

                return false;
            }

            // The row count comes from the first reference sheet, counted from its data starting
            // row to the end.
            var dataCount = _excelReader.GetIdNames(_mappingData.RefSheet[0].RefSheetName, _mappingData.RefSheet[0].DataStartingRow, 0).Count;

            // Example: 5 mappings, 10 data rows and 2 reference sheets give 5*(10+20)*2 = 300.
            MaxDataPoints = _mappingData.Mapping.Count*(dataCount + 20)*_mappingData.RefSheet.Count;

            return true;
        }

        /// <summary>
        /// Only the Excel reader is disposed here; Generate and SaveDocument dispose the Word
        /// documents.
        /// </summary>
        public void Dispose()
        {
            _excelReader?.Dispose();
        }
    }

    //いわゆるError
    public delegate void ErrorOccurredDelegate(object sender, ReportingGeneratorEventArgs args);

    //いわゆるStatusChanged
    public delegate void StatusChangedDelegate(object sender, ReportingGeneratorEventArgs args);

    /// <summary>
    /// Payload for the two delegates above: a progress count, a message and a completion flag.
    /// </summary>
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
