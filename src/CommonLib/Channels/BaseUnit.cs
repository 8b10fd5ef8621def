/*
 * Defines the shared shape of units in the tree: a Uuid fixed at construction, a settable
 * ParentUuid linking a unit to its parent, and common descriptive fields. Two abstract branches
 * fix DataType in their constructors. Components carry network, time-zone and setup data, while
 * channels carry a subtype and a map of attached entities. Concrete classes then set ChannelType.
 */
using System;
using System.Collections.Generic;
using CommonLib.Channels.Entities;

namespace CommonLib.Channels
{
    public abstract class BaseUnit
    {
        public BaseUnit(Guid uuid, Guid parent_uuid)
        {
            Uuid = uuid;
            ParentUuid = parent_uuid;
        }

        public Guid Uuid { get; }
        public Guid ParentUuid { get; set; }
        /// <summary>
        /// Both type properties have protected setters: DataType is set by BaseComponent or
        /// BaseChannel, ChannelType by each concrete class's constructor.
        /// </summary>
        public DATA_TYPE DataType { get; protected set; }
        public CHANNEL_TYPE ChannelType { get; protected set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PeerAddress { get; set; }
        public string Extension { get; set; }
        public string Name2 { get; set; }
        public uint Capability { get; set; }
        public Guid ExtUuid { get; set; }
        public bool Disable { get; set; }
        public int Order { get; set; }
        public DateTime CreateTime { get; set; }
        public uint Status { get; set; }
        /// <summary>
        /// Free-form string parameters; the example program stores an OID here under
        /// TEMP_PARAM_KEY.OID.
        /// </summary>
        public Dictionary<string, string> m_lstTempParam = new Dictionary<string, string>();

        /// <summary>
        /// Returns the runtime class name, e.g. "Recorder" for a Recorder, unless a subclass
        /// overrides it.
        /// </summary>
        public virtual string TypeName
        {
            get { return GetType().Name; }
        }
    }

    public abstract class BaseComponent : BaseUnit
    {
        public BaseComponent(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            DataType = DATA_TYPE.COMPONENT;
        }

        /// <summary>
        /// NetInfo and m_TimeZone start as fresh instances, so a new component has no addresses and
        /// a zone with an empty name at offset 0.
        /// </summary>
        public NetworkInfo NetInfo { get; set; } = new NetworkInfo();
        public DeviceTimeZone m_TimeZone = new DeviceTimeZone();
        public string SetupURI { get; set; }
    }

    public abstract class BaseChannel : BaseUnit
    {
        public BaseChannel(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            DataType = DATA_TYPE.CHANNEL;
        }

        public int ChannelSubType { get; set; }
        /// <summary>
        /// Maps each attached entity's Guid to its ENTITY_TYPE.
        /// </summary>
        public Dictionary<Guid, ENTITY_TYPE> m_lstEntity = new Dictionary<Guid, ENTITY_TYPE>();
    }
}
