/*
 * Declares the part of Word's object model that the report generator uses to read and write
 * content controls: a Range interface exposing its text and its content controls, and the enum of
 * control kinds that ContentControl.Type returns and SetContentControlValue switches on.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;  
using System.Runtime.InteropServices.ComTypes;  

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Through TypeIdentifier and the matching GUID, the runtime treats this interface as
    /// equivalent to Word's own Range, so Range objects handed back by Word can be used through it.
    /// </summary>
    [TypeIdentifier()]
    [ComImport()]
    [DefaultMember("Text")]
    [Guid("0002095E-0000-0000-C000-000000000046")]
    public interface Range
    {
        // Properties:
        string Text { 
            [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set; 
        }

        ContentControls ContentControls { [return: MarshalAs(UnmanagedType.Interface)] [DispId(424)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }

    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdContentControlType")]
    [Guid("D837E0A6-EB0E-3F7F-B8BE-9C0F05401CCD")]
    public enum WdContentControlType
    {
        wdContentControlRichText = 0,
        wdContentControlText = 1,
        wdContentControlPicture = 2,
        wdContentControlComboBox = 3,
        wdContentControlDropdownList = 4,
        wdContentControlBuildingBlockGallery = 5,
        wdContentControlDate = 6,
        wdContentControlGroup = 7,
        wdContentControlCheckBox = 8
    }
}
