using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using Xunit;

namespace DataCenterLib.Tests
{
    public class MGDataCenterTests
    {
        // the ninth byte (characters 16-17) is the channel slot
        private const string CameraOid = "0A0B0C0D0E0F101101";
        /// <summary>
        /// Byte form of CameraOid, so both lookup overloads must resolve to the same unit.
        /// </summary>
        private static readonly byte[] CameraByteOid = { 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x01 };
        /// <summary>
        /// Differs from CameraOid before the ninth byte but shares slot 01, so the sensor counts as
        /// being on the camera's slot.
        /// </summary>
        private const string SensorOid = "0A0B0C0D0E0F102201";
        /// <summary>
        /// Matches CameraOid except for the ninth byte, which makes it a different slot.
        /// </summary>
        private const string OtherSlotOid = "0A0B0C0D0E0F101102";

        private readonly MGDataCenter m_DataCenter = new MGDataCenter();
        private readonly Recorder m_Nvr;
        private readonly Sensor m_Sensor;
        private readonly CameraEx m_Camera;

        /// <summary>
        /// The recorder is added first so the sensor and camera have a registered parent.
        /// </summary>
        public MGDataCenterTests()
        {
            m_Nvr = (Recorder)Add(MakeRecorder(Guid.NewGuid()));
            // the sensor's Uuid sorts before the camera's
            m_Sensor = (Sensor)Add(WithOid(new Sensor(new Guid("10000000-0000-0000-0000-000000000000"), m_Nvr.Uuid), SensorOid));
            // It is built as a Camera but comes back as a CameraEx, because AddChannel can replace
            // the unit through its ref argument.
            m_Camera = (CameraEx)Add(WithOid(new Camera(new Guid("20000000-0000-0000-0000-000000000000"), m_Nvr.Uuid), CameraOid));
        }

        private static Recorder MakeRecorder(Guid uuid)
        {
            Recorder recorder = new Recorder(uuid, GlobalValue.MediaGatewayUuid) { Name = "NVR", RecorderType = RECORDER_TYPE.NVR, SetupURI = "http://127.0.0.1/setup" };
            recorder.NetInfo.m_lstAddress.Add(new AddressInfo { m_AddressType = ADDRESS_TYPE.IPV4, m_strAddress = "127.0.0.10", m_nPort = 8000 });
            recorder.m_TimeZone.m_strName = "KST";
            recorder.m_TimeZone.m_nUtcOffset = 540;
            return recorder;
        }

        private static T WithOid<T>(T unit, string strOID) where T : BaseUnit
        {
            unit.m_lstTempParam[TEMP_PARAM_KEY.OID] = strOID;
            return unit;
        }

        /// <summary>
        /// Returns the instance the data center stored, which may not be the one passed in.
        /// </summary>
        private BaseUnit Add(BaseUnit unit)
        {
            m_DataCenter.AddChannel(ref unit);
            return unit;
        }

        private (bool, bool) Update(BaseUnit unit)
        {
            m_DataCenter.UpdateChannel(unit, out bool bAttributeChanged, out bool bStatusChanged);
            return (bAttributeChanged, bStatusChanged);
        }

        // registers make(uuid), then merges make(uuid) with change applied
        private (bool, bool) AddThenUpdate<T>(Func<Guid, T> make, Action<T> change, Guid uuid = default) where T : BaseUnit
        {
            // The default means a fresh Uuid, so each call registers its own unit and earlier
            // calls don't affect later ones.
            uuid = uuid == Guid.Empty ? Guid.NewGuid() : uuid;
            Add(make(uuid));
            // A second, separately built object, so the merge has to compare values rather than
            // references.
            T update = make(uuid);
            change(update);
            return Update(update);
        }

        private (bool, bool) UpdateEntity(BaseEntity entity)
        {
            m_DataCenter.UpdateEntity(entity, out bool bAttrChanged, out bool bStatusChanged);
            return (bAttrChanged, bStatusChanged);
        }

