/*
 * Shows one registered Team Foundation server as a read-only folder named after its host, and
 * lists the project collections on it. The server connection is created and authenticated on first
 * use. The collection dictionary is built on first request. Both are then reused. Collections come
 * from the server's catalog when its catalog service can be reached; otherwise the server address
 * itself is tried as a single collection. Every collection is built with the server's credentials
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using TfsSourceControl.Plugin.Tfs.Dialogs;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    class ConfigurationServer : BaseFileListItem
    {
        
        TfsConfigurationServer _server;
        IDictionary<String, TfsCollection> _collections;
        /// <summary>
        /// One provider is shared by the server connection and every TfsCollection built here, so
        /// all of them authenticate through it.
        /// </summary>
        UICredentialsProvider _credentialsProvider = new UICredentialsProvider();

        public Uri Url { get; private set; }

        TfsConfigurationServer Server
        {
            get
            {
                if (_server == null)
                {
                    _server = new TfsConfigurationServer(Url, _credentialsProvider);
                    // _server is set before EnsureAuthenticated runs, so if that call throws,
                    // later reads return the same instance without calling it again.
                    _server.EnsureAuthenticated();
                }
                return _server;
            }
        }

        public ConfigurationServer(Uri url)
        {
            Url = url;
        }

        public IDictionary<string, TfsCollection> GetCollections()
        {
            if (_collections == null)
            {
                // Kept only when the query completes, so a query that throws is made again next
                // time.
                var collections = new Dictionary<string, TfsCollection>();
                ICatalogService catalogService = null;
                try
                {   // see http://msdn.microsoft.com/en-us/library/microsoft.teamfoundation.framework.client.catalogservice.aspx
                    // Only the service-unavailable exception is caught. Any other failure,
                    // including one from authenticating in Server, propagates and leaves
                    // _collections null.
                    catalogService = Server.GetService<ICatalogService>();
                }
                catch (TeamFoundationServiceUnavailableException)
                {
                    //ignore and fall back to the server address below 
                }

                if (catalogService != null)
                {
                    // query the project collections registered in the catalog
                    var catalogNode = catalogService.QueryRootNode(CatalogTree.Organizational);
                    var guids = new[]{CatalogResourceTypes.ProjectCollection};
                    // The true argument asks for the whole subtree, so collection nodes below the
                    // root's direct children are returned too.
                    var catalogNodeCollection = catalogNode.QueryChildren(guids, true, CatalogQueryOptions.None);
                    foreach (CatalogNode node in catalogNodeCollection)
                    {
                        var tfsCollection = GetTfsCollection(GetCollectionUri(node.Resource.DisplayName));
                        if (tfsCollection != null)
                        {
                            // Add throws if two collections share a Name, and that exception also
                            // leaves _collections null.
                            collections.Add(tfsCollection.Name, tfsCollection);
                        }
                    }
                }
                else
                { // fallback: treat the server address itself as a collection
                    var tfsCollection = GetTfsCollection(Server.Uri);
                    if (tfsCollection != null)
                    {
                        collections.Add(tfsCollection.Name, tfsCollection);
                    }
                }
                _collections = collections;
            }
            return _collections;
        }

        Uri GetCollectionUri(string collectionName)
        {
            // The trailing slash makes the next line append instead of replace. A base ending in
            // /tfs becomes /tfs/, so collection C resolves to /tfs/C. Without the slash, relative
            // resolution would swap tfs for C.
            var path = Server.Uri.ToString().TrimEnd(new[] { '/' }) + "/";
            var uri = new Uri(new Uri(path), collectionName);
            var projectCollectionUri = TfsTeamProjectCollection.GetFullyQualifiedUriForName(uri.ToString());
            return projectCollectionUri;
        }

        TfsCollection GetTfsCollection(Uri tpcUri)
        {
            TfsCollection tfsCollection = null;
            try
            {
                // Any exception from the constructor is swallowed and null is returned, so that
                // collection is left out of the listing.
                tfsCollection = new TfsCollection(tpcUri, _credentialsProvider);
            }
            catch (Exception)
            {
            }
            return tfsCollection;
        }

        public override FindData GetFindData()
        {
            return new FindData
            {
                FileName = Name,
                Attributes = FileAttributes.ReadOnly | FileAttributes.Directory
            };
        }

        public override string Name
        {
            // Servers are shown and looked up by host alone, so scheme, port and path play no part
            // in the name.
            get { return Url.Host; }
        }

        public override Icon GetCustomIcon()
        {
            return Resources.Earth;
        }

        public override ExecuteResult ShowProperties(IWin32Window parentWindow)
        {
            // Reading Server here connects and authenticates first if no earlier call has done so.
            var dlg = new ConnectionPropertiesDialog2012(Server, Resources.Disk);
            dlg.ShowDialog(parentWindow);
            return ExecuteResult.OK;
        }

    }
}
