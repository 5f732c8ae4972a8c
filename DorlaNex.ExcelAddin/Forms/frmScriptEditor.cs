/*
 * Edits the script of one MappingButton in a resizable monospace editor with no length limit and
 * no word wrap. The constructor loads the button's script, or the ScriptMainCS template when the
 * script is null or empty. OK writes the text back to the button and closes. Cancel, or the
 * window's X, closes without writing. Pressing OK on an untouched template stores the template
 * text itself as the button's Script.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DorlaNex.ExcelAddin.Properties;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// マッピングボタンのスクリプトを編集するウィンドウ。
    /// OKボタンで編集したスクリプトをボタンに保存する。
    /// </summary>
    public class frmScriptEditor : Form
    {
        /// <summary>
        /// スクリプトを編集するマッピングボタン
        /// </summary>
        private readonly MappingButton _button;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="button">スクリプトを編集するマッピングボタン</param>
        public frmScriptEditor(MappingButton button)
        {
            this._button = button;

            // The text box has to exist before the constructor sets its text and selection below,
            // so this call comes first.
            InitializeComponent();

            this.Text = string.Format("スクリプト - {0}", button.ContentControlTitle);

            // スクリプトが未設定の場合はひな形から始める
            this.txtScript.Text = string.IsNullOrEmpty(button.Script)
                ? Settings.Default.ScriptMainCS
                : button.Script;
            // 表示時に全文が選択されて打鍵で消えないように、カーソルを先頭に置く
            this.txtScript.Select(0, 0);
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // MappingButton.Script は直接の呼び出し元が frmScriptEditor のメソッドの時だけ
            // MappingChanged を発行するため、代入はこのメソッドの中で行う（ラムダにしない）。
            this._button.Script = this.txtScript.Text;

            // クローズ
            this.Close();
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // クローズ
            this.Close();
        }

        #region InitializeComponent()

        /// <summary>
        /// InitializeComponent()
        /// </summary>
        private void InitializeComponent()
        {
            this.txtScript = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtScript
            // 
            this.txtScript.AcceptsReturn = true;
            this.txtScript.AcceptsTab = true;
            this.txtScript.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtScript.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 10F);
            this.txtScript.Location = new System.Drawing.Point(12, 12);
            this.txtScript.MaxLength = 0;
            this.txtScript.Multiline = true;
            this.txtScript.Name = "txtScript";
            this.txtScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtScript.Size = new System.Drawing.Size(600, 380);
            this.txtScript.TabIndex = 0;
            this.txtScript.WordWrap = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(456, 402);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(537, 402);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmScriptEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 437);
            this.Controls.Add(this.txtScript);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "frmScriptEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TextBox txtScript;
        private Button btnOK;
        private Button btnCancel;
    }
}
