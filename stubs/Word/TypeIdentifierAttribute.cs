// Microsoft Word の相互運用型 (Microsoft.Office.Interop.Word) のスタンドイン。
// DorlaNex.ExcelAddinLib/Microsoft の宣言 ([TypeIdentifier] 付き) をこのアセンブリに取り込むための属性。
using System;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// DorlaNex.ExcelAddinLib/Microsoft の宣言の [TypeIdentifier] は同じ名前空間のこの属性に解決される。
    /// System.Runtime.InteropServices.TypeIdentifierAttribute のままだと、C# コンパイラは参照先アセンブリの
    /// その型を埋め込み相互運用型 (NoPIA のローカル型) とみなして参照元から見えなくするため、
    /// 同名の別の属性に差し替えて、このスタンドインを参照するプロジェクトから型を使えるようにする。
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
        }
    }
}
