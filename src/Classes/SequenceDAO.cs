/*
 * Persists the TUID counter as the first line of a "sequence" file in the application data folder.
 * Initialize creates the folder and loads the stored value into Util.Instance.TUIDCounter, using 1
 * when the file is missing or empty. SetSequenceNumber overwrites the file with a new value.
 */
using log4net;
using System.IO;
using TimeRecorder.Emit;

namespace TimeRecorder.Classes
{
    public class SequenceDAO
    {
        public static SequenceDAO Instance { get; } = new SequenceDAO();

        private SequenceDAO()
        {
        }

        public void Initialize()
        {
            appDataDirectory = Properties.Settings.Default.ApplicationDataFolder;
            if (!Directory.Exists(appDataDirectory))
            {
                Directory.CreateDirectory(appDataDirectory);
            }
            Util.Instance.TUIDCounter = GetSequenceNumber();
        }

        public void SetSequenceNumber(ulong sequenceNumber)
        {
            var file = Path.Combine(appDataDirectory, SEQUENCE_FILE_NAME);
            File.Create(file).Close();
            File.WriteAllLines(file, new[] { sequenceNumber.ToString() });
        }

        private ulong GetSequenceNumber()
        {
            var file = Path.Combine(appDataDirectory, SEQUENCE_FILE_NAME);
            if (!File.Exists(file))
            {
                return 1;
            }

            var data = File.ReadAllLines(file);
            if (data.Length == 0)
            {
                return 1;
            }

            // ulong.Parse throws on a first line that is blank or not a whole number, which makes
            // Initialize fail.
            return ulong.Parse(data[0]);
        }

        private string appDataDirectory;

        private const string SEQUENCE_FILE_NAME = "sequence";
    }
}
