/*
 * Lets an operator sign in to the public API, pick an event, cache that event's contestants in
 * user settings, and then look up a contestant by a scanned chip or a typed bib. Scanner
 * transactions arrive through NewTransaction, and TIM ones go to Check. Check asks the API first
 * and falls back to the cached list through LocalCheck when a call throws anything other than a
 * wrapped WebException. DisplayContestant paints the result and starts a five-second countdown
 * that restores the idle view, and each new result cancels the previous countdown through
 * tokenSource. Lookups can run off the UI thread, so their control updates go through
 * doControlAction.
 */
using Common;
using Common.DAO;
using Common.EQ.Data;
using Common.Timing;
using Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TimeRecorder.Classes;


namespace TimeRecorder.ChipCheck
{
    public partial class ChipCheckForm : Form
    {
        /// <summary>
        /// Holds the cached contestant list for one event with the moment it was downloaded, stored
        /// as JSON keyed by event UID in the ChipTestContestants setting.
        /// </summary>
        private class DateAndContestants
        {
            public DateTime Time { get; set; }
            /// <summary>
            /// Lookups search the values by chip or Startnummer, never by the key.
            /// </summary>
            public Dictionary<int, Deltaker> Contestants { get; set; }
        }
        /// <summary>
        /// Stays null until fillEventList has run, then comes from the API or, when that fails,
        /// from the saved copy.
        /// </summary>
        public List<Arrangement>? loadedEvents { get; private set; } = null;
        /// <summary>
        /// Holds the input of the last lookup that found nobody; btnAssignChip_Click sends it to
        /// the bib typed in txtBibToAssignTo.
        /// </summary>
        private string? ChipToAssign { get; set; } = null;
        /// <summary>
        /// Written only by cbEvent_SelectedValueChanged and read by every lookup; it stays 0 until
        /// an event is selected.
        /// </summary>
        private int eventUID;
        /// <summary>
        /// Mirrors cbCheckBib; when true, numeric input may also match a contestant's bib number.
        /// </summary>
        private bool checkBib = false;
        private PublicApi Api => PublicAPIWithoutSystemWeb.Instance;
        /// <summary>
        /// StartOrRestartReset cancels this source and replaces it for each new result.
        /// </summary>
        public CancellationTokenSource tokenSource = new System.Threading.CancellationTokenSource();
        /// <summary>
        /// A HashSet keeps each device ID once, so the status label changes only when a new reader
        /// appears.
        /// </summary>
        private HashSet<string> Readers { get; set; } = new HashSet<string>();
        /// <summary>
        /// The constructor replaces this value with the saved setting before any lookup can read
        /// it.
        /// </summary>
        int ChipIsOldUnder = 4121510;
        public ChipCheckForm()
        {
            InitializeComponent();
            txtUsername.Text = TimeRecorder.Properties.Settings.Default.ChipTestUsername;
            ChipIsOldUnder = TimeRecorder.Properties.Settings.Default.ChipTestEmitTagIsOldUnder;
            // Setting Value raises nudOldUnder_ValueChanged, which writes the same number back to
            // settings; a saved value outside 10000 to 99999999 makes NumericUpDown throw here.
            nudOldUnder.Value = ChipIsOldUnder;
            // The saved key is applied and events are fetched off the UI thread, so the form opens
            // without waiting on the network. The handle is made first, so that doControlAction
            // sees InvokeRequired on that thread and hands the updates to the UI thread.
            CreateHandle();
            Task.Factory.StartNew(() =>
            {
                if (string.IsNullOrWhiteSpace(TimeRecorder.Properties.Settings.Default.APIKEY))
                {
                    doControlAction(() =>
                    {
                        lblError.Text = "Please login";
                    }); return;
                }
                Api.SetHeader("apikey", TimeRecorder.Properties.Settings.Default.APIKEY);
                fillEventList();
            });
            // With KeyPreview on, the form's KeyDown sees Escape before the focused control, so
            // Escape works from any field.
            KeyPreview = true;
        }

