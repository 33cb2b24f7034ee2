using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace TfsSourceControl.Plugin.Tfs
{
    static class TfsServerRegistry
    {
        /// <summary>
        /// Merges configuration servers with legacy project collections, keyed by host. Of two URIs
        /// on the same host the first stays.
        /// </summary>
        public static IDictionary<String, ConfigurationServer> GetTfsServers()
        {
            var registeredServers = RegisteredTfsConnections
                .GetConfigurationServers()
                .Select(s => s.Uri);
            var projectCollections = RegisteredTfsConnections
                .GetLegacyProjectCollections()
                .Select(s => s.Uri);

        	var servers = registeredServers.Union(projectCollections);

			var dictionary = new Dictionary<String, ConfigurationServer>();

			foreach (var uri in servers)
	        {
		        if (!dictionary.ContainsKey(uri.Host))
		        {
			        dictionary.Add(uri.Host, new ConfigurationServer(uri));
		        }
	        }
			
			return dictionary;
        }
    }
}
