using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;  
using System.Runtime.InteropServices.ComTypes;  

namespace Microsoft.Office.Interop.Word
{
	//
	// Summary:
	//     Represents a content control in the Words document.
    [TypeIdentifier()]
	[Guid("EE95AFE3-3026-4172-B078-0E79DAB5CC3D")]
	[ComImport()]
	public interface ContentControl
	{
		//
		// Summary:
		//     Gets the range of content of the ContentControl.
		Range Range
		{
			// Range is the control's content; writing its Text replaces what the control shows.
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		//
		// Summary:
		//     Gets or sets the type of content control.
		WdContentControlType Type { [DispId(5)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [DispId(5)] [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

		//
		// Summary:
		//     Gets the collection of entries for the combo box and drop-down list content
		//     control.
		ContentControlListEntries DropdownListEntries
		{
			// Only combo box and drop-down list controls are enumerated through this collection
			// when filling values.
			[DispId(9)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		//
		// Summary:
		//     Gets the title of the rich text box content control that appears with it's
		//     placeholder text.
		//
		// Returns:
		//     Returns the title of the object as ``System.String``.
		string Title { [DispId(12)][return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]get; [DispId(12)][param: In][param: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]set; }
	}
}
