/*
 * Listens for timing-device datagrams on UDP port 10006 and turns each valid one into a
 * Transaction raised through MinitrackUDPReceived. On a background task, the constructor binds one
 * UdpClient per IPv4 address of each Ethernet and Wi-Fi interface and gives each client its own
 * Listen loop. Each loop decodes a datagram as either a colon-separated STS status line or a
 * ten-field comma-separated read. It maps the result through Util and raises the event on that
 * loop's thread. Stop sets a shared flag and closes the sockets so blocked receives end. Send
 * broadcasts from all bound sockets.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using TimeRecorder.Classes;

namespace TimeRecorder.ChronoTrack
{
    class UDPListener
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly char[] UDPMESSAGE_SEPARATOR_CHARACTER = new char[] { ',' };
        public event EventHandler<TEventArgs<Transaction>> MinitrackUDPReceived;
        /// <summary>
        /// Shared by all Listen loops. Once it is true, receive errors are no longer logged and
        /// each loop exits.
        /// </summary>
        private bool Stopping { get; set; } = false;
        private int port = 10006;
        /// <summary>
        /// Filled asynchronously by the constructor's task, so right after construction Send and
        /// Stop may see fewer clients or none.
        /// </summary>
        private List<UdpClient> clients = new List<UdpClient>();

        public UDPListener()
        {
            Task.Factory.StartNew(() =>
            {
                foreach (var networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                    .Where(NI => NI.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 || NI.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet))
                {
                    foreach (var address in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        try
                        {
                            if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // Each client is bound to one local address. A bind failure, such
                                // as the port already being in use, is logged and that address is
                                // skipped.
                                var client = new UdpClient(new IPEndPoint(address.Address, port));
                                clients.Add(client);
                                Task.Factory.StartNew(() => Listen(client));
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Warn($"Failed to start UDP listener on {address.Address}: {ex.Message}");
                        }
                    }
                }
            });
        }

        public void Stop()
        {
            // Closing a socket makes its blocked Receive throw. Listen then sees Stopping set,
            // skips logging and leaves its loop.
            Stopping = true;
            foreach (var client in clients.ToList())
            {
                client.Close();
            }
        }

        private void Listen(UdpClient client)
        {
            client.EnableBroadcast = true;
            while (!Stopping)
            {
                try
                {
                    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, port);
                    // Blocks until a datagram arrives. ipEndPoint is overwritten with the sender's
                    // address, which later becomes IpAddress.
                    byte[] bytes = client.Receive(ref ipEndPoint);
                    // Line feeds are removed anywhere in the text, so a trailing newline does not
                    // end up in the last field.
                    var message = System.Text.Encoding.UTF8.GetString(bytes).Replace("\n", "");
                    var timedEvent = UDPStringToMiniTrackTimedEvent(message, ipEndPoint);
                    if (timedEvent == null)
                        continue;
                    var trans = Util.Instance.MinitrackTimedEventToTransaction(timedEvent);
                    if (trans == null)
                        continue;
                    // Handlers run on this receive thread, and the next datagram is not read until
                    // they return.
                    MinitrackUDPReceived?.Invoke(this, new TEventArgs<Transaction>(trans));
                }
                catch (Exception ex)
                {
                    // Parse errors other than FormatException, such as an integer overflow, also
                    // land here and are logged.
                    if (!Stopping)
                        logger.Error("Failed to receive UDP message: " + ex.Message);
                }
            }
            // A client bound after Stop copied the list is closed here.
            client.Close();
        }
        private MiniTrackTimedEvent UDPStringToMiniTrackTimedEvent(string message, IPEndPoint ipEndPoint)
        {
            try
            {
                // STS messages are status reports and use colons, not commas, as separators.
                if (message.StartsWith("STS"))
                {
                    return UDPStringToMiniTrackStatus(message, ipEndPoint);
                }

                var splitMessage = message.Split(UDPMESSAGE_SEPARATOR_CHARACTER);
                // For example, "P,123,x,2,mac,x,90.25,x,x,x" has ten fields and type P. Any other
                // field count, or a first field other than P, K or I, is ignored.
                if (splitMessage.Length != 10 || (splitMessage[0] != "P" && splitMessage[0] != "K" && splitMessage[0] != "I"))
                {   //doesnt look like an event content
                    return null;
                }

                var timedEvent = new MiniTrackTimedEvent();
                if (splitMessage[0] == "P")
                    timedEvent.Type = EventType.Tag;
                else if (splitMessage[0] == "I")
                    timedEvent.Type = EventType.Immediate;
                else if (splitMessage[0] == "K")
                    timedEvent.Type = EventType.Gpio;

                int antenna;
                // Field 3 is read as the antenna here and is also stored as GatorNumber below.
                bool parsedAntenna = int.TryParse(splitMessage[3], out antenna);
                if (parsedAntenna) //if parsed ok
                {
                    // With the example's antenna 2 the read stays Tag. Antenna 9 or higher on a P
                    // message makes it Active.
                    if (timedEvent.Type == EventType.Tag && antenna > 8) //if tag and port higher than 8
                    {
                        timedEvent.Type = EventType.Active; //override
                    }
                }

                timedEvent.Tag = int.Parse(splitMessage[1]);
                if (timedEvent.Type == EventType.Immediate)
                {
                    timedEvent.Tag = 0;
                }

                timedEvent.GatorNumber = int.Parse(splitMessage[3]);
                timedEvent.MacAddress = splitMessage[4];
                DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Field 6 is seconds since the Unix epoch, with an invariant decimal point. The
                // value 90.25 adds 90.25 seconds, and the resulting Time is UTC.
                double epochSeconds = double.Parse(splitMessage[6], System.Globalization.CultureInfo.InvariantCulture);
                timedEvent.Time = dt1970.AddSeconds(epochSeconds);
                timedEvent.IpAddress = ipEndPoint.Address.ToString();
                return timedEvent;
            }
            catch (FormatException)
            {
                //ignore... Couldnt match this string
            }

            return null;
        }

        private MiniTrackTimedEvent UDPStringToMiniTrackStatus(string message, IPEndPoint ipEndPoint)
        {
            try
            {
                //STS:1.3.0:OK:3:0:0:1:2394:0:0:0:0:0:n/a::us::n/a:n/a
                var splitMessage = message.Split(':');
                // Matches when any colon-separated field equals OK, not only the third. Field 3 is
                // then the antenna count, 3 in the sample above.
                if (splitMessage.Contains("OK"))
                {
                    var antennas = int.Parse(splitMessage[3]);
                    // Status events carry local time from DateTime.Now, unlike reads, whose time
                    // is UTC from the device.
                    return new MiniTrackTimedEvent()
                    {
                        IpAddress = ipEndPoint.Address.ToString(),
                        Time = DateTime.Now,
                        Type = EventType.Status,
                        Antennas = antennas
                    };
                }
            }
            catch(Exception)
            {
                
            }
            // A status line without OK, or one whose field 3 is not an integer, yields null and is
            // skipped by Listen.
            return null;
        }

        internal void Send(byte[] bytes, int length)
        {
            // Broadcasts once from every bound client. A failed send is only logged, and the other
            // clients still send.
            System.Threading.Tasks.Parallel.ForEach(clients, client =>
            {
                try
                {
                    // Sends to the limited broadcast address on the same port the clients listen
                    // on.
                    client.Send(bytes, length, "255.255.255.255", port);
                }
                catch (Exception ex)
                {
                    logger.Warn("Failed to send UDP broadcast: " + ex.Message);
                }
            });
        }
    }
}