        void fillEventList()
        {
            // Replacing DataSource changes the selection, which would otherwise run the handler
            // and save whatever item binding picks first.
            doControlAction(() => { cbEvent.SelectedValueChanged -= cbEvent_SelectedValueChanged; });
            try
            {
                // Asks for events from three days before now up to two months after now.
                loadedEvents = Api.GetEventsByUser(DateTime.Now.AddDays(-3), DateTime.Now.AddMonths(2));
                doControlAction(() =>
                {
                    cbEvent.DataSource = loadedEvents;
                    lblError.Text = "Access OK";
                });
                // A successful fetch replaces the saved copy that the catch path reads when
                // offline.
                SaveEventList(loadedEvents);
            }
            catch (Exception)
            {
                doControlAction(() =>
                {
                    lblError.Text = "No access, please login.";
                    // If the saved JSON can't be read, the assignment never happens and
                    // loadedEvents keeps its earlier value.
                    try
                    {
                        loadedEvents = LoadEventList();
                        cbEvent.DataSource = loadedEvents;
                    }
                    catch (Exception)
                    {
                        lblError.Text = "No access, please login. No old events!";
                    }
                });
            }
            doControlAction(() => { cbEvent.SelectedValueChanged += cbEvent_SelectedValueChanged; });
            // Reselects the event saved from the previous session, if it is still in the loaded
            // list, else keeps the first. Selecting the index already shown raises no event, so
            // the handler is called too, and eventUID and the contestant label follow the
            // selection.
            var ev = loadedEvents?.FirstOrDefault(x => x.UID == Properties.Settings.Default.ChipTestLastEvent) ?? loadedEvents?.FirstOrDefault();
            if (ev != null)
            {
                doControlAction(() =>
                {
                    var index = cbEvent.Items.IndexOf(ev);
                    cbEvent.SelectedIndex = index;
                    cbEvent_SelectedValueChanged(cbEvent, EventArgs.Empty);
                });
            }
        }

        static List<Arrangement> LoadEventList()
        {
            return JsonTools.Deserialize<List<Arrangement>>(TimeRecorder.Properties.Settings.Default.ChipTestEvents);
        }

