/*
 * User control that shows one device's id, status, last activity and last tag in four stacked
 * labels, updated in place through SetData.
 */
using System.Windows.Forms;
using TimeRecorder.Classes;

namespace TimeRecorder.ChronoTrack
{
    public partial class ChronoTrackBox : UserControl
    {
        public ChronoTrackBox(string deviceID)
        {
            InitializeComponent();

            this.lblName.Text = deviceID;
        }

        /// <summary>
        /// A null argument keeps that label's current text, so a caller can update a single field
        /// on its own.
        /// </summary>
        internal void SetData(string displayStatus = null, string lastActivity = null, string lastTag = null)
        {
            this.lblStatus.Text = displayStatus ?? this.lblStatus.Text;
            this.lblLastActivity.Text = lastActivity ?? this.lblLastActivity.Text;
            this.lblLastTag.Text = lastTag ?? this.lblLastTag.Text;
        }
    }
}
