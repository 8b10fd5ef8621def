/*
 * Defines the component classes, each setting ChannelType in its constructor and inheriting
 * network, time-zone and setup data from BaseComponent. Only Recorder adds fields: its recorder
 * kind, an authority key and a configurable flag.
 */
using System;

namespace CommonLib.Channels
{
    public class Recorder : BaseComponent
    {
        public Recorder(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.RECORDER;
        }

        public RECORDER_TYPE RecorderType { get; set; }
        public string UserAuthorityKey { get; set; }
        public bool Configurable { get; set; }
    }

    public class MediaGateway : BaseComponent
    {
        public MediaGateway(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.MULTIGATEWAY;
        }
    }

    public class ManagementServer : BaseComponent
    {
        public ManagementServer(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid)
        {
            ChannelType = CHANNEL_TYPE.MANAGEMENTSRV;
        }
    }
}
