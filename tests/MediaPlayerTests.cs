/*
 * Plays a short test video through the native MediaPlayer wrapper into a panel on a shown form,
 * and checks its states, times and pause toggle by polling. Play returns both the instance and the
 * player handle because replay reuses them. The asserts pair state 3 with playing, 4 with a paused
 * player, 5 with a stopped one and 6 with one past the end, and -1 with a zero handle.
 */
using System;
using System.IO;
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
        /// <summary>
        /// The video is found beside the test binaries, in a media subfolder.
        /// </summary>
        private static readonly string Video = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "topic.mp4");

        private static IntPtr Play(Form form, string pathOrUrl, out IntPtr instance)
        {
            var panel = new Panel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            // The form is shown before the player is given the panel's handle to draw into.
            form.Show();
            instance = MediaPlayer.Create_Media_Instance();
            IntPtr player = MediaPlayer.Create_MediaPlayer(instance, panel.Handle);
            MediaPlayer.NetWork_Media_Play(instance, player, pathOrUrl);
            return player;
        }

        private static int WaitForState(IntPtr player, int state, int timeout)
        {
            // The loop counts only the sleeps, so the real wait runs a little longer than timeout.
            // It returns the last state read, so a failed assertion shows where playback stopped.
            for (int waited = 0; waited < timeout && MediaPlayer.GetPlayerStats(player) != state; waited += 50)
            {
                Thread.Sleep(50);
            }
            return MediaPlayer.GetPlayerStats(player);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlaysFileOrUrlWithItsLengthKnownAtOnceThenEndsAndReplays(bool overHttp)
        {
            // over http: the server stand-in `make test` starts serves the same file
            string url = overHttp ? "http://localhost:5050/media/topic.mp4" : Video;
            using (var form = new Form())
            {
                IntPtr instance;
                IntPtr player = Play(form, url, out instance);
                // both windows read the total once, right after the play call
                Assert.InRange(MediaPlayer.GetMediaDuration(player), 2900, 3100);
                Assert.Equal(3, WaitForState(player, 3, 3000));
                // One second into playback, the position must have moved past zero.
                Thread.Sleep(1000);
                Assert.True(MediaPlayer.GetMediaCurrentTime(player) > 0);
                // Six seconds allow the 3 s video to finish.
                Assert.Equal(6, WaitForState(player, 6, 6000));

                // after the end the pause button replays on the same instance and player
                MediaPlayer.NetWork_Media_Play(instance, player, url);
                Assert.Equal(3, WaitForState(player, 3, 3000));
                // The replay starts over from the beginning, not from the end position.
                Assert.InRange(MediaPlayer.GetMediaCurrentTime(player), 0, 1500);
                MediaPlayer.MediaPlayer_Stop(player);
                // Stop takes effect at once, since the state is read without waiting.
                Assert.Equal(5, MediaPlayer.GetPlayerStats(player));
            }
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
                // Pause toggles: this call pauses, and the second call resumes.
                MediaPlayer.MediaPlayer_Pause(player);
                Thread.Sleep(200);
                Assert.False(MediaPlayer.MediaPlayer_IsPlaying(player));
                Assert.Equal(4, MediaPlayer.GetPlayerStats(player));
                long held = MediaPlayer.GetMediaCurrentTime(player);
                Thread.Sleep(500);
                // While the player is paused, the position does not advance.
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
            // Zero handles are accepted without an exception and report a player that is not
            // playing, has length 0 and is in state -1.
            MediaPlayer.MediaPlayer_Pause(IntPtr.Zero);
            Assert.False(MediaPlayer.MediaPlayer_IsPlaying(IntPtr.Zero));
            Assert.Equal(-1, MediaPlayer.GetPlayerStats(IntPtr.Zero));
            Assert.Equal(0, MediaPlayer.GetMediaDuration(IntPtr.Zero));
        }
    }
}
