namespace EZProtocol
{
    partial class Firmware
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ExitBN = new Button();
            OpenHexFileDlg = new OpenFileDialog();
            LoadFileBN = new Button();
            DownLoadDB = new Button();
            FileNameTB = new TextBox();
            DownloadStatusTB = new TextBox();
            DownloadPB = new ProgressBar();
            StatusLB = new Label();
            LoadLogTB = new RichTextBox();
            PollTimer = new System.Windows.Forms.Timer(components);
            GotoBootBN = new Button();
            RebootBN = new Button();
            GetStatusBN = new Button();
            WaitTimer = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // ExitBN
            // 
            ExitBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ExitBN.Location = new Point(471, 371);
            ExitBN.Margin = new Padding(2);
            ExitBN.Name = "ExitBN";
            ExitBN.Size = new Size(78, 30);
            ExitBN.TabIndex = 0;
            ExitBN.Text = "Exit";
            ExitBN.UseVisualStyleBackColor = true;
            // 
            // OpenHexFileDlg
            // 
            OpenHexFileDlg.FileName = "openFileDialog1";
            // 
            // LoadFileBN
            // 
            LoadFileBN.Location = new Point(45, 14);
            LoadFileBN.Margin = new Padding(2);
            LoadFileBN.Name = "LoadFileBN";
            LoadFileBN.Size = new Size(91, 30);
            LoadFileBN.TabIndex = 1;
            LoadFileBN.Text = "Load Hex file";
            LoadFileBN.UseVisualStyleBackColor = true;
            LoadFileBN.Click += LoadFileBN_Click;
            // 
            // DownLoadDB
            // 
            DownLoadDB.Enabled = false;
            DownLoadDB.Location = new Point(45, 47);
            DownLoadDB.Margin = new Padding(2);
            DownLoadDB.Name = "DownLoadDB";
            DownLoadDB.Size = new Size(91, 30);
            DownLoadDB.TabIndex = 2;
            DownLoadDB.Text = "Download";
            DownLoadDB.UseVisualStyleBackColor = true;
            DownLoadDB.Click += DownLoadDB_Click;
            // 
            // FileNameTB
            // 
            FileNameTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FileNameTB.Location = new Point(151, 19);
            FileNameTB.Margin = new Padding(2);
            FileNameTB.Name = "FileNameTB";
            FileNameTB.ReadOnly = true;
            FileNameTB.Size = new Size(400, 23);
            FileNameTB.TabIndex = 3;
            // 
            // DownloadStatusTB
            // 
            DownloadStatusTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            DownloadStatusTB.Location = new Point(151, 51);
            DownloadStatusTB.Margin = new Padding(2);
            DownloadStatusTB.Name = "DownloadStatusTB";
            DownloadStatusTB.ReadOnly = true;
            DownloadStatusTB.Size = new Size(400, 23);
            DownloadStatusTB.TabIndex = 4;
            // 
            // DownloadPB
            // 
            DownloadPB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            DownloadPB.Location = new Point(151, 80);
            DownloadPB.Margin = new Padding(2);
            DownloadPB.Name = "DownloadPB";
            DownloadPB.Size = new Size(398, 19);
            DownloadPB.TabIndex = 5;
            // 
            // StatusLB
            // 
            StatusLB.AutoSize = true;
            StatusLB.Location = new Point(18, 82);
            StatusLB.Margin = new Padding(2, 0, 2, 0);
            StatusLB.Name = "StatusLB";
            StatusLB.Size = new Size(109, 15);
            StatusLB.TabIndex = 6;
            StatusLB.Text = "Download progress";
            // 
            // LoadLogTB
            // 
            LoadLogTB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            LoadLogTB.Location = new Point(8, 143);
            LoadLogTB.Margin = new Padding(2);
            LoadLogTB.Name = "LoadLogTB";
            LoadLogTB.ReadOnly = true;
            LoadLogTB.Size = new Size(542, 224);
            LoadLogTB.TabIndex = 7;
            LoadLogTB.Text = "";
            // 
            // PollTimer
            // 
            PollTimer.Interval = 1000;
            PollTimer.Tick += PollTimer_Tick;
            // 
            // GotoBootBN
            // 
            GotoBootBN.Enabled = false;
            GotoBootBN.Location = new Point(8, 106);
            GotoBootBN.Margin = new Padding(2);
            GotoBootBN.Name = "GotoBootBN";
            GotoBootBN.Size = new Size(78, 30);
            GotoBootBN.TabIndex = 8;
            GotoBootBN.Text = "Goto Boot";
            GotoBootBN.UseVisualStyleBackColor = true;
            GotoBootBN.Click += GotoBootBN_Click;
            // 
            // RebootBN
            // 
            RebootBN.Enabled = false;
            RebootBN.Location = new Point(101, 106);
            RebootBN.Margin = new Padding(2);
            RebootBN.Name = "RebootBN";
            RebootBN.Size = new Size(78, 30);
            RebootBN.TabIndex = 9;
            RebootBN.Text = "Reboot";
            RebootBN.UseVisualStyleBackColor = true;
            RebootBN.Click += RebootBN_Click;
            // 
            // GetStatusBN
            // 
            GetStatusBN.Location = new Point(197, 106);
            GetStatusBN.Margin = new Padding(2);
            GetStatusBN.Name = "GetStatusBN";
            GetStatusBN.Size = new Size(78, 30);
            GetStatusBN.TabIndex = 11;
            GetStatusBN.Text = "Get Status";
            GetStatusBN.UseVisualStyleBackColor = true;
            GetStatusBN.Click += GetStatusBN_Click;
            // 
            // WaitTimer
            // 
            WaitTimer.Interval = 1000;
            WaitTimer.Tick += WaitTimer_Tick;
            // 
            // Firmware
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = ExitBN;
            ClientSize = new Size(560, 404);
            Controls.Add(GetStatusBN);
            Controls.Add(RebootBN);
            Controls.Add(GotoBootBN);
            Controls.Add(LoadLogTB);
            Controls.Add(StatusLB);
            Controls.Add(DownloadPB);
            Controls.Add(DownloadStatusTB);
            Controls.Add(FileNameTB);
            Controls.Add(DownLoadDB);
            Controls.Add(LoadFileBN);
            Controls.Add(ExitBN);
            Margin = new Padding(2);
            Name = "Firmware";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Firmware";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button ExitBN;
        private OpenFileDialog OpenHexFileDlg;
        private Button LoadFileBN;
        private Button DownLoadDB;
        private TextBox FileNameTB;
        private TextBox DownloadStatusTB;
        private ProgressBar DownloadPB;
        private Label StatusLB;
        private RichTextBox LoadLogTB;
        private System.Windows.Forms.Timer PollTimer;
        private Button GotoBootBN;
        private Button RebootBN;
        private Button GetStatusBN;
        private System.Windows.Forms.Timer WaitTimer;
    }
}
