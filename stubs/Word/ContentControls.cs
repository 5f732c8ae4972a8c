// Microsoft Word の相互運用型 (Microsoft.Office.Interop.Word) のスタンドイン。
// このファイルはコンテンツコントロール (文書の w:sdt 要素) とその範囲・リスト項目。
// インターフェースは DorlaNex.ExcelAddinLib/Microsoft の宣言を実装する。このプロジェクトが呼ぶメンバーだけを持つ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using W14 = DocumentFormat.OpenXml.Office2010.Word;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// コンテンツコントロールのコレクション (要素の中の w:sdt を入れ子も含めて文書順に並べる)
    /// </summary>
    public class ContentControls : IEnumerable
    {
        private readonly List<ContentControl> _controls;

        internal ContentControls(OpenXmlElement container)
        {
            _controls = container.Descendants<W.SdtElement>()
                .Where(e => e is W.SdtBlock || e is W.SdtRun || e is W.SdtCell)
                .Select(e => (ContentControl)new SdtContentControl(e))
                .ToList();
        }

        public int Count
        {
            get { return _controls.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.GetEnumerator();
        }
    }

    /// <summary>
    /// w:sdt 要素 1 つをコンテンツコントロールとして扱う
    /// </summary>
    internal class SdtContentControl : ContentControl
    {
        private readonly W.SdtElement _element;

        internal SdtContentControl(W.SdtElement element)
        {
            _element = element;
        }

        public Range Range
        {
            get { return new SdtRange(this); }
        }

        public WdContentControlType Type
        {
            get
            {
                foreach (var child in Properties?.ChildElements ?? Enumerable.Empty<OpenXmlElement>())
                {
                    if (child is W.SdtContentText) return WdContentControlType.wdContentControlText;
                    if (child is W.SdtContentDropDownList) return WdContentControlType.wdContentControlDropdownList;
                    if (child is W.SdtContentComboBox) return WdContentControlType.wdContentControlComboBox;
                    if (child is W.SdtContentDate) return WdContentControlType.wdContentControlDate;
                    if (child is W.SdtContentPicture) return WdContentControlType.wdContentControlPicture;
                    if (child is W14.SdtContentCheckBox) return WdContentControlType.wdContentControlCheckBox;
                    if (child is W.SdtContentGroup) return WdContentControlType.wdContentControlGroup;
                    if (child is W.SdtContentDocPartList) return WdContentControlType.wdContentControlBuildingBlockGallery;
                }
                return WdContentControlType.wdContentControlRichText;
            }
            // Setting Type always throws NotSupportedException in this stub, unlike Word, where
            // Type can be set to change the kind of content control.
            set { throw new NotSupportedException("スタンドインはコンテンツコントロールの種類を変更できません。"); }
        }

        /// <summary>
        /// ドロップダウンリスト・コンボボックスの項目 (他の種類は空)
        /// </summary>
        public ContentControlListEntries DropdownListEntries
        {
            get
            {
                var list = (OpenXmlElement)Properties?.GetFirstChild<W.SdtContentDropDownList>() ?? Properties?.GetFirstChild<W.SdtContentComboBox>();
                var items = list == null ? Enumerable.Empty<W.ListItem>() : list.Elements<W.ListItem>();
                return new SdtListEntries(items.Select(item => (ContentControlListEntry)new SdtListEntry(this, item)).ToList());
            }
        }

        /// <summary>
        /// タイトル (w:alias、無ければ null)
        /// </summary>
        public string Title
        {
            get { return Properties?.GetFirstChild<W.SdtAlias>()?.Val?.Value; }
            set
            {
                var properties = Properties ?? _element.PrependChild(new W.SdtProperties());
                properties.RemoveAllChildren<W.SdtAlias>();
                properties.PrependChild(new W.SdtAlias { Val = value });
            }
        }

        private W.SdtProperties Properties
        {
            get { return _element.SdtProperties; }
        }

        /// <summary>
        /// w:sdtContent 要素
        /// </summary>
        internal OpenXmlElement Content
        {
            get { return _element.ChildElements.First(e => e is W.SdtContentBlock || e is W.SdtContentRun || e is W.SdtContentCell); }
        }

        /// <summary>
        /// 表示されている文字列 (段落の区切りは \r)
        /// </summary>
        internal string GetText()
        {
            var paragraphs = Content.Descendants<W.Paragraph>().ToList();
            if (paragraphs.Count == 0)
            {
                return TextOf(Content);
            }
            return string.Join("\r", paragraphs.Select(TextOf));
        }

        /// <summary>
        /// 表示内容を文字列で置き換える。最初の実行の書式を引き継ぎ、ブロックは 1 段落にし、プレースホルダー表示を外す。
        /// 改行は w:br にする。
        /// </summary>
        internal void SetText(string text)
        {
            var firstParagraph = Content.Descendants<W.Paragraph>().FirstOrDefault();
            var runProperties = Content.Descendants<W.Run>().FirstOrDefault()?.RunProperties?.CloneNode(true) as W.RunProperties;
            if (Properties?.GetFirstChild<W.ShowingPlaceholder>() != null)
            {
                // プレースホルダーの書式 (灰色の文字) は Word と同様に外す
                if (runProperties?.RunStyle?.Val?.Value == "PlaceholderText")
                {
                    runProperties.RunStyle.Remove();
                }
                Properties.RemoveAllChildren<W.ShowingPlaceholder>();
            }

            var run = new W.Run();
            if (runProperties != null)
            {
                run.Append(runProperties);
            }
            var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\r', '\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    run.Append(new W.Break());
                }
                run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }

            if (_element is W.SdtRun)
            {
                Content.RemoveAllChildren();
                Content.Append(run);
                return;
            }
            // ブロック・セルは段落 1 つにする (セルは最初の w:tc の中身を置き換える)
            var container = _element is W.SdtCell ? Content.GetFirstChild<W.TableCell>() : Content;
            var paragraph = new W.Paragraph();
            if (firstParagraph?.ParagraphProperties != null)
            {
                paragraph.Append(firstParagraph.ParagraphProperties.CloneNode(true));
            }
            paragraph.Append(run);
            foreach (var child in container.ChildElements.Where(e => !(e is W.TableCellProperties)).ToList())
            {
                child.Remove();
            }
            container.Append(paragraph);
        }

        private static string TextOf(OpenXmlElement element)
        {
            return string.Concat(element.Descendants<W.Text>().Select(t => t.Text));
        }
    }

    /// <summary>
    /// コンテンツコントロールの内容の範囲
    /// </summary>
    internal class SdtRange : Range
    {
        private readonly SdtContentControl _control;

        internal SdtRange(SdtContentControl control)
        {
            _control = control;
        }

        public string Text
        {
            get { return _control.GetText(); }
            set { _control.SetText(value); }
        }

        public ContentControls ContentControls
        {
            get { return new ContentControls(_control.Content); }
        }
    }

    /// <summary>
    /// リスト項目のコレクション
    /// </summary>
    internal class SdtListEntries : ContentControlListEntries
    {
        private readonly List<ContentControlListEntry> _entries;

        internal SdtListEntries(List<ContentControlListEntry> entries)
        {
            _entries = entries;
        }

        public IEnumerator GetEnumerator()
        {
            return _entries.GetEnumerator();
        }
    }

    /// <summary>
    /// リスト項目 (w:listItem)
    /// </summary>
    internal class SdtListEntry : ContentControlListEntry
    {
        private readonly SdtContentControl _control;
        private readonly W.ListItem _item;

        internal SdtListEntry(SdtContentControl control, W.ListItem item)
        {
            _control = control;
            _item = item;
        }

        /// <summary>
        /// 表示文字列 (w:displayText、無ければ w:value)
        /// </summary>
        public string Text
        {
            get { return _item.DisplayText?.Value ?? _item.Value?.Value; }
            set { _item.DisplayText = value; }
        }

        public string Value
        {
            get { return _item.Value?.Value; }
            set { _item.Value = value; }
        }

        /// <summary>
        /// この項目を選ぶ (コントロールに表示文字列を表示する)
        /// </summary>
        public void Select()
        {
            _control.SetText(Text);
        }
    }
}
