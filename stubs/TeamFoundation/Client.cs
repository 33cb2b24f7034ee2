// Stand-in for the TFS client library (stubs/): answers from the XML store named by TFS_STUB_DIR.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.Client
{
    // The store; TFS_STUB_DIR is read at each use because tests change it between runs.
    internal static class Store
    {
        public static string Dir => Environment.GetEnvironmentVariable("TFS_STUB_DIR") ?? ".";

        public static string[] Lines(string name)
        {
            var path = Path.Combine(Dir, name);
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()
                : new string[0];
        }

        // HOST.xml is the server reached at that host, whatever the port and path.
        public static XElement Server(Uri uri)
        {
            var path = Path.Combine(Dir, uri.Host + ".xml");
            if (!File.Exists(path))
            {
                throw new TeamFoundationServiceUnavailableException("Cannot reach " + uri.AbsoluteUri);
            }
            return XElement.Load(path);
        }

        public static DateTime Date(XElement e) => DateTime.Parse((string)e.Attribute("date"), CultureInfo.InvariantCulture);
    }

    public interface ICredentialsProvider
    {
    }

    // Prompts for nothing: connections authenticate as the local user.
    public class UICredentialsProvider : ICredentialsProvider
    {
    }

    public class ProxyServerInfo
    {
        /// <summary>
        /// Always reports no proxy, whatever the machine's settings, where the library's
        /// ProxyServerInfo reflects a configured proxy.
        /// </summary>
        public bool IsAvailable => false;
        public string Url => null;
    }

    public class RegisteredConnection
    {
        internal RegisteredConnection(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }

    public static class RegisteredTfsConnections
    {
        public static RegisteredConnection[] GetConfigurationServers() => Read("servers.txt");

        public static RegisteredConnection[] GetLegacyProjectCollections() => Read("collections.txt");

        public static void RegisterConfigurationServer(TfsConfigurationServer server)
        {
            var lines = Store.Lines("servers.txt");
            if (!lines.Any(l => new Uri(l) == server.Uri))
            {
                File.WriteAllLines(Path.Combine(Store.Dir, "servers.txt"), lines.Concat(new[] { server.Uri.AbsoluteUri }));
            }
        }

        private static RegisteredConnection[] Read(string name) =>
            Store.Lines(name).Select(l => new RegisteredConnection(new Uri(l))).ToArray();
    }

    public abstract class TfsConnection
    {
        protected TfsConnection(Uri uri, ICredentialsProvider provider)
        {
            // The credentials provider is ignored here and this stub never prompts, while in the
            // library it supplies credentials when the server asks for them.
            Uri = uri;
        }

        public Uri Uri { get; }
        public string Name => Uri.AbsoluteUri;
        public Guid InstanceId { get; private set; }
        public Guid SessionId { get; } = Guid.NewGuid();
        public bool HasAuthenticated { get; private set; }
        public TeamFoundationIdentity AuthorizedIdentity { get; } = new TeamFoundationIdentity();
        public CultureInfo Culture => CultureInfo.CurrentCulture;
        public CultureInfo UICulture => CultureInfo.CurrentUICulture;
        public TimeZoneInfo TimeZone => TimeZoneInfo.Local;
        /// <summary>
        /// Fixed at false, so a hosted-service address is treated as an on-premises server here,
        /// unlike the library.
        /// </summary>
        public bool IsHostedServer => false;
        public ProxyServerInfo ProxyServer { get; } = new ProxyServerInfo();
        public string ClientCacheDirectoryForInstance => Path.Combine(ClientCacheDirectory, InstanceId.ToString());

        public static string ClientCacheDirectory => Folder("Cache");
        public static string ClientConfigurationDirectory => Folder("Configuration");
        public static string ClientSettingsDirectory => Folder("Settings");
        public static string ApplicationName => Process.GetCurrentProcess().ProcessName;

        // The server or collection element this connection serves.
        internal XElement Element { get; private set; }

        public void EnsureAuthenticated()
        {
            var server = Store.Server(Uri);
            // A server that names its users lets in only those.
            var users = (string)server.Attribute("users");
            if (users != null && !users.Split(',').Contains(Environment.UserName))
            {
                throw new TeamFoundationServerUnauthorizedException(Environment.UserName + " may not use " + Uri.Host);
            }
            Element = Find(server);
            InstanceId = (Guid?)Element.Attribute("id") ?? Guid.Empty;
            HasAuthenticated = true;
        }

        public T GetService<T>()
        {
            if (!HasAuthenticated)
            {
                EnsureAuthenticated();
            }
            return (T)CreateService(typeof(T));
        }

        internal abstract XElement Find(XElement server);

        internal abstract object CreateService(Type type);

        private static string Folder(string name) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TfsStub", name);
    }

    public class TfsConfigurationServer : TfsConnection
    {
        public TfsConfigurationServer(Uri uri, ICredentialsProvider provider) : base(uri, provider)
        {
        }

        internal override XElement Find(XElement server) => server;

        internal override object CreateService(Type type)
        {
            if (type != typeof(ICatalogService))
            {
                return null;
            }
            // A server without <collection> elements is an old one without a catalog.
            if (!Element.Elements("collection").Any())
            {
                throw new TeamFoundationServiceUnavailableException("No catalog on " + Name);
            }
            return new CatalogService(Element);
        }
    }

    public class TfsTeamProjectCollection : TfsConnection
    {
        private VersionControlServer _versionControl;

        public TfsTeamProjectCollection(Uri uri, ICredentialsProvider provider) : base(uri, provider)
        {
        }

        /// <summary>
        /// Only parses the name as a URI, so a bare registered name throws UriFormatException,
        /// while the library also resolves the names of registered servers.
        /// </summary>
        public static Uri GetFullyQualifiedUriForName(string name) => new Uri(name);

        // The collection named by the URI's last segment; an old server serves any collection URI itself.
        internal override XElement Find(XElement server)
        {
            if (!server.Elements("collection").Any())
            {
                return server;
            }
            var name = Uri.AbsolutePath.TrimEnd('/');
            name = Uri.UnescapeDataString(name.Substring(name.LastIndexOf('/') + 1));
            return server.Elements("collection").FirstOrDefault(
                    c => string.Equals((string)c.Attribute("name"), name, StringComparison.OrdinalIgnoreCase))
                ?? throw new TeamFoundationServiceUnavailableException("No collection " + name + " on " + Uri.Host);
        }

        internal override object CreateService(Type type) =>
            type == typeof(VersionControlServer) ? _versionControl ?? (_versionControl = new VersionControlServer(this)) : null;
    }
}
