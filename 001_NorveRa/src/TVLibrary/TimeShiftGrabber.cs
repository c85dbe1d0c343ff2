/*
 * COM bindings for a native component. One interface takes a registered parser, whose
 * ReceivePacket accepts a byte buffer and its length. Another gets and sets preallocation size and
 * growth as 64-bit values.
 */
using System;
using System.Runtime.InteropServices;
using DirectShowLib;
using DirectShowLib.BDA;
using MelvaTec;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using NorveRa.MPEG2SI;




namespace NorveRa.TVLibrary
{
    /// <summary>
    /// InterfaceIsIUnknown binds by vtable slot, so method order and the Guid must match the native
    /// declaration.
    /// </summary>
    [ComVisible(true), ComImport, 
     Guid("95CA4A0F-7C8D-4f84-8E5D-EC75D4147021"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INormelorPsiParserSource
    {

        [PreserveSig]
        void RegisterParser(INormelorPsiParser parser);
    }

    [ComVisible(true), ComImport, 
     Guid("077BA89A-2507-4eab-A59B-37CAE3AD2441"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INormelorPsiParser
    {
        /// <summary>
        /// SizeParamIndex=1 makes the marshaller size the array from length.
        /// </summary>
        [PreserveSig]
        void ReceivePacket([MarshalAs(UnmanagedType.LPArray,SizeParamIndex=1)] Byte[] data,Int32 length);
    }

    // The INormelorDump interface.
    [ComImport, 
    Guid("484CC9B3-B027-43c0-9241-5D19029F0BD3"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INormelorDump
    {

        /// <summary>
        /// With PreserveSig, failures come back as the int HRESULT instead of exceptions, so
        /// callers must check it.
        /// </summary>
        [PreserveSig]
        int get_PreAllocateSize(ref Int64 size);

        [PreserveSig]
        int set_PreAllocateSize(Int64 size);

        [PreserveSig]
        int get_PreAllocateGrowth(ref Int64 size);

        [PreserveSig]
        int set_PreAllocateGrowth(Int64 size);
    }
}
