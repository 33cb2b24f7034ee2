using System;
using System.IO;

namespace TotalCommander.Plugin.Wfx
{
    public class FindData
    {
        /// <summary>
        /// Ends a listing: FsFindFirstW and FsFindNextW report that no more files follow.
        /// </summary>
        public static readonly FindData NoMoreFiles = new FindData();

        public string FileName { get; set; }

        public FileAttributes Attributes { get; set; }

        public long FileSize { get; set; }

        public DateTime? LastWriteTime { get; set; }
    }
}
