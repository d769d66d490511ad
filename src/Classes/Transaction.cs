/*
 * One timing read or status message, built by Util from any source and formatted by
 * StreamManagerConnection into an upload line.
 */
using System;

namespace TimeRecorder.Classes
{
    public class Transaction
    {
        public required string DeviceID { get; set; }
        public Guid UUID { get; set; }
        public UInt64 TUID { get; set; }
        public DateTime Time { get; set; }
        public string BibTag { get; set; }
        public TransType TransType { get; set; }
        public required string TextContent { get; set; }
        public int AntennaID { get; set; }

        public EventType EventType { get; set; }

        public TransactionSourceType TransactionSourceType { get; set; }

        public bool SyncedPrimary { get; set; }

        /// <summary>
        /// Gpio events give "K", Immediate events give "I", and all others give an empty prefix.
        /// </summary>
        public string TransactionPrefix => EventType == EventType.Gpio ? "K" : (EventType == EventType.Immediate ? "I" : "");
        public string DisplayStatus { get; internal set; }
    }
}
