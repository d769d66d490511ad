// Stand-in for an Emit timing unit (an ECU reached over TCP), which can't be had here. It listens
// on 127.0.0.1:<port> and talks the line format written at the top of stubs/Library/EmitMessage.cs
// (STX, fields separated by ';', CR LF). On connect it sends its status line. It takes commands as
// "/" + command + CR LF:
//
//   /ID            answers with its status line
//   /SCHH:mm:ss    sets its clock, answers with its status line
//   /CD<n>         sets its code, answers with its status line
//   /CL            clears its memory of passings, answers with its status line
//   /QM            sends every passing in its memory again
//
// A passing is a chip number, one a line on standard input or one an argument on the command
// line. It is stamped with the unit's clock and code, kept in memory and sent to every connected
// client. The command line passings are sent once, to the first client that stays connected for
// two seconds (a client that only tests the unit with /ID leaves before that).
// Usage: StubServers emit <port> [chip ...]
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

static class EmitUnitStandIn
{
    private const string Serial = "1001";
    private const string HWType = "ECU";

    private static readonly object sync = new object();
    private static readonly List<NetworkStream> clients = new List<NetworkStream>();
    /// <summary>Passings as sent, without STX and CR LF.</summary>
    private static readonly List<string> memory = new List<string>();
    private static TimeSpan clockOffset = TimeSpan.Zero;
    private static int code = 0;
    private static string[] pending;

    public static void Run(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        pending = args.Skip(1).ToArray();
        Console.WriteLine($"Emit unit {Serial} listening on 127.0.0.1:{args[0]}");
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                pass(line.Trim(), null);
            }
        }
        // Standard input closed: keep serving until killed.
        Thread.Sleep(Timeout.Infinite);
    }

    private static void serve(TcpClient client)
    {
        var stream = client.GetStream();
        Console.WriteLine($"Client {client.Client.RemoteEndPoint} connected");
        lock (sync)
        {
            clients.Add(stream);
            send(stream, status());
        }
        var timer = new Timer(_ => sendPending(stream), null, 2000, Timeout.Infinite);
        try
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Console.WriteLine($"Command {line}");
                command(stream, line);
            }
        }
        catch (IOException)
        {
        }
        timer.Dispose();
        lock (sync)
        {
            clients.Remove(stream);
        }
        client.Close();
        Console.WriteLine("Client disconnected");
    }

    private static void command(NetworkStream stream, string line)
    {
        lock (sync)
        {
            if (line == "/ID")
            {
                send(stream, status());
            }
            else if (line.StartsWith("/SC") && DateTime.TryParseExact(line.Substring(3), "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var clock))
            {
                clockOffset = clock - DateTime.Now;
                send(stream, status());
            }
            else if (line.StartsWith("/CD") && int.TryParse(line.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out var newCode))
            {
                code = newCode;
                send(stream, status());
            }
            else if (line == "/CL")
            {
                memory.Clear();
                send(stream, status());
            }
            else if (line == "/QM")
            {
                foreach (var passing in memory)
                {
                    send(stream, passing);
                }
            }
            else
            {
                Console.WriteLine($"Unknown command {line}");
            }
        }
    }

    /// <summary>The command line passings, once, if this client is still connected.</summary>
    private static void sendPending(NetworkStream stream)
    {
        lock (sync)
        {
            if (pending.Length == 0 || !clients.Contains(stream))
            {
                return;
            }
            foreach (var chip in pending)
            {
                pass(chip, stream);
            }
            pending = new string[0];
        }
    }

    /// <summary>Stamps, stores and sends a passing: to the given client, or to all if null.</summary>
    private static void pass(string chip, NetworkStream to)
    {
        lock (sync)
        {
            var passing = $"TG;{Serial};{clock()};{chip};{code}";
            memory.Add(passing);
            Console.WriteLine($"Passing {passing}");
            foreach (var stream in to != null ? new List<NetworkStream> { to } : clients.ToList())
            {
                send(stream, passing);
            }
        }
    }

    private static string status()
    {
        return $"ST;{Serial};{clock()};{HWType};{code};{memory.Count}";
    }

    private static string clock()
    {
        return (DateTime.Now + clockOffset).ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    private static void send(NetworkStream stream, string line)
    {
        try
        {
            var bytes = Encoding.ASCII.GetBytes("\x02" + line + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }
        catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
        {
            // The client has gone; its reading thread removes it.
        }
    }
}
