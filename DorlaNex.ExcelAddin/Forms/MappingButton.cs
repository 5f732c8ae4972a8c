/*
 * A Windows Forms button that stands for one content control and holds its mapping: an Excel
 * column id name, a literal value, or a script on top of either. Property setters cascade into
 * each other: Mapped and ContentControlExists set DataStatus when false, and every DataStatus
 * assignment repaints the button through ChangeButtonColor, which swaps Image for a new gradient
 * bitmap and redraws the script icon if a script is set. The context menu is built only when a
 * ContentControl is passed. Its handlers update these properties and raise MappingChanged for
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DorlaNex.Office;
using DorlaNex.ExcelAddin.Properties;

namespace DorlaNex.ExcelAddin.Forms
{
	/// <summary>
	/// コントロールコンテンツにマッピングしたデータを操作するためのボタンです。
	/// </summary>
	public sealed class MappingButton : Button
	{
		public event EventHandler MappingChanged;
		private bool _contentControlExists;
		private string _excelColumnIdName;
		private string _literalValue;
		private bool _mapped;
		private ContextMenuStrip dropDownItems;
		public string RefSheetName { get; set; }
		public ContentControl ContentControl { get; set; }

		public MappingButton(string text, string contentControlTitle, string name, bool contentControlExists,
			ContentControl contentControl)
		{
			FlatStyle = FlatStyle.Flat;
			// Size must be set before any painting, because ChangeButtonColor sizes its bitmap
			// from Width and Height.
			Size = new Size(135, 84);
			AllowDrop = true;
			Font = new Font("MS UI Gothic", 12, FontStyle.Bold, GraphicsUnit.Point, 128);

			// Setting Mapped to false assigns the Default status, which paints the first gradient.
			// If contentControlExists is false, the next lines replace it with the DoNotExist
			// color.
			Mapped = false;
			
			Text = text;
			ContentControlTitle = contentControlTitle;
			ContentControlExists = contentControlExists;

			if (contentControl == null)
			{
				// Without a content control, no menu is built and no click handler is attached, so
				// clicking the button does nothing.
				return;
			}
			
			ContentControl = contentControl;
			
			// メニュー項目の作成
			dropDownItems = new ContextMenuStrip();
			
			// リストアイテムがあるならばメニューに登録する
			if (ContentControl.ListItems != null && ContentControl.ListItems.Count > 0)
			{
				// Each key becomes a menu item's text, and ListMenuItemOnClick stores that text as
				// the literal value.
				foreach (KeyValuePair<string, string> listItem in ContentControl.ListItems)
				{
					var listDropDownItem =
						new ToolStripMenuItem(listItem.Key, null, ListMenuItemOnClick);
					dropDownItems.Items.Add(listDropDownItem);
				}
				
				// 区切り線をいれる
				dropDownItems.Items.Add("-");
			}
			
			// 固定値
			var koteichiDropDownItem =
				new ToolStripMenuItem("固定値", Resources.pencil_32, KoteichiOnClickHandler);
			dropDownItems.Items.Add(koteichiDropDownItem);
			
			// 区切り線を入れる
			dropDownItems.Items.Add(new ToolStripSeparator());
			
			// スクリプト
			var scriptDropDownItem = new ToolStripMenuItem("スクリプト", Resources.script, ScriptOnClickHandler);
			dropDownItems.Items.Add(scriptDropDownItem);
			
			// スクリプト削除
			var removeScriptDropDownItem = new ToolStripMenuItem("スクリプト削除", Resources.script_delete,
				RemoveScriptOnClickHandler);
			dropDownItems.Items.Add(removeScriptDropDownItem);
						
			// 区切り線を入れる
			dropDownItems.Items.Add(new ToolStripSeparator());
			
			// マッピング解除
			var kaijoDropDownItem = new ToolStripMenuItem("マッピング解除", Resources.delete, KaijoOnClickHandler);
			dropDownItems.Items.Add(kaijoDropDownItem);
			
			// イベントハンドラの登録
			ContextMenuStrip = dropDownItems;
			// A left click opens the same menu at the cursor, and a right click opens it through
			// ContextMenuStrip.
			MouseClick += OnMouseClick;
		}

		private void RemoveScriptOnClickHandler(object sender, EventArgs e)
		{
			// The caller here is MappingButton, so the Script setter does not raise
			// MappingChanged. It only repaints the plain gradient.
			Script = string.Empty;
			MessageBox.Show(this, "スクリプトは削除されました。",
				Settings.Default.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void ScriptOnClickHandler(object sender, EventArgs e)
		{
			var scriptEditor = new frmScriptEditor(this);
			scriptEditor.Show();
		}

		public ContentControlDataStatus DataStatus
		{ 
			get { return _dataStatus; } 
			set
			{
				// Every assignment repaints, even when the value is unchanged.
				_dataStatus = value;
				ChangeButtonColor(_dataStatus);
			}
		}

		public string ContentControlTitle { get; set; }

		public string ExcelColumnIdName
		{
			get { return _excelColumnIdName; }
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					// For example, title "Name" and value "B" give "Name", a line break, then
					// "（B）" in full-width parentheses.
					Text = string.Format("{0}\r\n（{1}）", ContentControlTitle, value);
					Mapped = true;
				}
				// The status becomes Mapped even for an empty value. Handlers that clear the
				// column therefore assign LiteralValue afterwards so that Literal is the final
				// status.
				DataStatus = ContentControlDataStatus.Mapped;
				_excelColumnIdName = value;
			}
		}

		public string LiteralValue
		{
			get { return _literalValue; }
			set
			{
				// An empty value only clears the field and leaves Text and DataStatus as they
				// were.
				if (!string.IsNullOrEmpty(value))
				{
					Text = string.Format("{0}\r\n（{1}）", ContentControlTitle, value);
					Mapped = true;
					DataStatus = ContentControlDataStatus.Literal;
				}
				_literalValue = value;
			}
		}

		private string _script;
		private ContentControlDataStatus _dataStatus;

		public string Script
		{
			get
			{
				return _script;
			}
			set
			{
				// A value equal to the configured ScriptMainCS setting counts as no script.
				if (value == Settings.Default.ScriptMainCS)
				{
					_script = string.Empty;
				}
				else
				{
					_script = value;
				}
				
				// Frame 1 is the setter's direct caller. The event fires only when that method is
				// declared on a type named frmScriptEditor, so other callers change the script
				// silently.
				var stackTrace = new System.Diagnostics.StackTrace();
				var callerType = stackTrace.GetFrame(1).GetMethod().DeclaringType;

				if (callerType != null && callerType.Name == "frmScriptEditor" && MappingChanged != null)
				{
					MappingChanged(this, null);
				}
				
				if (!string.IsNullOrEmpty(_script))
				{
					// The icon is drawn onto the current Image, 2 pixels from the top and right
					// edges. For example, with a 135-pixel width and a 32-pixel icon, x is 135 −
					// 32 − 2 = 101.
					var graphics = Graphics.FromImage(Image);
					graphics.DrawImage(Resources.script, Image.Width - Resources.script.Width - 2, 2);
					graphics.Dispose();
				}
				else
				{
					ChangeButtonColor(DataStatus);
				}
			}
		}

		public bool Mapped
		{
			get { return _mapped; }
			set
			{
				// Only false forces a status. Setting true leaves DataStatus to the caller.
				if (!value)
				{
					DataStatus = ContentControlDataStatus.Default;
				}
				_mapped = value;
			}
		}

		public bool ContentControlExists
		{
			get { return _contentControlExists; }
			set
			{
				if (!value)
				{
					DataStatus = ContentControlDataStatus.DoNotExist;
				}
				_contentControlExists = value;
			}
		}

		/// <summary>
		/// 固定値クリック時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void KoteichiOnClickHandler(object sender, EventArgs eventArgs)
		{
			// If a mapping already exists, the user must confirm before it is replaced.
			if (Mapped)
			{
				DialogResult result =
					MessageBox.Show(this, "すでにデータがマッピングされています。置き換えますか？",
						Settings.Default.AppName,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				
				if (result == DialogResult.No)
				{
					return;
				}
			}

			var inputBox = new frmLiteralValue(ContentControlTitle);
			if (inputBox.ShowDialog() == DialogResult.OK)
			{
				// The column is cleared first, which sets the Mapped status. The literal assigned
				// next then sets Literal, provided the entered value is not empty.
				ExcelColumnIdName = string.Empty;
				LiteralValue = inputBox.LiteralValue;
				RefSheetName = string.Empty;
				
				if (MappingChanged != null)
				{
					MappingChanged(this, null);
				}
			}
			// The dialog is disposed whether or not OK was pressed.
			inputBox.Dispose();
		}

		/// <summary>
		/// マッピング解除のクリック時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void KaijoOnClickHandler(object sender, EventArgs eventArgs)
		{
			// すでにマッピングがされているならば、以下処理を行う
			if (Mapped)
			{
				// MappingKaijo raises MappingChanged itself, so listeners are notified again just
				// below.
				MappingKaijo();

				// マッピングが変更されましたという情報を発行する
				if (MappingChanged != null)
				{
					MappingChanged(this, null);
				}
			}
		}

		public void MappingKaijo()
		{
			BackColor = Color.White;
			Text = ContentControlTitle;
			// The setters run in order: the empty literal changes nothing, the empty column paints
			// Mapped, the empty script repaints, and Mapped = false finally leaves the Default
			// status.
			LiteralValue = string.Empty;
			ExcelColumnIdName = string.Empty;
			Script = string.Empty;
			Mapped = false;
			
			// マッピングが変更されましたという情報を発行する
			if (MappingChanged != null)
			{
				MappingChanged(this, null);
			}
		}

		/// <summary>
		/// Listアイテムクリック時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void ListMenuItemOnClick(object sender, EventArgs eventArgs)
		{
			
			var item = sender as ToolStripMenuItem;
			if (item != null)
			{
				// LiteralValue sets Literal only for non-empty text, so the explicit DataStatus
				// assignment below guarantees Literal in every case.
				Mapped = true;
				// 固定値と同じく、列の割り当てを外す
				ExcelColumnIdName = string.Empty;
				LiteralValue = item.Text;
				RefSheetName = string.Empty;
				DataStatus = ContentControlDataStatus.Literal;
				
				// マッピングが変更されましたという情報を発行する
				if (MappingChanged != null)
				{
					MappingChanged(this, null);
				}
			}
		}

		private void OnMouseClick(object sender, MouseEventArgs mouseEventArgs)
		{
			if (ContextMenuStrip != null)
			{
				// The cursor's screen position is converted to button coordinates, so the menu
				// opens where the user clicked.
				ContextMenuStrip.Show(this, PointToClient(Cursor.Position));
			}
		}

		/// <summary>
		/// ボタンの背景色を変更する
		/// </summary>
		/// <param name="status"></param>
		private void ChangeButtonColor(ContentControlDataStatus status)
		{
			// A new bitmap is created each time at the button's current size.
			var bitmap = new Bitmap(Width, Height);
			var graphics = Graphics.FromImage(bitmap);
			var topColor = Color.White;
			var bottomColor = Color.White;

			// Any other status keeps a white-to-white fill.
			switch (status)
			{
				case ContentControlDataStatus.Default:
					topColor = Settings.Default.DefaultButtonColor;
					bottomColor = Color.White;
					break;
				case ContentControlDataStatus.Literal:
					topColor = Settings.Default.LiteralButtonColor;
					bottomColor = Color.White;
					break;
				case ContentControlDataStatus.Mapped:
					topColor = Settings.Default.MappedButtonColor;
					bottomColor = Color.White;
					break;
				case ContentControlDataStatus.DoNotExist:
					topColor = Settings.Default.DoNotExistButtonColor;
					bottomColor = Color.White;
					break;
			}

			var brush = new LinearGradientBrush(graphics.VisibleClipBounds, topColor, bottomColor, LinearGradientMode.Vertical);
			graphics.FillRectangle(brush, graphics.VisibleClipBounds);
			brush.Dispose();

			var oldImage = Image;
			Image = bitmap;
			// The old image is disposed only after the new one is assigned, so the button never
			// shows a disposed image.
			oldImage?.Dispose();
			
			if (!string.IsNullOrEmpty(_script))
			{
				// The script icon is redrawn because the new bitmap replaced the image that
				// carried it.
				graphics.DrawImage(Resources.script, Image.Width - Resources.script.Width - 2, 2);
			}
			
			graphics.Dispose();
		}
	}
}
