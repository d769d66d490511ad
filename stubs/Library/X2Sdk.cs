// Stand-in for the MYLAPS X2 SDK, which can't be had here (nor an X2 server): it connects over TCP
// to "host:port" and reads the server's events, one a line (UTF-8, fields separated by spaces):
//
//   LOOP <loop id> <loop name>                      a loop of the system; the name may hold spaces
//   PASSING <loop id> <transponder> <UTC time>      a transponder passing a loop; the time is
//                                                   ISO 8601, e.g. 2026-03-05T12:30:00.123Z
//
// Ids and transponders are unsigned integers. Lines that don't match are ignored.
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MyLaps.X2.Sdk
{
    public enum X2ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    public class X2Loop
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }

    public class X2Passing
    {
        public uint LoopId { get; set; }
        public uint Transponder { get; set; }
        public DateTime TimeUtc { get; set; }
    }

    /// <summary>
    /// One connection to an X2 server. Connect returns at once; connecting and reading run on a
    /// background thread, which raises the events.
    /// </summary>
    public class X2Connection
    {
        private readonly object sync = new object();
        private TcpClient client;

        public X2ConnectionState State { get; private set; }

        /// <summary>
        /// Why the last connection ended, or null if it was ended by Disconnect.
        /// </summary>
        public string Error { get; private set; }

        public event EventHandler StateChanged;
        public event EventHandler<X2Loop> LoopReceived;
        public event EventHandler<X2Passing> PassingReceived;

        /// <param name="server">"host:port"</param>
        public void Connect(string server)
        {
            var client = new TcpClient();
            TcpClient previous;
            lock (sync)
            {
                previous = this.client;
                this.client = client;
            }
            previous?.Close();
            SetState(client, X2ConnectionState.Connecting, null);
            new Thread(() => Run(client, server)) { IsBackground = true, Name = "X2 connection" }.Start();
        }

        public void Disconnect()
        {
            TcpClient client;
            lock (sync)
            {
                client = this.client;
                this.client = null;
            }
            client?.Close();
            SetState(null, X2ConnectionState.Disconnected, null);
        }

        private void Run(TcpClient client, string server)
        {
            string error;
            try
            {
                int colon = server.LastIndexOf(':');
                if (colon < 0 || !int.TryParse(server.Substring(colon + 1), out int port))
                {
                    throw new FormatException("The server must be given as host:port, e.g. 127.0.0.1:9000.");
                }
                client.Connect(server.Substring(0, colon), port);
                SetState(client, X2ConnectionState.Connected, null);
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Handle(line);
                }
                error = "The server closed the connection.";
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            client.Close();
            SetState(client, X2ConnectionState.Disconnected, error);
        }

        private void Handle(string line)
        {
            string[] fields = line.Trim().Split(' ');
            switch (fields[0])
            {
                case "LOOP" when fields.Length >= 3 && uint.TryParse(fields[1], out uint id):
                    LoopReceived?.Invoke(this, new X2Loop { Id = id, Name = string.Join(" ", fields, 2, fields.Length - 2) });
                    break;
                case "PASSING" when fields.Length == 4
                    && uint.TryParse(fields[1], out uint loopId)
                    && uint.TryParse(fields[2], out uint transponder)
                    && DateTime.TryParse(fields[3], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime time):
                    PassingReceived?.Invoke(this, new X2Passing { LoopId = loopId, Transponder = transponder, TimeUtc = time });
                    break;
            }
        }

        /// <summary>
        /// A connection's thread changes the state only while that connection is the current one,
        /// so a connection that was ended or replaced stays quiet.
        /// </summary>
        private void SetState(TcpClient client, X2ConnectionState state, string error)
        {
            lock (sync)
            {
                if (client != null && client != this.client)
                {
                    return;
                }
                if (state == X2ConnectionState.Disconnected)
                {
                    this.client = null;
                }
                State = state;
                Error = error;
            }
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