        [Fact]
        public void AddChannel_RegistersUnitAndStatusOfCamerasAndSensors()
        {
            Assert.IsType<CameraEx>(m_DataCenter.GetChannel(m_Camera.Uuid));
            Assert.Same(m_Nvr, m_DataCenter.GetChannel(m_Nvr.Uuid));
            Assert.NotNull(m_DataCenter.GetObjectStatus(m_Camera.Uuid));
            Assert.Equal(m_Nvr.Uuid, m_DataCenter.GetObjectStatus(m_Sensor.Uuid).m_ParantUuid);
            // Only cameras and sensors get a status entry, so the recorder has none.
            Assert.Null(m_DataCenter.GetObjectStatus(m_Nvr.Uuid));
        }

        [Fact]
        public void UpdateChannel_AddsUnknownUnitAndMergesChanges()
        {
            Relay relay = new Relay(Guid.NewGuid(), m_Nvr.Uuid);
            // An unknown unit is stored as passed and reports both kinds of change.
            Assert.Equal((true, true), Update(relay));
            Assert.Same(relay, m_DataCenter.GetChannel(relay.Uuid));

            CameraEx update = new CameraEx(m_Camera) { Name = "Gate", Status = 1 };
            update.m_lstTempParam[TEMP_PARAM_KEY.EVENT_REC_ON] = "1";
            Assert.Equal((true, true), Update(update));
            Assert.Equal("Gate", m_Camera.Name);
            Assert.Equal(1u, m_Camera.Status);
            Assert.Equal("1", m_Camera.m_lstTempParam[TEMP_PARAM_KEY.EVENT_REC_ON]);
            // Merging an unchanged copy of the stored camera reports no change.
            Assert.Equal((false, false), Update(new CameraEx(m_Camera)));
        }

        [Fact]
        public void UpdateChannel_Recorder_ReportsAttributeOrStatusChange()
        {
            // an equal but distinct time zone and NetInfo is no change
            Assert.Equal((false, false), AddThenUpdate(MakeRecorder, r => { }));
            Assert.Equal((true, false), AddThenUpdate(MakeRecorder, r => r.Order = 3));
            Assert.Equal((true, false), AddThenUpdate(MakeRecorder, r => r.m_TimeZone.m_nUtcOffset = 60));
            Assert.Equal((true, false), AddThenUpdate(MakeRecorder, r => r.NetInfo.m_lstAddress[0].m_nPort = 9000));
            Assert.Equal((true, false), AddThenUpdate(MakeRecorder, r => r.UserAuthorityKey = "key"));
            // Status and SetupURI count as status changes here, not attribute changes.
            Assert.Equal((false, true), AddThenUpdate(MakeRecorder, r => r.Status = 1));
            Assert.Equal((false, true), AddThenUpdate(MakeRecorder, r => r.SetupURI = "http://127.0.0.1/other"));
        }

        [Fact]
        public void UpdateChannel_Camera_ReportsAttributeOrStatusChange()
        {
            Func<Guid, CameraEx> make = uuid => new CameraEx(uuid, m_Nvr.Uuid);
            Assert.Equal((false, false), AddThenUpdate(make, c => { }));
            Assert.Equal((true, false), AddThenUpdate(make, c => c.SetVideoProfile(PROFILE_TYPE.SLAVE3, 4)));
            Assert.Equal((true, false), AddThenUpdate(make, c => c.m_nPtzCap = 7));
            Assert.Equal((true, false), AddThenUpdate(make, c => c.NetInfo.m_lstAddress.Add(new AddressInfo { m_strAddress = "127.0.0.20", m_nPort = 80 })));
            // SetVideoProfileInfo counts as a status change, while SetVideoProfile counts as an
            // attribute change.
            Assert.Equal((false, true), AddThenUpdate(make, c => c.SetVideoProfileInfo(1, new VideoProfileInfo { m_nProfile = 1 })));
            Assert.Equal((false, true), AddThenUpdate(make, c => c.SetupURI = "rtsp://127.0.0.1/1"));
        }

