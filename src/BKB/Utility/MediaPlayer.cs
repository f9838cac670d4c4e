/*
 * Thin P/Invoke layer over libvlc. The caller creates an instance, then a player bound to a window
 * handle; it then plays, pauses, stops and queries that player, and finally releases both. All
 * state lives in the IntPtr handles the caller keeps, and every public method treats a zero handle
 * as nothing there, returning early or giving a neutral value. Play and pause poll with short
 * sleeps, so they block the calling thread until libvlc reports the change or a time limit passes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace BKB.Utility
{
    /// <summary>
    /// libvlc 播放器封装：实例、绑定窗口的播放器、播放本地文件或网址、暂停、停止、时长与状态
    /// </summary>
    public static class MediaPlayer
    {
        private const string LibVlc = "libvlc";
        // 播放前解析媒体最多等待的毫秒数
        private const int ParseTimeout = 10000;

        [DllImport(LibVlc)]
        private static extern IntPtr libvlc_new(int argc, string[] argv);

        [DllImport(LibVlc)]
        private static extern void libvlc_release(IntPtr instance);

        [DllImport(LibVlc)]
        private static extern IntPtr libvlc_media_player_new(IntPtr instance);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_release(IntPtr player);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_set_xwindow(IntPtr player, uint drawable);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_set_hwnd(IntPtr player, IntPtr drawable);

        [DllImport(LibVlc)]
        private static extern IntPtr libvlc_media_new_path(IntPtr instance, byte[] path);

        [DllImport(LibVlc)]
        private static extern IntPtr libvlc_media_new_location(IntPtr instance, byte[] mrl);

        [DllImport(LibVlc)]
        private static extern int libvlc_media_parse_with_options(IntPtr media, int flag, int timeout);

        [DllImport(LibVlc)]
        private static extern int libvlc_media_get_parsed_status(IntPtr media);

        [DllImport(LibVlc)]
        private static extern long libvlc_media_get_duration(IntPtr media);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_release(IntPtr media);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_set_media(IntPtr player, IntPtr media);

        [DllImport(LibVlc)]
        private static extern IntPtr libvlc_media_player_get_media(IntPtr player);

        [DllImport(LibVlc)]
        private static extern int libvlc_media_player_play(IntPtr player);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_pause(IntPtr player);

        [DllImport(LibVlc)]
        private static extern void libvlc_media_player_stop(IntPtr player);

        [DllImport(LibVlc)]
        private static extern int libvlc_media_player_is_playing(IntPtr player);

        [DllImport(LibVlc)]
        private static extern long libvlc_media_player_get_time(IntPtr player);

        [DllImport(LibVlc)]
        private static extern int libvlc_media_player_get_state(IntPtr player);

        /// <summary>
        /// Passes no command-line options; a zero result means libvlc could not start.
        /// </summary>
        public static IntPtr Create_Media_Instance()
        {
            return libvlc_new(0, null);
        }

        /// <summary>
        /// 创建画面画在 hwnd 窗口里的播放器（Mono 下窗口句柄是 X11 窗口号）
        /// </summary>
        public static IntPtr Create_MediaPlayer(IntPtr instance, IntPtr hwnd)
        {
            // A zero handle comes back unchanged so the caller can detect the failure before
            // anything is bound.
            IntPtr player = libvlc_media_player_new(instance);
            if (player == IntPtr.Zero)
            {
                return player;
            }
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // X11 window IDs are 32-bit, so the handle is narrowed to uint.
                libvlc_media_player_set_xwindow(player, (uint)hwnd.ToInt64());
            }
            else
            {
                libvlc_media_player_set_hwnd(player, hwnd);
            }
            return player;
        }

        /// <summary>
        /// 播放本地文件或网址；先解析媒体，返回时总时长已可读
        /// </summary>
        public static void NetWork_Media_Play(IntPtr instance, IntPtr player, string pathOrUrl)
        {
            if (instance == IntPtr.Zero || player == IntPtr.Zero || string.IsNullOrEmpty(pathOrUrl))
            {
                return;
            }
            IntPtr media = pathOrUrl.Contains("://")
                ? libvlc_media_new_location(instance, ToUtf8(pathOrUrl))
                : libvlc_media_new_path(instance, ToUtf8(pathOrUrl));
            if (media == IntPtr.Zero)
            {
                NLogHelper.Error("无法打开媒体：" + pathOrUrl);
                return;
            }
            // 1 = 本地和网络媒体都解析；解析状态 0 表示还在进行
            if (libvlc_media_parse_with_options(media, 1, ParseTimeout) == 0)
            {
                int waited = 0;
                // Polls every 10 ms until the status leaves 0 or 10000 ms pass, at most 1000
                // polls, blocking the caller meanwhile.
                while (libvlc_media_get_parsed_status(media) == 0 && waited < ParseTimeout)
                {
                    Thread.Sleep(10);
                    waited += 10;
                }
            }
            libvlc_media_player_set_media(player, media);
            // The player holds its own reference after set_media, so this release drops only this
            // method's reference; releasing before set_media would free the media.
            libvlc_media_release(media);
            libvlc_media_player_play(player);
        }

        /// <summary>
        /// 句柄为 0 表示还没有播放器，什么也不做
        /// </summary>
        public static void MediaPlayer_Stop(IntPtr player)
        {
            if (player != IntPtr.Zero)
            {
                libvlc_media_player_stop(player);
            }
        }

        /// <summary>
        /// 释放播放器（会先停止）和实例；句柄为 0 的不动
        /// </summary>
        public static void Release_MediaPlayer(IntPtr instance, IntPtr player)
        {
            if (player != IntPtr.Zero)
            {
                // The player is released before the instance it was created from.
                libvlc_media_player_release(player);
            }
            if (instance != IntPtr.Zero)
            {
                libvlc_release(instance);
            }
        }

        /// <summary>
        /// 暂停与继续切换；播放或暂停中时等切换生效（最多 1 秒）再返回
        /// </summary>
        public static void MediaPlayer_Pause(IntPtr player)
        {
            if (player == IntPtr.Zero)
            {
                return;
            }
            int state = libvlc_media_player_get_state(player);
            libvlc_media_player_pause(player);
            // Waits only when the player was playing (3) or paused (4), and stops once the state
            // differs from the one read before pause. It checks every 10 ms for at most 1000 ms,
            // i.e. 100 checks, which is why the state must be read before calling pause.
            for (int waited = 0; (state == 3 || state == 4) && libvlc_media_player_get_state(player) == state && waited < 1000; waited += 10)
            {
                Thread.Sleep(10);
            }
        }

        public static bool MediaPlayer_IsPlaying(IntPtr player)
        {
            return player != IntPtr.Zero && libvlc_media_player_is_playing(player) == 1;
        }

        /// <summary>
        /// 当前媒体的总时长（毫秒），未知为 0
        /// </summary>
        public static long GetMediaDuration(IntPtr player)
        {
            if (player == IntPtr.Zero)
            {
                return 0;
            }
            // get_media hands back a new reference, which is why it is released after reading.
            IntPtr media = libvlc_media_player_get_media(player);
            if (media == IntPtr.Zero)
            {
                return 0;
            }
            long duration = libvlc_media_get_duration(media);
            libvlc_media_release(media);
            // libvlc reports -1 for an unknown duration; Max turns that into 0.
            return Math.Max(duration, 0);
        }

        /// <summary>
        /// 已播放的时间（毫秒）
        /// </summary>
        public static long GetMediaCurrentTime(IntPtr player)
        {
            // The same clamp applies here: a -1 from libvlc becomes 0.
            return player == IntPtr.Zero ? 0 : Math.Max(libvlc_media_player_get_time(player), 0);
        }

        /// <summary>
        /// libvlc 的播放状态：0 空闲 1 打开 2 缓冲 3 播放 4 暂停 5 停止 6 播放完成 7 出错；没有播放器为 -1
        /// </summary>
        public static int GetPlayerStats(IntPtr player)
        {
            return player == IntPtr.Zero ? -1 : libvlc_media_player_get_state(player);
        }

        private static byte[] ToUtf8(string text)
        {
            // The array is passed as raw bytes, so the NUL is appended here to end the C string
            // libvlc reads; UTF-8 keeps non-ASCII paths such as Chinese folder names intact.
            return Encoding.UTF8.GetBytes(text + "\0");
        }
    }
}
