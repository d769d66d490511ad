/*
 * Main window of a timing recorder. It takes transactions from a Recorder through events, lists
 * each one newest-first in the list grid and tallies it per device in the summary grid. It also
 * lets the operator stamp manual times with Space and type bib numbers against them. Recorder
 * events may arrive on any thread, so every control change goes through doControlAction, which
 * marshals to the UI thread and does nothing once the form is disposing. List rows are built on
 * the calling thread, stored by TUID and queued; a background loop woken by an AutoResetEvent then
 * inserts them in batches, and the Uploaded event later finds the same row by TUID to colour it. A
 * manual time that has both a bib and a time becomes a transaction handed to the Recorder, and a
 * five-second timer recolours quiet summary rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TimeRecorder.ChipCheck;
using TimeRecorder.ChronoTrack;
using TimeRecorder.Classes;
using TimeRecorder.Emit;
using TimeRecorder.MyLaps;
using TimeRecorder.Ubidium.Form;

namespace TimeRecorder
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Secondary windows. Except for chipCheckForm, each one cancels its own closing and is
        /// only hidden, so one instance is kept and reused for the life of the main form.
        /// </summary>
        private MyLapsX2Form myLapsX2Form;
        private UbidiumForm ubidiumForm;
        private ChronoTrackForm chronoTrackForm;
        private EmitForm emitForm;
        private ChipCheckForm chipCheckForm;
        /// <summary>
        /// Milliseconds are shown for list and manual times, whole seconds for the clock and
        /// summary. Invariant culture keeps the separators the same on every machine.
        /// </summary>
        private const string TIME_FORMAT_MILLI = "HH:mm:ss.fff";
        private const string TIME_FORMAT = "HH:mm:ss";

        /// <summary>
        /// Background loops and doControlAction check this, so they stop touching controls once the
        /// form starts going away.
        /// </summary>
        private bool Exiting => this.Disposing || this.IsDisposed;

        public Recorder Recorder { get; set; }
        /// <summary>
        /// Set after each list enqueue. The fill loop waits on it for at most 10 seconds, so a
        /// missed signal only delays insertion, and the timeout also lets the loop recheck Exiting.
        /// </summary>
        private AutoResetEvent NewListRowReady = new AutoResetEvent(false);
        /// <summary>
        /// Transactions waiting for insertion into the list grid. Their rows are already stored in
        /// ListDataTableRows under the same TUID, and the fill loop looks them up there.
        /// </summary>
        ConcurrentQueue<Transaction> ListRowQueue = new ConcurrentQueue<Transaction>();
        /// <summary>
        /// Grid rows of the manual-times grid, keyed by the same sequence numbers as ManualTimes.
        /// </summary>
        private ConcurrentDictionary<int, DataGridViewRow> ManualTimeGridRows = new ConcurrentDictionary<int, DataGridViewRow>();
        ConcurrentDictionary<int, ManualTime> ManualTimes = new ConcurrentDictionary<int, ManualTime>();
        /// <summary>
        /// List rows keyed by TUID. The fill loop reads them to insert them, and Recorder_Uploaded
        /// reads them to colour them green. Entries are never removed here.
        /// </summary>
        ConcurrentDictionary<ulong, DataGridViewRow> ListDataTableRows = new ConcurrentDictionary<ulong, DataGridViewRow>();

        /// <summary>
        /// Summary grid rows and their SummaryLine data, both keyed by device id.
        /// </summary>
        ConcurrentDictionary<string, DataGridViewRow> SummaryTableRows = new ConcurrentDictionary<string, DataGridViewRow>();

        ConcurrentDictionary<string, SummaryLine> SummaryLines = new ConcurrentDictionary<string, SummaryLine>();
        /// <summary>
        /// Post-incremented by addEmptyManualTimesRow, so the first manual row gets 1 and 0 is
        /// never a real key.
        /// </summary>
        private int ManualTimesSequenceNumber = 1;

        /// <summary>
        /// Background of list and manual rows whose transaction has been uploaded. Nothing in this
        /// form turns it back.
        /// </summary>
        private Color successColor = Color.LightGreen;

        /// <summary>
        /// Recorder.Start is not called here; MainForm_Load calls it once a device id is known. The
        /// showMyLaps menu check state is restored from settings now, but its window is only shown
        /// in MainForm_Shown.
        /// </summary>
        public MainForm(Recorder recorder)
        {
            InitializeComponent();
            Recorder = recorder;
            Recorder.Uploaded += Recorder_Uploaded;
            Recorder.NewTransaction += Recorder_NewTransaction;
            Recorder.ConnectionChanged += Recorder_ConnectionChanged;
            // Created eagerly, unlike the other clock windows, and given Recorder.AddTransaction
            // so it can inject transactions itself.
            chronoTrackForm = new ChronoTrackForm(Recorder.AddTransaction);
            chronoTrackForm.FormClosing += (s, e) =>
            {
                e.Cancel = true;
                chronoTrackToolStripMenuItem.Checked = false;
                ShowChronoTrackForm(false);
            };
            showMyLapsToolStripMenuItem.Checked = TimeRecorder.Properties.Settings.Default.MyLapsX2Visible;
            this.Text = this.Text + " 2026.03.05.1230";
            this.startClock();
            // Long-running list insertion loop; it ends when the form is disposing.
            Task.Factory.StartNew(() => fillTransactionsInGrid());
            statusTimer.Start();
        }

        /// <summary>
        /// True shows the connected text in black; false shows the disconnected text in red.
        /// </summary>
        private void Recorder_ConnectionChanged(object sender, TEventArgs<bool> e)
        {
            doControlAction(() =>
            {
                lblconnectionstatus.Text = e.Data ? "Connected to Zorvex" : "Disconnected from Zorvex";
                lblconnectionstatus.ForeColor =  e.Data ? Color.Black : Color.Red ;
            });
        }

        /// <summary>
        /// MK transactions skip the list but still reach updateSummaryLine. The chip check window
        /// only gets transactions while it is open.
        /// </summary>
        private void Recorder_NewTransaction(object sender, TEventArgs<Transaction> e)
        {
            displayTransaction(e.Data);
            updateSummaryLine(e.Data);
            chipCheckForm?.NewTransaction(e.Data);
        }

        /// <summary>
        /// The transaction goes through updateSummaryLine a second time. Its TUID is already
        /// handled there, so only the SyncedPrimary tally can change.
        /// </summary>
        private void Recorder_Uploaded(object sender, TEventArgs<Transaction> e)
        {
            updateSummaryLine(e.Data);

            doControlAction(() =>
            {
                DataGridViewRow listRow;
                if (ListDataTableRows.TryGetValue(e.Data.TUID, out listRow))
                {
                    listRow.DefaultCellStyle.BackColor = successColor;
                }
            });

            // When nothing matches, FirstOrDefault on the dictionary yields a default KeyValuePair
            // whose Value is null. A manual time only matches after distributeManualTimeIfDone has
            // copied the transaction's TUID onto it.
            var mt = ManualTimes.FirstOrDefault(t => t.Value.TUID == e.Data.TUID).Value;
            if (mt == null)
            {
                return;
            }
            mt.Uploaded = true;
            addOrUpdateManualTimeRow(mt);
            return;
        }

        /// <summary>
        /// The row must be stored before the TUID is queued, because the fill loop indexes
        /// ListDataTableRows directly and would throw on a missing key.
        /// </summary>
        private void displayTransaction(Transaction transaction)
        {
            if (transaction.TransType == TransType.MK)
            {
                return;
            }
            createListRowFromTransaction(transaction);
            ListRowQueue.Enqueue(transaction);
            NewListRowReady.Set();
        }

        /// <summary>
        /// Builds the row but does not insert it. Cell style and height come from the summary
        /// grid's template (30 px, 14.25 pt font), while the cells follow the list grid's four
        /// columns. A repeated TUID replaces the stored row.
        /// </summary>
        private void createListRowFromTransaction(Transaction transaction)
        {
            string description = Util.Instance.GetDescriptionType(transaction);
            if (Properties.Settings.Default.PlaySoundOnNewTransaction)
            {
                SystemSounds.Beep.Play();
            }
            DataGridViewRow row = new DataGridViewRow();
            row.DefaultCellStyle = dtGridSummary.RowTemplate.DefaultCellStyle.Clone();
            row.Height = dtGridSummary.RowTemplate.Height;
            row.CreateCells(dtGridList);
            row.SetValues(new object[] { transaction.DeviceID, transaction.EventType == EventType.Gpio ? "GPI" : transaction.BibTag, transaction.Time.ToString(TIME_FORMAT_MILLI, CultureInfo.InvariantCulture), description });
            ListDataTableRows.AddOrUpdate(transaction.TUID, row, (a, b) => row);
        }

        /// <summary>
        /// Drains the whole queue into one batch, then makes a single UI call that inserts each row
        /// at index 0. For example, a batch A, B, C ends up displayed as C, B, A, with the newest
        /// on top. The inner loop repeats if more rows arrived during that call.
        /// </summary>
        private void fillTransactionsInGrid()
        {
            while (!Exiting)
            {
                NewListRowReady.WaitOne(10000);
                while (!ListRowQueue.IsEmpty)
                {
                    List<DataGridViewRow> rowsToAddNow = new List<DataGridViewRow>();
                    Transaction lastTrans = null;
                    while (ListRowQueue.TryDequeue(out var trans))
                    {
                        // Present by the rule kept in displayTransaction.
                        var row = ListDataTableRows[trans.TUID];
                        rowsToAddNow.Add(row);
                        lastTrans = trans;
                    }
                    doControlAction(() =>
                    {
                        foreach (var row in rowsToAddNow)
                            dtGridList.Rows.Insert(0, row);
                        // The label shows the last transaction dequeued, which is the newest one
                        // in the batch.
                        if (lastTrans != null)
                            lblLastRead.Text = $"Last: {(lastTrans.EventType == EventType.Gpio ? "GPI" : lastTrans.BibTag)}, {lastTrans.Time.ToString(TIME_FORMAT_MILLI, CultureInfo.InvariantCulture)}, {lastTrans.DeviceID}";
                    });
                }
            }
        }

        private void setLabelText(Label lbl, string text)
        {
            doControlAction(() => { lbl.Text = text; });
        }

        /// <summary>
        /// On a worker thread, Invoke blocks the caller until the UI thread has run the action, and
        /// any exception on that path is swallowed. On the UI thread the action runs inline and its
        /// exceptions propagate.
        /// </summary>
        private void doControlAction(Action action)
        {
            if (Exiting) { return; }
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(action);
                }
                catch
                {
                    //gridview invoke exception
                }
            }
            else
            {
                action();
            }
        }
        /// <summary>
        /// Blocks on .Result, so when called from Load the UI thread waits for the device id. The
        /// callback receives whatever came back, including null.
        /// </summary>
        private void loadDeviceIdAndShowInForm(Action<string> callback)
        {
            Util.Instance.DeviceID = DeviceIDHelper.Instance.GetDeviceId().Result;
            setLabelText(lblDeviceID, "DeviceId: " + Util.Instance.DeviceID?.ToUpper());
            callback(Util.Instance.DeviceID);
        }

        /// <summary>
        /// Refreshes twice a second, so the seconds display lags the real clock by at most half a
        /// second.
        /// </summary>
        private void startClock()
        {
            Task.Factory.StartNew(() =>
            {
                while (!Exiting)
                {
                    updateClock();
                    Thread.Sleep(500);
                }
            });
        }
        private void updateClock()
        {
            setLabelText(lblMainClock, DateTime.Now.ToString(TIME_FORMAT));
        }
        /// <summary>
        /// Registers the new ManualTime before drawing its row, because
        /// setFocusInNextCellWithoutBibFilledYet looks rows up by sequence number.
        /// </summary>
        private void addEmptyManualTimesRow()
        {
            var manualTime = new ManualTime();
            manualTime.SequenceNumber = ManualTimesSequenceNumber++;
            ManualTimes.AddOrUpdate(manualTime.SequenceNumber, manualTime, (s, t) => manualTime);
            addOrUpdateManualTimeRow(manualTime);
            setFocusInNextCellWithoutBibFilledYet();
        }

        /// <summary>
        /// If every manual time has a bib, FirstOrDefault yields key 0. No row has that key, so
        /// focus stays where it is. BeginEdit(true) selects the cell text.
        /// </summary>
        private void setFocusInNextCellWithoutBibFilledYet()
        {
            doControlAction(() =>
            {
                try
                {
                    int seqNr = ManualTimes.FirstOrDefault(m => !m.Value.Bib.HasValue).Key;
                    if (ManualTimeGridRows.TryGetValue(seqNr, out DataGridViewRow dtRow))
                    {
                        dtGridManualTimes.CurrentCell = dtRow.Cells[dtManualChipBibColumn.Index];
                        dtGridManualTimes.BeginEdit(true);
                    }
                }
                catch
                {
                    //happens sometimes 
                }
            });
        }


        /// <summary>
        /// The first call for a sequence number creates and appends a row; later calls rewrite the
        /// cells of that same row. The cells hold sequence number, bib (empty when null) and time
        /// (empty until stamped).
        /// </summary>
        private void addOrUpdateManualTimeRow(ManualTime manualTimeRow)
        {
            doControlAction(() =>
            {
                DataGridViewRow row;
                bool add = false;
                if (!ManualTimeGridRows.TryGetValue(manualTimeRow.SequenceNumber, out row))
                {
                    row = new DataGridViewRow();
                    row.DefaultCellStyle = dtGridManualTimes.RowTemplate.DefaultCellStyle.Clone();
                    row.Height = dtGridManualTimes.RowTemplate.Height;
                    row.CreateCells(dtGridManualTimes);
                    ManualTimeGridRows.AddOrUpdate(manualTimeRow.SequenceNumber, row, (s, t) => row);
                    add = true;
                }
                row.SetValues(new object[] { manualTimeRow.SequenceNumber, manualTimeRow.Bib, manualTimeRow.Time.HasValue ? manualTimeRow.Time.Value.ToString(TIME_FORMAT_MILLI, CultureInfo.InvariantCulture) : null });
                if (manualTimeRow.Uploaded)
                {
                    row.DefaultCellStyle.BackColor = successColor;
                }
                if (!add) { return; }
                dtGridManualTimes.Rows.Add(row);
            });
        }



        /// <summary>
        /// Only a manual time with both a time and a bib is sent. The transaction's TUID is copied
        /// back so that Recorder_Uploaded can find this manual time and colour its row.
        /// </summary>
        private bool distributeManualTimeIfDone(ManualTime manualTime)
        {
            if (!manualTime.Time.HasValue || !manualTime.Bib.HasValue)
            {
                return false;
            }
            var transaction = Util.Instance.ManualTimeRowToTransaction(manualTime);
            manualTime.TUID = transaction.TUID;
            Recorder.AddTransaction(transaction);
            return true;
        }

        /// <summary>
        /// Rows are matched to ManualTimes through the sequence number cell, not through the grid
        /// index.
        /// </summary>
        private void dtGridManualTimes_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var row = dtGridManualTimes.Rows[e.RowIndex];
            if (row == null)
                return;
            object seqNrObj = row.Cells[dtManualSequenceColumn.Index].Value;
            int seqNr;
            if (seqNrObj == null || !int.TryParse(seqNrObj.ToString(), out seqNr))
                return;
            if (!ManualTimes.TryGetValue(seqNr, out ManualTime manualTime))
                return;
            object bibObj = row.Cells[dtManualChipBibColumn.Index].Value;
            int bib = 0;
            if (bibObj == null || !int.TryParse(bibObj.ToString(), out bib))
            {
                manualTime.Bib = null;
            }
            // A bib of zero, a negative bib or unparsable text leaves Bib null. For example, "42"
            // gives 42, while "0" or "abc" give null.
            manualTime.Bib = bib <= 0 ? default(int?) : bib;
            manualTimeEdited(row, manualTime);
        }

        /// <summary>
        /// Once a manual time has been sent, its bib cell is locked so it cannot be edited again.
        /// </summary>
        private void manualTimeEdited(DataGridViewRow row, ManualTime manualTime)
        {
            if (distributeManualTimeIfDone(manualTime))
            {
                row.Cells[dtManualChipBibColumn.Index].ReadOnly = true;
            }
            // A new blank row is added only when no manual time still lacks both bib and time. For
            // example, typing a bib into the only blank row adds row 2, and typing into a row
            // while another blank row exists adds nothing.
            if (ManualTimes.Any(t => !t.Value.Bib.HasValue && !t.Value.Time.HasValue))
                return;
            addEmptyManualTimesRow();
        }

        /// <summary>
        /// Space stamps the first manual time (lowest sequence number) that has no time yet. The
        /// key press is suppressed, so no space is typed into the bib cell.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Space)
            {
                return;
            }
            e.SuppressKeyPress = true;
            // The order is by sequence number, so it does not depend on dictionary enumeration
            // order. Each press stamps the oldest open row, even one that already has a bib.
            var manualTime = ManualTimes.Values.Where(t => !t.Time.HasValue).OrderBy(t => t.SequenceNumber).FirstOrDefault();
            if (manualTime == null || !ManualTimeGridRows.TryGetValue(manualTime.SequenceNumber, out DataGridViewRow row))
            {
                return;
            }
            // Local wall-clock time, the same clock lblMainClock shows.
            manualTime.Time = DateTime.Now;
            // Redraws the time first. manualTimeEdited then sends the transaction if a bib is
            // already there, so a bib can be typed either before or after the Space.
            addOrUpdateManualTimeRow(manualTime);
            manualTimeEdited(row, manualTime);
        }

        /// <summary>
        /// Hands Space to MainForm_KeyDown also while the bib cell is being edited: Mono's grid
        /// keeps that key for its editing control, so the form's KeyPreview never sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.Space)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            // Returning true marks the key as handled, so the grid's editing control never
            // receives the space.
            MainForm_KeyDown(this, new KeyEventArgs(keyData));
            return true;
        }
        /// <summary>
        /// Order matters: the saved window choice is restored, the first blank manual row is added,
        /// and saved old times are offered for upload. FileDAO.Instance.Start runs only after the
        /// old times have been dealt with.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (Exiting) { return; }
            showHideMyLapsX2();
            addEmptyManualTimesRow();
            var transactions = Recorder.LoadOldTimes();
            if (transactions?.Count == 0)
            {
                FileDAO.Instance.Start();
                return;
            }
            // Yes re-adds every saved transaction to the Recorder before clearing them; No clears
            // them without sending.
            if (MessageBox.Show("Upload previous failed times?", "Old times", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (var trans in transactions)
                {
                    Recorder.AddTransaction(trans);
                }
                Recorder.ClearOldTimes();
            }
            else
            {
                Recorder.ClearOldTimes();
            }
            FileDAO.Instance.Start();
        }


        /// <summary>
        /// The dialog is modal, and the Recorder is told to reload settings whatever the dialog
        /// result.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SettingsForm().ShowDialog();
            Recorder.SettingsChanged();
        }

        /// <summary>
        /// Every call refreshes LastActivity, which drives the timer colours. A device's first
        /// transaction creates its line with zero counts and a timeout chosen by its source type.
        /// </summary>
        private void updateSummaryLine(Transaction transaction)
        {
            SummaryLine line;
            if (SummaryLines.TryGetValue(transaction.DeviceID, out var sl))
            {
                line = sl;
            }
            else
            {
                line = new SummaryLine
                {
                    DeviceID = transaction.DeviceID,
                    Count = 0,
                    LastRead = null,
                    Unique = 0,
                    SyncedPrimary = 0,
                    ReadBibs = new ConcurrentBag<string>(),
                    PrimarySyncedTUIDS = new ConcurrentBag<ulong>(),
                    AlreadyHandledTUIDS = new ConcurrentBag<ulong>(),
                    Status = "N/A",
                    LastActivity = DateTime.Now,
                    StatusTimeout = GetStatusTimeout(transaction.TransactionSourceType),
                    Disconnected = transaction.EventType == EventType.Disconnected
                };
                SummaryLines.AddOrUpdate(line.DeviceID, line, (k, v) => line);
            }
            line.LastActivity = DateTime.Now;
            if (transaction.TransType == TransType.MK)
            {
                // DisplayStatus replaces the status text when present. Without one, a device that
                // was disconnected shows "N/A" and any other keeps its old text. The Disconnected
                // flag is updated only after that choice.
                line.Status = transaction.DisplayStatus ?? (line.Disconnected ? "N/A" : line.Status);
                line.Disconnected = transaction.EventType == EventType.Disconnected;
            }
            else
            {
                // A TUID seen before only adds to SyncedPrimary, and at most once per TUID. The
                // first sighting never counts it, even when SyncedPrimary is already set. The row
                // is redrawn only when that count changes.
                if (line.AlreadyHandledTUIDS.Contains(transaction.TUID))
                {
                    if (transaction.SyncedPrimary && !line.PrimarySyncedTUIDS.Contains(transaction.TUID))
                    {
                        line.SyncedPrimary++;
                        line.PrimarySyncedTUIDS.Add(transaction.TUID);
                        updateSummaryGridRow(line);
                    }
                    return;
                }
                // For example, three new TUIDs with bibs 5, 5 and 7 give Count 3 and Unique 2.
                line.LastRead = transaction.Time.ToString(TIME_FORMAT);
                line.Count++;
                if (!line.ReadBibs.Contains(transaction.BibTag))
                {
                    line.ReadBibs.Add(transaction.BibTag);
                    line.Unique++;
                }
                line.AlreadyHandledTUIDS.Add(transaction.TUID);
            }
            updateSummaryGridRow(line);
        }

        /// <summary>
        /// Only two source types get a timeout, 10 s and 60 s. Lines with a null timeout are
        /// skipped by the colour timer entirely.
        /// </summary>
        private TimeSpan? GetStatusTimeout(TransactionSourceType transactionSourceType)
        {
            switch (transactionSourceType)
            {
                case TransactionSourceType.Manual: return null;
                case TransactionSourceType.MiniTrack: return TimeSpan.FromSeconds(10);
                case TransactionSourceType.MyLaps: return null;
                case TransactionSourceType.Ubidium: return null;
                case TransactionSourceType.Emit: return TimeSpan.FromSeconds(60);
                default: return null;
            }
        }

        /// <summary>
        /// An update resets the background to white, so a device that reports again loses its
        /// timeout colour at once. Dark red text marks a disconnected device.
        /// </summary>
        private void updateSummaryGridRow(SummaryLine line)
        {
            DataGridViewRow row;
            if (!SummaryTableRows.TryGetValue(line.DeviceID, out row))
            {
                row = new DataGridViewRow();
                row.CreateCells(dtGridSummary);
                row.SetValues(new object[] { line.DeviceID, line.LastRead, line.Count, line.Unique, line.SyncedPrimary, line.LastActivity.ToString(TIME_FORMAT) + " " + line.Status });
                // The row's values are set before it is added on the UI thread. Later updates
                // change the stored row in place, also on the UI thread.
                doControlAction(() => dtGridSummary.Rows.Add(row));
                SummaryTableRows.AddOrUpdate(line.DeviceID, row, (k, v) => row);
                return;
            }
            doControlAction(() =>
            {
                row.SetValues(new object[] { line.DeviceID, line.LastRead, line.Count, line.Unique, line.SyncedPrimary, line.LastActivity.ToString(TIME_FORMAT) + " " + line.Status });
                row.DefaultCellStyle.BackColor = Color.White;
                row.DefaultCellStyle.ForeColor = line.Disconnected ? Color.DarkRed : Color.Black;
            });
        }


        private void dtGridManualTimes_SelectionChanged(object sender, EventArgs e)
        {
            enterEditModeOnCurrentCellInManualTimesGrid();
        }

        /// <summary>
        /// The handler runs 10 ms later on a worker thread, after Leave has returned, and pulls
        /// focus back into the manual grid's bib cell. The tab control and the other grids have
        /// TabStop false.
        /// </summary>
        private void dtGridManualTimes_Leave(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(10);
                doControlAction(() =>
                {
                    dtGridManualTimes.Select();
                    enterEditModeOnCurrentCellInManualTimesGrid();
                });
            });
        }

        /// <summary>
        /// Always leads to editing the bib column of the current row. Nothing is done if that cell
        /// is already being edited. BeginEdit(false) leaves the text unselected, unlike the true
        /// used by setFocusInNextCellWithoutBibFilledYet.
        /// </summary>
        private void enterEditModeOnCurrentCellInManualTimesGrid()
        {
            if (dtGridManualTimes.CurrentCell == null)
            {
                return;
            }
            if (dtGridManualTimes.CurrentCell.ColumnIndex == dtManualChipBibColumn.Index && dtGridManualTimes.EditingControl != null)
            {
                return;
            }
            var row = dtGridManualTimes.Rows[dtGridManualTimes.CurrentCell.RowIndex];
            // Mono raises SelectionChanged even when the current cell is set to itself.
            if (dtGridManualTimes.CurrentCell != row.Cells[dtManualChipBibColumn.Index])
                dtGridManualTimes.CurrentCell = row.Cells[dtManualChipBibColumn.Index];
            dtGridManualTimes.BeginEdit(false);
        }

        /// <summary>
        /// CheckOnClick has already toggled Checked when Click fires. The window's FormClosing
        /// handler also calls this with null arguments, so closing the window saves the hidden
        /// state too.
        /// </summary>
        private void showMyLapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.MyLapsX2Visible = showMyLapsToolStripMenuItem.Checked;
            Properties.Settings.Default.Save();
            showHideMyLapsX2();
        }

        /// <summary>
        /// The window is created on first show, and Pass is subscribed only then, so it is never
        /// subscribed twice.
        /// </summary>
        private void showHideMyLapsX2()
        {
            if (showMyLapsToolStripMenuItem.Checked)
            {
                if (myLapsX2Form == null)
                {
                    myLapsX2Form = new MyLapsX2Form();
                    myLapsX2Form.Pass += MyLapsX2Form_Pass;
                    myLapsX2Form.FormClosing += (s, e) =>
                    {
                        e.Cancel = true;
                        showMyLapsToolStripMenuItem.Checked = false;
                        showMyLapsToolStripMenuItem_Click(null, null);
                    };
                }
                myLapsX2Form.Visible = true;
                myLapsX2Form.BringToFront();
                return;
            }
            if (myLapsX2Form != null)
            {
                myLapsX2Form.Visible = false;
            }
        }

        private void MyLapsX2Form_Pass(object sender, TEventArgs<Transaction> e)
        {
            Recorder.AddTransaction(e.Data);
        }

        /// <summary>
        /// The window is created on the first call even when it is being hidden.
        /// </summary>
        private void ShowHideUbidiumForm(bool show)
        {
            if (ubidiumForm == null)
            {
                ubidiumForm = new UbidiumForm(Recorder.AddTransaction);
                ubidiumForm.FormClosing += (s, e) =>
                {
                    e.Cancel = true;
                    ubidiumToolStripMenuItem.Checked = false;
                    ShowHideUbidiumForm(false);
                };
            }
            if (show)
            {
                ubidiumForm.Visible = true;
                ubidiumForm.BringToFront();
                return;
            }
            ubidiumForm.Visible = false;
        }

        private void ubidiumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHideUbidiumForm(ubidiumToolStripMenuItem.Checked);
        }

        /// <summary>
        /// No null check is needed because the constructor always creates chronoTrackForm.
        /// </summary>
        private void ShowChronoTrackForm(bool show)
        {
            if (show)
            {
                chronoTrackForm.Visible = true;
                chronoTrackForm.BringToFront();
                return;
            }
            chronoTrackForm.Visible = false;
        }

        private void chronoTrackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowChronoTrackForm(chronoTrackToolStripMenuItem.Checked);
        }

        private void ShowEmitForm(bool show)
        {
            if (emitForm == null)
            {
                emitForm = new EmitForm(Recorder.AddTransaction);
                emitForm.FormClosing += (s, e) =>
                {
                    e.Cancel = true;
                    emitToolStripMenuItem.Checked = false;
                    ShowEmitForm(false);
                };
            }
            if (show)
            {
                emitForm.Visible = true;
                emitForm.BringToFront();
                return;
            }
            emitForm.Visible = false;
        }

        private void emitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowEmitForm(emitToolStripMenuItem.Checked);
        }

        private void statusTimer_Tick(object sender, EventArgs e)
        {
            updateSummaryGridColors();
        }

        /// <summary>
        /// Runs on the UI thread through the WinForms timer, so rows are changed without
        /// doControlAction.
        /// </summary>
        private void updateSummaryGridColors()
        {
            foreach (var sl in SummaryLines.Where(sl => sl.Value.StatusTimeout.HasValue))
            {
                if (SummaryTableRows.TryGetValue(sl.Key, out DataGridViewRow dg))
                {
                    // A disconnected device shows dark red on white however long it has been
                    // quiet.
                    if (sl.Value.Disconnected)
                    {
                        dg.DefaultCellStyle.BackColor = Color.White;
                        dg.DefaultCellStyle.ForeColor = Color.DarkRed;
                        continue;
                    }
                    // Larger multiples of the timeout are tested first, so the strongest colour
                    // wins. With a 60 s timeout, a device quiet for 70 s gets LightSalmon, 130 s
                    // gets DarkSalmon and 190 s gets OrangeRed. A device quiet for 60 s or less
                    // keeps its last colours.
                    var timeSinceLastActivity = DateTime.Now - sl.Value.LastActivity;
                    if (timeSinceLastActivity > TimeSpan.FromTicks(sl.Value.StatusTimeout.Value.Ticks * 3))
                    {
                        dg.DefaultCellStyle.BackColor = Color.OrangeRed;
                        dg.DefaultCellStyle.ForeColor = Color.White;
                        continue;
                    }
                    if (timeSinceLastActivity > TimeSpan.FromTicks(sl.Value.StatusTimeout.Value.Ticks * 2))
                    {
                        dg.DefaultCellStyle.BackColor = Color.DarkSalmon;
                        dg.DefaultCellStyle.ForeColor = Color.White;
                        continue;
                    }
                    if (timeSinceLastActivity > sl.Value.StatusTimeout)
                    {
                        dg.DefaultCellStyle.BackColor = Color.LightSalmon;
                        dg.DefaultCellStyle.ForeColor = Color.Black;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Reuses an open window; otherwise a new one is made. FormClosed clears the field, which
        /// also stops transactions being forwarded to it.
        /// </summary>
        private void chipCheckEmitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chipCheckForm = chipCheckForm ?? new ChipCheckForm();
            chipCheckForm.FormClosed += (s, a) =>
            {
                chipCheckForm = null;
                chipCheckEmitToolStripMenuItem.Checked = false;
            };
            chipCheckForm.Show();
        }

        /// <summary>
        /// Recorder.Start runs only with a non-empty device id; otherwise the user is told and the
        /// form closes.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            loadDeviceIdAndShowInForm((deviceID) =>
            {
                if (!string.IsNullOrEmpty(deviceID))
                {
                    Recorder.Start(deviceID);
                    return;
                }
                MessageBox.Show("DeviceID could not be set, if this it the first start on this computer it needs to be online. The application will now close.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            });
        }
        #region Designer
        /// <summary>
        /// Disposing components also disposes statusTimer, which was created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private TableLayoutPanel tableMain;
        private Panel pnlHeader;
        private Label lblMainClock;
        private TabControl tabControlSummaryList;
        private TabPage tabPageSummary;
        private TabPage tabPageList;
        private Label lblDeviceID;
        private Label lblLastRead;
        private DataGridView dtGridSummary;
        private DataGridView dtGridList;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Serial;
        private DataGridViewTextBoxColumn LastRead;
        private DataGridViewTextBoxColumn Count;
        private DataGridViewTextBoxColumn Unique;
        private DataGridViewTextBoxColumn SyncPrimary;
        private DataGridViewTextBoxColumn dtListDeviceColumn;
        private DataGridViewTextBoxColumn dtListChipColumn;
        private DataGridViewTextBoxColumn dtListTimeColumn;
        private DataGridViewTextBoxColumn dtListTypeColumn;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblconnectionstatus;
        private DataGridViewTextBoxColumn dtManualSequenceColumn;
        private DataGridViewTextBoxColumn dtManualChipBibColumn;
        private DataGridViewTextBoxColumn dtManualTimeColumn;
        private DataGridView dtGridManualTimes;
        private ToolStripMenuItem clocksToolStripMenuItem;
        private ToolStripMenuItem showMyLapsToolStripMenuItem;
        private ToolStripStatusLabel ubidiumStatusLbl;
        private ToolStripMenuItem ubidiumToolStripMenuItem;
        private ToolStripMenuItem chronoTrackToolStripMenuItem;
        private ToolStripMenuItem emitToolStripMenuItem;
        /// <summary>
        /// A WinForms timer with a 5000 ms interval that ticks on the UI thread. Only the
        /// constructor starts it.
        /// </summary>
        private System.Windows.Forms.Timer statusTimer;
        private ToolStripMenuItem chipCheckToolStripMenuItem;
        private ToolStripMenuItem chipCheckEmitToolStripMenuItem;
        private DataGridViewTextBoxColumn summaryDeviceID;
        private DataGridViewTextBoxColumn summaryLastRead;
        private DataGridViewTextBoxColumn summaryCount;
        private DataGridViewTextBoxColumn summaryUnique;
        private DataGridViewTextBoxColumn summarySyncPrimary;
        private DataGridViewTextBoxColumn Status;

        /// <summary>
        /// A one-column table holds a 50 px header, then the manual-times grid and the tab control
        /// sharing the remaining height half and half. The manual grid has TabIndex 0 and the other
        /// grids are read-only with TabStop false. KeyPreview is set so MainForm_KeyDown sees keys
        /// before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle listHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle listCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle manualHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle manualCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle manualRowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle chipBibCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new MenuStrip();
            this.menuToolStripMenuItem = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.clocksToolStripMenuItem = new ToolStripMenuItem();
            this.showMyLapsToolStripMenuItem = new ToolStripMenuItem();
            this.ubidiumToolStripMenuItem = new ToolStripMenuItem();
            this.chronoTrackToolStripMenuItem = new ToolStripMenuItem();
            this.emitToolStripMenuItem = new ToolStripMenuItem();
            this.chipCheckToolStripMenuItem = new ToolStripMenuItem();
            this.chipCheckEmitToolStripMenuItem = new ToolStripMenuItem();
            this.tableMain = new TableLayoutPanel();
            this.pnlHeader = new Panel();
            this.lblDeviceID = new Label();
            this.lblLastRead = new Label();
            this.lblMainClock = new Label();
            this.tabControlSummaryList = new TabControl();
            this.tabPageSummary = new TabPage();
            this.dtGridSummary = new DataGridView();
            this.summaryDeviceID = new DataGridViewTextBoxColumn();
            this.summaryLastRead = new DataGridViewTextBoxColumn();
            this.summaryCount = new DataGridViewTextBoxColumn();
            this.summaryUnique = new DataGridViewTextBoxColumn();
            this.summarySyncPrimary = new DataGridViewTextBoxColumn();
            this.Status = new DataGridViewTextBoxColumn();
            this.tabPageList = new TabPage();
            this.dtGridList = new DataGridView();
            this.dtListDeviceColumn = new DataGridViewTextBoxColumn();
            this.dtListChipColumn = new DataGridViewTextBoxColumn();
            this.dtListTimeColumn = new DataGridViewTextBoxColumn();
            this.dtListTypeColumn = new DataGridViewTextBoxColumn();
            this.dtGridManualTimes = new DataGridView();
            this.dtManualSequenceColumn = new DataGridViewTextBoxColumn();
            this.dtManualChipBibColumn = new DataGridViewTextBoxColumn();
            this.dtManualTimeColumn = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.Serial = new DataGridViewTextBoxColumn();
            this.LastRead = new DataGridViewTextBoxColumn();
            this.Count = new DataGridViewTextBoxColumn();
            this.Unique = new DataGridViewTextBoxColumn();
            this.SyncPrimary = new DataGridViewTextBoxColumn();
            this.statusStrip1 = new StatusStrip();
            this.lblconnectionstatus = new ToolStripStatusLabel();
            this.ubidiumStatusLbl = new ToolStripStatusLabel();
            this.statusTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.tableMain.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.tabControlSummaryList.SuspendLayout();
            this.tabPageSummary.SuspendLayout();
            ((ISupportInitialize)(this.dtGridSummary)).BeginInit();
            this.tabPageList.SuspendLayout();
            ((ISupportInitialize)(this.dtGridList)).BeginInit();
            ((ISupportInitialize)(this.dtGridManualTimes)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuToolStripMenuItem,
            this.clocksToolStripMenuItem,
            this.chipCheckToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1195, 29);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuToolStripMenuItem
            // 
            this.menuToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.settingsToolStripMenuItem});
            this.menuToolStripMenuItem.Font = new Font("Segoe UI", 12F);
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            this.menuToolStripMenuItem.Size = new Size(62, 25);
            this.menuToolStripMenuItem.Text = "Menu";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new Size(136, 26);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // clocksToolStripMenuItem
            // 
            this.clocksToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.showMyLapsToolStripMenuItem,
            this.ubidiumToolStripMenuItem,
            this.chronoTrackToolStripMenuItem,
            this.emitToolStripMenuItem});
            this.clocksToolStripMenuItem.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.clocksToolStripMenuItem.Name = "clocksToolStripMenuItem";
            this.clocksToolStripMenuItem.Size = new Size(67, 25);
            this.clocksToolStripMenuItem.Text = "Clocks";
            // 
            // showMyLapsToolStripMenuItem
            // 
            this.showMyLapsToolStripMenuItem.CheckOnClick = true;
            this.showMyLapsToolStripMenuItem.Name = "showMyLapsToolStripMenuItem";
            this.showMyLapsToolStripMenuItem.Size = new Size(168, 26);
            this.showMyLapsToolStripMenuItem.Text = "Mylaps";
            this.showMyLapsToolStripMenuItem.Click += new EventHandler(this.showMyLapsToolStripMenuItem_Click);
            // 
            // ubidiumToolStripMenuItem
            // 
            this.ubidiumToolStripMenuItem.CheckOnClick = true;
            this.ubidiumToolStripMenuItem.Name = "ubidiumToolStripMenuItem";
            this.ubidiumToolStripMenuItem.Size = new Size(168, 26);
            this.ubidiumToolStripMenuItem.Text = "Ubidium";
            this.ubidiumToolStripMenuItem.Click += new EventHandler(this.ubidiumToolStripMenuItem_Click);
            // 
            // chronoTrackToolStripMenuItem
            // 
            this.chronoTrackToolStripMenuItem.CheckOnClick = true;
            this.chronoTrackToolStripMenuItem.Name = "chronoTrackToolStripMenuItem";
            this.chronoTrackToolStripMenuItem.Size = new Size(168, 26);
            this.chronoTrackToolStripMenuItem.Text = "ChronoTrack";
            this.chronoTrackToolStripMenuItem.Click += new EventHandler(this.chronoTrackToolStripMenuItem_Click);
            // 
            // emitToolStripMenuItem
            // 
            this.emitToolStripMenuItem.CheckOnClick = true;
            this.emitToolStripMenuItem.Name = "emitToolStripMenuItem";
            this.emitToolStripMenuItem.Size = new Size(168, 26);
            this.emitToolStripMenuItem.Text = "Emit";
            this.emitToolStripMenuItem.Click += new EventHandler(this.emitToolStripMenuItem_Click);
            // 
            // chipCheckToolStripMenuItem
            // 
            this.chipCheckToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.chipCheckEmitToolStripMenuItem});
            this.chipCheckToolStripMenuItem.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.chipCheckToolStripMenuItem.Name = "chipCheckToolStripMenuItem";
            this.chipCheckToolStripMenuItem.Size = new Size(93, 25);
            this.chipCheckToolStripMenuItem.Text = "Chipcheck";
            // 
            // chipCheckEmitToolStripMenuItem
            // 
            this.chipCheckEmitToolStripMenuItem.CheckOnClick = true;
            this.chipCheckEmitToolStripMenuItem.Name = "chipCheckEmitToolStripMenuItem";
            this.chipCheckEmitToolStripMenuItem.Size = new Size(111, 26);
            this.chipCheckEmitToolStripMenuItem.Text = "Emit";
            this.chipCheckEmitToolStripMenuItem.Click += new EventHandler(this.chipCheckEmitToolStripMenuItem_Click);
            // 
            // tableMain
            // 
            this.tableMain.ColumnCount = 1;
            this.tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableMain.Controls.Add(this.pnlHeader, 0, 0);
            this.tableMain.Controls.Add(this.tabControlSummaryList, 0, 2);
            this.tableMain.Controls.Add(this.dtGridManualTimes, 0, 1);
            this.tableMain.Dock = DockStyle.Fill;
            this.tableMain.Location = new Point(0, 29);
            this.tableMain.Name = "tableMain";
            this.tableMain.Padding = new Padding(0, 0, 0, 22);
            this.tableMain.RowCount = 3;
            this.tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            this.tableMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableMain.Size = new Size(1195, 525);
            this.tableMain.TabIndex = 1;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblDeviceID);
            this.pnlHeader.Controls.Add(this.lblLastRead);
            this.pnlHeader.Controls.Add(this.lblMainClock);
            this.pnlHeader.Dock = DockStyle.Fill;
            this.pnlHeader.Location = new Point(3, 3);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(1189, 44);
            this.pnlHeader.TabIndex = 10;
            // 
            // lblDeviceID
            // 
            this.lblDeviceID.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblDeviceID.AutoSize = true;
            this.lblDeviceID.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            this.lblDeviceID.Location = new Point(840, 12);
            this.lblDeviceID.Name = "lblDeviceID";
            this.lblDeviceID.Size = new Size(95, 25);
            this.lblDeviceID.TabIndex = 2;
            this.lblDeviceID.Text = "DeviceID:";
            // 
            // lblLastRead
            // 
            this.lblLastRead.AutoSize = true;
            this.lblLastRead.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            this.lblLastRead.Location = new Point(124, 12);
            this.lblLastRead.Name = "lblLastRead";
            this.lblLastRead.Size = new Size(52, 25);
            this.lblLastRead.TabIndex = 1;
            this.lblLastRead.Text = "Last:";
            // 
            // lblMainClock
            // 
            this.lblMainClock.AutoSize = true;
            this.lblMainClock.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            this.lblMainClock.Location = new Point(17, 12);
            this.lblMainClock.Name = "lblMainClock";
            this.lblMainClock.Size = new Size(88, 25);
            this.lblMainClock.TabIndex = 0;
            this.lblMainClock.Text = "00:00:00";
            // 
            // tabControlSummaryList
            // 
            this.tabControlSummaryList.Controls.Add(this.tabPageSummary);
            this.tabControlSummaryList.Controls.Add(this.tabPageList);
            this.tabControlSummaryList.Dock = DockStyle.Fill;
            this.tabControlSummaryList.Font = new Font("Segoe UI", 14.25F);
            this.tabControlSummaryList.Location = new Point(0, 276);
            this.tabControlSummaryList.Margin = new Padding(0);
            this.tabControlSummaryList.Name = "tabControlSummaryList";
            this.tabControlSummaryList.SelectedIndex = 0;
            this.tabControlSummaryList.Size = new Size(1195, 227);
            this.tabControlSummaryList.TabIndex = 2;
            this.tabControlSummaryList.TabStop = false;
            // 
            // tabPageSummary
            // 
            this.tabPageSummary.Controls.Add(this.dtGridSummary);
            this.tabPageSummary.Location = new Point(4, 34);
            this.tabPageSummary.Name = "tabPageSummary";
            this.tabPageSummary.Padding = new Padding(3);
            this.tabPageSummary.Size = new Size(1187, 189);
            this.tabPageSummary.TabIndex = 0;
            this.tabPageSummary.Text = "Summary";
            this.tabPageSummary.UseVisualStyleBackColor = true;
            // 
            // dtGridSummary
            // 
            this.dtGridSummary.AllowUserToAddRows = false;
            this.dtGridSummary.AllowUserToDeleteRows = false;
            this.dtGridSummary.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dtGridSummary.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtGridSummary.Columns.AddRange(new DataGridViewColumn[] {
            this.summaryDeviceID,
            this.summaryLastRead,
            this.summaryCount,
            this.summaryUnique,
            this.summarySyncPrimary,
            this.Status});
            this.dtGridSummary.Dock = DockStyle.Fill;
            this.dtGridSummary.Location = new Point(3, 3);
            this.dtGridSummary.Name = "dtGridSummary";
            this.dtGridSummary.ReadOnly = true;
            this.dtGridSummary.RowHeadersVisible = false;
            this.dtGridSummary.RowTemplate.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 14.25F);
            this.dtGridSummary.RowTemplate.Height = 30;
            this.dtGridSummary.Size = new Size(1181, 183);
            this.dtGridSummary.TabIndex = 100;
            this.dtGridSummary.TabStop = false;
            // 
            // summaryDeviceID
            // 
            this.summaryDeviceID.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.summaryDeviceID.FillWeight = 101.104965F;
            this.summaryDeviceID.Frozen = true;
            this.summaryDeviceID.HeaderText = "DeviceID";
            this.summaryDeviceID.MinimumWidth = 200;
            this.summaryDeviceID.Name = "summaryDeviceID";
            this.summaryDeviceID.ReadOnly = true;
            this.summaryDeviceID.Width = 200;
            // 
            // summaryLastRead
            // 
            this.summaryLastRead.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.summaryLastRead.FillWeight = 283.2554F;
            this.summaryLastRead.Frozen = true;
            this.summaryLastRead.HeaderText = "Last read";
            this.summaryLastRead.MinimumWidth = 120;
            this.summaryLastRead.Name = "summaryLastRead";
            this.summaryLastRead.ReadOnly = true;
            this.summaryLastRead.Width = 120;
            // 
            // summaryCount
            // 
            this.summaryCount.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.summaryCount.FillWeight = 7.3317676F;
            this.summaryCount.Frozen = true;
            this.summaryCount.HeaderText = "Count";
            this.summaryCount.MinimumWidth = 100;
            this.summaryCount.Name = "summaryCount";
            this.summaryCount.ReadOnly = true;
            // 
            // summaryUnique
            // 
            this.summaryUnique.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.summaryUnique.FillWeight = 7.3317676F;
            this.summaryUnique.Frozen = true;
            this.summaryUnique.HeaderText = "Unique";
            this.summaryUnique.MinimumWidth = 100;
            this.summaryUnique.Name = "summaryUnique";
            this.summaryUnique.ReadOnly = true;
            // 
            // summarySyncPrimary
            // 
            this.summarySyncPrimary.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.summarySyncPrimary.FillWeight = 7.3317676F;
            this.summarySyncPrimary.Frozen = true;
            this.summarySyncPrimary.HeaderText = "Synced";
            this.summarySyncPrimary.MinimumWidth = 100;
            this.summarySyncPrimary.Name = "summarySyncPrimary";
            this.summarySyncPrimary.ReadOnly = true;
            // 
            // Status
            // 
            this.Status.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Status.FillWeight = 151.65744F;
            this.Status.HeaderText = "Status";
            this.Status.MinimumWidth = 300;
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            // 
            // tabPageList
            // 
            this.tabPageList.Controls.Add(this.dtGridList);
            this.tabPageList.Location = new Point(4, 34);
            this.tabPageList.Name = "tabPageList";
            this.tabPageList.Padding = new Padding(3);
            this.tabPageList.Size = new Size(1187, 189);
            this.tabPageList.TabIndex = 1;
            this.tabPageList.Text = "List";
            this.tabPageList.UseVisualStyleBackColor = true;
            // 
            // dtGridList
            // 
            this.dtGridList.AllowUserToAddRows = false;
            this.dtGridList.AllowUserToDeleteRows = false;
            this.dtGridList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            listHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            listHeaderStyle.BackColor = SystemColors.Control;
            listHeaderStyle.Font = new Font("Segoe UI", 14F);
            listHeaderStyle.ForeColor = SystemColors.WindowText;
            listHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            listHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            listHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dtGridList.ColumnHeadersDefaultCellStyle = listHeaderStyle;
            this.dtGridList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtGridList.Columns.AddRange(new DataGridViewColumn[] {
            this.dtListDeviceColumn,
            this.dtListChipColumn,
            this.dtListTimeColumn,
            this.dtListTypeColumn});
            listCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            listCellStyle.BackColor = SystemColors.Window;
            listCellStyle.Font = new Font("Segoe UI", 9F);
            listCellStyle.ForeColor = SystemColors.ControlText;
            listCellStyle.SelectionBackColor = SystemColors.Highlight;
            listCellStyle.SelectionForeColor = SystemColors.HighlightText;
            listCellStyle.WrapMode = DataGridViewTriState.False;
            this.dtGridList.DefaultCellStyle = listCellStyle;
            this.dtGridList.Dock = DockStyle.Fill;
            this.dtGridList.ImeMode = ImeMode.Off;
            this.dtGridList.Location = new Point(3, 3);
            this.dtGridList.Name = "dtGridList";
            this.dtGridList.ReadOnly = true;
            this.dtGridList.RowHeadersVisible = false;
            this.dtGridList.ShowEditingIcon = false;
            this.dtGridList.Size = new Size(1181, 183);
            this.dtGridList.TabIndex = 100;
            this.dtGridList.TabStop = false;
            // 
            // dtListDeviceColumn
            // 
            this.dtListDeviceColumn.HeaderText = "DeviceID";
            this.dtListDeviceColumn.Name = "dtListDeviceColumn";
            this.dtListDeviceColumn.ReadOnly = true;
            this.dtListDeviceColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtListChipColumn
            // 
            this.dtListChipColumn.HeaderText = "Chip/Bib";
            this.dtListChipColumn.Name = "dtListChipColumn";
            this.dtListChipColumn.ReadOnly = true;
            this.dtListChipColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtListTimeColumn
            // 
            this.dtListTimeColumn.HeaderText = "Time";
            this.dtListTimeColumn.Name = "dtListTimeColumn";
            this.dtListTimeColumn.ReadOnly = true;
            this.dtListTimeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtListTypeColumn
            // 
            this.dtListTypeColumn.HeaderText = "Type";
            this.dtListTypeColumn.Name = "dtListTypeColumn";
            this.dtListTypeColumn.ReadOnly = true;
            this.dtListTypeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtGridManualTimes
            // 
            this.dtGridManualTimes.AllowUserToAddRows = false;
            this.dtGridManualTimes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            manualHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            manualHeaderStyle.BackColor = SystemColors.Control;
            manualHeaderStyle.Font = new Font("Segoe UI", 14.25F);
            manualHeaderStyle.ForeColor = SystemColors.WindowText;
            manualHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            manualHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            manualHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dtGridManualTimes.ColumnHeadersDefaultCellStyle = manualHeaderStyle;
            this.dtGridManualTimes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtGridManualTimes.Columns.AddRange(new DataGridViewColumn[] {
            this.dtManualSequenceColumn,
            this.dtManualChipBibColumn,
            this.dtManualTimeColumn});
            manualCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            manualCellStyle.BackColor = SystemColors.Window;
            manualCellStyle.Font = new Font("Segoe UI", 9F);
            manualCellStyle.ForeColor = SystemColors.ControlText;
            manualCellStyle.SelectionBackColor = SystemColors.Highlight;
            manualCellStyle.SelectionForeColor = SystemColors.HighlightText;
            manualCellStyle.WrapMode = DataGridViewTriState.False;
            this.dtGridManualTimes.DefaultCellStyle = manualCellStyle;
            this.dtGridManualTimes.Dock = DockStyle.Fill;
            this.dtGridManualTimes.Location = new Point(7, 53);
            this.dtGridManualTimes.Margin = new Padding(7, 3, 7, 3);
            this.dtGridManualTimes.MultiSelect = false;
            this.dtGridManualTimes.Name = "dtGridManualTimes";
            manualRowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            manualRowHeaderStyle.BackColor = SystemColors.Control;
            manualRowHeaderStyle.Font = new Font("Segoe UI", 14.25F);
            manualRowHeaderStyle.ForeColor = SystemColors.WindowText;
            manualRowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            manualRowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            manualRowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dtGridManualTimes.RowHeadersDefaultCellStyle = manualRowHeaderStyle;
            this.dtGridManualTimes.RowHeadersVisible = false;
            this.dtGridManualTimes.RowTemplate.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 14.25F);
            this.dtGridManualTimes.RowTemplate.Height = 30;
            this.dtGridManualTimes.Size = new Size(1181, 220);
            this.dtGridManualTimes.StandardTab = true;
            this.dtGridManualTimes.TabIndex = 0;
            this.dtGridManualTimes.CellEndEdit += new DataGridViewCellEventHandler(this.dtGridManualTimes_CellEndEdit);
            this.dtGridManualTimes.SelectionChanged += new EventHandler(this.dtGridManualTimes_SelectionChanged);
            this.dtGridManualTimes.Leave += new EventHandler(this.dtGridManualTimes_Leave);
            // 
            // dtManualSequenceColumn
            // 
            this.dtManualSequenceColumn.HeaderText = "Sequence #";
            this.dtManualSequenceColumn.Name = "dtManualSequenceColumn";
            this.dtManualSequenceColumn.ReadOnly = true;
            this.dtManualSequenceColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtManualChipBibColumn
            // 
            chipBibCellStyle.Font = new Font("Microsoft Sans Serif", 14.25F);
            this.dtManualChipBibColumn.DefaultCellStyle = chipBibCellStyle;
            this.dtManualChipBibColumn.HeaderText = "Chip/Bib";
            this.dtManualChipBibColumn.Name = "dtManualChipBibColumn";
            this.dtManualChipBibColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dtManualTimeColumn
            // 
            this.dtManualTimeColumn.HeaderText = "Time";
            this.dtManualTimeColumn.Name = "dtManualTimeColumn";
            this.dtManualTimeColumn.ReadOnly = true;
            this.dtManualTimeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "DeviceID";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // Serial
            // 
            this.Serial.HeaderText = "Serial";
            this.Serial.Name = "Serial";
            this.Serial.ReadOnly = true;
            // 
            // LastRead
            // 
            this.LastRead.HeaderText = "Last read";
            this.LastRead.Name = "LastRead";
            this.LastRead.ReadOnly = true;
            // 
            // Count
            // 
            this.Count.HeaderText = "Count";
            this.Count.Name = "Count";
            this.Count.ReadOnly = true;
            // 
            // Unique
            // 
            this.Unique.HeaderText = "Unique";
            this.Unique.Name = "Unique";
            this.Unique.ReadOnly = true;
            // 
            // SyncPrimary
            // 
            this.SyncPrimary.HeaderText = "Sync primary";
            this.SyncPrimary.Name = "SyncPrimary";
            this.SyncPrimary.ReadOnly = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.lblconnectionstatus,
            this.ubidiumStatusLbl});
            this.statusStrip1.Location = new Point(0, 528);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(1195, 26);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblconnectionstatus
            // 
            this.lblconnectionstatus.Font = new Font("Segoe UI", 12F);
            this.lblconnectionstatus.Name = "lblconnectionstatus";
            this.lblconnectionstatus.Size = new Size(89, 21);
            this.lblconnectionstatus.Text = "Connecting";
            // 
            // ubidiumStatusLbl
            // 
            this.ubidiumStatusLbl.Name = "ubidiumStatusLbl";
            this.ubidiumStatusLbl.Size = new Size(0, 21);
            // 
            // statusTimer
            // 
            this.statusTimer.Interval = 5000;
            this.statusTimer.Tick += new EventHandler(this.statusTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1195, 554);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tableMain);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Zorvex Time Recorder";
            this.Load += new EventHandler(this.MainForm_Load);
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tableMain.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.tabControlSummaryList.ResumeLayout(false);
            this.tabPageSummary.ResumeLayout(false);
            ((ISupportInitialize)(this.dtGridSummary)).EndInit();
            this.tabPageList.ResumeLayout(false);
            ((ISupportInitialize)(this.dtGridList)).EndInit();
            ((ISupportInitialize)(this.dtGridManualTimes)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
