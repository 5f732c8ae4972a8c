/*
 * Acts as a scripted user for modal windows. Tests queue steps with Then, Answer and ChooseFile. A
 * 50 ms Windows Forms timer finds the most recent visible modal form, records its text in Seen and
 * runs the next step on it, or closes the form when no step is left. The timer ticks on the UI
 * thread inside the modal loop, so steps must be queued before the action that opens the windows
 * and in the order the windows open. Done reports an empty queue, and WaitUntil pumps messages for
 * work that finishes later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Windows Forms は一つのスレッドで順に動かす
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorlaNex.Tests
{
    /// <summary>
    /// テストの利用者: モーダルな画面（メッセージボックス、ファイルダイアログ、アドインのウィンドウ）が
    /// 開くたびに、予定した操作を順に行う。予定のない画面は記録して閉じる。
    /// </summary>
    internal sealed class TestUser : IDisposable
    {
        private readonly Queue<Action<Form>> _steps = new Queue<Action<Form>>();
        private readonly Timer _timer = new Timer { Interval = 50 };
        /// <summary>
        /// Remembers the form handled last, so a window that stays open across several ticks is
        /// given only one step.
        /// </summary>
        private Form _current;

        public TestUser()
        {
            _timer.Tick += OnTick;
            _timer.Start();
        }

        /// <summary>開いた画面の題名とメッセージボックスの本文</summary>
        public List<string> Seen { get; } = new List<string>();

        public TestUser Then(Action<Form> step)
        {
            _steps.Enqueue(step);
            return this;
        }

        /// <summary>メッセージボックスのボタン（Yes, No, OK）を押す</summary>
        public TestUser Answer(string button)
        {
            return Then(form => Click(form, button));
        }

        /// <summary>ファイルダイアログでファイル名を入力して開く・保存する</summary>
        public TestUser ChooseFile(string path)
        {
            return Then(form =>
            {
                // The path is typed into the first combo box in the dialog whose style is
                // DropDown.
                All(form).OfType<ComboBox>().First(combo => combo.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // A dialog that has a Save button is treated as a save dialog; any other dialog
                // gets Open clicked.
                Click(form, All(form).OfType<Button>().Any(button => button.Text == "Save") ? "Save" : "Open");
            });
        }

        public bool Done
        {
            get { return _steps.Count == 0; }
        }

        public static void Click(Control form, string text)
        {
            // Only visible buttons match, and First picks the earliest match in the depth-first
            // order produced by All.
            All(form).OfType<Button>().First(button => button.Text == text && button.Visible).PerformClick();
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            // Single fails unless exactly one control in the whole tree has the given name.
            return (T) form.Controls.Find(name, true).Single();
        }

        private static IEnumerable<Control> All(Control control)
        {
            // Walks the tree depth first, yielding each child before that child's descendants.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            // LastOrDefault picks the most recently opened modal form, which is the one on top
            // when dialogs nest.
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(open => open.Modal && open.Visible);
            if (form == null || form == _current)
            {
                return;
            }
            _current = form;
            // If the form's type has a non-public field named msgbox_text, that value is recorded;
            // otherwise the form's Text is recorded.
            var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Seen.Add(text != null ? (string) text.GetValue(form) : form.Text);
            if (_steps.Count > 0)
            {
                // タイマーの処理中は次の Tick が来ないので、操作は Tick の後に行う（操作が開く画面も扱えるように）
                var step = _steps.Dequeue();
                form.BeginInvoke(new Action(() => step(form)));
            }
            else
            {
                // Windows with no planned step are closed so the test never hangs, and their text
                // is still kept in Seen.
                form.Close();
            }
        }

        /// <summary>
        /// 条件が満たされるまでメッセージを処理する（BackgroundWorker の完了通知など）
        /// </summary>
        public void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                // After 60 seconds the assertion fails, and the message lists everything seen so
                // far.
                Assert.True(DateTime.Now < deadline, "時間切れ: " + string.Join(" / ", Seen));
                // DoEvents lets timer ticks and completion callbacks run on this thread, and the
                // short sleep keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
