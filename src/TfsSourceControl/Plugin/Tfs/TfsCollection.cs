/*
 * Represents one project collection as a read-only folder entry and serves the version-control
 * lookups for paths inside it. Every lookup asks the collection for its VersionControlServer
 * service and wraps each returned server item in a VersionControlItem. Showing properties
 * authenticates the connection before the connection dialog opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// One project collection of a server, listed as a folder named by the last segment of its URI.
    /// </summary>
    class TfsCollection : BaseFileListItem
    {
        TfsTeamProjectCollection _collection;

        public TfsCollection(Uri url, ICredentialsProvider credentialsProvider)
        {
            _collection = new TfsTeamProjectCollection(url, credentialsProvider);
        }

        public VersionControlServer VersionControlServer
        {
            get { return _collection.GetService<VersionControlServer>(); }
        }

        public override string Name
        {
            // The last URI segment with its trailing slash dropped and escapes undone: for a URI
            // ending in /tfs/Default%20Coll/ the segment is "Default%20Coll/", which gives
            // "Default Coll".
            get { return Uri.UnescapeDataString(_collection.Uri.Segments.Last().TrimEnd(new[] {'/'})); }
        }

        /// <summary>
        /// The folder at path first, then its children.
        /// </summary>
        public IEnumerable<VersionControlItem> GetVersionControlItems(string path)
        {
            // GetItems runs at once, but the Select is lazy, so each enumeration of the result
            // wraps the same fetched items anew.
            return VersionControlServer.GetItems(path, RecursionType.OneLevel).Items
                                       .Select(item => new VersionControlItem(item));
        }

        public VersionControlItem GetVersionControlItem(string path)
        {
            return new VersionControlItem(VersionControlServer.GetItem(path));
        }

        public override FindData GetFindData()
        {
            // ReadOnly plus Directory makes Total Commander show the collection as a folder that
            // can be entered.
            return new FindData
            {
                FileName = Name,
                Attributes = FileAttributes.ReadOnly | FileAttributes.Directory
            };
        }

        public override ExecuteResult ShowProperties(IWin32Window parentWindow)
        {
            // Connects first, as the server's properties do.
            _collection.EnsureAuthenticated();
            var dlg = new ConnectionPropertiesDialog2012(_collection, Resources.Disk);
            dlg.ShowDialog(parentWindow);
            return ExecuteResult.OK;
        }
    }
}
