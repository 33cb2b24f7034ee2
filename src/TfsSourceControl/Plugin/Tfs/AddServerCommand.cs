using System;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using Microsoft.VisualBasic;
using TotalCommander.Plugin.Wfx;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// The "Add server" entry at the root: registers a server and tells the plugin that the server
    /// list has changed.
    /// </summary>
    class AddServerCommand : BaseFileListItem
    {
        EventHandler _serverListChanged;

        public AddServerCommand(EventHandler serverListChanged)
        {
            _serverListChanged = serverListChanged;
        }

        public override string Name
        {
            get { return "Add server"; }
        }

        public override ExecuteResult Execute(IWin32Window parentWindow)
        {
            // Cancel gives an empty answer.
            string url = Interaction.InputBox("Server URL, e.g. http://server:8080/tfs", Name);
            if (url.Length > 0)
            {
                var server = new TfsConfigurationServer(new Uri(url), new UICredentialsProvider());
                RegisteredTfsConnections.RegisterConfigurationServer(server);
                _serverListChanged(this, EventArgs.Empty);
            }
            return ExecuteResult.OK;
        }
    }
}
