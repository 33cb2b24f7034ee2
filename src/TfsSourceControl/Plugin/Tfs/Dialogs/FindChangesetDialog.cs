/*
 * Opens the version-control library's changeset search dialog for one VersionControlServer and
 * passes path on to it; Show blocks until the modal dialog closes and then disposes it.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.VersionControl.Controls;
using System.Windows.Forms;
namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
  internal class FindChangesetDialog
  {
    private VersionControlServer _versionControl;

    internal FindChangesetDialog(VersionControlServer versionControl)
    {
      this._versionControl = versionControl;
    }

    internal void Show(IWin32Window owner, string path)
    {
      using (DialogFindChangeset dialog = new DialogFindChangeset(this._versionControl, path))
        dialog.ShowDialog(owner);
    }
  }
}
