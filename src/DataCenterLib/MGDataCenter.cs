/*
 * Keeps the in-memory tree of gateway units on top of DataCenter and merges incoming copies of
 * those units into the stored objects. The units are components such as recorders, and channels
 * such as cameras, sensors, relays and RS485 controllers, along with their entities. UpdateChannel
 * and UpdateEntity compare a freshly received unit or entity with the stored one field by field
 * and copy differences into the stored instance. Two out flags report whether attributes or status
 * changed, so callers can decide what to pass on. Lookups by OID string or byte array scan the
 * full channel list while holding the m_lstChannel monitor. A separate UnitStatusCenter holds
 * status records for cameras and sensors, which the AddChannel and DeleteChannel overrides create
 * and remove alongside the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;

namespace DataCenterLib
{
    /// <summary>
    /// Relies on the base class for storage and lookup (GetChannel by Guid, GetAllChannelList,
    /// GetSubChannels, GetEntity) and uses its m_lstChannel field as the lock object for the OID
    /// lookups below.
    /// </summary>
    public class MGDataCenter : DataCenter
    {
        /// <summary>
        /// Status records keyed by unit uuid, each also holding its parent uuid so records can be
        /// removed per parent or per session; AddObjectStatus fills it for camera and sensor units
        /// only.
        /// </summary>
        UnitStatusCenter m_StatusCenter = new UnitStatusCenter();
        NetworkInfo m_NetworkInfo = new NetworkInfo();

        /// <summary>
        /// The status record is created before the base stores the channel; the unit is passed by
        /// ref straight through to the base.
        /// </summary>
        public override void AddChannel(ref BaseUnit unit)
        {
            AddObjectStatus(unit);
            base.AddChannel(ref unit);
        }

        //更新某个采集器的Temp信息
        public void UpdateChannel(BaseUnit newUnit, out bool bAttributeChanged, out bool bStatusChanged)
        {
            // Merges newUnit into the stored unit with the same Uuid. bAttributeChanged covers
            // configuration fields such as names, addresses, capabilities, profiles and flags.
            // bStatusChanged covers Status, SetupURI, video profile info and RS485 camera
            // bindings. Both start false, so an unchanged unit reports nothing.
            bAttributeChanged = false;
            bStatusChanged = false;
            BaseUnit Unit = this.GetChannel(newUnit.Uuid);
            //数据中没有，新增采集器
            if (Unit == null)
            {
                // Unknown uuid: only components and channels are added, and both flags are raised
                // so the caller treats the unit as new; any other data type is dropped with both
                // flags false. The base AddChannel is called directly, so no UnitStatus record is
                // created on this path, unlike the AddChannel override.
                if (newUnit.DataType == DATA_TYPE.COMPONENT || newUnit.DataType == DATA_TYPE.CHANNEL)
                {
                    bAttributeChanged = true;
                    bStatusChanged = true;
                    base.AddChannel(ref newUnit);
                }
                return;
            }
            else if (newUnit.ChannelType == CHANNEL_TYPE.MULTIGATEWAY || newUnit.ChannelType == CHANNEL_TYPE.MANAGEMENTSRV)
            {
                // Gateway and management-server units are not merged field by field: the new
                // object goes to the base update as a whole, and only the attribute flag is
                // raised, even when nothing differs.
                bAttributeChanged = true;
                base.UpdateChannel(newUnit);
                return;
            }

            // Each block below compares one field, copies the new value into the stored object and
            // raises a flag, so the stored instance keeps its identity while its contents follow
            // newUnit.
            if (Unit != null)
            {
                //首层属性变化
                if (Unit.ParentUuid != newUnit.ParentUuid)
                {
                    bAttributeChanged = true;
                    Unit.ParentUuid = newUnit.ParentUuid;
                }

                if (Unit.Name != newUnit.Name)
                {
                    bAttributeChanged = true;
                    Unit.Name = newUnit.Name;
                }

                if (Unit.Description != newUnit.Description)
                {
                    bAttributeChanged = true;
                    Unit.Description = newUnit.Description;
                }

                if (Unit.PeerAddress != newUnit.PeerAddress)
                {
                    bAttributeChanged = true;
                    Unit.PeerAddress = newUnit.PeerAddress;
                }

                if (Unit.Capability != newUnit.Capability)
                {
                    bAttributeChanged = true;
                    Unit.Capability = newUnit.Capability;
                }

                if (Unit.Extension != newUnit.Extension)
                {
                    bAttributeChanged = true;
                    Unit.Extension = newUnit.Extension;
                }

                if (Unit.ExtUuid != newUnit.ExtUuid)
                {
                    bAttributeChanged = true;
                    Unit.ExtUuid = newUnit.ExtUuid;
                }

                if (Unit.Disable != newUnit.Disable)
                {
                    bAttributeChanged = true;
                    Unit.Disable = newUnit.Disable;
                }

                if (Unit.Name2 != newUnit.Name2)
                {
                    bAttributeChanged = true;
                    Unit.Name2 = newUnit.Name2;
                }

                if (Unit.Order != newUnit.Order)
                {
                    bAttributeChanged = true;
                    Unit.Order = newUnit.Order;
                }

                if (Unit.CreateTime != newUnit.CreateTime)
                {
                    bAttributeChanged = true;
                    Unit.CreateTime = newUnit.CreateTime;
                }

                // Status is the only top-level field that raises the status flag rather than the
                // attribute flag.
                if (Unit.Status != newUnit.Status)
                {
                    bStatusChanged = true;
                    Unit.Status = newUnit.Status;
                }

                // Temp parameters, including the OID the lookups below search on, are replaced
                // with a copy of the new dictionary on every update and never raise a flag; the
                // copy keeps later changes to newUnit's dictionary away from the stored unit.
                Dictionary<string, string> lstTempParam = new Dictionary<string, string>(newUnit.m_lstTempParam);
                // Clearing before the swap also empties the old dictionary for any other code
                // still holding that reference.
                Unit.m_lstTempParam.Clear();
                Unit.m_lstTempParam = lstTempParam;

                #region 根据类型判断 因为结构情况不同

                // Type-specific fields follow; the as casts expect Unit and newUnit to have the
                // concrete class that DataType and ChannelType indicate.
                if (newUnit.DataType == DATA_TYPE.COMPONENT)
                {
                    #region ---component---
                    BaseComponent cp = Unit as BaseComponent;
                    BaseComponent newCp = newUnit as BaseComponent;

                    // NetInfo is compared through IsChanged, and the result of Copy() is stored
                    // rather than the incoming reference.
                    if (cp.NetInfo.IsChanged(newCp.NetInfo))
                    {
                        bAttributeChanged = true;
                        cp.NetInfo = newCp.NetInfo.Copy();
                    }

                    if (cp.m_TimeZone != newCp.m_TimeZone)
                    {
                        bAttributeChanged = true;
                        cp.m_TimeZone = newCp.m_TimeZone.Copy();
                    }

                    // For components a SetupURI difference counts as a status change, not an
                    // attribute change.
                    if (cp.SetupURI != newCp.SetupURI)
                    {
                        bStatusChanged = true;
                        cp.SetupURI = newCp.SetupURI;
                    }

                    // Only recorders have extra component fields; other component types stop after
                    // SetupURI.
                    switch (newUnit.ChannelType)
                    {
                        case CHANNEL_TYPE.RECORDER:
                            #region ---recorder---
                            {
                                Recorder recorder = Unit as Recorder;
                                Recorder newRecorder = newUnit as Recorder;

                                // Recorder type, user authority key and the configurable flag are
                                // all treated as attribute changes.
                                if (recorder.RecorderType != newRecorder.RecorderType)
                                {
                                    bAttributeChanged = true;
                                    recorder.RecorderType = newRecorder.RecorderType;
                                }
                                if (recorder.UserAuthorityKey != newRecorder.UserAuthorityKey)
                                {
                                    bAttributeChanged = true;
                                    recorder.UserAuthorityKey = newRecorder.UserAuthorityKey;
                                }
                                if (recorder.Configurable != newRecorder.Configurable)
                                {
                                    bAttributeChanged = true;
                                    recorder.Configurable = newRecorder.Configurable;
                                }
                            }
                            #endregion
                            break;
                        default:
                            break;
                    }

                    #endregion
                }
                else if (newUnit.DataType == DATA_TYPE.CHANNEL)
                {
                    #region ---channel---
                    BaseChannel channel = Unit as BaseChannel;
                    BaseChannel newChannel = newUnit as BaseChannel;

                    // Subtype is checked for every channel type before the per-type switch.
                    if (channel.ChannelSubType != newChannel.ChannelSubType)
                    {
                        bAttributeChanged = true;
                        channel.ChannelSubType = newChannel.ChannelSubType;
                    }

                    // The channel's entity map is replaced with a copy on every update without
                    // raising either flag.
                    Dictionary<Guid, ENTITY_TYPE> lstEntity = new Dictionary<Guid, ENTITY_TYPE>(newChannel.m_lstEntity);
                    channel.m_lstEntity.Clear();
                    channel.m_lstEntity = lstEntity;

                    switch (newUnit.ChannelType)
                    {
                        case CHANNEL_TYPE.CAMERA:
                            #region ---camera---

                            CameraEx camera = Unit as CameraEx;
                            CameraEx newCamera = newUnit as CameraEx;

                            // Each of the five profile slots, MASTER and SLAVE1 to SLAVE4, is
                            // compared and copied separately, read with GetVideoProfile and
                            // written with SetVideoProfile.
                            if (camera.GetVideoProfile(PROFILE_TYPE.MASTER) != newCamera.GetVideoProfile(PROFILE_TYPE.MASTER))
                            {
                                bAttributeChanged = true;
                                camera.SetVideoProfile(PROFILE_TYPE.MASTER, newCamera.GetVideoProfile(PROFILE_TYPE.MASTER));
                            }
                            if (camera.GetVideoProfile(PROFILE_TYPE.SLAVE1) != newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE1))
                            {
                                bAttributeChanged = true;
                                camera.SetVideoProfile(PROFILE_TYPE.SLAVE1, newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE1));
                            }
                            if (camera.GetVideoProfile(PROFILE_TYPE.SLAVE2) != newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE2))
                            {
                                bAttributeChanged = true;
                                camera.SetVideoProfile(PROFILE_TYPE.SLAVE2, newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE2));
                            }
                            if (camera.GetVideoProfile(PROFILE_TYPE.SLAVE3) != newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE3))
                            {
                                bAttributeChanged = true;
                                camera.SetVideoProfile(PROFILE_TYPE.SLAVE3, newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE3));
                            }
                            if (camera.GetVideoProfile(PROFILE_TYPE.SLAVE4) != newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE4))
                            {
                                bAttributeChanged = true;
                                camera.SetVideoProfile(PROFILE_TYPE.SLAVE4, newCamera.GetVideoProfile(PROFILE_TYPE.SLAVE4));
                            }

                            if (camera.m_nPtclType != newCamera.m_nPtclType)
                            {
                                bAttributeChanged = true;
                                camera.m_nPtclType = newCamera.m_nPtclType;
                            }
                            if (camera.m_bVideoOn != newCamera.m_bVideoOn)
                            {
                                bAttributeChanged = true;
                                camera.m_bVideoOn = newCamera.m_bVideoOn;
                            }
                            if (camera.m_bAudioOn != newCamera.m_bAudioOn)
                            {
                                bAttributeChanged = true;
                                camera.m_bAudioOn = newCamera.m_bAudioOn;
                            }
                            if (camera.m_bCovert != newCamera.m_bCovert)
                            {
                                bAttributeChanged = true;
                                camera.m_bCovert = newCamera.m_bCovert;
                            }
                            // The angle is compared with exact !=, so any float difference,
                            // however small, counts as an attribute change.
                            if (camera.m_fAngle != newCamera.m_fAngle)
                            {
                                bAttributeChanged = true;
                                camera.m_fAngle = newCamera.m_fAngle;
                            }
                            if (camera.m_nInstType != newCamera.m_nInstType)
                            {
                                bAttributeChanged = true;
                                camera.m_nInstType = newCamera.m_nInstType;
                            }
                            if (camera.m_strShortCut != newCamera.m_strShortCut)
                            {
                                bAttributeChanged = true;
                                camera.m_strShortCut = newCamera.m_strShortCut;
                            }
                            if (camera.m_nLensType != newCamera.m_nLensType)
                            {
                                bAttributeChanged = true;
                                camera.m_nLensType = newCamera.m_nLensType;
                            }

                            if (camera.m_nPtzCap != newCamera.m_nPtzCap)
                            {
                                bAttributeChanged = true;
                                camera.m_nPtzCap = newCamera.m_nPtzCap;
                            }

                            // Cameras carry their own NetInfo, compared and copied the same way as
                            // for components.
                            if (camera.NetInfo.IsChanged(newCamera.NetInfo))
                            {
                                bAttributeChanged = true;
                                camera.NetInfo = newCamera.NetInfo.Copy();
                            }

                            // ReplaceVideoProfileInfos decides for itself whether the profile info
                            // list changed; a change there is reported as status, not attribute.
                            bool bVideoProfileInfoChanged = false;
                            camera.ReplaceVideoProfileInfos(newCamera.GetAllVideoProfileInfos(), out bVideoProfileInfoChanged);
                            if (bVideoProfileInfoChanged)
                            {
                                bStatusChanged = true;
                            }

                            //SetupURI
                            if (camera.SetupURI != newCamera.SetupURI)
                            {
                                bStatusChanged = true;
                                camera.SetupURI = newCamera.SetupURI;
                            }

                            #endregion
                            break;
                        case CHANNEL_TYPE.SENSOR:
                            #region ---sensor---

                            Sensor sensor = Unit as Sensor;
                            Sensor newSensor = newUnit as Sensor;

                            // Sensor camera bindings are replaced with a copy of the new list
                            // every time and never raise either flag.
                            List<Guid> lstBindCamera = new List<Guid>(newSensor.m_lstCameraGuid);
                            sensor.m_lstCameraGuid.Clear();
                            sensor.m_lstCameraGuid = lstBindCamera;

                            #endregion
                            break;
                        case CHANNEL_TYPE.RELAY:
                            #region ---relay---

                            Relay relay = Unit as Relay;
                            Relay newRelay = newUnit as Relay;

                            if (relay.m_nRelayType != newRelay.m_nRelayType)
                            {
                                bAttributeChanged = true;
                                relay.m_nRelayType = newRelay.m_nRelayType;
                            }

                            #endregion
                            break;
                        case CHANNEL_TYPE.RS485CONTROLLER:
                            #region ---epos---

                            Epos epos = Unit as Epos;
                            Epos newEpos = newUnit as Epos;

                            // Camera bindings of an RS485 controller count as status. Lists of
                            // different length differ at once; otherwise both are sorted in place
                            // and compared item by item, so order does not matter. Stored [B, A]
                            // against new [A, B] sorts to [A, B] on both sides and raises nothing.
                            // The sort also reorders newEpos's own list.
                            if (epos.m_lstCameraGuid.Count != newEpos.m_lstCameraGuid.Count)
                            {
                                bStatusChanged = true;
                            }
                            else
                            {
                                epos.m_lstCameraGuid.Sort();
                                newEpos.m_lstCameraGuid.Sort();

                                bool bSequenceEqual = epos.m_lstCameraGuid.SequenceEqual(newEpos.m_lstCameraGuid);
                                if (!bSequenceEqual)
                                {
                                    bStatusChanged = true;
                                }
                            }
                            //状态变化后，更新列表
                            if (bStatusChanged)
                            {
                                // bStatusChanged may already be true from a Status difference
                                // above, in which case the binding list is copied even when the
                                // bindings are equal.
                                List<Guid> lstGuid = new List<Guid>(newEpos.m_lstCameraGuid);
                                epos.m_lstCameraGuid.Clear();
                                epos.m_lstCameraGuid = lstGuid;
                            }

                            #endregion
                            break;
                        default:
                            break;
                    }

                    #endregion
                }
                #endregion

            }
            // The stored, now updated instance, not newUnit, is passed to the single-argument
            // update, which hands it to the base.
            this.UpdateChannel(Unit);
        }

        /// <summary>
        /// Passes straight to the base; the two-flag overload above ends by calling this.
        /// </summary>
        public override void UpdateChannel(BaseUnit unit)
        {
            base.UpdateChannel(unit);
        }

        /// <summary>
        /// Removes the status record first, then the channel; the channel's entities are left in
        /// place here, unlike DeleteChannelWithEntity.
        /// </summary>
        public override void DeleteChannel(Guid uuid)
        {
            DeleteObjectStatus(uuid);
            base.DeleteChannel(uuid);
        }

        /// <summary>
        /// Returns the first unit, in GetAllChannelList order, whose temp parameters hold an OID
        /// equal to strOID under ordinal == comparison, or null. The Monitor.Enter(obj, ref taken)
        /// form lets the finally block release m_lstChannel only if the lock was actually acquired.
        /// </summary>
        public BaseUnit GetChannel(string strOID)
        {
            BaseUnit unit = null;

            bool bAddLocked = false;
            try
            {
                Monitor.Enter(m_lstChannel, ref bAddLocked);

                unit = this.GetAllChannelList().Find(obj => obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID)
                                                      && obj.m_lstTempParam[TEMP_PARAM_KEY.OID] == strOID);
            }
            finally
            {
                if (bAddLocked)
                {
                    Monitor.Exit(m_lstChannel);
                }
            }
            return unit;
        }

        /// <summary>
        /// Same search limited to units whose ParentUuid equals parentUuid; Guid.Empty returns null
        /// at once without taking the lock, so units whose ParentUuid is Guid.Empty cannot be found
        /// through this overload.
        /// </summary>
        public BaseUnit GetChannel(string strOID, Guid parentUuid)
        {
            if (parentUuid == Guid.Empty)
                return null;

            BaseUnit unit = null;

            bool bAddLocked = false;
            try
            {
                Monitor.Enter(m_lstChannel, ref bAddLocked);

                unit = this.GetAllChannelList().Find(obj => obj.ParentUuid == parentUuid &&
                                                            obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) &&
                                                      obj.m_lstTempParam[TEMP_PARAM_KEY.OID] == strOID);
            }
            finally
            {
                if (bAddLocked)
                {
                    Monitor.Exit(m_lstChannel);
                }
            }
            return unit;
        }

        /// <summary>
        /// Converts the byte OID to its string form and then matches like the string overload,
        /// except that string.Compare is culture-sensitive where == is ordinal.
        /// </summary>
        public BaseUnit GetChannel(byte[] btOID)
        {
            BaseUnit unit = null;

            bool bAddLocked = false;
            try
            {
                Monitor.Enter(m_lstChannel, ref bAddLocked);
                {
                    string strOID = "";
                    // strOID starts empty and is filled through ref by the conversion, which runs
                    // while the lock is held.
                    CommUtil.ConvertbyteOIDTostrOID(ref strOID, btOID);

                    unit = this.GetAllChannelList().Find(obj => obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID)
                                                          && string.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], strOID) == 0);
                }
            }
            finally
            {
                if (bAddLocked)
                {
                    Monitor.Exit(m_lstChannel);
                }
            }
            return unit;
        }

        /// <summary>
        /// Byte form of the parent-scoped lookup; the Guid.Empty check runs before any conversion
        /// or locking.
        /// </summary>
        public BaseUnit GetChannel(byte[] btOID, Guid parentUuid)
        {
            if (parentUuid == Guid.Empty)
                return null;

            BaseUnit unit = null;

            bool bAddLocked = false;
            try
            {
                Monitor.Enter(m_lstChannel, ref bAddLocked);
                {
                    string strOID = "";
                    CommUtil.ConvertbyteOIDTostrOID(ref strOID, btOID);

                    unit = this.GetAllChannelList().Find(obj => obj.ParentUuid == parentUuid &&
                                                                obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) &&
                                                           string.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], strOID) == 0);
                }
            }
            finally
            {
                if (bAddLocked)
                {
                    Monitor.Exit(m_lstChannel);
                }
            }
            return unit;
        }

        /// <summary>
        /// Copies name, description, extension, ExtUuid and order from srcChannel into dstChannel,
        /// plus the subtype for channels and display settings for cameras. This only happens when
        /// both share ChannelType and Uuid; otherwise dstChannel is untouched and false is
        /// returned. ParentUuid, Status, Disable, Capability, NetInfo, m_nPtclType and m_nPtzCap
        /// are not copied.
        /// </summary>
        public bool CopyChannelWithoutClientData(BaseUnit srcChannel, BaseUnit dstChannel)
        {
            bool result = false;
            if (srcChannel.ChannelType == dstChannel.ChannelType && srcChannel.Uuid == dstChannel.Uuid)
            {
                dstChannel.Name = srcChannel.Name;
                dstChannel.Description = srcChannel.Description;
                dstChannel.Extension = srcChannel.Extension;
                dstChannel.ExtUuid = srcChannel.ExtUuid;
                dstChannel.Order = srcChannel.Order;
                // The BaseChannel and CameraEx casts are unchecked and throw InvalidCastException
                // if an object's class does not match its DataType and ChannelType.
                if (srcChannel.DataType == DATA_TYPE.CHANNEL)
                {
                    ((BaseChannel)dstChannel).ChannelSubType = ((BaseChannel)srcChannel).ChannelSubType;
                    switch (dstChannel.ChannelType)
                    {
                        // The mask list is copied into a new List, so adding or removing masks on
                        // one camera later leaves the other's list unchanged.
                        case CHANNEL_TYPE.CAMERA:
                            ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.MASTER, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.MASTER));
                            ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SLAVE1, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SLAVE1));
                            ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SLAVE2, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SLAVE2));
                            ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SLAVE3, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SLAVE3));
                            ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SLAVE4, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SLAVE4));
                            ((CameraEx)dstChannel).m_bVideoOn = ((CameraEx)srcChannel).m_bVideoOn;
                            ((CameraEx)dstChannel).m_bAudioOn = ((CameraEx)srcChannel).m_bAudioOn;
                            ((CameraEx)dstChannel).m_bCovert = ((CameraEx)srcChannel).m_bCovert;
                            ((CameraEx)dstChannel).m_fAngle = ((CameraEx)srcChannel).m_fAngle;
                            ((CameraEx)dstChannel).m_nInstType = ((CameraEx)srcChannel).m_nInstType;
                            ((CameraEx)dstChannel).m_strShortCut = ((CameraEx)srcChannel).m_strShortCut;
                            ((CameraEx)dstChannel).m_nLensType = ((CameraEx)srcChannel).m_nLensType;
                            ((CameraEx)dstChannel).m_ltMask = new List<CommonLib.Control.MaskRect>(((CameraEx)srcChannel).m_ltMask);
                            break;
                    }
                }

                result = true;
            }
            return result;
        }

        /// <summary>
        /// Takes the units GetSubChannels returns for uuid and picks the first component or camera
        /// whose NetInfo contains the given address type, address and port, or returns null. Units
        /// with a null NetInfo are skipped, and other channel types are never matched.
        /// </summary>
        public BaseUnit GetSubChannel(Guid uuid, ADDRESS_TYPE nAddressType, string strAddress, ushort nPort)
        {
            BaseUnit unit = null;
            List<BaseUnit> lstChannel = new List<BaseUnit>();
            this.GetSubChannels(uuid, ref lstChannel);

            unit = lstChannel.Find(obj => (obj.DataType == DATA_TYPE.COMPONENT && ((BaseComponent)obj).NetInfo != null && ((BaseComponent)obj).NetInfo.ContainAddress(nAddressType, strAddress, nPort)) ||
                                          (obj.DataType == DATA_TYPE.CHANNEL && obj.ChannelType == CHANNEL_TYPE.CAMERA && ((Camera)obj).NetInfo != null && ((Camera)obj).NetInfo.ContainAddress(nAddressType, strAddress, nPort))
                                          );
            return unit;
        }

        /// <summary>
        /// 获取NVR 下的属于IPC或者电子地图上的摄像机的channel通道
        /// </summary>
        /// <param name="camChannel"></param>
        /// <returns></returns>
        public List<BaseUnit> GetChannelsUnderCamera(Camera camChannel)
        {
            // Returns null unless the camera has an OID, its parent is a recorder and that
            // recorder is an NVR; otherwise the result may be an empty list.
            List<BaseUnit> subChannelList = null;
            if (camChannel.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
            {
                BaseUnit camChannelPrt = this.GetChannel(camChannel.ParentUuid);
                if (camChannelPrt.DataType == DATA_TYPE.COMPONENT && camChannelPrt.ChannelType == CHANNEL_TYPE.RECORDER)
                {
                    Recorder recChannel = (Recorder)camChannelPrt;
                    List<BaseUnit> recSubChannelList = new List<BaseUnit>();
                    this.GetSubChannels(camChannelPrt.Uuid, ref recSubChannelList);
                    if (recSubChannelList != null)
                    {
                        if (recChannel.RecorderType == RECORDER_TYPE.NVR)
                        {
                            // A sub unit matches when the two characters at index 16 of its OID
                            // equal those at index 16 of the camera's OID. For example, if the
                            // camera's OID has "07" there, every recorder sub unit with "07" at
                            // those positions matches, whatever the rest of the string. Matches
                            // are then ordered by ascending ChannelType value; OrderBy is stable,
                            // so units of equal type keep their sub-channel order.
                            subChannelList = recSubChannelList.FindAll(obj => obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) &&
                                                                                   string.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], 16,
                                                                                                    camChannel.m_lstTempParam[TEMP_PARAM_KEY.OID], 16,
                                                                            2) == 0);
                            //排序 按接入口优先级从高到低
                            subChannelList = subChannelList.OrderBy(unit => unit.ChannelType).ToList();

                        }
                    }
                }
            }
            return subChannelList;

        }

        /// <summary>
        /// Deletes each entity listed in the channel's m_lstEntity before the channel itself; for
        /// an unknown uuid only DeleteChannel runs. The cast expects the unit to be a BaseChannel.
        /// </summary>
        public void DeleteChannelWithEntity(Guid uuid)
        {
            BaseUnit unit = GetChannel(uuid);
            if (unit != null)
            {
                foreach (Guid entityUuid in ((BaseChannel)unit).m_lstEntity.Keys)
                {
                    this.DeleteEntity(entityUuid);
                }
            }
            this.DeleteChannel(uuid);
        }

        public override void AddEntity(ref BaseEntity entity)
        {
            base.AddEntity(ref entity);
        }

        /// <summary>
        /// Change detection runs against the stored entity before newEntity is passed to
        /// UpdateEntity, so the flags describe the difference from the previous state.
        /// </summary>
        public void UpdateEntity(BaseEntity newEntity, out bool bAttrChanged, out bool bStatusChanged)
        {
            CheckEntityChanged(newEntity, out bAttrChanged, out bStatusChanged);
            UpdateEntity(newEntity);
        }

        public override void UpdateEntity(BaseEntity entity)
        {
            base.UpdateEntity(entity);
        }

        public override void DeleteEntity(Guid uuid)
        {
            base.DeleteEntity(uuid);
        }

        /// <summary>
        /// Compares newEntity with the stored entity of the same Uuid, and an unknown uuid raises
        /// both flags. Capability and the codec, playback and talk fields only raise bAttrChanged
        /// and are not copied here. ParentUuid, temp parameters and Status are written into the
        /// stored entity. Results come only through the out flags; the return value is false on
        /// every path.
        /// </summary>
        public bool CheckEntityChanged(BaseEntity newEntity, out bool bAttrChanged, out bool bStatusChanged)
        {
            bAttrChanged = false;
            bStatusChanged = false;
            BaseEntity entity = GetEntity(newEntity.Uuid);
            if (null == entity)
            {
                bAttrChanged = true;
                bStatusChanged = true;
            }
            else
            {
                //首层属性变化
                if (entity.Capability != newEntity.Capability)
                    bAttrChanged = true;
                // ParentUuid is copied unconditionally and never raises a flag.
                entity.ParentUuid = newEntity.ParentUuid;

                //临时控制参数
                Dictionary<string, string> lstTempParam = new Dictionary<string, string>(newEntity.m_lstTempParam);
                entity.m_lstTempParam.Clear();
                entity.m_lstTempParam = lstTempParam;

                if (entity.Status != newEntity.Status)
                {
                    bStatusChanged = true;
                    entity.Status = newEntity.Status;
                }
                #region 根据类型判断 因为结构情况不同
                // The type comes from the stored entity, and the direct casts throw
                // InvalidCastException if newEntity is of a different class.
                switch (entity.Type)
                {
                    case ENTITY_TYPE.VIDEO:
                        BaseVideoEntity videoInter = (BaseVideoEntity)entity;
                        BaseVideoEntity newVideoInter = (BaseVideoEntity)newEntity;
                        if (videoInter.m_nVideoCodecCap != newVideoInter.m_nVideoCodecCap)
                        {
                            bAttrChanged = true;
                        }
                        if (videoInter.m_nAudioCodecCap != newVideoInter.m_nAudioCodecCap)
                        {
                            bAttrChanged = true;
                        }
                        break;

                    case ENTITY_TYPE.VIDEO_PLAYBACK:
                        BaseVideoEntity videoPlayInter = (BaseVideoEntity)entity;
                        BaseVideoEntity newVideoPlayInter = (BaseVideoEntity)newEntity;
                        if (videoPlayInter.m_nVideoCodecCap != newVideoPlayInter.m_nVideoCodecCap)
                        {
                            bAttrChanged = true;
                        }
                        if (videoPlayInter.m_nAudioCodecCap != newVideoPlayInter.m_nAudioCodecCap)
                        {
                            bAttrChanged = true;
                        }
                        // Playback entities are checked like video entities first, then for play,
                        // speed and slow-speed capabilities.
                        PlaybackVideoEntity entityPlayInter = (PlaybackVideoEntity)videoPlayInter;
                        PlaybackVideoEntity newEntityPlayInter = (PlaybackVideoEntity)newVideoPlayInter;
                        if (entityPlayInter.m_nPlayCap != newEntityPlayInter.m_nPlayCap)
                        {
                            bAttrChanged = true;
                        }
                        if (entityPlayInter.m_nSpeedCap != newEntityPlayInter.m_nSpeedCap)
                        {
                            bAttrChanged = true;
                        }
                        if (entityPlayInter.m_nSlowSpeedCap != newEntityPlayInter.m_nSlowSpeedCap)
                        {
                            bAttrChanged = true;
                        }
                        break;

                    case ENTITY_TYPE.TALK:
                        TalkEntity talkInter = (TalkEntity)entity;
                        TalkEntity newTalkInter = (TalkEntity)newEntity;
                        if (talkInter.m_nCodec != newTalkInter.m_nCodec)
                        {
                            bAttrChanged = true;
                        }
                        if (talkInter.m_nSampleRate != newTalkInter.m_nSampleRate)
                        {
                            bAttrChanged = true;
                        }
                        if (talkInter.m_nBitsPerSample != newTalkInter.m_nBitsPerSample)
                        {
                            bAttrChanged = true;
                        }
                        if (talkInter.m_nChannel != newTalkInter.m_nChannel)
                        {
                            bAttrChanged = true;
                        }
                        if (talkInter.m_nFrameSize != newTalkInter.m_nFrameSize)
                        {
                            bAttrChanged = true;
                        }
                        break;
                    default:
                        break;
                }
                #endregion
            }
            return false;
        }

        /// <summary>
        /// Creates a status record holding only uuid and parent uuid, for cameras and sensors only,
        /// and only when none exists yet, so repeated adds do not create duplicates.
        /// </summary>
        public void AddObjectStatus(BaseUnit unit)
        {
            if ((unit.ChannelType == CHANNEL_TYPE.CAMERA || unit.ChannelType == CHANNEL_TYPE.SENSOR) 
                && this.m_StatusCenter.GetStatus(unit.Uuid) == null)
            {
                UnitStatus Status = new UnitStatus();
                Status.m_ParantUuid = unit.ParentUuid;
                Status.m_Uuid = unit.Uuid;
                this.m_StatusCenter.AddStatus(Status);
            }
        }

        /// <summary>
        /// Forwards removal of all records with this parent uuid to the status center.
        /// </summary>
        public void DeleteObjectStatusByParant(Guid parantUuid)
        {
            this.m_StatusCenter.DeleteStatusByParant(parantUuid);
        }

        public void DeleteObjectStatus(Guid uuid)
        {
            this.m_StatusCenter.DeleteStatus(uuid);
        }

        public UnitStatus GetObjectStatus(Guid uuid)
        {
            return this.m_StatusCenter.GetStatus(uuid);
        }

        public void UpdateObjectStatus(UnitStatus Status)
        {
            this.m_StatusCenter.UpdateStatus(Status);
        }

        /// <summary>
        /// Forwards removal by session id to the status center, which matches records by session.
        /// </summary>
        public void DeleteObjectStatusWithSessID(uint nSessID)
        {
            this.m_StatusCenter.DeleteStatusWithSessID(nSessID);
        }

        /// <summary>
        /// Returns whatever list UnitStatusCenter.GetStatusList returns; whether that list is a
        /// copy is decided there.
        /// </summary>
        public List<UnitStatus> lstStatus
        {
            get { return this.m_StatusCenter.GetStatusList(); }
        }

        /// <summary>
        /// 获取多媒体网关实例
        /// </summary>
        /// <returns></returns>
        public MediaGateway GetMediaGateway()
        {
            // Looks the gateway up by the fixed uuid in GlobalValue and returns null if it is
            // absent; the cast throws InvalidCastException if the unit with that uuid is not a
            // MediaGateway.
            BaseUnit unit = this.GetChannel(GlobalValue.MediaGatewayUuid);
            if(unit != null)
            {
                return (MediaGateway)unit;
            }
            return null;
        }

        /// <summary>
        /// 获取管理服务器实例
        /// </summary>
        /// <returns></returns>
        public ManagementServer GetManagementServer()
        {
            // Same lookup for the management server's fixed uuid, with the same null and cast
            // behaviour.
            BaseUnit unit = this.GetChannel(GlobalValue.ManagementServerUuid);
            if (unit != null)
            {
                return (ManagementServer)unit;
            }
            return null;
        }
    }
}
