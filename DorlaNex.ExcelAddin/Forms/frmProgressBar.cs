/*
 * Shows generation progress in a window with no control box, so the Cancel button is the only way
 * to close it. The constructor fixes the bar's maximum. Callers then report each step through
 * StatusChanged. Pressing Cancel only raises Canceled, so a subscriber must stop the work and
 * close the window itself.
 */
using System;
using System.Windows.Forms;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// 帳票生成中に表示する進捗ウィンドウ。
    /// 進捗は生成処理が StatusChanged で伝え、キャンセルボタンは Canceled を発行する。
    /// </summary>
    public class frmProgressBar : Form
    {
        /// <summary>
        /// キャンセルボタンが押された時に発行される。
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="max">進捗の最大値（生成処理が最後に報告する値）</param>
        public frmProgressBar(int max)
        {
            // 閉じるボタンのないウィンドウはタイトルが空だとタイトルバーを持たないため、
            // サイズが決まる InitializeComponent より先にタイトルを設定する
            this.Text = DorlaNex.ExcelAddin.Properties.Settings.Default.AppName;

            InitializeComponent();

            // Minimum stays at 0, so with max 10 a reported value of 5 fills half the bar; a
            // negative max makes ProgressBar throw ArgumentOutOfRangeException.
            this.progressBar.Maximum = max;
        }

        /// <summary>
        /// 進捗の表示を更新する
        /// </summary>
        /// <param name="text">状況のメッセージ</param>
        /// <param name="value">進捗値（範囲外の値は範囲内に収める）</param>
        public void StatusChanged(string text, int value)
        {
            this.lblStatus.Text = text;
            // Clamping keeps the ProgressBar setter from throwing: with Maximum 10, a value of 12
            // shows as 10 and −3 shows as 0. The method touches controls directly, so it must be
            // called on the window's UI thread.
            this.progressBar.Value =
                Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, value));
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // ウィンドウを閉じるのは購読側（生成の中止と合わせて行う）
            if (this.Canceled != null)
            {
                this.Canceled(this, EventArgs.Empty);
            }
        }

        #region InitializeComponent()

        /// <summary>
        /// InitializeComponent()
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 10);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(376, 16);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "帳票を生成しています...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 32);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(376, 23);
            this.progressBar.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(313, 65);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 100);
            // 閉じるのはキャンセルボタンだけにする（×で閉じると生成が止まらないため）
            this.ControlBox = false;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion

        private ProgressBar progressBar;
        private Label lblStatus;
        private Button btnCancel;
    }
}
