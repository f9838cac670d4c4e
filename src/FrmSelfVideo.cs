/*
 * Shows a help page and a matching video side by side. Each of the six menu buttons sets a video
 * number, loads the same help address into an embedded browser, and marks itself selected. Loading
 * the page arms a one-shot timer whose tick maps the number to a media id, asks RestHelper for its
 * address, and plays it through MediaPlayer into pnlVideo. Two polling timers then keep the time
 * label current and detect the end of playback; the pause button uses that end flag to choose
 * between pausing and replaying. When the form is first shown, a delay timer clicks the first menu
 * button so a video starts without user action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using BKB.Utility;

using MELLETRA.Utility;
using CCWin.SkinControl;
using CefSharp;
using CefSharp.WinForms;

namespace MELLETRA
{
    public partial class FrmSelfVideo : Form
    {
        /// <summary>
        /// The same page address is loaded for every menu button, so the page tells videos apart
        /// only by calling dxGetVideoID.
        /// </summary>
        private static String Url_Help = SchemeHandler.SchemeUrl.Url_usercenter_help;
        /// <summary>
        /// Created by the first LoadUrl call and parented to pnlMain; null until then.
        /// </summary>
        private ChromiumWebBrowser web;
        public JSInteractionObj mInteraction;
        List<string> tmpAzureFile = new List<string>();

        /// <summary>
        /// The button currently drawn as selected; null until the first menu click, so
        /// ChangeMenuBar then has no previous image to restore.
        /// </summary>
        private SkinButton _selectedButton = null;
        /// <summary>
        /// Zero until a menu button sets it; GetVideoUrl returns an empty string for zero or any
        /// number outside its switch.
        /// </summary>
        private int VideoID;
        private string videoFile = string.Empty;

        /// <summary>
        /// Both handles stay zero until the first PlayVideo, and each PlayVideo replaces both.
        /// </summary>
        IntPtr vlcInstance;
        IntPtr vlcPlayer;

        /// <summary>
        /// Set by tmrEnd_Tick when the player reports completion; it makes the pause button replay
        /// instead of pause.
        /// </summary>
        bool playend = false;
        /// <summary>
        /// Total length text, computed once per PlayVideo and appended by tmrTimer_Tick on every
        /// tick.
        /// </summary>
        string videoDuration = "";

        public FrmSelfVideo()
        {
            InitializeComponent();
            InitBtnBack();
        }

        /// 修复子窗体最大化出现黑边
        public void ParentForm_eventMoveForm()
        {
            this.web.Size = new System.Drawing.Size(this.web.Width, this.web.Height - 1);
        }

        /// <summary>
        /// Enabling tmrPlay instead of calling PlayVideo here defers playback to a later
        /// message-loop tick, after the calling click handler has also updated the menu selection.
        /// </summary>
        private void LoadUrl(String url)
        {
            if (this.web == null)
            {
                // Only the first call passes the address to the constructor and registers the
                // script object; later calls reuse the same browser and only load.
                this.web = new ChromiumWebBrowser(url);
                this.web.Dock = DockStyle.Fill;
                this.web.Parent = this.pnlMain;
                this.web.BackColor = Color.White;

                // SetOwner must run before page script calls dxGetVideoID, which reads the owner's
                // VideoID.
                this.mInteraction = new JSInteractionObj();
                this.mInteraction.SetOwner(this);
                this.mInteraction.SetChromeBrowser(this.web);
                this.web.RegisterJsObject("dxweb", this.mInteraction);
                this.web.MenuHandler = new MELLETRA.Utility.MenuHandler();
            }
            else
            {
                this.web.Load(url);
            }
            this.tmrPlay.Enabled = true;
        }

        private void PlayVideo()
        {
            try
            {
                // Returning on an empty address leaves any current video untouched.
                this.videoFile = this.GetVideoUrl();
                if (this.videoFile == "")
                    return;

                // The current video is stopped and its player and instance released before new
                // ones are bound to pnlVideo, so two streams never draw into the panel.
                MediaPlayer.MediaPlayer_Stop(vlcPlayer);
                MediaPlayer.Release_MediaPlayer(vlcInstance, vlcPlayer);
                vlcInstance = MediaPlayer.Create_Media_Instance();
                vlcPlayer = MediaPlayer.Create_MediaPlayer(vlcInstance, this.pnlVideo.Handle);
                MediaPlayer.NetWork_Media_Play(vlcInstance, vlcPlayer, videoFile);
                playend = false;
                // NormlBack is the playing look of the pause button; MouseBack marks paused or
                // finished, as the handlers below use it.
                btnPause.BackgroundImage = btnPause.NormlBack;

                // The total is read once here, so the right-hand part of the label stays fixed
                // until the next PlayVideo.
                var duration = MediaPlayer.GetMediaDuration(vlcPlayer);
                videoDuration = IDHelper.DurationToHMS(duration);
                tmrTimer.Enabled = true;
                tmrEnd.Enabled = true;
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
            }
        }

        /// <summary>
        /// Restores the previous button's normal image before marking the new one, so the old
        /// selection stops looking pressed; any exception is swallowed.
        /// </summary>
        private void ChangeMenuBar(SkinButton nowSelectBtn)
        {
            try
            {
                if (_selectedButton != null)
                {
                    _selectedButton.BackgroundImage = _selectedButton.NormlBack;
                }
                if (nowSelectBtn != null)
                {
                    nowSelectBtn.BackgroundImage = nowSelectBtn.DownBack;
                }
                _selectedButton = nowSelectBtn;
            }
            catch (Exception e)
            { }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // Clicking the already selected button returns early, so the running video is not
            // restarted.
            if (_selectedButton == this.btnRegister) return;

            this.VideoID = 11;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnRegister);
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            if (_selectedButton == this.btnScan) return;

            this.VideoID = 12;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnScan);
        }

        private void btnVideo_Click(object sender, EventArgs e)
        {
            if (_selectedButton == this.btnVideo) return;

            this.VideoID = 15;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnVideo);
        }

        private void btnAssignmentDo_Click(object sender, EventArgs e)
        {
            if (_selectedButton == this.btnAssignmentDo) return;

            this.VideoID = 31;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnAssignmentDo);
        }

        private void btnAssignmentCorrent_Click(object sender, EventArgs e)
        {
            if (_selectedButton == this.btnAssignmentCorrent) return;

            this.VideoID = 32;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnAssignmentCorrent);
        }

        private void btnAssignmentError_Click(object sender, EventArgs e)
        {
            if (_selectedButton == this.btnAssignmentError) return;

            this.VideoID = 33;
            LoadUrl(Url_Help);
            this.ChangeMenuBar(this.btnAssignmentError);
        }

        void InitBtnBack()
        {
            this.btnRegister.MouseHover += btnMouseHover;
            this.btnRegister.MouseLeave += btnMouseLeave;

            this.btnScan.MouseHover += btnMouseHover;
            this.btnScan.MouseLeave += btnMouseLeave;

            this.btnVideo.MouseHover += btnMouseHover;
            this.btnVideo.MouseLeave += btnMouseLeave;

            this.btnAssignmentDo.MouseHover += btnMouseHover;
            this.btnAssignmentDo.MouseLeave += btnMouseLeave;

            this.btnAssignmentCorrent.MouseHover += btnMouseHover;
            this.btnAssignmentCorrent.MouseLeave += btnMouseLeave;

            this.btnAssignmentError.MouseHover += btnMouseHover;
            this.btnAssignmentError.MouseLeave += btnMouseLeave;

        }

        /// <summary>
        /// Hover shows the pressed image; btnMouseLeave decides whether it stays.
        /// </summary>
        void btnMouseHover(object sender, EventArgs e)
        {
            (sender as SkinButton).BackgroundImage = (sender as SkinButton).DownBack;
        }
        void btnMouseLeave(object sender, EventArgs e)
        {
            // Leaving the selected button keeps its pressed image, so hovering cannot clear the
            // selection mark.
            if (_selectedButton != null && _selectedButton == (sender as SkinButton))
            {
                (sender as SkinButton).BackgroundImage = (sender as SkinButton).DownBack;
                return;
            }
            (sender as SkinButton).BackgroundImage = (sender as SkinButton).NormlBack;
        }

        /// <summary>
        /// After the startup click VideoID is 11, so the first case's media id is passed to
        /// RestHelper.Instance.getCxUrl, and its result becomes the address PlayVideo plays.
        /// </summary>
        private string GetVideoUrl()
        {
            string mediaID = "";
            switch (VideoID)
            {
                case 11:
                    mediaID = "970b92c153e4a4ee533019271b0dcdbf";
                    break;
                case 12:
                    mediaID = "da8a7219a85cb78056866c8b57844f66";
                    break;
                case 15:
                    mediaID = "78ae823ac569f30c15409a82b84547dc";
                    break;
                case 31:
                    mediaID = "a2feabd1bbcbe08609dee6c2a5b415ed";
                    break;
                case 32:
                    mediaID = "a612c72440e4223920d406864847609b";
                    break;
                case 33:
                    mediaID = "099131cd760a58d9c4cbf78f013e3f13";
                    break;

                default:
                    return "";
            }

            return RestHelper.Instance.getCxUrl(mediaID);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // After completion the same address is played again on the existing player, and both
            // polling timers restart because tmrEnd_Tick turned them off.
            if (playend)
            {
                playend = false;
                MediaPlayer.NetWork_Media_Play(vlcInstance, vlcPlayer, videoFile);
                btnPause.BackgroundImage = btnPause.NormlBack;
                tmrTimer.Enabled = true;
                tmrEnd.Enabled = true;
            }
            else
            {
                MediaPlayer.MediaPlayer_Pause(vlcPlayer);
                // The UI thread is blocked for 200 ms so the player's state can settle before
                // IsPlaying is read; the button image and timers then follow the actual state.
                System.Threading.Thread.Sleep(200);
                if (MediaPlayer.MediaPlayer_IsPlaying(vlcPlayer))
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
        }

        public void StopVideo()
        {
            MediaPlayer.MediaPlayer_Stop(vlcPlayer);
        }

        private void FrmSelfVideo_FormClosed(object sender, FormClosedEventArgs e)
        {
            MediaPlayer.MediaPlayer_Stop(vlcPlayer);
        }

        private void tmrTimer_Tick(object sender, EventArgs e)
        {
            var duration = MediaPlayer.GetMediaCurrentTime(vlcPlayer);
            var timer = IDHelper.DurationToHMS(duration);
            lblTimer.Text = timer + " / " + videoDuration;
        }

        private void tmrEnd_Tick(object sender, EventArgs e)
        {
            // Polled once a second, so completion can be noticed up to a second after playback
            // ends.
            var state = MediaPlayer.GetPlayerStats(vlcPlayer);
            //-1 未打开 0 已停止 1 开始打开 2 缓冲 3 正在播放 4 暂停 5 准备播放 6 播放完成
            if (state == 6)
            {
                tmrTimer.Enabled = false;
                tmrEnd.Enabled = false;
                this.playend = true;
                lblTimer.Text = "播放完成";
                btnPause.BackgroundImage = btnPause.MouseBack;
            }
        }

        private void FrmSelfVideo_Shown(object sender, EventArgs e)
        {
            // Playback is not started from Shown directly; tmrDelay, left at the default Windows
            // Forms interval because the designer sets none, fires once afterwards.
            tmrDelay.Enabled = true;
        }

        private void tmrDelay_Tick(object sender, EventArgs e)
        {
            tmrDelay.Enabled = false;
            // PerformClick runs btnRegister_Click, so startup takes the same path as a user click:
            // VideoID 11, page load, and selection mark.
            btnRegister.PerformClick();
        }

        private void tmrPlay_Tick(object sender, EventArgs e)
        {
            // Disabled first so each LoadUrl leads to a single PlayVideo.
            tmrPlay.Enabled = false;
            this.PlayVideo();
        }

        /// <summary>
        /// Registered as "dxweb" in LoadUrl, so page script can call these public methods; members
        /// marked JavascriptIgnore stay hidden from it.
        /// </summary>
        public class JSInteractionObj
        {

            [CefSharp.JavascriptIgnore]
            public ChromiumWebBrowser m_chromeBrowser { get; set; }

            public FrmSelfVideo mOwner { get; set; }
            public void SetOwner(FrmSelfVideo f)
            {
                this.mOwner = f;
            }

            [CefSharp.JavascriptIgnore]
            public void SetChromeBrowser(ChromiumWebBrowser b)
            {
                this.m_chromeBrowser = b;
            }

            /// <summary>
            /// 从新获取token
            /// </summary>
            /// <returns></returns>
            public string dxGetNewToken()
            {
                // Reads and writes the shared Global.UserToken, so the page and the rest of the
                // program see the same token value.
                return Global.UserToken;
            }

            public void dxSetNewToken(string data)
            {
                Global.UserToken = data;
            }

            public string dxGetVideoID()
            {
                // Returned as a string, for example "11" after the startup click.
                return mOwner.VideoID.ToString();
            }
        }
    }
}
