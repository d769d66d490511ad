// Stand-in for the Emit message of the maker's shared library, which can't be had here. It parses
// one line from an Emit timing unit. The unit's real line format is not known here, so this one
// is used (ASCII, one message a line, fields separated by ';'):
//
//   STX kind;serial;time;fields... CR LF
//
//   ST;<serial>;<time>;<hw type>;<code>;<stored>   status: hardware type (e.g. ECU), the unit's
//                                                  code and how many passings it has in memory
//   DC;<serial>;<time>;<reason>                    the unit lost something, e.g. its antenna
//   TG;<serial>;<time>;<chip>;<code>               a chip passed the unit
//   SH;<serial>;<time>;<chip>;<lane>;<misses>      a shooting result
//   IO;<serial>;<time>;<port>;<1|0>                a GPIO port went high (1) or low (0)
//
// <time> is the unit's clock, HH:mm:ss.fff, taken as today. Code, stored, lane, misses and port
// are integers. EmitController hands over each line without its CR LF; the STX is optional here.
// A line that doesn't match gives an ERROR message naming it.
using System.Globalization;

namespace Common.Timing.Emit
{
    public class EmitMessage
    {
        public enum EmitMessageType
        {
            Status,
            Disconnected,
            Tag,
            Shooting,
            GPIO,
            ERROR,
        }

        public EmitMessageType MessageType { get; set; }
        public string SerialNumber { get; set; }
        public string ChipId { get; set; }
        public DateTime Time { get; set; }
        public string HWType { get; set; }
        public string StatusString { get; set; }
        public string ShortStatusString { get; set; }
        public string Error { get; set; }
        public int Code { get; set; }
        public int Lane { get; set; }
        public int Misses { get; set; }
        public int Port { get; set; }
        public bool High { get; set; }

        public EmitMessage()
        {
        }

        public EmitMessage(Exception ex)
        {
            this.MessageType = EmitMessageType.ERROR;
            this.Time = DateTime.Now;
            this.Error = ex.Message;
        }

        public EmitMessage(string line)
        {
            var fields = line.TrimStart('\x02').Split(';');
            if (!this.parse(fields))
            {
                this.MessageType = EmitMessageType.ERROR;
                this.Time = DateTime.Now;
                this.Error = "Unreadable line: " + line.TrimStart('\x02');
            }
        }

        private bool parse(string[] f)
        {
            if (f.Length < 3 || !DateTime.TryParseExact(f[2], "HH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
            {
                return false;
            }
            this.SerialNumber = f[1];
            this.Time = time;
            int[] n;
            switch (f[0])
            {
                case "ST" when f.Length == 6 && integers(f, 4, out n):
                    this.MessageType = EmitMessageType.Status;
                    this.HWType = f[3];
                    this.Code = n[0];
                    this.ShortStatusString = $"{f[3]} C{n[0]}";
                    this.StatusString = $"{f[3]} code {n[0]}, {n[1]} stored, clock {f[2]}";
                    return true;
                case "DC" when f.Length == 4:
                    this.MessageType = EmitMessageType.Disconnected;
                    this.Error = f[3];
                    return true;
                case "TG" when f.Length == 5 && integers(f, 4, out n):
                    this.MessageType = EmitMessageType.Tag;
                    this.ChipId = f[3];
                    this.Code = n[0];
                    return true;
                case "SH" when f.Length == 6 && integers(f, 4, out n):
                    this.MessageType = EmitMessageType.Shooting;
                    this.ChipId = f[3];
                    this.Lane = n[0];
                    this.Misses = n[1];
                    return true;
                case "IO" when f.Length == 5 && integers(f, 3, out n) && n[1] <= 1 && n[1] >= 0:
                    this.MessageType = EmitMessageType.GPIO;
                    this.Port = n[0];
                    this.High = n[1] == 1;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Parses the fields from index start to the end as integers.</summary>
        private static bool integers(string[] f, int start, out int[] values)
        {
            values = new int[f.Length - start];
            for (int i = start; i < f.Length; i++)
            {
                if (!int.TryParse(f[i], NumberStyles.None, CultureInfo.InvariantCulture, out values[i - start]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
