/*
 * Defines keys with fixed, non-sequential integer codes, each tagged through OriginalName with its
 * protobuf name for protobuf reflection.
 */
using Google.Protobuf.Reflection;

namespace PelvaNor.Ubidium
{
    public enum Key
    {
        /// <summary>
        /// Zero is the value an unset protobuf field reads as.
        /// </summary>
        [OriginalName("KEY_UNSPECIFIED")]
        Unspecified = 0,
        /// <summary>
        /// Codes don't follow declaration order: Ok is 28, Back 14.
        /// </summary>
        [OriginalName("KEY_OK")]
        Ok = 28,
        [OriginalName("KEY_BACK")]
        Back = 14,
        [OriginalName("KEY_UP")]
        Up = 103,
        [OriginalName("KEY_DOWN")]
        Down = 108,
        [OriginalName("KEY_LEFT")]
        Left = 105,
        [OriginalName("KEY_RIGHT")]
        Right = 106,
        [OriginalName("KEY_SCREEN_1")]
        Screen1 = 59,
        [OriginalName("KEY_SCREEN_2")]
        Screen2 = 60,
        [OriginalName("KEY_SCREEN_3")]
        Screen3 = 61,
        [OriginalName("KEY_SCREEN_4")]
        Screen4 = 62,
        [OriginalName("KEY_START")]
        Start = 88,
    }
}
