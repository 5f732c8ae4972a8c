/*
 * Checks an Excel-to-Word mapping against the open workbook and the Word template files, and
 * returns every problem found as a readable message plus a three-level result. The constructor
 * reads the workbook's sheet names once. ValidateData then walks each mapping row, its referenced
 * sheet rows, and each item row within those. It checks in turn that the template file exists, the
 * sheet exists, the column name exists and the content control title exists. The result only moves
 * toward worse: missing files, sheets or columns force NotGood, while a missing content control
 * only lifts Good to Ok.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaNex.Office;
using DorlaNex.ExcelAddinLib;

namespace DorlaNex.ExcelAddin
{
    class DataValidator
    {
        private readonly ExcelToWordMapping _data;
        private readonly ExcelReader _excelReader;
        private readonly List<string> _sheets;

        public DataValidator(ExcelToWordMapping data, ExcelReader excelReader)
        {
            this._data = data;
            // The sheet names are read here once, and SheetExists consults only this stored list.
            this._sheets = excelReader.GetSheets();
            this._excelReader = excelReader;
        }

        /// <summary>
        /// Collects every problem rather than stopping at the first. The errors list is non-null on
        /// every return, and it is empty only when the result is Good.
        /// </summary>
        public DataValidationResult ValidateData(out List<string> errors)
        {
            errors = new List<string>();
            var result = DataValidationResult.Good;

            // An empty mapping is reported as a single error and nothing else is examined.
            if (_data.MappingFile.Count == 0)
            {
                errors.Add("マッピングデータが空です。");
                result = DataValidationResult.NotGood;
            }
            else
            {
                foreach (var mappingRow in _data.MappingFile)
                {
                    // contentControls stays null when the template file is missing. The
                    // content-control check below then skips that row, so a missing template gives
                    // only the one file error.
                    List<ContentControl> contentControls = null;

                    // ワードのContentControlのタイトルを取得
                    if (!File.Exists(mappingRow.WordTemplateFilePath))
                    {
                        errors.Add(string.Format("MappingFile内のデータID「{0}」においてワードの雛形「{1}」が存在しません。", mappingRow.MappingFileID, mappingRow.WordTemplateFilePath));
                        result = DataValidationResult.NotGood;
                    }
                    else
                    {
                        using (var wordReader = new WordReader(mappingRow.WordTemplateFilePath))
                        {
                            wordReader.LoadFile();
                            contentControls = wordReader.GetContentControlTitles();
                        }
                    }


                    // Sheet and column checks still run for a row whose template file is missing.
                    // Only its content-control check is skipped.
                    foreach (var sheetRow in mappingRow.GetRefSheetRows())
                    {
                        // ワークシートの存在確認
                        if (!this.SheetExists(sheetRow.RefSheetName))
                        {
                            errors.Add(string.Format("RefSheet内のデータID「{0}」においてシート名「{1}」がエクセルブック内に存在しません。", sheetRow.RefSheetID, sheetRow.RefSheetName));
                            result = DataValidationResult.NotGood;
                        }
                        else
                        {
                            // カラム名取得
                            Dictionary<string, int> columnIdNames = this._excelReader.GetColumnIdList(sheetRow.ColumnIdRow, sheetRow.RefSheetName);

                            foreach (var itemNameRow in sheetRow.GetMappingRows())
                            {
                                // 列名の存在確認
                                if (!columnIdNames.ContainsKey(itemNameRow.ExcelColumnIdName))
                                {
                                    // A missing column does not skip the content-control check for
                                    // the same item, so one item can produce two messages.
                                    errors.Add(string.Format("現在開かれているExcelブック「{0}」のシート「{1}」には列名「{2}」が存在しません。", this._excelReader.FilePath, sheetRow.RefSheetName, itemNameRow.ExcelColumnIdName));
                                    result = DataValidationResult.NotGood;
                                }

                                // コンテンツコントロールの存在確認
                                bool contains = false;
                                // This is a linear scan per item using string ==, which is an
                                // exact, case-sensitive ordinal match on the title.
                                if (contentControls != null)
                                {
                                    foreach (var contentControl in contentControls)
                                    {
                                        if (itemNameRow.WordContentControlTitle == contentControl.Title)
                                        {
                                            contains = true;
                                            break;
                                        }
                                    }
                                }

                                // Reaching the warning below requires a loaded template in which
                                // no control has this title.
                                if (contentControls == null || contains)
                                    continue;

                                errors.Add(string.Format("雛形のワードファイル「{0}」にはコンテンツコントロール「{1}」が存在しません。", mappingRow.WordTemplateFilePath, itemNameRow.WordContentControlTitle));
                                // 先に見つかったエラー (NotGood) は警告 (Ok) に下げない
                                if (result == DataValidationResult.Good)
                                {
                                    // For example, if a missing column sets NotGood first, a later
                                    // missing control leaves it NotGood. If only controls are
                                    // missing, the final result is Ok.
                                    result = DataValidationResult.Ok;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        private bool SheetExists(string sheetName)
        {
            // Uses List.Contains with default string equality, so sheet names must match exactly,
            // including case.
            return this._sheets.Contains(sheetName);
        }
    }

    /// <summary>
    /// Members take the values 0, 1 and 2 in declaration order, rising with severity. ValidateData
    /// compares them only by equality.
    /// </summary>
    public enum DataValidationResult : int
    {
        Good,//エラーなし
        Ok,//実害なし
        NotGood//エラー
    }

    /// <summary>
    /// Members take the values 0 to 3 in declaration order.
    /// </summary>
    public enum ContentControlDataStatus : int
    {
        Default,//空欄のまま
        Mapped,//データ反映
        Literal,//リテラル反映
        DoNotExist//存在しない
    }
}
