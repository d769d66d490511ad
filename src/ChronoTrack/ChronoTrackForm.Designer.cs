namespace TimeRecorder.ChronoTrack
{
    partial class ChronoTrackForm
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
            this.chMinitrackEnabled = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblFirewall = new System.Windows.Forms.Label();
            this.btnAddRule = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnFakeATime = new System.Windows.Forms.Button();
            this.btnSetTime = new System.Windows.Forms.Button();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chMinitrackEnabled
            // 
            this.chMinitrackEnabled.AutoSize = true;
            this.chMinitrackEnabled.Location = new System.Drawing.Point(12, 12);
            this.chMinitrackEnabled.Name = "chMinitrackEnabled";
            this.chMinitrackEnabled.Size = new System.Drawing.Size(139, 19);
            this.chMinitrackEnabled.TabIndex = 0;
            this.chMinitrackEnabled.Text = "Read from minitracks";
            this.chMinitrackEnabled.UseVisualStyleBackColor = true;
            this.chMinitrackEnabled.CheckedChanged += new System.EventHandler(this.enabled_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 74);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(776, 364);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // lblFirewall
            // 
            this.lblFirewall.AutoSize = true;
            this.lblFirewall.BackColor = System.Drawing.Color.LightSalmon;
            this.lblFirewall.Location = new System.Drawing.Point(3, 6);
            this.lblFirewall.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblFirewall.Name = "lblFirewall";
            this.lblFirewall.Size = new System.Drawing.Size(98, 15);
            this.lblFirewall.TabIndex = 2;
            this.lblFirewall.Text = "Checking firewall";
            // 
            // btnAddRule
            // 
            this.btnAddRule.Location = new System.Drawing.Point(107, 3);
            this.btnAddRule.Name = "btnAddRule";
            this.btnAddRule.Size = new System.Drawing.Size(75, 23);
            this.btnAddRule.TabIndex = 3;
            this.btnAddRule.Text = "Add rule";
            this.btnAddRule.UseVisualStyleBackColor = true;
            this.btnAddRule.Visible = false;
            this.btnAddRule.Click += new System.EventHandler(this.btnAddRule_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.lblFirewall);
            this.flowLayoutPanel2.Controls.Add(this.btnAddRule);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(12, 37);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(776, 31);
            this.flowLayoutPanel2.TabIndex = 4;
            // 
            // btnFakeATime
            // 
            this.btnFakeATime.Location = new System.Drawing.Point(579, 9);
            this.btnFakeATime.Name = "btnFakeATime";
            this.btnFakeATime.Size = new System.Drawing.Size(75, 23);
            this.btnFakeATime.TabIndex = 5;
            this.btnFakeATime.Text = "FakeATime";
            this.btnFakeATime.UseVisualStyleBackColor = true;
            this.btnFakeATime.Visible = false;
            this.btnFakeATime.Click += new System.EventHandler(this.btnFakeATime_Click);
            // 
            // btnSetTime
            // 
            this.btnSetTime.Location = new System.Drawing.Point(157, 8);
            this.btnSetTime.Name = "btnSetTime";
            this.btnSetTime.Size = new System.Drawing.Size(75, 23);
            this.btnSetTime.TabIndex = 6;
            this.btnSetTime.Text = "Set time";
            this.btnSetTime.UseVisualStyleBackColor = true;
            this.btnSetTime.Click += new System.EventHandler(this.btnSetTime_Click);
            // 
            // ChronoTrackForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btnSetTime);
            this.Controls.Add(this.btnFakeATime);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.chMinitrackEnabled);
            this.Name = "ChronoTrackForm";
            this.ShowIcon = false;
            this.Text = "ChronoTrack";
            this.Shown += new System.EventHandler(this.ChronoTrackForm_Shown);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.CheckBox chMinitrackEnabled;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label lblFirewall;
        private System.Windows.Forms.Button btnAddRule;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button btnFakeATime;
        private System.Windows.Forms.Button btnSetTime;
    }
}
