/*
 * Names eight event kinds with fixed integer codes from 0 to 7.
 */
namespace TimeRecorder.Classes
{
    public enum EventType
    {
        Gpio = 0,
        Immediate = 1,
        Tag = 2,
        Active = 3,
        Status = 4,
        Disconnected = 5,
        Shooting = 6,
        Passive = 7,
    }
}
