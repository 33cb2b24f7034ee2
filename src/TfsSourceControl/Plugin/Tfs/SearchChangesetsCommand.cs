/*
 * A collection-level entry that, when opened, shows the changeset search dialog for the
 * collection's version-control server with "$/" as path, and reports OK so Total Commander does
 * not fetch or open anything itself.
 */
using System.Windows.Forms;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// The "Search changesets" entry of a collection.
    /// </summary>
    class SearchChangesetsCommand : BaseFileListItem
    {
        TfsCollection _collection;

        public SearchChangesetsCommand(TfsCollection collection)
        {
            _collection = collection;
        }

        public override string Name
        {
            get { return "Search changesets"; }
        }

        public override ExecuteResult Execute(IWin32Window parentWindow)
        {
            // Blocks until the modal dialog is closed.
            new FindChangesetDialog(_collection.VersionControlServer).Show(parentWindow, "$/");
            return ExecuteResult.OK;
        }
    }
}
