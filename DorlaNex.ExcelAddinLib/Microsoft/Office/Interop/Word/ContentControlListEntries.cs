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
	//     Represents a collection of entries for combo boxes and drop-down lists.
    [DefaultMember("Item")]
    [TypeIdentifier()]
    [Guid("54F46DC4-F6A6-48CC-BD66-46C1DDEADD22")]
	[ComImport()]
    public interface ContentControlListEntries : System.Collections.IEnumerable
	{
		//
		// Summary:
		//     Gets an enumeration object.
		//
		// Returns:
		//     Returns an enumeration object to access the entries in the specified collection.
        [DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		new System.Collections.IEnumerator GetEnumerator();
	}
}
