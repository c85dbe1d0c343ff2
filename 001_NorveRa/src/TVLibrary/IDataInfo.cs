using System;
using System.Runtime.InteropServices;

namespace NorveRa.TVLibrary
{
    /// <summary>
    /// The byte counter of the NormelorSink filter.
    /// </summary>
    [ComImport,
     Guid("B1D7E5C4-58A2-4F0B-9C3D-7E16A4F2C903"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataInfo
    {
        /// <summary>
        /// Gives the bytes that arrived since the previous call and starts counting again from 0.
        /// </summary>
        [PreserveSig]
        int ResetDataProcessed(ref Int64 bytes);
    }
}
