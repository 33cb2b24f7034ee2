using System.Drawing;
using System.Windows.Forms;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// An entry of a panel listing: a server, a collection, a version-control item or a command.
    /// </summary>
    interface IFileListItem
    {
        string Name { get; }

        FindData GetFindData();

        Icon GetCustomIcon();

        FileOperationResult Download(string remotePath, string localPath, Progress progress);

        ExecuteResult Execute(IWin32Window parentWindow);

        ExecuteResult ShowProperties(IWin32Window parentWindow);

        ExecuteResult ExecuteCommand(IWin32Window parentWindow, string command);
    }
}
