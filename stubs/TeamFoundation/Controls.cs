// Stand-in for the TFS client library (stubs/): answers from the XML store named by TFS_STUB_DIR.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.VersionControl.Controls
{
    // Marker: the plugin finds this assembly through it.
    public class ItemAttribute
    {
    }

    // The shared look of the dialogs: a caption docked on top of a details list.
    internal static class DialogLayout
    {
        public static Label Build(Form form, string title, string caption, string[] columns, IEnumerable<string[]> rows)
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            foreach (var column in columns)
            {
                list.Columns.Add(column, column == "Comment" ? 280 : 110);
            }
            list.Items.AddRange(rows.Select(r => new ListViewItem(r)).ToArray());
            var label = new Label { Dock = DockStyle.Top, Height = 24, Text = caption };
            form.Text = title;
            form.ClientSize = new Size(640, 400);
            form.Controls.Add(list);
            form.Controls.Add(label);
            return label;
        }
    }

    internal class DialogHistory : Form
    {
        private readonly string _path;
        private readonly Label _caption;
        private Workspace _workspace;

        /// <summary>
        /// Only the path is used. The version, deletion, range, user, count, recursion and slot
        /// arguments are ignored, and the whole history below the path is listed, where the
        /// library's history dialog filters by them.
        /// </summary>
        internal DialogHistory(VersionControlServer vcs, string path, VersionSpec version, int deletionId, RecursionType recursion,
            VersionSpec from, VersionSpec to, string user, int maxCount, bool? slotMode)
        {
            _path = path;
            _caption = DialogLayout.Build(this, "History", path, new[] { "Changeset", "User", "Date", "Comment" }, vcs.QueryHistory(path));
            Workspace = null;
        }

        internal Workspace Workspace
        {
            get
            {
                return _workspace;
            }
            set
            {
                _workspace = value;
                _caption.Text = _path + "   (workspace: " + (value?.Name ?? "none") + ")";
            }
        }
    }

    public class DialogFindChangeset : Form
    {
        public DialogFindChangeset(VersionControlServer vcs, string path)
        {
            DialogLayout.Build(this, "Find Changeset", path, new[] { "Changeset", "User", "Date", "Comment" }, vcs.QueryHistory(path));
        }
    }

    public class DialogFindShelveset : Form
    {
        public DialogFindShelveset(VersionControlServer vcs)
        {
            DialogLayout.Build(this, "Find Shelveset", "Shelvesets", new[] { "Shelveset", "Owner", "Date", "Comment" }, vcs.QueryShelvesets());
        }
    }
}
