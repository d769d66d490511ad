namespace TimeRecorder.Ubidium.Form
{
    partial class UbidiumForm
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
            ipLbl = new Label();
            ipTxt = new TextBox();
            addBtn = new Button();
            boxesPnl = new FlowLayoutPanel();
            SuspendLayout();
            // 
            // ipLbl
            // 
            ipLbl.AutoSize = true;
            ipLbl.Location = new Point(12, 16);
            ipLbl.Name = "ipLbl";
            ipLbl.Size = new Size(62, 15);
            ipLbl.TabIndex = 0;
            ipLbl.Text = "IP address";
            // 
            // ipTxt
            // 
            ipTxt.Location = new Point(80, 12);
            ipTxt.Name = "ipTxt";
            ipTxt.Size = new Size(150, 23);
            ipTxt.TabIndex = 1;
            // 
            // addBtn
            // 
            addBtn.Location = new Point(236, 12);
            addBtn.Name = "addBtn";
            addBtn.Size = new Size(75, 23);
            addBtn.TabIndex = 2;
            addBtn.Text = "Add";
            addBtn.UseVisualStyleBackColor = true;
            addBtn.Click += addBtn_Click;
            // 
            // boxesPnl
            // 
            boxesPnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            boxesPnl.AutoScroll = true;
            boxesPnl.FlowDirection = FlowDirection.TopDown;
            boxesPnl.Location = new Point(12, 41);
            boxesPnl.Name = "boxesPnl";
            boxesPnl.Size = new Size(1080, 397);
            boxesPnl.TabIndex = 3;
            boxesPnl.WrapContents = false;
            // 
            // UbidiumForm
            // 
            AcceptButton = addBtn;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1104, 450);
            Controls.Add(boxesPnl);
            Controls.Add(addBtn);
            Controls.Add(ipTxt);
            Controls.Add(ipLbl);
            Name = "UbidiumForm";
            Text = "Ubidium";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label ipLbl;
        private TextBox ipTxt;
        private Button addBtn;
        private FlowLayoutPanel boxesPnl;
    }
}
