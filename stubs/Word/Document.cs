// Microsoft Word の相互運用型 (Microsoft.Office.Interop.Word) のスタンドイン。
// このファイルは文書 (Document) と図形のコレクション。.docx をメモリ上の Open XML パッケージとして保持し、
// 保存・保護・保護解除を行う。このプロジェクトが呼ぶメンバーだけを持つ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using WP = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word 文書
    /// </summary>
    public class Document
    {
        // Word が既定で使う反復回数
        private const int SpinCount = 100000;

        private readonly MemoryStream _stream;
        private readonly WordprocessingDocument _package;
        private string _path;

        internal Document(Application application, string path, byte[] content)
        {
            Application = application;
            _path = path;
            _stream = new MemoryStream();
            _stream.Write(content, 0, content.Length);
            _package = WordprocessingDocument.Open(_stream, true);
            ActiveWindow = new Window(this);
        }

        public Application Application { get; }

        public Window ActiveWindow { get; }

        /// <summary>
        /// 本文のコンテンツコントロール (入れ子を含む、文書順)
        /// </summary>
        public ContentControls ContentControls
        {
            get { return new ContentControls(Body); }
        }

        /// <summary>
        /// 本文の浮動図形のコレクション (文書順)
        /// </summary>
        public Shapes Shapes
        {
            get { return new Shapes(Body); }
        }

        internal W.Body Body
        {
            get { return _package.MainDocumentPart.Document.Body; }
        }

        /// <summary>
        /// 本文の末尾 (最後のセクション設定の前) に要素を追加する
        /// </summary>
        internal void AppendToBody(OpenXmlElement element)
        {
            var sectionProperties = Body.LastChild as W.SectionProperties;
            if (sectionProperties != null)
            {
                sectionProperties.InsertBeforeSelf(element);
            }
            else
            {
                Body.Append(element);
            }
        }

        /// <summary>
        /// 指定されたパスに .docx として保存する。以降、文書はそのパスのものになる。FileName 以外の引数は使わない。
        /// </summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments,
            ref object Password, ref object AddToRecentFiles, ref object WritePassword,
            ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding,
            ref object AddBiDiMarks)
        {
            _path = (string)FileName;
            WriteFile();
        }

        /// <summary>
        /// メモリ上のパッケージを現在のパスのファイルに書き出す
        /// </summary>
        private void WriteFile()
        {
            _package.Save();
            File.WriteAllBytes(_path, _stream.ToArray());
        }

        /// <summary>
        /// 文書を閉じる。SaveChanges が wdSaveChanges のときだけ現在のパスに保存する。
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (SaveChanges is WdSaveOptions.wdSaveChanges)
            {
                WriteFile();
            }
            _package.Dispose();
            _stream.Dispose();
            Application.Documents.Items.Remove(this);
        }

        /// <summary>
        /// 文書を保護する (設定パーツに w:documentProtection を書く)。
        /// パスワードがあれば ISO/IEC 29500 の SHA-512 ハッシュとソルトを書く。
        /// </summary>
        public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
        {
            // This stub uses only Type and Password and ignores NoReset, UseIRM and
            // EnforceStyleLock, whereas Word applies those options when protecting.
            var settingsPart = _package.MainDocumentPart.DocumentSettingsPart ?? _package.MainDocumentPart.AddNewPart<DocumentSettingsPart>();
            if (settingsPart.Settings == null)
            {
                settingsPart.Settings = new W.Settings();
            }
            if (GetEnforcedProtection() != null)
            {
                throw new COMException("文書は既に保護されています。");
            }
            settingsPart.Settings.RemoveAllChildren<W.DocumentProtection>();

            var protection = new W.DocumentProtection { Edit = ToEditValue(Type), Enforcement = true };
            var password = Password as string;
            if (!string.IsNullOrEmpty(password))
            {
                var salt = new byte[16];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
                protection.AlgorithmName = "SHA-512";
                protection.HashValue = Convert.ToBase64String(HashPassword(password, salt, SpinCount));
                protection.SaltValue = Convert.ToBase64String(salt);
                protection.SpinCount = SpinCount;
            }
            // スキーマの順序どおりの位置に入れる
            settingsPart.Settings.AddChild(protection);
        }

        /// <summary>
        /// 文書の保護を解除する。保護されていないとき、またはパスワードが違うときは COMException を投げる。
        /// </summary>
        public void Unprotect(ref object Password)
        {
            var protection = GetEnforcedProtection();
            if (protection == null)
            {
                throw new COMException("文書は保護されていません。");
            }
            // This stub verifies only SHA-512 hashes. It throws NotSupportedException when a
            // w:hash value or any other algorithm name is present, unlike Word, which also
            // unprotects documents protected with those other hashes.
            if (protection.Hash != null || (protection.AlgorithmName != null && protection.AlgorithmName.Value != "SHA-512"))
            {
                throw new NotSupportedException("スタンドインは SHA-512 (ISO/IEC 29500) のパスワードハッシュのみ検証できます。");
            }
            if (protection.HashValue != null)
            {
                var salt = Convert.FromBase64String(protection.SaltValue.Value);
                var hash = HashPassword(Password as string ?? string.Empty, salt, protection.SpinCount?.Value ?? 0);
                if (Convert.ToBase64String(hash) != protection.HashValue.Value)
                {
                    throw new COMException("パスワードが正しくありません。");
                }
            }
            protection.Remove();
        }

        private W.DocumentProtection GetEnforcedProtection()
        {
            var protection = _package.MainDocumentPart.DocumentSettingsPart?.Settings?.GetFirstChild<W.DocumentProtection>();
            return protection != null && protection.Enforcement != null && protection.Enforcement.Value ? protection : null;
        }

        private static W.DocumentProtectionValues ToEditValue(WdProtectionType type)
        {
            switch (type)
            {
                case WdProtectionType.wdAllowOnlyRevisions:
                    return W.DocumentProtectionValues.TrackedChanges;
                case WdProtectionType.wdAllowOnlyComments:
                    return W.DocumentProtectionValues.Comments;
                case WdProtectionType.wdAllowOnlyFormFields:
                    return W.DocumentProtectionValues.Forms;
                case WdProtectionType.wdAllowOnlyReading:
                    return W.DocumentProtectionValues.ReadOnly;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// ISO/IEC 29500 のパスワードハッシュ: H0 = SHA-512(ソルト + UTF-16LE のパスワード)、
        /// Hn = SHA-512(Hn-1 + 4 バイトのリトルエンディアンの反復番号) を spinCount 回
        /// </summary>
        private static byte[] HashPassword(string password, byte[] salt, int spinCount)
        {
            using (var sha = SHA512.Create())
            {
                var hash = sha.ComputeHash(salt.Concat(Encoding.Unicode.GetBytes(password)).ToArray());
                var buffer = new byte[hash.Length + 4];
                for (int i = 0; i < spinCount; i++)
                {
                    Buffer.BlockCopy(hash, 0, buffer, 0, hash.Length);
                    buffer[hash.Length] = (byte)i;
                    buffer[hash.Length + 1] = (byte)(i >> 8);
                    buffer[hash.Length + 2] = (byte)(i >> 16);
                    buffer[hash.Length + 3] = (byte)(i >> 24);
                    hash = sha.ComputeHash(buffer);
                }
                return hash;
            }
        }
    }

    /// <summary>
    /// 図形のコレクション: 浮動図形 (wp:anchor の描画と、style が position:absolute の w:pict 直下の VML 図形) を文書順に並べる。
    /// 行内の図 (wp:inline) と行内の VML 図形は Word でも InlineShapes に入るので含めない。
    /// mc:AlternateContent の代替表現 (mc:Fallback) は同じ図形なので数えない。
    /// </summary>
    public class Shapes : IEnumerable
    {
        private readonly List<Shape> _shapes;

        internal Shapes(OpenXmlElement container)
        {
            _shapes = container.Descendants()
                .Where(e => IsFloating(e) && !e.Ancestors<AlternateContentFallback>().Any())
                .Select(e => (Shape)new FloatingShape(e))
                .ToList();
        }

        private static bool IsFloating(OpenXmlElement element)
        {
            if (element is WP.Anchor)
            {
                return true;
            }
            // v:shapetype は図形の型の定義で、図形ではない
            if (!(element.Parent is W.Picture) || element.NamespaceUri != "urn:schemas-microsoft-com:vml" || element is V.Shapetype)
            {
                return false;
            }
            var style = element.GetAttributes().FirstOrDefault(a => a.LocalName == "style" && a.NamespaceUri == string.Empty).Value;
            return style != null && Regex.IsMatch(style, @"(^|;)\s*position\s*:\s*absolute", RegexOptions.IgnoreCase);
        }

        public IEnumerator GetEnumerator()
        {
            return _shapes.GetEnumerator();
        }
    }

    /// <summary>
    /// 図形
    /// </summary>
    public interface Shape
    {
    }

    /// <summary>
    /// 浮動図形 1 つ (wp:anchor または VML の図形要素)
    /// </summary>
    internal class FloatingShape : Shape
    {
        internal FloatingShape(OpenXmlElement element)
        {
            Element = element;
        }

        internal OpenXmlElement Element { get; }
    }
}
