/*
 * Checks that MyLapsX2Form turns a passing from an X2 server into a Transaction. The test listens
 * on loopback and tells the form's MyLapsControl controller to connect. It then writes one loop
 * line and one passing line, and pumps the message loop until the form's Pass event delivers the
 * transaction or 5 s pass.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using TimeRecorder.Classes;
using TimeRecorder.Controls;
using TimeRecorder.MyLaps;

namespace TimeRecorder.Tests
{
    public class MyLapsTests
    {
        /// <summary>
        /// The test plays the X2 server: the form connects to it through its control's controller,
        /// and the loop and the passing it writes show in the control and come out as a Transaction.
        /// </summary>
        [Fact]
        public void PassingFromX2ServerBecomesTransaction()
        {
            TestEnvironment.Prepare();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var form = new MyLapsX2Form())
            {
                Transaction transaction = null;
                form.Pass += (s, e) => transaction = e.Data;
                // The form is shown before connecting, so it exists as a window while the loop
                // below pumps its messages.
                form.Show();
                var control = form.Controls.OfType<MyLapsControl>().Single();
                try
                {
                    control.Controller.Connect("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                    var accept = listener.AcceptTcpClientAsync();
                    Assert.True(accept.Wait(5000));
                    using (var server = accept.Result)
                    {
                        // Lines end in a bare newline. LOOP names loop 3, and PASSING gives loop
                        // 3, the id 4711 and a time ending in Z.
                        var line = Encoding.UTF8.GetBytes("LOOP 3 Finish line\nPASSING 3 4711 2026-03-05T12:30:00.123Z\n");
                        server.GetStream().Write(line, 0, line.Length);
                        var deadline = DateTime.Now.AddSeconds(5);
                        while (transaction == null && DateTime.Now < deadline)
                        {
                            // Pumps the message loop so work the form queues for its UI thread can
                            // run and raise Pass.
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(10);
                        }
                    }
                }
                finally
                {
                    // This sits in finally so the controller disconnects and the listener stops
                    // even when the accept times out.
                    control.Controller.Disconnect();
                    listener.Stop();
                }

                Assert.NotNull(transaction);
                // The loop number is joined to the device id with an underscore.
                Assert.Equal("1A2B_3", transaction.DeviceID);
                Assert.Equal("4711", transaction.BibTag);
                Assert.Equal(new DateTime(2026, 3, 5, 12, 30, 0, 123, DateTimeKind.Utc), transaction.Time);
                // The Z suffix must keep the time in UTC rather than converting it to local time.
                Assert.Equal(DateTimeKind.Utc, transaction.Time.Kind);
                // The loop list shows each loop as its number, a colon and its name.
                Assert.Equal(new object[] { "3: Finish line" }, ((ListBox)control.Controls["loopsLst"]).Items.Cast<object>());
            }
        }
    }
}
