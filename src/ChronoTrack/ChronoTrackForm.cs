/*
 * Shows a live panel of timing devices heard over UDP port 10006 and passes each received
 * Transaction to the callback given at construction. The checkbox value is saved in settings and
 * creates or stops a UDPListener. Its MinitrackUDPReceived events arrive on listener threads,
 * update one ChronoTrackBox per device ID through doControlAction, and then call the callback.
 * When the form is shown, a background task looks for a UDP firewall rule on that port and offers
 * to add one when running as administrator. The Set time button broadcasts the current clock
 * through the listener.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TimeRecorder.Classes;
using TimeRecorder.Properties;
using Color = System.Drawing.Color;
using System.Collections.Generic;
using WindowsFirewallHelper;
using System.Linq;

namespace TimeRecorder.ChronoTrack
{
    public partial class ChronoTrackForm : Form
    {
        /// <summary>
        /// Holds one box per device ID. It is only touched inside doControlAction, so only on the
        /// UI thread.
        /// </summary>
        private Dictionary<string, ChronoTrackBox> boxes = new Dictionary<string, ChronoTrackBox>();
        private readonly Action<Transaction> newTransactionAction;
        /// <summary>
        /// Null until the checkbox is turned on, and null again after stopUdpListener.
        /// btnSetTime_Click allows for null.
        /// </summary>
        private UDPListener udpListener;

        public ChronoTrackForm(Action<Transaction> newTransaction)
        {
            InitializeComponent();
            newTransactionAction = newTransaction;
            // The designer leaves the box unchecked, so a saved true raises CheckedChanged and
            // starts the listener here. A saved false fires nothing and creates no listener.
            chMinitrackEnabled.Checked = Settings.Default.UDPEnabled;
        }

        private void ChronoTrackForm_Shown(object sender, EventArgs e)
        {
            checkFirewall();
        }

        private void checkFirewall()
        {
            lblFirewall.Text = "Checking firewall";
            lblFirewall.BackColor = Color.LightSalmon;
            lblFirewall.ForeColor = Color.Black;

            // The rule query runs off the UI thread, so every label change goes back through
            // doControlAction.
            Task.Factory.StartNew(() =>
            {
                try
                {  
                    // Passes when any UDP rule lists local port 10006, the port UDPListener binds.
                    // Only protocol and local ports are compared.
                    if (FirewallManager.Instance.Rules
                            .Where(rule => rule.Protocol == FirewallProtocol.UDP && rule.LocalPorts.ToList().Contains(10006))
                            .Any() == false)
                    {
                        // Adding a rule needs administrator rights, so the Add rule button is made
                        // visible only in this branch.
                        if (new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                        {
                            doControlAction(() =>
                            {
                                lblFirewall.Text = "To read from Chrono Track on local network the firewall needs to let this data through.";
                                lblFirewall.BackColor = Color.DarkRed;
                                lblFirewall.ForeColor = Color.White;
                                btnAddRule.Visible = true;
                            });                            
                        }
                        else
                        {
                            doControlAction(() =>
                            {
                                lblFirewall.Text = "\"To read from Chrono Track on local network the firewall needs to let this data through. You need to run as administrator to add this rule.\"";
                                lblFirewall.BackColor = Color.DarkRed;
                                lblFirewall.ForeColor = Color.White;
                            });
                        }
                    }
                    else
                    {
                        doControlAction(() =>
                        {
                            lblFirewall.Text = "Firewall ok.";
                            lblFirewall.BackColor = Color.LightGreen;
                            lblFirewall.ForeColor = Color.Black;
                        });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error checking firewall: " + ex.Message);
                }
            });
        }

        private void createUDPListener()
        {
            udpListener = new UDPListener();
            udpListener.MinitrackUDPReceived += UdpListener_MinitrackUDPReceived;
        }

        private void stopUdpListener()
        {
            udpListener.MinitrackUDPReceived -= UdpListener_MinitrackUDPReceived;
            udpListener.Stop();
            udpListener = null;
        }

        private void UdpListener_MinitrackUDPReceived(object sender, TEventArgs<Transaction> e)
        {
            // Runs on the listener's receive thread. A read at 14:05:09 with BibTag 123456 gives
            // activity "14:05:09" and tag "123456 14:05:09". Without a BibTag the tag argument is
            // null.
            addOrUpdate(e.Data.DeviceID, e.Data.DisplayStatus, e.Data.Time.ToString("HH:mm:ss"), e.Data.BibTag != null ? e.Data.BibTag + " " + e.Data.Time.ToString("HH:mm:ss") : null);
            // The callback also runs on the listener thread, not the UI thread, and only after the
            // synchronous box update has finished.
            newTransactionAction.Invoke(e.Data);
        }

        private void addOrUpdate(string deviceID, string displayStatus = null, string lastActivity = null, string lastTag = null)
        {
            doControlAction(() =>
            {
                ChronoTrackBox chrono;
                // The first message from a device ID creates its box and adds it to the panel.
                // Later messages only refresh that box.
                if (boxes.TryGetValue(deviceID, out chrono) == false)
                {
                    chrono = new ChronoTrackBox(deviceID);
                    boxes.Add(deviceID, chrono);
                    chrono.SetData(displayStatus, lastActivity, lastTag);
                    flowLayoutPanel1.Controls.Add(chrono);
                }
                else
                {
                    chrono.SetData(displayStatus, lastActivity, lastTag);
                }
            });
        }
        private void enabled_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.UDPEnabled = chMinitrackEnabled.Checked;
            Settings.Default.Save();

            if (Settings.Default.UDPEnabled)
            {
                createUDPListener();
            }
            else
            {
                stopUdpListener();
            }
        }

        private void doControlAction(Action action)
        {
            // Invoke blocks the calling thread until the action has run on the UI thread. Any
            // exception it throws, for example once the form is disposed, is discarded.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(action);
                }
                catch { }
            }
            else
            {
                action();
            }
        }

        private void btnAddRule_Click(object sender, EventArgs e)
        {
            // Port 10006 here must match UDPListener's port field. The protocol is set to UDP
            // before the rule is added.
            IFirewallRule rule = FirewallManager.Instance.CreatePortRule("ChronoTrack 10006", FirewallAction.Allow, 10006);
            rule.Protocol = FirewallProtocol.UDP;
            FirewallManager.Instance.Rules.Add(rule);
            FirewallManager.Instance.Reload();
            btnAddRule.Visible = false;
            // Re-runs the same rule query so the label shows whether the new rule is now found.
            checkFirewall();
        }

        /// <summary>
        /// Feeds a synthetic tag read through the real receive path. Only the hidden btnFakeATime
        /// calls it.
        /// </summary>
        private void btnFakeATime_Click(object sender, EventArgs e)
        {
            // Called on the UI thread, so doControlAction runs directly. Device 99999 gets a box,
            // and the Transaction reaches the callback.
            UdpListener_MinitrackUDPReceived(null, new TEventArgs<Transaction> (new Transaction()
            {
                DeviceID = "99999",
                Time = DateTime.Now,
                BibTag = "123456",
                EventType = EventType.Tag,
                TextContent = "",
                TransType = TransType.TIM
            }));
            
        }

        private void btnSetTime_Click(object sender, EventArgs e)
        {
            // Invariant culture keeps the dots, dash and colons fixed whatever the machine locale.
            // "ff" gives hundredths of a second, and the line ends in CRLF.
            var message = "CTCTime:F:" + DateTime.Now.ToString("yyyy.MM.dd-HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture) + ":Manual\r\n";
            var bytes = System.Text.Encoding.UTF8.GetBytes(message);
            // With no running listener there are no bound sockets, so nothing is sent.
            udpListener?.Send(bytes, bytes.Length);
        }
    }
}
