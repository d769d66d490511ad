/*
 * Checks that MiniTrack datagrams sent to UDPListener become tag, GPIO and status transactions
 * named after the controller serial from the file cache. It also checks that JsonDateTimeParser
 * keeps milliseconds and how gator numbers map to antenna IDs. The datagram test uses a real
 * socket: it writes the cache, points the controllers service at a closed port, initializes the
 * registry and waits until the listener's port is bound. It then sends four lines and takes the
 * resulting transactions, in order, from a blocking queue.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using TimeRecorder.ChronoTrack;
using TimeRecorder.Classes;

namespace TimeRecorder.Tests
{
    /// <summary>
    /// The MiniTrack datagrams go to the address UDPListener binds, an Ethernet interface's IPv4
    /// address, so the tests run inside a network namespace with a veth pair (see README).
    /// </summary>
    public class ChronoTrackTests : IDisposable
    {
        private const string MAC = "00:11:22:33:44:55";
        /// <summary>
        /// The folder from TestEnvironment.Prepare receives the controllers cache and is deleted
        /// with its contents after each test.
        /// </summary>
        private readonly string folder = TestEnvironment.Prepare();

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void MiniTrackDatagramsBecomeTransactions()
        {
            // The controllers service is down (nothing listens on the port), so the serial comes
            // from the file cache.
            File.WriteAllText(Path.Combine(this.folder, "controllersConcurrent"), "{\"" + MAC + "\":{\"Serial\":\"CT777\",\"MacAddress\":\"" + MAC + "\"}}");
            // Binding port 0 gets a free port from the system. Stopping the listener at once
            // leaves nothing on that port, so requests to the controllers URL are refused.
            var unused = new TcpListener(IPAddress.Loopback, 0);
            unused.Start();
            Properties.Settings.Default.ChronoTrackControllersUrl = $"http://127.0.0.1:{((IPEndPoint)unused.LocalEndpoint).Port}/GetChronoTrackControllers";
            unused.Stop();
            // Initialize comes after the URL is set and the cache is written, so it finds the
            // service down and takes CT777 from the cache.
            ChronoTrackControllerRegistry.Instance.Initialize();

            var received = new BlockingCollection<Transaction>();
            var listener = new UDPListener();
            // The event is raised off the test thread. BlockingCollection hands each transaction
            // over, and each TryTake below waits up to 5 s.
            listener.MinitrackUDPReceived += (sender, e) => received.Add(e.Data);
            try
            {
                // Takes the first IPv4 address of any Ethernet interface, the veth end in the
                // namespace; First throws when there is none.
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    .SelectMany(ni => ni.GetIPProperties().UnicastAddresses)
                    .First(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork).Address;
                var bound = new IPEndPoint(address, 10006);
                var deadline = DateTime.Now.AddSeconds(5);
                // Datagrams sent before the socket is bound would be lost, so the test polls the
                // active UDP listeners every 50 ms for up to 5 s. If that time runs out it sends
                // anyway, and the TryTake assertions then fail.
                while (!IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Contains(bound) && DateTime.Now < deadline)
                {
                    System.Threading.Thread.Sleep(50);
                }

                using (var sender = new UdpClient(AddressFamily.InterNetwork))
                {
                    // The malformed read (tag not a number) goes before the status, so had it made
                    // a transaction, that would come third.
                    foreach (var line in new[]
                    {
                        "P,1234,0,8," + MAC + ",0,1700000000.25,0,0,0\n",
                        "K,0,0,2," + MAC + ",0,1700000001,0,0,0\n",
                        "P,12ab,0,8," + MAC + ",0,1700000002,0,0,0\n",
                        "STS:1.3.0:OK:9:0:0:1:2394:0:0:0:0:0:n/a::us::n/a:n/a\n",
                    })
                    {
                        var bytes = Encoding.UTF8.GetBytes(line);
                        sender.Send(bytes, bytes.Length, bound);
                    }
                }

                Assert.True(received.TryTake(out var tag, 5000));
                // The P line's gator 8 gives antenna 1, and tag 1234 becomes the bib.
                Assert.Equal(("1A2B-CT777", EventType.Tag, TransType.TIM, "1234", 1), (tag.DeviceID, tag.EventType, tag.TransType, tag.BibTag, tag.AntennaID));
                // 1700000000.25 is read as seconds since the Unix epoch, with .25 becoming 250 ms.
                Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, 250, DateTimeKind.Utc), tag.Time);

                Assert.True(received.TryTake(out var gpio, 5000));
                // The K line's gator 2 gives antenna 3, matching the mapping tested below.
                Assert.Equal(("1A2B-CT777", EventType.Gpio, "K", 3), (gpio.DeviceID, gpio.EventType, gpio.TransactionPrefix, gpio.AntennaID));

                Assert.True(received.TryTake(out var status, 5000));
                Assert.Equal(("1A2B-CT777", EventType.Status, TransType.MK), (status.DeviceID, status.EventType, status.TransType));
                Assert.Equal("MessageType:RdrAntCnt#MessageBody:9", status.TextContent);
                Assert.Equal("Antennas: ❶○○❹", status.DisplayStatus);
            }
            finally
            {
                // Stop runs in finally, so the port is released even when an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void ControllerTimesKeepTheirMillisecondsThroughJson()
        {
            var options = new JsonSerializerOptions { Converters = { new JsonDateTimeParser() } };
            // The 123 ms is what the round trip through the converter must keep.
            var lastSeen = new DateTime(2026, 3, 5, 12, 0, 0, 123);

            Assert.Equal(lastSeen, JsonSerializer.Deserialize<DateTime>(JsonSerializer.Serialize(lastSeen, options), options));
        }

        /// <summary>
        /// Single-bit gator numbers 8, 4, 2 and 1 give antennas 1 to 4, while 3 gives 5 and 12
        /// stays 12.
        /// </summary>
        [Theory]
        [InlineData(8, 1)]
        [InlineData(4, 2)]
        [InlineData(2, 3)]
        [InlineData(1, 4)]
        [InlineData(3, 5)]
        [InlineData(12, 12)]
        public void GatorNumberMapsToAntenna(int gatorNumber, int antennaId)
        {
            // Only GatorNumber varies; the other fields just make a complete tag event.
            var transaction = Util.Instance.MinitrackTimedEventToTransaction(new MiniTrackTimedEvent
            {
                Type = EventType.Tag,
                Tag = 1,
                GatorNumber = gatorNumber,
                MacAddress = MAC,
                IpAddress = "192.0.2.1",
                Time = DateTime.UtcNow,
            });

            Assert.Equal(antennaId, transaction.AntennaID);
        }
    }
}
