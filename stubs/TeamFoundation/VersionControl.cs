// Stand-in for the TFS client library (stubs/): answers from the XML store named by TFS_STUB_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Common;

namespace Microsoft.TeamFoundation.VersionControl.Common
{
    public static class VersionControlPath
    {
        public static bool IsServerItem(string path) => path != null && path.StartsWith("$");
    }
}

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum ItemType
    {
        Any,
        Folder,
        File
    }

    public enum RecursionType
    {
        None,
        OneLevel,
        Full
    }

    public class VersionSpec
    {
        public static readonly VersionSpec Latest = new VersionSpec();
    }

    public class ItemSet
    {
        internal ItemSet(Item[] items)
        {
            Items = items;
        }

        public Item[] Items { get; }
    }

    public class Item
    {
        private readonly string _text;

        internal Item(VersionControlServer server, string path, ItemType type, string text, int changesetId, DateTime date)
        {
            VersionControlServer = server;
            ServerItem = path;
            ItemType = type;
            _text = text;
            ChangesetId = changesetId;
            CheckinDate = date;
        }

        public VersionControlServer VersionControlServer { get; }
        public string ServerItem { get; }
        public ItemType ItemType { get; }
        public long ContentLength => _text == null ? 0 : Encoding.UTF8.GetByteCount(_text);
        public DateTime CheckinDate { get; }
        public int ChangesetId { get; }
        public Uri ArtifactUri => new Uri("vstfs:///VersionControl/Item/" + Uri.EscapeDataString(ServerItem) + "?changeset=" + ChangesetId);

        public void DownloadFile(string localPath) => File.WriteAllText(localPath, _text ?? "", new UTF8Encoding(false));
    }

    public class VersionControlServer
    {
        private readonly TfsTeamProjectCollection _collection;

        internal VersionControlServer(TfsTeamProjectCollection collection)
        {
            _collection = collection;
        }

        private IEnumerable<XElement> Changesets => _collection.Element.Elements("changeset");

        public Item GetItem(string path) => GetItems(path, RecursionType.None).Items[0];

        public ItemSet GetItems(string path, RecursionType recursion)
        {
            var items = Snapshot();
            if (!items.TryGetValue(Normalize(path), out var item))
            {
                throw new FileNotFoundException("No item at " + path, path);
            }
            var below = items.Values.Where(i => i != item && (recursion == RecursionType.Full
                ? Within(i.ServerItem, item.ServerItem)
                : recursion == RecursionType.OneLevel && Same(Parent(i.ServerItem), item.ServerItem)));
            return new ItemSet(new[] { item }.Concat(below.OrderBy(i => i.ServerItem, StringComparer.OrdinalIgnoreCase)).ToArray());
        }

        public Workspace GetWorkspace(WorkspaceInfo info) =>
            new Workspace(info ?? throw new ArgumentNullException(nameof(info)));

        // Rows of changeset id, owner, date, comment: the changesets touching the path or anything below it, newest first.
        internal IEnumerable<string[]> QueryHistory(string path)
        {
            path = Normalize(path);
            return Changesets
                .Where(c => c.Elements("file").Select(f => Normalize((string)f.Attribute("path"))).Any(p => Same(p, path) || Within(p, path)))
                .OrderByDescending(Id)
                .Select(c => Row(c, Id(c).ToString()));
        }

        // Rows of shelveset name, owner, date, comment.
        internal IEnumerable<string[]> QueryShelvesets() =>
            _collection.Element.Elements("shelveset").Select(s => Row(s, (string)s.Attribute("name")));

        // Every file at its latest version plus the folders above it, keyed by path; the first spelling wins.
        private Dictionary<string, Item> Snapshot()
        {
            // Files are never removed: a path named in any changeset stays at its latest content,
            // while the library's server leaves deleted items out of later versions.
            var items = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in Changesets.OrderBy(Id))
            {
                foreach (var f in c.Elements("file"))
                {
                    var path = Normalize((string)f.Attribute("path"));
                    var spelling = items.TryGetValue(path, out var old) ? old.ServerItem : path;
                    items[path] = new Item(this, spelling, ItemType.File, f.Value, Id(c), Store.Date(c));
                }
            }
            foreach (var file in items.Values.ToList())
            {
                for (var p = Parent(file.ServerItem); p != null; p = Parent(p))
                {
                    if (!items.TryGetValue(p, out var folder) || folder.ChangesetId < file.ChangesetId)
                    {
                        items[p] = new Item(this, folder?.ServerItem ?? p, ItemType.Folder, null, file.ChangesetId, file.CheckinDate);
                    }
                }
            }
            if (!items.ContainsKey("$/"))
            {
                items["$/"] = new Item(this, "$/", ItemType.Folder, null, 0, DateTime.MinValue);
            }
            return items;
        }

        private static string[] Row(XElement e, string key) =>
            new[] { key, (string)e.Attribute("owner"), Store.Date(e).ToString("g"), (string)e.Attribute("comment") };

        private static int Id(XElement changeset) => (int)changeset.Attribute("id");

        private static string Normalize(string path)
        {
            path = path.Replace('\\', '/');
            return path.Length > 2 ? path.TrimEnd('/') : path;
        }

        private static string Parent(string path)
        {
            var i = path.LastIndexOf('/');
            return path.Length <= 2 || i < 0 ? null : i <= 1 ? "$/" : path.Substring(0, i);
        }

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static bool Within(string path, string folder) =>
            path.StartsWith(folder.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
    }

    public class WorkspaceInfo
    {
        internal WorkspaceInfo(XElement e, string host)
        {
            Name = (string)e.Attribute("name");
            OwnerName = (string)e.Attribute("owner");
            ServerPath = (string)e.Attribute("server");
            LocalPath = (string)e.Attribute("local");
            ServerUri = new Uri("http://" + host + "/");
        }

        public string Name { get; }
        public string OwnerName { get; }
        public string ServerPath { get; }
        public string LocalPath { get; }
        public Uri ServerUri { get; }
    }

    public class Workspace
    {
        internal Workspace(WorkspaceInfo info)
        {
            Name = info.Name;
            OwnerName = info.OwnerName;
        }

        public string Name { get; }
        public string OwnerName { get; }
    }

    // The <workspace> elements of all *.xml files in the store stand for this machine's workspace cache.
    public class Workstation
    {
        public static Workstation Current { get; } = new Workstation();

        public WorkspaceInfo[] GetAllLocalWorkspaceInfo()
        {
            var dir = Store.Dir;
            return !Directory.Exists(dir) ? new WorkspaceInfo[0] : Directory.GetFiles(dir, "*.xml").OrderBy(f => f)
                .SelectMany(f => XElement.Load(f).Elements("workspace").Select(w => new WorkspaceInfo(w, Path.GetFileNameWithoutExtension(f))))
                .ToArray();
        }

        public bool IsMapped(string localPath) => GetLocalWorkspaceInfo(localPath) != null;

        public WorkspaceInfo GetLocalWorkspaceInfo(string localPath)
        {
            var path = Full(localPath);
            return GetAllLocalWorkspaceInfo().FirstOrDefault(w => Within(path, Full(w.LocalPath)));
        }

        public WorkspaceInfo[] GetLocalWorkspaceInfoRecursively(string localPath)
        {
            var path = Full(localPath);
            return GetAllLocalWorkspaceInfo().Where(w => Within(path, Full(w.LocalPath)) || Within(Full(w.LocalPath), path)).ToArray();
        }

        private static string Full(string path)
        {
            try
            {
                return Path.GetFullPath(path).TrimEnd('/', '\\');
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                throw new InvalidPathException(e.Message);
            }
        }

        private static bool Within(string path, string folder) =>
            string.Equals(path, folder, StringComparison.OrdinalIgnoreCase)
            || path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }
}
