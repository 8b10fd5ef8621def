/*
 * Enumerations shared across the library: unit and entity kinds, stream slots, address families
 * and recorder kinds. All take default values counting up from zero.
 */
using System;

namespace CommonLib
{
    public enum DATA_TYPE
    {
        COMPONENT,
        CHANNEL
    }

    // GetChannelsUnderCamera sorts by this value: access priority, high to low
    public enum CHANNEL_TYPE
    {
        CAMERA,
        SENSOR,
        RELAY,
        RS485CONTROLLER,
        RECORDER,
        MULTIGATEWAY,
        MANAGEMENTSRV
    }

    public enum ENTITY_TYPE
    {
        VIDEO,
        VIDEO_PLAYBACK,
        TALK
    }

    public enum PROFILE_TYPE
    {
        MASTER,
        SLAVE1,
        SLAVE2,
        SLAVE3,
        SLAVE4,
        /// <summary>
        /// PROFILE_1 to PROFILE_5 alias MASTER to SLAVE4, so both names reach the same Camera
        /// profile slot, 0 to 4.
        /// </summary>
        PROFILE_1 = MASTER,
        PROFILE_2 = SLAVE1,
        PROFILE_3 = SLAVE2,
        PROFILE_4 = SLAVE3,
        PROFILE_5 = SLAVE4
    }

    public enum ADDRESS_TYPE
    {
        IPV4,
        IPV6
    }

    public enum RECORDER_TYPE
    {
        NVR,
        DVR
    }

    /// <summary>
    /// REMOVED is bit 0x1; as a [Flags] enum over uint it can be combined with other bits.
    /// </summary>
    [Flags]
    public enum ProfileCap : uint
    {
        REMOVED = 0x1
    }
}
