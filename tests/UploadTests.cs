/*
 * Covers start-up registration and upload against loopback servers played by one TcpListener per
 * test. serveOnce speaks the stream manager protocol line by line, and answerHttpOnce answers the
 * device registration request. StreamManagerConnection takes transactions through AddTransaction,
 * raises Uploaded for each one the server acks, and raises ConnectionChanged when the link drops.
 * Further tests cover DeviceIDHelper's id file, FileDAO's journal replay, the TUID counter kept by
 * SequenceDAO and the MainForm summary grid. The listener starts in the constructor and stops in
 * Dispose, which also ends any accept still waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TimeRecorder.Classes;
using TimeRecorder.Properties;

namespace TimeRecorder.Tests
{
    /// <summary>
    /// Start-up registration and upload: stream manager connection, device id, journal, TUID
    /// counter and the summary. A TcpListener on loopback plays the servers.
    /// </summary>
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// Sent as the authentication seed, which the client must hash together with its password.
        /// </summary>
        private const string Seed = "0123456789abcdef0123456789abcdef01234567";
        /// <summary>
        /// Upper bound for every wait here, so a broken exchange fails the test instead of hanging
        /// it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        private readonly string folder = TestEnvironment.Prepare();
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public UploadTests()
        {
            listener.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        [Fact]
        public void Upload_SendsRawTransAndMiniTrackLines_AndStopsAfterDisconnect()
        {
            var time = new DateTime(2026, 3, 5, 12, 0, 0, 123);
            var raw = transaction("A1B2C3", "12", 42, time);
            var mini = transaction("A1B2C3-MT1001", "44", 43, time);
            mini.TransactionSourceType = TransactionSourceType.MiniTrack;
            mini.AntennaID = 2;
            var disconnect = disconnected("A1B2C3", 44, time);
            // Three transaction lines are served. RAW_TRANS lines are acked with their second
            // ;-separated field, the UUID; the mini track line, which starts CT01_33~, is acked
            // with 1.
            var server = serveOnce(false, 3, line => line.StartsWith("CT01_33~") ? "ackreceive~1" : "ackreceive~" + line.Split(';')[1]);

            var uploaded = new BlockingCollection<Transaction>();
            // Transactions can be added before the link is up. They are sent only after
            // authorization and the stream setting ack, because the server reads no transaction
            // lines before those.
            var connection = new StreamManagerConnection("127.0.0.1", Port);
            connection.Uploaded += (s, e) => uploaded.Add(e.Data);
            connection.AddTransaction(raw);
            connection.AddTransaction(mini);
            connection.AddTransaction(disconnect);

            Assert.True(server.Wait(Timeout));
            // Uploaded is raised once per ack, in the order the transactions were added.
            Assert.Equal(new[] { raw, mini, disconnect }, take(uploaded, 3));
            // The first line is the client's banner: a name, a four-part version and the protocol
            // CTP01.
            Assert.Matches(@"^Contoso Time Recorder~\d+(\.\d+){3}~CTP01$", server.Result[0]);
            // Authorization sends the id and the lower-case SHA-1 hex of the seed followed by the
            // password. Times go out as day.month.year with milliseconds, and the disconnect's
            // null bib is written as 0.
            Assert.Equal(new[]
            {
                "authorize~<stream-manager-id>~" + sha1Hex(Seed + "<stream-manager-password>"),
                "SET_STREAM_SETTING~ACK_RECEIVED~1",
                $"RAW_TRANS~A1B2C3;{raw.UUID};42;05.03.2026 12:00:00.123;12;TIM;",
                "CT01_33~1~MINIA1B2C3-MT1001~44~05.03.2026 12:00:00.123~1~A1B2C3-MT1001~2",
                $"RAW_TRANS~A1B2C3;{disconnect.UUID};44;05.03.2026 12:00:00.123;0;MK;Disconnect",
            }, server.Result.Skip(1));
        }

        [Theory]
        [InlineData(true)] // authorization refused
        [InlineData(false)] // closed before the stream setting is acked
        public void Upload_RefusedAuthorizationOrClosed_DropsConnectionWithoutUploading(bool refuse)
        {
            // With refuse set, the server answers error~authorize and closes. Otherwise it reads
            // the stream setting line and closes without acking it.
            var server = serveOnce(refuse, 0, null, ackSetting: false);
            var dropped = new ManualResetEventSlim();
            var uploaded = 0;
            var connection = new StreamManagerConnection("127.0.0.1", Port);
            connection.ConnectionChanged += (s, e) =>
            {
                if (!e.Data)
                {
                    dropped.Set();
                }
            };
            connection.Uploaded += (s, e) => uploaded++;
            connection.AddTransaction(transaction("A1B2C3", "12", 42, DateTime.Now));

            Assert.True(server.Wait(Timeout));
            // ConnectionChanged(false) must fire in both cases, and nothing may be reported as
            // uploaded.
            Assert.True(dropped.Wait(Timeout));
            Assert.Equal(0, uploaded);
            // The connection would retry in 5-9 s; end its loop instead.
            typeof(StreamManagerConnection).GetField("stopping", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, true);
        }

        [Fact]
        public void Upload_ErrorAck_CountsAsUploadedAndKeepsConnection()
        {
            var rejected = transaction("A1B2C3", "12", 42, DateTime.Now);
            var disconnect = disconnected("A1B2C3", 43, DateTime.Now);
            // Both lines must come on the one connection served.
            var server = serveOnce(false, 2, line => line.Contains(rejected.UUID.ToString()) ? "ackreceive~error:unknown device" : "ackreceive~" + disconnect.UUID);
            var uploaded = new BlockingCollection<Transaction>();
            var connection = new StreamManagerConnection("127.0.0.1", Port);
            connection.Uploaded += (s, e) => uploaded.Add(e.Data);
            // The first line gets an error ack. It still raises Uploaded, and the second line must
            // follow on the same connection.
            connection.AddTransaction(rejected);
            connection.AddTransaction(disconnect);

            Assert.True(server.Wait(Timeout));
            Assert.Equal(new[] { rejected, disconnect }, take(uploaded, 2));
        }

        [Theory]
        [InlineData("A1B2C3", "A1B2C3")] // a hex id in the file is used as it is
        [InlineData("not-hex", "C0FFEE")] // anything else is replaced by a registered one
        public async Task DeviceId_ComesFromFileOrRegistration(string inFile, string expected)
        {
            // The answer runs in the background because GetDeviceId makes the request only when
            // the file's id is not hex. With A1B2C3 nobody connects, and the accept ends when
            // Dispose stops the listener.
            _ = Task.Run(() => answerHttpOnce("[{\"deviceid\":\"C0FFEE\",\"devicedescription\":\"test\",\"tuidcounter\":0}]"));
            Settings.Default.RegisterDeviceUrl = $"http://127.0.0.1:{Port}/Registerdevice";
            var file = Path.Combine(folder, "deviceid");
            // The trailing CRLF shows the id is read trimmed; afterwards the file must hold
            // exactly the one id line.
            File.WriteAllText(file, inFile + "\r\n");
            // DeviceIDHelper is a singleton, so the folder is set on the shared instance.
            DeviceIDHelper.Instance.FolderPath = folder;

            Assert.Equal(expected, await DeviceIDHelper.Instance.GetDeviceId());
            Assert.Equal(new[] { expected }, File.ReadAllLines(file));
        }

        [Fact]
        public void Journal_ReplaysOnlyTransactionsNotAcked()
        {
            var acked = transaction("A1B2C3", "12", 42, DateTime.Now);
            var open = transaction("A1B2C3", "7", 43, DateTime.Now);
            // The lines FileDAO's writer appends: each transaction, then the UUID of each acked one.
            // (The writer's own loop is not started here: its thread can keep Mono from exiting.)
            File.WriteAllLines(Path.Combine(folder, "transactions.data"), new[]
            {
                JsonSerializer.Serialize(acked),
                JsonSerializer.Serialize(open),
                JsonSerializer.Serialize(acked.UUID),
            });

            // Load replays the journal and drops every transaction whose UUID was appended after
            // it.
            Assert.Equal(new[] { open.UUID }, FileDAO.Instance.Load().Select(t => t.UUID));
        }

        [Fact]
        public void Sequence_TuidCounterCarriesOverRestart()
        {
            // The fresh folder has no sequence file: the counter starts at 1 and is raised before use.
            Util.Instance.DeviceID = "A1B2C3";
            // The device id's hex value fills the bits from 40 up: 0xA1B2C3 << 40, plus counter 2,
            // the first value after raising from 1.
            Assert.Equal((0xA1B2C3UL << 40) + 2, Util.Instance.GetMKConnectTransaction().TUID);

            // Clearing the counter and re-reading the sequence file acts as a restart. The next
            // TUID is 3 only if the stored value survived; a counter left at 0 would give 1.
            Util.Instance.TUIDCounter = 0;
            SequenceDAO.Instance.Initialize();
            Assert.Equal((0xA1B2C3UL << 40) + 3, Util.Instance.GetMKConnectTransaction().TUID);
        }

        [Fact]
        public void Summary_CountsReadsUniqueBibsAndSynced()
        {
            Settings.Default.UDPEnabled = false;
            using (var form = new MainForm(new Recorder()))
            {
                var reads = new[] { "12", "12", "7" }.Select((bib, i) => transaction("A1B2C3", bib, 100UL + (ulong)i, DateTime.Now)).ToList();
                foreach (var read in reads)
                {
                    // Each read is counted as it would be on arrival.
                    invoke(form, "updateSummaryLine", read);
                }
                // Recorder sets SyncedPrimary on the same transaction before raising Uploaded.
                reads[0].SyncedPrimary = true;
                invoke(form, "Recorder_Uploaded", null, new TEventArgs<Transaction>(reads[0]));

                var grid = (DataGridView)typeof(MainForm).GetField("dtGridSummary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var cells = grid.Rows[0].Cells;
                // Column 0 is the device, followed by reads 3, unique bibs 2 (12 and 7) and synced
                // 1; column 1 is not checked.
                Assert.Equal(new object[] { "A1B2C3", 3, 2, 1 }, new[] { cells[0].Value, cells[2].Value, cells[3].Value, cells[4].Value });
            }
        }

        /// <summary>
        /// Builds a manual TIM tag transaction with a fresh UUID; tests change fields for other
        /// kinds.
        /// </summary>
        private static Transaction transaction(string deviceId, string bib, ulong tuid, DateTime time)
        {
            return new Transaction
            {
                DeviceID = deviceId,
                UUID = Guid.NewGuid(),
                TUID = tuid,
                Time = time,
                BibTag = bib,
                TransType = TransType.TIM,
                TextContent = "",
                TransactionSourceType = TransactionSourceType.Manual,
                EventType = EventType.Tag,
            };
        }

        /// <summary>An Emit unit's disconnect: uploaded like any MK, then the connection ends.</summary>
        private static Transaction disconnected(string deviceId, ulong tuid, DateTime time)
        {
            var t = transaction(deviceId, null, tuid, time);
            t.TransType = TransType.MK;
            t.TextContent = "Disconnect";
            t.TransactionSourceType = TransactionSourceType.Emit;
            t.EventType = EventType.Disconnected;
            return t;
        }

        private static List<T> take<T>(BlockingCollection<T> collection, int count)
        {
            var items = new List<T>();
            // TryTake gives up after Timeout with nothing new. A missing item then yields a
            // shorter list, so the equality assertion fails instead of the test hanging.
            while (items.Count < count && collection.TryTake(out var item, Timeout))
            {
                items.Add(item);
            }
            return items;
        }

        private static void invoke(object target, string method, params object[] args)
        {
            // Invokes a private instance method by name with the given arguments.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static string sha1Hex(string text)
        {
            using (var sha = SHA1.Create())
            {
                // Lower-case hex, two characters per byte, as the authorize line expects.
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Plays the stream manager for one connection: the seed, then authorization (refused and
        /// closed if refuse is set), the setting ack (or closed without it), and answer(line) for
        /// each of count transaction lines. Returns every line the client sent.
        /// </summary>
        private Task<List<string>> serveOnce(bool refuse, int count, Func<string, string> answer, bool ackSetting = true)
        {
            return Task.Run(() =>
            {
                var lines = new List<string>();
                // Only one client is accepted, so a reconnect attempt would not be served.
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    // Every ReadLine fails after the timeout instead of blocking.
                    stream.ReadTimeout = (int)Timeout.TotalMilliseconds;
                    var reader = new StreamReader(stream);
                    // AutoFlush sends each reply at once, and the replies end in CRLF.
                    var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                    // The client speaks first with its banner and only then gets the seed.
                    lines.Add(reader.ReadLine());
                    writer.WriteLine("authentication-seed=" + Seed);
                    lines.Add(reader.ReadLine());
                    if (refuse)
                    {
                        writer.WriteLine("error~authorize");
                        return lines;
                    }
                    writer.WriteLine("ack~authorize");
                    lines.Add(reader.ReadLine());
                    if (!ackSetting)
                    {
                        return lines;
                    }
                    writer.WriteLine("ack~SET_STREAM_SETTING");
                    // Each transaction line is answered before the next is read, so acks reach the
                    // client in order.
                    for (int i = 0; i < count; i++)
                    {
                        lines.Add(reader.ReadLine());
                        writer.WriteLine(answer(lines.Last()));
                    }
                }
                return lines;
            });
        }

        /// <summary>Answers one HTTP GET on the listener with a JSON body.</summary>
        private void answerHttpOnce(string json)
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                // Skips the request line and headers up to the blank line; a GET carries no body.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                var body = Encoding.UTF8.GetBytes(json);
                // Content-Length and Connection: close tell the client where the body ends.
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
