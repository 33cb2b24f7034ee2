/*
 * A collection-level entry that, when opened, shows the shelveset search dialog for the
 * collection's version-control server and reports OK, so Total Commander does not fetch or open
 * anything itself.
 */
using System.Windows.Forms;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// The "Search shelvesets" entry of a collection.
    /// </summary>
    class SearchShelvesetsCommand : BaseFileListItem
    {
        TfsCollection _collection;

        public SearchShelvesetsCommand(TfsCollection collection)
        {
            _collection = collection;
        }

        public override string Name
        {
            get { return "Search shelvesets"; }
        }

        public override ExecuteResult Execute(IWin32Window parentWindow)
        {
            // No path is passed; the shelveset search is not tied to a folder.
            new FindShelvesetDialog(_collection.VersionControlServer).Show(parentWindow);
            return ExecuteResult.OK;
        }
    }
}
