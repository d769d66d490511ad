/*
 * Edits connection and sound options held in user settings: the constructor loads the stored
 * values into the controls, Save writes them back and persists them, and Cancel closes without
 * saving.
 */
using System;
using System.Windows.Forms;

namespace TimeRecorder
{
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();

            txtPrimarySMSAddress.Text = Properties.Settings.Default.PrimarySmsHostname;
            // The port box allows 0 to 65535, so a stored port outside that range makes this
            // assignment throw.
            nmPrimarySMSPort.Value = Properties.Settings.Default.PrimarySmsPort;
            chkSettingsUDPEnabled.Checked = Properties.Settings.Default.UDPEnabled;
            chkSettingsSoundBeep.Checked = Properties.Settings.Default.PlaySoundOnNewTransaction;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.PrimarySmsHostname = txtPrimarySMSAddress.Text;
            Properties.Settings.Default.PrimarySmsPort = (int)nmPrimarySMSPort.Value;
            Properties.Settings.Default.UDPEnabled = chkSettingsUDPEnabled.Checked;
            Properties.Settings.Default.PlaySoundOnNewTransaction = chkSettingsSoundBeep.Checked;

            // Until Save is called, the assigned values exist only in memory for this run.
            Properties.Settings.Default.Save();

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
