using System;
using System.Collections;
using System.Drawing;

namespace TotalCommander.Plugin.Wfx
{
    /// <summary>
    /// A file-system plugin as Total Commander sees it. FsEntryPoints passes each call of Total
    /// Commander to one instance.
    /// </summary>
    public abstract class TotalCommanderWfxPlugin
    {
        /// <summary>
        /// Set by FsInitW; downloads report through it.
        /// </summary>
        protected internal Progress Progress { get; internal set; }

        public abstract string PluginName { get; }

        public abstract FindData FindFirst(string path, out IEnumerator enumerator);

        public abstract FindData FindNext(IEnumerator enumerator);

        public abstract FileOperationResult FileGet(string remoteName, ref string localName, CopyFlags copyFlags,
                                                    RemoteInfo ri);

        public abstract CustomIconResult GetCustomIcon(ref string remoteName, CustomIconFlags extractIconFlag,
                                                       out Icon icon);

        public abstract ExecuteResult ExecuteOpen(TotalCommanderWindow window, ref string remoteName);

        public abstract ExecuteResult ExecuteProperties(TotalCommanderWindow window, ref string remoteName);

        public abstract ExecuteResult ExecuteCommand(TotalCommanderWindow window, ref string remoteName, string command);

        /// <summary>
        /// True for an exception that is not reported to Total Commander's log.
        /// </summary>
        protected abstract bool IgnoreException(Exception ex);

        internal bool IsIgnored(Exception ex)
        {
            return IgnoreException(ex);
        }
    }
}
