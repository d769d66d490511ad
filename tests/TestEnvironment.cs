using TimeRecorder.Classes;

namespace TimeRecorder.Tests
{
    /// <summary>
    /// Points the program's stored state at a fresh folder and its uploads at a closed loopback
    /// port, and gives Util a device id, as the program's start does.
    /// </summary>
    internal static class TestEnvironment
    {
        public static string Prepare()
        {
            // The program's loops (clock, uploads, listeners) keep pool threads for good; with
            // enough threads each test's own tasks start at once.
            ThreadPool.SetMinThreads(64, 64);
            var folder = Path.Combine(Path.GetTempPath(), "timerecorder-tests", Guid.NewGuid().ToString("N"));
            Properties.Settings.Default.ApplicationDataFolder = folder;
            Properties.Settings.Default.PrimarySmsHostname = "127.0.0.1";
            Properties.Settings.Default.PrimarySmsPort = 1;
            FileDAO.Instance.Initialize();
            SequenceDAO.Instance.Initialize();
            Util.Instance.DeviceID = "1A2B";
            return folder;
        }
    }
}
