/*
 * Defines entities that hang off a channel by ParentUuid. Like BaseUnit, each carries its own
 * Uuid, and it also has capability and status bits. Type is assigned in constructors, and a
 * channel's m_lstEntity keys entity Guids to these same ENTITY_TYPE values.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Channels.Entities
{
    public abstract class BaseEntity
    {
        public BaseEntity(Guid uuid, Guid parent_uuid)
        {
            Uuid = uuid;
            ParentUuid = parent_uuid;
        }

        public Guid Uuid { get; }
        public Guid ParentUuid { get; set; }
        public ENTITY_TYPE Type { get; protected set; }
        public uint Capability { get; set; }
        public uint Status { get; set; }
        public Dictionary<string, string> m_lstTempParam = new Dictionary<string, string>();
    }

    /// <summary>
    /// Not abstract, so a plain video entity can be created directly with Type VIDEO.
    /// </summary>
    public class BaseVideoEntity : BaseEntity
    {
        public BaseVideoEntity(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            Type = ENTITY_TYPE.VIDEO;
        }

        public uint m_nVideoCodecCap = 0;
        public uint m_nAudioCodecCap = 0;
    }

    public class PlaybackVideoEntity : BaseVideoEntity
    {
        public PlaybackVideoEntity(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            // Runs after BaseVideoEntity's constructor has set VIDEO, so a playback entity ends up
            // with VIDEO_PLAYBACK.
            Type = ENTITY_TYPE.VIDEO_PLAYBACK;
        }

        public uint m_nPlayCap = 0;
        public uint m_nSpeedCap = 0;
        public uint m_nSlowSpeedCap = 0;
    }

    public class TalkEntity : BaseEntity
    {
        public TalkEntity(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            Type = ENTITY_TYPE.TALK;
        }

        public int m_nCodec = 0;
        public int m_nSampleRate = 0;
        public int m_nBitsPerSample = 0;
        public int m_nChannel = 0;
        public int m_nFrameSize = 0;
    }
}
