/*
 * Shows one box as a row with its address and live status, and owns the UbidiumHandler connected
 * to it. Initialize must run first, since the remove button closes that handler before raising
 * removeBtnClicked for the owner.
 */
using System.Net;
using TimeRecorder.Classes;

namespace TimeRecorder.Ubidium.Form
{
    public partial class UbidiumActiveBoxLine : UserControl
    {
        private UbidiumHandler handler;
        private bool isClosing = false;
        public event EventHandler removeBtnClicked;

        public UbidiumActiveBoxLine()
        {
            InitializeComponent();
        }

        public IPAddress IpAddress { get; private set; }

        public void Initialize(IPAddress ip, Action<Transaction> newTransaction)
        {
            IpAddress = ip;
            ipLbl.Text = ip.ToString();

            statusLbl.Text = "Connecting...";
            handler = new UbidiumHandler(ip.ToString(), (status) =>
            {
                // The handler reports status from background tasks, so updates are marshalled onto
                // the UI thread before the label is touched.
                if (statusLbl.InvokeRequired)
                {
                    statusLbl.Invoke(() =>
                    {
                        statusLbl.Text = status;
                    });
                }
                else
                {
                    statusLbl.Text = status;
                }
            }, newTransaction);
        }

        private async void removeBtn_Click(object sender, EventArgs e)
        {
            if (isClosing)
            {
                return;
            }

            // Set before the await, so clicks during the shutdown return early.
            isClosing = true;
            await Task.Factory.StartNew(() => { return handler.Close(); }).Unwrap();
            removeBtnClicked?.Invoke(sender, e);
        }
    }
}