        static void SaveEventList(List<Arrangement> events)
        {
            TimeRecorder.Properties.Settings.Default.ChipTestEvents = JsonTools.Serialize(events);
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Handles only TIM and MK transactions. A null BibTag becomes an empty string, which Check
        /// reports as an empty lookup.
        /// </summary>
        internal void NewTransaction(Transaction data)
        {
            if (data.TransType == TransType.TIM)
            {
                Check(data.BibTag ?? "");
                return;
            }
            else if (data.TransType == TransType.MK)
            {
                if (Readers.Add(data.DeviceID))
                {
                    doControlAction(() => lblStatus.Text = string.Join(", ", Readers) + " connected");
                }
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the action has run on the UI thread. Off that
        /// thread, any exception, whether from Invoke or from the action, is swallowed; on the UI
        /// thread, exceptions from the action propagate.
        /// </summary>
        private void doControlAction(Action action)
        {
            if (this.InvokeRequired)
            {
                try { Invoke(action); } catch { }
                return;
            }
            action.Invoke();
        }
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // Trades the typed credentials for an API key; any failure lands in the catch,
                // which shows its message in lblError.
                var apiAccess = Api.GetApiAccess(new EQ.Data.UserLogin
                {
                    Username = txtUsername.Text,
                    Password = txtPassword.Text,
                    TTL = 72,
                });

                Properties.Settings.Default.ChipTestUsername = txtUsername.Text;
                // The key is saved so that the constructor can apply it the next time the form
                // opens, without another login.
                Properties.Settings.Default.APIKEY = apiAccess.Header;
                Properties.Settings.Default.Save();
                Api.SetHeader("apikey", Properties.Settings.Default.APIKEY);
                lblError.Text = "Login successful";
                // Runs on the UI thread here, so the form waits on the network until the events
                // have loaded.
                fillEventList();
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }

        }

        private void ChipCheckForm_Load(object sender, EventArgs e)
        {
            // The form starts in the selection view, with pnlSelect filling the form until Start
            // lookup swaps the panels.
            pnlLookup.Visible = false;
            pnlSelect.Dock = DockStyle.Fill;
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (e.KeyChar == '\r')
            {
                btnLogin_Click(sender, e);
            }
        }

        private void btnDownload_Clicked(object sender, EventArgs e)
        {
            try
            {
                var uid = SelectedEventUID();
                var contestants = Api.GetContestants(uid, 0, false);
                var data = new DateAndContestants
                {
                    Time = DateTime.Now,
                    Contestants = contestants
                };
                var current = LoadContestantLists();
                // Drops cached lists for events no longer loaded. For example, with cached 5 and
                // 9, loaded events 9 and 12, and a download for 12, event 5 is removed and the
                // setting ends up holding 9 and 12.
                foreach (var removeEvent in current.Keys.Except(loadedEvents.Select(x => x.UID)).ToArray())
                {
                    current.Remove(removeEvent);
                }
                current.AddOrReplace(uid, data);
                SaveContestantLists(current);
                ShowLocalContestants();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private int SelectedEventUID()
        {
            return eventUID;
        }

        void SaveContestantLists(Dictionary<int, DateAndContestants> lists)
        {
            TimeRecorder.Properties.Settings.Default.ChipTestContestants = JsonTools.Serialize(lists);
            Properties.Settings.Default.Save();
        }

        Dictionary<int, DateAndContestants> LoadContestantLists()
        {
            try
            {
                // A missing or unreadable setting yields an empty dictionary, so every event then
                // shows as not downloaded.
                return JsonTools.Deserialize<Dictionary<int, DateAndContestants>>(TimeRecorder.Properties.Settings.Default.ChipTestContestants);
            }
            catch (Exception)
            {

                return new Dictionary<int, DateAndContestants>();
            }
        }

        private void cbEvent_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedItem is an Arrangement because DataSource is the event list. The choice is
            // saved so that fillEventList can restore it.
            eventUID = ((Arrangement)cbEvent.SelectedItem).UID;
            Properties.Settings.Default.ChipTestLastEvent = SelectedEventUID();
            Properties.Settings.Default.Save();
            ShowLocalContestants();
        }

        private void ShowLocalContestants()
        {
            var uid = SelectedEventUID();
            if (LoadContestantLists().TryGetValue(uid, out var data))
            {
                // Shows the download time as year.month.day hour:minute, then the number of
                // contestants.
                lbllocalContestants.Text = $"{data.Time.ToString("yyyy.MM.dd HH:mm")} - {data.Contestants.Count}";
            }
            else
            {
                lbllocalContestants.Text = "Not downloaded";
            }
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            Check(txtBib.Text);
        }

        void Check(string bib)
        {
            doControlAction(() =>
            {
                pnlAssignChip.Visible = false;
                // The check inside the lambda sets the message, and the check after it ends the
                // method, because return here only leaves the lambda.
                if (string.IsNullOrWhiteSpace(bib))
                {
                    lblData.Text = "Cant look up empty bib / chip"; return;
                }
                lblData.Text = "Checking " + bib + "...";
            });
            if (string.IsNullOrWhiteSpace(bib))
                return;
            try
            {

                Deltaker? deltaker = null;
                try
                {
                    deltaker = Api.GetContestantByChip(SelectedEventUID(), bib, !checkBib);
                    // Unless bib lookup is on, a returned contestant counts only when the input
                    // equals one of its ';'-separated chips; chips "123;456" match "456" but not
                    // "45".
                    if (!deltaker.Chips.Split(';').Contains(bib) && !checkBib)
                        deltaker = null;
                }
                catch (AggregateException ex)
                {
                    // A wrapped WebException is swallowed, so deltaker stays null and the bib path
                    // can still run; if both calls fail this way, the result is "not found", not a
                    // local check.
                    if (!(ex.InnerException is WebException))
                        throw;
                }
                if (deltaker == null)
                {
                    //try bib
                    if (int.TryParse(bib, out int b) && checkBib)
                    {
                        try
                        {
                            deltaker = Api.GetContestantByBib(SelectedEventUID(), b);
                        }
                        catch (AggregateException ex)
                        {
                            if (!(ex.InnerException is WebException))
                                throw;
                        }
                    }
                }
                DisplayContestant(bib, deltaker, false);
            }
            catch (Exception)
            {
                // Any other failure sends the lookup to the cached list for the selected event.
                LocalCheck(bib);
            }
        }


        private void LocalCheck(string bib)
        {
            var uid = SelectedEventUID();
            if (LoadContestantLists().TryGetValue(uid, out var data))
            {
                // Chip match first, then bib. When several contestants match, FirstOrDefault takes
                // the first in the dictionary's order.
                var cont = data.Contestants.Values.FirstOrDefault(x => x.Chips.Split(';').Contains(bib));
                if (cont == null && int.TryParse(bib, out var bibint) && checkBib)
                {
                    cont = data.Contestants.Values.FirstOrDefault(x => x.Startnummer == bibint);
                }
                DisplayContestant(bib, cont, true);
                return;
            }
            // No countdown starts on this path, so the message and colour stay until the next
            // result.
            doControlAction(() =>
            {
                lblData.Text = "No local contestants downloaded";
                gbLookup.BackColor = System.Drawing.Color.LightSalmon;
            });
        }

        private void DisplayContestant(string bib, Deltaker cont, bool local)
        {
            // Every result, found or not, restarts the countdown, so the view clears five seconds
            // after the latest lookup.
            StartOrRestartReset();
            if (cont == null)
            {
                doControlAction(() =>
                {
                    lblData.Text = "No contestant found " + (local ? "LOCALLY " : "") + "with bib / chip " + bib;
                    gbLookup.BackColor = System.Drawing.Color.LightSalmon;
                    lblAssigntoBib.Text = "Assign " + bib + " to bib";
                    ChipToAssign = bib;
                    // The assign panel appears only while "Show assign" is checked.
                    pnlAssignChip.Visible = cbShowAssign.Checked;
                });
                return;
            }
            doControlAction(() =>
            {
                string text = local ? "LOCAL\r\n" : "";
                text += $"Bib: {cont.Startnummer}\r\n";
                text += "Chip: " + string.Join(",", cont.Chips.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) + "\r\n";
                text += "Name: " + cont.Utover!.NavnFormatert + "\r\n";
                text += "Club/Team: " + cont.KlubbTeamFormatert + "\r\n";
                var stateColor = System.Drawing.Color.LightGreen;
                // Warns only for numeric input strictly between 10000 and ChipIsOldUnder. With a
                // limit of 500000, 250000 warns, but 10000 and 500000 do not, and a small number
                // like 42 never warns.
                if (int.TryParse(bib, out var bibNum) && bibNum < ChipIsOldUnder && bibNum > 10000)
                {
                    text += "**TAG IS OUT OF DATE**";
                    stateColor = System.Drawing.Color.PeachPuff;
                }
                lblData.Text = text;
                gbLookup.BackColor = stateColor;
            });
        }

        private void StartOrRestartReset()
        {
            // Cancelling the old source stops its task at its next check, so an older countdown
            // can't clear a newer result.
            tokenSource.Cancel();
            tokenSource = new System.Threading.CancellationTokenSource();
            var token = tokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                int countdown = 5;
                doControlAction(() => { lblCountDown.Text = countdown.ToString(); });
                for (int i = 0; i < countdown; i++)
                {
                    Thread.Sleep(1000);
                    if (token.IsCancellationRequested) return;
                    // The loop variable is shared across iterations, but Invoke waits, so the
                    // label reads i before it advances. The display goes 5, 4, 3, 2, 1, 0, one
                    // step per second.
                    doControlAction(() => { lblCountDown.Text = (countdown - 1 - i).ToString(); });
                }
                if (!token.IsCancellationRequested)
                    doControlAction(() =>
                    {
                        // Restores the idle view and clears the countdown label.
                        lblData.Text = "Scan or input bib to check";
                        gbLookup.BackColor = Control.DefaultBackColor;
                        lblCountDown.Text = "-";
                    });
            });
        }

