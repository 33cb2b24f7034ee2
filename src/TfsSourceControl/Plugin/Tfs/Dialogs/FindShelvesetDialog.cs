/*
 * Opens the version-control library's shelveset search dialog for one VersionControlServer; Show
 * takes no path, blocks until the modal dialog closes and then disposes it.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.VersionControl.Controls;
using System.Windows.Forms;
namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
  internal class FindShelvesetDialog
  {
    private VersionControlServer _versionControl;

    internal FindShelvesetDialog(VersionControlServer versionControl)
    {
      this._versionControl = versionControl;
    }

    internal void Show(IWin32Window owner)
    {
      using (DialogFindShelveset dialog = new DialogFindShelveset(this._versionControl))
        dialog.ShowDialog(owner);
    }
  }
}
