/*
 * Defines plain data holders that describe one video profile of a camera and what its codecs
 * offer. A VideoProfileInfo names its camera by m_nCamUuid and its profile number, and holds
 * capability masks and fisheye settings. It nests a VideoGetInfo whose CodecInfo entries each list
 * the resolutions and frame rates on offer, next to the values currently chosen. None of these
 * classes has methods, and every field starts at zero, Guid.Empty or a fresh empty list.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Channels.Entities
{
    public class VideoProfileInfo
    {
        public Guid m_nCamUuid = Guid.Empty;
        public uint m_nProfile = 0;
        public uint Capability { get; set; }
        public uint m_nResolutionCap = 0;
        public uint m_nFrameRateCap = 0;
        public uint m_nQualityCap = 0;
        public uint m_nVideoCodec = 0;
        public int m_nFisheyeLensType = 0;
        public int m_nInstType = 0;
        public int m_nCameraViewMode = 0;
        public List<FishEyeSubMenu> m_lstFishEyeSubMemu = new List<FishEyeSubMenu>();
        /// <summary>
        /// Allocated with the object, so a new VideoProfileInfo can be filled through
        /// m_VideoGetInfo at once.
        /// </summary>
        public VideoGetInfo m_VideoGetInfo = new VideoGetInfo();
    }

    public class FishEyeSubMenu
    {
        public int m_nIndex = 0;
        public int m_nType = 0;
        /// <summary>
        /// Pan, tilt and zoom of one fisheye sub view, identified by m_nIndex and m_nType.
        /// </summary>
        public float m_fPan = 0;
        public float m_fTilt = 0;
        public float m_fZoom = 0;
    }

    public class VideoGetInfo
    {
        public uint m_nProfile = 0;
        /// <summary>
        /// Stored apart from m_lstCodecInfo, so the two agree only if whoever fills them keeps them
        /// in step.
        /// </summary>
        public int m_nCodecCount = 0;
        public int m_nCurrentCodecID = 0;
        public List<CodecInfo> m_lstCodecInfo = new List<CodecInfo>();
    }

    public class CodecInfo
    {
        public int m_nCodecID = 0;
        public int m_ChangedType = 0;
        public int m_CodecType = 0;
        public int m_nQualityCount = 0;
        public int m_nQualityValue = 0;
        public int m_nCompressCount = 0;
        public int m_nCompressValue = 0;
        public int m_nFrameRateCount = 0;
        public int m_nFrameRateValue = 0;
        /// <summary>
        /// Like the other count fields, kept apart from the list it describes, here
        /// m_lstResolutionInfo.
        /// </summary>
        public int m_nResolutionCount = 0;
        // 1-based index into m_lstResolutionInfo
        public int m_nResolutionValue = 0;
        /// <summary>
        /// Frame rates on offer, held as ushort unlike the int value fields.
        /// </summary>
        public List<ushort> m_lstFrameRateInfo = new List<ushort>();
        public int m_nBitrateControlCount = 0;
        public int m_BitrateControlValue = 0;
        public int m_nBitrateValue = 0;
        public int m_nGOPSizeMin = 0;
        public int m_nGOPSizeMax = 0;
        public int m_nGOPSizeValue = 0;
        public int m_ProfileMode = 0;
        public int m_nSensorResolutionWidth = 0;
        public int m_nSensorResolutionHeight = 0;
        public int m_nCropMode = 0;
        public int m_nCropX = 0;
        public int m_nCropY = 0;
        public int m_nCropWidth = 0;
        public int m_nCropHeight = 0;
        /// <summary>
        /// With the 1-based m_nResolutionValue, a value of 2 selects m_lstResolutionInfo[1], and
        /// the default 0 selects no entry.
        /// </summary>
        public List<ResolutionInfo> m_lstResolutionInfo = new List<ResolutionInfo>();
    }

    public class ResolutionInfo
    {
        public int m_nWidth = 0;
        public int m_nHeight = 0;
    }
}
