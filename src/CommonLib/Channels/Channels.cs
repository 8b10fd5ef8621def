/*
 * Defines the concrete channel classes, each fixing ChannelType in its constructor. Camera adds
 * video, audio, PTZ and mask settings plus a per-slot video profile table. Sensors and RS485
 * controllers keep lists of camera Guids, and relays keep a relay type.
 */
using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace CommonLib.Channels
{
    public class Camera : BaseChannel
    {
        // the profile number that feeds each stream slot, indexed by PROFILE_TYPE
        private uint[] m_arrVideoProfile = new uint[5];

        public Camera(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.CAMERA;
        }

        /// <summary>
        /// PROFILE_1 and MASTER both read index 0; a PROFILE_TYPE cast from a number outside 0 to 4
        /// throws IndexOutOfRangeException, and the setter below behaves the same.
        /// </summary>
        public uint GetVideoProfile(PROFILE_TYPE type)
        {
            return m_arrVideoProfile[(int)type];
        }

        public void SetVideoProfile(PROFILE_TYPE type, uint nProfile)
        {
            m_arrVideoProfile[(int)type] = nProfile;
        }

        public int m_nPtclType = 0;
        public int m_nInstType = 0;
        public int m_nLensType = 0;
        public bool m_bVideoOn = false;
        public bool m_bAudioOn = false;
        public bool m_bCovert = false;
        public float m_fAngle = 0;
        public string m_strShortCut = "";
        public uint m_nPtzCap = 0;
        /// <summary>
        /// Camera is a channel, not a BaseComponent, so it declares its own NetInfo and SetupURI
        /// rather than inheriting them.
        /// </summary>
        public NetworkInfo NetInfo { get; set; } = new NetworkInfo();
        public string SetupURI { get; set; }
        public List<MaskRect> m_ltMask = new List<MaskRect>();
    }

    public class Sensor : BaseChannel
    {
        public Sensor(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.SENSOR;
        }

        /// <summary>
        /// Camera Guids linked to this sensor, kept as a plain list that accepts duplicates.
        /// </summary>
        public List<Guid> m_lstCameraGuid = new List<Guid>();
    }

    public class Relay : BaseChannel
    {
        public Relay(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.RELAY;
        }

        public int m_nRelayType = 0;
    }

    // RS485 controller
    public class Epos : BaseChannel
    {
        public Epos(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.RS485CONTROLLER;
        }

        public List<Guid> m_lstCameraGuid = new List<Guid>();
    }
}
