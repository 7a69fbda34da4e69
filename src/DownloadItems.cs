/*
 * Downloads a list of URLs to local files, reporting start, progress, per-item, cancel, failure
 * and end events through the WebServiceManager held in Wmgr. dwDownloadList checks each URL with a
 * HEAD request and drops the failing ones together with their targets. It then either sums file
 * sizes with further HEAD requests or takes ListSize as given, and calls dwDownloadURL for each
 * URL in turn; dwDownloadURL wraps DownloadFromURL, which streams the bytes into a file. The three
 * methods share _completedSize, _progressCount and _packageSize for list-wide progress,
 * _isCancelHandled so that CANCELED is raised at most once, and _isAborted so that a failed file
 * stops the list. Wmgr, UrlList and, when used, TargetUrlList and ListSize must be set before
 * dwDownloadList is called.
 */
namespace ElbeLix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Cache;

    /// <summary>
    /// This class carries out list download task
    /// </summary>
    internal class DownloadItems
    {
        /// <summary>
        /// Percent scale for progress and for the final 100% event; it also splits a given ListSize
        /// into 100 progress steps.
        /// </summary>
        private const int HUNDRED = 100;
        private const int THOUSAND = 1000;
        /// <summary>
        /// Estimate reported before any timing data exists, in the same unit CalculateEstimatedTime
        /// returns, which is seconds because that method divides milliseconds by THOUSAND.
        /// </summary>
        private const int DEFAULT_ESTIMATED_TIME = 10;
        /// <summary>
        /// Read buffer size of 102,400 bytes; flushing and cancel checks happen each time a file's
        /// byte count crosses a multiple of it.
        /// </summary>
        private const int DOWNLOAD_CHUNK_SIZE = 1024 * 100;
        /// <summary>
        /// The size phase raises one progress event per block of about a quarter of the list; for
        /// example, 10 URLs give a block of 2 and five events.
        /// </summary>
        private const int SIZE_CHECK_STEPS = 4;
        /// <summary>
        /// With measured sizes, the package size divided by 94 gives the bytes per progress step,
        /// leaving the first points of the bar to the size phase.
        /// </summary>
        private const int DOWNLOAD_PROGRESS_STEPS = 94;
        /// <summary>
        /// Floor for progress after the size phase, and the offset added to the download percentage
        /// when sizes were measured.
        /// </summary>
        private const int SIZE_CHECK_PROGRESS = 5;
        private List<int> _removelist = new List<int>();
        /// <summary>
        /// Every DownLoadListEvent passes this same list object; a URL repeated in UrlList that
        /// fails the check is added once per occurrence.
        /// </summary>
        private List<string> invalidURLs = new List<string>();
        /// <summary>
        /// Manager that owns the cancel flag, the in-progress flags, the event raisers, the
        /// credentials, the log and the temp folder.
        /// </summary>
        internal WebServiceManager Wmgr;
        /// <summary>
        /// URLs to fetch; dwDownloadList removes the URLs that fail the HEAD check from this list
        /// in place.
        /// </summary>
        internal List<string> UrlList;
        /// <summary>
        /// Destination paths paired with UrlList by index; read only when IsTargetUrlsGiven is
        /// true.
        /// </summary>
        internal List<string> TargetUrlList;
        internal bool IsTargetUrlsGiven;
        /// <summary>
        /// Total bytes of the list; it becomes the package size only when IsPackageSizeGiven is
        /// true, and then no HEAD size requests are made.
        /// </summary>
        internal long ListSize;
        internal bool IsPackageSizeGiven;
        /// <summary>
        /// Rebuilt on each dwDownloadList call: the URLs actually downloaded, in order, with
        /// indexes matching ValidTargetUrlList.
        /// </summary>
        internal List<string> ValidUrlList;
        internal List<string> ValidTargetUrlList;
        internal int DownloadingItemNumber;
        /// <summary>
        /// Bytes written across the whole list, not per file; it drives the list percentage.
        /// </summary>
        private long _completedSize;
        /// <summary>
        /// Current list progress in percent units, and also the multiplier for the next progress
        /// threshold.
        /// </summary>
        private int _progressCount;
        /// <summary>
        /// Set just before the first file starts, and used as the basis for the time estimate.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Total expected bytes, either summed from HEAD sizes or copied from ListSize.
        /// </summary>
        private long _packageSize;
        /// <summary>
        /// Number of URLs per size-phase progress event, never less than 1.
        /// </summary>
        private int _fileBlockSize;
        /// <summary>
        /// Bytes per progress step during the download phase.
        /// </summary>
        private long _downloadBlockSize;
        /// <summary>
        /// Index in ValidUrlList of the item currently downloading.
        /// </summary>
        private int _itemNumber;
        /// <summary>
        /// Set by whichever of the three methods notices cancellation first; once it is true, no
        /// further CANCELED event is raised, and nothing here resets it.
        /// </summary>
        private bool _isCancelHandled;
        /// <summary>
        /// Set when DownloadFromURL fails, so dwDownloadList stops instead of starting the next
        /// URL.
        /// </summary>
        private bool _isAborted;

        /// <summary>
        /// Store client login credentials.
        /// </summary>
        public ICredentials Credentials { get; set; }

        /// <summary>
        /// downloads list of item
        /// </summary>
        public void dwDownloadList()
        {
            // Exceptions not handled further down reach the catch, which clears both flags and
            // raises an error followed by FAILURE.
            try
            {
                long downloadSize = 0;
                this.Wmgr.IsDownloadListInProgress = true;

                // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Start
                DownLoadListEventArgs downloadlistEventArgsStart = new DownLoadListEventArgs(
                                                                        this.Wmgr.ThreadKey,
                                                                        DownloadStage.START,
                                                                        invalidURLs);
                // The START args hold a reference to invalidURLs, not a copy, so a handler that
                // keeps it later sees the URLs added by the check below.
                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsStart);

                // Both valid lists start empty on each call, so item indexes refer only to this
                // run's URLs.
                this.ValidUrlList = new List<string>();
                this.ValidTargetUrlList = new List<string>();
                // Sends one HEAD request per URL through isURLExists; any reply other than 200
                // marks the URL invalid, and a malformed URL string throws instead and ends in the
                // catch below.
                foreach (string url in this.UrlList)
                {
                    if (isURLExists(url))
                    {
                        continue;
                    }
                    else
                    {
                        invalidURLs.Add(url);
                    }
                }

                if (this.IsTargetUrlsGiven)
                {
                    // Targets of the URLs that are left out go too, so each file keeps its own target.
                    this.TargetUrlList = this.TargetUrlList.Where((target, index) => !this.isInvalidUrl(this.UrlList[index])).ToList();
                }

                // Must run after the target filter, because that filter looks up UrlList by
                // position; removing first would shift positions and pair targets with the wrong
                // URLs. RemoveAll drops every copy of an invalid URL.
                this.UrlList.RemoveAll(isInvalidUrl);
                // When no URL survives, END is raised rather than FAILURE, carrying the invalid
                // list, and the log records a failure.
                if (this.UrlList.Count == 0)
                {
                    this.Wmgr.IsDownloadUrlInProgress = false;
                    this.Wmgr.IsDownloadListInProgress = false;
                    DownLoadListEventArgs downloadlistEventArgsEnd = new DownLoadListEventArgs(
                                                                            this.Wmgr.ThreadKey,
                                                                            DownloadStage.END,
                                                                            invalidURLs);
                    this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsEnd);
                    this.Wmgr.Log(WebServiceManagerResource.Failed + WebServiceManagerResource.Colon + WebServiceManagerResource.dwDownloadList);
                    return;
                }

                this._itemNumber = 0;
                this._progressCount = 0;
                this._completedSize = 0;

                // Opening progress event at item zero with zero completed bytes.
                DownloadListProgressEventArgs eventargs = new DownloadListProgressEventArgs(
                                                    this.Wmgr.ThreadKey,
                                                    this._itemNumber,
                                                    this._progressCount,
                                                    this._packageSize,
                                                    this._completedSize,
                                                    DEFAULT_ESTIMATED_TIME);
                this.Wmgr.OnRaiseDownloadListProgressEvent(eventargs);

                int urlNumber = 0;

                // Two paths follow: measure each file's size with a HEAD request, or trust
                // ListSize and skip the size phase.
                if (false == this.IsPackageSizeGiven)
                {
                    // For example, 3 URLs give 3 / 4 = 0, which is raised to 1 below so the modulo
                    // never divides by zero.
                    this._fileBlockSize = this.UrlList.Count / SIZE_CHECK_STEPS;

                    if (0 == this._fileBlockSize)
                    {
                        this._fileBlockSize = 1;
                    }
                    foreach (string url in this.UrlList)
                    {
                        // GetDownloadSize returns -1 on any request error; cancel is polled after
                        // each request so a long size phase can be stopped.
                        downloadSize = this.GetDownloadSize(url);
                        if (this.Wmgr.CancelDownload)
                        {
                            if (false == this._isCancelHandled)
                            {
                                this.Wmgr.IsDownloadUrlInProgress = false;
                                this.Wmgr.IsDownloadListInProgress = false;

                                // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Canceled
                                DownLoadListEventArgs downloadlistEventArgsCanceled = new DownLoadListEventArgs(
                                                                                            this.Wmgr.ThreadKey,
                                                                                            DownloadStage.CANCELED,
                                                                                            invalidURLs);
                                this._isCancelHandled = true;
                                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsCanceled);
                                this.Wmgr.Log(WebServiceManagerResource.Canceled + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                            }

                            return;
                        }

                        // A negative size fails the whole list, not just this URL;
                        // HttpWebResponse.ContentLength is also -1 when the server sends no
                        // length, so such a reply fails the list here.
                        if (downloadSize < 0)
                        {
                            this.Wmgr.IsDownloadUrlInProgress = false;
                            this.Wmgr.IsDownloadListInProgress = false;

                            ErrorEventArgs errorEventArgsInvalidUrl = new ErrorEventArgs(this.Wmgr.ThreadKey, WebServiceManagerResource.CanNotProcessUrlList);
                            this.Wmgr.OnErrorEvent(errorEventArgsInvalidUrl);

                            // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Failure
                            DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                    this.Wmgr.ThreadKey,
                                                                    DownloadStage.FAILURE,
                                                                    invalidURLs);
                            this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);
                            return;
                        }

                        // The valid lists grow in step so that itemNumber indexes both inside
                        // DownloadFromURL; urlNumber indexes TargetUrlList, which was already
                        // filtered to match UrlList.
                        this.ValidUrlList.Add(url);
                        if (this.IsTargetUrlsGiven)
                        {
                            this.ValidTargetUrlList.Add(this.TargetUrlList[urlNumber]);
                        }

                        this._packageSize = this._packageSize + downloadSize;
                        urlNumber++;

                        // One progress event per block of URLs; with 10 URLs and a block of 2, the
                        // count runs from 1 to 5.
                        if (0 == urlNumber % this._fileBlockSize)
                        {
                            this._progressCount++;
                            DownloadListProgressEventArgs eventargsSizeCheckStep = new DownloadListProgressEventArgs(
                                                                        this.Wmgr.ThreadKey,
                                                                        this._itemNumber,
                                                                        this._progressCount,
                                                                        this._packageSize,
                                                                        this._completedSize,
                                                                        DEFAULT_ESTIMATED_TIME);
                            this.Wmgr.OnRaiseDownloadListProgressEvent(eventargsSizeCheckStep);
                        }
                    }

                    // Compares the filtered UrlList with the URLs that passed the size check; any
                    // difference reports InvalidUrls and FAILURE.
                    if (this.UrlList.Count != this.ValidUrlList.Count)
                    {
                        this.Wmgr.IsDownloadUrlInProgress = false;
                        this.Wmgr.IsDownloadListInProgress = false;
                        ErrorEventArgs errorEventArgsInvalidUrl = new ErrorEventArgs(this.Wmgr.ThreadKey, WebServiceManagerResource.InvalidUrls);
                        this.Wmgr.OnErrorEvent(errorEventArgsInvalidUrl);
                        DownLoadListEventArgs downloadlistEventArgsInvalid = new DownLoadListEventArgs(
                                                                this.Wmgr.ThreadKey,
                                                                DownloadStage.FAILURE,
                                                                this.invalidURLs);
                        this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsInvalid);
                        this.Wmgr.Log(WebServiceManagerResource.Failed + WebServiceManagerResource.Colon + WebServiceManagerResource.dwDownloadList);
                        return;
                    }

                    // Adds one step for finishing the size phase, with a floor of
                    // SIZE_CHECK_PROGRESS; 3 URLs reach 3, plus 1 gives 4, raised to 5, while 10
                    // URLs reach 5 plus 1, giving 6.
                    this._progressCount = this._progressCount + 1;
                    if (this._progressCount < SIZE_CHECK_PROGRESS)
                    {
                        this._progressCount = SIZE_CHECK_PROGRESS;
                    }

                    DownloadListProgressEventArgs eventargsSizeCheckDone = new DownloadListProgressEventArgs(
                                                                    this.Wmgr.ThreadKey,
                                                                    this._itemNumber,
                                                                    this._progressCount,
                                                                    this._packageSize,
                                                                    this._completedSize,
                                                                    DEFAULT_ESTIMATED_TIME);
                    this.Wmgr.OnRaiseDownloadListProgressEvent(eventargsSizeCheckDone);

                    // For example, 940,000 bytes give 10,000 bytes per step; a package under 94
                    // bytes gives 0, which is raised to 1.
                    this._downloadBlockSize = this._packageSize / DOWNLOAD_PROGRESS_STEPS;
                    if (0 == this._downloadBlockSize)
                    {
                        this._downloadBlockSize = 1;
                    }
                }
                else
                {
                    // With sizes given, every URL that passed the HEAD check is taken without a
                    // size request, and the target index advances only when targets exist.
                    urlNumber = 0;
                    foreach (string url in this.UrlList)
                    {
                        this.ValidUrlList.Add(url);
                        if (this.IsTargetUrlsGiven)
                        {
                            this.ValidTargetUrlList.Add(this.TargetUrlList[urlNumber++]);
                        }
                    }

                    // Initialising package size with list size
                    this._packageSize = this.ListSize;

                    // Uses a hundred steps because no size phase took a share; lists under 100
                    // bytes give 0 here.
                    this._downloadBlockSize = this._packageSize / HUNDRED;
                }

                // The timer starts after the size phase, so the estimated time covers only the
                // transfer.
                this._startTime = DateTime.Now;

                // Files download one after another inside this call; the position in ValidUrlList
                // is passed on so DownloadFromURL picks the matching target.
                foreach (string url in this.ValidUrlList)
                {
                    this.dwDownloadURL(url, this._itemNumber);

                    // A file that failed has raised FAILURE already, so the rest of the list is not fetched.
                    if (this._isAborted)
                    {
                        return;
                    }

                    this._itemNumber++;

                    // DownloadFromURL returns quietly after a cancel, so the flag is checked again
                    // here, and _isCancelHandled keeps CANCELED from being raised twice.
                    if (this.Wmgr.CancelDownload)
                    {
                        if (false == this._isCancelHandled)
                        {
                            this.Wmgr.IsDownloadUrlInProgress = false;
                            this.Wmgr.IsDownloadListInProgress = false;

                            // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Canceled
                            DownLoadListEventArgs downloadlistEventArgsCanceled = new DownLoadListEventArgs(
                                                                                    this.Wmgr.ThreadKey,
                                                                                    DownloadStage.CANCELED,
                                                                                    invalidURLs);
                            this._isCancelHandled = true;
                            this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsCanceled);
                            this.Wmgr.Log(WebServiceManagerResource.Canceled + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                        }

                        return;
                    }
                }

                this.Wmgr.IsDownloadListInProgress = false;

                // progress displaying 100% when list download is complete.
                DownloadListProgressEventArgs eventargsComplete = new DownloadListProgressEventArgs(
                                                this.Wmgr.ThreadKey,
                                                this._itemNumber - 1,
                                                HUNDRED,
                                                this._packageSize,
                                                this._packageSize,
                                                DEFAULT_ESTIMATED_TIME);
                // The final event reports the last item's index (_itemNumber minus one, since it
                // was incremented after each file), 100, and a completed size equal to the package
                // size whatever bytes were counted.
                this.Wmgr.OnRaiseDownloadListProgressEvent(eventargsComplete);

                DownLoadListEventArgs downloadlistEventArgsEND = new DownLoadListEventArgs(
                                                                    this.Wmgr.ThreadKey,
                                                                    DownloadStage.END,
                                                                    invalidURLs);
                // END follows the 100% event; IsDownloadUrlInProgress was already cleared by the
                // last dwDownloadURL call.
                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsEND);
            }
            catch (Exception e)
            {
                // Reached by errors outside the per-file handlers, such as a malformed URL in the
                // HEAD check or an indexing error while pairing targets.
                this.Wmgr.IsDownloadUrlInProgress = false;
                this.Wmgr.IsDownloadListInProgress = false;
                ErrorEventArgs errorEventArgs = new ErrorEventArgs(this.Wmgr.ThreadKey, e.Message);
                this.Wmgr.OnErrorEvent(errorEventArgs);

                // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Failure
                DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                        this.Wmgr.ThreadKey,
                                                                        DownloadStage.FAILURE,
                                                                        invalidURLs);
                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);
                this.Wmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + e.Message);
            }
        }

        /// <summary>
        /// Compares strings ordinally with == in a linear scan of invalidURLs; it serves as the
        /// predicate for both the target filter and RemoveAll.
        /// </summary>
        private bool isInvalidUrl(string url)
        {
            foreach (var item in this.invalidURLs)
            {
                if (url == item)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends a HEAD request and returns true only for status 200; GetResponse throws on error
        /// statuses and network failures, and the catch turns those into false.
        /// </summary>
        public bool isURLExists(string url)
        {
            // Create runs outside the try, so an unsupported or malformed URL throws to the caller
            // instead of returning false.
            var webRequest = WebRequest.Create(url);
            webRequest.Method = WebServiceManagerResource.HEAD;

            try
            {
                using (var httpWebResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// downloads url available
        /// </summary>
        /// <param name="url">
        /// url which is to downloaded
        /// </param>
        /// <param name="itemNumber">
        /// position of url in the List
        /// </param>
        public void dwDownloadURL(string url, int itemNumber)
        {
            // Wraps one file: a cancel check, the item Start event, the transfer, another cancel
            // check, then the item End event. Exceptions caught here raise an error and FAILURE
            // but do not set _isAborted.
            try
            {
                this.Wmgr.IsDownloadUrlInProgress = true;
                // A cancel requested before this item starts yields CANCELED once, without
                // touching the network.
                if (this.Wmgr.CancelDownload)
                {
                    if (false == this._isCancelHandled)
                    {
                        this.Wmgr.IsDownloadUrlInProgress = false;
                        this.Wmgr.IsDownloadListInProgress = false;
                        DownLoadListEventArgs downloadlistEventArgsCanceled = new DownLoadListEventArgs(
                                                                            this.Wmgr.ThreadKey,
                                                                            DownloadStage.CANCELED,
                                                                            invalidURLs);
                        this._isCancelHandled = true;
                        this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsCanceled);
                        this.Wmgr.Log(WebServiceManagerResource.Canceled + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                    }

                    return;
                }

                DownloadWebItemEventArgs durlEventArgsStart = new DownloadWebItemEventArgs(
                                                            this.Wmgr.ThreadKey,
                                                            WebServiceManagerResource.Start);
                this.Wmgr.OnRaiseDownloadWebItemEvent(durlEventArgsStart);

                // DownloadFromURL handles its own exceptions and returns; on failure it sets
                // _isAborted, which dwDownloadList checks after this call.
                this.DownloadFromURL(url, itemNumber);

                // Checks cancel again because DownloadFromURL returns without setting any flag
                // when it stops on a cancel.
                if (this.Wmgr.CancelDownload)
                {
                    if (false == this._isCancelHandled)
                    {
                        this.Wmgr.IsDownloadUrlInProgress = false;
                        this.Wmgr.IsDownloadListInProgress = false;
                        DownLoadListEventArgs downloadlistEventArgsCanceled = new DownLoadListEventArgs(
                            this.Wmgr.ThreadKey,
                            DownloadStage.CANCELED,
                            this.invalidURLs);

                        this._isCancelHandled = true;
                        this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsCanceled);
                        this.Wmgr.Log(WebServiceManagerResource.Canceled + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                    }

                    return;
                }

                // Also reached after DownloadFromURL reports a failure, since that method returns
                // normally.
                DownloadWebItemEventArgs durlEventArgsEnd = new DownloadWebItemEventArgs(
                                                            this.Wmgr.ThreadKey,
                                                            WebServiceManagerResource.End);
                this.Wmgr.OnRaiseDownloadWebItemEvent(durlEventArgsEnd);
                // Both flags are cleared after each item; the next call sets the URL flag again at
                // its start.
                this.Wmgr.IsDownloadListInProgress = false;
                this.Wmgr.IsDownloadUrlInProgress = false;
            }
            catch (Exception e)
            {
                this.Wmgr.IsDownloadUrlInProgress = false;
                this.Wmgr.IsDownloadListInProgress = false;

                ErrorEventArgs errorEventArgs = new ErrorEventArgs(this.Wmgr.ThreadKey, e.Message);
                this.Wmgr.OnErrorEvent(errorEventArgs);

                // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Failure
                DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                        this.Wmgr.ThreadKey,
                                                                        DownloadStage.FAILURE,
                                                                        invalidURLs);
                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);

                this.Wmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + e.Message);
            }
        }

        /// <summary>
        /// Downloads file from url
        /// </summary>
        /// <param name="url">
        /// url of file to download
        /// </param>
        /// <param name="itemNumber">
        /// position of url in the list
        /// </param>
        private void DownloadFromURL(string url, int itemNumber)
        {
            // Opens two connections to the URL: an HttpWebRequest response and a WebClient stream
            // that supplies the bytes. The finally releases the file, the stream and the response
            // on every exit, including early returns.
            Stream stream = null;

            // Size of the file in bytes

            long fileSize = 0;

            // Bytes already downloaded
            long bytesDownloaded = 0;

            // One 100 KiB buffer is reused for every read of this file.
            byte[] buffer = new byte[DOWNLOAD_CHUNK_SIZE];

            HttpWebResponse response = null;

            double estimatedtimeleft = DEFAULT_ESTIMATED_TIME;    // constant to display maximum time left
            FileStream clientFile = null;
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // Bypasses the request cache so the reply comes from the server.
                httpWebRequest.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                httpWebRequest.Method = WebServiceManagerResource.GET;

                using (WebClient client = new WebClient())
                {
                    // getting data using live stream instead of downloadings file and then reading it
                    // https via url is resolved using this
                    stream = client.OpenRead(url);

                    fileSize = response.ContentLength;
                    Uri uri = new Uri(url);
                    string[] segments = uri.Segments;

                    // With targets, the file goes to ValidTargetUrlList[itemNumber] and its folder
                    // is created if needed; otherwise it goes into the manager's temp folder under
                    // a name taken from the URL.
                    if (true == this.IsTargetUrlsGiven)
                    {
                        Uri u = new Uri(this.ValidTargetUrlList[itemNumber]);
                        // The folder is the target string minus its last URI segment and the
                        // separator before it; "C:\dl\a.bin" has last segment "a.bin", so 11 − 5 −
                        // 1 = 5 characters remain, giving "C:\dl".
                        DirectoryInfo di = new DirectoryInfo(this.ValidTargetUrlList[itemNumber].Remove(this.ValidTargetUrlList[itemNumber].Length - u.Segments[u.Segments.Length - 1].Length - 1));
                        try
                        {
                            if (di.Exists == true)
                            {
                                // FileMode.Create replaces any existing file at the target path.
                                clientFile = new FileStream(this.ValidTargetUrlList[itemNumber], FileMode.Create, FileAccess.Write, FileShare.Write);
                            }
                            else
                            {
                                // Creates the folder, including any missing parent folders, before
                                // opening the file.
                                di.Create();
                                clientFile = new FileStream(this.ValidTargetUrlList[itemNumber], FileMode.Create, FileAccess.Write, FileShare.Write);
                            }
                        }
                        catch (Exception e)
                        {
                            // A folder or file error here stops the whole list: it raises an error
                            // and FAILURE and sets _isAborted, and the finally then closes the
                            // stream and the response.
                            this.Wmgr.IsDownloadUrlInProgress = false;
                            this.Wmgr.IsDownloadListInProgress = false;
                            ErrorEventArgs errorEventArgs = new ErrorEventArgs(this.Wmgr.ThreadKey, e.Message);
                            this.Wmgr.OnErrorEvent(errorEventArgs);

                            // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Failure
                            DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                                    this.Wmgr.ThreadKey,
                                                                                    DownloadStage.FAILURE,
                                                                                    invalidURLs);
                            this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);
                            this._isAborted = true;
                            this.Wmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + e.Message);
                            return;
                        }
                    }
                    else
                    {
                        // Takes the last path segment, percent-decodes it and passes it through
                        // Path.GetFileName, so a decoded separator cannot add folders; for
                        // example, "my%20file.zip" gives "my file.zip".
                        string fileName = Path.GetFileName(Uri.UnescapeDataString(segments[segments.Length - 1]));
                        // Empty, "." and ".." cannot name a file in the temp folder; the
                        // ArgumentException goes to the outer catch and aborts the list.
                        if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                        {
                            throw new ArgumentException(WebServiceManagerResource.Invalidtargetgiven);
                        }

                        // FileMode.Create overwrites a file of the same name left by an earlier
                        // item or run.
                        clientFile = new FileStream(this.Wmgr.TempDownloadFolder + WebServiceManagerResource.ForwardSlash + fileName, FileMode.Create, FileAccess.Write, FileShare.Write);
                    }
                }

                // Guards the copy loop, which writes to clientFile; it reports Invalidtargetgiven
                // and FAILURE.
                if (null == clientFile)
                {
                    this.Wmgr.IsDownloadUrlInProgress = false;
                    this.Wmgr.IsDownloadListInProgress = false;
                    ErrorEventArgs errorEventArgs = new ErrorEventArgs(this.Wmgr.ThreadKey, WebServiceManagerResource.Invalidtargetgiven);
                    this.Wmgr.OnErrorEvent(errorEventArgs);

                    // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Failure
                    DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                            this.Wmgr.ThreadKey,
                                                                            DownloadStage.FAILURE,
                                                                            invalidURLs);
                    this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);
                    this.Wmgr.Log(WebServiceManagerResource.Failed + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                    return;
                }

                // Initialize the buffer
                buffer.Initialize();

                // Read from response and write to file
                int bytesSize = 0;

                // setting stream read time out to 10 secs
                stream.ReadTimeout = 10000;
                // Read returns 0 at the end of the stream; the 10-second ReadTimeout set above
                // makes a stalled server throw into the catch.
                while ((bytesSize = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    clientFile.Write(buffer, 0, bytesSize);
                    // _completedSize is the list-wide total used for percentages, while
                    // bytesDownloaded counts this file only and is used for chunk boundaries.
                    this._completedSize = this._completedSize + bytesSize;
                    bytesDownloaded = bytesDownloaded + bytesSize;

                    // Reads return any number of bytes, so this runs once each time a read passes a chunk boundary.
                    if (bytesDownloaded % DOWNLOAD_CHUNK_SIZE < bytesSize)
                    {
                        clientFile.Flush();
                        // Cancel is noticed only at chunk boundaries, so up to about one more
                        // chunk is written after cancellation is requested.
                        if (true == this.Wmgr.CancelDownload)
                        {
                            if (false == this._isCancelHandled)
                            {
                                clientFile.Close();
                                stream.Close();
                                response.Close();
                                this.Wmgr.IsDownloadUrlInProgress = false;
                                this.Wmgr.IsDownloadListInProgress = false;

                                // Raise DownLoadListEvent with DownloadListStatus WebServiceManagerResource.Canceled
                                DownLoadListEventArgs downloadlistEventArgsCanceled = new DownLoadListEventArgs(
                                                                                        this.Wmgr.ThreadKey,
                                                                                        DownloadStage.CANCELED,
                                                                                        invalidURLs);
                                this._isCancelHandled = true;
                                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsCanceled);
                                this.Wmgr.Log(WebServiceManagerResource.Canceled + WebServiceManagerResource.Colon + WebServiceManagerResource.DownloadFromURL);
                            }

                            // Returns without setting _isAborted; the callers detect the cancel
                            // through the manager's flag.
                            return;
                        }
                    }

                    // Progress is recomputed only once completed bytes pass _downloadBlockSize ×
                    // the current count; with a block of 10,000 and a count of 5 after the size
                    // phase, it waits for more than 50,000 bytes.
                    if (this._completedSize > (this._downloadBlockSize * this._progressCount))
                    {
                        if (false == this.IsPackageSizeGiven)
                        {
                               // Percent of the package plus the 5-point size-phase share;
                               // continuing the example, 50,001 × 100 / 940,000 = 5, plus 5 gives
                               // 10.
                               this._progressCount = (int)((this._completedSize * HUNDRED) / this._packageSize);
                               this._progressCount = this._progressCount + SIZE_CHECK_PROGRESS;
                        }
                        else
                        {
                            this._progressCount = (int)((this._completedSize * HUNDRED) / this._packageSize);
                        }

                        // Counts of 100 or more raise nothing here, and the 100% event comes from
                        // dwDownloadList after the last file; with the 5-point offset, events here
                        // end once 95% of the bytes are done.
                        if (this._progressCount < HUNDRED)
                        {
                            estimatedtimeleft = this.CalculateEstimatedTime();
                            DownloadListProgressEventArgs eventargs = new DownloadListProgressEventArgs(
                                                    this.Wmgr.ThreadKey,
                                                    itemNumber,
                                                    this._progressCount,
                                                    this._packageSize,
                                                    this._completedSize,
                                                    estimatedtimeleft);
                            // The event carries the item index passed in and a time estimate based
                            // on time elapsed since the list started.
                            this.Wmgr.OnRaiseDownloadListProgressEvent(eventargs);
                        }
                    }
                }

                clientFile.Write(buffer, 0, bytesSize);
                clientFile.Flush();
                return;
            }
            catch (Exception e)
            {
                this.Wmgr.IsDownloadUrlInProgress = false;
                this.Wmgr.IsDownloadListInProgress = false;

                ErrorEventArgs errorEventArgs = new ErrorEventArgs(this.Wmgr.ThreadKey, e.Message);
                this.Wmgr.OnErrorEvent(errorEventArgs);
                DownLoadListEventArgs downloadlistEventArgsFailure = new DownLoadListEventArgs(
                                                                        this.Wmgr.ThreadKey,
                                                                        DownloadStage.FAILURE,
                                                                        invalidURLs);
                this.Wmgr.OnRaiseDownLoadListEvent(downloadlistEventArgsFailure);

                this._isAborted = true;
                // Any read, write or connection error ends up here, so _isAborted stops the
                // remaining items.
                this.Wmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + e.Message);
                return;
            }
            finally
            {
                // Runs on every exit, including the cancel and failure returns above.
                if (null != clientFile)
                {
                    clientFile.Dispose();
                }

                if (null != stream)
                {
                    stream.Close();
                }

                if (null != response)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Gets size of file
        /// </summary>
        /// <param name="Url">
        /// Url whose size is to be found.
        /// </param>
        /// <returns>size of file</returns>
        private long GetDownloadSize(string Url)
        {
            // Sends one HEAD request with the manager's credentials and reads no body.
            Stream stream = null;
            HttpWebResponse response = null;
            try
            {
                // New Request for downloading file
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Credentials = this.Wmgr.Credentials;
                request.Method = WebServiceManagerResource.HEAD;
                response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();
                // ContentLength is -1 when the reply carries no length, and the caller treats that
                // as a failure.
                return response.ContentLength;
            }
            catch (Exception e)
            {
                this.Wmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + e.Message);
                // -1 marks failure; the exception message is only logged here, not raised as an
                // event.
                return -1;
            }
            finally
            {
                if (null != stream)
                {
                    stream.Close();
                }

                if (null != response)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Projects remaining seconds from elapsed time and the current percent as elapsed ms ×
        /// (100 − percent) / (percent × 1000); for example, 20,000 ms at 40 gives 20,000 × 60 /
        /// 40,000 = 30 seconds.
        /// </summary>
        private double CalculateEstimatedTime()
        {
            TimeSpan span = DateTime.Now - this._startTime;
            double estimatedtimeleft = 0;
            // A zero percent would divide by zero, so 0 is returned until progress exists.
            if (0 != this._progressCount)
            {
                estimatedtimeleft = (span.TotalMilliseconds * (HUNDRED - this._progressCount)) / (this._progressCount * THOUSAND);
            }

            return estimatedtimeleft;
        }
    }
}
