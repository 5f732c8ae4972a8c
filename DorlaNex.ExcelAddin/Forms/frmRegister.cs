/*
 * Shows the add-in's name, its assembly version and its registration state, and lets the user
 * submit a registration key. The constructor asks the registration server once and caches the
 * answer in IsRegistered. A successful Register call then sets the flag to true locally without
 * asking the server again. ShowRegistrationStatus turns the flag into the status text after each
 * change.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DorlaNex.ExcelAddin.Properties;
using RegistrationServer;

namespace DorlaNex.ExcelAddin.Forms
{
    /// <summary>
    /// このソフトについて（アプリケーション名、バージョン、利用登録）のウィンドウ。
    /// 登録状況の照会と登録の申請は利用登録サーバーに問い合わせる。
    /// </summary>
    public class frmRegister : Form
    {
        /// <summary>
        /// 利用登録サーバー
        /// </summary>
        private readonly RegistrationServerClient _server = new RegistrationServerClient();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmRegister()
        {
            InitializeComponent();

            this.lblAppName.Text = Settings.Default.AppName;
            this.lblVersion.Text = "バージョン " + Assembly.GetExecutingAssembly().GetName().Version;

            // 登録状況をサーバーに照会する
            this.IsRegistered = this._server.IsRegistered(Settings.Default.AppName);
            // The server query runs synchronously, so the window is built only after it returns,
            // and any exception from it escapes from the constructor.
            ShowRegistrationStatus();
        }

        /// <summary>
        /// この製品が登録済みかどうか（利用登録サーバーの回答）
        /// </summary>
        public bool IsRegistered { get; private set; }

        /// <summary>
        /// 登録状況を表示する
        /// </summary>
        private void ShowRegistrationStatus()
        {
            this.lblStatus.Text = this.IsRegistered
                ? "この製品は登録されています。"
                : "この製品は登録されていません。登録キーを入力して登録してください。";
        }

        /// <summary>
        /// 登録ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント情報</param>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            // Trimming means a key made only of spaces counts as empty and is rejected before any
            // server call; "  ABC " is sent as "ABC".
            var registrationKey = this.txtRegistrationKey.Text.Trim();
            if (string.IsNullOrEmpty(registrationKey))
            {
                MessageBox.Show(this, "登録キーを入力してください。",
                    Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // 登録をサーバーに申請する
            string reason;
            // On refusal, reason holds the server's explanation, which is shown after a line
            // break, and IsRegistered keeps its earlier value.
            if (!this._server.Register(Settings.Default.AppName, registrationKey, out reason))
            {
                MessageBox.Show(this, "登録は拒否されました。\r\n" + reason,
                    Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // Set only after the server accepts, so the status label changes before the success
            // message appears.
            this.IsRegistered = true;
            ShowRegistrationStatus();
            MessageBox.Show(this, "登録が完了しました。",
                Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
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
            this.lblAppName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblRegistrationKey = new System.Windows.Forms.Label();
            this.txtRegistrationKey = new System.Windows.Forms.TextBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAppName
            // 
            this.lblAppName.AutoSize = true;
            this.lblAppName.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblAppName.Location = new System.Drawing.Point(12, 12);
            this.lblAppName.Name = "lblAppName";
            this.lblAppName.TabIndex = 0;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(14, 42);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.TabIndex = 1;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(14, 66);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(370, 24);
            this.lblStatus.TabIndex = 2;
            // 
            // lblRegistrationKey
            // 
            this.lblRegistrationKey.AutoSize = true;
            this.lblRegistrationKey.Location = new System.Drawing.Point(14, 101);
            this.lblRegistrationKey.Name = "lblRegistrationKey";
            this.lblRegistrationKey.TabIndex = 3;
            this.lblRegistrationKey.Text = "登録キー";
            // 
            // txtRegistrationKey
            // 
            this.txtRegistrationKey.Location = new System.Drawing.Point(72, 98);
            this.txtRegistrationKey.Name = "txtRegistrationKey";
            this.txtRegistrationKey.Size = new System.Drawing.Size(312, 19);
            this.txtRegistrationKey.TabIndex = 4;
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(228, 130);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 5;
            this.btnRegister.Text = "登録";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(309, 130);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmRegister
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(396, 165);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblRegistrationKey);
            this.Controls.Add(this.txtRegistrationKey);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegister";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "このソフトについて";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblAppName;
        private Label lblVersion;
        private Label lblStatus;
        private Label lblRegistrationKey;
        private TextBox txtRegistrationKey;
        private Button btnRegister;
        private Button btnClose;
    }
}
