/*
 * Plays a lecture video inside this form and reports viewing progress to the server. SetVideoUrl
 * fills the viewing log from JSON and opens the form modally; once shown, a one-shot timer
 * downloads the file into a local cache folder and starts playback in the video panel. While the
 * video runs, one timer refreshes the time label and sends periodic progress updates, and another
 * watches the player state to detect the end. The pause button toggles playback, or restarts the
 * video once it has ended.
 */
using MELLETRA.Entity;
using MELLETRA.Utility;
using System;
using System.Windows.Forms;

namespace MELLETRA.Video
{
    /// <summary>
    /// 视频讲解播放窗体
    /// </summary>
    public partial class FrmVideo : Form
    {
        private int VideoID = 0;
        private IntPtr vlcInstance;
        private IntPtr vlcPlayer;
        private string videoUrl = string.Empty;
        private string videoFileName = string.Empty;
        /// <summary>
        /// Full local path of the cached video; downVideo sets it, and both PlayVideo and the
        /// replay branch of btnPause_Click play from it.
        /// </summary>
        private string videoFile = string.Empty;
        /// <summary>
        /// Log record sent to the server; its ID comes from CreateExplainLog and is reused by the
        /// later time and end updates.
        /// </summary>
        private VideoLogEntity videoLog = new VideoLogEntity();
        public FrmVideo()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        private void PlayVideo()
        {
            if (vlcPlayer != null)
                BKB.Utility.MediaPlayer.MediaPlayer_Stop(this.vlcPlayer);
            vlcInstance = BKB.Utility.MediaPlayer.Create_Media_Instance();
            // The player is bound to pnlVideo's window handle, so the video is drawn inside that
            // panel.
            this.vlcPlayer = BKB.Utility.MediaPlayer.Create_MediaPlayer(vlcInstance, this.pnlVideo.Handle);
            this.pnlWait.Visible = false;
            BKB.Utility.MediaPlayer.NetWork_Media_Play(vlcInstance, this.vlcPlayer, videoFile);

            // The duration is read once, right after playback starts, and kept as text for every
            // later label refresh.
            long time = BKB.Utility.MediaPlayer.GetMediaDuration(this.vlcPlayer);
            videoDuration = BKB.Utility.IDHelper.DurationToHMS(time);
            tmrTimer.Enabled = true;
            tmrEnd.Enabled = true;
            videoLog.ID = ApiDataHelper.CreateExplainLog(videoLog);
        }
        private void btnPause_Click(object sender, EventArgs e)
        {
            // After the end, the button restarts the file from the beginning instead of toggling
            // pause.
            if (playend)
            {
                playend = false;
                BKB.Utility.MediaPlayer.NetWork_Media_Play(vlcInstance, this.vlcPlayer, this.videoFile);
                btnPause.BackgroundImage = btnPause.NormlBack;
                tmrTimer.Enabled = true;
                tmrEnd.Enabled = true;
                return;
            }
            BKB.Utility.MediaPlayer.MediaPlayer_Pause(this.vlcPlayer);
            // The player is queried 200 ms after the pause call, and the icon and timers follow
            // what it reports rather than a tracked flag.
            System.Threading.Thread.Sleep(200);
            if (BKB.Utility.MediaPlayer.MediaPlayer_IsPlaying(this.vlcPlayer))
            {
                btnPause.BackgroundImage = btnPause.NormlBack;
                tmrTimer.Enabled = true;
                tmrEnd.Enabled = true;
            }
            else
            {
                btnPause.BackgroundImage = btnPause.MouseBack;
                tmrTimer.Enabled = false;
                tmrEnd.Enabled = false;
            }
        }

