using TimeRecorder.Classes;
using TimeRecorder.MyLaps;

namespace TimeRecorder.Controls
{
    /// <summary>
    /// Connects the Controller to the server typed by the user (kept in the settings) and shows the
    /// connection state, the loops and the latest passings. Pass is raised on the UI thread.
    /// </summary>
    public partial class MyLapsControl : UserControl
    {
        private const int MAX_PASSINGS_SHOWN = 100;

        private MyLapsX2Controller controller;

        public event EventHandler<TEventArgs<MyLapsX2Pass>> Pass;

        public MyLapsControl()
        {
            InitializeComponent();
        }

        public MyLapsX2Controller Controller
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
                controller.StateChanged += (s, e) => onUiThread(showState);
                controller.Loop += (s, e) => onUiThread(() => loopsLst.Items.Add(e.Data.ID + ": " + e.Data.Name));
                controller.Pass += Controller_Pass;
            }
        }

        private void MyLapsControl_Load(object sender, EventArgs e)
        {
            serverTxt.Text = Properties.Settings.Default.MyLapsX2Server;
            showState();
        }

        private void connectBtn_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.MyLapsX2Server = serverTxt.Text.Trim();
            Properties.Settings.Default.Save();
            loopsLst.Items.Clear();
            controller.Connect(Properties.Settings.Default.MyLapsX2Server);
        }

        private void disconnectBtn_Click(object sender, EventArgs e)
        {
            controller.Disconnect();
        }

        private void Controller_Pass(object sender, TEventArgs<MyLapsX2Pass> e)
        {
            onUiThread(() =>
            {
                passesLst.Items.Insert(0, e.Data.TimeUTC.ToLocalTime().ToString("HH:mm:ss.fff") + "  loop " + e.Data.LoopID + "  tag " + e.Data.Tag);
                if (passesLst.Items.Count > MAX_PASSINGS_SHOWN)
                {
                    passesLst.Items.RemoveAt(MAX_PASSINGS_SHOWN);
                }
                Pass?.Invoke(this, e);
            });
        }

        private void showState()
        {
            statusLbl.Text = controller.Status;
            serverTxt.Enabled = controller.Disconnected;
            connectBtn.Enabled = controller.Disconnected;
            disconnectBtn.Enabled = !controller.Disconnected;
        }

        /// <summary>
        /// The controller's events come on the SDK's thread; they are queued to the UI thread in
        /// the order they came.
        /// </summary>
        private void onUiThread(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
