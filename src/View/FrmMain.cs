/*
 * Builds the main window in code: a top bar with Help and Back buttons above a browser that fills
 * the rest. Help lazily creates one FrmSelfVideo, docks it inside the window above the browser and
 * wires it to eventMoveForm. Back stops its video and hides it, keeping it for reuse. Move and
 * Resize both raise eventMoveForm once the help view's mInteraction exists, and closing the window
 * disposes the scan-image monitor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CefSharp.WinForms;
using MELLETRA.SchemeHandler;
using MELLETRA.Utility;

namespace MELLETRA.View
{
    /// <summary>
    /// 主窗口：浏览器打开起始页，帮助中心显示在窗口内
    /// </summary>
    public class FrmMain : Form
    {
        /// <summary>
        /// 窗口移动或改变大小（帮助页面加载之后才触发）
        /// </summary>
        public event Action eventMoveForm;

        private ChromiumWebBrowser web;
        private FrmSelfVideo frmHelp;
        private Button btnHelp;
        private Button btnBack;
        private MonitorScanImage monitorScanImage;

        /// <summary>
        /// arg 为浏览器首先打开的地址，空时打开登录页
        /// </summary>
        public FrmMain(string arg)
        {
            this.Text = "    渡学课课练";
            this.Size = new Size(1024, 700);

            this.btnHelp = new Button { Text = "帮助", Dock = DockStyle.Right };
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.btnBack = new Button { Text = "返回", Dock = DockStyle.Right, Visible = false };
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            Panel pnlTop = new Panel { Dock = DockStyle.Top, Height = 30 };
            pnlTop.Controls.Add(this.btnHelp);
            pnlTop.Controls.Add(this.btnBack);

            // Docked controls lay out starting from the last one added, so pnlTop takes its 30
            // pixels first and the browser, added before it, fills what remains.
            this.web = new ChromiumWebBrowser(string.IsNullOrEmpty(arg) ? SchemeUrl.Url_user_login : arg) { Dock = DockStyle.Fill };
            this.Controls.Add(this.web);
            this.Controls.Add(pnlTop);

            this.monitorScanImage = new MonitorScanImage();
            this.Move += new EventHandler(this.FrmMain_MoveForm);
            this.Resize += new EventHandler(this.FrmMain_MoveForm);
            this.FormClosed += new FormClosedEventHandler(this.FrmMain_FormClosed);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (this.frmHelp == null)
            {
                // TopLevel must be false for a form to be added to Controls.
                this.frmHelp = new FrmSelfVideo { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
                // Subscribed only at creation, so the handler is attached once however often Help
                // is clicked.
                this.eventMoveForm += this.frmHelp.ParentForm_eventMoveForm;
                this.Controls.Add(this.frmHelp);
            }
            this.frmHelp.Show();
            this.frmHelp.BringToFront();
            this.btnHelp.Visible = false;
            this.btnBack.Visible = true;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // The video is stopped before hiding so it does not keep playing unseen.
            this.frmHelp.StopVideo();
            this.frmHelp.Hide();
            this.btnBack.Visible = false;
            this.btnHelp.Visible = true;
        }

        private void FrmMain_MoveForm(object sender, EventArgs e)
        {
            // 帮助页面的浏览器在第一个主题打开时才创建
            if (this.eventMoveForm != null && this.frmHelp.mInteraction != null)
            {
                this.eventMoveForm();
            }
        }

        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.monitorScanImage.Dispose();
        }
    }
}
