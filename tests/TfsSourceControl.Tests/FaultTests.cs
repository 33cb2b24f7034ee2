/*
 * Regression tests, each checking one case, either through the TotalCommander helper or by calling
 * the Win32 string helpers directly: a file name with two dots, a UTF-16 string cut at a byte
 * limit, a listing after a failed query, and one host given under several addresses.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TotalCommander.Plugin;
using Xunit;

namespace TfsSourceControl.Tests
{
    /// <summary>
    /// The faults once in the first commit's code.
    /// </summary>
    public class FaultTests
    {
        [Fact]
        public void CopiesAFileWhoseNameHoldsTwoDots()
        {
            var tc = new TotalCommander();
            string local = Path.Combine(tc.Folder, "notes.txt");
            Assert.Equal(0, tc.Get(@"\tfs.sample\DefaultCollection\Demo\notes..txt", local));
            Assert.Equal("Two dots in the name.", File.ReadAllText(local));
        }

        [Fact]
        public void SetStringEndsUtf16WithAWholeZeroCharacterWithinMaxLen()
        {
            IntPtr buffer = Marshal.AllocHGlobal(8);
            // Filling the buffer with 0xFF first means the reads below can stop only at a zero
            // that SetString wrote.
            Marshal.Copy(new byte[] {0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF}, 0, buffer, 8);
            Win32.SetString(buffer, "ab", 8, Encoding.Unicode);
            Assert.Equal("ab", Win32.GetString(buffer));
            // Four characters need 8 bytes plus a 2-byte zero, more than the 8 allowed, so the
            // last character is dropped to keep a whole zero character; "ab" needed only 4 plus 2.
            Win32.SetString(buffer, "abcd", 8, Encoding.Unicode);
            Assert.Equal("abc", Win32.GetString(buffer));
        }

        [Fact]
        public void ListsTheCollectionsOnceTheServerAnswersAfterAFailedQuery()
        {
            var tc = new TotalCommander();
            string server = Path.Combine(tc.Folder, "tfs.sample.xml");
            string store = File.ReadAllText(server);
            // Broken XML makes the next listing fail; once the file is restored the same path must
            // list again, so the failure is not kept.
            File.WriteAllText(server, "<server");
            Assert.Null(tc.List(@"\tfs.sample"));
            File.WriteAllText(server, store);
            Assert.Equal(new[] {"DefaultCollection <DIR>", "Archive <DIR>"}, tc.List(@"\tfs.sample"));
        }

        [Fact]
        public void KeepsOneServerAHost()
        {
            var tc = new TotalCommander("http://tfs.sample:8080/tfs\nhttp://tfs.sample:8080/tfs/\nhttps://tfs.sample/tfs");
            Assert.Equal(new[] {"tfs.sample <DIR>", "legacy.sample <DIR>", "Add server 0"}, tc.List(@"\"));
        }
    }
}
