using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using Xunit;

namespace DataCenterLib.Tests
{
    public class CameraExTests
    {
        /// <summary>
        /// m_nResolutionValue 2 selects the second resolution, 1920x1080, not 640x480.
        /// </summary>
        private static VideoProfileInfo MakeProfile(uint nProfile, uint capability = 0)
        {
            VideoProfileInfo info = new VideoProfileInfo { m_nProfile = nProfile, Capability = capability };
            CodecInfo codec = new CodecInfo { m_nCodecID = 1, m_nResolutionValue = 2 };
            codec.m_lstResolutionInfo.Add(new ResolutionInfo { m_nWidth = 640, m_nHeight = 480 });
            codec.m_lstResolutionInfo.Add(new ResolutionInfo { m_nWidth = 1920, m_nHeight = 1080 });
            codec.m_lstFrameRateInfo.Add(30);
            info.m_VideoGetInfo.m_lstCodecInfo.Add(codec);
            return info;
        }

        // a camera with profiles 1 and 2 takes a new list of the same, with change applied to profile 2
        private static bool Replace(Action<VideoProfileInfo> change)
        {
            CameraEx camera = new CameraEx(Guid.NewGuid(), Guid.Empty);
            camera.SetVideoProfileInfo(1, MakeProfile(1));
            camera.SetVideoProfileInfo(2, MakeProfile(2));
            VideoProfileInfo newProfile = MakeProfile(2);
            change(newProfile);
            camera.ReplaceVideoProfileInfos(new List<VideoProfileInfo> { MakeProfile(1), newProfile }, out bool bChanged);
            // The camera stores the new instance exactly when bChanged is set; otherwise it keeps
            // the old one.
            Assert.Equal(bChanged, camera.GetVideoProfileInfo(2) == newProfile);
            return bChanged;
        }

        [Fact]
        public void VideoProfileInfos_SkipRemovedProfiles()
        {
            CameraEx camera = new CameraEx(Guid.NewGuid(), Guid.Empty);
            camera.SetVideoProfileInfo(1, MakeProfile(1, (uint)ProfileCap.REMOVED));
            camera.SetVideoProfileInfo(2, MakeProfile(2));
            camera.SetVideoProfileInfo(3, MakeProfile(3, (uint)ProfileCap.REMOVED));

            // SetVideoProfileInfo stamps the camera's Uuid into the profile.
            Assert.Equal(camera.Uuid, camera.GetVideoProfileInfo(2).m_nCamUuid);
            Assert.Null(camera.GetVideoProfileInfo(4));
            // Removed profiles still count and are still listed. Only the active and last-index
            // lookups skip them.
            Assert.Equal(3, camera.GetProfileCount());
            Assert.Equal(3, camera.GetAllVideoProfileInfos().Count);
            // Profile 1 is removed, so the first live profile, 2, is active. Profile 3 is removed
            // too, so the last index is 2.
            Assert.Same(camera.GetVideoProfileInfo(2), camera.GetActivateVideoProfileInfo());
            Assert.Equal(2u, camera.GetLastProfileIndex());
        }

        [Fact]
        public void ReplaceVideoProfileInfos_SaysWhetherAComparedFieldDiffers()
        {
            Assert.False(Replace(p => { }));
            Assert.True(Replace(p => p.m_VideoGetInfo.m_lstCodecInfo[0].m_nCropHeight = 720));
            Assert.True(Replace(p => p.m_VideoGetInfo.m_lstCodecInfo[0].m_lstFrameRateInfo[0] = 15));
            Assert.True(Replace(p => p.m_lstFishEyeSubMemu.Add(new FishEyeSubMenu())));
            // only the resolution that m_nResolutionValue selects (1-based) is compared
            Assert.True(Replace(p => p.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[1].m_nHeight = 720));
            Assert.False(Replace(p => p.m_VideoGetInfo.m_lstCodecInfo[0].m_lstResolutionInfo[0].m_nHeight = 240));
        }

        [Fact]
        public void ReplaceVideoProfileInfos_NullListIsLoggedAndChangesNothing()
        {
            CameraEx camera = new CameraEx(Guid.NewGuid(), Guid.Empty);
            camera.SetVideoProfileInfo(1, MakeProfile(1));
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            // The null list is reported through Trace, so a listener captures that output for the
            // assertion.
            Trace.Listeners.Add(listener);
            try
            {
                camera.ReplaceVideoProfileInfos(null, out bool bChanged);
                Assert.False(bChanged);
            }
            finally
            {
                // Removing the listener in finally keeps it from staying registered for later
                // tests.
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("ReplaceVideoProfileInfos", log.ToString());
            Assert.Equal(1, camera.GetProfileCount());
        }

        [Fact]
        public void CameraEx_CopiesACamera()
        {
            Camera camera = new Camera(Guid.NewGuid(), Guid.NewGuid()) { Name = "Door", Status = 3, SetupURI = "rtsp://127.0.0.1/1", m_nPtzCap = 5 };
            camera.SetVideoProfile(PROFILE_TYPE.PROFILE_5, 9);
            camera.m_lstTempParam[TEMP_PARAM_KEY.OID] = "01";
            camera.m_lstEntity[Guid.NewGuid()] = ENTITY_TYPE.TALK;
            camera.NetInfo.m_lstAddress.Add(new AddressInfo { m_strAddress = "127.0.0.30", m_nPort = 80 });

            CameraEx copy = new CameraEx(camera);
            // Changing the source after the copy shows the copy keeps its own addresses and temp
            // params, so it still has port 80 and "01".
            camera.NetInfo.m_lstAddress[0].m_nPort = 81;
            camera.m_lstTempParam.Clear();

            Assert.Equal((camera.Uuid, camera.ParentUuid, "Door", 3u), (copy.Uuid, copy.ParentUuid, copy.Name, copy.Status));
            // The value set through PROFILE_5 is read back through SLAVE4, so the test expects
            // both to name the same slot.
            Assert.Equal(("rtsp://127.0.0.1/1", 5u, 9u), (copy.SetupURI, copy.m_nPtzCap, copy.GetVideoProfile(PROFILE_TYPE.SLAVE4)));
            Assert.Equal("01", copy.m_lstTempParam[TEMP_PARAM_KEY.OID]);
            Assert.Equal(camera.m_lstEntity, copy.m_lstEntity);
            Assert.True(copy.NetInfo.ContainAddress(ADDRESS_TYPE.IPV4, "127.0.0.30", 80));
            // The copy's TypeName stays "Camera".
            Assert.Equal("Camera", copy.TypeName);
        }
    }
}
