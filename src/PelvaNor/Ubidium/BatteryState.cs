using Google.Protobuf.Reflection;

namespace PelvaNor.Ubidium
{
    /// <summary>
    /// Values and OriginalName strings mirror a protobuf enum; changing either breaks wire or JSON
    /// mapping with the device.
    /// </summary>
    public enum BatteryState
    {
        [OriginalName("BATTERY_STATE_UNSPECIFIED")]
        Unspecified = 0,
        [OriginalName("BATTERY_STATE_DISCHARGING")]
        Discharging = 1,
        [OriginalName("BATTERY_STATE_CHARGING")]
        Charging = 2,
        [OriginalName("BATTERY_STATE_IDLE")]
        Idle = 3,
    }
}
