namespace TimeRecorder.ChipCheck
{
    partial class ChipCheckForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblError = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblWarnIfOldUnder = new System.Windows.Forms.Label();
            this.nudOldUnder = new System.Windows.Forms.NumericUpDown();
            this.btnStartLookup = new System.Windows.Forms.Button();
            this.cbShowAssign = new System.Windows.Forms.CheckBox();
            this.lbllocalContestants = new System.Windows.Forms.Label();
            this.btnDownloadContestants = new System.Windows.Forms.Button();
            this.cbEvent = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.gbLookup = new System.Windows.Forms.GroupBox();
            this.pnlAssignChip = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAssignChip = new System.Windows.Forms.Button();
            this.txtBibToAssignTo = new System.Windows.Forms.TextBox();
            this.lblAssigntoBib = new System.Windows.Forms.Label();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.cbCheckBib = new System.Windows.Forms.CheckBox();
            this.lblData = new System.Windows.Forms.Label();
            this.btnCheck = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBib = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlSelect = new System.Windows.Forms.Panel();
            this.pnlLookup = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOldUnder)).BeginInit();
            this.gbLookup.SuspendLayout();
            this.pnlAssignChip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.pnlSelect.SuspendLayout();
            this.pnlLookup.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Username";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(72, 16);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(273, 23);
            this.txtUsername.TabIndex = 1;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(72, 45);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(273, 23);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPassword_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password";
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(351, 45);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.Location = new System.Drawing.Point(351, 19);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(66, 15);
            this.lblError.TabIndex = 5;
            this.lblError.Text = "Checking...";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblError);
            this.groupBox1.Controls.Add(this.txtUsername);
            this.groupBox1.Controls.Add(this.btnLogin);
            this.groupBox1.Controls.Add(this.txtPassword);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(932, 82);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Access";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lblWarnIfOldUnder);
            this.groupBox2.Controls.Add(this.nudOldUnder);
            this.groupBox2.Controls.Add(this.btnStartLookup);
            this.groupBox2.Controls.Add(this.cbShowAssign);
            this.groupBox2.Controls.Add(this.lbllocalContestants);
            this.groupBox2.Controls.Add(this.btnDownloadContestants);
            this.groupBox2.Controls.Add(this.cbEvent);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(6, 94);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(932, 77);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Event";
            // 
            // lblWarnIfOldUnder
            // 
            this.lblWarnIfOldUnder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarnIfOldUnder.AutoSize = true;
            this.lblWarnIfOldUnder.Location = new System.Drawing.Point(540, 49);
            this.lblWarnIfOldUnder.Name = "lblWarnIfOldUnder";
            this.lblWarnIfOldUnder.Size = new System.Drawing.Size(79, 15);
            this.lblWarnIfOldUnder.TabIndex = 7;
            this.lblWarnIfOldUnder.Text = "Warn if under";
            // 
            // nudOldUnder
            // 
            this.nudOldUnder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudOldUnder.Location = new System.Drawing.Point(625, 47);
            this.nudOldUnder.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.nudOldUnder.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudOldUnder.Name = "nudOldUnder";
            this.nudOldUnder.Size = new System.Drawing.Size(84, 23);
            this.nudOldUnder.TabIndex = 6;
            this.nudOldUnder.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudOldUnder.ValueChanged += new System.EventHandler(this.nudOldUnder_ValueChanged);
            // 
            // btnStartLookup
            // 
            this.btnStartLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartLookup.Location = new System.Drawing.Point(812, 45);
            this.btnStartLookup.Name = "btnStartLookup";
            this.btnStartLookup.Size = new System.Drawing.Size(114, 23);
            this.btnStartLookup.TabIndex = 5;
            this.btnStartLookup.Text = "Start lookup";
            this.btnStartLookup.UseVisualStyleBackColor = true;
            this.btnStartLookup.Click += new System.EventHandler(this.btnStartLookup_Click);
            // 
            // cbShowAssign
            // 
            this.cbShowAssign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbShowAssign.AutoSize = true;
            this.cbShowAssign.Checked = true;
            this.cbShowAssign.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowAssign.Location = new System.Drawing.Point(715, 48);
            this.cbShowAssign.Name = "cbShowAssign";
            this.cbShowAssign.Size = new System.Drawing.Size(91, 19);
            this.cbShowAssign.TabIndex = 4;
            this.cbShowAssign.Text = "Show assign";
            this.cbShowAssign.UseVisualStyleBackColor = true;
            this.cbShowAssign.CheckedChanged += new System.EventHandler(this.cbShowAssign_CheckedChanged);
            // 
            // lbllocalContestants
            // 
            this.lbllocalContestants.AutoSize = true;
            this.lbllocalContestants.Location = new System.Drawing.Point(179, 49);
            this.lbllocalContestants.Name = "lbllocalContestants";
            this.lbllocalContestants.Size = new System.Drawing.Size(0, 15);
            this.lbllocalContestants.TabIndex = 3;
            // 
            // btnDownloadContestants
            // 
            this.btnDownloadContestants.Location = new System.Drawing.Point(6, 45);
            this.btnDownloadContestants.Name = "btnDownloadContestants";
            this.btnDownloadContestants.Size = new System.Drawing.Size(167, 23);
            this.btnDownloadContestants.TabIndex = 2;
            this.btnDownloadContestants.Text = "Download contestants";
            this.btnDownloadContestants.UseVisualStyleBackColor = true;
            this.btnDownloadContestants.Click += new System.EventHandler(this.btnDownload_Clicked);
            // 
            // cbEvent
            // 
            this.cbEvent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbEvent.DisplayMember = "Navn";
            this.cbEvent.FormattingEnabled = true;
            this.cbEvent.Location = new System.Drawing.Point(48, 16);
            this.cbEvent.Name = "cbEvent";
            this.cbEvent.Size = new System.Drawing.Size(878, 23);
            this.cbEvent.TabIndex = 1;
            this.cbEvent.ValueMember = "UID";
            this.cbEvent.SelectedValueChanged += new System.EventHandler(this.cbEvent_SelectedValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "Event";
            // 
            // gbLookup
            // 
            this.gbLookup.Controls.Add(this.pnlAssignChip);
            this.gbLookup.Controls.Add(this.lblCountDown);
            this.gbLookup.Controls.Add(this.cbCheckBib);
            this.gbLookup.Controls.Add(this.lblData);
            this.gbLookup.Controls.Add(this.btnCheck);
            this.gbLookup.Controls.Add(this.label4);
            this.gbLookup.Controls.Add(this.txtBib);
            this.gbLookup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbLookup.Location = new System.Drawing.Point(3, 3);
            this.gbLookup.Name = "gbLookup";
            this.gbLookup.Size = new System.Drawing.Size(917, 306);
            this.gbLookup.TabIndex = 8;
            this.gbLookup.TabStop = false;
            this.gbLookup.Text = "Lookup";
            // 
            // pnlAssignChip
            // 
            this.pnlAssignChip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAssignChip.Controls.Add(this.btnAssignChip);
            this.pnlAssignChip.Controls.Add(this.txtBibToAssignTo);
            this.pnlAssignChip.Controls.Add(this.lblAssigntoBib);
            this.pnlAssignChip.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlAssignChip.Location = new System.Drawing.Point(312, 264);
            this.pnlAssignChip.Name = "pnlAssignChip";
            this.pnlAssignChip.Size = new System.Drawing.Size(599, 29);
            this.pnlAssignChip.TabIndex = 6;
            this.pnlAssignChip.Visible = false;
            // 
            // btnAssignChip
            // 
            this.btnAssignChip.Location = new System.Drawing.Point(500, 3);
            this.btnAssignChip.Name = "btnAssignChip";
            this.btnAssignChip.Size = new System.Drawing.Size(96, 23);
            this.btnAssignChip.TabIndex = 0;
            this.btnAssignChip.Text = "Assign chip";
            this.btnAssignChip.UseVisualStyleBackColor = true;
            this.btnAssignChip.Click += new System.EventHandler(this.btnAssignChip_Click);
            // 
            // txtBibToAssignTo
            // 
            this.txtBibToAssignTo.Location = new System.Drawing.Point(430, 3);
            this.txtBibToAssignTo.Name = "txtBibToAssignTo";
            this.txtBibToAssignTo.Size = new System.Drawing.Size(64, 23);
            this.txtBibToAssignTo.TabIndex = 2;
            // 
            // lblAssigntoBib
            // 
            this.lblAssigntoBib.AutoSize = true;
            this.lblAssigntoBib.Location = new System.Drawing.Point(338, 7);
            this.lblAssigntoBib.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblAssigntoBib.Name = "lblAssigntoBib";
            this.lblAssigntoBib.Size = new System.Drawing.Size(86, 15);
            this.lblAssigntoBib.TabIndex = 1;
            this.lblAssigntoBib.Text = "Assign X to bib";
            // 
            // lblCountDown
            // 
            this.lblCountDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCountDown.Location = new System.Drawing.Point(879, 19);
            this.lblCountDown.Name = "lblCountDown";
            this.lblCountDown.Size = new System.Drawing.Size(32, 23);
            this.lblCountDown.TabIndex = 5;
            this.lblCountDown.Text = "-";
            this.lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbCheckBib
            // 
            this.cbCheckBib.AutoSize = true;
            this.cbCheckBib.Location = new System.Drawing.Point(376, 19);
            this.cbCheckBib.Name = "cbCheckBib";
            this.cbCheckBib.Size = new System.Drawing.Size(216, 19);
            this.cbCheckBib.TabIndex = 4;
            this.cbCheckBib.Text = "Lookup bib if it is not found on chip";
            this.cbCheckBib.UseVisualStyleBackColor = true;
            this.cbCheckBib.CheckedChanged += new System.EventHandler(this.cbCheckBib_CheckedChanged);
            // 
            // lblData
            // 
            this.lblData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblData.Font = new System.Drawing.Font("Segoe UI", 27F);
            this.lblData.Location = new System.Drawing.Point(6, 45);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(905, 248);
            this.lblData.TabIndex = 3;
            this.lblData.Text = "Scan or input bib to check";
            // 
            // btnCheck
            // 
            this.btnCheck.Location = new System.Drawing.Point(295, 16);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(75, 23);
            this.btnCheck.TabIndex = 2;
            this.btnCheck.Text = "Check";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 15);
            this.label4.TabIndex = 1;
            this.label4.Text = "Bib / Tag";
            // 
            // txtBib
            // 
            this.txtBib.Location = new System.Drawing.Point(65, 16);
            this.txtBib.Name = "txtBib";
            this.txtBib.Size = new System.Drawing.Size(224, 23);
            this.txtBib.TabIndex = 0;
            this.txtBib.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBib_KeyPress);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 612);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1001, 22);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(241, 17);
            this.lblStatus.Text = "No devices connected, add in main window.";
            // 
            // pnlSelect
            // 
            this.pnlSelect.Controls.Add(this.groupBox1);
            this.pnlSelect.Controls.Add(this.groupBox2);
            this.pnlSelect.Location = new System.Drawing.Point(12, 12);
            this.pnlSelect.Name = "pnlSelect";
            this.pnlSelect.Padding = new System.Windows.Forms.Padding(3);
            this.pnlSelect.Size = new System.Drawing.Size(944, 215);
            this.pnlSelect.TabIndex = 10;
            // 
            // pnlLookup
            // 
            this.pnlLookup.Controls.Add(this.gbLookup);
            this.pnlLookup.Location = new System.Drawing.Point(12, 285);
            this.pnlLookup.Name = "pnlLookup";
            this.pnlLookup.Padding = new System.Windows.Forms.Padding(3);
            this.pnlLookup.Size = new System.Drawing.Size(923, 312);
            this.pnlLookup.TabIndex = 11;
            // 
            // ChipCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1001, 634);
            this.Controls.Add(this.pnlLookup);
            this.Controls.Add(this.pnlSelect);
            this.Controls.Add(this.statusStrip1);
            this.Name = "ChipCheckForm";
            this.Text = "Chip Check";
            this.Load += new System.EventHandler(this.ChipCheckForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChipCheckForm_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChipCheckForm_KeyPress);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOldUnder)).EndInit();
            this.gbLookup.ResumeLayout(false);
            this.gbLookup.PerformLayout();
            this.pnlAssignChip.ResumeLayout(false);
            this.pnlAssignChip.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.pnlSelect.ResumeLayout(false);
            this.pnlLookup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbEvent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnDownloadContestants;
        private System.Windows.Forms.Label lbllocalContestants;
        private System.Windows.Forms.GroupBox gbLookup;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtBib;
        private System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.Label lblData;
        private System.Windows.Forms.CheckBox cbCheckBib;
        private System.Windows.Forms.Label lblCountDown;
        private System.Windows.Forms.FlowLayoutPanel pnlAssignChip;
        private System.Windows.Forms.Button btnAssignChip;
        private System.Windows.Forms.TextBox txtBibToAssignTo;
        private System.Windows.Forms.Label lblAssigntoBib;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.Panel pnlSelect;
        private System.Windows.Forms.Panel pnlLookup;
        private System.Windows.Forms.Button btnStartLookup;
        private System.Windows.Forms.CheckBox cbShowAssign;
        private System.Windows.Forms.NumericUpDown nudOldUnder;
        private System.Windows.Forms.Label lblWarnIfOldUnder;
    }
}
