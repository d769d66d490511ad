/*
 * Pairs a timed event with its DataGridView row.
 */
using System.Windows.Forms;

namespace TimeRecorder.Classes
{
    internal class ListRow
    {
        public required ChronoTrack.MiniTrackTimedEvent TimedEvent { get; set; }
        public required DataGridViewRow Row { get; set; }
    }
}
