/*
 * Exports the Unicode file-system plugin functions that Total Commander calls and turns their raw
 * pointers into strings and structures for the plugin object. FsInitW must come first: it stores
 * the plugin number and callbacks and creates the plugin that the other entry points, apart from
 * FsFindClose and FsGetDefRootName, rely on. A listing runs FsFindFirstW, then FsFindNextW until
 * it returns false, then FsFindClose, and the enumerator travels between them inside a GCHandle.
 * Every forwarding call goes through Call, which turns an exception into that function's failure
 * value and logs its message.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Text;
using RGiesecke.DllExport;
using TfsSourceControl.Plugin.Tfs;
using TotalCommander.Plugin.Utils;

namespace TotalCommander.Plugin.Wfx
{
    /// <summary>
    /// Total Commander's log callback; Call passes it the plugin number, a message type and a
    /// pointer to a UTF-16 message.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void LogCallback(int pluginNumber, int messageType, IntPtr logString);

    /// <summary>
    /// Total Commander's request callback, kept by FsInitW; its text arguments arrive as raw
    /// pointers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate bool RequestCallback(int pluginNumber, int requestType, IntPtr customTitle, IntPtr customText,
                                         IntPtr returnedText, int maxLen);

    /// <summary>
    /// The functions that Total Commander calls in a file-system plugin (Unicode forms). Each passes
    /// the call to the SourceControlPlugin that FsInitW creates.
    /// </summary>
    public static class FsEntryPoints
    {
        /// <summary>
        /// Message type that Call passes to the log callback for each exception it does not ignore.
        /// </summary>
        private const int MSGTYPE_IMPORTANTERROR = 6;

        /// <summary>
        /// Set by FsInitW and read by every entry point that forwards a call, so FsInitW must have
        /// run first.
        /// </summary>
        private static TotalCommanderWfxPlugin _plugin;
        /// <summary>
        /// The number Total Commander gave in FsInitW, passed back with each log message.
        /// </summary>
        private static int _pluginNumber;
        // The callbacks are kept so that the delegates stay alive as long as the plugin (the
        // progress callback through the plugin's Progress).
        private static LogCallback _log;
        private static RequestCallback _request;

        /// <summary>
        /// Matches the Unicode WIN32_FIND_DATA layout field by field, so Marshal.StructureToPtr can
        /// write it straight into Total Commander's buffer; field order and sizes must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct Win32FindData
        {
            public int FileAttributes;
            public FILETIME CreationTime;
            public FILETIME LastAccessTime;
            public FILETIME LastWriteTime;
            public int FileSizeHigh;
            public int FileSizeLow;
            public int Reserved0;
            public int Reserved1;
            /// <summary>
            /// 260 characters is the Windows MAX_PATH size of this field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;
            /// <summary>
            /// Room for an 8.3 short name; WriteFindData never sets it, so it goes out empty.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string AlternateFileName;
        }

        [DllExport("FsInitW", CallingConvention = CallingConvention.StdCall)]
        public static int FsInitW(int pluginNr, ProgressCallback progressProcW, LogCallback logProcW,
                                  RequestCallback requestProcW)
        {
            _pluginNumber = pluginNr;
            _log = logProcW;
            _request = requestProcW;
            // Progress pairs the progress callback with the plugin number; FileGet hands it on to
            // each item's Download.
            _plugin = new SourceControlPlugin {Progress = new Progress(pluginNr, progressProcW)};
            return 0;
        }

        [DllExport("FsFindFirstW", CallingConvention = CallingConvention.StdCall)]
        public static IntPtr FsFindFirstW(IntPtr path, IntPtr findData)
        {
            return Call(() =>
            {
                IEnumerator enumerator;
                // The plugin fills the enumerator and returns the first entry, or
                // FindData.NoMoreFiles when the folder has no entries.
                FindData data = _plugin.FindFirst(Win32.GetString(path), out enumerator);
                // Compared by reference: only the shared NoMoreFiles instance ends a listing, not
                // a FindData that merely looks equal.
                if (data == FindData.NoMoreFiles)
                {
                    // An invalid handle with ERROR_NO_MORE_FILES marks an empty folder rather than
                    // a failure; no GCHandle is made here, so there is nothing to free.
                    Win32.SetLastError(Win32.ERROR_NO_MORE_FILES);
                    return Win32.INVALID_HANDLE;
                }
                WriteFindData(data, findData);
                // A normal GCHandle keeps the enumerator reachable while Total Commander holds
                // only the integer handle; FsFindNextW reads it back and FsFindClose frees it.
                return GCHandle.ToIntPtr(GCHandle.Alloc(enumerator));
            }, Win32.INVALID_HANDLE);
        }

        [DllExport("FsFindNextW", CallingConvention = CallingConvention.StdCall)]
        public static bool FsFindNextW(IntPtr handle, IntPtr findData)
        {
            return Call(() =>
            {
                // Recovers the enumerator stored by FsFindFirstW; the handle stays allocated until
                // FsFindClose.
                var enumerator = (IEnumerator) GCHandle.FromIntPtr(handle).Target;
                FindData data = _plugin.FindNext(enumerator);
                if (data == FindData.NoMoreFiles)
                {
                    // False ends the listing; the handle stays valid until FsFindClose.
                    return false;
                }
                WriteFindData(data, findData);
                return true;
            }, false);
        }

        [DllExport("FsFindClose", CallingConvention = CallingConvention.StdCall)]
        public static int FsFindClose(IntPtr handle)
        {
            // Releases the GCHandle from FsFindFirstW so the enumerator can be collected; this
            // runs outside Call, so an exception here is not logged.
            GCHandle.FromIntPtr(handle).Free();
            return 0;
        }

        [DllExport("FsGetFileW", CallingConvention = CallingConvention.StdCall)]
        public static int FsGetFileW(IntPtr remoteName, IntPtr localName, int copyFlags, IntPtr remoteInfo)
        {
            // Any exception reports ReadError.
            return (int) Call(() =>
            {
                // Read first because the plugin may change the local name through ref; it is
                // written back into Total Commander's buffer after the call.
                string local = Win32.GetString(localName);
                // Copies Total Commander's remote-file information into a managed
                // RemoteInfoStruct.
                var ri = (RemoteInfoStruct) Marshal.PtrToStructure(remoteInfo, typeof (RemoteInfoStruct));
                FileOperationResult result = _plugin.FileGet(Win32.GetString(remoteName), ref local,
                                                             (CopyFlags) copyFlags, new RemoteInfo(ri));
                Win32.SetString(localName, local);
                return result;
            }, FileOperationResult.ReadError);
        }

        [DllExport("FsExecuteFileW", CallingConvention = CallingConvention.StdCall)]
        public static int FsExecuteFileW(IntPtr mainWin, IntPtr remoteName, IntPtr verb)
        {
            return (int) Call(() =>
            {
                var window = new TotalCommanderWindow(mainWin);
                string name = Win32.GetString(remoteName);
                string command = Win32.GetString(verb);
                ExecuteResult result = ExecuteResult.Error;
                // Verbs are matched exactly and case-sensitively; any verb other than "open",
                // "properties" or one starting with "quote " leaves Error as the result.
                if (command == "open")
                {
                    result = _plugin.ExecuteOpen(window, ref name);
                }
                else if (command == "properties")
                {
                    result = _plugin.ExecuteProperties(window, ref name);
                }
                else if (command.StartsWith("quote "))
                {
                    // Substring(6) drops the six characters of "quote ", so "quote cd Src" passes
                    // "cd Src".
                    result = _plugin.ExecuteCommand(window, ref name, command.Substring(6));
                }
                // The name is written back even when unchanged, since each handler takes it by
                // ref.
                Win32.SetString(remoteName, name);
                return result;
            }, ExecuteResult.Error);
        }

        [DllExport("FsExtractCustomIconW", CallingConvention = CallingConvention.StdCall)]
        public static int FsExtractCustomIconW(IntPtr remoteName, int extractFlags, IntPtr theIcon)
        {
            return (int) Call(() =>
            {
                Icon icon;
                string name = Win32.GetString(remoteName);
                CustomIconResult result = _plugin.GetCustomIcon(ref name, (CustomIconFlags) extractFlags, out icon);
                // Only an extracted icon's handle is written to theIcon; with UseDefault the
                // pointer is left untouched.
                if (result == CustomIconResult.Extracted)
                {
                    Marshal.WriteIntPtr(theIcon, icon.Handle);
                }
                Win32.SetString(remoteName, name);
                return result;
            }, CustomIconResult.UseDefault);
        }

        [DllExport("FsGetDefRootName", CallingConvention = CallingConvention.StdCall)]
        public static void FsGetDefRootName(IntPtr defRootName, int maxLen)
        {
            // Total Commander may ask for the name before FsInitW.
            Win32.SetString(defRootName, new SourceControlPlugin().PluginName, maxLen, Encoding.Default);
        }

        private static void WriteFindData(FindData data, IntPtr findData)
        {
            // Creation and last-access times stay zero; only attributes, last write time, size and
            // name are filled, and the 64-bit size goes into the two 32-bit size fields through
            // LongUtil.
            var findDataW = new Win32FindData
                                {
                                    FileAttributes = (int) data.Attributes,
                                    LastWriteTime = DateTimeUtil.ToFileTime(data.LastWriteTime),
                                    FileSizeHigh = LongUtil.High(data.FileSize),
                                    FileSizeLow = LongUtil.Low(data.FileSize),
                                    FileName = data.FileName
                                };
            // fDeleteOld is false because the target buffer belongs to Total Commander and holds
            // no earlier marshalled data to free.
            Marshal.StructureToPtr(findDataW, findData, false);
        }

        /// <summary>
        /// Runs one call of Total Commander. An exception gives the failure value, and its message
        /// goes to Total Commander's log unless the plugin ignores it.
        /// </summary>
        private static T Call<T>(Func<T> call, T failure)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                if (!_plugin.IsIgnored(ex))
                {
                    // The UTF-16 copy lives only for the log call and is freed right after, so the
                    // callback must copy the text if it keeps it.
                    IntPtr message = Marshal.StringToHGlobalUni(ex.Message);
                    _log(_pluginNumber, MSGTYPE_IMPORTANTERROR, message);
                    Marshal.FreeHGlobal(message);
                }
                // Also returned for ignored exceptions, which only skip the log.
                return failure;
            }
        }
    }
}
