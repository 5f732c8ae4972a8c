// Excel のウィンドウの代わり (stubs/ の一部): アドインのリボンタブと、作業中のシートのセルを表示する。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public class HostForm : Form
    {
        private readonly Excel.Application _excel;
        private readonly Dictionary<Button, ADXRibbonButton> _buttons = new Dictionary<Button, ADXRibbonButton>();
        private readonly DataGridView _grid = new DataGridView();
        private readonly ComboBox _sheets = new ComboBox();

        public HostForm(Excel.Application excel, ADXAddinModule module)
        {
            _excel = excel;
            Size = new Size(1000, 700);
            Text = excel.Caption;

            var ribbon = new TabControl { Dock = DockStyle.Top, Height = 150 };
            foreach (var tab in module.GetContainer().Components.OfType<ADXRibbonTab>())
            {
                var page = new TabPage(tab.Caption);
                var groups = new FlowLayoutPanel { Dock = DockStyle.Fill };
                foreach (var group in tab.Controls)
                {
                    // 大きいボタンは横に並び、小さいボタンは縦に三つまで並ぶ
                    var box = new GroupBox { Text = group.Caption, Height = 112 };
                    int x = 6, y = 18, columnWidth = 0;
                    // Only ADXRibbonButton controls are drawn; other ribbon control kinds in a
                    // group are left out.
                    foreach (var adxButton in group.Controls.OfType<ADXRibbonButton>())
                    {
                        var button = CreateButton(adxButton);
                        if (y + button.Height > 102)
                        {
                            x += columnWidth + 4;
                            y = 18;
                            columnWidth = 0;
                        }
                        button.Location = new Point(x, y);
                        y += button.Height + 2;
                        columnWidth = Math.Max(columnWidth, button.Width);
                        box.Controls.Add(button);
                    }
                    box.Width = x + columnWidth + 6;
                    groups.Controls.Add(box);
                }
                page.Controls.Add(groups);
                ribbon.TabPages.Add(page);
            }

            _sheets.Dock = DockStyle.Top;
            _sheets.DropDownStyle = ComboBoxStyle.DropDownList;
            // Choosing a sheet here only changes what the grid shows; Workbook.ActiveSheet still
            // returns the first sheet, unlike Excel, where selecting a sheet tab activates it.
            _sheets.SelectedIndexChanged += (sender, e) => ShowSheet();
            _grid.Dock = DockStyle.Fill;
            // Cells cannot be edited here, unlike an Excel window.
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            _grid.SelectionChanged += (sender, e) => SetSelection();
            Controls.Add(_grid);
            Controls.Add(_sheets);
            Controls.Add(ribbon);

            excel.WorkbookOpen += workbook => ShowWorkbook();
            ShowWorkbook();

            // アドインが変更するキャプションとボタンの有効・無効を反映する
            var timer = new Timer { Interval = 300 };
            // Only Caption and Enabled are polled, so other button properties changed after start
            // keep their first values, and changes show up to 300 ms late.
            timer.Tick += (sender, e) =>
            {
                Text = _excel.Caption;
                foreach (var pair in _buttons)
                {
                    pair.Key.Enabled = pair.Value.Enabled;
                }
            };
            timer.Start();
        }

        private Button CreateButton(ADXRibbonButton adxButton)
        {
            var large = adxButton.Size == ADXRibbonXControlSize.Large;
            var button = new Button
            {
                Text = adxButton.Caption,
                Size = large ? new Size(110, 80) : new Size(180, 26),
                TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText,
                ImageAlign = large ? ContentAlignment.TopCenter : ContentAlignment.MiddleLeft,
                Enabled = adxButton.Enabled
            };
            if (adxButton.ImageList != null && adxButton.Image >= 0 && adxButton.Image < adxButton.ImageList.Images.Count)
            {
                button.Image = adxButton.ImageList.Images[adxButton.Image];
            }
            button.Click += (sender, e) =>
            {
                // Office と同じく、アドインのイベント処理から漏れた例外はホストが表示する
                try
                {
                    adxButton.PerformClick();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, _excel.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            _buttons.Add(button, adxButton);
            return button;
        }

        private void ShowWorkbook()
        {
            _sheets.Items.Clear();
            foreach (Excel.Worksheet sheet in _excel.ActiveWorkbook.Sheets)
            {
                _sheets.Items.Add(sheet.Name);
            }
            _sheets.SelectedIndex = 0;
        }

        private Excel.Worksheet CurrentSheet
        {
            get { return _excel.ActiveWorkbook.Sheets[(string) _sheets.SelectedItem]; }
        }

        private void ShowSheet()
        {
            var sheet = CurrentSheet;
            var used = sheet.UsedRange;
            // The grid shows the used area plus five spare rows and two spare columns, not the
            // whole sheet as Excel does.
            var rowCount = Math.Max(used.Row + used.Rows.Count - 1, 1) + 5;
            var columnCount = Math.Max(used.Column + used.Columns.Count - 1, 1) + 2;

            _grid.Rows.Clear();
            _grid.Columns.Clear();
            for (var column = 1; column <= columnCount; column++)
            {
                // 列の見出しは Excel のアドレス ($A$1) の列名
                _grid.Columns.Add("c" + column, sheet.Cells[1, column].get_Address().Split('$')[1]);
                _grid.Columns[column - 1].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            for (var row = 1; row <= rowCount; row++)
            {
                var values = new object[columnCount];
                for (var column = 1; column <= columnCount; column++)
                {
                    values[column - 1] = sheet.Cells[row, column].Text;
                }
                var index = _grid.Rows.Add(values);
                _grid.Rows[index].HeaderCell.Value = row.ToString();
            }
            _grid.RowHeadersWidth = 60;
            _grid.ClearSelection();
        }

        /// <summary>
        /// グリッドの選択を Application.Selection に反映する。行全体なら行の範囲、それ以外はセルの範囲。
        /// </summary>
        private void SetSelection()
        {
            var cells = _grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            if (cells.Count == 0)
            {
                _excel.Selection = null;
                return;
            }
            var sheet = CurrentSheet;
            var top = cells.Min(c => c.RowIndex) + 1;
            var bottom = cells.Max(c => c.RowIndex) + 1;
            var left = cells.Min(c => c.ColumnIndex) + 1;
            var right = cells.Max(c => c.ColumnIndex) + 1;
            var range = sheet.get_Range(sheet.Cells[top, left], sheet.Cells[bottom, right]);
            _excel.Selection = _grid.SelectedRows.Count == bottom - top + 1 ? range.EntireRow : range;
        }
    }
}
