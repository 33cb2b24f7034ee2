using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TotalCommander.Plugin.Wfx;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TfsSourceControl.Tests
{
    /// <summary>
    /// Calls the plugin's entry points as Total Commander does, over a store of its own in a new
    /// temporary folder, a copy of the sample store of the TFS stand-in.
    /// </summary>
    class TotalCommander
    {
        const int ErrorNoMoreFiles = 18;

        /// <summary>
        /// A fresh GUID per instance keeps each test's store apart from any other.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tfs-tests-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Log = new List<string>();
        public readonly List<int> Progress = new List<int>();
        readonly ProgressCallback _progress;
        readonly LogCallback _log;
        readonly RequestCallback _request = (number, type, title, text, returned, maxLen) => false;

        [DllImport("kernel32")]
        static extern int GetLastError();

        [DllImport("kernel32")]
        static extern void SetLastError(int errorCode);

        public TotalCommander(string servers = null)
        {
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            if (servers != null)
            {
                File.WriteAllText(Path.Combine(Folder, "servers.txt"), servers);
            }
            // The variable is process-wide and each new instance overwrites it, so tests run one
            // at a time, as the assembly attribute above sets.
            Environment.SetEnvironmentVariable("TFS_STUB_DIR", Folder);
            _progress = (number, source, target, percent) =>
            {
                Progress.Add(percent);
                return 0;
            };
            _log = (number, type, message) => Log.Add(type + " " + Marshal.PtrToStringUni(message));
            FsEntryPoints.FsInitW(1, _progress, _log, _request);
        }

        /// <summary>
        /// The listing of path, a line an entry: name, size or &lt;DIR&gt;, and the date where there
        /// is one. Empty for ERROR_NO_MORE_FILES, null for another failure.
        /// </summary>
        public List<string> List(string path)
        {
            var lines = new List<string>();
            // 592 bytes is the size of WIN32_FIND_DATAW; the offsets read below are its attributes
            // (0), last write time (20), low size word (32) and file name (44).
            IntPtr findData = Marshal.AllocHGlobal(592);
            // Clearing the last error first keeps a stale ERROR_NO_MORE_FILES from turning a
            // failure into an empty listing.
            SetLastError(0);
            IntPtr handle = FsEntryPoints.FsFindFirstW(Text(path), findData);
            if (handle == new IntPtr(-1))
            {
                return GetLastError() == ErrorNoMoreFiles ? lines : null;
            }
            do
            {
                bool directory = (Marshal.ReadInt32(findData, 0) & 0x10) != 0;
                long fileTime = Marshal.ReadInt64(findData, 20);
                // Only the low 32 bits of the size are shown, and Trim drops the trailing space
                // when there is no date, so the Add server entry reads as "Add server 0".
                lines.Add((Marshal.PtrToStringUni(findData + 44) + " " + (directory ? "<DIR>" : Marshal.ReadInt32(findData, 32).ToString()) + " " +
                           (fileTime > 0 ? DateTime.FromFileTime(fileTime).ToString("yyyy-MM-dd") : "")).Trim());
            } while (FsEntryPoints.FsFindNextW(handle, findData));
            FsEntryPoints.FsFindClose(handle);
            return lines;
        }

        public int Execute(string path, string verb)
        {
            return FsEntryPoints.FsExecuteFileW(IntPtr.Zero, Text(path), Text(verb));
        }

        public int Get(string remoteName, string localName)
        {
            return FsEntryPoints.FsGetFileW(Text(remoteName), Text(localName), 0, Text(""));
        }

        public int Icon(string path)
        {
            return FsEntryPoints.FsExtractCustomIconW(Text(path), 1, Text(""));
        }

        /// <summary>
        /// Runs call on an STA thread, as Total Commander does, and returns the texts of the dialog
        /// that it opens (its title, its controls and its list rows); answer, or else Close, then
        /// ends the dialog.
        /// </summary>
        public static string Dialog(Action call, Action<Form> answer = null)
        {
            var texts = new StringBuilder();
            Run(ApartmentState.STA, () =>
            {
                // A WinForms timer ticks only through this thread's message loop, which runs while
                // call is blocked in the modal dialog. The first tick that finds a modal form
                // stops the timer, records its texts and answers or closes it, letting call
                // return.
                var timer = new System.Windows.Forms.Timer {Interval = 50};
                timer.Tick += (sender, e) =>
                {
                    // LastOrDefault takes the most recently opened modal form when several are
                    // open.
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (form == null)
                    {
                        return;
                    }
                    timer.Stop();
                    Collect(form, texts);
                    (answer ?? (f => f.Close()))(form);
                };
                timer.Start();
                call();
                timer.Dispose();
            });
            return texts.ToString();
        }

        public static void Run(ApartmentState apartment, Action call)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    call();
                }
                catch (Exception ex)
                {
                    // The exception is kept and rethrown on the calling thread after Join, so a
                    // failure inside call fails the test.
                    error = ex;
                }
            });
            thread.SetApartmentState(apartment);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw error;
            }
        }

        static void Collect(Control control, StringBuilder texts)
        {
            // Every control adds its Text as one line, a ListView then adds one line a row with
            // its subitems joined by spaces, and then come its children in order.
            texts.AppendLine(control.Text);
            var list = control as ListView;
            if (list != null)
            {
                foreach (ListViewItem item in list.Items)
                {
                    texts.AppendLine(string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                }
            }
            foreach (Control child in control.Controls)
            {
                Collect(child, texts);
            }
        }

        /// <summary>
        /// A native buffer of MAX_PATH characters holding text, as Total Commander passes one.
        /// </summary>
        static IntPtr Text(string text)
        {
            IntPtr buffer = Marshal.AllocHGlobal(2048);
            // Zeroing all 2048 bytes leaves a terminating zero after any text of up to 1023
            // characters.
            Marshal.Copy(new byte[2048], 0, buffer, 2048);
            Marshal.Copy(text.ToCharArray(), 0, buffer, text.Length);
            return buffer;
        }
    }
}
