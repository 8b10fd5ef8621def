/*
 * Drives the data center from start to finish. A local helper names each new unit and, when given
 * one, stores its OID among the temporary parameters before handing the unit to AddChannel. Units
 * are built gateway first, then the NVR under it, then its channels. After one merged update, the
 * program looks channels up by Guid, by OID string, by OID bytes and by network address. It then
 * walks the slot and status lists and deletes one camera before listing what remains.
 */
using System;
using CommonLib;
using CommonLib.Channels;
using DataCenterLib;

namespace Example
{
    // A caller of the library: registers a gateway, an NVR and its channels, merges an update and looks them up.
    public static class Program
    {
        public static void Main()
        {
            MGDataCenter dataCenter = new MGDataCenter();

            // Returns unit as AddChannel left it through the ref parameter, so callers use the
            // return value rather than the object they passed in.
            BaseUnit Register(BaseUnit unit, string name, string strOID)
            {
                unit.Name = name;
                // A null OID, as for the gateway and the NVR, leaves no OID entry at all.
                if (strOID != null)
                    unit.m_lstTempParam[TEMP_PARAM_KEY.OID] = strOID;
                dataCenter.AddChannel(ref unit);
                return unit;
            }

            Register(new MediaGateway(GlobalValue.MediaGatewayUuid, Guid.Empty), "Gateway", null);
            Recorder nvr = new Recorder(Guid.NewGuid(), GlobalValue.MediaGatewayUuid) { RecorderType = RECORDER_TYPE.NVR };
            // This address and port are what GetSubChannel searches for further down.
            nvr.NetInfo.m_lstAddress.Add(new AddressInfo { m_AddressType = ADDRESS_TYPE.IPV4, m_strAddress = "127.0.0.1", m_nPort = 8000 });
            Register(nvr, "NVR-1", null);
            // the ninth OID byte is the channel slot: the entrance camera and the door sensor share slot 01
            CameraEx entrance = (CameraEx)Register(new Camera(Guid.NewGuid(), nvr.Uuid), "Entrance", "0A0B0C0D0E0F101101");
            BaseUnit parking = Register(new Camera(Guid.NewGuid(), nvr.Uuid), "Parking", "0A0B0C0D0E0F101102");
            Register(new Sensor(Guid.NewGuid(), nvr.Uuid), "Entrance door", "0A0B0C0D0E0F102201");

            // Built from entrance with a new Name and Status 1; UpdateChannel reports through its
            // two out flags which kinds of change it saw.
            CameraEx update = new CameraEx(entrance) { Name = "Main entrance", Status = 1 };
            dataCenter.UpdateChannel(update, out bool bAttributeChanged, out bool bStatusChanged);
            // The name is read back from the data center by Guid rather than from update, so it
            // shows what was stored.
            Console.WriteLine("Update of {0}: attributes changed {1}, status changed {2}", dataCenter.GetChannel(entrance.Uuid).Name, bAttributeChanged, bStatusChanged);

            Console.WriteLine("By string OID: {0}", dataCenter.GetChannel("0A0B0C0D0E0F101102").Name);
            // These nine bytes are the Entrance camera's OID string read as hex pairs.
            Console.WriteLine("By byte OID: {0}", dataCenter.GetChannel(new byte[] { 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x01 }).Name);
            BaseUnit found = dataCenter.GetSubChannel(GlobalValue.MediaGatewayUuid, ADDRESS_TYPE.IPV4, "127.0.0.1", 8000);
            Console.WriteLine("At 127.0.0.1:8000 under {0}: {1}", dataCenter.GetMediaGateway().Name, found.Name);

            foreach (BaseUnit channel in dataCenter.GetChannelsUnderCamera(entrance))
                Console.WriteLine("In the slot of {0}: {1} {2}", entrance.Name, channel.ChannelType, channel.Name);
            // Each status names its unit and its parent by Guid, and both are resolved back to
            // names through GetChannel.
            foreach (UnitStatus status in dataCenter.lstStatus)
                Console.WriteLine("Live status of {0} under {1}", dataCenter.GetChannel(status.m_Uuid).Name, dataCenter.GetChannel(status.m_ParantUuid).Name);

            // Parking is removed by Guid before the final listing.
            dataCenter.DeleteChannel(parking.Uuid);
            foreach (BaseUnit unit in dataCenter.GetAllChannelList())
                Console.WriteLine("Left: {0} {1}", unit.ChannelType, unit.Name);
        }
    }
}
