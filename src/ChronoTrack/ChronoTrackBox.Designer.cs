namespace TimeRecorder.ChronoTrack
{
    public partial class ChronoTrackBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblLastActivity;
        private System.Windows.Forms.Label lblLastTag;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblName = new System.Windows.Forms.Label();
            lblStatus = new System.Windows.Forms.Label();
            lblLastActivity = new System.Windows.Forms.Label();
            lblLastTag = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblName.Location = new System.Drawing.Point(3, 0);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(36, 25);
            lblName.TabIndex = 0;
            lblName.Text = "---";
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Font = new System.Drawing.Font("Segoe UI", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblStatus.Location = new System.Drawing.Point(3, 25);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(36, 25);
            lblStatus.TabIndex = 1;
            lblStatus.Text = "---";
            // 
            // lblLastActivity
            // 
            lblLastActivity.AutoSize = true;
            lblLastActivity.Font = new System.Drawing.Font("Segoe UI", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblLastActivity.Location = new System.Drawing.Point(3, 50);
            lblLastActivity.Name = "lblLastActivity";
            lblLastActivity.Size = new System.Drawing.Size(36, 25);
            lblLastActivity.TabIndex = 2;
            lblLastActivity.Text = "---";
            // 
            // lblLastTag
            // 
            lblLastTag.AutoSize = true;
            lblLastTag.Font = new System.Drawing.Font("Segoe UI", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblLastTag.Location = new System.Drawing.Point(3, 75);
            lblLastTag.Name = "lblLastTag";
            lblLastTag.Size = new System.Drawing.Size(36, 25);
            lblLastTag.TabIndex = 3;
            lblLastTag.Text = "---";
            // 
            // ChronoTrackBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(lblLastTag);
            Controls.Add(lblLastActivity);
            Controls.Add(lblStatus);
            Controls.Add(lblName);
            Name = "ChronoTrackBox";
            Size = new System.Drawing.Size(42, 100);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
