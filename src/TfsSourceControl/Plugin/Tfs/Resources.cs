using System.Drawing;

namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// The icons embedded from the Resources folder (blank placeholders for now).
    /// </summary>
    static class Resources
    {
        public static Icon Earth
        {
            get { return GetIcon("Earth"); }
        }

        public static Icon Disk
        {
            get { return GetIcon("Disk"); }
        }

        static Icon GetIcon(string name)
        {
            return new Icon(typeof (Resources).Assembly.GetManifestResourceStream("TfsSourceControl.Plugin.Tfs.Resources." + name + ".ico"));
        }
    }
}
