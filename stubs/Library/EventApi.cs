// Stand-in for the maker's event web API client (with sign-in) from its shared library, which
// can't be had here: only what src/ChipCheck/ChipCheckForm.cs uses. Users, their events and the
// contestants are kept in a JSON data file, named by the EVENTAPI_DATA environment variable
// (default eventapi.json in the working directory; see eventapi.json next to this file), read on
// every call and written back on login and when chips are set. Where the real client fails with a
// web error (refused, not found), this one throws what ChipCheckForm catches: an
// AggregateException around a WebException.
using System.Net;
using System.Text.Json;
using Common.DAO;
using Common.EQ.Data;
using Common.Timing;

namespace Common
{
    public static class PublicAPIWithoutSystemWeb
    {
        public static PublicApi Instance { get; } = new PublicApi();
    }

    public class PublicApi
    {
        /// <summary>The data file as written: each user with its password, handed-out keys and events.</summary>
        private class DataFile
        {
            public List<User> Users { get; set; } = new List<User>();
        }

        private class User
        {
            public string Username { get; set; }
            public string Password { get; set; }
            /// <summary>Handed-out keys and when each one expires.</summary>
            public Dictionary<string, DateTime> Keys { get; set; } = new Dictionary<string, DateTime>();
            public List<Event> Events { get; set; } = new List<Event>();
        }

        private class Event
        {
            public int UID { get; set; }
            public string Navn { get; set; }
            public DateTime Dato { get; set; }
            public List<Deltaker> Contestants { get; set; } = new List<Deltaker>();
        }

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>Headers sent with every later call; the key from <see cref="GetApiAccess"/> goes in "apikey".</summary>
        public void SetHeader(string name, string value)
        {
            this.headers[name] = value;
        }

        /// <summary>Checks the user's password and hands out a key that lasts TTL hours.</summary>
        public ApiAccess GetApiAccess(global::EQ.Data.UserLogin login)
        {
            var data = Load();
            var user = data.Users.FirstOrDefault(x => x.Username == login.Username && x.Password == login.Password)
                ?? throw WebError(HttpStatusCode.Unauthorized);
            var key = Guid.NewGuid().ToString("N");
            user.Keys[key] = DateTime.Now.AddHours(login.TTL);
            Save(data);
            return new ApiAccess { Header = key };
        }

        /// <summary>The signed-in user's events dated from <paramref name="from"/> to <paramref name="to"/>.</summary>
        public List<Arrangement> GetEventsByUser(DateTime from, DateTime to)
        {
            return SignedInUser(Load()).Events
                .Where(x => x.Dato >= from && x.Dato <= to)
                .Select(x => new Arrangement { UID = x.UID, Navn = x.Navn })
                .ToList();
        }

        /// <summary>
        /// All contestants of the event by bib. The other two arguments pick a part of the list in
        /// the real service; ChipCheckForm always asks for all of it (0, false), which is what this
        /// stand-in gives.
        /// </summary>
        public Dictionary<int, Deltaker> GetContestants(int eventUid, int from, bool filter)
        {
            return FindEvent(Load(), eventUid).Contestants.ToDictionary(x => x.Startnummer);
        }

        /// <summary>
        /// The chips are searched as their stored ';'-joined text, so part of a chip matches too; a
        /// contestant holding the exact chip comes first. Unless <paramref name="chipOnly"/>, the
        /// bib number matches as well.
        /// </summary>
        public Deltaker GetContestantByChip(int eventUid, string chip, bool chipOnly)
        {
            return FindEvent(Load(), eventUid).Contestants
                .Where(x => x.Chips.Contains(chip) || (!chipOnly && x.Startnummer.ToString() == chip))
                .OrderByDescending(x => x.Chips.Split(';').Contains(chip))
                .FirstOrDefault() ?? throw WebError(HttpStatusCode.NotFound);
        }

        public Deltaker GetContestantByBib(int eventUid, int bib)
        {
            return FindEvent(Load(), eventUid).Contestants.FirstOrDefault(x => x.Startnummer == bib)
                ?? throw WebError(HttpStatusCode.NotFound);
        }

        /// <summary>Makes Chip1 the contestant's chip and writes it to the file; false for an unknown bib.</summary>
        public bool SetChips(int eventUid, int bib, SetChipsRequest request)
        {
            var data = Load();
            var contestant = FindEvent(data, eventUid).Contestants.FirstOrDefault(x => x.Startnummer == bib);
            if (contestant == null)
            {
                return false;
            }
            contestant.Chips = request.Chip1;
            Save(data);
            return true;
        }

        private User SignedInUser(DataFile data)
        {
            this.headers.TryGetValue("apikey", out var key);
            return data.Users.FirstOrDefault(x => key != null && x.Keys.TryGetValue(key, out var expires) && expires > DateTime.Now)
                ?? throw WebError(HttpStatusCode.Unauthorized);
        }

        private Event FindEvent(DataFile data, int eventUid)
        {
            return SignedInUser(data).Events.FirstOrDefault(x => x.UID == eventUid)
                ?? throw WebError(HttpStatusCode.NotFound);
        }

        private static AggregateException WebError(HttpStatusCode status)
        {
            return new AggregateException(new WebException($"The remote server returned an error: ({(int)status}) {status}.", WebExceptionStatus.ProtocolError));
        }

        private static string DataPath => Environment.GetEnvironmentVariable("EVENTAPI_DATA") ?? "eventapi.json";

        private static DataFile Load()
        {
            return JsonSerializer.Deserialize<DataFile>(File.ReadAllText(DataPath));
        }

        private static void Save(DataFile data)
        {
            File.WriteAllText(DataPath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

namespace Common.DAO
{
    /// <summary>An event.</summary>
    public class Arrangement
    {
        public int UID { get; set; }
        public string Navn { get; set; }
    }

    /// <summary>A contestant in an event.</summary>
    public class Deltaker
    {
        public int Startnummer { get; set; }
        /// <summary>The contestant's chips, separated by ';'.</summary>
        public string Chips { get; set; }
        public Utover Utover { get; set; }
        public string KlubbTeamFormatert { get; set; }
    }

    /// <summary>The athlete behind a contestant.</summary>
    public class Utover
    {
        public string NavnFormatert { get; set; }
    }
}

namespace Common.EQ.Data
{
    public class ApiAccess
    {
        /// <summary>The key to send in the "apikey" header.</summary>
        public string Header { get; set; }
    }
}

namespace EQ.Data
{
    public class UserLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>How many hours the key lasts.</summary>
        public int TTL { get; set; }
    }
}

namespace Common.Timing
{
    public class SetChipsRequest
    {
        public string Chip1 { get; set; }
    }
}
