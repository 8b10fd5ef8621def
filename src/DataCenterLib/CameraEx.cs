/*
 * Extends Camera with a table of video profile details for each camera, keyed by profile number.
 * The copy constructor turns a plain Camera into this type by copying its fields and collections.
 * The profile table starts empty and is filled through SetVideoProfileInfo or
 * ReplaceVideoProfileInfos. ReplaceVideoProfileInfos compares an incoming list with the table
 * field by field and swaps the whole table only when a compared value differs, reporting that
 * through an out flag. The active and last-profile lookups skip profiles whose Capability has the
 * REMOVED bit, while the count and list helpers include them.
 */
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Json;

namespace DataCenterLib
{
    public class CameraEx : Camera
    {
        /// <summary>
        /// Profile details keyed by profile number. SetVideoProfileInfo uses the caller's key,
        /// while ReplaceVideoProfileInfos keys each entry by its own m_nProfile, so the two can
        /// disagree if a caller passes a key that differs from the info's m_nProfile.
        /// </summary>
        private Dictionary<uint, VideoProfileInfo> m_lstVideoProfileInfo = new Dictionary<uint, VideoProfileInfo>();

        /// <summary>
        /// Creates an empty camera with only its identity and parent; the profile table starts
        /// empty.
        /// </summary>
        public CameraEx(System.Guid uuid, System.Guid parent_uuid) : base(uuid, parent_uuid)
        {
        }

        /// <summary>
        /// Copies another Camera's identity, general properties, channel, camera and device
        /// settings into the extended type. The temp parameter and entity maps are copied into new
        /// dictionaries. Profile details are not copied here and must be supplied afterwards.
        /// </summary>
        public CameraEx(Camera camera) :
            base(camera.Uuid, camera.ParentUuid)
        {
            this.Name = camera.Name;
            this.Description = camera.Description;
            this.PeerAddress = camera.PeerAddress;
            this.Capability = camera.Capability;
            this.Extension = camera.Extension;
            this.ExtUuid = camera.ExtUuid;
            this.Disable = camera.Disable;
            this.Name2 = camera.Name2;
            this.Order = camera.Order;
            this.CreateTime = camera.CreateTime;
            this.Status = camera.Status;
            // A new dictionary is built from the source map, so adding or removing keys on one
            // camera does not affect the other.
            m_lstTempParam = new Dictionary<string, string>(camera.m_lstTempParam);

            //Channel
            this.ChannelSubType = camera.ChannelSubType;
            m_lstEntity = new Dictionary<System.Guid, ENTITY_TYPE>(camera.m_lstEntity);   //MAP DEEP COPY

            //Camera
            this.SetVideoProfile(PROFILE_TYPE.PROFILE_1, camera.GetVideoProfile(PROFILE_TYPE.PROFILE_1));
            this.SetVideoProfile(PROFILE_TYPE.PROFILE_2, camera.GetVideoProfile(PROFILE_TYPE.PROFILE_2));
            this.SetVideoProfile(PROFILE_TYPE.PROFILE_3, camera.GetVideoProfile(PROFILE_TYPE.PROFILE_3));
            this.SetVideoProfile(PROFILE_TYPE.PROFILE_4, camera.GetVideoProfile(PROFILE_TYPE.PROFILE_4));
            this.SetVideoProfile(PROFILE_TYPE.PROFILE_5, camera.GetVideoProfile(PROFILE_TYPE.PROFILE_5));

            // Camera-level settings follow as direct field copies after the five profile slots
            // PROFILE_1 to PROFILE_5 have been carried over through the base accessors.
            this.m_nPtclType = camera.m_nPtclType;
            this.m_bVideoOn = camera.m_bVideoOn;
            this.m_bAudioOn = camera.m_bAudioOn;
            this.m_bCovert = camera.m_bCovert;
            this.m_fAngle = camera.m_fAngle;
            this.m_nInstType = camera.m_nInstType;
            this.m_strShortCut = camera.m_strShortCut;
            this.m_nLensType = camera.m_nLensType;
            this.m_nPtzCap = camera.m_nPtzCap;

            //DeviceBase
            this.NetInfo = camera.NetInfo.Copy();   //DEEP COPY

            //Device
            this.SetupURI = camera.SetupURI;
        }

        /// <summary>
        /// Always reports "Camera", whatever the runtime type, and is tagged for message
        /// distribution under MessageType.TYPE.
        /// </summary>
        [MessageDistributor(MessageType.TYPE)]
        public override string TypeName
        {
            get { return "Camera"; }
        }

