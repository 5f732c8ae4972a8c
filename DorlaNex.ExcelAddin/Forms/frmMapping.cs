/*
 * Lets the user assign Excel sheet columns to the content controls of a Word template, and saves
 * those assignments as XML. On construction it reads the template's content-control titles and
 * builds one MappingButton per title, filling each from the matching row of the loaded mapping
 * data. It then adds buttons for saved titles that the template no longer has. Choosing a sheet
 * fills a list of column IDs read through the ExcelReader, and dragging an ID onto a button
 * records that sheet and column on the button. Saving clears the shared ExcelToWordMapping data
 * set, rebuilds it from the mapped buttons and writes it to disk, while _dataDirty tracks unsaved
 * edits for the close and generate prompts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using DorlaNex.Core;
using DorlaNex.ExcelAddinLib;
using DorlaNex.Office;
using DorlaNex.ExcelAddin.Properties;
using log4net;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// マッピング ウィンドウのクラス
    /// </summary>
    public partial class frmMapping : frmBase
    {
        /// <summary>
        /// Data set passed in by the caller: read once to fill the buttons, then cleared and
        /// refilled on every save, so the caller's object ends up holding what was last written.
        /// </summary>
        private readonly ExcelToWordMapping _data;

        /// <summary>
        /// Supplies the column ID list for whichever sheet is chosen in the combo box.
        /// </summary>
        private readonly ExcelReader _excelReader;

        /// <summary>
        /// Sheet names bound as the combo box's data source.
        /// </summary>
        private readonly List<string> _refSheets;

        /// <summary>
        /// Set by drops, by button MappingChanged events and by unmap-all; cleared only after a
        /// successful write. It drives the prompts on close and before generation.
        /// </summary>
        private bool _dataDirty;

        /// <summary>
        /// メイン ウィンドウから呼び出されたとき
        /// </summary>
        /// <param name="excelReader"></param>
        /// <param name="refSheets"></param>
        /// <param name="data"></param>
        public frmMapping(ExcelReader excelReader, List<string> refSheets, ExcelToWordMapping data)
        {
            // Fields are assigned before LoadUi because binding the sheet list can raise
            // SelectedIndexChanged, which reads _excelReader, and building the buttons reads
            // _data.
            _refSheets = refSheets;
            _excelReader = excelReader;
            _data = data;
            InitializeComponent();

            // 画面表示等の初期処理
            LoadUi();
        }

        #region 初期化

        /// <summary>
        /// 画面表示等の初期処理
        /// </summary>
        private void LoadUi()
        {
            // A single ToolTip is shared by every button created during loading; the delays are in
            // milliseconds.
            var toolTip = new ToolTip
                {
                    AutoPopDelay = 5000,
                    InitialDelay = 1000,
                    ReshowDelay = 500,
                    ShowAlways = true
                };

            // 参照シートのコンボボックス
            cboRefSheets.DataSource = _refSheets;

            // 雛形
            lnkWordTemplateFile.Text = Settings.Default.WordDocTemplatePath;

            // Wordのコンテンツコントロールリストを読み込む
            List<ContentControl> contentControlTitles;
            // The reader is disposed as soon as the titles are read. The same settings path is
            // shown in the link label and stored in the MappingFile row on save.
            using (var wordReader = new WordReader(Settings.Default.WordDocTemplatePath))
            {
                wordReader.LoadFile();
                contentControlTitles = wordReader.GetContentControlTitles();
            }

            PopulateContentControls(_data, contentControlTitles, toolTip);
        }

        private void PopulateContentControls(ExcelToWordMapping importedMappingData,
                                             List<ContentControl> actualContentControlList, ToolTip toolTip)
        {
            // Wordにあるコンテンツコントロールのリスト
            foreach (var contentControl in actualContentControlList)
            {
                // Buttons for titles found in the template are created with the exists flag true
                // and keep their ContentControl. Only these buttons get drag handlers and report
                // MappingChanged.
                var button = new MappingButton(contentControl.Title, contentControl.Title, contentControl.Title, true, contentControl);
                button.DragEnter += button_DragEnter;
                button.DragDrop += button_DragDrop;
                button.Click += button_Click;
                button.MappingChanged += OnMappingChanged;
                toolTip.SetToolTip(button, contentControl.Title);
                // Single quotes in the title are escaped so that they stay inside the filter
                // literal. If several saved rows share the title, only the first is copied to the
                // button.
                var rows = (ExcelToWordMapping.MappingRow[])
                          importedMappingData.Mapping.Select(string.Format("WordContentControlTitle='{0}'", EscapeFilterValue(contentControl.Title)));
                // A title with no saved row gets a blank, unmapped button.
                if (rows.Length <= 0)
                {
                    flpContentControlList.Controls.Add(button);
                    continue;
                }

                // The sheet name comes from the related RefSheet row and is copied only when that
                // row exists and its name is set.
                if (rows[0].RefSheetRow != null && !rows[0].RefSheetRow.IsRefSheetNameNull())
                {
                    button.RefSheetName = rows[0].RefSheetRow.RefSheetName;
                }

                // Each nullable column is tested with its Is...Null method before it is read,
                // because a typed DataSet accessor throws on a DBNull value.
                if (!rows[0].IsExcelColumnIdNameNull())
                {
                    button.ExcelColumnIdName = rows[0].ExcelColumnIdName;
                }

                if (!rows[0].IsLiteralValueNull())
                {
                    button.LiteralValue = rows[0].LiteralValue;
                }

                if (!rows[0].IsScriptNull())
                {
                    button.Script = rows[0].Script;
                }

                flpContentControlList.Controls.Add(button);
            }

            // Wordから削除されているが、マッピングデータに登録されているコンテンツコントロールのリスト
            foreach (var mappingRow in importedMappingData.Mapping)
            {
                // Adds one button per mapping row whose title is no longer in the template. These
                // buttons get no drag handlers, so they cannot take a drop; clicking them only
                // offers removal. Their saved sheet, column, literal and script are copied to the
                // button, so saving keeps the row unless the button was removed.
                if (mappingRow.IsWordContentControlTitleNull() || ContentControlExists(actualContentControlList, mappingRow.WordContentControlTitle))
                {
                    continue;
                }

                // A false exists flag and a null ContentControl mark the title as missing from the
                // template, which is what makes button_Click offer removal.
                var button = new MappingButton(mappingRow.WordContentControlTitle, mappingRow.WordContentControlTitle, mappingRow.WordContentControlTitle, false, null);
                if (mappingRow.RefSheetRow != null && !mappingRow.RefSheetRow.IsRefSheetNameNull())
                {
                    button.RefSheetName = mappingRow.RefSheetRow.RefSheetName;
                }
                if (!mappingRow.IsExcelColumnIdNameNull())
                {
                    button.ExcelColumnIdName = mappingRow.ExcelColumnIdName;
                }
                if (!mappingRow.IsLiteralValueNull())
                {
                    button.LiteralValue = mappingRow.LiteralValue;
                }
                if (!mappingRow.IsScriptNull())
                {
                    button.Script = mappingRow.Script;
                }
                // 割り当てで変わった色を「存在しない」に戻す
                button.ContentControlExists = false;
                button.Click += button_Click;
                flpContentControlList.Controls.Add(button);
            }
        }

        private void OnMappingChanged(object sender, EventArgs eventArgs)
        {
            // Any change a button reports counts as unsaved.
            _dataDirty = true;
        }

        /// <summary>
        /// Read by the caller after the form closes. Seisei sets it to true only when generation is
        /// confirmed and nothing is left unsaved.
        /// </summary>
        public bool DoSeisei { get; set; }

        #endregion

        #region 共通メソッド

        /// <summary>
        /// ワードのコンテンツコントロールが存在するかどうかチェックしている
        /// ドラッグドロップ時とマッピングデータの読み込み時で使用
        /// </summary>
        /// <param name="contentControlList"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        private bool ContentControlExists(List<ContentControl> contentControlList, string title)
        {
            // Titles are compared with ==, so the match is exact and case-sensitive.
            return contentControlList.Any(c => c.Title == title);
        }

        /// <summary>
        /// DataTable.Select のフィルタ式に埋め込む文字列をエスケープする
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes for use inside a quoted DataTable filter literal, e.g. It's
            // becomes It''s. Null is returned unchanged, and formatting then renders it as
            // nothing, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region コントロールイベントハンドラ

        /// <summary>
        /// マッピングボタンをクリックした場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, EventArgs e)
        {
            var button = sender as MappingButton;
            if (button == null)
            {
                return;
            }

            // Buttons whose control is in the template do nothing on click; only missing ones
            // offer removal.
            if (button.ContentControlExists)
            {
                return;
            }

            var result = MessageBox.Show(
                $"このコンテンツコントロールは雛形のワード文書「{Settings.Default.WordDocTemplatePath}」には存在しません。\r\nマッピングから削除しますか？",
                Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result != DialogResult.Yes)
            {
                return;
            }
            // Only the panel changes here. The saved row disappears on the next save, because
            // saving rebuilds the data from the buttons left in the panel.
            flpContentControlList.Controls.Remove(button);
        }


        /// <summary>
        /// マッピングボタンがドロップされた場合の処理
        /// </summary>
        private void button_DragDrop(object sender, DragEventArgs e)
        {
            // ドロップされた文字列取得
            var value = e.Data.GetData(DataFormats.Text).ToString();

            // 空白をドロップされたら何もしない
            if (string.IsNullOrEmpty(value))
            {
                // An empty drag value, such as the Text of an empty list, is ignored.
                return;
            }

            var button = sender as MappingButton;
            if (button == null)
            {
                return;
            }

            // 雛形ワード文書内にコンテンツコントロールが存在するかチェック
            if (!button.ContentControlExists)
            {
                MessageBox.Show(
                    $"雛形ワード文書内にコンテンツコントロール「{button.ContentControlTitle}」が存在しません。",
                    Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            var toolTip = new ToolTip { AutoPopDelay = 5000, InitialDelay = 1000, ReshowDelay = 500, ShowAlways = true };
            // Only an explicit No cancels the replacement; Yes continues and overwrites the
            // existing mapping.
            if (button.Mapped)
            {
                // どこかのExcel列にマッピングされていたら確認メッセージ
                var result = MessageBox.Show(this,
                    "すでにデータがマッピングされています。置き換えますか？",
                    Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            // The dropped text is the column ID taken from lstIdColumns. The sheet is the one
            // selected in the combo box at drop time.
            _dataDirty = true;

            // EXCELカラムID名 と LITERALをどちらかを更新する
            button.ExcelColumnIdName = value;
            button.RefSheetName = cboRefSheets.Text;
            // Clearing the literal makes saving take the column branch, because a row stores a
            // literal only when LiteralValue is non-empty.
            button.LiteralValue = null;
            toolTip.SetToolTip(button, button.Text);
        }

        /// <summary>
        /// ドラッグオーバー時にビジュアルフィードバックするか
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_DragEnter(object sender, DragEventArgs e)
        {
            // Only text data gets the copy cursor; anything else is refused, so DragDrop fires
            // only for text.
            e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// 参照シートのコンボボックス変更時のイベント
        /// ・COLUMAN_IDリストを取得し、リストボックスに設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboRefSheets_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // リストボックスのクリア
                lstIdColumns.Items.Clear();

                // Excelのシート内のCOLUMAN_ID行のIDを取得し、リストボックスに設定する
                var ids = _excelReader.GetColumnIdList(Settings.Default.ColumnIdRow1, cboRefSheets.Text);
                foreach (var kvp in ids)
                {
                    lstIdColumns.Items.Add(kvp.Key);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
            }
        }

        /// <summary>
        /// カラムリストでドラッグすると値をドラックペーストできる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstIdColumns_MouseDown(object sender, MouseEventArgs e)
        {
            // Every mouse down starts a copy drag carrying the list's current Text, which
            // button_DragDrop reads back as DataFormats.Text.
            lstIdColumns.DoDragDrop(lstIdColumns.Text, DragDropEffects.Copy);
        }

        private void lstIdColumns_MouseEnter(object sender, EventArgs e)
        {
            // The hand cursor over the list hints that its items can be dragged.
            Cursor = Cursors.Hand;
        }

        private void lstIdColumns_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// リンクラベルがクリックされた場合の処理
        /// WORDファイルを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkWordTemplateFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The template path is started as the file name, so the system opens it with the
            // program associated with its file type.
            var proc = new Process
                {
                    StartInfo = {FileName = Settings.Default.WordDocTemplatePath}
                };
            proc.Start();
        }

        /// <summary>
        /// すべて解除ボタンをクリックした場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnmapAll_Click(object sender, EventArgs e)
        {
            // With nothing mapped there is no prompt, and the dirty flag is left unchanged.
            if (!AnyContentControlMapped())
            {
                return;
            }

            var result = MessageBox.Show("すべてのマッピングが解除されます。実行しますか？", Settings.Default.AppName,
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                return;
            }
            _dataDirty = true;
            // The loop casts every panel child to MappingButton, which holds because
            // PopulateContentControls adds only MappingButtons. Buttons for titles missing from
            // the template are unmapped too.
            foreach (MappingButton button in flpContentControlList.Controls)
            {
                button.MappingKaijo();
            }
        }

        private bool AnyContentControlMapped()
        {
            // Cast requires every child of the panel to be a MappingButton.
            return flpContentControlList.Controls.Cast<MappingButton>().Any(button => button.Mapped);
        }

        #endregion

        #region グループNAME_保存ボタン

        /// <summary>
        /// [保存] をクリックした場合の処理
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveMappingData();
        }

        internal void SaveMappingData()
        {
            try
            {
                // Saving is refused while no button is mapped, so an empty mapping is never
                // written.
                if (!AnyContentControlMapped())
                {
                    MessageBox.Show("データが割り当てられていません。保存する前に少なくとも一つのマッピングを設定してください。", Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                if (string.IsNullOrEmpty(Settings.Default.MappingDataFilePath))
                {
                    // Cancelling the dialog returns before the data set is cleared, so _data keeps
                    // its loaded content.
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // The chosen path is stored in settings, so later saves reuse it without
                    // asking.
                    Settings.Default.MappingDataFilePath = saveFileDialog.FileName;
                }

                // The whole data set is rebuilt from the buttons, so rows for unmapped or removed
                // buttons are not carried over.
                _data.Clear();

                // Mapping File 情報を保存
                var mfRow = _data.MappingFile.NewMappingFileRow();
                mfRow.ExcelFilePath = Settings.Default.ExcelFilePath;
                mfRow.WordTemplateFilePath = Settings.Default.WordDocTemplatePath;
                mfRow.DoIt = true;
                mfRow.MaxScanColumnNumber = Settings.Default.MaxScanColumnNumber;
                mfRow.OutputDirPath = Settings.Default.OutputDirectory;
                _data.MappingFile.AddMappingFileRow(mfRow);

                // マッピングデータを生成
                foreach (var control in flpContentControlList.Controls)
                {
                    var button = control as MappingButton;
                    if (button == null)
                    {
                        continue;
                    }

                    // Unmapped buttons produce no rows.
                    if (!button.Mapped)
                    {
                        continue;
                    }

                    ExcelToWordMapping.RefSheetRow refSheetRow = null;

                    // マッピングされた参照シートのセル行の情報を保存する
                    if (!string.IsNullOrEmpty(button.RefSheetName))
                    {
                        // Writes one RefSheet row per distinct sheet name. For example, two
                        // buttons both on Sheet1 share one sheet row, and their two Mapping rows
                        // carry the same RefSheetID.
                        var rows = (ExcelToWordMapping.RefSheetRow[])
                                    _data.RefSheet.Select($"RefSheetName='{EscapeFilterValue(button.RefSheetName)}'");

                        if (rows.Length > 0)
                        {
                            refSheetRow = rows[0];
                        }

                        if (refSheetRow == null)
                        {
                            // Row numbers come from the global settings rather than from the
                            // sheet, so every saved sheet row carries the same ColumnIdRow1 and
                            // DataStartingRow1.
                            refSheetRow = _data.RefSheet.NewRefSheetRow();
                            refSheetRow.MappingFileID = mfRow.MappingFileID;
                            refSheetRow.RefSheetName = button.RefSheetName;
                            refSheetRow.ColumnIdRow = Settings.Default.ColumnIdRow1;
                            refSheetRow.DataStartingRow = Settings.Default.DataStartingRow1;

                            _data.RefSheet.AddRefSheetRow(refSheetRow);
                        }
                    }

                    // マッピング情報の保存 すでに同じ内容のマッピングが存在したら保存しない
                    var mappings = (ExcelToWordMapping.MappingRow[])
                                    _data.Mapping.Select(
                                        string.Format(
                                            "ExcelColumnIdName='{0}' AND WordContentControlTitle='{1}'",
                                            EscapeFilterValue(button.ExcelColumnIdName), EscapeFilterValue(button.ContentControlTitle)));

                    // 存在しなければマッピング情報を作成して追加する
                    if (mappings.Length == 0)
                    {
                        var mappingRow = _data.Mapping.NewMappingRow();

                        // A literal takes precedence. With LiteralValue "X" and a column set, only
                        // the literal is stored, with no sheet ID or column name.
                        if (string.IsNullOrEmpty(button.LiteralValue))
                        {
                            if (refSheetRow != null)
                            {
                                mappingRow.RefSheetID = refSheetRow.RefSheetID;
                            }

                            mappingRow.ExcelColumnIdName = button.ExcelColumnIdName;
                        }
                        else
                        {
                            mappingRow.LiteralValue = button.LiteralValue;
                        }

                        mappingRow.WordContentControlTitle = button.ContentControlTitle;
                        // Script is copied whether or not it is set.
                        mappingRow.Script = button.Script;

                        _data.Mapping.AddMappingRow(mappingRow);
                    }
                }

                if (_data == null)
                {
                    return;
                }


                // Changes are accepted before writing, and WriteXml with only a path writes the
                // data without the schema.
                _data.AcceptChanges();

                _data.WriteXml(Settings.Default.MappingDataFilePath);

                // The dirty flag is cleared only after the write succeeds; an exception leaves it
                // set and is reported by ExceptionHandler.
                _dataDirty = false;

                MessageBox.Show($"マッピングデータは「{Settings.Default.MappingDataFilePath}」に保存されました。",
                    Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
            }
        }

        private void 保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveMappingData();
        }

        private void 名前を付けて保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing the stored path forces the save dialog. If that dialog is cancelled the
            // setting stays empty, so the next plain save asks again.
            Settings.Default.MappingDataFilePath = string.Empty;
            SaveMappingData();
        }

        private void 閉じるToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing goes through FormClosing, so unsaved data prompts as with the close button.
            Close();
        }

        /// <summary>
        /// FORM閉じる直前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMapping_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With nothing unsaved the form closes without a prompt.
            if (!_dataDirty)
            {
                return;
            }

            var result = MessageBox.Show("マッピングデータが保存されていません。このままウィンドウを閉じると変更されたデータが失われます。\r\nマッピングウィンドウを閉じますか？", Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                // Only No keeps the form open; Yes closes it and discards the changes.
                e.Cancel = true;
            }
        }

        #endregion

        /// <summary>
        /// Logger named after this form's type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private void lstIdColumns_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1, as happens with an empty list, draws nothing.
            if (e.Index < 0)
            {
                return;
            }

            // For the selected item, the event args are rebuilt with the Selected flag removed by
            // XOR and the back color set to MappedButtonColor. DrawBackground then fills with that
            // color instead of the system highlight; the text is always drawn in black.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, 
                    e.State ^ DrawItemState.Selected, e.ForeColor,
                    Settings.Default.MappedButtonColor);
            }
            e.DrawBackground();
            e.Graphics.DrawString(lstIdColumns.Items[e.Index].ToString(), e.Font, System.Drawing.Brushes.Black, e.Bounds, System.Drawing.StringFormat.GenericDefault);
            e.DrawFocusRectangle();

        }

        private void 生成するToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unsaved data is saved before Seisei. If the save is cancelled or fails, _dataDirty
            // stays true and Seisei asks about it again.
            if (_dataDirty)
            {
                SaveMappingData();
            }
            Seisei();
        }

        /// <summary>
        /// 生成処理開始
        /// </summary>
        private void Seisei()
        {
            // The first confirmation; No ends here.
            if (MessageBox.Show(this, "生成を開始しますか？", Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            // While data is still unsaved, Seisei offers to save and then returns without
            // generating, whichever answer is given, so the user has to start generation again.
            if (_dataDirty)
            {
                var result = MessageBox.Show(this, "マッピングデータが保存されていません。データを保存して生成を開始しますか？", Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    SaveMappingData();
                }
                return;
            }
            // DoSeisei is set before Close, and because nothing is unsaved at this point
            // FormClosing shows no prompt.
            DoSeisei = true;
            Close();
        }

        private void btnSeisei_Click(object sender, EventArgs e)
        {
            if (_dataDirty)
            {
                SaveMappingData();
            }
            Seisei();
        }

        /// <summary>
        /// ショートカットキー
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+S saves from anywhere in the form, and returning true keeps the key from
            // reaching the focused control.
            if (keyData == (Keys.S | Keys.Control))
            {
                SaveMappingData();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
