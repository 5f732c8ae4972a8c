/*
 * Gives dialogs a shared pair of buttons: the constructor builds a Close button that closes the
 * window and a Save button with no Click handler, both placed for a 284×261 client area. A derived
 * form's own setup runs after this, so it can move the buttons and attach saving to btnSave.Click.
 * Until OnLoad the buttons keep the default top-left anchoring, so they stay where they were
 * placed. OnLoad then pins them to the bottom-right corner for later resizing.
 */
using System;
using System.Windows.Forms;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// 閉じるボタンと保存ボタンを持つウィンドウの基底クラス。
    /// ボタンの位置は派生クラスの InitializeComponent が決め、保存の処理は派生クラスが
    /// btnSave.Click に登録する。
    /// </summary>
    public class frmBase : Form
    {
        /// <summary>
        /// 閉じるボタン。押すとウィンドウを閉じる。
        /// </summary>
        protected Button btnClose;

        /// <summary>
        /// 保存ボタン。処理は派生クラスが登録する。
        /// </summary>
        protected Button btnSave;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmBase()
        {
            // Runs before any derived constructor body, so btnClose and btnSave already exist when
            // a derived form positions them or hooks btnSave.Click.
            InitializeComponent();
        }

        /// <summary>
        /// 表示前にボタンを右下に固定する
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnLoad(EventArgs e)
        {
            // 派生クラスの InitializeComponent はボタンの位置をクライアントサイズより先に設定する
            // ため、アンカーはサイズが決まったここで設定する。先に設定するとボタンがずれる。
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Called after the anchors are set, so handlers of the Load event already see both
            // buttons pinned to the corner.
            base.OnLoad(e);
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnClose_Click(object sender, EventArgs e)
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
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(116, 226);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(197, 226);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            // 
            // frmBase
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.Name = "frmBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
