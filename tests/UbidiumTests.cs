/*
 * Tests Util.Instance.UbidiumPassToTransaction with passings that have been through the protobuf
 * wire format. It also checks UbidiumHandler's status reports against a refused port and against a
 * listener that never answers. Response fills in the transponder id and UTC time shared by all
 * passing cases. The handler starts work from its constructor and reports progress as strings
 * through its first callback. Close returns a task that ends once that work has stopped.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using PelvaNor.Ubidium;
using TimeRecorder.Classes;
using TimeRecorder.Ubidium;

namespace TimeRecorder.Tests
{
    public class UbidiumTests : IDisposable
    {
        /// <summary>
        /// Kind is Utc, so equality also checks that the converted time stays UTC.
        /// </summary>
        private static readonly DateTime PassingTime = new DateTime(2024, 5, 1, 10, 15, 30, 250, DateTimeKind.Utc);

        private readonly string folder = TestEnvironment.Prepare();

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        private static PassingResponse Response(Passing passing)
        {
            passing.Transponder = new Transponder { Id = "ABC123" };
            passing.Time = new Time { Utc = Timestamp.FromDateTime(PassingTime) };
            // Through the wire format, as the box's messages arrive.
            return PassingResponse.Parser.ParseFrom(new PassingResponse { Passing = passing }.ToByteArray());
        }

        [Fact]
        public void ActivePassingBecomesTimingTransaction()
        {
            // The box name t-5001 comes out upper-cased behind the device prefix, as 1A2B-T-5001.
            var transaction = Util.Instance.UbidiumPassToTransaction(Response(new Passing { Id = 7, Active = new Passing.Types.ActiveData { LoopId = 2 } }), "t-5001");

            Assert.Equal("1A2B-T-5001", transaction.DeviceID);
            Assert.Equal("ABC123", transaction.BibTag);
            Assert.Equal(EventType.Active, transaction.EventType);
            Assert.Equal(TransType.TIM, transaction.TransType);
            Assert.Equal(TransactionSourceType.Ubidium, transaction.TransactionSourceType);
            Assert.Equal("UTC:1", transaction.TextContent);
            Assert.Equal(PassingTime, transaction.Time);
            Assert.Equal(DateTimeKind.Utc, transaction.Time.Kind);
            // Two conversions of separate passings must get different TUIDs.
            Assert.NotEqual(transaction.TUID, Util.Instance.UbidiumPassToTransaction(Response(new Passing { Active = new Passing.Types.ActiveData() }), "t-5001").TUID);
        }

        [Theory]
        [InlineData("passive", EventType.Passive, "ABC123")]
        [InlineData("marker", EventType.Gpio, "0")]
        public void PassiveAndMarkerPassings(string kind, EventType eventType, string bib)
        {
            // A passive passing keeps the transponder id as its bib. A marker passing becomes a
            // GPIO event with bib 0.
            var passing = kind == "passive" ? new Passing { Passive = new Passing.Types.PassiveData() } : new Passing { Marker = new Passing.Types.MarkerData { Channel = 1 } };

            var transaction = Util.Instance.UbidiumPassToTransaction(Response(passing), "t-5001");

            Assert.Equal(eventType, transaction.EventType);
            Assert.Equal(bib, transaction.BibTag);
            Assert.Equal(PassingTime, transaction.Time);
            Assert.Equal(DateTimeKind.Utc, transaction.Time.Kind);
        }

        [Fact]
        public async Task UnreachableBoxReportsCouldNotConnect()
        {
            var statuses = new ConcurrentQueue<string>();
            // Nothing listens on loopback port 1, so the connection is refused.
            var handler = new UbidiumHandler("127.0.0.1:1", statuses.Enqueue, transaction => { });

            // Polls at most 150 × 100 ms = 15 s for the failure status.
            for (var i = 0; i < 150 && !statuses.Any(s => s.StartsWith("Could not connect to 127.0.0.1:1.")); i++)
            {
                await Task.Delay(100);
            }

            Assert.Equal("Connecting... ", statuses.First());
            // The failure status names the address and announces the 10-second retry.
            Assert.Contains(statuses, s => s.StartsWith("Could not connect to 127.0.0.1:1.") && s.EndsWith("Attempting to reconnect in 10 seconds..."));
            // Close waits for the pending reconnect delay (10 seconds) to end.
            var closing = handler.Close();
            Assert.Same(closing, await Task.WhenAny(closing, Task.Delay(TimeSpan.FromSeconds(15))));
        }

        [Fact]
        public async Task BoxClosedWhileConnectingStaysClosed()
        {
            // This box takes the connection but never answers, so the handler keeps connecting.
            var box = new TcpListener(IPAddress.Loopback, 0);
            box.Start();
            var statuses = new ConcurrentQueue<string>();
            // Connecting begins in the constructor; there is no separate start call.
            var handler = new UbidiumHandler($"127.0.0.1:{((IPEndPoint)box.LocalEndpoint).Port}", statuses.Enqueue, transaction => { });
            // Waits at most 5 s until the handler's connection reaches the listener.
            for (var i = 0; i < 100 && !box.Pending(); i++)
            {
                await Task.Delay(50);
            }

            await handler.Close();
            // The pause gives a handler that did not really stop time to report more statuses
            // before they are checked.
            await Task.Delay(1000);
            box.Stop();

            // Only these two statuses may appear: no failure and no reconnect message after Close.
            Assert.Equal(new[] { "Connecting... ", "Disconnecting... " }, statuses);
        }
    }
}