        private void txtBib_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Enter in the bib box runs the same lookup as the Check button.
            if (e.KeyChar == '\r')
            {
                btnCheck_Click(sender, e);
            }
        }

        private void btnAssignChip_Click(object sender, EventArgs e)
        {
            // The target bib must parse as an int; the chip comes from ChipToAssign.
            if (!int.TryParse(txtBibToAssignTo.Text, out var bib))
            {
                MessageBox.Show("Invalid bib");
                return;
            }
            try
            {

                // On false, the panel stays open with the typed bib, so the assignment can be
                // retried.
                if (!Api.SetChips(SelectedEventUID(), bib, new SetChipsRequest { Chip1 = ChipToAssign! }))
                {
                    MessageBox.Show("Failed to assign chip");
                    return;
                }
                pnlAssignChip.Visible = false;
                txtBibToAssignTo.Text = "";
                // The wait and the recheck run on a background thread, so the UI thread is not
                // blocked. Check marshals its own UI updates. The assigned chip is kept, as a chip
                // scanned meanwhile replaces ChipToAssign.
                var assignedChip = ChipToAssign;
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(3000);
                    Check(assignedChip);
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void cbCheckBib_CheckedChanged(object sender, EventArgs e)
        {
            checkBib = cbCheckBib.Checked;
        }

        private void btnStartLookup_Click(object sender, EventArgs e)
        {
            // Switches from the selection view to the lookup view.
            pnlSelect.Visible = false;
            pnlLookup.Visible = true;
            pnlLookup.Dock = DockStyle.Fill;
        }

        private void cbShowAssign_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle hides the panel; it reappears on the next not-found result only while the
            // box is checked.
            pnlAssignChip.Visible = false;
        }

        private void ChipCheckForm_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void ChipCheckForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape returns to the selection view without clearing the shown result or stopping
            // its countdown.
            if (e.KeyCode == Keys.Escape)
            {
                pnlSelect.Visible = true;
                pnlLookup.Visible = false;
                e.Handled = true;
            }
        }

        private void nudOldUnder_ValueChanged(object sender, EventArgs e)
        {
            // The new limit is saved at once, and DisplayContestant reads it on the next result.
            ChipIsOldUnder = (int)nudOldUnder.Value;
            Properties.Settings.Default.ChipTestEmitTagIsOldUnder = ChipIsOldUnder;
            Properties.Settings.Default.Save();
        }
    }
}
