/*
 * Edits the add-in's persisted user settings in a dialog. The constructor stores the log
 * directory, builds the controls and copies each stored value from Properties.Settings.Default
 * into them. The save button copies the values back, calls Save and closes, while the close button
 * discards edits simply by closing. The sequential-number and row-index check boxes clear each
 * other when checked, so at most one of them is on. A separate button empties the log directory
 * after a Yes/No confirmation, independent of saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// Dialog whose save and close buttons are positioned and wired to handlers in
    /// InitializeComponent, and whose only non-control state is the log directory path used by the
    /// purge button.
    /// </summary>
    public class frmSettings : frmBase
    {
        /// <summary>
        /// ログフルパス
        /// </summary>
        private string _logDir;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logDir"></param>
        public frmSettings(string logDir)
        {
            // ログの格納パスを編み出す
            this._logDir = logDir;

            // Must come before LoadData, which assigns to the controls created here. The check-box
            // handlers are already wired by then, so loading fires them: if both the sequential
            // and row-index options are stored as true, chkRenban is set first, then setting
            // chkAssignRowIndexNumber clears it, leaving only the row-index option checked.
            InitializeComponent();

            // データをロードする
            LoadData();
        }

        /// <summary>
        /// データのロード
        /// </summary>
        private void LoadData()
        {
            // 各種項目をセットする
            // キーカラム行
            txtColumnIdRow.Value = DorlaNex.ExcelAddin.Properties.Settings.Default.ColumnIdRow1;
            // データ開始
            txtDataStartingRow.Value = DorlaNex.ExcelAddin.Properties.Settings.Default.DataStartingRow1;
            // 最大走査
            this.txtMaxScanColumnNumber.Value = DorlaNex.ExcelAddin.Properties.Settings.Default.MaxScanColumnNumber;
            // 全角チェック
            this.chkZenkaku.Checked = DorlaNex.ExcelAddin.Properties.Settings.Default.ConvertToZenkaku;
            // テンプレートパス
            txtWordTemplateFilePath.Text = DorlaNex.ExcelAddin.Properties.Settings.Default.WordDocTemplatePath;
            // 既存ファイル上書き
            this.chkOverwriteExistingFiles.Checked = DorlaNex.ExcelAddin.Properties.Settings.Default.OverwriteExistingFiles;
            // 連番
            this.chkRenban.Checked = DorlaNex.ExcelAddin.Properties.Settings.Default.AssignSequentialNumber;
            // ファイル名に行番号
            this.chkAssignRowIndexNumber.Checked = DorlaNex.ExcelAddin.Properties.Settings.Default.AssignRowIndexNumber;
            // 一つのファイルに書出し
            this.chkWriteOutToOneFile.Checked = DorlaNex.ExcelAddin.Properties.Settings.Default.WriteOutToOneFile;
            // ファイルの保護パスワード
            this.txtProtectionPassword.Text = DorlaNex.ExcelAddin.Properties.Settings.Default.ProtectionPassword;
        }

        /// <summary>
        /// インスタンスが破棄される時に、
        /// リソースをクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the container only on an explicit Dispose call (disposing true), not during
            // finalization, where managed objects must not be touched.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Lets the base form release its own handle and child controls, including those added
            // in InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 保存ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // 各種項目をセットする
            // キーカラム行
            DorlaNex.ExcelAddin.Properties.Settings.Default.ColumnIdRow1 = (int)this.txtColumnIdRow.Value;
            // データ開始
            DorlaNex.ExcelAddin.Properties.Settings.Default.DataStartingRow1 = (int)this.txtDataStartingRow.Value;
            // 最大走査
            DorlaNex.ExcelAddin.Properties.Settings.Default.MaxScanColumnNumber = (int)this.txtMaxScanColumnNumber.Value;
            // 全角チェック
            DorlaNex.ExcelAddin.Properties.Settings.Default.ConvertToZenkaku = this.chkZenkaku.Checked;
            // 既存ファイル上書き
            DorlaNex.ExcelAddin.Properties.Settings.Default.OverwriteExistingFiles = this.chkOverwriteExistingFiles.Checked;
            // 連番
            DorlaNex.ExcelAddin.Properties.Settings.Default.AssignSequentialNumber = this.chkRenban.Checked;
            // ファイル名に行番号
            DorlaNex.ExcelAddin.Properties.Settings.Default.AssignRowIndexNumber = this.chkAssignRowIndexNumber.Checked;
            // 一つのファイルに書出し
            DorlaNex.ExcelAddin.Properties.Settings.Default.WriteOutToOneFile = this.chkWriteOutToOneFile.Checked;
            // ファイルの保護パスワード
            DorlaNex.ExcelAddin.Properties.Settings.Default.ProtectionPassword = this.txtProtectionPassword.Text;
            // 保存
            DorlaNex.ExcelAddin.Properties.Settings.Default.Save();

            // クローズ
            this.Close();
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // クローズ
            this.Close();
        }

        /// <summary>
        /// 連番チェックボックス変更
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void chkRenban_CheckStateChanged(object sender, EventArgs e)
        {
            // 連番にチェックされた場合はFileに行番号を付与する方は解除
            if(this.chkRenban.Checked)
            {
                // チェック解除
                this.chkAssignRowIndexNumber.Checked = false;
            }
        }

        /// <summary>
        /// ファイル名に行番号チェックボックス変更
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void chkAssignRowIndexNumber_CheckStateChanged(object sender, EventArgs e)
        {
            // ファイルに行番号にチェックされた場合は連番付与方は解除
            if (this.chkAssignRowIndexNumber.Checked)
            {
                // チェック解除
                this.chkRenban.Checked = false;
            }
        }

        /// <summary>
        /// ログクリアボタンを押下する
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnPurgeLogFiles_Click(object sender, EventArgs e)
        {
            // 確認
            DialogResult result = MessageBox.Show(this, "本当にすべてのログを削除してもよろしいですか？",
                DorlaNex.ExcelAddin.Properties.Settings.Default.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // Any failure, such as a locked log file, is shown as an error. Items deleted before
            // the failure stay deleted and the rest remain. The completion message is also shown
            // when the log directory does not exist.
            try
            {
                // はいの場合
                if (result == DialogResult.Yes)
                {
                    // ログ出力先が存在した場合
                    if (Directory.Exists(this._logDir))
                    {
                        // ディレクトリ情報取得
                        DirectoryInfo di = new DirectoryInfo(this._logDir);

                        // 配下のファイルを削除する
                        foreach (FileInfo f in di.GetFiles())
                        {
                            // A file that cannot be deleted throws here and ends the loop, leaving
                            // later files and all subdirectories in place.
                            f.Delete();
                        }

                        // 配下のディレクトリを削除する
                        foreach (DirectoryInfo d in di.GetDirectories())
                        {
                            // The true argument deletes each subdirectory with its contents;
                            // without it a non-empty subdirectory would throw IOException. The log
                            // directory itself is kept.
                            d.Delete(true);
                        }
                    }

                    //  完了メッセージ
                    MessageBox.Show(this, "ログを削除しました。",
                        Properties.Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
            catch (System.Exception ex) {
                // 削除できなかったことを知らせる
                DorlaNex.Core.ExceptionHandler.Handle(ex);
            }
        }


        #region InitializeComponent()

        /// <summary>
        /// InitializeComponent() 
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
            this.grpKihonSettei = new System.Windows.Forms.GroupBox();
            this.txtMaxScanColumnNumber = new System.Windows.Forms.NumericUpDown();
            this.lblMaxScanColumnNumber = new System.Windows.Forms.Label();
            this.txtDataStartingRow = new System.Windows.Forms.NumericUpDown();
            this.lblDataStartingRow = new System.Windows.Forms.Label();
            this.txtColumnIdRow = new System.Windows.Forms.NumericUpDown();
            this.lblColumnIdRow = new System.Windows.Forms.Label();
            this.grpShosaiSettei = new System.Windows.Forms.GroupBox();
            this.chkAssignRowIndexNumber = new System.Windows.Forms.CheckBox();
            this.txtProtectionPassword = new System.Windows.Forms.TextBox();
            this.lblProtectionPass = new System.Windows.Forms.Label();
            this.chkWriteOutToOneFile = new System.Windows.Forms.CheckBox();
            this.chkOverwriteExistingFiles = new System.Windows.Forms.CheckBox();
            this.chkRenban = new System.Windows.Forms.CheckBox();
            this.txtWordTemplateFilePath = new System.Windows.Forms.TextBox();
            this.lblWordTemplateFilePath = new System.Windows.Forms.Label();
            this.chkZenkaku = new System.Windows.Forms.CheckBox();
            this.btnPurgeLogFiles = new System.Windows.Forms.Button();
            this.grpKihonSettei.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtMaxScanColumnNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataStartingRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtColumnIdRow)).BeginInit();
            this.grpShosaiSettei.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(286, 348);
            this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(373, 348);
            this.btnSave.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grpKihonSettei
            // 
            this.grpKihonSettei.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpKihonSettei.Controls.Add(this.btnPurgeLogFiles);
            this.grpKihonSettei.Controls.Add(this.txtMaxScanColumnNumber);
            this.grpKihonSettei.Controls.Add(this.lblMaxScanColumnNumber);
            this.grpKihonSettei.Controls.Add(this.txtDataStartingRow);
            this.grpKihonSettei.Controls.Add(this.lblDataStartingRow);
            this.grpKihonSettei.Controls.Add(this.txtColumnIdRow);
            this.grpKihonSettei.Controls.Add(this.lblColumnIdRow);
            this.grpKihonSettei.Location = new System.Drawing.Point(7, 13);
            this.grpKihonSettei.Name = "grpKihonSettei";
            this.grpKihonSettei.Size = new System.Drawing.Size(440, 143);
            this.grpKihonSettei.TabIndex = 4;
            this.grpKihonSettei.TabStop = false;
            this.grpKihonSettei.Text = "基本設定";
            // 
            // txtMaxScanColumnNumber
            // 
            this.txtMaxScanColumnNumber.Location = new System.Drawing.Point(113, 74);
            this.txtMaxScanColumnNumber.Maximum = new decimal(new int[] { 16384, 0, 0, 0 });
            this.txtMaxScanColumnNumber.Name = "txtMaxScanColumnNumber";
            this.txtMaxScanColumnNumber.Size = new System.Drawing.Size(49, 19);
            this.txtMaxScanColumnNumber.TabIndex = 5;
            // 
            // lblMaxScanColumnNumber
            // 
            this.lblMaxScanColumnNumber.AutoSize = true;
            this.lblMaxScanColumnNumber.Location = new System.Drawing.Point(11, 76);
            this.lblMaxScanColumnNumber.Name = "lblMaxScanColumnNumber";
            this.lblMaxScanColumnNumber.Size = new System.Drawing.Size(89, 12);
            this.lblMaxScanColumnNumber.TabIndex = 4;
            this.lblMaxScanColumnNumber.Text = "最大走査列番号";
            // 
            // txtDataStartingRow
            // 
            this.txtDataStartingRow.Location = new System.Drawing.Point(113, 48);
            this.txtDataStartingRow.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.txtDataStartingRow.Name = "txtDataStartingRow";
            this.txtDataStartingRow.Size = new System.Drawing.Size(49, 19);
            this.txtDataStartingRow.TabIndex = 3;
            // 
            // lblDataStartingRow
            // 
            this.lblDataStartingRow.AutoSize = true;
            this.lblDataStartingRow.Location = new System.Drawing.Point(11, 50);
            this.lblDataStartingRow.Name = "lblDataStartingRow";
            this.lblDataStartingRow.Size = new System.Drawing.Size(93, 12);
            this.lblDataStartingRow.TabIndex = 2;
            this.lblDataStartingRow.Text = "データ開始行番号";
            // 
            // txtColumnIdRow
            // 
            this.txtColumnIdRow.Location = new System.Drawing.Point(113, 23);
            this.txtColumnIdRow.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.txtColumnIdRow.Name = "txtColumnIdRow";
            this.txtColumnIdRow.Size = new System.Drawing.Size(49, 19);
            this.txtColumnIdRow.TabIndex = 1;
            // 
            // lblColumnIdRow
            // 
            this.lblColumnIdRow.AutoSize = true;
            this.lblColumnIdRow.Location = new System.Drawing.Point(11, 25);
            this.lblColumnIdRow.Name = "lblColumnIdRow";
            this.lblColumnIdRow.Size = new System.Drawing.Size(88, 12);
            this.lblColumnIdRow.TabIndex = 0;
            this.lblColumnIdRow.Text = "キーカラム行番号";
            // 
            // grpShosaiSettei
            // 
            this.grpShosaiSettei.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpShosaiSettei.Controls.Add(this.chkAssignRowIndexNumber);
            this.grpShosaiSettei.Controls.Add(this.txtProtectionPassword);
            this.grpShosaiSettei.Controls.Add(this.lblProtectionPass);
            this.grpShosaiSettei.Controls.Add(this.chkWriteOutToOneFile);
            this.grpShosaiSettei.Controls.Add(this.chkOverwriteExistingFiles);
            this.grpShosaiSettei.Controls.Add(this.chkRenban);
            this.grpShosaiSettei.Controls.Add(this.txtWordTemplateFilePath);
            this.grpShosaiSettei.Controls.Add(this.lblWordTemplateFilePath);
            this.grpShosaiSettei.Controls.Add(this.chkZenkaku);
            this.grpShosaiSettei.Location = new System.Drawing.Point(13, 163);
            this.grpShosaiSettei.Name = "grpShosaiSettei";
            this.grpShosaiSettei.Size = new System.Drawing.Size(434, 179);
            this.grpShosaiSettei.TabIndex = 5;
            this.grpShosaiSettei.TabStop = false;
            this.grpShosaiSettei.Text = "詳細設定";
            // 
            // chkAssignRowIndexNumber
            // 
            this.chkAssignRowIndexNumber.AutoSize = true;
            this.chkAssignRowIndexNumber.Location = new System.Drawing.Point(8, 71);
            this.chkAssignRowIndexNumber.Name = "chkAssignRowIndexNumber";
            this.chkAssignRowIndexNumber.Size = new System.Drawing.Size(187, 16);
            this.chkAssignRowIndexNumber.TabIndex = 15;
            this.chkAssignRowIndexNumber.Text = "生成したファイル名に行番号を振る";
            this.chkAssignRowIndexNumber.UseVisualStyleBackColor = true;
            this.chkAssignRowIndexNumber.CheckStateChanged += new System.EventHandler(this.chkAssignRowIndexNumber_CheckStateChanged);
            // 
            // txtProtectionPassword
            // 
            this.txtProtectionPassword.Location = new System.Drawing.Point(269, 113);
            this.txtProtectionPassword.Name = "txtProtectionPassword";
            this.txtProtectionPassword.PasswordChar = '*';
            this.txtProtectionPassword.Size = new System.Drawing.Size(156, 19);
            this.txtProtectionPassword.TabIndex = 14;
            // 
            // lblProtectionPass
            // 
            this.lblProtectionPass.AutoSize = true;
            this.lblProtectionPass.Location = new System.Drawing.Point(190, 115);
            this.lblProtectionPass.Name = "lblProtectionPass";
            this.lblProtectionPass.Size = new System.Drawing.Size(76, 12);
            this.lblProtectionPass.TabIndex = 13;
            this.lblProtectionPass.Text = "保護パスワード";
            // 
            // chkWriteOutToOneFile
            // 
            this.chkWriteOutToOneFile.AutoSize = true;
            this.chkWriteOutToOneFile.Location = new System.Drawing.Point(8, 114);
            this.chkWriteOutToOneFile.Name = "chkWriteOutToOneFile";
            this.chkWriteOutToOneFile.Size = new System.Drawing.Size(141, 16);
            this.chkWriteOutToOneFile.TabIndex = 12;
            this.chkWriteOutToOneFile.Text = "一つのファイルに書き出す";
            this.chkWriteOutToOneFile.UseVisualStyleBackColor = true;
            // 
            // chkOverwriteExistingFiles
            // 
            this.chkOverwriteExistingFiles.AutoSize = true;
            this.chkOverwriteExistingFiles.Location = new System.Drawing.Point(8, 92);
            this.chkOverwriteExistingFiles.Name = "chkOverwriteExistingFiles";
            this.chkOverwriteExistingFiles.Size = new System.Drawing.Size(153, 16);
            this.chkOverwriteExistingFiles.TabIndex = 11;
            this.chkOverwriteExistingFiles.Text = "既存のファイルを上書きする";
            this.chkOverwriteExistingFiles.UseVisualStyleBackColor = true;
            // 
            // chkRenban
            // 
            this.chkRenban.AutoSize = true;
            this.chkRenban.Location = new System.Drawing.Point(8, 49);
            this.chkRenban.Name = "chkRenban";
            this.chkRenban.Size = new System.Drawing.Size(163, 16);
            this.chkRenban.TabIndex = 10;
            this.chkRenban.Text = "生成したファイルに連番を振る";
            this.chkRenban.UseVisualStyleBackColor = true;
            this.chkRenban.CheckStateChanged += new System.EventHandler(this.chkRenban_CheckStateChanged);
            // 
            // txtWordTemplateFilePath
            // 
            this.txtWordTemplateFilePath.Enabled = false;
            this.txtWordTemplateFilePath.Location = new System.Drawing.Point(122, 138);
            this.txtWordTemplateFilePath.Name = "txtWordTemplateFilePath";
            this.txtWordTemplateFilePath.Size = new System.Drawing.Size(306, 19);
            this.txtWordTemplateFilePath.TabIndex = 9;
            // 
            // lblWordTemplateFilePath
            // 
            this.lblWordTemplateFilePath.AutoSize = true;
            this.lblWordTemplateFilePath.Location = new System.Drawing.Point(6, 141);
            this.lblWordTemplateFilePath.Name = "lblWordTemplateFilePath";
            this.lblWordTemplateFilePath.Size = new System.Drawing.Size(110, 12);
            this.lblWordTemplateFilePath.TabIndex = 8;
            this.lblWordTemplateFilePath.Text = "ワード雛形ファイルパス";
            // 
            // chkZenkaku
            // 
            this.chkZenkaku.AutoSize = true;
            this.chkZenkaku.Location = new System.Drawing.Point(8, 26);
            this.chkZenkaku.Name = "chkZenkaku";
            this.chkZenkaku.Size = new System.Drawing.Size(201, 16);
            this.chkZenkaku.TabIndex = 0;
            this.chkZenkaku.Text = "名前が半角の場合に全角に変換する";
            this.chkZenkaku.UseVisualStyleBackColor = true;
            // 
            // btnPurgeLogFiles
            // 
            this.btnPurgeLogFiles.Location = new System.Drawing.Point(279, 114);
            this.btnPurgeLogFiles.Name = "btnPurgeLogFiles";
            this.btnPurgeLogFiles.Size = new System.Drawing.Size(152, 23);
            this.btnPurgeLogFiles.TabIndex = 6;
            this.btnPurgeLogFiles.Text = "ログファイルを削除する";
            this.btnPurgeLogFiles.UseVisualStyleBackColor = true;
            this.btnPurgeLogFiles.Click += new System.EventHandler(this.btnPurgeLogFiles_Click);
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 383);
            this.Controls.Add(this.grpShosaiSettei);
            this.Controls.Add(this.grpKihonSettei);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "設定";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.grpKihonSettei, 0);
            this.Controls.SetChildIndex(this.grpShosaiSettei, 0);
            this.grpKihonSettei.ResumeLayout(false);
            this.grpKihonSettei.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtMaxScanColumnNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataStartingRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtColumnIdRow)).EndInit();
            this.grpShosaiSettei.ResumeLayout(false);
            this.grpShosaiSettei.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Container that Dispose releases when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds the three numeric row and column inputs and the log purge button.
        /// </summary>
        private GroupBox grpKihonSettei;
        private Label lblColumnIdRow;
        /// <summary>
        /// The Maximum of these three inputs is Excel's last row (1048576) or last column (16384),
        /// so a stored row or column setting within a sheet's size is shown and saved unchanged.
        /// </summary>
        private NumericUpDown txtColumnIdRow;
        private NumericUpDown txtDataStartingRow;
        private Label lblDataStartingRow;
        /// <summary>
        /// Maximum is 16384 and DecimalPlaces is left at zero, so the (int) cast in btnOK_Click
        /// drops no fraction.
        /// </summary>
        private NumericUpDown txtMaxScanColumnNumber;
        private Label lblMaxScanColumnNumber;
        /// <summary>
        /// Holds the output options: name conversion, numbering, overwriting, single-file output,
        /// password and template path.
        /// </summary>
        private GroupBox grpShosaiSettei;
        private CheckBox chkZenkaku;
        /// <summary>
        /// Disabled, so the template path is shown for reference only; LoadData fills it and
        /// btnOK_Click does not write it back.
        /// </summary>
        private TextBox txtWordTemplateFilePath;
        private Label lblWordTemplateFilePath;
        /// <summary>
        /// Checking this clears chkAssignRowIndexNumber; unchecking it changes nothing else, so
        /// both may end up unchecked.
        /// </summary>
        private CheckBox chkRenban;
        private CheckBox chkOverwriteExistingFiles;
        private CheckBox chkWriteOutToOneFile;
        /// <summary>
        /// PasswordChar only masks the display; btnOK_Click saves the entered text to the settings
        /// unchanged.
        /// </summary>
        private TextBox txtProtectionPassword;
        private Label lblProtectionPass;
        /// <summary>
        /// Mirror of chkRenban: checking this clears the sequential-number option.
        /// </summary>
        private CheckBox chkAssignRowIndexNumber;
        /// <summary>
        /// Deletes logs at once after confirmation; closing the dialog without saving does not undo
        /// the deletion.
        /// </summary>
        private Button btnPurgeLogFiles;
    }
}
