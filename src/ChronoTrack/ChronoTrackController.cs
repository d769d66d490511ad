/*
 * Controller record read from the web service list or from the JSON cache; the registry keys it by
 * MacAddress.
 */
using System;

namespace TimeRecorder.ChronoTrack
{
    public class ChronoTrackController
    {
        public required string Serial { get; set; }
        public required string MacAddress { get; set; }
        public DateTime? LastSeen { get; set; }
        public int? ArrangorUID { get; set; }
        public int? ActiveOffset { get; set; }
    }
}