        [Fact]
        public void UpdateChannel_SensorRelayAndRs485Controller()
        {
            Guid sensorUuid = Guid.NewGuid();
            // A new camera link on a sensor reports no change but is still merged into the stored
            // sensor.
            Assert.Equal((false, false), AddThenUpdate(uuid => new Sensor(uuid, m_Nvr.Uuid), s => s.m_lstCameraGuid.Add(m_Camera.Uuid), sensorUuid));
            Assert.Equal(new List<Guid> { m_Camera.Uuid }, ((Sensor)m_DataCenter.GetChannel(sensorUuid)).m_lstCameraGuid);

            Assert.Equal((true, false), AddThenUpdate(uuid => new Relay(uuid, m_Nvr.Uuid), r => r.m_nRelayType = 2));

            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            Func<Guid, Epos> make = uuid => new Epos(uuid, m_Nvr.Uuid) { m_lstCameraGuid = { first, second } };
            // Reordering the Epos camera list is no change. Replacing or adding a member is a
            // status change.
            Assert.Equal((false, false), AddThenUpdate(make, e => e.m_lstCameraGuid.Reverse()));
            Guid eposUuid = Guid.NewGuid();
            Assert.Equal((false, true), AddThenUpdate(make, e => e.m_lstCameraGuid[1] = m_Camera.Uuid, eposUuid));
            Assert.Contains(m_Camera.Uuid, ((Epos)m_DataCenter.GetChannel(eposUuid)).m_lstCameraGuid);
            Assert.Equal((false, true), AddThenUpdate(make, e => e.m_lstCameraGuid.Add(m_Camera.Uuid)));
        }

        [Fact]
        public void DeleteChannel_RemovesUnitWithItsStatusOrEntities()
        {
            m_DataCenter.DeleteChannel(m_Sensor.Uuid);
            Assert.Null(m_DataCenter.GetChannel(m_Sensor.Uuid));
            Assert.Null(m_DataCenter.GetObjectStatus(m_Sensor.Uuid));

            BaseEntity entity = new BaseVideoEntity(Guid.NewGuid(), m_Camera.Uuid);
            m_DataCenter.AddEntity(ref entity);
            // DeleteChannelWithEntity removes only the entities listed in the unit's m_lstEntity.
            m_Camera.m_lstEntity[entity.Uuid] = ENTITY_TYPE.VIDEO;
            m_DataCenter.DeleteChannelWithEntity(m_Camera.Uuid);
            Assert.Null(m_DataCenter.GetEntity(entity.Uuid));
            Assert.Null(m_DataCenter.GetChannel(m_Camera.Uuid));
        }

        [Fact]
        public void GetChannel_FindsUnitByOidUnderItsParentOnly()
        {
            Assert.Same(m_Camera, m_DataCenter.GetChannel(CameraOid));
            Assert.Same(m_Camera, m_DataCenter.GetChannel(CameraByteOid));
            Assert.Same(m_Camera, m_DataCenter.GetChannel(CameraOid, m_Nvr.Uuid));
            Assert.Same(m_Camera, m_DataCenter.GetChannel(CameraByteOid, m_Nvr.Uuid));
            // An empty parent is not a wildcard and matches nothing.
            Assert.Null(m_DataCenter.GetChannel(CameraOid, Guid.Empty));
            Assert.Null(m_DataCenter.GetChannel(CameraByteOid, Guid.Empty));
            Assert.Null(m_DataCenter.GetChannel(CameraOid, Guid.NewGuid()));
            Assert.Null(m_DataCenter.GetChannel(CameraByteOid, Guid.NewGuid()));
        }

        [Fact]
        public void CopyChannelWithoutClientData_OnlyOntoTheSameUnit()
        {
            CameraEx source = new CameraEx(m_Camera) { Name = "Lobby" };
            source.SetVideoProfile(PROFILE_TYPE.SLAVE1, 2);
            Assert.True(m_DataCenter.CopyChannelWithoutClientData(source, m_Camera));
            Assert.Equal("Lobby", m_Camera.Name);
            Assert.Equal(2u, m_Camera.GetVideoProfile(PROFILE_TYPE.SLAVE1));

            // A source with another Uuid or another type returns false and leaves the target as it
            // was.
            Assert.False(m_DataCenter.CopyChannelWithoutClientData(new CameraEx(Guid.NewGuid(), m_Nvr.Uuid) { Name = "Other" }, m_Camera));
            Assert.False(m_DataCenter.CopyChannelWithoutClientData(m_Sensor, m_Camera));
            Assert.Equal("Lobby", m_Camera.Name);
        }

