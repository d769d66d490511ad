/*
 * Uploads transactions to a line-based TCP service from one background task started in the
 * constructor. AddTransaction queues items and signals Run. Run connects, authenticates through
 * authorize, then drains the queue, using the CT01_33 or RAW_TRANS command per item and blocking
 * for an ackreceive line after each write. While idle, Run wakes every second to consume server
 * pings through handlePings. Any exception closes the socket, clears the authentication and ping
 * state, requeues the transaction in flight and retries after a pause. SettingsChanged forces the
 * same reconnect by closing the client.
 */
using TimeRecorder.Properties;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace TimeRecorder.Classes
{
    class StreamManagerConnection
    {
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Replaced by connect and set to null whenever the connection must be rebuilt; Run treats
        /// null as a request to reconnect.
        /// </summary>
        TcpClient client = null;
        private string hostname;
        private int port;
        private bool authenticated;

        public event EventHandler<TEventArgs<Transaction>> Uploaded;
        public event EventHandler<TEventArgs<bool>> ConnectionChanged;

        private AutoResetEvent TransactionWaiter = new AutoResetEvent(false);

        private ConcurrentQueue<Transaction> UnhandledTransactions = new ConcurrentQueue<Transaction>();

        /// <summary>
        /// Set only after a Disconnected transaction has been sent, and it ends the Run loop for
        /// good.
        /// </summary>
        private bool stopping;

        /// <summary>
        /// MinValue means no ping has arrived on the current connection, which turns off the
        /// 100-second ping timeout.
        /// </summary>
        private DateTime LastPingTime = DateTime.MinValue;

        private string version;

        /// <summary>
        /// reader and stream wrap the same socket stream: commands go out through stream and
        /// replies come back through reader, so the ten-second ReadTimeout covers both.
        /// </summary>
        StreamReader reader;
        NetworkStream stream;

        public StreamManagerConnection(string host, int prt)
        {
            hostname = host;
            port = prt;
            version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            //  Start upload thread.
            System.Threading.Tasks.Task.Factory.StartNew(() => Run());
        }

        /// <summary>
        /// Closing and nulling the client makes the next Run iteration reconnect to the new host
        /// and port. Unchanged settings keep the live connection.
        /// </summary>
        internal void SettingsChanged(string newHostName, int newPort)
        {
            if (newHostName == hostname && newPort == port)
            {
                return;
            }

            hostname = newHostName;
            port = newPort;
            client?.Close();
            client = null;
        }

        public void AddTransaction(Transaction transaction)
        {
            UnhandledTransactions.Enqueue(transaction);
            TransactionWaiter.Set();
        }

        /// <summary>
        /// Each pass connects, then authorizes, then waits up to 1000 ms for new work. Pings are
        /// processed only when that wait times out, and the whole queue is drained every pass.
        /// </summary>
        void Run()
        {
            while (!stopping)
            {
                Transaction transaction = null;
                try
                {
                    if (client == null || !client.Connected)
                    {
                        connect();
                        //  Fire event
                        ConnectionChanged?.Invoke(this, new TEventArgs<bool>(true));
                    }

                    if (!authenticated)
                    {
                        authorize();
                    }

                    if (!TransactionWaiter.WaitOne(1000))
                    {
                        handlePings();
                    }

                    while (UnhandledTransactions.TryDequeue(out transaction))
                    {
                        // Reads from the MiniTrack source use CT01_33. MiniTrack MK status items
                        // and every other source use RAW_TRANS.
                        if (transaction.TransactionSourceType == TransactionSourceType.MiniTrack && transaction.TransType != TransType.MK)
                        {
                            sendMinitrackTransaction(transaction);
                        }
                        else
                        {
                            sendTransaction(transaction);
                        }

                        //  Send disconnect to server 
                        if (transaction.EventType == EventType.Disconnected)
                        {
                            // The Disconnected transaction is uploaded first; then the socket is
                            // closed, and stopping ends the outer loop.
                            stopping = true;
                            client?.Close();
                            client = null;
                        }

                        // Raised on this background thread after the ack, including when
                        // sendTransaction only logged an error reply from the server.
                        Uploaded?.Invoke(this, new TEventArgs<Transaction>(transaction));
                    }
                }
                catch (Exception x)
                {
                    logger.Error(x);

                    // The state is reset so the next iteration reconnects and re-authorizes from
                    // scratch.
                    client?.Close();
                    client = null;
                    authenticated = false;
                    LastPingTime = DateTime.MinValue;
                    //  Fire event
                    if (transaction != null)
                    {
                        // The failed item goes to the back of the queue, behind anything added
                        // since it was dequeued, so upload order can change after a failure.
                        UnhandledTransactions.Enqueue(transaction);
                    }

                    ConnectionChanged?.Invoke(this, new TEventArgs<bool>(false));
                    // Random().Next() % 5 gives 0 to 4, so the retry pause is 5 to 9 seconds.
                    Thread.Sleep((5 + (new Random().Next() % 5)) * 1000);
                }
            }
        }

        /// <summary>
        /// Every available line is consumed, but only exact "ping" lines count and the rest are
        /// discarded. Once a ping has been seen, more than 100 seconds without another one throws,
        /// so Run rebuilds the connection.
        /// </summary>
        private void handlePings()
        {
            if (stream.DataAvailable)
            {
                do
                {
                    //  Ping data avaliable, dispose information
                    var line = reader.ReadLine();
                    if (line == "ping")
                    {
                        LastPingTime = DateTime.Now;
                    }
                } while (stream.DataAvailable);
            }

            if (LastPingTime != (DateTime.MinValue))
            {
                var diff = DateTime.Now - LastPingTime;
                if (diff.TotalSeconds > 100)
                {
                    //  Ping data avaliable has timed out
                    throw new Exception("No data from server, reconnect");
                }
            }
        }

        private void sendMinitrackTransaction(Transaction transaction)
        {
            var id = 1;

            // The id is always 1, and the ack is matched against it. The second field joins
            // TransactionPrefix, "MINI" and MacAddressToSerial(DeviceID), which returns DeviceID
            // unchanged when it is not a registered MAC. The time is written as dd.MM.yyyy
            // HH:mm:ss.fff with invariant culture.
            var command = string.Format("CT01_33~{0}~{1}~{2}~{3}~{4}~{5}~{6}\r\n",
                id,
                transaction.TransactionPrefix + "MINI" + Util.Instance.MacAddressToSerial(transaction.DeviceID),
                transaction.BibTag,
                transaction.Time.ToString("dd.MM.yyyy HH\":\"mm\":\"ss.fff", System.Globalization.CultureInfo.InvariantCulture),
                1,
                transaction.DeviceID,
                transaction.AntennaID);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(command);
            stream.Write(data, 0, data.Length);

            try
            {
                var responseData = "";
                // Lines that are not ackreceive~ are skipped. A silent server trips the ten-second
                // read timeout, and a null read throws on StartsWith. Both are rethrown to force a
                // reconnect.
                do
                {
                    responseData = reader.ReadLine();
                } while (!responseData.StartsWith("ackreceive~"));

                var splitResponse = responseData.Split('~');
                if (splitResponse[1] != id.ToString())
                {
                    throw new Exception($"Wrong ack from StreamManager, expected {id} got {splitResponse[1]}]");
                }
            }
            catch (Exception x)
            {
                logger.Error("StreamManagerService ack timed out or failed.", x);
                //  Reset connection and try again.
                throw;
            }
        }

        private void sendTransaction(Transaction transaction)
        {
            // A BibTag that is not an integer is sent as a chip id: "A7F3" gives ck "0" and
            // appends "#CHIPID:A7F3" to the text field. "42" is sent as ck "42", and null becomes
            // "0".
            string cid = string.Empty;
            string ck = transaction.BibTag;
            int tck;
            if (ck != null && !int.TryParse(ck, out tck))
            {
                cid = "#CHIPID:" + ck;
                ck = "0";
            }

            //  ck can not be null
            ck = ck ?? "0";

            var command = string.Format("RAW_TRANS~{0};{1};{2};{3};{4};{5};{6}\r\n",
                transaction.DeviceID,
                transaction.UUID,
                transaction.TUID,
                transaction.Time.ToString("dd.MM.yyyy HH\":\"mm\":\"ss.fff", System.Globalization.CultureInfo.InvariantCulture),
                ck,
                transaction.TransType,
                transaction.TextContent + cid);
            byte[] data = System.Text.Encoding.UTF8.GetBytes(command);

            stream.Write(data, 0, data.Length);

            try
            {
                var responseData = "";
                do
                {
                    responseData = reader.ReadLine();
                } while (!responseData.StartsWith("ackreceive~"));

                var splitResponse = responseData.Split('~');
                // The ack must echo the transaction UUID. An "error:" reply is logged and treated
                // as handled, so the item is not retried; any other mismatch throws and forces a
                // reconnect.
                if (splitResponse[1] != transaction.UUID.ToString())
                {
                    //  Server responded that there is a problem.
                    if (splitResponse[1].StartsWith("error:"))
                    {
                        logger.ErrorFormat("Error from StreamManager: {0}\r\nLine: {1}", splitResponse[1], command);
                        return;
                    }

                    throw new Exception($"Wrong ack from StreamManager, expected {transaction.UUID} got {splitResponse[1]}]");
                }

            }
            catch (Exception x)
            {
                logger.Error("StreamManagerService ack timed out or failed.", x);
                //  Reset connection and try again.
                throw;
            }
        }

        /// <summary>
        /// Three exchanges on a fresh socket: identify with the assembly version, answer the seed
        /// challenge, then enable ACK_RECEIVED so that every later send gets an ackreceive line.
        /// </summary>
        private void authorize()
        {
            //  Generate the authorization command
            var authCommand = string.Format("Contoso Time Recorder~{0}~CTP01\r\n", version);
            byte[] authData = System.Text.Encoding.UTF8.GetBytes(authCommand);

            stream.Write(authData, 0, authData.Length);
            string seed = string.Empty;
            string read = string.Empty;
            try
            {
                do
                {
                    read = reader.ReadLine();
                    // The marker is 20 characters long, so the 40 characters after it are taken as
                    // the seed. A shorter remainder throws, and an empty line ends the search with
                    // an empty seed.
                    var index = read.IndexOf("authentication-seed=");
                    if (index != -1)
                    {
                        seed = read.Substring(index + 20, 40);
                        break;
                    }
                }
                while (!string.IsNullOrEmpty(read));
            }
            catch (Exception x)
            {
                logger.Error("Recieve of authentication seed failed or timed out.", x);
                //  Reset connection and try again.
                throw;
            }

            var id = "<stream-manager-id>";
            var password = "<stream-manager-password>";
            // The reply is the lowercase hex SHA-1 of the seed followed by the password, as
            // computed by Util.GetSha1Hash.
            authData = System.Text.Encoding.UTF8.GetBytes(string.Format("authorize~{0}~{1}\r\n", id, Util.GetSha1Hash(seed + password)));

            stream.Write(authData, 0, authData.Length);
            try
            {
                do
                {
                    read = reader.ReadLine();
                    // Reading stops at the first line containing ack~authorize, or at an empty or
                    // null line. An empty or null line leaves authenticated false and raises the
                    // exception below.
                    authenticated = read != null && read.Contains("ack~authorize");
                }
                while (!string.IsNullOrEmpty(read) && !authenticated);


            }
            catch (Exception x)
            {
                logger.Error("StreamManagerService authorization timed out or failed.", x);
                //  Reset connection and try again.
                throw;
            }

            if (!authenticated)
            {
                throw new Exception("StreamManagerService authorization failed. Check credentials!");
            }
            //  Set ack recive setting to true
            byte[] settingsData = System.Text.Encoding.UTF8.GetBytes(string.Format("SET_STREAM_SETTING~ACK_RECEIVED~1\r\n"));

            stream.Write(settingsData, 0, settingsData.Length);
            try
            {
                do
                {
                    // A null read means the server closed the socket; it is turned into an
                    // IOException so Run reconnects.
                    read = reader.ReadLine() ?? throw new IOException("StreamManagerService closed the connection.");
                } while (read != "ack~SET_STREAM_SETTING");
            }
            catch (Exception x)
            {
                logger.Error("StreamManagerService setting timed out or failed.", x);
                //  Reset connection and try again.
                throw;
            }
        }

        private void connect()
        {
            logger.InfoFormat("Connecting to StreamManagerService on {0}:{1}", hostname, port);
            client = new TcpClient();
            client.Connect(hostname, port);
            reader = new StreamReader(client.GetStream());
            stream = client.GetStream();
            // Any read that waits longer than 10 seconds throws, and Run handles that as a
            // connection failure.
            stream.ReadTimeout = 10000;
            authenticated = false;
        }
    }
}
