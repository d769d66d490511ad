/*
 * Drives the Emit reader end to end. A loopback TcpListener plays the unit, and
 * EmitController.StartReading connects to it. Each parsed EmitMessage goes both to the local
 * callback and to the constructor's callback, which turns it into a Transaction through
 * Util.Instance.EmitMessageToTransaction. Other tests feed single lines straight to that
 * conversion, check when the /SC clock command is sent, reconnect after the unit drops the link,
 * press the form's Status button and reject bad addresses. Each test gets a fresh folder from
 * TestEnvironment.Prepare, which Dispose removes.
 */
using Common.Timing.Emit;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TimeRecorder.Classes;
using TimeRecorder.Emit;

namespace TimeRecorder.Tests
{
    /// <summary>
    /// Lines are in the format written at the top of stubs/Library/EmitMessage.cs.
    /// </summary>
    public class EmitTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so every test runs in its own prepared
        /// folder.
        /// </summary>
        private readonly string folder = TestEnvironment.Prepare();

        public void Dispose()
        {
            // The delete is recursive, so whatever the tests wrote there goes too.
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public async Task ReadsPassingsAndStatusFromTcpUnit()
        {
            // Concurrent queues are used because the callbacks may run off the test thread while
            // the test reads the queues.
            var transactions = new ConcurrentQueue<Transaction>();
            var local = new ConcurrentQueue<EmitMessage>();
            // Only messages that convert to a transaction are queued here; the local queue gets
            // every message, including the final null.
            var controller = new EmitController(message =>
            {
                var transaction = Util.Instance.EmitMessageToTransaction(message);
                if (transaction != null)
                {
                    transactions.Enqueue(transaction);
                }
            });
            // Port 0 lets the system pick a free port, and the controller's address is built from
            // the port it chose.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new EmitSettings { TcpAddress = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}" };
            var cancellation = new CancellationTokenSource();

            // Reading starts before the accept, so the controller's connect finds the listener
            // waiting. The returned task ends only after cancellation.
            var reading = controller.StartReading(cancellation.Token, settings, message => local.Enqueue(message));
            using (var unit = await listener.AcceptTcpClientAsync())
            {
                // Mono accepts it non-blocking: ReadLine would throw before /SC arrives, not wait.
                unit.Client.Blocking = true;
                var stream = unit.GetStream();
                // The second passing is split over two writes, so the reader must keep the tail.
                foreach (var part in new[] { "\u0002ST;1001;10:00:00.000;ECU;5;0\r\n\u0002TG;1001;10:00:01.250;111;5\r\n\u0002TG;1001;10:00", ":02.500;222;5\r\n" })
                {
                    // Each line starts with the STX control character and ends with CRLF.
                    var bytes = Encoding.ASCII.GetBytes(part);
                    stream.Write(bytes, 0, bytes.Length);
                    // The pause after each write lets the reader receive the parts as separate
                    // reads.
                    await Task.Delay(50);
                }
                // An ECU gets its clock set when it is first seen.
                stream.ReadTimeout = 5000;
                // This reads the clock command the controller sends once it has seen the ECU
                // status line.
                var command = new StreamReader(stream, Encoding.ASCII).ReadLine();
                Assert.Matches(@"^/SC\d\d:\d\d:\d\d$", command);

                // Waits at most 100 × 50 ms = 5 s for the three messages and stops early once they
                // are all in.
                for (int i = 0; i < 100 && local.Count < 3; i++)
                {
                    await Task.Delay(50);
                }
                cancellation.Cancel();
                // WhenAny returns the reading task only if it ends within 5 s of cancellation;
                // otherwise the delay wins and the assertion fails.
                Assert.Same(reading, await Task.WhenAny(reading, Task.Delay(5000)));
            }
            listener.Stop();

            // The trailing null is the message the reader hands over when it stops. The status and
            // the two tags arrive in the order they were written.
            Assert.Equal(new EmitMessage.EmitMessageType?[] { EmitMessage.EmitMessageType.Status, EmitMessage.EmitMessageType.Tag, EmitMessage.EmitMessageType.Tag, null },
                local.Select(m => m?.MessageType).ToArray());
            // The status line becomes an MK transaction and each tag a TIM transaction; bib tags
            // come from the tags' fourth field.
            Assert.Equal(new[] { TransType.MK, TransType.TIM, TransType.TIM }, transactions.Select(t => t.TransType).ToArray());
            Assert.Equal(new[] { null, "111", "222" }, transactions.Select(t => t.BibTag).ToArray());
            Assert.All(transactions, t => Assert.Equal("1A2B-1001", t.DeviceID));
            // 10:00:02.500 is right only if the reader joined the split halves ending "10:00" and
            // starting ":02.500" into one line.
            Assert.Equal(new TimeSpan(0, 10, 0, 2, 500), transactions.Last().Time.TimeOfDay);
        }

        [Theory]
        [InlineData("\u0002ST;1001;10:00:00.000;ECU;5;2", TransType.MK, EventType.Status, null, "ECU code 5, 2 stored, clock 10:00:00.000", "ECU C5")]
        [InlineData("\u0002DC;1001;10:00:00.000;antenna lost", TransType.MK, EventType.Disconnected, null, "antenna lost", "antenna lost")]
        [InlineData("\u0002TG;1001;10:00:00.000;111;7", TransType.TIM, EventType.Active, "111", "FRITEKST:C7", null)]
        [InlineData("\u0002SH;1001;10:00:00.000;111;2;1", TransType.SHO, EventType.Shooting, "111", "2:1", null)]
        [InlineData("\u0002IO;1001;10:00:00.000;3;1", TransType.TIM, EventType.Gpio, null, "ANTENNAID:3", null)]
        public void ParsedLineBecomesTransaction(string line, TransType transType, EventType eventType, string bibTag, string textContent, string displayStatus)
        {
            // Each case runs one line through EmitMessage's parser and then the conversion. For
            // example, a TG code of 7 must come out as "FRITEKST:C7", and the IO line's fourth
            // field must become the antenna id.
            var transaction = Util.Instance.EmitMessageToTransaction(new EmitMessage(line));

            Assert.Equal(transType, transaction.TransType);
            Assert.Equal(eventType, transaction.EventType);
            Assert.Equal(bibTag, transaction.BibTag);
            Assert.Equal(textContent, transaction.TextContent);
            Assert.Equal(displayStatus, transaction.DisplayStatus);
            Assert.Equal("1A2B-1001", transaction.DeviceID);
            Assert.Equal(TransactionSourceType.Emit, transaction.TransactionSourceType);
            // Every line carries 10:00:00.000, which the conversion places on today's date.
            Assert.Equal(DateTime.Today.AddHours(10), transaction.Time);
        }

        [Theory]
        [InlineData("\u0002IO;1001;10:00:00.000;3;0")]
        [InlineData("\u0002TG;1001;10:00;111;7")]
        public void GpioLowAndUnreadableLinesGiveNoTransaction(string line)
        {
            // An IO line with a last field of 0, and a TG line whose time lacks seconds, both give
            // null rather than a transaction.
            Assert.Null(Util.Instance.EmitMessageToTransaction(new EmitMessage(line)));
        }

        [Fact]
        public void SetTimeLateInASecondSendsTheNextSecondAtOnce()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new EmitSettings { TcpAddress = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}" };
            var now = DateTime.Now;
            // Busy-waits until the clock is 960–990 ms into a second, the window in which SetTime
            // is expected to send the next whole second.
            while (now.Millisecond < 960 || now.Millisecond > 990)
            {
                now = DateTime.Now;
            }

            // SetTime opens its own connection from the settings; no reading loop is running.
            new EmitController(message => { }).SetTime(settings);

            using (var unit = listener.AcceptTcpClient())
            {
                unit.Client.Blocking = true;
                unit.GetStream().ReadTimeout = 5000;
                // With now at, say, 10:00:04.970, the expected command is /SC10:00:05.
                Assert.Equal("/SC" + now.AddSeconds(1).ToString("HH:mm:ss"), new StreamReader(unit.GetStream(), Encoding.ASCII).ReadLine());
            }
            listener.Stop();
        }