        [Fact]
        public void GetSubChannel_FindsDeviceAtAddressUnderParent()
        {
            Assert.Same(m_Nvr, m_DataCenter.GetSubChannel(GlobalValue.MediaGatewayUuid, ADDRESS_TYPE.IPV4, "127.0.0.10", 8000));
            Assert.Null(m_DataCenter.GetSubChannel(GlobalValue.MediaGatewayUuid, ADDRESS_TYPE.IPV4, "127.0.0.10", 8001));
            // Only direct children of the given parent are searched, so the NVR is not found under
            // itself.
            Assert.Null(m_DataCenter.GetSubChannel(m_Nvr.Uuid, ADDRESS_TYPE.IPV4, "127.0.0.10", 8000));

            m_Camera.NetInfo.m_lstAddress.Add(new AddressInfo { m_AddressType = ADDRESS_TYPE.IPV6, m_strAddress = "::1", m_nPort = 554 });
            Assert.Same(m_Camera, m_DataCenter.GetSubChannel(m_Nvr.Uuid, ADDRESS_TYPE.IPV6, "::1", 554));
        }

        [Fact]
        public void GetChannelsUnderCamera_ListsNvrChannelsOfTheSlotCameraFirst()
        {
            Add(WithOid(new Camera(Guid.NewGuid(), m_Nvr.Uuid), OtherSlotOid));
            // The camera comes first even though the sensor's Uuid sorts before it. The other-slot
            // camera is left out.
            Assert.Equal(new List<BaseUnit> { m_Camera, m_Sensor }, m_DataCenter.GetChannelsUnderCamera(m_Camera));

            Recorder dvr = MakeRecorder(Guid.NewGuid());
            dvr.RecorderType = RECORDER_TYPE.DVR;
            Add(dvr);
            Camera dvrCamera = (Camera)Add(WithOid(new Camera(Guid.NewGuid(), dvr.Uuid), CameraOid));
            // Under a DVR the lookup gives null, not an empty list.
            Assert.Null(m_DataCenter.GetChannelsUnderCamera(dvrCamera));
        }

        [Fact]
        public void Entities_AddUpdateDelete()
        {
            BaseEntity entity = new BaseVideoEntity(Guid.NewGuid(), m_Camera.Uuid);
            m_DataCenter.AddEntity(ref entity);
            Assert.Same(entity, m_DataCenter.GetEntity(entity.Uuid));

            BaseVideoEntity update = new BaseVideoEntity(entity.Uuid, m_Camera.Uuid) { Status = 1 };
            // Merging an entity replaces the stored instance with the update.
            Assert.Equal((false, true), UpdateEntity(update));
            Assert.Same(update, m_DataCenter.GetEntity(entity.Uuid));

            m_DataCenter.DeleteEntity(entity.Uuid);
            Assert.Null(m_DataCenter.GetEntity(entity.Uuid));
        }

        [Fact]
        public void UpdateEntity_ReportsFieldsOfEachEntityType()
        {
            // An unknown entity is added and reports both kinds of change.
            Assert.Equal((true, true), UpdateEntity(new TalkEntity(Guid.NewGuid(), m_Camera.Uuid)));

            BaseVideoEntity video = new BaseVideoEntity(Guid.NewGuid(), m_Camera.Uuid);
            UpdateEntity(video);
            Assert.Equal((false, false), UpdateEntity(new BaseVideoEntity(video.Uuid, m_Camera.Uuid)));
            Assert.Equal((true, false), UpdateEntity(new BaseVideoEntity(video.Uuid, m_Camera.Uuid) { m_nAudioCodecCap = 2 }));

            PlaybackVideoEntity playback = new PlaybackVideoEntity(Guid.NewGuid(), m_Camera.Uuid);
            UpdateEntity(playback);
            Assert.Equal((true, false), UpdateEntity(new PlaybackVideoEntity(playback.Uuid, m_Camera.Uuid) { m_nSlowSpeedCap = 4 }));

            TalkEntity talk = new TalkEntity(Guid.NewGuid(), m_Camera.Uuid);
            UpdateEntity(talk);
            Assert.Equal((true, false), UpdateEntity(new TalkEntity(talk.Uuid, m_Camera.Uuid) { m_nSampleRate = 8000 }));
        }

