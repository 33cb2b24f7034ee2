using System;
using System.Windows.Forms;

namespace TotalCommander.Plugin.Wfx
{
    /// <summary>
    /// Total Commander's main window, as the parent of the plugin's dialogs.
    /// </summary>
    public class TotalCommanderWindow : IWin32Window
    {
        public TotalCommanderWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
