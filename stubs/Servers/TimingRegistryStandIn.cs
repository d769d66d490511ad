// Stand-in for the timing registry web service, which can't be had here: it hands out device ids
// (GET /Registerdevice, read by src/Classes/DeviceIDHelper.cs) and lists the ChronoTrack/MiniTrack
// controllers (GET /GetChronoTrackControllers, read by src/ChronoTrack/ChronoTrackControllerRegistry.cs).
// The controllers come from a JSON file given on the command line (see controllers.json), read
// on every request.
// Usage: StubServers registry <port> <controllers.json>
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

static class TimingRegistryStandIn
{
    /// <summary>A controller as written in the controllers file.</summary>
    class Controller
    {
        public string Serial { get; set; }
        public string MacAddress { get; set; }
        public DateTime? LastSeen { get; set; }
        public int? ArrangorUID { get; set; }
        public int? ActiveOffset { get; set; }
    }

    public static void Run(string[] args)
    {
        var controllersFile = args[1];
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{int.Parse(args[0])}/");
        listener.Start();
        Console.Error.WriteLine($"timing registry listening on http://127.0.0.1:{args[0]}/");
        while (true)
        {
            var context = listener.GetContext();
            var path = context.Request.Url.AbsolutePath;
            string body = null;
            try
            {
                if (path.Equals("/Registerdevice", StringComparison.OrdinalIgnoreCase))
                {
                    // The recorder parses the id as a hex int and shifts it left by 40 bits into a
                    // UInt64 TUID, so it is kept to 24 bits and never zero.
                    var deviceId = (RandomNumberGenerator.GetInt32(0xFFFFFF) + 1).ToString("X6");
                    body = JsonSerializer.Serialize(new[] { new { deviceid = deviceId, devicedescription = "Registered " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), tuidcounter = 0UL } });
                    Console.Out.WriteLine($"Registerdevice: {deviceId}");
                }
                else if (path.Equals("/GetChronoTrackControllers", StringComparison.OrdinalIgnoreCase))
                {
                    var controllers = JsonSerializer.Deserialize<List<Controller>>(File.ReadAllText(controllersFile));
                    // The recorder reads dates with DateTime.Parse of its current culture, which
                    // takes this year-first form in any culture.
                    body = JsonSerializer.Serialize(controllers.Select(c => new { c.Serial, c.MacAddress, LastSeen = c.LastSeen?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), c.ArrangorUID, c.ActiveOffset }));
                    Console.Out.WriteLine($"GetChronoTrackControllers: {controllers.Count} controllers");
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
            }
            catch (Exception x)
            {
                Console.Error.WriteLine($"{path}: {x.Message}");
                context.Response.StatusCode = 500;
            }
            Console.Out.Flush();
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }
    }
}
