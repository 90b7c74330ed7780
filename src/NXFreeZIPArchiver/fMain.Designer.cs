namespace NXFreeZIPArchiver
{
    partial class fMain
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fMain));
            this.lblStatus = new System.Windows.Forms.Label();
            this.totalPB = new System.Windows.Forms.ProgressBar();
            this.butExit = new System.Windows.Forms.LinkLabel();
            this.lblTotal = new System.Windows.Forms.Label();
            this.currPB = new System.Windows.Forms.ProgressBar();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.btnMinimize = new System.Windows.Forms.LinkLabel();
            this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.ForeColor = System.Drawing.Color.Gold;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // totalPB
            // 
            resources.ApplyResources(this.totalPB, "totalPB");
            this.totalPB.Name = "totalPB";
            this.totalPB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // butExit
            // 
            this.butExit.ActiveLinkColor = System.Drawing.Color.White;
            resources.ApplyResources(this.butExit, "butExit");
            this.butExit.BackColor = System.Drawing.Color.Transparent;
            this.butExit.ForeColor = System.Drawing.Color.LightGray;
            this.butExit.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.butExit.LinkColor = System.Drawing.Color.LightGray;
            this.butExit.Name = "butExit";
            this.butExit.TabStop = true;
            this.butExit.VisitedLinkColor = System.Drawing.Color.LightGray;
            this.butExit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.butExit_LinkClicked);
            // 
            // lblTotal
            // 
            resources.ApplyResources(this.lblTotal, "lblTotal");
            this.lblTotal.BackColor = System.Drawing.Color.Transparent;
            this.lblTotal.ForeColor = System.Drawing.Color.Gold;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // currPB
            // 
            resources.ApplyResources(this.currPB, "currPB");
            this.currPB.Maximum = 1;
            this.currPB.Name = "currPB";
            this.currPB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // lblFile
            // 
            resources.ApplyResources(this.lblFile, "lblFile");
            this.lblFile.BackColor = System.Drawing.Color.Transparent;
            this.lblFile.ForeColor = System.Drawing.Color.Gold;
            this.lblFile.Name = "lblFile";
            this.lblFile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.BackColor = System.Drawing.Color.Transparent;
            this.lblType.ForeColor = System.Drawing.Color.Gold;
            this.lblType.Name = "lblType";
            this.lblType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            // 
            // btnMinimize
            // 
            this.btnMinimize.ActiveLinkColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnMinimize, "btnMinimize");
            this.btnMinimize.BackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.ForeColor = System.Drawing.Color.LightGray;
            this.btnMinimize.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.btnMinimize.LinkColor = System.Drawing.Color.LightGray;
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.TabStop = true;
            this.btnMinimize.VisitedLinkColor = System.Drawing.Color.LightGray;
            this.btnMinimize.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnMinimize_LinkClicked);
            // 
            // TrayIcon
            // 
            this.TrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.TrayIcon, "TrayIcon");
            this.TrayIcon.BalloonTipClicked += new System.EventHandler(this.TrayIcon_BalloonTipClicked);
            this.TrayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseClick);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // fMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.butExit);
            this.Controls.Add(this.btnMinimize);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.currPB);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.totalPB);
            this.Controls.Add(this.lblStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "fMain";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.fMain_FormClosing);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.fMain_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AnyControl_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar totalPB;
        private System.Windows.Forms.LinkLabel butExit;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.ProgressBar currPB;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.LinkLabel btnMinimize;
        private System.Windows.Forms.NotifyIcon TrayIcon;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOK;
    }
}
