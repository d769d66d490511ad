/*
 * Talks to Emit timing devices over a serial port or a TCP link, keeping one open connection per
 * EmitSettings object. Each command goes out as "/" + command + CRLF in ASCII, one byte every 5
 * ms. TestConnection sends ID and returns the last message of the reply, closing the link
 * afterwards. StartReading runs a polling loop on a worker task that splits incoming text on CRLF
 * into EmitMessage objects and passes each to the controller-wide and the per-call callbacks. It
 * sets the device clock the first time an ECU is seen and reports errors before retrying. Serial
 * or TCP is chosen everywhere by whether SerialPort is non-null.
 */
using Common.Timing.Emit;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;
using System.Net.Sockets;

namespace TimeRecorder.Emit
{
    public class EmitController
    {
        /// <summary>
        /// Pause after every byte sent; SetTime also uses it to predict how long its command takes
        /// to go out.
        /// </summary>
        private const int MS_BETWEEN_CHAR_SENDING = 5;
        /// <summary>
        /// StartReading gives up on a link when empty polls times 5 exceed this, that is after
        /// 24,001 consecutive empty polls, each followed by a 5 ms sleep.
        /// </summary>
        private const int TCP_TIMEOUT = 120 * 1000;

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Action<EmitMessage> messageReceived;

        /// <summary>
        /// EmitSettings does not override equality, so both maps are keyed by object reference;
        /// each lock below guards only its own dictionary.
        /// </summary>
        private Dictionary<EmitSettings, SerialPort> serialConnections = new Dictionary<EmitSettings, SerialPort>();
        private Dictionary<EmitSettings, TcpClient> tcpConnections = new Dictionary<EmitSettings, TcpClient>();

        public EmitController(Action<EmitMessage> messageReceived)
        {
            this.messageReceived = messageReceived;
        }

        private SerialPort getOrCreateSerialConnection(EmitSettings emitSettings)
        {
            lock (serialConnections)
            {
                if (serialConnections.ContainsKey(emitSettings))
                {
                    var connection = serialConnections[emitSettings];
                    // A cached port that was closed is reopened rather than replaced.
                    if (!connection.IsOpen)
                    {
                        connection.Open();
                    }
                    return connection;
                }
                else
                {
                    var connection = new SerialPort(emitSettings.SerialPort, emitSettings.Speed);
                    // Opened before caching, so a port that fails to open throws and is never
                    // stored.
                    connection.Open();
                    serialConnections.Add(emitSettings, connection);
                    return connection;
                }
            }
        }

        /// <summary>
        /// A new TcpClient connects in its constructor and is cached only if that succeeds. A cached
        /// client that has lost its connection is closed and replaced by a new one.
        /// </summary>
        private TcpClient getOrCreateTcpConnection(EmitSettings emitSettings)
        {
            lock (tcpConnections)
            {
                if (tcpConnections.ContainsKey(emitSettings))
                {
                    var connection = tcpConnections[emitSettings];
                    if (!connection.Connected)
                    {
                        connection.Close();
                        tcpConnections.Remove(emitSettings);
                        // The entry was just removed, so this call takes the creating branch; the
                        // same thread may take the lock again.
                        return getOrCreateTcpConnection(emitSettings);
                    }
                    return connection;
                }
                else
                {
                    // For example "box:4000" gives host "box" and port 4000; any address with more
                    // than one colon fails the two-part check.
                    var split = emitSettings.TcpAddress.Split(':');
                    if (split.Length != 2)
                    {
                        throw new ArgumentException("Address must be in form host:port");
                    }
                    if (!int.TryParse(split[1], out int port))
                    {
                        throw new ArgumentException("Port must be an integer");
                    }
                    var connection = new TcpClient(split[0], port);
                    tcpConnections.Add(emitSettings, connection);
                    return connection;
                }
            }
        }

        private void closeConnection(EmitSettings emitSettings)
        {
            // Picks the dictionary by the same SerialPort rule the other methods use.
            if (emitSettings.SerialPort != null)
            {
                lock (serialConnections)
                {
                    if (serialConnections.ContainsKey(emitSettings))
                    {
                        serialConnections[emitSettings].Close();
                        serialConnections.Remove(emitSettings);
                    }
                }
            }
            else
            {
                lock (tcpConnections) 
                {
                    if (tcpConnections.ContainsKey(emitSettings))
                    {
                        tcpConnections[emitSettings].Close();
                        tcpConnections.Remove(emitSettings);
                    }
                }
            }
        }

