namespace TimeRecorder.Controls
{
    partial class MyLapsControl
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
            serverLbl = new Label();
            serverTxt = new TextBox();
            connectBtn = new Button();
            disconnectBtn = new Button();
            statusLbl = new Label();
            loopsLbl = new Label();
            loopsLst = new ListBox();
            passesLbl = new Label();
            passesLst = new ListBox();
            SuspendLayout();
            // 
            // serverLbl
            // 
            serverLbl.AutoSize = true;
            serverLbl.Location = new Point(3, 7);
            serverLbl.Name = "serverLbl";
            serverLbl.Size = new Size(105, 15);
            serverLbl.TabIndex = 0;
            serverLbl.Text = "Server (host:port)";
            // 
            // serverTxt
            // 
            serverTxt.Location = new Point(114, 4);
            serverTxt.Name = "serverTxt";
            serverTxt.Size = new Size(200, 23);
            serverTxt.TabIndex = 1;
            // 
            // connectBtn
            // 
            connectBtn.Location = new Point(320, 3);
            connectBtn.Name = "connectBtn";
            connectBtn.Size = new Size(85, 25);
            connectBtn.TabIndex = 2;
            connectBtn.Text = "Connect";
            connectBtn.UseVisualStyleBackColor = true;
            connectBtn.Click += connectBtn_Click;
            // 
            // disconnectBtn
            // 
            disconnectBtn.Location = new Point(411, 3);
            disconnectBtn.Name = "disconnectBtn";
            disconnectBtn.Size = new Size(85, 25);
            disconnectBtn.TabIndex = 3;
            disconnectBtn.Text = "Disconnect";
            disconnectBtn.UseVisualStyleBackColor = true;
            disconnectBtn.Click += disconnectBtn_Click;
            // 
            // statusLbl
            // 
            statusLbl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            statusLbl.AutoEllipsis = true;
            statusLbl.Location = new Point(502, 7);
            statusLbl.Name = "statusLbl";
            statusLbl.Size = new Size(295, 15);
            statusLbl.TabIndex = 4;
            statusLbl.Text = "Disconnected";
            // 
            // loopsLbl
            // 
            loopsLbl.AutoSize = true;
            loopsLbl.Location = new Point(3, 36);
            loopsLbl.Name = "loopsLbl";
            loopsLbl.Size = new Size(39, 15);
            loopsLbl.TabIndex = 5;
            loopsLbl.Text = "Loops";
            // 
            // loopsLst
            // 
            loopsLst.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            loopsLst.FormattingEnabled = true;
            loopsLst.IntegralHeight = false;
            loopsLst.ItemHeight = 15;
            loopsLst.Location = new Point(3, 54);
            loopsLst.Name = "loopsLst";
            loopsLst.Size = new Size(250, 393);
            loopsLst.TabIndex = 6;
            // 
            // passesLbl
            // 
            passesLbl.AutoSize = true;
            passesLbl.Location = new Point(259, 36);
            passesLbl.Name = "passesLbl";
            passesLbl.Size = new Size(88, 15);
            passesLbl.TabIndex = 7;
            passesLbl.Text = "Latest passings";
            // 
            // passesLst
            // 
            passesLst.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            passesLst.FormattingEnabled = true;
            passesLst.IntegralHeight = false;
            passesLst.ItemHeight = 15;
            passesLst.Location = new Point(259, 54);
            passesLst.Name = "passesLst";
            passesLst.Size = new Size(538, 393);
            passesLst.TabIndex = 8;
            // 
            // MyLapsControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(passesLst);
            Controls.Add(passesLbl);
            Controls.Add(loopsLst);
            Controls.Add(loopsLbl);
            Controls.Add(statusLbl);
            Controls.Add(disconnectBtn);
            Controls.Add(connectBtn);
            Controls.Add(serverTxt);
            Controls.Add(serverLbl);
            Name = "MyLapsControl";
            Size = new Size(800, 450);
            Load += MyLapsControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        private Label serverLbl;
        private TextBox serverTxt;
        private Button connectBtn;
        private Button disconnectBtn;
        private Label statusLbl;
        private Label loopsLbl;
        private ListBox loopsLst;
        private Label passesLbl;
        private ListBox passesLst;
    }
}
