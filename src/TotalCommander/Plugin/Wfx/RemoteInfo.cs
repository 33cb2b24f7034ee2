/*
 * Turns the native record Total Commander passes before a download into managed values. The two
 * 32-bit size halves become one long, the FILETIME becomes a nullable DateTime, and the attribute
 * bits become FileAttributes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using TotalCommander.Plugin.Utils;

namespace TotalCommander.Plugin.Wfx
{
    /// <summary>
    /// Sequential layout keeps this field order, so the struct matches the native record when it is
    /// marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RemoteInfoStruct
    {
        public int SizeLow;
        public int SizeHigh;
        public FILETIME LastWriteTime;
        public int Attributes;
    }

    /// <summary>
    /// What Total Commander knows of a remote file before it is copied.
    /// </summary>
    public class RemoteInfo
    {
        internal RemoteInfo(RemoteInfoStruct ri)
        {
            // MakeLong is given the high half first.
            Size = LongUtil.MakeLong(ri.SizeHigh, ri.SizeLow);
            LastWriteTime = DateTimeUtil.FromFileTime(ri.LastWriteTime);
            Attributes = (FileAttributes) ri.Attributes;
        }

        public long Size { get; private set; }

        public DateTime? LastWriteTime { get; private set; }

        public FileAttributes Attributes { get; private set; }
    }
}
