using System;
using System.Drawing;
using System.Windows.Forms;
using TimeRecorder.Classes;
using TimeRecorder.Controls;

namespace TimeRecorder.MyLaps
{
    public class MyLapsX2Form : Form
    {
        private System.ComponentModel.IContainer components;
        private MyLapsControl myLapsControl1;

        public event EventHandler<TEventArgs<Transaction>>? Pass;

        public MyLapsX2Form()
        {
            InitializeComponent();
        }

        private void myLapsControl1_Load(object sender, EventArgs e)
        {
            // Subscribing here rather than in the constructor means passes are forwarded only
            // after the control has loaded; if Load fired again, a second handler would forward
            // each pass twice.
            myLapsControl1.Pass += MyLapsControl1_Pass;
        }

        private void MyLapsControl1_Pass(object sender, TEventArgs<MyLapsX2Pass> e)
        {
            // Each decoder pass is converted to a Transaction; with no listeners attached, the
            // pass is dropped.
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
}
