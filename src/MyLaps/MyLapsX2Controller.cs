/*
 * Hosts an X2 timing view in a form and turns its passes into Transactions. MyLapsX2Controller
 * wraps the SDK's X2Connection and copies each SDK loop and passing into a MyLapsX2Loop or
 * MyLapsX2Pass before raising its own event. The form builds a new controller, gives it to a
 * MyLapsControl, and subscribes to the control's Pass event only when the control loads. Each
 * MyLapsX2Pass then goes through Util.Instance.MyLapsX2ToTransaction and is raised again as the
 * form's Pass. Status combines the SDK state with the server string that Connect stores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TimeRecorder.Classes;
using TimeRecorder.Controls;
using log4net;
using MyLaps.X2.Sdk;
using System.Reflection;

namespace TimeRecorder.MyLaps
{
    public class MyLapsX2Form : Form
    {
        private System.ComponentModel.IContainer components;
        private MyLapsControl myLapsControl1;

        /// <summary>
        /// Raised with one converted Transaction for each pass the hosted control reports.
        /// </summary>
        public event EventHandler<TEventArgs<Transaction>>? Pass;

        public MyLapsX2Form()
        {
            InitializeComponent();
        }

        private void myLapsControl1_Load(object sender, EventArgs e)
        {
            // The subscription is made at Load, not in the constructor, so passes the control
            // raises before it loads are not forwarded.
            myLapsControl1.Pass += MyLapsControl1_Pass;
        }

        private void MyLapsControl1_Pass(object sender, TEventArgs<MyLapsX2Pass> e)
        {
            Pass?.Invoke(this, new TEventArgs<Transaction>(Util.Instance.MyLapsX2ToTransaction(e.Data)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            MyLapsX2Controller myLapsX2Controller1 = new MyLapsX2Controller();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyLapsX2Form));
            myLapsControl1 = new MyLapsControl();
            SuspendLayout();
            // 
            // myLapsControl1
            // 
            myLapsControl1.Controller = myLapsX2Controller1;
            myLapsControl1.Dock = DockStyle.Fill;
            myLapsControl1.Location = new Point(0, 0);
            myLapsControl1.Name = "myLapsControl1";
            myLapsControl1.Size = new Size(800, 450);
            myLapsControl1.TabIndex = 0;
            myLapsControl1.Load += myLapsControl1_Load;
            // 
            // MyLapsX2Form
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(myLapsControl1);
            Name = "MyLapsX2Form";
            Text = "MyLapsX2Form";
            ResumeLayout(false);
        }
    }

    public class MyLapsX2Loop
    {
        public uint ID { get; internal set; }
        public string Name { get; internal set; }
    }

    public class MyLapsX2Pass
    {
        public uint LoopID { get; internal set; }
        public DateTime TimeUTC { get; internal set; }
        public uint Tag { get; internal set; }
    }

    /// <summary>
    /// Connects to an X2 server through the X2 SDK and passes on its loops and passings. The events
    /// are raised on the SDK's thread, except StateChanged from Connect and Disconnect.
    /// </summary>
    public class MyLapsX2Controller
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly X2Connection connection = new X2Connection();
        private string server;

        public event EventHandler StateChanged;
        public event EventHandler<TEventArgs<MyLapsX2Loop>> Loop;
        public event EventHandler<TEventArgs<MyLapsX2Pass>> Pass;

        public MyLapsX2Controller()
        {
            connection.StateChanged += Connection_StateChanged;
            // Copies the SDK's loop id and name into a new MyLapsX2Loop for each loop received.
            connection.LoopReceived += (s, e) => Loop?.Invoke(this, new TEventArgs<MyLapsX2Loop>(new MyLapsX2Loop { ID = e.Id, Name = e.Name }));
            // The transponder number becomes Tag, and the SDK's UTC time is kept as TimeUTC.
            connection.PassingReceived += (s, e) => Pass?.Invoke(this, new TEventArgs<MyLapsX2Pass>(new MyLapsX2Pass { LoopID = e.LoopId, TimeUTC = e.TimeUtc, Tag = e.Transponder }));
        }

        public bool Disconnected => connection.State == X2ConnectionState.Disconnected;

        /// <summary>
        /// The connection state as shown to the user.
        /// </summary>
        public string Status
        {
            get
            {
                switch (connection.State)
                {
                    case X2ConnectionState.Connecting: return "Connecting to " + server + "...";
                    case X2ConnectionState.Connected: return "Connected to " + server;
                    // The error text is added only when the SDK reports one, as in "Disconnected:
                    // " followed by the error.
                    default: return connection.Error == null ? "Disconnected" : "Disconnected: " + connection.Error;
                }
            }
        }

        /// <param name="server">"host:port"</param>
        public void Connect(string server)
        {
            // The server is stored before connecting so that Status can name it once the state
            // changes.
            this.server = server;
            connection.Connect(server);
        }

        public void Disconnect()
        {
            connection.Disconnect();
        }

        private void Connection_StateChanged(object sender, EventArgs e)
        {
            // Status is read when the event arrives, so the log shows the state at that moment.
            logger.Info("MYLAPS X2: " + Status);
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
