/*
 * Five transaction sources numbered 1 to 5; default value 0 matches no member.
 */
namespace TimeRecorder.Classes
{
    public enum TransactionSourceType
    {
        Manual = 1,
        MiniTrack = 2,
        MyLaps = 3,
        Ubidium = 4,
        Emit = 5,
    }
}
