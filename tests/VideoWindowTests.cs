/*
 * Drives the help-center form and the explanation video form against TestServer. The constructor
 * moves the working directory into a fresh temporary folder, where explanation downloads land. It
 * also switches TestServer on, registers the "jalrolin" scheme with SchemeHandlerFactory and
 * initializes Cef. Dispose only restores the working directory. Field reads private controls by
 * reflection. ShowExplainVideo watches the explanation form with a WinForms timer and returns
 * either the message-box title or the final timer text. TestServer.Until polls a condition up to a
 * limit; with a condition that is never true it serves as a plain pause.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BKB.Utility;
using CCWin.SkinControl;
using CefSharp;
using CefSharp.WinForms;
using MELLETRA.Entity;
using MELLETRA.SchemeHandler;
using MELLETRA.Utility;
using MELLETRA.Video;
using Xunit;

namespace MELLETRA.Tests
{
    /// <summary>
    /// The help center and the explanation video shown under the display, against the server stand-in.
    /// </summary>
    [Collection("global")]
    public class VideoWindowTests : IDisposable
    {
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// The path is only made up here; the constructor creates the folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "video-" + Guid.NewGuid().ToString("N"));

        public VideoWindowTests()
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(_dir).FullName;
            TestServer.Use(true);
            var settings = new CefSettings();
            settings.RegisterScheme(new CefCustomScheme { SchemeName = "jalrolin", SchemeHandlerFactory = new SchemeHandlerFactory() });
            Cef.Initialize(settings);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
        }

        private static T Field<T>(object form, string name)
        {
            // Public and non-public instance fields are both searched, so designer controls can be
            // read. A wrong name makes GetField return null, and the call then throws.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        [Fact]
        public void TheHelpCenterPlaysItsTopicsPausesEndsAndReplays()
        {
            // the help videos are for anyone: no student is logged in
            TestServer.Use(false);
            using (var form = new FrmSelfVideo())
            {
                form.Show();
                Label timer = Field<Label>(form, "lblTimer");
                SkinButton pause = Field<SkinButton>(form, "btnPause");
                // The total of three seconds together with a start that is past zero shows that
                // the first topic is really playing.
                Assert.True(TestServer.Until(() => timer.Text.EndsWith(" / 00:00:03") && !timer.Text.StartsWith("00:00:00"), 20));
                Assert.Equal("11", form.mInteraction.dxGetVideoID());
                ChromiumWebBrowser web = Field<ChromiumWebBrowser>(form, "web");
                Assert.Same(Field<Panel>(form, "pnlMain"), web.Parent);
                // The page title matching the help resource shows that the page loaded inside
                // pnlMain.
                Assert.True(TestServer.Until(() => web.Text == MELLETRA.Properties.Resources.html_usercenter_help, 20));
                Assert.Same(form.mInteraction, web.JavascriptObjects["dxweb"]);
                // A token set by the page must reach Global.UserToken and come back through the
                // same object.
                form.mInteraction.dxSetNewToken("from-page");
                Assert.Equal("from-page", Global.UserToken);
                Assert.Equal("from-page", form.mInteraction.dxGetNewToken());
                TestServer.Use(false);

                // The media requests are counted before the click, so exactly one more can be
                // expected after it.
                int calls = TestServer.Requests("GET /api/v1/media/");
                form.btnScan.PerformClick();
                Assert.True(TestServer.Until(() => TestServer.Requests("GET /api/v1/media/") == calls + 1, 20));
                Assert.Equal("12", form.mInteraction.dxGetVideoID());
                // the new topic's own player starts from the beginning (the last one was a second in)
                Assert.InRange(MediaPlayer.GetMediaCurrentTime(Field<IntPtr>(form, "vlcPlayer")), 0, 999);
                // Clicking the same topic again restarts playback. The check at the end of this
                // block shows it makes no new media request.
                form.btnScan.PerformClick();
                // and a second in (the label may still show the last one's time)
                Assert.True(TestServer.Until(() => MediaPlayer.GetMediaCurrentTime(Field<IntPtr>(form, "vlcPlayer")) >= 1000, 20));
                Assert.True(TestServer.Until(() => timer.Text.StartsWith("00:00:01"), 20));
                Assert.Equal(calls + 1, TestServer.Requests("GET /api/v1/media/"));

                // Pausing swaps the button to its MouseBack image, and the timer text must stay
                // frozen over a one-second pause.
                pause.PerformClick();
                Assert.Same(pause.MouseBack, pause.BackgroundImage);
                string paused = timer.Text;
                TestServer.Until(() => false, 1);
                Assert.Equal(paused, timer.Text);
                pause.PerformClick();
                Assert.Same(pause.NormlBack, pause.BackgroundImage);

                // After playback ends the label shows the finished text. Clicking pause then
                // replays the video, which shows the total again.
                Assert.True(TestServer.Until(() => timer.Text == "播放完成", 20));
                pause.PerformClick();
                Assert.True(TestServer.Until(() => timer.Text.EndsWith(" / 00:00:03"), 20));

                // a topic whose URL cannot be had (the server not reachable) leaves the current video playing
                Global.ServerHost = "http://localhost:9/";
                Field<SkinButton>(form, "btnAssignmentError").PerformClick();
                // The video ID changes to "33" even though the URL request fails.
                Assert.True(TestServer.Until(() => form.mInteraction.dxGetVideoID() == "33", 20));
                TestServer.Until(() => false, 1);
                IntPtr player = Field<IntPtr>(form, "vlcPlayer");
                // After a one-second wait the player state is still 3, unchanged by the failed
                // topic.
                Assert.Equal(3, MediaPlayer.GetPlayerStats(player));
                TestServer.Use(false);

                form.StopVideo();
                // StopVideo is expected to move the state to 5 within the limit.
                Assert.True(TestServer.Until(() => MediaPlayer.GetPlayerStats(player) == 5, 5));
            }
        }

        private static string ShowExplainVideo(string url, Func<FrmVideo, bool> done)
        {
            string shown = null;
            var form = new FrmVideo();
            var watch = new System.Windows.Forms.Timer { Interval = 100 };
            DateTime deadline = DateTime.Now.AddSeconds(20);
            // Every 100 ms the tick first closes any open form titled "提示" and records that title.
            // Otherwise it waits until done(form) or the 20-second deadline. It then stops and
            // records the timer label, unless the box was already seen, and closes the form.
            watch.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "提示");
                if (box != null)
                {
                    shown = "提示";
                    box.Close();
                }
                else if (done(form) || DateTime.Now > deadline)
                {
                    watch.Stop();
                    shown = shown ?? Field<Label>(form, "lblTimer").Text;
                    form.Close();
                }
            };
            watch.Start();
            // The url is pasted into the JSON unescaped, so it must not contain quotes. The helper
            // relies on this call not returning until the form is closed, since it disposes the
            // timer and returns right after.
            form.SetVideoUrl("{\"ExplainID\":\"E9\",\"QuestionID\":\"Q9\",\"QuestionType\":\"1\",\"ClassID\":\"C201\",\"Url\":\"" + url + "\"}");
            watch.Dispose();
            return shown;
        }

        [Fact]
        public void TheExplanationVideoIsDownloadedPlayedAndReported()
        {
            // A fresh name each run means the download must really happen, and a file from an
            // earlier run cannot satisfy the existence check.
            string name = "S1001/explain/" + Guid.NewGuid().ToString("N") + ".mp4";
            Assert.True(SpaceStorageHelper.Instance.UpLoadMyResourceBy(name, Path.Combine(TestServer.RepoRoot, "stubs", "server", "media", "topic.mp4")));

            Assert.Equal("播放完成", ShowExplainVideo(name, f => Field<Label>(f, "lblTimer").Text == "播放完成"));

            // The download is saved under "lecturer" in the working directory, keeping its file
            // name.
            Assert.True(File.Exists(Path.Combine(_dir, "lecturer", Path.GetFileName(name))));
            string log = TestServer.Log();
            // The log line for the creation of E9 has the ID as its third word. For example,
            // "explain log 42 created: {…}" split on spaces gives "42".
            string id = log.Split('\n').Last(l => l.Contains("created: {\"ExplainID\":\"E9\"")).Split(' ')[2];
            // A progress entry for that ID must come after its creation.
            Assert.Contains("explain log " + id + ": ", log.Substring(log.IndexOf("explain log " + id + " created")));
            // The last progress entry for that ID ends with "ended".
            Assert.EndsWith("ended", log.Split('\n').Last(l => l.StartsWith("explain log " + id + ":")));
        }

        [Fact]
        public void AFailedDownloadShowsTheMessageAndPlaysNothing()
        {
            // The predicate is never true, so only the message box or the deadline ends the run,
            // and the box is expected.
            Assert.Equal("提示", ShowExplainVideo("S1001/explain/missing.mp4", f => false));
            Assert.False(File.Exists(Path.Combine(_dir, "lecturer", "missing.mp4")));
        }
    }
}
