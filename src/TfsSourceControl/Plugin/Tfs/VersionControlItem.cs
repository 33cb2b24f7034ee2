/*
 * Wraps a server Item as an entry in the plugin's file list. It turns the item's server path,
 * type, size and check-in date into find data and downloads its content to a local file. It also
 * opens the properties, changeset, shelveset or history dialog for the item.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using System;
using System.IO;
using System.Windows.Forms;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
  internal class VersionControlItem : BaseFileListItem
  {
    private Item _vcItem;

    public override string Name
    {
      get
      {
        // Takes the text after the last '/': "$/Proj/src/a.cs" gives "a.cs". A path with no '/'
        // gives LastIndexOf -1, so the whole string is kept.
        return this._vcItem.ServerItem.Substring(this._vcItem.ServerItem.LastIndexOf("/") + 1);
      }
    }

    public long Size
    {
      get
      {
        return this._vcItem.ContentLength;
      }
    }

    public string Path
    {
      get
      {
        return this._vcItem.ServerItem;
      }
    }

    public DateTime CheckinDate
    {
      get
      {
        return this._vcItem.CheckinDate;
      }
    }

    public Uri ArtifactUri
    {
      get
      {
        return this._vcItem.ArtifactUri;
      }
    }

    public int ChangesetId
    {
      get
      {
        return this._vcItem.ChangesetId;
      }
    }

    public VersionControlServer VersionControl
    {
      get
      {
        return this._vcItem.VersionControlServer;
      }
    }

    internal VersionControlItem(Item vcItem)
    {
      this._vcItem = vcItem;
    }

    public override FindData GetFindData()
    {
      // Folders map to FileAttributes.Directory and everything else to Normal; size and last-write
      // time come from ContentLength and CheckinDate.
      return new FindData()
      {
        FileName = this.Name,
        Attributes = (this._vcItem.ItemType == ItemType.Folder ? FileAttributes.Directory : FileAttributes.Normal),
        FileSize = this.Size,
        LastWriteTime = this.CheckinDate
      };
    }

    public override ExecuteResult ShowProperties(IWin32Window parentWindow)
    {
      new ItemPropertiesDialog(this).ShowDialog(parentWindow);
      return ExecuteResult.OK;
    }

    public override FileOperationResult Download(string remotePath, string localPath, Progress progress)
    {
      // Progress is reported only as 0 before and 100 after the single DownloadFile call, with no
      // steps in between.
      progress.SetProgress(remotePath, localPath, 0);
      this._vcItem.DownloadFile(localPath);
      progress.SetProgress(remotePath, localPath, 100);
      return FileOperationResult.OK;
    }

    public override ExecuteResult ExecuteCommand(IWin32Window parentWindow, string command)
    {
      // Each single-letter command opens one dialog; any other command does nothing, and OK is
      // returned in every case.
      switch (command)
      {
        case "c":
          new FindChangesetDialog(this._vcItem.VersionControlServer).Show(parentWindow, this.Path);
          break;
        case "s":
          new FindShelvesetDialog(this._vcItem.VersionControlServer).Show(parentWindow);
          break;
        case "h":
          new HistoryDialog().Show(this);
          break;
      }
      return ExecuteResult.OK;
    }
  }
}
