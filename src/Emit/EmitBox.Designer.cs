namespace TimeRecorder.Emit
{
    partial class EmitBox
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblPort = new Label();
            cbPort = new ComboBox();
            cbSpeed = new ComboBox();
            btnTest = new Button();
            btnStart = new Button();
            btnStop = new Button();
            lblState = new Label();
            btnSetTime = new Button();
            txtCode = new TextBox();
            btnSetCode = new Button();
            btnStatus = new Button();
            btnNewRace = new Button();
            btnSpool = new Button();
            lblMessage = new Label();
            SuspendLayout();
            // 
            // lblPort
            // 
            lblPort.AutoSize = true;
            lblPort.Location = new Point(3, 7);
            lblPort.Name = "lblPort";
            lblPort.Size = new Size(29, 15);
            lblPort.TabIndex = 0;
            lblPort.Text = "Port";
            // 
            // cbPort
            // 
            cbPort.Location = new Point(38, 3);
            cbPort.Name = "cbPort";
            cbPort.Size = new Size(160, 23);
            cbPort.TabIndex = 1;
            // 
            // cbSpeed
            // 
            cbSpeed.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSpeed.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200" });
            cbSpeed.Location = new Point(204, 3);
            cbSpeed.Name = "cbSpeed";
            cbSpeed.Size = new Size(75, 23);
            cbSpeed.TabIndex = 2;
            // 
            // btnTest
            // 
            btnTest.Location = new Point(285, 3);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(75, 23);
            btnTest.TabIndex = 3;
            btnTest.Text = "Test";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += btnTest_Click;
            // 
            // btnStart
            // 
            btnStart.Location = new Point(366, 3);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(75, 23);
            btnStart.TabIndex = 4;
            btnStart.Text = "Start";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // btnStop
            // 
            btnStop.Enabled = false;
            btnStop.Location = new Point(447, 3);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(75, 23);
            btnStop.TabIndex = 5;
            btnStop.Text = "Stop";
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // lblState
            // 
            lblState.AutoSize = true;
            lblState.Location = new Point(528, 7);
            lblState.Name = "lblState";
            lblState.Size = new Size(51, 15);
            lblState.TabIndex = 6;
            lblState.Text = "Stopped";
            // 
            // btnSetTime
            // 
            btnSetTime.Location = new Point(3, 32);
            btnSetTime.Name = "btnSetTime";
            btnSetTime.Size = new Size(75, 23);
            btnSetTime.TabIndex = 7;
            btnSetTime.Text = "Set time";
            btnSetTime.UseVisualStyleBackColor = true;
            btnSetTime.Click += btnSetTime_Click;
            // 
            // txtCode
            // 
            txtCode.Location = new Point(84, 32);
            txtCode.Name = "txtCode";
            txtCode.Size = new Size(60, 23);
            txtCode.TabIndex = 8;
            txtCode.Text = "0";
            // 
            // btnSetCode
            // 
            btnSetCode.Location = new Point(150, 32);
            btnSetCode.Name = "btnSetCode";
            btnSetCode.Size = new Size(75, 23);
            btnSetCode.TabIndex = 9;
            btnSetCode.Text = "Set code";
            btnSetCode.UseVisualStyleBackColor = true;
            btnSetCode.Click += btnSetCode_Click;
            // 
            // btnStatus
            // 
            btnStatus.Location = new Point(231, 32);
            btnStatus.Name = "btnStatus";
            btnStatus.Size = new Size(75, 23);
            btnStatus.TabIndex = 10;
            btnStatus.Text = "Status";
            btnStatus.UseVisualStyleBackColor = true;
            btnStatus.Click += btnStatus_Click;
            // 
            // btnNewRace
            // 
            btnNewRace.Location = new Point(312, 32);
            btnNewRace.Name = "btnNewRace";
            btnNewRace.Size = new Size(75, 23);
            btnNewRace.TabIndex = 11;
            btnNewRace.Text = "New race";
            btnNewRace.UseVisualStyleBackColor = true;
            btnNewRace.Click += btnNewRace_Click;
            // 
            // btnSpool
            // 
            btnSpool.Location = new Point(393, 32);
            btnSpool.Name = "btnSpool";
            btnSpool.Size = new Size(75, 23);
            btnSpool.TabIndex = 12;
            btnSpool.Text = "Spool";
            btnSpool.UseVisualStyleBackColor = true;
            btnSpool.Click += btnSpool_Click;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.Location = new Point(3, 61);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(22, 15);
            lblMessage.TabIndex = 13;
            lblMessage.Text = "---";
            // 
            // EmitBox
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(lblMessage);
            Controls.Add(btnSpool);
            Controls.Add(btnNewRace);
            Controls.Add(btnStatus);
            Controls.Add(btnSetCode);
            Controls.Add(txtCode);
            Controls.Add(btnSetTime);
            Controls.Add(lblState);
            Controls.Add(btnStop);
            Controls.Add(btnStart);
            Controls.Add(btnTest);
            Controls.Add(cbSpeed);
            Controls.Add(cbPort);
            Controls.Add(lblPort);
            Name = "EmitBox";
            Size = new Size(620, 80);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private Label lblPort;
        private ComboBox cbPort;
        private ComboBox cbSpeed;
        private Button btnTest;
        private Button btnStart;
        private Button btnStop;
        private Label lblState;
        private Button btnSetTime;
        private TextBox txtCode;
        private Button btnSetCode;
        private Button btnStatus;
        private Button btnNewRace;
        private Button btnSpool;
        private Label lblMessage;
    }
}
