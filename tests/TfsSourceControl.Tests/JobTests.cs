/*
 * Exercises the plugin's jobs end to end, each test building a TotalCommander helper over a fresh
 * copy of the sample store. Tests call the entry points for listings, copies, icons and commands,
 * and check the returned lines, codes or log entries, or the texts of any dialog a command opens.
 * Commands that open dialogs go through TotalCommander.Dialog, which runs them on an STA thread
 * and answers or closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using TotalCommander.Plugin.Wfx;
using Xunit;

namespace TfsSourceControl.Tests
{
    /// <summary>
    /// One test a job of shared/jobs.md, through the entry points, on the sample store.
    /// </summary>
    public class JobTests
    {
        const string Collection = @"\tfs.sample\DefaultCollection";
        const string Demo = Collection + @"\Demo";

        [Fact]
        public void LoadsWithItsRootName()
        {
            // The instance is needed only for its constructor, which copies the store and calls
            // FsInitW before the root name is asked for.
            new TotalCommander();
            IntPtr buffer = Marshal.AllocHGlobal(100);
            FsEntryPoints.FsGetDefRootName(buffer, 100);
            Assert.Equal("TFS Version Control", Marshal.PtrToStringAnsi(buffer));
        }

        [Fact]
        public void ListsTheServersAndLegacyCollectionsAndTheAddServerEntry()
        {
            Assert.Equal(new[] {"tfs.sample <DIR>", "legacy.sample <DIR>", "Add server 0"}, new TotalCommander().List(@"\"));
        }

        [Fact]
        public void AddServerRegistersTheAnsweredUrlAndAnEmptyAnswerNothing()
        {
            var tc = new TotalCommander();
            tc.List(@"\");
            TotalCommander.Dialog(() => tc.Execute(@"\Add server", "open"), form => Answer(form, "http://new:8080/tfs"));
            // The answered URL shows up under its host, new, between tfs.sample and legacy.sample.
            Assert.Equal(new[] {"tfs.sample <DIR>", "new <DIR>", "legacy.sample <DIR>", "Add server 0"}, tc.List(@"\"));
            TotalCommander.Dialog(() => tc.Execute(@"\Add server", "open"), form => Answer(form, ""));
            Assert.Equal(4, tc.List(@"\").Count);
        }

        [Fact]
        public void ListsTheCollectionsOfAServerAndTheAddressOfOneWithoutCatalog()
        {
            var tc = new TotalCommander();
            Assert.Equal(new[] {"DefaultCollection <DIR>", "Archive <DIR>"}, tc.List(@"\tfs.sample"));
            Assert.Equal(new[] {"OldCollection <DIR>"}, tc.List(@"\legacy.sample"));
        }

        [Fact]
        public void ListsACollectionWithTheSearchEntriesAndTheChangesetOneOnlyOnSta()
        {
            var tc = new TotalCommander();
            List<string> onSta = null, onMta = null;
            // The listing differs by apartment: on STA it gains Search changesets, on MTA it has
            // only Search shelvesets; Archive, listed on MTA, holds no folders.
            TotalCommander.Run(ApartmentState.STA, () => onSta = tc.List(Collection));
            TotalCommander.Run(ApartmentState.MTA, () => onMta = tc.List(@"\tfs.sample\Archive"));
            Assert.Equal(new[] {"Demo <DIR> 2024-05-03", "Search shelvesets 0", "Search changesets 0"}, onSta);
            Assert.Equal(new[] {"Search shelvesets 0"}, onMta);
        }

        [Fact]
        public void BrowsesFoldersWithSizesAndDatesAndEndsAnEmptyListing()
        {
            var tc = new TotalCommander();
            Assert.Equal(new[] {"docs <DIR> 2024-05-03", "notes..txt 21 2024-05-01"}, tc.List(Demo));
            Assert.Equal(new[] {"intro.txt 28 2024-05-03", "usage.txt 7 2024-05-02"}, tc.List(Demo + @"\docs"));
            // Listing a file rather than a folder ends with ERROR_NO_MORE_FILES, which List turns
            // into an empty list rather than null.
            Assert.Empty(tc.List(Demo + @"\docs\usage.txt"));
        }

        [Fact]
        public void CopiesAFileOutWithItsLatestTextAndProgress()
        {
            var tc = new TotalCommander();
            string local = Path.Combine(tc.Folder, "intro.txt");
            Assert.Equal(0, tc.Get(Demo + @"\docs\intro.txt", local));
            Assert.Equal("Welcome to the Demo project.", File.ReadAllText(local));
            // Progress is reported exactly twice, at 0 and at 100 percent.
            Assert.Equal(new[] {0, 100}, tc.Progress);
        }

        [Fact]
        public void GivesListedServersTheServerIconAndTheRestTheDefault()
        {
            var tc = new TotalCommander();
            tc.List(@"\");
            // Only a server that the root listing returned gets 1; the Add server entry and a
            // collection get 0.
            Assert.Equal(1, tc.Icon(@"\tfs.sample"));
            Assert.Equal(0, tc.Icon(@"\Add server"));
            Assert.Equal(0, tc.Icon(Collection));
        }

        [Fact]
        public void ShowsThePropertiesOfTheRootAServerACollectionAndAFile()
        {
            var tc = new TotalCommander();
            tc.List(@"\");
            Assert.Contains("TFS Version Control", TotalCommander.Dialog(() => tc.Execute(@"\", "properties")));
            Assert.Contains("5a3e0c1d-2b44-4f60-9d1e-000000000001", TotalCommander.Dialog(() => tc.Execute(@"\tfs.sample", "properties")));
            tc.List(@"\tfs.sample");
            string collection = TotalCommander.Dialog(() => tc.Execute(Collection, "properties"));
            Assert.Contains("5a3e0c1d-2b44-4f60-9d1e-000000000002", collection);
            Assert.Contains("http://tfs.sample:8080/tfs/DefaultCollection", collection);
            // Each value must fill a line of its own, since Dialog writes every control text and
            // list row as one line; the date is formatted in the current culture, as
            // DateTime.ToString does.
            string file = TotalCommander.Dialog(() => tc.Execute(Demo + @"\docs\intro.txt", "properties"));
            foreach (string value in new[] {"$/Demo/docs/intro.txt", "28", "3", new DateTime(2024, 5, 3, 9, 15, 0).ToString()})
            {
                Assert.Contains(Environment.NewLine + value + Environment.NewLine, file);
            }
            Assert.Contains("vstfs:///", file);
        }

        [Fact]
        public void SearchShelvesetsListsTheCollectionsShelvesets()
        {
            var tc = new TotalCommander();
            tc.List(Collection);
            Assert.Contains("wip bob", TotalCommander.Dialog(() => tc.Execute(Collection + @"\Search shelvesets", "open")));
        }

        [Fact]
        public void SearchChangesetsListsTheCollectionsChangesets()
        {
            var tc = new TotalCommander();
            TotalCommander.Run(ApartmentState.STA, () => tc.List(Collection));
            string dialog = TotalCommander.Dialog(() => tc.Execute(Collection + @"\Search changesets", "open"));
            Assert.Contains("3 alice", dialog);
            Assert.Contains("1 alice", dialog);
        }

        [Fact]
        public void CommandsOnAnItemFindItsChangesetsTheShelvesetsAndItsHistoryWithTheWorkspace()
        {
            var tc = new TotalCommander();
            // quote c on usage.txt lists rows with 2 bob but none with 1 alice, though the
            // collection-wide search shows 1 alice.
            string changesets = TotalCommander.Dialog(() => tc.Execute(Demo + @"\docs\usage.txt", "quote c"));
            Assert.Contains("2 bob", changesets);
            Assert.DoesNotContain("1 alice", changesets);
            Assert.Contains("wip bob", TotalCommander.Dialog(() => tc.Execute(Demo + @"\docs", "quote s")));
            string history = TotalCommander.Dialog(() => tc.Execute(Demo + @"\docs", "quote H"));
            Assert.Contains("3 alice", history);
            Assert.Contains("alice-pc", history);
        }

        [Fact]
        public void OpeningAFileLeavesItToTotalCommander()
        {
            // FsExecuteFileW returns -1 here, which the test takes as leaving the open to Total
            // Commander.
            Assert.Equal(-1, new TotalCommander().Execute(Demo + @"\docs\intro.txt", "open"));
        }

        [Fact]
        public void ReportsErrorsToTheLogAndIgnoresUnauthorizedSilently()
        {
            var tc = new TotalCommander();
            Assert.Null(tc.List(@"\nowhere"));
            Assert.Equal(3, tc.Get(Demo + @"\missing.txt", Path.Combine(tc.Folder, "missing.txt")));
            // Two entries: one for the unknown server and one for the missing file.
            Assert.Equal(2, tc.Log.Count);
            // An entry is the log type, a space and the message, as the helper's log callback
            // builds it.
            Assert.Equal("6 TFS server: 'nowhere' was not found", tc.Log[0]);
            string server = Path.Combine(tc.Folder, "tfs.sample.xml");
            // Adding a users attribute to the server element makes the listing below unauthorized;
            // it still returns null but adds no log entry.
            File.WriteAllText(server, File.ReadAllText(server).Replace("<server ", "<server users='somebody-else' "));
            Assert.Null(tc.List(@"\tfs.sample\Archive"));
            Assert.Equal(2, tc.Log.Count);
        }

        static void Answer(Form inputBox, string text)
        {
            // Single throws unless the dialog holds exactly one TextBox, and the cast needs the
            // accept button to be a Button.
            inputBox.Controls.OfType<TextBox>().Single().Text = text;
            ((Button) inputBox.AcceptButton).PerformClick();
        }
    }
}
