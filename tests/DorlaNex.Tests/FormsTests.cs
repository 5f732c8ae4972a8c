/*
 * Drives three of the add-in's windows: the script editor, the progress window and the
 * registration window. Each test shows the window, sets its controls and presses its buttons with
 * PerformClick, then checks the state left behind and the events raised. Controls are found by
 * name through Find, and the registration test also reads and closes the modal message box that
 * the click opens.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorlaNex.ExcelAddin.Forms;
using DorlaNex.ExcelAddin.Properties;
using Xunit;

namespace DorlaNex.Tests
{
    /// <summary>
    /// スクリプト編集、進捗、利用登録のウィンドウのテスト（X ディスプレイが必要）。
    /// </summary>
    public class FormsTests
    {
        /// <summary>
        /// Controls.Find with searchAllChildren true also looks inside nested containers; Single
        /// throws when the name is missing or repeated, so a renamed control fails the test here.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void ScriptEditorOk_StoresScriptAndRaisesMappingChanged()
        {
            var button = new MappingButton("氏名", "氏名", "氏名", true, null);
            var changed = 0;
            button.MappingChanged += (s, e) => changed++;

            // 未設定ならひな形から始まり、ひな形のままのOKは空のスクリプトとして保存される
            var editor = new frmScriptEditor(button);
            // The form must be shown first: Button.PerformClick raises Click only when the button
            // can be selected, which requires it to be visible.
            editor.Show();
            Assert.Equal(Settings.Default.ScriptMainCS, Find<TextBox>(editor, "txtScript").Text);
            Find<Button>(editor, "btnOK").PerformClick();
            Assert.Equal(string.Empty, button.Script);
            Assert.Equal(1, changed);
            // The OK handler closes the form, and closing a form that was opened with Show
            // disposes it.
            Assert.True(editor.IsDisposed);

            // 編集したスクリプトが保存され、次の編集はそのスクリプトから始まる
            editor = new frmScriptEditor(button);
            editor.Show();
            Find<TextBox>(editor, "txtScript").Text = "return value;";
            Find<Button>(editor, "btnOK").PerformClick();
            Assert.Equal("return value;", button.Script);
            Assert.Equal(2, changed);

            // This editor is never shown, so it is disposed explicitly; its text box already holds
            // the saved script right after construction.
            editor = new frmScriptEditor(button);
            Assert.Equal("return value;", Find<TextBox>(editor, "txtScript").Text);
            editor.Dispose();
        }

        [Fact]
        public void ProgressBar_ClampsValueAndCancelRaisesCanceled()
        {
            using (var form = new frmProgressBar(10))
            {
                var canceled = 0;
                form.Canceled += (s, e) => canceled++;
                form.Show();
                var bar = Find<ProgressBar>(form, "progressBar");

                // 15 is above the maximum of 10 given to the constructor and -1 is below zero; the
                // bar shows 10 and then 0, so StatusChanged clamps values instead of letting
                // ProgressBar.Value reject them.
                form.StatusChanged("最後の文書", 15);
                Assert.Equal(10, bar.Value);
                form.StatusChanged("開始", -1);
                Assert.Equal(0, bar.Value);
                Assert.Equal("開始", Find<Label>(form, "lblStatus").Text);

                Find<Button>(form, "btnCancel").PerformClick();
                Assert.Equal(1, canceled);
            }
        }

        [Fact]
        public void Register_NotRegisteredAndSentKeyIsRefused()
        {
            using (var form = new frmRegister())
            {
                Assert.False(form.IsRegistered);
                form.Show();
                Assert.Contains("登録されていません", Find<Label>(form, "lblStatus").Text);
                Find<TextBox>(form, "txtRegistrationKey").Text = "ABCD-1234";

                // 表示されたメッセージボックスの文言を読み取って閉じる
                string message = null;
                // The message box blocks inside PerformClick. A Windows Forms Timer ticks on the
                // same UI thread through the modal loop, finds the box among Application.OpenForms
                // by its type name, joins its private string fields as the shown text and closes
                // it, which lets PerformClick return.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>()
                        .FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null)
                    {
                        return;
                    }
                    timer.Stop();
                    message = string.Join("\n", box.GetType()
                        .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(f => f.FieldType == typeof(string))
                        .Select(f => (string)f.GetValue(box)));
                    box.Close();
                };
                timer.Start();
                Find<Button>(form, "btnRegister").PerformClick();
                timer.Dispose();

                // If no box appeared during the click, message stays null and this assertion
                // fails.
                Assert.Contains("登録は拒否されました", message);
                Assert.False(form.IsRegistered);
            }
        }
    }
}