        [Fact]
        public void CommandAfterTheUnitDroppedTheConnectionConnectsAgain()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new EmitSettings { TcpAddress = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}" };
            var controller = new EmitController(message => { });
            // The first command opens a connection, which the listener accepts and closes at once.
            controller.GetStatus(settings);
            listener.AcceptTcpClient().Close();

            // Sending on the dropped connection fails at the latest on the second try.
            for (int i = 0; i < 5 && !listener.Pending(); i++)
            {
                try
                {
                    // An IOException from sending on the dead socket is swallowed. A later call
                    // must open a new connection, which then shows as Pending on the listener.
                    controller.GetStatus(settings);
                }
                catch (IOException)
                {
                }
                // There are up to 5 tries, 100 ms apart.
                Thread.Sleep(100);
            }

            Assert.True(listener.Pending());
            listener.Stop();
        }

        [Fact]
        public void StatusClickedFirstReachesTheUnitOfThePortBox()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var form = new EmitForm(transaction => { }))
            {
                // Handlers are called by reflection with a null sender and EventArgs.Empty. Adding
                // puts exactly one EmitBox into the layout panel.
                invoke(form, "btnAdd_Click");
                var box = ((TableLayoutPanel)field(form, "tableLayoutPanel1")).Controls.OfType<EmitBox>().Single();
                ((ComboBox)field(box, "cbPort")).Text = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";

                // Status is the box's first command, so it must itself open the connection to the
                // address typed into cbPort.
                invoke(box, "btnStatus_Click");

                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(5000));
                using (var unit = accept.Result)
                {
                    unit.Client.Blocking = true;
                    unit.GetStream().ReadTimeout = 5000;
                    // /ID is the line the status button sends.
                    Assert.Equal("/ID", new StreamReader(unit.GetStream(), Encoding.ASCII).ReadLine());
                }
            }
            listener.Stop();
        }

        [Theory]
        [InlineData("127.0.0.1", "Address must be in form host:port")]
        [InlineData("127.0.0.1:x", "Port must be an integer")]
        public async Task BadTcpAddressIsRejected(string address, string error)
        {
            var local = new ConcurrentQueue<EmitMessage>();
            var controller = new EmitController(message => { });

            // With a bad address StartReading ends without connecting, so awaiting it completes
            // even though nothing is cancelled.
            await controller.StartReading(CancellationToken.None, new EmitSettings { TcpAddress = address }, message => local.Enqueue(message));

            // Exactly two messages are expected: an ERROR carrying the reason, then the closing
            // null.
            Assert.Equal(2, local.Count);
            Assert.Equal(EmitMessage.EmitMessageType.ERROR, local.First().MessageType);
            Assert.Equal(error, local.First().Error);
            Assert.Null(local.Last());
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw.
        /// </summary>
        private static object field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Calls a private instance event handler as a click would, with a null sender and
        /// EventArgs.Empty.
        /// </summary>
        private static void invoke(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
    }
}
