namespace TimeRecorder
{
    partial class SettingsForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tabControlSettings = new TabControl();
            tabPageSettingsGeneral = new TabPage();
            chkSettingsSoundBeep = new CheckBox();
            nmPrimarySMSPort = new NumericUpDown();
            chkSettingsUDPEnabled = new CheckBox();
            txtPrimarySMSAddress = new TextBox();
            label1 = new Label();
            btnCancel = new Button();
            btnSave = new Button();
            tabControlSettings.SuspendLayout();
            tabPageSettingsGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nmPrimarySMSPort).BeginInit();
            SuspendLayout();
            // 
            // tabControlSettings
            // 
            tabControlSettings.Controls.Add(tabPageSettingsGeneral);
            tabControlSettings.Dock = DockStyle.Top;
            tabControlSettings.Location = new Point(0, 0);
            tabControlSettings.Name = "tabControlSettings";
            tabControlSettings.SelectedIndex = 0;
            tabControlSettings.Size = new Size(800, 402);
            tabControlSettings.TabIndex = 0;
            // 
            // tabPageSettingsGeneral
            // 
            tabPageSettingsGeneral.Controls.Add(chkSettingsSoundBeep);
            tabPageSettingsGeneral.Controls.Add(nmPrimarySMSPort);
            tabPageSettingsGeneral.Controls.Add(chkSettingsUDPEnabled);
            tabPageSettingsGeneral.Controls.Add(txtPrimarySMSAddress);
            tabPageSettingsGeneral.Controls.Add(label1);
            tabPageSettingsGeneral.Location = new Point(4, 24);
            tabPageSettingsGeneral.Name = "tabPageSettingsGeneral";
            tabPageSettingsGeneral.Padding = new Padding(3);
            tabPageSettingsGeneral.Size = new Size(792, 374);
            tabPageSettingsGeneral.TabIndex = 0;
            tabPageSettingsGeneral.Text = "General";
            tabPageSettingsGeneral.UseVisualStyleBackColor = true;
            // 
            // chkSettingsSoundBeep
            // 
            chkSettingsSoundBeep.AutoSize = true;
            chkSettingsSoundBeep.Font = new Font("Segoe UI", 14F);
            chkSettingsSoundBeep.Location = new Point(13, 78);
            chkSettingsSoundBeep.Name = "chkSettingsSoundBeep";
            chkSettingsSoundBeep.Size = new Size(210, 29);
            chkSettingsSoundBeep.TabIndex = 5;
            chkSettingsSoundBeep.Text = "Beep on new reading";
            chkSettingsSoundBeep.UseVisualStyleBackColor = true;
            // 
            // nmPrimarySMSPort
            // 
            nmPrimarySMSPort.Font = new Font("Segoe UI", 14F);
            nmPrimarySMSPort.Location = new Point(504, 7);
            nmPrimarySMSPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            nmPrimarySMSPort.Name = "nmPrimarySMSPort";
            nmPrimarySMSPort.Size = new Size(120, 32);
            nmPrimarySMSPort.TabIndex = 4;
            // 
            // chkSettingsUDPEnabled
            // 
            chkSettingsUDPEnabled.AutoSize = true;
            chkSettingsUDPEnabled.Font = new Font("Segoe UI", 14F);
            chkSettingsUDPEnabled.Location = new Point(13, 44);
            chkSettingsUDPEnabled.Name = "chkSettingsUDPEnabled";
            chkSettingsUDPEnabled.Size = new Size(141, 29);
            chkSettingsUDPEnabled.TabIndex = 3;
            chkSettingsUDPEnabled.Text = "UDP Enabled";
            chkSettingsUDPEnabled.UseVisualStyleBackColor = true;
            // 
            // txtPrimarySMSAddress
            // 
            txtPrimarySMSAddress.Font = new Font("Segoe UI", 14F);
            txtPrimarySMSAddress.Location = new Point(229, 6);
            txtPrimarySMSAddress.Name = "txtPrimarySMSAddress";
            txtPrimarySMSAddress.Size = new Size(269, 32);
            txtPrimarySMSAddress.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 14F);
            label1.Location = new Point(8, 9);
            label1.Name = "label1";
            label1.Size = new Size(215, 25);
            label1.TabIndex = 0;
            label1.Text = "Streammanager address";
            // 
            // btnCancel
            // 
            btnCancel.AutoSize = true;
            btnCancel.Font = new Font("Segoe UI", 14F);
            btnCancel.Location = new Point(713, 408);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(79, 35);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnSave
            // 
            btnSave.AutoSize = true;
            btnSave.Font = new Font("Segoe UI", 14F);
            btnSave.Location = new Point(632, 408);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(75, 35);
            btnSave.TabIndex = 2;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // SettingsForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);
            Controls.Add(tabControlSettings);
            Name = "SettingsForm";
            Text = "SettingsForm";
            tabControlSettings.ResumeLayout(false);
            tabPageSettingsGeneral.ResumeLayout(false);
            tabPageSettingsGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nmPrimarySMSPort).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TabControl tabControlSettings;
        private TabPage tabPageSettingsGeneral;
        private TextBox txtPrimarySMSAddress;
        private Label label1;
        private CheckBox chkSettingsUDPEnabled;
        private NumericUpDown nmPrimarySMSPort;
        private Button btnCancel;
        private Button btnSave;
        private CheckBox chkSettingsSoundBeep;
    }
}
