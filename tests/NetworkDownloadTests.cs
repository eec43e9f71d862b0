/*
 * Drives the network download layer against a local HTTP server and against files written under
 * the persistent data path, then checks event order, state, the server's request log, the slot
 * count and cache files. NetworkServer answers each request on a pool thread and records its
 * method and path, so a test can compare Requests with what each download should have fetched.
 * Every test gets a fresh host and server, and steps frames through NetworkServer.Until so
 * coroutines advance while real time lets server threads answer. Downloads run alone through Run,
 * in a DownloadSequencer, or through the component chain that Holder builds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalvaNor.Platypus.Network;
using JalvaNor.Platypus.Network.UnityComponents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A small HTTP server on a free 127.0.0.1 port. GET serves Files by path (404 otherwise; "/slow"
/// answers only once Release is set); POST keeps the body and answers "got N chars" (with status
/// 500 on "/bad").
/// </summary>
public sealed class NetworkServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    /// <summary>
    /// Entries are "METHOD /path" in arrival order; query strings are left out because AbsolutePath
    /// excludes them.
    /// </summary>
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
    public readonly ConcurrentQueue<string> Bodies = new ConcurrentQueue<string>();
    /// <summary>
    /// Starts unset; each "/slow" GET waits on it until a test or Dispose sets it.
    /// </summary>
    public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
    public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

    public NetworkServer()
    {
        _listener.Prefixes.Add(Url);
        _listener.Start();
        new Thread(() =>
        {
            // GetContext blocks until the next request, and each request is handed to the thread
            // pool, so a "/slow" request held on Release does not stop later requests from being
            // accepted. Closing the listener in Dispose makes GetContext throw, which ends the
            // loop and the background thread.
            try { while (true) { var c = _listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Answer(c)); } }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    /// <summary> A port nothing listens on (once this returns). </summary>
    public static int FreePort()
    {
        // Binding port 0 lets the OS choose an unused port; stopping the listener after reading
        // the port frees it, so nothing listens there when the caller uses it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private void Answer(HttpListenerContext c)
    {
        try
        {
            string path = c.Request.Url.AbsolutePath;
            Requests.Enqueue(c.Request.HttpMethod + " " + path);
            byte[] body;
            if (c.Request.HttpMethod == "POST")
            {
                // The body is decoded as UTF-8 and N is its char count, not its byte count, so
                // "Zoë" counts 3 although it takes 4 bytes.
                string text = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Bodies.Enqueue(text);
                body = Encoding.UTF8.GetBytes("got " + text.Length + " chars");
                // A 500 on "/bad" still carries the "got N chars" body.
                if (path == "/bad") c.Response.StatusCode = 500;
            }
            else
            {
                // Waits at most 20000 ms; after that the file is served even if Release was never
                // set.
                if (path == "/slow") Release.Wait(20000);
                // On a miss TryGetValue leaves body null, so the 404 goes out with no content.
                if (!Files.TryGetValue(path, out body)) c.Response.StatusCode = 404;
            }
            if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
        catch (Exception) { }
    }

    public void Dispose()
    {
        // Release is set before closing so handlers blocked on "/slow" can finish.
        Release.Set();
        _listener.Close();
    }

    /// <summary> Steps frames, letting real time pass for the pool threads, until done (fails after 30 simulated s). </summary>
    public static void Until(Func<bool> done)
    {
        // The 2 ms sleep per frame gives the pool threads real time to answer; the assert fails if
        // done is still false after 30 simulated seconds.
        Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(2); return done(); }, 30f));
    }

    /// <summary> The start of a PNG: signature and IHDR with the size, all the engine reads. </summary>
    public static byte[] Png(int w, int h)
    {
        // Only the low byte of w goes to index 19 and of h to index 23, so Png(3, 2) stores 3 and
        // 2 there, sizes above 255 wrap, and every other byte after the copied header stays zero.
        var d = new byte[33];
        new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(d, 0);
        d[19] = (byte)w;
        d[23] = (byte)h;
        return d;
    }
}

public class NetworkDownloadTests : IDisposable
{
    private readonly NetworkServer _server;
    private readonly string _made;

    public NetworkDownloadTests()
    {
        // xUnit builds a new instance for each test, so every test gets its own host, server and
        // files.
        TestHost.Fresh();
        _server = new NetworkServer();
        _server.Files["/pic.png"] = NetworkServer.Png(3, 2);
        // "/slow" is answered only after Release is set.
        _server.Files["/slow"] = Encoding.UTF8.GetBytes("late");
        _server.Files["/a.txt"] = Encoding.UTF8.GetBytes("first");
        _server.Files["/b.txt"] = Encoding.UTF8.GetBytes("second");
        // Resources and StreamingAssets folders made by the test.
        _made = Application.persistentDataPath;
        // Resources and StreamingAssets are pointed under the persistent data path, so the files
        // written below are the ones resource and streaming asset downloads read.
        Resources.root = Path.Combine(_made, "Resources");
        Application.streamingAssetsPath = Path.Combine(_made, "StreamingAssets");
        // "pics/a" exists both as a.png (5x4) and as a.txt, so the file type alone decides which
        // one a resource download loads.
        Write("Resources/pics/a.png", NetworkServer.Png(5, 4));
        Write("Resources/pics/a.txt", Encoding.UTF8.GetBytes("words"));
        Write("StreamingAssets/img/s.png", NetworkServer.Png(4, 2));
        Write("StreamingAssets/data/info.txt", Encoding.UTF8.GetBytes("streamed"));
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    private void Write(string path, byte[] bytes)
    {
        string full = Path.Combine(_made, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
    }

    /// <summary>
    /// Every read calls FreePort, so each access gives a new port with no listener; code that needs
    /// the same URL twice has to store it.
    /// </summary>
    private string ClosedUrl { get { return "http://127.0.0.1:" + NetworkServer.FreePort() + "/pic.png"; } }

    /// <summary> Records the events of a download as "started", "progress", "cancelled", "error: ..", "complete". </summary>
    private static List<string> Record(BaseDownloadObject download, List<DownloadResultObject> results = null)
    {
        var log = new List<string>();
        // Each event is named by the last '/' segment of Url, so "pics/a" logs "complete a" and a
        // ClosedUrl download logs "started pic.png".
        download.Subscribe(o => log.Add("started " + o.Url.Split('/').Last()), (o, p) => log.Add("progress"), o => log.Add("cancelled"),
            (o, e) => log.Add("error: " + e), (o, r) => { log.Add("complete " + o.Url.Split('/').Last()); if (results != null) results.Add(r); });
        return log;
    }

    private static T Run<T>(T download) where T : BaseDownloadObject
    {
        // The download starts on the manager's coroutine host, and frames are stepped until
        // DownloadComplete, which the error tests also wait on.
        DownloadManager.CoroutineInstance.StartCoroutine(download.Download());
        NetworkServer.Until(() => download.DownloadComplete);
        return download;
    }

    /// <summary> An image holder as a scene holds it: sequencer, fitter, then the sources in chain order. </summary>
    private RawImageSequencer Holder(BaseSequencerComponent.BeginEnum begin, string internetUrl, string resourceUrl, bool resourceEnabled = true)
    {
        var go = new GameObject("Picture");
        // The object stays inactive while its components are added and set, because Unity delays
        // Awake and OnEnable on an inactive object until SetActive(true); the Awake and OnEnable
        // begin modes therefore see the set fields. Cache and internet share internetUrl, so the
        // cache is looked up under the URL the internet download saves it under.
        go.SetActive(false);
        var sequencer = go.AddComponent<RawImageSequencer>().Set("_beginEnum", begin);
        go.AddComponent<AspectRatioFitter>();
        go.AddComponent<CacheDownloadComponent>().Set("_url", internetUrl).Set("_stopOnSuccess", true);
        go.AddComponent<InternetDownloadComponent>().Set("_url", internetUrl).Set("_stopOnSuccess", true);
        go.AddComponent<ResourceDownloadComponent>().Set("_url", resourceUrl).Set("_stopOnSuccess", true).enabled = resourceEnabled;
        go.AddComponent<StreamingAssetsDownloadComponent>().Set("_url", "img/s.png").Set("_stopOnSuccess", true);
        go.SetActive(true);
        return sequencer;
    }

    private static Texture Texture(RawImageSequencer holder)
    {
        return holder.GetComponent<RawImage>().texture;
    }

    [Fact]
    public void RawImageComesFromTheInternetOnceThenFromTheCache()
    {
        // Nothing is cached yet, so the texture comes from the server: 3x2 gives width 3 and
        // aspect 3 / 2 = 1.5.
        var first = Holder(BaseSequencerComponent.BeginEnum.Start, _server.Url + "pic.png", "pics/a");
        NetworkServer.Until(() => Texture(first) != null);
        // Steps 0.2 s more after the texture appears, so anything the chain still does happens
        // before the asserts.
        EngineHost.Run(0.2f);

        Assert.Equal(3, Texture(first).width);
        Assert.Equal(1.5f, first.GetComponent<AspectRatioFitter>().aspectRatio);

        var second = Holder(BaseSequencerComponent.BeginEnum.Start, _server.Url + "pic.png", "pics/a");
        NetworkServer.Until(() => Texture(second) != null);
        EngineHost.Run(0.2f);

        Assert.Equal(2, Texture(second).height);
        // Only one GET across both holders, so the second texture (height 2) came from the cache
        // that the first one filled.
        Assert.Equal(new[] { "GET /pic.png" }, _server.Requests);
    }

    [Theory]
    [InlineData(BaseSequencerComponent.BeginEnum.Awake)]
    [InlineData(BaseSequencerComponent.BeginEnum.Start)]
    [InlineData(BaseSequencerComponent.BeginEnum.OnEnable)]
    [InlineData(BaseSequencerComponent.BeginEnum.Custom)]
    public void OfflineRawImageFallsThroughFailedAndDisabledSourcesToStreamingAssets(BaseSequencerComponent.BeginEnum begin)
    {
        // ClosedUrl has no listener, the cache is empty and the resource source is disabled, so
        // only img/s.png (4x2) can fill the image: width 4, aspect 4 / 2 = 2.
        var holder = Holder(begin, ClosedUrl, "pics/a", false);
        // With Custom nothing starts by itself; 0.5 s with no texture shows this before
        // CustomCallSequencer starts the chain.
        if (begin == BaseSequencerComponent.BeginEnum.Custom)
        {
            EngineHost.Run(0.5f);
            Assert.Null(Texture(holder));
            holder.CustomCallSequencer();
        }

        NetworkServer.Until(() => Texture(holder) != null);

        Assert.Equal(4, Texture(holder).width);
        Assert.Equal(2f, holder.GetComponent<AspectRatioFitter>().aspectRatio);
    }

    [Fact]
    public void SequencerRunsDownloadsOneAfterAnotherBetweenStartedAndFinished()
    {
        var sequencer = new DownloadSequencer();
        var a = new InternetDownloadObject(_server.Url + "a.txt", FileType.TEXTASSET);
        var b = new InternetDownloadObject(_server.Url + "b.txt", FileType.TEXTASSET);
        var log = Record(a);
        b.Subscribe(o => log.Add("started b.txt"), null, null, null, (o, r) => log.Add("complete b.txt"));
        sequencer.OnSequencerStarted += s => log.Add("sequencer started");
        sequencer.OnSequencerFinished += s => log.Add("sequencer finished");
        sequencer.Add(a);
        sequencer.Add(b);

        sequencer.Begin();
        NetworkServer.Until(() => log.Contains("sequencer finished"));

        // Progress entries are dropped because their count depends on how the response arrives;
        // the rest shows b starts only after a completes, inside the sequencer's started and
        // finished events.
        Assert.Equal(new[] { "sequencer started", "started a.txt", "complete a.txt", "started b.txt", "complete b.txt", "sequencer finished" },
            log.Where(e => e != "progress"));
        Assert.Equal(new[] { "GET /a.txt", "GET /b.txt" }, _server.Requests);
    }

    [Fact]
    public void EndingTheSequencerCancelsTheCurrentDownloadAndGivesItsSlotBack()
    {
        var sequencer = new DownloadSequencer();
        var slow = new InternetDownloadObject(_server.Url + "slow", FileType.TEXTASSET);
        var log = Record(slow);
        sequencer.OnSequencerCancelled += s => log.Add("sequencer cancelled");
        sequencer.OnSequencerFinished += s => log.Add("sequencer finished");
        sequencer.Add(slow);
        sequencer.Add(new InternetDownloadObject(_server.Url + "a.txt", FileType.TEXTASSET));
        sequencer.Begin();
        // STARTED means the server is holding the request in Release.Wait, so End meets a download
        // in flight.
        NetworkServer.Until(() => slow.State == DownloadState.STARTED);

        sequencer.End();
        NetworkServer.Until(() => slow.DownloadComplete);
        EngineHost.Run(0.2f);

        // The sequencer's cancel comes before the download's own, and neither finished nor error
        // is raised.
        Assert.Equal(new[] { "started slow", "sequencer cancelled", "cancelled" }, log.Where(e => e != "progress"));
        Assert.Equal(DownloadState.CANCELLED, slow.State);
        Assert.Equal(0, DownloadManager.CurrentDownloadCount);
        // The queued a.txt is never requested, and nothing is cached for the cancelled download.
        Assert.DoesNotContain("GET /a.txt", _server.Requests);
        Assert.False(File.Exists(DownloadManager.GetCachePath(slow.Url)));
    }

    [Fact]
    public void InternetDownloadTakesASlotCompletesWithItsTypeAndFillsTheCache()
    {
        var download = new InternetDownloadObject(_server.Url + "a.txt", FileType.TEXTASSET);
        var results = new List<DownloadResultObject>();
        var log = Record(download, results);
        // -1 tells "handler never ran" apart from a count of 0.
        int slotsWhileRunning = -1;
        download.OnDownloadStarted += o => slotsWhileRunning = DownloadManager.CurrentDownloadCount;

        Run(download);

        Assert.Equal("started a.txt", log.First());
        Assert.Equal(new[] { "progress", "complete a.txt" }, log.Skip(log.Count - 2));
        Assert.Equal(FileType.TEXTASSET, results.Single().FileType);
        Assert.Equal("first", results.Single().TextAsset);
        Assert.Equal(1f, download.Progress);
        Assert.Equal(DownloadState.COMPLETED, download.State);
        Assert.Equal(1, slotsWhileRunning);
        Assert.Equal(0, DownloadManager.CurrentDownloadCount);
        Assert.Equal("first", File.ReadAllText(DownloadManager.GetCachePath(download.Url)));
    }

    [Fact]
    public void DownloadsBeyondTheSlotCountWaitForAFreeSlot()
    {
        // MaxDownloadCount + 1 downloads of "/slow?i" all block, because AbsolutePath drops the
        // query and every one maps to "/slow". After 0.2 s exactly MaxDownloadCount are STARTED
        // and the last is still NOT_STARTED; setting Release lets all of them finish and the count
        // drop back to 0.
        var downloads = Enumerable.Range(0, DownloadManager.MaxDownloadCount + 1)
            .Select(i => new InternetDownloadObject(_server.Url + "slow?" + i, FileType.TEXTASSET)).ToList();
        foreach (var d in downloads) DownloadManager.CoroutineInstance.StartCoroutine(d.Download());
        EngineHost.Run(0.2f);

        Assert.Equal(DownloadManager.MaxDownloadCount, downloads.Count(d => d.State == DownloadState.STARTED));
        Assert.Equal(DownloadState.NOT_STARTED, downloads.Last().State);

        _server.Release.Set();
        NetworkServer.Until(() => downloads.All(d => d.State == DownloadState.COMPLETED));
        Assert.Equal(0, DownloadManager.CurrentDownloadCount);
    }

    [Fact]
    public void CacheGivesBackTheImageTheInternetDownloadSaved()
    {
        // Fills the cache with the 3x2 PNG; the cache run below adds no request.
        Run(new InternetDownloadObject(_server.Url + "pic.png", FileType.IMAGE));
        var results = new List<DownloadResultObject>();
        var cache = new CacheDownloadObject(_server.Url + "pic.png", FileType.IMAGE);
        Record(cache, results);

        Run(cache);

        Assert.Equal(DownloadState.COMPLETED, cache.State);
        Assert.Equal(3, results.Single().Image.width);
        Assert.Equal(2, results.Single().Image.height);
        Assert.Single(_server.Requests);
    }

    [Theory]
    [InlineData(FileType.IMAGE, "5x4")]
    [InlineData(FileType.TEXTASSET, "words")]
    public void ResourceDownloadLoadsTheAssetOfItsFileType(FileType fileType, string expected)
    {
        var results = new List<DownloadResultObject>();
        var download = new ResourceDownloadObject("pics/a", fileType);
        var log = Record(download, results);

        Run(download);

        var result = results.Single();
        // An image result is formatted as "WxH" so one string covers both cases: "5x4" from a.png
        // or "words" from a.txt.
        Assert.Equal(expected, fileType == FileType.IMAGE ? result.Image.width + "x" + result.Image.height : result.TextAsset);
        Assert.Equal("complete a", log.Last());
        Assert.Equal(0, DownloadManager.CurrentDownloadCount);
    }

    [Fact]
    public void StreamingAssetsDownloadReadsTheFileUnderStreamingAssets()
    {
        var results = new List<DownloadResultObject>();
        var download = new StreamingAssetsDownloadObject("data/info.txt", FileType.TEXTASSET);
        Record(download, results);

        Run(download);

        Assert.Equal("streamed", results.Single().TextAsset);
        Assert.Equal(DownloadState.COMPLETED, download.State);

        // A build whose streaming assets are a URL.
        _server.Files["/sa/data/info.txt"] = Encoding.UTF8.GetBytes("served");
        // With a URL as the streaming assets path, "data/info.txt" is fetched from the server path
        // "/sa/data/info.txt".
        Application.streamingAssetsPath = _server.Url + "sa";
        var served = new StreamingAssetsDownloadObject("data/info.txt", FileType.TEXTASSET);
        Record(served, results);
        Run(served);
        Assert.Equal("served", results.Last().TextAsset);
    }

    /// <summary> Unreachable server, missing page, no cached copy, no resource, no streaming file. </summary>
    [Theory]
    [InlineData("internet", null)]
    [InlineData("internet", "missing.png")]
    [InlineData("cache", "pic.png")]
    [InlineData("resource", "pics/none")]
    [InlineData("streaming", "img/none.png")]
    public void DownloadOfSomethingNotThereEndsInOneErrorAndGivesItsSlotBack(string source, string path)
    {
        // A null path gives ClosedUrl (no listener); internet and cache use the server URL, where
        // "missing.png" gets a 404 and "pic.png" was never downloaded in this instance, so nothing
        // is cached; resource and streaming take the path as it is. url is computed once so the
        // cache check below uses the same URL.
        string url = path == null ? ClosedUrl : source == "internet" || source == "cache" ? _server.Url + path : path;
        BaseDownloadObject download = source == "internet" ? new InternetDownloadObject(url, FileType.IMAGE)
            : source == "cache" ? new CacheDownloadObject(url, FileType.IMAGE)
            : source == "resource" ? (BaseDownloadObject)new ResourceDownloadObject(url, FileType.IMAGE)
            : new StreamingAssetsDownloadObject(url, FileType.IMAGE);
        var log = Record(download);

        Run(download);

        // Exactly one error with a non-empty message, since "error: " itself is 7 chars.
        Assert.Single(log, e => e.StartsWith("error: ") && e.Length > 7);
        Assert.DoesNotContain(log, e => e.StartsWith("complete") || e == "cancelled");
        Assert.Equal(DownloadState.ERROR, download.State);
        Assert.Equal(0, DownloadManager.CurrentDownloadCount);
        Assert.False(File.Exists(DownloadManager.GetCachePath(url)));
    }
}
