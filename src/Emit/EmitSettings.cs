/*
 * Describes one Emit device link: a serial port with its speed, otherwise a TCP "host:port"
 * address.
 */
namespace TimeRecorder.Emit
{
    public class EmitSettings
    {
        public string SerialPort { get; set; }
        public int Speed { get; internal set; }
        public bool CloseRequested { get; internal set; }
        public string TcpAddress { get; internal set; }
    }
}
