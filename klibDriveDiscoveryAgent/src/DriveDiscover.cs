using System.Collections.Generic;

namespace klibDriveDiscoveryAgent
{
    /// <summary>
    /// One drive found by a scan. Address and Port are the COM port and node number when
    /// IsSerial is set.
    /// </summary>
    public class Drive
    {
        public string Name = "";
        public string Type = "";
        public string Desc = "";
        public string Address = "";
        public string Port = "";
        public string Interface = "";
        public bool IsSerial = false;
    }

    /// <summary>
    /// The drive scans of BelteRel's device discovery, one per protocol family.
    /// The scans themselves are not written yet (issue of the device discovery): each finds no
    /// drive.
    /// </summary>
    public static class DriveDiscover
    {
        public static List<Drive> GetModbusDevices()
        {
            return new List<Drive>();
        }

        public static List<Drive> GetSiemensDevices()
        {
            return new List<Drive>();
        }

        public static List<Drive> GetEthIPDevices()
        {
            return new List<Drive>();
        }

        public static List<Drive> GetU5KDevices()
        {
            return new List<Drive>();
        }
    }
}
