/*
 * Serves a Total Commander file-system plugin as a virtual tree of server, collection and
 * version-control path. The root lists the registered servers plus an add-server entry. A server
 * lists its collections. Deeper folders list version-control items under $/. FindFirst builds each
 * listing and caches its entries that are not VersionControlItem, keyed by full path. Later calls
 * (download, icon, open, properties, command) resolve a path through that cache first and
 * otherwise ask the collection for the item. The server list loads lazily and is dropped when the
 * add-server entry reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin;
using TotalCommander.Plugin.Utils;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    public class SourceControlPlugin : TotalCommanderWfxPlugin
    {
        /// <summary>
        /// Null means the list is read again from the registry on next access.
        /// </summary>
        private IDictionary<String, ConfigurationServer> _tfsServers;
        /// <summary>
        /// Holds only the latest FindFirst listing, keyed as parent path, backslash, item name.
        /// </summary>
        private IDictionary<string, IFileListItem> _fileListItems = new Dictionary<string, IFileListItem>();

        private IDictionary<String, ConfigurationServer> TfsServers
        {
            get
            {
                if (_tfsServers == null)
                {
                    _tfsServers = TfsServerRegistry.GetTfsServers();
                }
                return _tfsServers;
            }
        }

        public override string PluginName
        {
            get { return "TFS Version Control"; }
        }

        public override FindData FindFirst(string path, out IEnumerator enumerator)
        {
            enumerator = null;
            IEnumerable<IFileListItem> items;
            if (path == @"\") //من تشغيل متصفح TFS
            {
                // Union also drops duplicates by default equality.
                items = TfsServers.Values
                                  .Cast<IFileListItem>()
                                  .Union(new[] {new AddServerCommand(OnServerListChanged)});
            }
            else
            {
                //حذف الشرطة المائلة الخلفية الزائدة
                string trimmedPath = path.TrimStart(new[] {'\\'});
                //path: server \ collection \ project
                String[] parts = trimmedPath.Split(new[] {'\\'});
                // Throws KeyNotFoundException when the first segment names no known server host.
                ConfigurationServer tfsServer = GetTfsServer(parts[0]);
                if (parts.Length == 1)
                {
                    items = tfsServer.GetCollections().Values.Cast<IFileListItem>();
                }
                else
                {
                    TfsCollection collection = GetTfsCollection(tfsServer, parts[1]);
                    items = collection.GetVersionControlItems(GetVersionControlPath(parts)) //الحصول على قائمة بالمجلدات الفرعية
                                      .Skip(1) //تخطي العنصر الأول (كون العنصر الأول هو مسار المجلد المحدد)
                                      .Cast<IFileListItem>();
                    // Two segments means the collection root, the only level that also gets the
                    // search entries.
                    if (parts.Length == 2)
                    {
                        items = items.Union(new IFileListItem[]
                                                {
                                                    new SearchShelvesetsCommand(collection),
                                                });
                        // The changeset search entry is offered only when the calling thread is
                        // single-threaded apartment.
                        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                        {
                            items = items.Union(new IFileListItem[]
                                                    {
                                                        new SearchChangesetsCommand(collection),
                                                    });
                        }
                    }
                }
            }
            _fileListItems.Clear();
            // Keys are built from the trimmed path. For path "\" and item A the key is "\A"; for
            // "\srv" it is "\srv\A". ToDictionary throws if two listed items share a Name.
            _fileListItems = items.Where(item => item.GetType() != typeof (VersionControlItem))
                                  .ToDictionary(item => string.Format("{0}\\{1}", path.TrimEnd(new[] {'\\'}), item.Name),
                                                item => item);
            // The caller keeps this enumerator and passes it to FindNext, which resumes from the
            // second item.
            enumerator = items.GetEnumerator();
            if (enumerator != null && enumerator.MoveNext())
            {
                return ((IFileListItem) enumerator.Current).GetFindData();
            }

            return FindData.NoMoreFiles;
        }

        public override FindData FindNext(IEnumerator enumerator)
        {
            //الحصول على العنصر التالي من القائمة و معلوماته
            if (enumerator != null && enumerator.MoveNext())
            {
                return ((IFileListItem) enumerator.Current).GetFindData();
            }

            return FindData.NoMoreFiles; //خطأ - لم يتم العثور على أي ملفات
        }

        public override FileOperationResult FileGet(string remoteName, ref string localName, CopyFlags copyFlags,
                                                    RemoteInfo ri)
        {
            IFileListItem fileListItem = GetFileListItemFromPath(remoteName);
            return fileListItem.Download(remoteName, localName, Progress);
        }

        public override CustomIconResult GetCustomIcon(ref string remoteName, CustomIconFlags extractIconFlag,
                                                       out Icon icon)
        {
            // With the flag set, a path missing from the cache gets a DummyFile and no server
            // lookup. This holds for every version-control item, since those are never cached.
            IFileListItem fileListItem = GetFileListItemFromPath(remoteName, true);
            icon = fileListItem.GetCustomIcon();
            return icon == null ? CustomIconResult.UseDefault : CustomIconResult.Extracted;
        }

        public override ExecuteResult ExecuteProperties(TotalCommanderWindow window, ref string remoteName)
        {
            //إذا كان اسم المجلد هو الجذر - اعرض مربع حوار الخصائص للإضافة نفسها
            if (remoteName == @"\")
            {
                var pluginPropertiesDialog = new PluginPropertiesDialog();
                pluginPropertiesDialog.ShowDialog(window);
                return ExecuteResult.OK;
            }
            IFileListItem fileListItem = GetFileListItemFromPath(remoteName);
            return fileListItem.ShowProperties(window);
        }

        protected override bool IgnoreException(Exception ex)
        {
            // Only the unauthorized exception is reported as one to ignore.
            return ex is TeamFoundationServerUnauthorizedException;
        }

        private void OnServerListChanged(object sender, EventArgs e)
        {
            // Passed to AddServerCommand in FindFirst. The next TfsServers read rebuilds the
            // dictionary.
            _tfsServers = null; //قائمة الخوادم متغيرة. الحصول علي نسخة جديدة بالذاكرة
        }

        private string GetVersionControlPath(String[] pathParts)
        {
            // Segments from the third onward are joined after "$/" with backslashes. For example,
            // {srv, coll, proj, src} gives "$/proj\src", and two segments give just "$/".
            return "$/" + string.Join(@"\", pathParts, 2, pathParts.Length - 2);
        }

        private IFileListItem GetFileListItemFromPath(String filePath, bool onlyCheckFileDictionary = false)
        {
            // Only the parent entry itself gets a placeholder item.
            if (filePath.Split(new[] {'\\'}).Last() == "..")
            {
                return new DummyFile();
            }

            // Trimming lets "\srv\coll\" match the key "\srv\coll".
            var directoryPath = filePath.TrimEnd(new[] {'\\'});
            if (_fileListItems.ContainsKey(directoryPath))
            {
                return _fileListItems[directoryPath];
            }

            if (onlyCheckFileDictionary)
            {
                return new DummyFile();
            }

            //path: server \ collection \ project
            var pathParts = filePath.TrimStart(new[] {'\\'}).Split(new[] {'\\'});
            ConfigurationServer tfsServer = GetTfsServer(pathParts[0]);
            var collection = GetTfsCollection(tfsServer, pathParts[1]);
            // Reached for uncached paths, which are version-control items. The path needs at least
            // server and collection segments.
            return collection.GetVersionControlItem(GetVersionControlPath(pathParts));
        }

        private ConfigurationServer GetTfsServer(string serverName)
        {
            if (!TfsServers.ContainsKey(serverName))
            {
                throw new KeyNotFoundException(String.Format("TFS server: '{0}' was not found", serverName));
            }
            return TfsServers[serverName];
        }

        private TfsCollection GetTfsCollection(ConfigurationServer tfsServer, string collectionName)
        {
            // The first successful GetCollections caches the dictionary, so the second call here
            // does not query again.
            if (!tfsServer.GetCollections().ContainsKey(collectionName))
            {
                throw new KeyNotFoundException(string.Format("'{0}' collection was not found on the server: '{1}'",
                                                             collectionName,
                                                             tfsServer.Url.Host));
            }
            return tfsServer.GetCollections()[collectionName];
        }
        
        public override ExecuteResult ExecuteOpen(TotalCommanderWindow window, ref string remoteName)
        {
            IFileListItem fileListItem = GetFileListItemFromPath(remoteName);
            return fileListItem.Execute(window);
        }

        public override ExecuteResult ExecuteCommand(TotalCommanderWindow window, ref string remoteName, string command)
        {
            //path: server \ collection \ project
            string path = remoteName.TrimStart(new[] {'\\'});
            string[] parts = path.Split(new[] {'\\'});
            // Root, server and collection paths have fewer than three segments and take no
            // command. Deeper paths pass the command on in lower case.
            if (parts.Length < 3)
            {
                return ExecuteResult.OK;
            }
            IFileListItem fileListItem = GetFileListItemFromPath(remoteName);
            return fileListItem.ExecuteCommand(window, command.ToLower());
        }
        
    }
}
