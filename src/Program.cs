using TimeRecorder.ChronoTrack;
using TimeRecorder.Classes;

namespace TimeRecorder
{
    internal static class Program
    {
        /// <summary>
        /// Loads the stored state (journal folder, TUID counter, ChronoTrack controllers) before
        /// the main window asks for the device id. The process ends when the main window has closed,
        /// as Mono would otherwise wait for threads still blocked in a socket call or a retry loop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            ApplicationConfiguration.Initialize();
            FileDAO.Instance.Initialize();
            SequenceDAO.Instance.Initialize();
            ChronoTrackControllerRegistry.Instance.Initialize();
            Application.Run(new MainForm(new Recorder()));
            Environment.Exit(0);
        }
    }
}
