/*
 * Asks for one fixed text value for a named content control. OK and Cancel set DialogResult, which
 * closes the window when it is shown with ShowDialog, and Enter and Esc press them. The caller
 * then reads LiteralValue.
 */
using System.Windows.Forms;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// コンテンツコントロールに割り当てる固定値を入力するウィンドウ。
    /// OKで閉じた場合だけ LiteralValue を使う。
    /// </summary>
    public class frmLiteralValue : Form
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="contentControlTitle">固定値を割り当てるコンテンツコントロールのタイトル</param>
        public frmLiteralValue(string contentControlTitle)
        {
            InitializeComponent();

            this.lblPrompt.Text = string.Format("「{0}」の固定値を入力してください。", contentControlTitle);
        }

        /// <summary>
        /// 入力された固定値
        /// </summary>
        public string LiteralValue
        {
            // Returns the text box content as typed, with no trimming, so it may be empty or carry
            // surrounding spaces.
            get { return this.txtLiteralValue.Text; }
        }

        #region InitializeComponent()

        /// <summary>
        /// InitializeComponent()
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.txtLiteralValue = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.AutoEllipsis = true;
            this.lblPrompt.Location = new System.Drawing.Point(12, 9);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(340, 30);
            this.lblPrompt.TabIndex = 0;
            // 
            // txtLiteralValue
            // 
            this.txtLiteralValue.Location = new System.Drawing.Point(12, 42);
            this.txtLiteralValue.Name = "txtLiteralValue";
            this.txtLiteralValue.Size = new System.Drawing.Size(340, 19);
            this.txtLiteralValue.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(196, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(277, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmLiteralValue
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(364, 109);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtLiteralValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLiteralValue";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "固定値";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblPrompt;
        private TextBox txtLiteralValue;
        private Button btnOK;
        private Button btnCancel;
    }
}
