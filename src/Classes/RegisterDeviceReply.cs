/*
 * Shape of one element of the registration URL's JSON array reply.
 */
namespace TimeRecorder.Classes
{
    internal class RegisterDeviceReply
    {
        public required string deviceid { get; set; }
        public required string devicedescription { get; set; }
        public ulong tuidcounter { get; set; }
    }
}