        private void SendCommand(EmitSettings emitSettings, string command)
        {
            if (emitSettings.SerialPort != null)
            {
                SerialPort port = getOrCreateSerialConnection(emitSettings);
                // For example "ID" becomes the five bytes "/ID\r\n", written one at a time over
                // about 25 ms.
                byte[] bytes = Encoding.ASCII.GetBytes("/" + command + "\r\n");
                for (int i = 0; i < bytes.Length; i++)
                {
                    port.Write(bytes, i, 1);
                    Thread.Sleep(MS_BETWEEN_CHAR_SENDING);
                }
            }
            else
            {
                var stream = getOrCreateTcpConnection(emitSettings).GetStream();

                byte[] bytes = Encoding.ASCII.GetBytes("/" + command + "\r\n");
                for (int i = 0; i < bytes.Length; i++)
                {
                    stream.WriteByte(bytes[i]);
                    // Flushed per byte so each character leaves before the pause.
                    stream.Flush();
                    Thread.Sleep(MS_BETWEEN_CHAR_SENDING);
                }
            }
        }

        public EmitMessage TestConnection(EmitSettings emitSettings)
        {
            try
            {
                // Ignore the data we get at first
                connectAndReadExisting(emitSettings);
                string newData = "";

                SendCommand(emitSettings, "ID");

                // Polls up to 100 times at 10 ms intervals, about one second, for the first bytes
                // of the reply.
                for (int i = 0; newData.Length == 0 && i < 100; i++)
                {
                    Thread.Sleep(10);
                    newData = connectAndReadExisting(emitSettings);
                }

                var results = new EmitMessage[0];
                if (newData.Length > 0)
                {
                    // Keeps reading until the reply ends with CRLF, so parseData never gets a
                    // partial line, but for about one second at most.
                    for (int i = 0; !newData.EndsWith("\r\n") && i < 1000; i++)
                    {
                        newData += connectAndReadExisting(emitSettings);
                        Thread.Sleep(1);
                    }

                    results = parseData(newData);
                }
                closeConnection(emitSettings);
                // Null when nothing arrived or the reply held no lines; any exception also yields
                // null after the link is closed.
                return results.LastOrDefault();
            }
            catch (Exception)
            {
                closeConnection(emitSettings);
                return null;
            }
        }

