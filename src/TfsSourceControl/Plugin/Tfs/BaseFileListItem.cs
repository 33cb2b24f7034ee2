/*
 * Gives list entries their default behaviour, so each subclass overrides only what differs: a
 * plain file named by Name with no attributes, size or date, no custom icon, downloads not
 * supported, opening left to Total Commander, and properties and commands doing nothing while
 * still reporting success.
 */
using System.Drawing;
using System.Windows.Forms;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    abstract class BaseFileListItem : IFileListItem
    {
        public abstract string Name { get; }

        /// <summary>
        /// Attributes, size and date keep their defaults, so the entry shows as a plain file;
        /// folder-like items override this.
        /// </summary>
        public virtual FindData GetFindData()
        {
            return new FindData {FileName = Name};
        }

        public virtual Icon GetCustomIcon()
        {
            return null;
        }

        public virtual FileOperationResult Download(string remotePath, string localPath, Progress progress)
        {
            return FileOperationResult.NotSupported;
        }

        public virtual ExecuteResult Execute(IWin32Window parentWindow)
        {
            // Total Commander fetches the file and opens it itself.
            return ExecuteResult.YourSelf;
        }

        public virtual ExecuteResult ShowProperties(IWin32Window parentWindow)
        {
            return ExecuteResult.OK;
        }

        public virtual ExecuteResult ExecuteCommand(IWin32Window parentWindow, string command)
        {
            return ExecuteResult.OK;
        }
    }
}
