namespace TimeRecorder.Ubidium.Form
{
    partial class UbidiumActiveBoxLine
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
            removeBtn = new Button();
            ipLbl = new Label();
            statusLbl = new Label();
            SuspendLayout();
            // 
            // removeBtn
            // 
            removeBtn.Location = new Point(3, 3);
            removeBtn.Name = "removeBtn";
            removeBtn.Size = new Size(75, 23);
            removeBtn.TabIndex = 0;
            removeBtn.Text = "Remove";
            removeBtn.UseVisualStyleBackColor = true;
            removeBtn.Click += removeBtn_Click;
            // 
            // ipLbl
            // 
            ipLbl.AutoSize = true;
            ipLbl.Font = new Font("Segoe UI", 12F);
            ipLbl.Location = new Point(84, 3);
            ipLbl.Name = "ipLbl";
            ipLbl.Size = new Size(127, 21);
            ipLbl.TabIndex = 1;
            ipLbl.Text = "192.168.250.250";
            // 
            // statusLbl
            // 
            statusLbl.Font = new Font("Segoe UI", 12F);
            statusLbl.Location = new Point(217, 3);
            statusLbl.Name = "statusLbl";
            statusLbl.Size = new Size(840, 49);
            statusLbl.TabIndex = 2;
            statusLbl.Text = "Status";
            // 
            // UbidiumActiveBoxLine
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(statusLbl);
            Controls.Add(ipLbl);
            Controls.Add(removeBtn);
            Name = "UbidiumActiveBoxLine";
            Size = new Size(1060, 52);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        private Button removeBtn;
        private Label ipLbl;
        private Label statusLbl;
    }
}