        internal async Task StartReading(CancellationToken cancellation, EmitSettings emitSettings, Action<EmitMessage> localMessageReceived)
        {
            await Task.Factory.StartNew(() =>
            {
                // connected means the clock has been set since the last reported error;
                // disconnected holds back repeated error messages until a pass succeeds.
                var connected = false;
                var disconnected = true;
                // Seconds to wait before the next read: set to 1 when an error is reported and
                // back to 0 after a pass without error.
                int nextSleep = 0;
                // Consecutive empty polls of this reading loop alone.
                int readsWithoutData = 0;

                string serialNumber = "";

                try
                {
                    // Ignore everything that is already in the buffer
                    string buffer = connectAndReadExisting(emitSettings);
                    // Drops text before the first STX (0x02) so reading starts at a message
                    // boundary; with no STX the buffer is kept whole.
                    int startIndex = buffer.IndexOf('\x02');
                    if (startIndex >= 0)
                    {
                        buffer = buffer.Substring(startIndex);
                    }                

                    logger.InfoFormat("Starting to read from {0}", emitSettings.SerialPort);
                    logger.InfoFormat("Buffer: {0}", buffer);

                    while (!cancellation.IsCancellationRequested)
                    {
                        try
                        {
                            if (nextSleep > 0)
                            {
                                Thread.Sleep(nextSleep * 1000);
                                // After a wait the buffer is replaced, not appended to, so a
                                // partial line from before the error is dropped.
                                buffer = connectAndReadExisting(emitSettings);
                            }

                            
                            if (buffer.Contains("\r\n"))
                            {
                                logger.InfoFormat("Buffer: {0}", buffer);

                                var split = buffer.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                // Text after the last CRLF is incomplete and stays buffered; for
                                // example "A\r\nB\r\nC" parses A and B and keeps C.
                                buffer = split.Last();

                                var messages = parseData(String.Join("\r\n", split.Take(split.Length - 1)));
                                foreach (var message in messages)
                                {
                                    // First time detecting an ECU, set the time
                                    if (!connected && message.HWType == "ECU")
                                    {
                                        // SetTime sleeps for up to a second before sending, so
                                        // this loop pauses meanwhile.
                                        SetTime(emitSettings);
                                        connected = true;
                                    }

                                    // Keeps the last serial number seen so later error messages
                                    // can name the device.
                                    serialNumber = message.SerialNumber ?? serialNumber;

                                    // Call message received at first, so warnings are logged first
                                    messageReceived(message);
                                    localMessageReceived(message);
                                }
                            }

                            // Read more data if there is any
                            var newData = connectAndReadExisting(emitSettings);
                            if (!string.IsNullOrEmpty(newData))
                            {
                                buffer += newData;
                                readsWithoutData = 0;
                            }
                            else
                            {
                                readsWithoutData++;
                                if (readsWithoutData * 5 > TCP_TIMEOUT)
                                {
                                    // Reset before throwing so the count starts fresh after the
                                    // retry.
                                    readsWithoutData = 0;
                                    throw new Exception($"No data after {TCP_TIMEOUT}ms");
                                }
                                Thread.Sleep(5);
                            }
                            // Reached only after a pass without exception.
                            disconnected = false;
                            nextSleep = 0;
                        }
                        catch (Exception ex)
                        {
                            // Only the first error after a good pass is reported; later ones retry
                            // without a message.
                            if (!disconnected)
                            {
                                disconnected = true;
                                var message = new EmitMessage(ex)
                                {
                                    SerialNumber = serialNumber,
                                    MessageType = EmitMessage.EmitMessageType.ERROR,
                                };
                                nextSleep = Math.Min(10, nextSleep + 1);

                                localMessageReceived(message);
                                messageReceived(message);

                                // Clearing this makes the next ECU message set the clock again.
                                connected = false;
                            }
                        }
                    }
                    var disconnectedMessage = new EmitMessage()
                    {
                        SerialNumber = serialNumber,
                        MessageType = EmitMessage.EmitMessageType.ERROR,
                        StatusString = "Disconnected",
                        ShortStatusString = "Disconnected",
                    };
                    // Reached when cancellation ends the loop; only the controller-wide callback
                    // gets this message.
                    messageReceived(disconnectedMessage);
                }
                catch (Exception ex)
                {
                    // Reached when the first read fails; only the per-call callback hears of it.
                    var message = new EmitMessage(ex)
                    {
                        SerialNumber = serialNumber,
                        MessageType = EmitMessage.EmitMessageType.ERROR,
                    };
                    localMessageReceived(message);
                }

                closeConnection(emitSettings);

                // A null message tells the per-call callback that reading has ended, after the
                // connection was closed.
                localMessageReceived(null);
            });
        }

        private string connectAndReadExisting(EmitSettings emitSettings)
        {
            if (emitSettings.SerialPort != null)
            {
                return getOrCreateSerialConnection(emitSettings).ReadExisting();
            }
            else
            {
                var client = getOrCreateTcpConnection(emitSettings);
                // Reads only what is already available, so the call does not wait for more; with
                // nothing available it returns an empty string.
                var bytes = new byte[client.Available];
                int read = bytes.Length > 0 ? client.GetStream().Read(bytes, 0, bytes.Length) : 0;
                return Encoding.ASCII.GetString(bytes, 0, read);
            }
        }

        private EmitMessage[] parseData(string data)
        {
            // Empty lines are dropped, so a text of only CRLFs yields no messages.
            return data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => new EmitMessage(x))
                .ToArray();
        }

        /// <summary>
        /// Sends the next whole second just before it begins. For example, at 10:15:30.400 the
        /// command is "SC10:15:31" (10 characters), and the sleep is 1000 - 400 - 10*5 = 550 ms.
        /// Past 10:15:30.950 there is no time left to wait, so the command is sent at once.
        /// </summary>
        internal void SetTime(EmitSettings emitSettings)
        {
            DateTime now = DateTime.Now.AddSeconds(1);
            string time = "SC" + now.ToString("HH:mm:ss");

            Thread.Sleep(Math.Max(0, 1000 - now.Millisecond - time.Length * MS_BETWEEN_CHAR_SENDING));

            SendCommand(emitSettings, time);
        }

        internal void SetCode(EmitSettings emitSettings, int code)
        {
            // For example code 5 sends "/CD5\r\n".
            SendCommand(emitSettings, "CD" + code.ToString());
        }

        internal void GetStatus(EmitSettings emitSettings)
        {
            SendCommand(emitSettings, "ID");
        }

        internal void NewRace(EmitSettings emitSettings)
        {
            // Delete all data
            SendCommand(emitSettings, "CL");
        }

        internal void Spool(EmitSettings emitSettings)
        {
            SendCommand(emitSettings, "QM");
        }
    }
}
