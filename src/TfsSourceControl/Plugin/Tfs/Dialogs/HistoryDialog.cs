/*
 * Opens the version control history window for an item by reflection, using a type and constructor
 * looked up by name. The constructor finds both once and throws ArgumentException if either is
 * missing. Show then creates an instance, sets its Workspace property and shows it modally. Before
 * that, Show tries to resolve a local workspace, first from the item's path and then from the
 * process's current directory.
 */
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.VersionControl.Common;
using Microsoft.TeamFoundation.VersionControl.Controls;
using System;
using System.IO;
using System.Reflection;
namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
  internal class HistoryDialog
  {
    private Assembly _vcControlsAssembly;
    private Type _historyDialogType;
    private ConstructorInfo _historyDialogCtor;

    internal HistoryDialog()
    {
      // The type is looked up in the assembly that defines ItemAttribute, and the non-public
      // constructor must match the ten listed parameter types exactly.
      this._vcControlsAssembly = Assembly.GetAssembly(typeof (ItemAttribute));
      this._historyDialogType = this._vcControlsAssembly.GetType("Microsoft.TeamFoundation.VersionControl.Controls.DialogHistory");
      if (this._historyDialogType == null)
        throw new ArgumentException(string.Format("DialogHistory not found in {0}", this._vcControlsAssembly));
      this._historyDialogCtor = this._historyDialogType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[]
      {
        typeof (VersionControlServer),
        typeof (string),
        typeof (VersionSpec),
        typeof (int),
        typeof (RecursionType),
        typeof (VersionSpec),
        typeof (VersionSpec),
        typeof (string),
        typeof (int),
        typeof (bool?)
      }, null);
      if (this._historyDialogCtor == null)
        throw new ArgumentException(string.Format("DialogHistory ctor not found in {0}", this._historyDialogType));
    }

    internal void Show(VersionControlItem item)
    {
      // Any failure while resolving the workspace is swallowed, so the dialog still opens, with a
      // null Workspace.
      Workspace workspace = null;
      try
      {
        workspace = item.VersionControl.GetWorkspace(this.GetWorkspaceInfo(item.Path));
      }
      catch
      {
      }
      // Arguments match the parameter types above by position; the three VersionSpec slots receive
      // Latest, null and Latest.
      object instance = this._historyDialogCtor.Invoke(new object[]
      {
        item.VersionControl,
        item.Path,
        VersionSpec.Latest,
        0,
        RecursionType.None,
        null,
        VersionSpec.Latest,
        string.Empty,
        int.MaxValue,
        null
      });
      // The non-public Workspace setter is called after construction and before ShowDialog;
      // ShowDialog is found with FlattenHierarchy.
      this._historyDialogType.InvokeMember("Workspace", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, null, instance, new object[]
      {
        workspace
      });
      this._historyDialogType.InvokeMember("ShowDialog", BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, null, instance, null);
    }

    private WorkspaceInfo GetWorkspaceInfo(string fileSpec)
    {
      return this.TryGetWorkspaceFromSpecs(fileSpec) ?? this.GetCurrentWorkspace();
    }

    /// <summary>
    /// A workspace comes back only for a local path the workstation reports as mapped; server
    /// paths, unmapped paths and an InvalidPathException all give null.
    /// </summary>
    private WorkspaceInfo TryGetWorkspaceFromSpecs(string fileSpec)
    {
      try
      {
        if (!VersionControlPath.IsServerItem(fileSpec) && Workstation.Current.IsMapped(fileSpec))
          return Workstation.Current.GetLocalWorkspaceInfo(fileSpec);
      }
      catch (InvalidPathException)
      {
      }
      return null;
    }

    /// <summary>
    /// Tries, in order, the only workspace on the machine, then the workspace mapping the current
    /// directory, then the only workspace found under that directory. For example, with three local
    /// workspaces, two of them under an unmapped current directory, every step fails and the method
    /// returns null.
    /// </summary>
    private WorkspaceInfo GetCurrentWorkspace()
    {
      WorkspaceInfo[] localWorkspaceInfo = Workstation.Current.GetAllLocalWorkspaceInfo();
      if (localWorkspaceInfo.Length == 1)
        return localWorkspaceInfo[0];
      WorkspaceInfo mapping = this.TryGetWorkspaceForCurrentDirectory();
      if (mapping != null)
        return mapping;
      WorkspaceInfo[] workspaceInfoArray = Workstation.Current.GetLocalWorkspaceInfoRecursively(this.CurrentDirectory);
      if (workspaceInfoArray.Length == 1)
        return workspaceInfoArray[0];
      return null;
    }

    private WorkspaceInfo TryGetWorkspaceForCurrentDirectory()
    {
      return Workstation.Current.GetLocalWorkspaceInfo(this.CurrentDirectory);
    }

    private string CurrentDirectory
    {
      get
      {
        string path = Environment.CurrentDirectory;
        if (path.IndexOf('~') >= 0)
          path = Path.GetFullPath(path);
        return path;
      }
    }
  }
}
