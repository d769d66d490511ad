/*
 * Three transaction kinds numbered from 1, so default value 0 matches no member.
 */
namespace TimeRecorder.Classes
{
    public enum TransType
    {
        TIM = 1,
        SHO = 2,
        MK = 3,
    }
}
