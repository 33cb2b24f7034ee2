// Stand-in for Total Commander (stubs/): a console host that loads the plugin and calls its entry
// points as Total Commander does, one command a line from standard input:
//   ls PATH | get REMOTE LOCAL | open PATH | props PATH | quote PATH COMMAND | icon PATH
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TotalCommander.Plugin.Wfx;

/// <summary>
/// Loads the plugin into a console process and drives it as Total Commander would: it initializes
/// it with printing callbacks and prints the default root name. It then reads one command a line
/// from standard input and prints what the matching entry point returns.
/// </summary>
static class Program
{
    const int MaxPath = 1024;
    const int FindDataSize = 592;
    const int ErrorNoMoreFiles = 18;

    [DllImport("kernel32")]
    static extern int GetLastError();

    [DllImport("kernel32")]
    static extern void SetLastError(int errorCode);

    static readonly ProgressCallback Progress = (number, source, target, percent) =>
    {
        Console.WriteLine("progress {0}%: {1} -> {2}", percent, Marshal.PtrToStringUni(source), Marshal.PtrToStringUni(target));
        return 0;
    };

    static readonly LogCallback Log = (number, type, message) =>
        Console.WriteLine("log {0}: {1}", type, Marshal.PtrToStringUni(message));

    /// <summary>
    /// Every request is refused by returning false, as if cancelled; Total Commander instead asks
    /// the user.
    /// </summary>
    static readonly RequestCallback Request = (number, type, title, text, returned, maxLen) => false;

    [STAThread]
    static void Main()
    {
        var mainWindow = new Form();
        FsEntryPoints.FsInitW(1, Progress, Log, Request);
        IntPtr rootName = Marshal.AllocHGlobal(MaxPath);
        FsEntryPoints.FsGetDefRootName(rootName, MaxPath);
        Console.WriteLine(Marshal.PtrToStringAnsi(rootName));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1);
            // get and quote take the last word as their second argument.
            int last = rest.LastIndexOf(' ');
            string first = last < 0 ? rest : rest.Substring(0, last);
            string second = last < 0 ? "" : rest.Substring(last + 1);
            switch (command)
            {
                case "ls":
                    List(rest);
                    break;
                case "get":
                    IntPtr remoteInfo = Buffer("");
                    Console.WriteLine((FileOperationResult) FsEntryPoints.FsGetFileW(Buffer(first), Buffer(second), 0, remoteInfo));
                    break;
                case "open":
                case "props":
                    string verb = command == "open" ? "open" : "properties";
                    Console.WriteLine((ExecuteResult) FsEntryPoints.FsExecuteFileW(mainWindow.Handle, Buffer(rest), Buffer(verb)));
                    break;
                case "quote":
                    Console.WriteLine((ExecuteResult) FsEntryPoints.FsExecuteFileW(mainWindow.Handle, Buffer(first), Buffer("quote " + second)));
                    break;
                case "icon":
                    Console.WriteLine((CustomIconResult) FsEntryPoints.FsExtractCustomIconW(Buffer(rest), (int) CustomIconFlags.Small, Buffer("")));
                    break;
                default:
                    Console.WriteLine("commands: ls PATH, get REMOTE LOCAL, open PATH, props PATH, quote PATH COMMAND, icon PATH");
                    break;
            }
        }
    }

    static void List(string path)
    {
        IntPtr findData = Marshal.AllocHGlobal(FindDataSize);
        SetLastError(0);
        IntPtr handle = FsEntryPoints.FsFindFirstW(Buffer(path), findData);
        if (handle == new IntPtr(-1))
        {
            Console.WriteLine(GetLastError() == ErrorNoMoreFiles ? "(no files)" : "(error)");
            return;
        }
        do
        {
            bool directory = (Marshal.ReadInt32(findData, 0) & 0x10) != 0;
            long size = ((long) Marshal.ReadInt32(findData, 28) << 32) + (uint) Marshal.ReadInt32(findData, 32);
            long fileTime = Marshal.ReadInt64(findData, 20);
            Console.WriteLine("{0,-10} {1,-16} {2}", directory ? "<DIR>" : size.ToString(),
                              fileTime > 0 ? DateTime.FromFileTime(fileTime).ToString("yyyy-MM-dd HH:mm") : "",
                              Marshal.PtrToStringUni(findData + 44));
        } while (FsEntryPoints.FsFindNextW(handle, findData));
        FsEntryPoints.FsFindClose(handle);
    }

    /// <summary>
    /// A zeroed native buffer of MAX_PATH characters holding text, as Total Commander passes one.
    /// The host lives for one session, so buffers are not freed.
    /// </summary>
    static IntPtr Buffer(string text)
    {
        IntPtr buffer = Marshal.AllocHGlobal(2 * MaxPath);
        Marshal.Copy(new byte[2 * MaxPath], 0, buffer, 2 * MaxPath);
        Marshal.Copy(text.ToCharArray(), 0, buffer, text.Length);
        return buffer;
    }
}