        private void FrmVideo_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (vlcPlayer != null)
                BKB.Utility.MediaPlayer.MediaPlayer_Stop(vlcPlayer);
            // The timers may still tick after the close: they see no player once it is released.
            BKB.Utility.MediaPlayer.Release_MediaPlayer(vlcInstance, vlcPlayer);
            // Zeroing both handles means any later use of the player goes through empty handles.
            vlcInstance = vlcPlayer = IntPtr.Zero;
        }
        /// <summary>
        /// 设置视频网址
        /// </summary>
        /// <param name="data"></param>
        public void SetVideoUrl(string data)
        {
            // A missing key makes the ToString calls throw, and a non-integer QuestionType makes
            // int.Parse throw.
            Newtonsoft.Json.Linq.JObject json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(data);
            videoLog.ExplainID = json["ExplainID"].ToString();
            videoLog.QuestionID = json["QuestionID"].ToString();
            videoLog.QuestionType = int.Parse(json["QuestionType"].ToString());
            videoLog.ClassID = json["ClassID"].ToString();
            videoLog.Model = 1;
            this.videoUrl = json["Url"].ToString();
            this.videoFileName = System.IO.Path.GetFileName(videoUrl);
            // Blocks until the form closes; videoUrl is already set when Shown fires.
            this.ShowDialog();
        }
        /// <summary>
        /// 下载视频
        /// </summary>
        /// <returns></returns>
        private bool downVideo()
        {
            string folderPath = System.IO.Path.Combine(System.Environment.CurrentDirectory, "lecturer");
            if (!BKB.Utility.PathOperationHelper.IsExistedBy(folderPath))
            {
                BKB.Utility.PathOperationHelper.CreatePathWith(folderPath);
            }
            this.videoFile = System.IO.Path.Combine(folderPath, System.IO.Path.GetFileName(this.videoFileName));
            // A file already in the cache is reused without being downloaded again.
            if (System.IO.File.Exists(this.videoFile))
            {
                return true;
            }

            // On failure, false is returned and tmr_Tick skips playback.
            if (!SpaceStorageHelper.Instance.DownLoadMyResourceBy(this.videoUrl, this.videoFile))
            {
                MessageBox.Show("视频讲解下载失败，无法播放。", "提示");
                return false;
            }
            return true;
        }

        private void FrmVideo_Shown(object sender, EventArgs e)
        {
            // Playback is deferred to a timer so that the form and its wait panel are on screen
            // before the download begins.
            this.tmr.Enabled = true;
        }

        private void tmr_Tick(object sender, EventArgs e)
        {
            // Disabled first, so each Shown event leads to only one download and playback attempt.
            this.tmr.Enabled = false;
            if (this.videoUrl == string.Empty)
            {
                return;
            }
            if (!this.downVideo())
            {
                return;
            }
            PlayVideo();
        }
        private string videoDuration = "";
        private int logTime = 0;
        private void tmrTimer_Tick(object sender, EventArgs e)
        {
            string currentTime = BKB.Utility.IDHelper.DurationToHMS(BKB.Utility.MediaPlayer.GetMediaCurrentTime(this.vlcPlayer));
            lblTimer.Text = currentTime + " / " + this.videoDuration;
            logTime++;
            // At 500 ms per tick, the counter passes 20 on its 21st tick, so progress is sent
            // about every 10.5 seconds.
            if (logTime > 20)
            {
                logTime = 0;
                ApiDataHelper.UpdateExplainTime(this.videoLog.ID);
            }
        }
        private bool playend = false;
        private void tmrEnd_Tick(object sender, EventArgs e)
        {
            int state = BKB.Utility.MediaPlayer.GetPlayerStats(vlcPlayer);
            // On state 6, both timers stop, playend lets the button replay the video, and the end
            // is logged.
            if (state == 6)
            {
                tmrTimer.Enabled = false;
                tmrEnd.Enabled = false;
                playend = true;
                this.lblTimer.Text = "播放完成";
                btnPause.BackgroundImage = btnPause.MouseBack;
                ApiDataHelper.UpdateExplainEnd(this.videoLog.ID);
            }
        }
    }
}
