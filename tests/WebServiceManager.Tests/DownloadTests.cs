/*
 * Exercises WebServiceManager.DownloadList against a StandIn that serves two files written with
 * seeded random bytes, a.bin of 250000 bytes and b.bin of 1000. Each instance gets its own folder
 * and attaches handlers that record every DownLoadListEvent stage and progress percentage; Dispose
 * detaches them, because the manager is a singleton that outlives the instance. Download starts a
 * list and waits until a stage other than START arrives. The tests then check the exact stage
 * sequence, the final progress of 100, byte-identical copies, cancelling, a file that fails
 * mid-list, URLs left out, a concurrent availability check and a refused second download.
 */
namespace ElbeLix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// List downloads of the stand-in service's files, to given targets and into TempDownloadFolder
    /// </summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// The same instance every test gets; anything attached to it must be detached in Dispose
        /// or later tests would still call into this one.
        /// </summary>
        private readonly WebServiceManager manager = WebServiceManager.GetWebServiceManager();
        /// <summary>
        /// A new GUID per instance keeps the served files and targets of separate tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "WebServiceManagerTests", Guid.NewGuid().ToString("N"));
        private readonly string files;
        private readonly StandIn service;
        /// <summary>
        /// Filled from the manager's events; the lock guards the adds, and the tests read it only
        /// after the download has ended.
        /// </summary>
        private readonly List<DownloadStage> stages = new List<DownloadStage>();
        private readonly List<int> progress = new List<int>();
        /// <summary>
        /// Stays set once a terminal stage arrives, so a Wait that starts late still returns.
        /// </summary>
        private readonly ManualResetEventSlim ended = new ManualResetEventSlim();
        /// <summary>
        /// Arguments of the most recent list event, read for InvalidUrls after the end.
        /// </summary>
        private DownLoadListEventArgs last;

        public DownloadTests()
        {
            this.files = Path.Combine(this.folder, "served");
            Directory.CreateDirectory(this.files);
            // Seed 7 gives the same contents on every run; the sizes sum to 250000 + 1000 =
            // 251000, the total passed to DownloadList below.
            Random random = new Random(7);
            foreach (KeyValuePair<string, int> file in new Dictionary<string, int> { { "a.bin", 250000 }, { "b.bin", 1000 } })
            {
                byte[] bytes = new byte[file.Value];
                random.NextBytes(bytes);
                File.WriteAllBytes(Path.Combine(this.files, file.Key), bytes);
            }

            // Serves the files written above, under the URLs Url builds.
            this.service = new StandIn("catalog.xml", this.files);
            this.manager.DownLoadListEvent += this.OnDownLoadList;
            this.manager.DownloadListProgressEvent += this.OnProgress;
        }

        public void Dispose()
        {
            this.manager.DownLoadListEvent -= this.OnDownLoadList;
            this.manager.DownloadListProgressEvent -= this.OnProgress;
            this.service.Dispose();
        }

        private void OnDownLoadList(object sender, DownLoadListEventArgs a)
        {
            lock (this.stages)
            {
                this.stages.Add(a.downloadListStatus);
            }

            this.last = a;
            // START only shows the download began; any later stage ends the wait in Download.
            if (a.downloadListStatus != DownloadStage.START)
            {
                this.ended.Set();
            }
        }

        private void OnProgress(object sender, DownloadListProgressEventArgs a)
        {
            // Percentages; the tests expect the last one to be 100 after a full download.
            this.progress.Add(a.downloadListProgressprogressCount);
        }

        private string Url(string name)
        {
            // The file's URL is service.BaseUrl with the name appended.
            return this.service.BaseUrl + name;
        }

        private string Target(string name)
        {
            // The targets and sub folders don't exist beforehand, so the download has to create
            // them; a file named targets blocks that.
            return Path.Combine(this.folder, "targets", "sub", name);
        }

        private void AssertSame(string served, string downloaded)
        {
            // Compares every byte, so a truncated or altered copy fails.
            Assert.Equal(File.ReadAllBytes(Path.Combine(this.files, served)), File.ReadAllBytes(downloaded));
        }

        private void Download(Func<bool> start)
        {
            // A false return means the list was refused before it started; StandIn.Wait caps the
            // wait for the end.
            Assert.True(start());
            Assert.True(this.ended.Wait(StandIn.Wait), "the download did not end");
        }

        private Dictionary<string, string> BothToTargets()
        {
            return new Dictionary<string, string> { { this.Url("a.bin"), this.Target("a.bin") }, { this.Url("b.bin"), this.Target("b.bin") } };
        }

        /// <summary>
        /// Downloads a.bin and b.bin to their targets, given their size, with a progress handler
        /// attached, and leaves time for stages raised after the first end
        /// </summary>
        private void DownloadBothWith(WebServiceManager.DownloadListProgressEventHandler onProgress)
        {
            // Attached for this download only, ahead of the manager's own calls, and removed even
            // if an assertion fails.
            this.manager.DownloadListProgressEvent += onProgress;
            try
            {
                // 251000 is the sum of both file sizes.
                this.Download(() => this.manager.DownloadList(this.BothToTargets(), 251000));
            }
            finally
            {
                this.manager.DownloadListProgressEvent -= onProgress;
            }

            // Gives a second END or CANCELED raised after the first end time to show up in stages.
            Thread.Sleep(500);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FilesLandAtTheirTargets(bool sizeGiven)
        {
            Dictionary<string, string> pairs = this.BothToTargets();
            // Covers both overloads, with and without the total size.
            this.Download(() => sizeGiven ? this.manager.DownloadList(pairs, 251000) : this.manager.DownloadList(pairs));
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
            Assert.Equal(100, this.progress.Last());
            this.AssertSame("a.bin", this.Target("a.bin"));
            this.AssertSame("b.bin", this.Target("b.bin"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FilesLandInTheTempDownloadFolder(bool sizeGiven)
        {
            // List downloads with only URLs go to this folder, each file under its URL's last
            // segment, as the assertions below check.
            this.manager.TempDownloadFolder = Path.Combine(this.folder, "temp");
            List<string> urls = new List<string> { this.Url("a.bin"), this.Url("b.bin") };
            this.Download(() => sizeGiven ? this.manager.DownloadList(urls, 251000) : this.manager.DownloadList(urls));
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
            Assert.Equal(100, this.progress.Last());
            this.AssertSame("a.bin", Path.Combine(this.folder, "temp", "a.bin"));
            this.AssertSame("b.bin", Path.Combine(this.folder, "temp", "b.bin"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OneCancelEndsTheDownloadOnce(bool whileFetching)
        {
            // The first progress event comes from the download thread before any file is fetched;
            // a later one comes once the first bytes of a.bin are written.
            WebServiceManager.DownloadListProgressEventHandler cancel = (s, a) =>
            {
                // With whileFetching false the first progress event cancels before any file is
                // fetched; with true the cancel waits until some of a.bin has been written.
                if (!whileFetching || a.DownloadCompleted > 0)
                {
                    this.manager.CancelDownloads();
                }
            };
            this.DownloadBothWith(cancel);
            // Exactly one CANCELED: cancelling must end the list once, with no END or second
            // CANCELED after it.
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.CANCELED }, this.stages.ToArray());
            Assert.False(this.manager.IsDownloadinProgress());
            // a.bin may be missing or partial, but never the full 250000 bytes.
            Assert.True(!File.Exists(this.Target("a.bin")) || new FileInfo(this.Target("a.bin")).Length < 250000, "a.bin was fetched whole");
            Assert.False(File.Exists(this.Target("b.bin")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FileThatFailsEndsTheList(bool targetBlocked)
        {
            // a.bin passes the check for missing URLs, then is gone from the server before it is
            // fetched; or a file stands where the targets' folder must be made.
            if (targetBlocked)
            {
                // A file where the targets folder must go makes creating targets/sub fail.
                File.WriteAllText(Path.Combine(this.folder, "targets"), string.Empty);
            }

            WebServiceManager.DownloadListProgressEventHandler remove = (s, a) =>
            {
                if (!targetBlocked)
                {
                    // Runs on every progress event; File.Delete does not throw once the file is
                    // already gone.
                    File.Delete(Path.Combine(this.files, "a.bin"));
                }
            };
            this.DownloadBothWith(remove);
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.FAILURE }, this.stages.ToArray());
            // The list stops at the failing file, so b.bin is never written.
            Assert.False(File.Exists(this.Target("b.bin")));
            Assert.False(this.manager.IsDownloadinProgress());
        }

        [Fact]
        public void AvailabilityCheckLeavesARunningDownloadAlone()
        {
            ManualResetEventSlim fetching = new ManualResetEventSlim();
            ManualResetEventSlim serviceChecked = new ManualResetEventSlim();
            // Holds the download on its first progress event until the availability check is done,
            // so the check runs mid-download.
            WebServiceManager.DownloadListProgressEventHandler hold = (s, a) =>
            {
                fetching.Set();
                serviceChecked.Wait(StandIn.Wait);
            };
            this.manager.DownloadListProgressEvent += hold;
            try
            {
                Assert.True(this.manager.DownloadList(this.BothToTargets(), 251000));
                Assert.True(fetching.Wait(StandIn.Wait));
                // The check must succeed without cancelling the held download; the stages below
                // stay START then END.
                Assert.True(this.manager.CheckServiceAvailability());
                serviceChecked.Set();
                Assert.True(this.ended.Wait(StandIn.Wait), "the download did not end");
            }
            finally
            {
                this.manager.DownloadListProgressEvent -= hold;
            }

            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
            this.AssertSame("a.bin", this.Target("a.bin"));
            this.AssertSame("b.bin", this.Target("b.bin"));
        }

        [Fact]
        public void UrlThatDoesNotExistIsLeftOut()
        {
            // nope.bin does not exist on the server; it must be dropped from the list while b.bin
            // still downloads.
            this.Download(() => this.manager.DownloadList(new Dictionary<string, string> { { this.Url("nope.bin"), this.Target("nope.bin") }, { this.Url("b.bin"), this.Target("b.bin") } }));
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
            // The last event reports the dropped URL and nothing else.
            Assert.Equal(new[] { this.Url("nope.bin") }, this.last.InvalidUrls.ToArray());
            this.AssertSame("b.bin", this.Target("b.bin"));
            Assert.False(File.Exists(this.Target("nope.bin")));
        }

        [Fact]
        public void ListOfOnlyMissingUrlsEndsWithNothingWritten()
        {
            this.Download(() => this.manager.DownloadList(new Dictionary<string, string> { { this.Url("nope.bin"), this.Target("nope.bin") } }));
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
            // With nothing valid left, no target folder is even created.
            Assert.False(Directory.Exists(Path.Combine(this.folder, "targets")));
        }

        [Fact]
        public void SecondDownloadIsRefusedWhileOneRuns()
        {
            // Null means the handler never ran, which Assert.False also rejects, unlike a refused
            // call that returns false.
            bool? secondStarted = null;
            WebServiceManager.DownLoadListEventHandler second = (s, a) =>
            {
                if (a.downloadListStatus == DownloadStage.START)
                {
                    // Called from the START handler, while the first download is running.
                    secondStarted = this.manager.DownloadList(new List<string> { this.Url("b.bin") });
                }
            };
            this.manager.DownLoadListEvent += second;
            try
            {
                this.Download(() => this.manager.DownloadList(new Dictionary<string, string> { { this.Url("b.bin"), this.Target("b.bin") } }));
            }
            finally
            {
                this.manager.DownLoadListEvent -= second;
            }

            Assert.False(secondStarted);
            // One START and one END: the refused call raised no stages of its own.
            Assert.Equal(new[] { DownloadStage.START, DownloadStage.END }, this.stages.ToArray());
        }
    }
}
