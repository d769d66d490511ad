// Stand-in for the stream manager service, which can't be had here: the TCP server the time
// recorder uploads its transactions to (src/Classes/StreamManagerConnection.cs). It speaks what
// that class sends and expects: hello, seed, SHA-1 authorization, ACK_RECEIVED setting, an ack for
// every transaction, and pings. Each transaction line received is printed to stdout.
// Usage: StubServers streammanager <port> <id> <password>
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

static class StreamManagerStandIn
{
    static string id;
    static string password;

    public static void Run(string[] args)
    {
        id = args[1];
        password = args[2];
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.Error.WriteLine($"stream manager listening on {listener.LocalEndpoint}");
        // One connection per device id, so each client is served on its own thread.
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        var endpoint = client.Client.RemoteEndPoint;
        Timer pinger = null;
        try
        {
            using (client)
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
                void Send(string line)
                {
                    lock (writer)
                    {
                        writer.WriteLine(line);
                    }
                }

                var hello = reader.ReadLine();
                if (hello == null || !hello.EndsWith("~CTP01"))
                {
                    Console.Error.WriteLine($"{endpoint}: unexpected hello '{hello}', closing");
                    return;
                }
                var seed = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
                Send("authentication-seed=" + seed);

                var expected = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed + password)));
                var authorize = reader.ReadLine()?.Split('~');
                if (authorize == null || authorize.Length != 3 || authorize[0] != "authorize" || authorize[1] != id
                    || !string.Equals(authorize[2], expected, StringComparison.OrdinalIgnoreCase))
                {
                    Console.Error.WriteLine($"{endpoint}: authorization refused, closing");
                    Send("error~authorize");
                    return;
                }
                Send("ack~authorize");
                Console.Error.WriteLine($"{endpoint}: authorized ({hello})");
                pinger = new Timer(_ =>
                {
                    try
                    {
                        Send("ping");
                    }
                    catch (Exception)
                    {
                        // The connection is gone; the read loop ends it.
                    }
                }, null, 5000, 5000);

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line == "SET_STREAM_SETTING~ACK_RECEIVED~1")
                    {
                        Send("ack~SET_STREAM_SETTING");
                    }
                    else if (line.StartsWith("RAW_TRANS~"))
                    {
                        Console.Out.WriteLine(line);
                        Console.Out.Flush();
                        // RAW_TRANS~device;uuid;tuid;time;bib;type;text
                        var fields = line.Substring("RAW_TRANS~".Length).Split(';');
                        Send(fields.Length >= 7 && Guid.TryParse(fields[1], out _) ? "ackreceive~" + fields[1] : "ackreceive~error:malformed RAW_TRANS");
                    }
                    else if (line.StartsWith("CT01_33~"))
                    {
                        Console.Out.WriteLine(line);
                        Console.Out.Flush();
                        Send("ackreceive~" + line.Split('~')[1]);
                    }
                    else
                    {
                        Console.Error.WriteLine($"{endpoint}: ignored '{line}'");
                    }
                }
            }
        }
        catch (Exception x)
        {
            Console.Error.WriteLine($"{endpoint}: {x.Message}");
        }
        finally
        {
            pinger?.Dispose();
            Console.Error.WriteLine($"{endpoint}: closed");
        }
    }
}
