/*
 * Exercises multipart uploads and the upload sequencer against NetworkServer, which keeps each
 * POST body and answers "got N chars". Each test writes a text file with Upload, starts it on
 * UploadManager.CoroutineInstance or through an UploadSequencer, and steps frames until completion
 * or the expected events. The checks cover the multipart layout, progress values, the server's
 * answer, errors on status 500, and cancelling through End.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using JalvaNor.Platypus.Network;
using UnityEngine;
using Xunit;

public class NetworkUploadTests : IDisposable
{
    private readonly NetworkServer _server;

    public NetworkUploadTests()
    {
        TestHost.Fresh();
        _server = new NetworkServer();
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    /// <summary> An upload of a file the test writes, with a name field. </summary>
    private HttpMultipartUploadObject Upload(string name, string fileText, string page = "up")
    {
        // The file is named after name, the "player" field carries name, and the file goes under
        // the form name "photo" as text/plain.
        string path = Path.Combine(Application.persistentDataPath, name + ".txt");
        File.WriteAllText(path, fileText);
        var fields = new NameValueCollection { { "player", name } };
        return new HttpMultipartUploadObject(_server.Url + page, fields, path, "photo", "text/plain");
    }

    [Fact]
    public void MultipartUploadPostsFieldsAndFileReportsProgressAndKeepsTheAnswer()
    {
        // 10000 'x' plus "end" makes 10003 chars, and "Zoë" puts a non-ASCII value in a field.
        var upload = Upload("Zoë", new string('x', 10000) + "end");
        var progress = new List<float>();
        int completes = 0;
        upload.Subscribe((o, p) => progress.Add(p), null, null, o => completes++);

        UploadManager.CoroutineInstance.StartCoroutine(upload.Upload());
        NetworkServer.Until(() => upload.UploadComplete);

        string body = _server.Bodies.Single();
        Assert.Contains("Content-Disposition: form-data; name=\"player\"\r\n\r\nZoë\r\n--", body);
        Assert.Contains("name=\"photo\"; filename=\"" + upload.FilePath + "\"\r\nContent-Type: text/plain\r\n\r\nxxx", body);
        // Split('\r')[1] is the text between the first and second CR, and Substring(1) drops its
        // leading '\n'; for a body that opens with a line break this is the first boundary line,
        // so the body must end with the file text, CRLF, that boundary plus "--" and CRLF.
        Assert.EndsWith("xxxend\r\n" + body.Split('\r')[1].Substring(1) + "--\r\n", body);
        // The server counts decoded chars, so the answer must match body.Length.
        Assert.Equal("got " + body.Length + " chars", upload.UploadResult);
        // The 10003 chars are expected in 4096-byte steps, 4096 / 10003 ≈ 0.41 and 8192 / 10003 ≈
        // 0.82, then 1 twice.
        Assert.Equal(new[] { 4096f / 10003, 8192f / 10003, 1f, 1f }, progress);
        Assert.Equal(1, completes);
    }

    [Fact]
    public void UploadTheServerFailsRaisesAnErrorAndNoCompletion()
    {
        var upload = Upload("failed", "text", "bad");
        var log = new List<string>();
        upload.Subscribe((o, p) => log.Add("progress"), null, (o, e) => log.Add("error"), o => log.Add("complete"));

        UploadManager.CoroutineInstance.StartCoroutine(upload.Upload());
        NetworkServer.Until(() => upload.UploadComplete);

        // Status 500 gives one progress and then the error, no completion, and an empty
        // UploadResult.
        Assert.Equal(new[] { "progress", "error" }, log);
        Assert.Equal("", upload.UploadResult);
    }

    [Fact]
    public void UploadSequencerRunsQueuedUploadsToOneUrlOneAfterAnother()
    {
        var sequencer = new UploadSequencer();
        var first = (HttpMultipartUploadObject)sequencer.Add(Upload("one", "first file"));
        var second = (HttpMultipartUploadObject)sequencer.Add(Upload("two", "second file"));

        sequencer.Begin();
        NetworkServer.Until(() => second.UploadComplete);

        // The first upload is complete once the second is, and the bodies arrive in queue order.
        Assert.True(first.UploadComplete);
        Assert.Equal(2, _server.Bodies.Count);
        Assert.Contains("first file", _server.Bodies.First());
        Assert.Contains("second file", _server.Bodies.Last());
        Assert.Equal("got " + _server.Bodies.Last().Length + " chars", second.UploadResult);
    }

    [Fact]
    public void EndingTheUploadSequencerCancelsTheCurrentUploadAndALaterOneToTheUrlRuns()
    {
        var sequencer = new UploadSequencer();
        // 40000 chars keeps the upload running past its first progress report, which is where End
        // is called.
        var big = (HttpMultipartUploadObject)sequencer.Add(Upload("big", new string('x', 40000)));
        var next = (HttpMultipartUploadObject)sequencer.Add(Upload("next", "never sent"));
        var log = new List<string>();
        big.Subscribe((o, p) => log.Add("progress"), o => log.Add("cancelled"), null, o => log.Add("complete"));
        sequencer.Begin();
        NetworkServer.Until(() => log.Count > 0);

        sequencer.End();
        EngineHost.Run(0.5f);

        Assert.Equal("cancelled", log.Last());
        Assert.DoesNotContain("complete", log);
        Assert.False(big.UploadComplete);
        // The queued upload was never started.
        Assert.Null(next.UploadCoroutine);
        Assert.DoesNotContain(_server.Bodies, b => b.Contains("never sent"));

        // A new sequencer to the same URL completes, so End leaves nothing blocking later uploads
        // there.
        var retry = new UploadSequencer();
        var again = (HttpMultipartUploadObject)retry.Add(Upload("again", "sent again"));
        retry.Begin();
        NetworkServer.Until(() => again.UploadComplete);
        Assert.Contains("sent again", _server.Bodies.Last());
    }
}
