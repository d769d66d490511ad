/*
 * Running tally for one device: read counts, last read, sync count, and status with an optional
 * timeout. It also holds bags of handled TUIDs, read bibs and primary-synced TUIDs.
 */
using System;
using System.Collections.Concurrent;

namespace TimeRecorder.Classes
{
    internal class SummaryLine
    {
        public required string DeviceID { get; set; }
        public int Count { get; set; }
        public int Unique { get; set; }
        public string LastRead { get; set; }
        public int SyncedPrimary { get; set; }
        /// <summary>
        /// ConcurrentBag accepts concurrent adds but keeps duplicates and has no keyed lookup, so a
        /// membership check scans the whole bag.
        /// </summary>
        public required ConcurrentBag<UInt64> AlreadyHandledTUIDS { get; set; }
        public required ConcurrentBag<string> ReadBibs { get; set; }
        public required ConcurrentBag<UInt64> PrimarySyncedTUIDS { get; set; }
        public required string Status { get; set; }
        public DateTime LastActivity { get; internal set; }
        public TimeSpan? StatusTimeout { get; internal set; }
        public bool Disconnected { get; internal set; }
    }
}
