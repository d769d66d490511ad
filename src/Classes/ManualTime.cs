/*
 * Data holder for a numbered time with optional bib and time, a TUID and an upload flag.
 */
using System;

namespace TimeRecorder.Classes
{
    internal class ManualTime
    {
        public int SequenceNumber { get; set; }
        public int? Bib { get; set; }
        public DateTime? Time { get; set; }
        public ulong TUID { get; set; }
        public bool Uploaded { get; set; }
    }
}
