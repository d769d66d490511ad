using Common.Timing.Emit;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TimeRecorder.Emit
{
    /// <summary>
    /// One Emit unit in EmitForm. The port box takes a serial port name or "host:port"; a text
    /// with a colon selects TCP. The callbacks may block, so they run on worker tasks and the
    /// labels are updated through doControlAction.
    /// </summary>
    public partial class EmitBox : UserControl
    {
        private readonly EmitSettings settings;
        private readonly Func<EmitMessage> test;
        private readonly Action<CancellationToken, Action<EmitMessage>> startReading;
        private readonly Action setTime;
        private readonly Action<int> setCode;
        private readonly Action getStatus;
        private readonly Action newRace;
        private readonly Action spool;
        private CancellationTokenSource cancellation;

        public EmitBox(EmitSettings settings, Func<EmitMessage> test, Action<CancellationToken, Action<EmitMessage>> startReading,
            Action setTime, Action<int> setCode, Action getStatus, Action newRace, Action spool)
        {
            InitializeComponent();
            this.settings = settings;
            this.test = test;
            this.startReading = startReading;
            this.setTime = setTime;
            this.setCode = setCode;
            this.getStatus = getStatus;
            this.newRace = newRace;
            this.spool = spool;

            this.cbPort.Items.AddRange(SerialPort.GetPortNames());
            this.cbSpeed.SelectedItem = "9600";
        }

        /// <summary>
        /// Cancels reading. The box shows "Stopped" when the reading task reports its end.
        /// </summary>
        public void Stop()
        {
            this.cancellation?.Cancel();
        }

        /// <summary>
        /// Fills the settings from the port box. Returns false, and says so, if it is empty.
        /// </summary>
        private bool applySettings()
        {
            var port = this.cbPort.Text.Trim();
            if (port.Length == 0)
            {
                this.lblMessage.Text = "Pick a serial port or type host:port";
                return false;
            }
            if (port.Contains(":"))
            {
                this.settings.SerialPort = null;
                this.settings.TcpAddress = port;
            }
            else
            {
                this.settings.SerialPort = port;
                this.settings.Speed = int.Parse((string)this.cbSpeed.SelectedItem);
            }
            return true;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            this.lblMessage.Text = "Testing...";
            run(() =>
            {
                var message = this.test();
                showMessage(message == null ? "Nothing answered" : describe(message));
            });
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            this.cancellation = new CancellationTokenSource();
            var token = this.cancellation.Token;
            setReading(true);
            run(() => this.startReading(token, messageReceived));
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        private void btnSetTime_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            run(this.setTime);
        }

        private void btnSetCode_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            if (!int.TryParse(this.txtCode.Text, out var code))
            {
                this.lblMessage.Text = "The code must be a number";
                return;
            }
            run(() => this.setCode(code));
        }

        private void btnStatus_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            run(this.getStatus);
        }

        private void btnNewRace_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            run(this.newRace);
        }

        private void btnSpool_Click(object sender, EventArgs e)
        {
            if (!applySettings())
            {
                return;
            }
            run(this.spool);
        }

        /// <summary>
        /// Called on the reading task for each message; null means reading has stopped.
        /// </summary>
        private void messageReceived(EmitMessage message)
        {
            if (message == null)
            {
                doControlAction(() => setReading(false));
                return;
            }
            showMessage(describe(message));
        }

        private static string describe(EmitMessage message)
        {
            var time = message.Time.ToString("HH:mm:ss.fff");
            switch (message.MessageType)
            {
                case EmitMessage.EmitMessageType.Status:
                    return $"{message.SerialNumber} {time}: {message.StatusString}";
                case EmitMessage.EmitMessageType.Disconnected:
                    return $"{message.SerialNumber} {time}: disconnected, {message.Error}";
                case EmitMessage.EmitMessageType.Tag:
                    return $"{message.SerialNumber} {time}: chip {message.ChipId}, code {message.Code}";
                case EmitMessage.EmitMessageType.Shooting:
                    return $"{message.SerialNumber} {time}: chip {message.ChipId}, lane {message.Lane}, misses {message.Misses}";
                case EmitMessage.EmitMessageType.GPIO:
                    return $"{message.SerialNumber} {time}: port {message.Port} {(message.High ? "high" : "low")}";
                default:
                    return $"ERROR: {message.Error ?? message.StatusString}";
            }
        }

        private void setReading(bool reading)
        {
            this.lblState.Text = reading ? "Reading" : "Stopped";
            this.cbPort.Enabled = !reading;
            this.cbSpeed.Enabled = !reading;
            this.btnTest.Enabled = !reading;
            this.btnStart.Enabled = !reading;
            this.btnStop.Enabled = reading;
        }

        /// <summary>
        /// Runs a callback on a worker task; an exception it throws is shown as the message.
        /// </summary>
        private void run(Action action)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    showMessage("ERROR: " + ex.Message);
                }
            });
        }

        private void showMessage(string text)
        {
            doControlAction(() => { this.lblMessage.Text = text; });
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting for it, so a reading thread never
        /// blocks on a UI thread that has stopped. Does nothing once the box is disposed (Clear
        /// disposes it while reading may still report).
        /// </summary>
        private void doControlAction(Action action)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                try
                {
                    this.BeginInvoke(action);
                }
                catch
                {
                    // Disposed while invoking
                }
            }
            else
            {
                action();
            }
        }
    }
}
