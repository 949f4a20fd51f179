namespace zalraRex.Windows.Forms.Core50
{
    partial class Form1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.Email = new System.Windows.Forms.TextBox();
            this.OrderID = new System.Windows.Forms.TextBox();
            this.Zipcode = new System.Windows.Forms.TextBox();
            this.btnVerify = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.Folder = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lblPhotoCount = new System.Windows.Forms.Label();
            this.lblCurrentFolder = new System.Windows.Forms.Label();
            this.lblCurrentFileName = new System.Windows.Forms.Label();
            this.lblVideoCount = new System.Windows.Forms.Label();
            this.lblSnapshotCount = new System.Windows.Forms.Label();
            this.imgDownloaded = new System.Windows.Forms.PictureBox();
            this.pbProgressPhoto = new System.Windows.Forms.ProgressBar();
            this.pbProgressVideo = new System.Windows.Forms.ProgressBar();
            this.pbProgressSnapshots = new System.Windows.Forms.ProgressBar();
            this.btnDownload = new System.Windows.Forms.Button();
            this.pbFileDownloadProgress = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.imgDownloaded)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "EMail";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Order #";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(191, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 15);
            this.label3.TabIndex = 2;
            this.label3.Text = "Zip Code";
            // 
            // Email
            // 
            this.Email.Location = new System.Drawing.Point(19, 23);
            this.Email.Name = "Email";
            this.Email.Size = new System.Drawing.Size(272, 23);
            this.Email.TabIndex = 3;
            // 
            // OrderID
            // 
            this.OrderID.Location = new System.Drawing.Point(19, 76);
            this.OrderID.Name = "OrderID";
            this.OrderID.Size = new System.Drawing.Size(133, 23);
            this.OrderID.TabIndex = 4;
            // 
            // Zipcode
            // 
            this.Zipcode.Location = new System.Drawing.Point(191, 76);
            this.Zipcode.Name = "Zipcode";
            this.Zipcode.Size = new System.Drawing.Size(100, 23);
            this.Zipcode.TabIndex = 5;
            // 
            // btnVerify
            // 
            this.btnVerify.Location = new System.Drawing.Point(18, 114);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(273, 60);
            this.btnVerify.TabIndex = 6;
            this.btnVerify.Text = "Verify Order";
            this.btnVerify.UseVisualStyleBackColor = true;
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            // 
            // btnFolder
            // 
            this.btnFolder.Location = new System.Drawing.Point(396, 200);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(32, 23);
            this.btnFolder.TabIndex = 7;
            this.btnFolder.Text = "...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // Folder
            // 
            this.Folder.Location = new System.Drawing.Point(19, 201);
            this.Folder.Name = "Folder";
            this.Folder.Size = new System.Drawing.Size(371, 23);
            this.Folder.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 186);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 15);
            this.label4.TabIndex = 9;
            this.label4.Text = "Folder";
            // 
            // lblPhotoCount
            // 
            this.lblPhotoCount.AutoSize = true;
            this.lblPhotoCount.Location = new System.Drawing.Point(22, 286);
            this.lblPhotoCount.Name = "lblPhotoCount";
            this.lblPhotoCount.Size = new System.Drawing.Size(72, 15);
            this.lblPhotoCount.TabIndex = 10;
            this.lblPhotoCount.Text = "PhotoCount";
            // 
            // lblCurrentFolder
            // 
            this.lblCurrentFolder.AutoSize = true;
            this.lblCurrentFolder.Location = new System.Drawing.Point(336, 572);
            this.lblCurrentFolder.Name = "lblCurrentFolder";
            this.lblCurrentFolder.Size = new System.Drawing.Size(80, 15);
            this.lblCurrentFolder.TabIndex = 11;
            this.lblCurrentFolder.Text = "CurrentFolder";
            // 
            // lblCurrentFileName
            // 
            this.lblCurrentFileName.AutoSize = true;
            this.lblCurrentFileName.Location = new System.Drawing.Point(336, 590);
            this.lblCurrentFileName.Name = "lblCurrentFileName";
            this.lblCurrentFileName.Size = new System.Drawing.Size(97, 15);
            this.lblCurrentFileName.TabIndex = 12;
            this.lblCurrentFileName.Text = "CurrentFileName";
            // 
            // lblVideoCount
            // 
            this.lblVideoCount.AutoSize = true;
            this.lblVideoCount.Location = new System.Drawing.Point(22, 362);
            this.lblVideoCount.Name = "lblVideoCount";
            this.lblVideoCount.Size = new System.Drawing.Size(70, 15);
            this.lblVideoCount.TabIndex = 13;
            this.lblVideoCount.Text = "VideoCount";
            // 
            // lblSnapshotCount
            // 
            this.lblSnapshotCount.AutoSize = true;
            this.lblSnapshotCount.Location = new System.Drawing.Point(22, 438);
            this.lblSnapshotCount.Name = "lblSnapshotCount";
            this.lblSnapshotCount.Size = new System.Drawing.Size(89, 15);
            this.lblSnapshotCount.TabIndex = 15;
            this.lblSnapshotCount.Text = "SnapshotCount";
            // 
            // imgDownloaded
            // 
            this.imgDownloaded.Location = new System.Drawing.Point(336, 240);
            this.imgDownloaded.Name = "imgDownloaded";
            this.imgDownloaded.Size = new System.Drawing.Size(400, 300);
            this.imgDownloaded.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgDownloaded.TabIndex = 17;
            this.imgDownloaded.TabStop = false;
            // 
            // pbProgressPhoto
            // 
            this.pbProgressPhoto.Location = new System.Drawing.Point(22, 306);
            this.pbProgressPhoto.Name = "pbProgressPhoto";
            this.pbProgressPhoto.Size = new System.Drawing.Size(256, 23);
            this.pbProgressPhoto.TabIndex = 18;
            // 
            // pbProgressVideo
            // 
            this.pbProgressVideo.Location = new System.Drawing.Point(22, 382);
            this.pbProgressVideo.Name = "pbProgressVideo";
            this.pbProgressVideo.Size = new System.Drawing.Size(256, 23);
            this.pbProgressVideo.TabIndex = 19;
            // 
            // pbProgressSnapshots
            // 
            this.pbProgressSnapshots.Location = new System.Drawing.Point(22, 458);
            this.pbProgressSnapshots.Name = "pbProgressSnapshots";
            this.pbProgressSnapshots.Size = new System.Drawing.Size(256, 23);
            this.pbProgressSnapshots.TabIndex = 20;
            // 
            // btnDownload
            // 
            this.btnDownload.BackColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.btnDownload.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnDownload.Location = new System.Drawing.Point(18, 240);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(260, 30);
            this.btnDownload.TabIndex = 21;
            this.btnDownload.Text = "Begin Download";
            this.btnDownload.UseVisualStyleBackColor = false;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // pbFileDownloadProgress
            // 
            this.pbFileDownloadProgress.Location = new System.Drawing.Point(336, 546);
            this.pbFileDownloadProgress.Name = "pbFileDownloadProgress";
            this.pbFileDownloadProgress.Size = new System.Drawing.Size(400, 23);
            this.pbFileDownloadProgress.TabIndex = 22;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(765, 644);
            this.Controls.Add(this.pbFileDownloadProgress);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.pbProgressSnapshots);
            this.Controls.Add(this.pbProgressVideo);
            this.Controls.Add(this.pbProgressPhoto);
            this.Controls.Add(this.imgDownloaded);
            this.Controls.Add(this.lblSnapshotCount);
            this.Controls.Add(this.lblVideoCount);
            this.Controls.Add(this.lblCurrentFileName);
            this.Controls.Add(this.lblCurrentFolder);
            this.Controls.Add(this.lblPhotoCount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.Folder);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.btnVerify);
            this.Controls.Add(this.Zipcode);
            this.Controls.Add(this.OrderID);
            this.Controls.Add(this.Email);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(781, 683);
            this.MinimumSize = new System.Drawing.Size(781, 683);
            this.Name = "Form1";
            this.Text = "ixtetra Downloader";
            ((System.ComponentModel.ISupportInitialize)(this.imgDownloaded)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox Email;
        private System.Windows.Forms.TextBox OrderID;
        private System.Windows.Forms.TextBox Zipcode;
        private System.Windows.Forms.Button btnVerify;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.TextBox Folder;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblPhotoCount;
        private System.Windows.Forms.Label lblCurrentFolder;
        private System.Windows.Forms.Label lblCurrentFileName;
        private System.Windows.Forms.Label lblVideoCount;
        private System.Windows.Forms.Label lblSnapshotCount;
        private System.Windows.Forms.PictureBox imgDownloaded;
        private System.Windows.Forms.ProgressBar pbProgressPhoto;
        private System.Windows.Forms.ProgressBar pbProgressVideo;
        private System.Windows.Forms.ProgressBar pbProgressSnapshots;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.ProgressBar pbFileDownloadProgress;
    }
}
