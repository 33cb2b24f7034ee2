// Stand-in for the TFS client library (stubs/): answers from the XML store named by TFS_STUB_DIR.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Framework.Common;

namespace Microsoft.TeamFoundation.Framework.Common
{
    public enum CatalogTree
    {
        Organizational,
        Infrastructure
    }

    public static class CatalogResourceTypes
    {
        public static readonly Guid ProjectCollection = new Guid("c0113c71-0000-4000-8000-00000000c011");
    }
}

namespace Microsoft.TeamFoundation.Framework.Client
{
    public enum CatalogQueryOptions
    {
        None
    }

    public class TeamFoundationIdentity
    {
        public string DisplayName { get; } = Environment.UserName;
    }

    public interface ICatalogService
    {
        CatalogNode QueryRootNode(CatalogTree tree);
    }

    internal class CatalogService : ICatalogService
    {
        private readonly XElement _server;

        public CatalogService(XElement server)
        {
            _server = server;
        }

        /// <summary>
        /// The tree only names the root, so both trees give the same nodes here, unlike the
        /// library.
        /// </summary>
        public CatalogNode QueryRootNode(CatalogTree tree) => new CatalogNode(_server, tree.ToString());
    }

    public class CatalogResource
    {
        internal CatalogResource(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    public class CatalogNode
    {
        private readonly XElement _server;

        // The root node holds the server element; collection nodes hold null and have no children.
        internal CatalogNode(XElement server, string displayName)
        {
            _server = server;
            Resource = new CatalogResource(displayName);
        }

        public CatalogResource Resource { get; }

        /// <summary>
        /// The recurse and queryOptions arguments are ignored, so only direct collection nodes come
        /// back and not the deeper descendants the library gives with recurse.
        /// </summary>
        public ReadOnlyCollection<CatalogNode> QueryChildren(IEnumerable<Guid> resourceTypes, bool recurse, CatalogQueryOptions queryOptions)
        {
            var wanted = resourceTypes == null || !resourceTypes.Any() || resourceTypes.Contains(CatalogResourceTypes.ProjectCollection);
            var nodes = _server == null || !wanted
                ? Enumerable.Empty<CatalogNode>()
                : _server.Elements("collection").Select(c => new CatalogNode(null, (string)c.Attribute("name")));
            return nodes.ToList().AsReadOnly();
        }
    }
}
