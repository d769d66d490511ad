/*
 * Plain data holder that UDPListener fills from one parsed datagram, either a timed read or a
 * status report, before Util turns it into a Transaction.
 */
using System;
using TimeRecorder.Classes;

namespace TimeRecorder.ChronoTrack
{
    /// <summary>
    /// Data sent from a mini track device
    /// </summary>
    public class MiniTrackTimedEvent
    {
        public EventType Type { get; set; }
        public int Tag { get; set; }
        public DateTime Time { get; set; }
        public string MacAddress { get; set; }
        public int GatorNumber { get; set; }
        public string IpAddress { get; set; }
        public int Antennas {  get; set; }

        public MiniTrackTimedEvent()
        {

        }
    }
}
