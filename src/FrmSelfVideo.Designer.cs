namespace MELLETRA
{
    partial class FrmSelfVideo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSelfVideo));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.picLeft = new System.Windows.Forms.PictureBox();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.btnAssignmentError = new CCWin.SkinControl.SkinButton();
            this.btnAssignmentCorrent = new CCWin.SkinControl.SkinButton();
            this.btnAssignmentDo = new CCWin.SkinControl.SkinButton();
            this.btnAssignment = new CCWin.SkinControl.SkinButton();
            this.btnVideo = new CCWin.SkinControl.SkinButton();
            this.btnScan = new CCWin.SkinControl.SkinButton();
            this.btnRegister = new CCWin.SkinControl.SkinButton();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.pnlVideo = new System.Windows.Forms.Panel();
            this.pnlTool = new System.Windows.Forms.Panel();
            this.lblTimer = new System.Windows.Forms.Label();
            this.btnPause = new CCWin.SkinControl.SkinButton();
            this.tmrTimer = new System.Windows.Forms.Timer(this.components);
            this.tmrEnd = new System.Windows.Forms.Timer(this.components);
            this.tmrDelay = new System.Windows.Forms.Timer(this.components);
            this.tmrPlay = new System.Windows.Forms.Timer(this.components);
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).BeginInit();
            this.pnlLeft.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            this.pnlTool.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlTop.BackgroundImage")));
            this.pnlTop.Controls.Add(this.pictureBox1);
            this.pnlTop.Controls.Add(this.picLeft);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(964, 99);
            this.pnlTop.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(20, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(164, 99);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // picLeft
            // 
            this.picLeft.BackColor = System.Drawing.Color.Transparent;
            this.picLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.picLeft.Location = new System.Drawing.Point(0, 0);
            this.picLeft.Name = "picLeft";
            this.picLeft.Size = new System.Drawing.Size(20, 99);
            this.picLeft.TabIndex = 5;
            this.picLeft.TabStop = false;
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.White;
            this.pnlLeft.Controls.Add(this.btnAssignmentError);
            this.pnlLeft.Controls.Add(this.btnAssignmentCorrent);
            this.pnlLeft.Controls.Add(this.btnAssignmentDo);
            this.pnlLeft.Controls.Add(this.btnAssignment);
            this.pnlLeft.Controls.Add(this.btnVideo);
            this.pnlLeft.Controls.Add(this.btnScan);
            this.pnlLeft.Controls.Add(this.btnRegister);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 99);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(222, 433);
            this.pnlLeft.TabIndex = 6;
            // 
            // btnAssignmentError
            // 
            this.btnAssignmentError.BackColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAssignmentError.BackgroundImage")));
            this.btnAssignmentError.BaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.BorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnAssignmentError.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAssignmentError.DownBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentError.DownBack")));
            this.btnAssignmentError.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.IsDrawBorder = false;
            this.btnAssignmentError.IsDrawGlass = false;
            this.btnAssignmentError.Location = new System.Drawing.Point(0, 272);
            this.btnAssignmentError.MouseBack = null;
            this.btnAssignmentError.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentError.Name = "btnAssignmentError";
            this.btnAssignmentError.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentError.NormlBack")));
            this.btnAssignmentError.Size = new System.Drawing.Size(222, 36);
            this.btnAssignmentError.TabIndex = 34;
            this.btnAssignmentError.UseVisualStyleBackColor = false;
            this.btnAssignmentError.Click += new System.EventHandler(this.btnAssignmentError_Click);
            // 
            // btnAssignmentCorrent
            // 
            this.btnAssignmentCorrent.BackColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAssignmentCorrent.BackgroundImage")));
            this.btnAssignmentCorrent.BaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.BorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnAssignmentCorrent.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAssignmentCorrent.DownBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentCorrent.DownBack")));
            this.btnAssignmentCorrent.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.IsDrawBorder = false;
            this.btnAssignmentCorrent.IsDrawGlass = false;
            this.btnAssignmentCorrent.Location = new System.Drawing.Point(0, 236);
            this.btnAssignmentCorrent.MouseBack = null;
            this.btnAssignmentCorrent.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentCorrent.Name = "btnAssignmentCorrent";
            this.btnAssignmentCorrent.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentCorrent.NormlBack")));
            this.btnAssignmentCorrent.Size = new System.Drawing.Size(222, 36);
            this.btnAssignmentCorrent.TabIndex = 31;
            this.btnAssignmentCorrent.UseVisualStyleBackColor = false;
            this.btnAssignmentCorrent.Click += new System.EventHandler(this.btnAssignmentCorrent_Click);
            // 
            // btnAssignmentDo
            // 
            this.btnAssignmentDo.BackColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAssignmentDo.BackgroundImage")));
            this.btnAssignmentDo.BaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.BorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnAssignmentDo.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAssignmentDo.DownBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentDo.DownBack")));
            this.btnAssignmentDo.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.IsDrawBorder = false;
            this.btnAssignmentDo.IsDrawGlass = false;
            this.btnAssignmentDo.Location = new System.Drawing.Point(0, 200);
            this.btnAssignmentDo.Margin = new System.Windows.Forms.Padding(50, 3, 3, 3);
            this.btnAssignmentDo.MouseBack = null;
            this.btnAssignmentDo.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignmentDo.Name = "btnAssignmentDo";
            this.btnAssignmentDo.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnAssignmentDo.NormlBack")));
            this.btnAssignmentDo.Size = new System.Drawing.Size(222, 36);
            this.btnAssignmentDo.TabIndex = 30;
            this.btnAssignmentDo.UseVisualStyleBackColor = false;
            this.btnAssignmentDo.Click += new System.EventHandler(this.btnAssignmentDo_Click);
            // 
            // btnAssignment
            // 
            this.btnAssignment.BackColor = System.Drawing.Color.Transparent;
            this.btnAssignment.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAssignment.BackgroundImage")));
            this.btnAssignment.BaseColor = System.Drawing.Color.Transparent;
            this.btnAssignment.BorderColor = System.Drawing.Color.Transparent;
            this.btnAssignment.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnAssignment.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAssignment.DownBack = ((System.Drawing.Image)(resources.GetObject("btnAssignment.DownBack")));
            this.btnAssignment.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignment.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnAssignment.IsDrawBorder = false;
            this.btnAssignment.IsDrawGlass = false;
            this.btnAssignment.Location = new System.Drawing.Point(0, 150);
            this.btnAssignment.MouseBack = null;
            this.btnAssignment.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnAssignment.Name = "btnAssignment";
            this.btnAssignment.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnAssignment.NormlBack")));
            this.btnAssignment.Size = new System.Drawing.Size(222, 50);
            this.btnAssignment.TabIndex = 29;
            this.btnAssignment.UseVisualStyleBackColor = false;
            // 
            // btnVideo
            // 
            this.btnVideo.BackColor = System.Drawing.Color.Transparent;
            this.btnVideo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnVideo.BackgroundImage")));
            this.btnVideo.BaseColor = System.Drawing.Color.Transparent;
            this.btnVideo.BorderColor = System.Drawing.Color.Transparent;
            this.btnVideo.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnVideo.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnVideo.DownBack = ((System.Drawing.Image)(resources.GetObject("btnVideo.DownBack")));
            this.btnVideo.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnVideo.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnVideo.IsDrawBorder = false;
            this.btnVideo.IsDrawGlass = false;
            this.btnVideo.Location = new System.Drawing.Point(0, 100);
            this.btnVideo.MouseBack = null;
            this.btnVideo.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnVideo.Name = "btnVideo";
            this.btnVideo.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnVideo.NormlBack")));
            this.btnVideo.Size = new System.Drawing.Size(222, 50);
            this.btnVideo.TabIndex = 26;
            this.btnVideo.UseVisualStyleBackColor = false;
            this.btnVideo.Click += new System.EventHandler(this.btnVideo_Click);
            // 
            // btnScan
            // 
            this.btnScan.BackColor = System.Drawing.Color.Transparent;
            this.btnScan.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnScan.BackgroundImage")));
            this.btnScan.BaseColor = System.Drawing.Color.Transparent;
            this.btnScan.BorderColor = System.Drawing.Color.Transparent;
            this.btnScan.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnScan.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnScan.DownBack = ((System.Drawing.Image)(resources.GetObject("btnScan.DownBack")));
            this.btnScan.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnScan.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnScan.IsDrawBorder = false;
            this.btnScan.IsDrawGlass = false;
            this.btnScan.Location = new System.Drawing.Point(0, 50);
            this.btnScan.MouseBack = null;
            this.btnScan.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnScan.Name = "btnScan";
            this.btnScan.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnScan.NormlBack")));
            this.btnScan.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.btnScan.Size = new System.Drawing.Size(222, 50);
            this.btnScan.TabIndex = 21;
            this.btnScan.UseVisualStyleBackColor = false;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.BackColor = System.Drawing.Color.Transparent;
            this.btnRegister.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRegister.BackgroundImage")));
            this.btnRegister.BaseColor = System.Drawing.Color.Transparent;
            this.btnRegister.BorderColor = System.Drawing.Color.Transparent;
            this.btnRegister.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnRegister.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnRegister.DownBack = ((System.Drawing.Image)(resources.GetObject("btnRegister.DownBack")));
            this.btnRegister.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnRegister.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnRegister.IsDrawBorder = false;
            this.btnRegister.IsDrawGlass = false;
            this.btnRegister.Location = new System.Drawing.Point(0, 0);
            this.btnRegister.MouseBack = null;
            this.btnRegister.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnRegister.NormlBack")));
            this.btnRegister.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.btnRegister.Size = new System.Drawing.Size(222, 50);
            this.btnRegister.TabIndex = 35;
            this.btnRegister.UseVisualStyleBackColor = false;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlMain.Location = new System.Drawing.Point(664, 99);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(300, 433);
            this.pnlMain.TabIndex = 8;
            // 
            // pnlCenter
            // 
            this.pnlCenter.BackColor = System.Drawing.Color.White;
            this.pnlCenter.Controls.Add(this.pnlVideo);
            this.pnlCenter.Controls.Add(this.pnlTool);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(222, 99);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(442, 433);
            this.pnlCenter.TabIndex = 9;
            // 
            // pnlVideo
            // 
            this.pnlVideo.BackColor = System.Drawing.Color.Transparent;
            this.pnlVideo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlVideo.Location = new System.Drawing.Point(0, 0);
            this.pnlVideo.Name = "pnlVideo";
            this.pnlVideo.Size = new System.Drawing.Size(442, 383);
            this.pnlVideo.TabIndex = 2;
            // 
            // pnlTool
            // 
            this.pnlTool.BackColor = System.Drawing.Color.White;
            this.pnlTool.Controls.Add(this.lblTimer);
            this.pnlTool.Controls.Add(this.btnPause);
            this.pnlTool.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlTool.Location = new System.Drawing.Point(0, 383);
            this.pnlTool.Name = "pnlTool";
            this.pnlTool.Size = new System.Drawing.Size(442, 50);
            this.pnlTool.TabIndex = 1;
            // 
            // lblTimer
            // 
            this.lblTimer.AutoSize = true;
            this.lblTimer.ForeColor = System.Drawing.Color.Black;
            this.lblTimer.Location = new System.Drawing.Point(65, 18);
            this.lblTimer.Name = "lblTimer";
            this.lblTimer.Size = new System.Drawing.Size(119, 12);
            this.lblTimer.TabIndex = 4;
            this.lblTimer.Text = "00:00:00 / 00:00:00";
            // 
            // btnPause
            // 
            this.btnPause.BackColor = System.Drawing.Color.Transparent;
            this.btnPause.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPause.BackgroundImage")));
            this.btnPause.BaseColor = System.Drawing.Color.Transparent;
            this.btnPause.BorderColor = System.Drawing.Color.Transparent;
            this.btnPause.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnPause.DownBack = ((System.Drawing.Image)(resources.GetObject("btnPause.DownBack")));
            this.btnPause.DownBaseColor = System.Drawing.Color.Transparent;
            this.btnPause.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnPause.IsDrawBorder = false;
            this.btnPause.IsDrawGlass = false;
            this.btnPause.Location = new System.Drawing.Point(18, 8);
            this.btnPause.MouseBack = ((System.Drawing.Image)(resources.GetObject("btnPause.MouseBack")));
            this.btnPause.MouseBaseColor = System.Drawing.Color.Transparent;
            this.btnPause.Name = "btnPause";
            this.btnPause.NormlBack = ((System.Drawing.Image)(resources.GetObject("btnPause.NormlBack")));
            this.btnPause.Size = new System.Drawing.Size(32, 32);
            this.btnPause.TabIndex = 1;
            this.btnPause.TabStop = false;
            this.btnPause.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPause.UseVisualStyleBackColor = false;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // tmrTimer
            // 
            this.tmrTimer.Interval = 500;
            this.tmrTimer.Tick += new System.EventHandler(this.tmrTimer_Tick);
            // 
            // tmrEnd
            // 
            this.tmrEnd.Interval = 1000;
            this.tmrEnd.Tick += new System.EventHandler(this.tmrEnd_Tick);
            // 
            // tmrDelay
            // 
            this.tmrDelay.Tick += new System.EventHandler(this.tmrDelay_Tick);
            // 
            // tmrPlay
            // 
            this.tmrPlay.Interval = 50;
            this.tmrPlay.Tick += new System.EventHandler(this.tmrPlay_Tick);
            // 
            // FrmSelfVideo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(964, 532);
            this.Controls.Add(this.pnlCenter);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmSelfVideo";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSelfVideo_FormClosed);
            this.Shown += new System.EventHandler(this.FrmSelfVideo_Shown);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlCenter.ResumeLayout(false);
            this.pnlTool.ResumeLayout(false);
            this.pnlTool.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlLeft;
        public CCWin.SkinControl.SkinButton btnVideo;
        public CCWin.SkinControl.SkinButton btnScan;
        private System.Windows.Forms.Panel pnlMain;
        private CCWin.SkinControl.SkinButton btnAssignment;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox picLeft;
        private CCWin.SkinControl.SkinButton btnAssignmentCorrent;
        private CCWin.SkinControl.SkinButton btnAssignmentDo;
        private CCWin.SkinControl.SkinButton btnAssignmentError;
        public CCWin.SkinControl.SkinButton btnRegister;
        private System.Windows.Forms.Panel pnlCenter;
        private System.Windows.Forms.Panel pnlTool;
        private CCWin.SkinControl.SkinButton btnPause;
        private System.Windows.Forms.Label lblTimer;
        private System.Windows.Forms.Timer tmrTimer;
        private System.Windows.Forms.Timer tmrEnd;
        private System.Windows.Forms.Panel pnlVideo;
        private System.Windows.Forms.Timer tmrDelay;
        private System.Windows.Forms.Timer tmrPlay;
    }
}
