using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BKB.Utility;
using Xunit;

namespace MELLETRA.Tests
{
    // The rules both video windows rely on, the 3 s test video drawn into a panel (needs a display).
    [Collection("global")]
    public class MediaPlayerTests
    {
        private static readonly string Video = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "topic.mp4");

        private static IntPtr Play(Form form, string pathOrUrl, out IntPtr instance)
        {
            var panel = new Panel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            form.Show();
            instance = MediaPlayer.Create_Media_Instance();
            IntPtr player = MediaPlayer.Create_MediaPlayer(instance, panel.Handle);
            MediaPlayer.NetWork_Media_Play(instance, player, pathOrUrl);
            return player;
        }

        private static int WaitForState(IntPtr player, int state, int timeout)
        {
            for (int waited = 0; waited < timeout && MediaPlayer.GetPlayerStats(player) != state; waited += 50)
            {
                Thread.Sleep(50);
            }
            return MediaPlayer.GetPlayerStats(player);
        }

        // Serves the test video over http, as the server stand-in does.
        private static HttpListener Serve(out string url)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            byte[] body = File.ReadAllBytes(Video);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerResponse response = listener.GetContext().Response;
                        response.OutputStream.Write(body, 0, body.Length);
                        response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            });
            url += "media/topic.mp4";
            return listener;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlaysFileOrUrlWithItsLengthKnownAtOnceThenEndsAndReplays(bool overHttp)
        {
            string url = Video;
            HttpListener listener = overHttp ? Serve(out url) : null;
            using (var form = new Form())
            {
                IntPtr instance;
                IntPtr player = Play(form, url, out instance);
                // both windows read the total once, right after the play call
                Assert.InRange(MediaPlayer.GetMediaDuration(player), 2900, 3100);
                Assert.Equal(3, WaitForState(player, 3, 3000));
                Thread.Sleep(1000);
                Assert.True(MediaPlayer.GetMediaCurrentTime(player) > 0);
                Assert.Equal(6, WaitForState(player, 6, 6000));

                // after the end the pause button replays on the same instance and player
                MediaPlayer.NetWork_Media_Play(instance, player, url);
                Assert.Equal(3, WaitForState(player, 3, 3000));
                Assert.InRange(MediaPlayer.GetMediaCurrentTime(player), 0, 1500);
                MediaPlayer.MediaPlayer_Stop(player);
                Assert.Equal(5, MediaPlayer.GetPlayerStats(player));
            }
            listener?.Close();
        }

        [Fact]
        public void PauseTogglesAndHoldsTheTime()
        {
            using (var form = new Form())
            {
                IntPtr instance;
                IntPtr player = Play(form, Video, out instance);
                WaitForState(player, 3, 3000);
                Thread.Sleep(500);
                MediaPlayer.MediaPlayer_Pause(player);
                Thread.Sleep(200);
                Assert.False(MediaPlayer.MediaPlayer_IsPlaying(player));
                Assert.Equal(4, MediaPlayer.GetPlayerStats(player));
                long held = MediaPlayer.GetMediaCurrentTime(player);
                Thread.Sleep(500);
                Assert.Equal(held, MediaPlayer.GetMediaCurrentTime(player));

                MediaPlayer.MediaPlayer_Pause(player);
                Thread.Sleep(200);
                Assert.True(MediaPlayer.MediaPlayer_IsPlaying(player));
                MediaPlayer.MediaPlayer_Stop(player);
            }
        }

        [Fact]
        public void ZeroHandleIsNoPlayer()
        {
            // the windows stop before their first play, with no player yet
            MediaPlayer.MediaPlayer_Stop(IntPtr.Zero);
            MediaPlayer.MediaPlayer_Pause(IntPtr.Zero);
            Assert.False(MediaPlayer.MediaPlayer_IsPlaying(IntPtr.Zero));
            Assert.Equal(-1, MediaPlayer.GetPlayerStats(IntPtr.Zero));
            Assert.Equal(0, MediaPlayer.GetMediaDuration(IntPtr.Zero));
        }
    }
}
