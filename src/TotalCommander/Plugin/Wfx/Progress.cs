/*
 * Passes copy progress from plugin code to Total Commander's native progress callback. One
 * Progress keeps the plugin number and callback it was built with. SetProgress copies both names
 * into unmanaged UTF-16 buffers, makes the call, and frees the buffers before returning.
 */
using System;
using System.Runtime.InteropServices;

namespace TotalCommander.Plugin.Wfx
{
    /// <summary>
    /// Total Commander calls with the stdcall convention, so the delegate must declare it or the
    /// native stack is left unbalanced on x86.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int ProgressCallback(int pluginNumber, IntPtr sourceName, IntPtr targetName, int percentDone);

    public class Progress
    {
        private readonly int _pluginNumber;
        private readonly ProgressCallback _progress;

        internal Progress(int pluginNumber, ProgressCallback progress)
        {
            _pluginNumber = pluginNumber;
            _progress = progress;
        }

        /// <summary>
        /// Reports the copy of source to target; true when the user has aborted it.
        /// </summary>
        public bool SetProgress(string source, string target, int percentDone)
        {
            // StringToHGlobalUni makes null-terminated wide copies for native code to read, and a
            // null string gives IntPtr.Zero.
            IntPtr sourcePtr = Marshal.StringToHGlobalUni(source);
            IntPtr targetPtr = Marshal.StringToHGlobalUni(target);
            try
            {
                return _progress(_pluginNumber, sourcePtr, targetPtr, percentDone) != 0;
            }
            finally
            {
                // Both buffers are freed even when the callback throws, so the callback must not
                // keep the pointers past the call.
                Marshal.FreeHGlobal(sourcePtr);
                Marshal.FreeHGlobal(targetPtr);
            }
        }
    }
}