        /// <summary>
        /// Returns the first profile, in the dictionary's enumeration order, whose REMOVED bit is
        /// clear. It returns null when the table is empty or every profile is marked removed.
        /// </summary>
        public VideoProfileInfo GetActivateVideoProfileInfo()
        {
            VideoProfileInfo profile = null;
            if (m_lstVideoProfileInfo.Count > 0)
            {
                foreach (VideoProfileInfo profileInfo in m_lstVideoProfileInfo.Values)
                {
                    // Only the REMOVED bit matters. For example, a Capability with that bit set
                    // plus other bits is still skipped, and one with other bits only is accepted.
                    if ((profileInfo.Capability & (uint)ProfileCap.REMOVED) != (uint)ProfileCap.REMOVED)
                    {
                        profile = profileInfo;
                        break;
                    }
                }
            }

            return profile;
        }
        /// <summary>
        /// A missing profile number gives null rather than an exception, so callers must check the
        /// result.
        /// </summary>
        public VideoProfileInfo GetVideoProfileInfo(uint nProfile)
        {
            if (m_lstVideoProfileInfo.ContainsKey(nProfile))
            {
                return m_lstVideoProfileInfo[nProfile];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Stamps this camera's Uuid onto the passed object, which changes the caller's instance,
        /// then inserts it or overwrites any entry already under nProfile.
        /// </summary>
        public void SetVideoProfileInfo(uint nProfile, VideoProfileInfo videoProfileInfo)
        {
            videoProfileInfo.m_nCamUuid = this.Uuid;

            if (!m_lstVideoProfileInfo.ContainsKey(nProfile))
                m_lstVideoProfileInfo.Add(nProfile, videoProfileInfo);
            else
                m_lstVideoProfileInfo[nProfile] = videoProfileInfo;
        }

        /// <summary>
        /// Returns a new list holding the same profile objects, removed ones included. Adding or
        /// removing items in the list leaves the table unchanged, but edits to the objects
        /// themselves are shared.
        /// </summary>
        public List<VideoProfileInfo> GetAllVideoProfileInfos()
        {
            List<VideoProfileInfo> lstVideoProfileInfos = new List<VideoProfileInfo>();
            foreach (VideoProfileInfo videoProfileInfo in m_lstVideoProfileInfo.Values)
            {
                lstVideoProfileInfos.Add(videoProfileInfo);
            }
            return lstVideoProfileInfos;
        }


        /// <summary>
        /// Camera가 갖고있는 Profile Info를 변경합니다.
        /// </summary>
        /// <param name="lstVideoProfileInfo">List of VideoProfileInfo</param>
        /// <param name="bChanged">Profile 변경 여부</param>
        public void ReplaceVideoProfileInfos(List<VideoProfileInfo> lstVideoProfileInfo, out bool bChanged)
        {
            // Decides whether the incoming list differs from the stored table, and stops at the
            // first difference found. A null list logs an error and leaves both the table and the
            // flag unchanged. When both sides are empty, the counts match, nothing is compared and
            // nothing is replaced.
            bChanged = false;
            if (lstVideoProfileInfo == null)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LogType.ERROR, null, "[ERROR] ReplaceVideoProfileInfos : input lstVideoProfileInfo is null");
                return;
            }

            // A different number of profiles counts as a change, with no need to compare fields.
            if (lstVideoProfileInfo.Count != m_lstVideoProfileInfo.Count)
            {
                bChanged = true;
            }
            else
            {
                foreach (KeyValuePair<uint, VideoProfileInfo> pair in m_lstVideoProfileInfo)
                {
                    VideoProfileInfo info = pair.Value;
                    // Each stored key is looked up by the incoming item's m_nProfile. A stored
                    // profile with no counterpart means the set of profiles changed.
                    VideoProfileInfo newInfo = lstVideoProfileInfo.Find(obj => obj.m_nProfile == pair.Key);
                    if (newInfo == null)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.Capability != newInfo.Capability)
                    {
                        bChanged = true;
                        break;
                    }
                    // Compares the width and height of the selected resolution of the first codec
                    // on both sides, but only when both lists exist, are non-empty and hold the
                    // 1-based m_nResolutionValue in range. For example, m_nResolutionValue 3 with
                    // three resolutions reads index 2, while a value of 0 or 4 skips this check.
                    if (info.m_VideoGetInfo != null && info.m_VideoGetInfo.m_lstCodecInfo != null && info.m_VideoGetInfo.m_lstCodecInfo.Count > 0 && newInfo.m_VideoGetInfo.m_lstCodecInfo != null && newInfo.m_VideoGetInfo.m_lstCodecInfo.Count > 0 && info.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo != null && info.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo.Count >= info.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue && info.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue > 0 && newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo != null && newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo.Count >= newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue && newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue > 0)
                    {
                        if (info.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[info.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue - 1].m_nHeight != newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue - 1].m_nHeight || info.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[info.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue - 1].m_nWidth != newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[newInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue - 1].m_nWidth) 
                        {
                            bChanged = true;
                            break;
                        }
                    }
                    // The profile-level capability, codec, fisheye, install type and view mode
                    // values are compared one at a time, and any mismatch ends the scan.
                    if (info.m_nResolutionCap != newInfo.m_nResolutionCap)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nFrameRateCap != newInfo.m_nFrameRateCap)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nQualityCap != newInfo.m_nQualityCap)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nVideoCodec != newInfo.m_nVideoCodec)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nFisheyeLensType != newInfo.m_nFisheyeLensType)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nInstType != newInfo.m_nInstType)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_nCameraViewMode != newInfo.m_nCameraViewMode)
                    {
                        bChanged = true;
                        break;
                    }
                    // Fisheye submenus are compared by position, so the same entries in a
                    // different order count as a change.
                    if (info.m_lstFishEyeSubMemu.Count != newInfo.m_lstFishEyeSubMemu.Count)
                    {
                        bChanged = true;
                        break;
                    }
                    else
                    {
                        int i = 0;
                        foreach (FishEyeSubMenu submenu in info.m_lstFishEyeSubMemu)
                        {
                            FishEyeSubMenu newSubmenu = newInfo.m_lstFishEyeSubMemu[i];
                            if (submenu.m_nIndex != newSubmenu.m_nIndex)
                            {
                                bChanged = true;
                                break;
                            }
                            if (submenu.m_nType != newSubmenu.m_nType)
                            {
                                bChanged = true;
                                break;
                            }
                            if (submenu.m_fPan != newSubmenu.m_fPan)
                            {
                                bChanged = true;
                                break;
                            }
                            if (submenu.m_fTilt != newSubmenu.m_fTilt)
                            {
                                bChanged = true;
                                break;
                            }
                            if (submenu.m_fZoom != newSubmenu.m_fZoom)
                            {
                                bChanged = true;
                                break;
                            }
                            ++i;
                        }
                        // The inner loop's break leaves only the submenu loop, so the flag is
                        // checked again to stop the outer profile loop.
                        if (bChanged)
                        {
                            break;
                        }
                    }
                    if (info.m_VideoGetInfo.m_nProfile != newInfo.m_VideoGetInfo.m_nProfile)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_VideoGetInfo.m_nCodecCount != newInfo.m_VideoGetInfo.m_nCodecCount)
                    {
                        bChanged = true;
                        break;
                    }
                    if (info.m_VideoGetInfo.m_nCurrentCodecID != newInfo.m_VideoGetInfo.m_nCurrentCodecID)
                    {
                        bChanged = true;
                        break;
                    }
                    // Codec entries are also matched by list position, and then compared on every
                    // encoding, quality, frame rate, bitrate, GOP, sensor and crop value.
                    if (info.m_VideoGetInfo.m_lstCodecInfo.Count != newInfo.m_VideoGetInfo.m_lstCodecInfo.Count)
                    {
                        bChanged = true;
                        break;
                    }
                    else
                    {
                        int i = 0;
                        foreach (CodecInfo codecInfo in info.m_VideoGetInfo.m_lstCodecInfo)
                        {
                            CodecInfo newCodecInfo = newInfo.m_VideoGetInfo.m_lstCodecInfo[i];
                            if (codecInfo.m_nCodecID != newCodecInfo.m_nCodecID)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_ChangedType != newCodecInfo.m_ChangedType)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_CodecType != newCodecInfo.m_CodecType)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nQualityCount != newCodecInfo.m_nQualityCount)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nQualityValue != newCodecInfo.m_nQualityValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCompressCount != newCodecInfo.m_nCompressCount)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCompressValue != newCodecInfo.m_nCompressValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nFrameRateCount != newCodecInfo.m_nFrameRateCount)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nFrameRateValue != newCodecInfo.m_nFrameRateValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nResolutionCount != newCodecInfo.m_nResolutionCount)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nResolutionValue != newCodecInfo.m_nResolutionValue)
                            {
                                bChanged = true;
                                break;
                            }
                            // Frame rate lists must match in length and then value by value in the
                            // same order.
                            if (codecInfo.m_lstFrameRateInfo.Count != newCodecInfo.m_lstFrameRateInfo.Count)
                            {
                                bChanged = true;
                                break;
                            }
                            else
                            {
                                int j = 0;
                                foreach (ushort fps in codecInfo.m_lstFrameRateInfo)
                                {
                                    ushort newFps = newCodecInfo.m_lstFrameRateInfo[j];
                                    if (fps != newFps)
                                    {
                                        bChanged = true;
                                        break;
                                    }
                                    ++j;
                                }
                                // Leaves the codec loop once a frame rate differs, before the
                                // remaining codec fields are checked.
                                if (bChanged)
                                {
                                    break;
                                }
                            }
                            if (codecInfo.m_nBitrateControlCount != newCodecInfo.m_nBitrateControlCount)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_BitrateControlValue != newCodecInfo.m_BitrateControlValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nBitrateValue != newCodecInfo.m_nBitrateValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nGOPSizeMin != newCodecInfo.m_nGOPSizeMin)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nGOPSizeMax != newCodecInfo.m_nGOPSizeMax)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nGOPSizeValue != newCodecInfo.m_nGOPSizeValue)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_ProfileMode != newCodecInfo.m_ProfileMode)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nSensorResolutionWidth != newCodecInfo.m_nSensorResolutionWidth)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nSensorResolutionHeight != newCodecInfo.m_nSensorResolutionHeight)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCropMode != newCodecInfo.m_nCropMode)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCropX != newCodecInfo.m_nCropX)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCropY != newCodecInfo.m_nCropY)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCropWidth != newCodecInfo.m_nCropWidth)
                            {
                                bChanged = true;
                                break;
                            }
                            if (codecInfo.m_nCropHeight != newCodecInfo.m_nCropHeight)
                            {
                                bChanged = true;
                                break;
                            }
                        }
                        // Passes a codec-level difference up so the profile loop stops as well.
                        if (bChanged)
                        {
                            break;
                        }
                    }
                }
            }
            // On a change, the table is rebuilt from the incoming list keyed by each item's
            // m_nProfile. Two items with the same m_nProfile make Dictionary.Add throw after the
            // table has already been cleared. Unlike SetVideoProfileInfo, these entries keep
            // whatever m_nCamUuid they arrived with. When nothing changed, the existing objects
            // stay and the incoming ones are not stored.
            if (bChanged)
            {
                m_lstVideoProfileInfo.Clear();
                foreach (VideoProfileInfo info in lstVideoProfileInfo)
                {
                    m_lstVideoProfileInfo.Add(info.m_nProfile, info);
                }
            }

        }


        /// <summary>
        /// Camera가 갖고있는 Profile Info를 변경합니다.
        /// </summary>
        /// <param name="lstVideoProfileInfo">List of VideoProfileInfo</param>
        public void ReplaceVideoProfileInfos(List<VideoProfileInfo> lstVideoProfileInfo)
        {
            // For callers that need the replacement but not the flag, which is discarded.
            bool bChanged;
            ReplaceVideoProfileInfos(lstVideoProfileInfo, out bChanged);
        }

        /// <summary>
        /// Returns the highest profile key above 1 whose REMOVED bit is clear, or 1 when the table
        /// is empty or no such key exists. For example, keys 1, 2 and 3 with 3 removed give 2.
        /// </summary>
        public uint GetLastProfileIndex()
        {
            uint lastIndex = 1;
            uint index = 1;
            foreach (KeyValuePair<uint, VideoProfileInfo> pair in m_lstVideoProfileInfo)
            {
                index = pair.Key;
                if (lastIndex < index)
                {
                    if ((pair.Value.Capability & (uint)ProfileCap.REMOVED) != (uint)ProfileCap.REMOVED)
                    {
                        lastIndex = index;
                        continue;
                    }
                }
            }
            return lastIndex;
        }

        /// <summary>
        /// Counts every stored profile, including those marked REMOVED.
        /// </summary>
        public int GetProfileCount()
        {
            return m_lstVideoProfileInfo.Count;
        }
    }
}