        [Fact]
        public void ObjectStatus_UpdateAndDelete()
        {
            m_DataCenter.UpdateObjectStatus(new UnitStatus { m_Uuid = m_Camera.Uuid, m_nMotionTick = 5, m_nAlarmTick = 6, m_nDefocusTick = 4 });
            UnitStatus status = m_DataCenter.GetObjectStatus(m_Camera.Uuid);
            Assert.Equal(5u, status.m_nMotionTick);
            Assert.Equal(6u, status.m_nAlarmTick);
            Assert.Equal(4u, status.m_nDefocusTick);
            // Only the camera and the sensor hold a status.
            Assert.Equal(2, m_DataCenter.lstStatus.Count);

            m_DataCenter.DeleteObjectStatus(m_Camera.Uuid);
            Assert.Null(m_DataCenter.GetObjectStatus(m_Camera.Uuid));
            // After a delete, an update does not create the status again.
            m_DataCenter.UpdateObjectStatus(new UnitStatus { m_Uuid = m_Camera.Uuid, m_nMotionTick = 7 });
            Assert.Null(m_DataCenter.GetObjectStatus(m_Camera.Uuid));
            // This removes the sensor's status as well, leaving the list empty.
            m_DataCenter.DeleteObjectStatusByParant(m_Nvr.Uuid);
            Assert.Empty(m_DataCenter.lstStatus);
        }

        [Fact]
        public void ObjectStatus_AutoAbsPtzSessions()
        {
            UnitStatus cameraStatus = m_DataCenter.GetObjectStatus(m_Camera.Uuid);
            UnitStatus sensorStatus = m_DataCenter.GetObjectStatus(m_Sensor.Uuid);
            cameraStatus.AddAutoAbsPtz(7);
            // A duplicate session ID is kept only once, and insertion order is preserved.
            cameraStatus.AddAutoAbsPtz(7);
            cameraStatus.AddAutoAbsPtz(8);
            sensorStatus.AddAutoAbsPtz(7);
            Assert.Equal(new List<uint> { 7, 8 }, cameraStatus.m_lstAutoAbsPtzSessID);

            // The session is removed from every status that holds it.
            m_DataCenter.DeleteObjectStatusWithSessID(7);
            Assert.False(cameraStatus.IsMemberAutoAbsPtz(7));
            Assert.False(sensorStatus.IsMemberAutoAbsPtz(7));
            Assert.True(cameraStatus.IsMemberAutoAbsPtz(8));

            cameraStatus.RemoveAutoAbsPtz(8);
            Assert.Empty(cameraStatus.m_lstAutoAbsPtzSessID);
        }

        [Fact]
        public void MediaGatewayAndManagementServer_FoundByWellKnownUuid()
        {
            // Neither is present until a unit with its well-known Uuid is added.
            Assert.Null(m_DataCenter.GetMediaGateway());
            Assert.Null(m_DataCenter.GetManagementServer());

            MediaGateway gateway = (MediaGateway)Add(new MediaGateway(GlobalValue.MediaGatewayUuid, Guid.Empty));
            Add(new ManagementServer(GlobalValue.ManagementServerUuid, Guid.Empty));
            Assert.Same(gateway, m_DataCenter.GetMediaGateway());
            Assert.NotNull(m_DataCenter.GetManagementServer());

            // a gateway update replaces the stored one
            MediaGateway update = new MediaGateway(GlobalValue.MediaGatewayUuid, Guid.Empty);
            // The update counts as an attribute change, and the new instance replaces the stored
            // gateway.
            Assert.Equal((true, false), Update(update));
            Assert.Same(update, m_DataCenter.GetMediaGateway());
        }
    }
}
