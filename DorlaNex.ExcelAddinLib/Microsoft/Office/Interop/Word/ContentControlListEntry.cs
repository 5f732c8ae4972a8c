using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;  
using System.Runtime.InteropServices.ComTypes;  

namespace Microsoft.Office.Interop.Word
{
	//
	// Summary:
	//     Represents a single entry to a combo box or drop-down list.
    [TypeIdentifier()]
	[Guid("0C6FA8CA-E65F-4FC7-AB8F-20729EECBB14")]
	[DefaultMember("Text")]
	[ComImport()]
	public interface ContentControlListEntry
	{
		//
		// Summary:
		//     Returns or sets the text displayed in the content control list entry.
		//
		// Returns:
		//     Returns the text that's visible in the control as a ``System.String``.
		string Text { [return: MarshalAs(UnmanagedType.BStr)][DispId(0)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]get; [DispId(0)][param: In][param: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]set; }

		//
		// Summary:
		//     Returns or sets the value of the content control list entry.
		//
		// Returns:
		//     Returns the value of the entry as a ``System.String``.
		string Value { [return: MarshalAs(UnmanagedType.BStr)][DispId(1)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]get; [DispId(1)][param: In][param: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]set; }

		//
		// Summary:
		//     This function selects the contents of the object.
		[DispId(109)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Select();
	}
}
