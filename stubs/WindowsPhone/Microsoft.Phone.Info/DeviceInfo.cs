// Stand-in for Microsoft.Phone.Info.DeviceStatus and DeviceExtendedProperties: the device's name, this
// machine's memory and this process's memory use, and a device id derived from the machine name.
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static string DeviceName
        {
            get { return "XDeviceEmulator"; }
        }
    }

    public static class DeviceExtendedProperties
    {
        /// <summary>The values the code reads: DeviceTotalMemory, ApplicationCurrentMemoryUsage and
        /// ApplicationPeakMemoryUsage as boxed long, DeviceUniqueId as a 20-byte array; null for others.</summary>
        public static object GetValue(string propertyName)
        {
            switch (propertyName)
            {
                case "DeviceTotalMemory":
                    return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                case "ApplicationCurrentMemoryUsage":
                    return Process.GetCurrentProcess().WorkingSet64;
                case "ApplicationPeakMemoryUsage":
                    return Process.GetCurrentProcess().PeakWorkingSet64;
                case "DeviceUniqueId":
                    return SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                default:
                    return null;
            }
        }
    }
}
