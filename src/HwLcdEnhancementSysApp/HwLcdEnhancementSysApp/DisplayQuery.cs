/*
 * Reports which graphics vendor drives the primary display by walking the adapters that user32
 * enumerates and matching a vendor code in the primary adapter's device ID. The search stops at
 * the first adapter flagged as primary. An unrecognised vendor, or no primary adapter at all,
 * yields DISPLAY_OTHER.
 */
using System.Runtime.InteropServices;

namespace Util.Tools
{
    /// <summary>
    /// 驱动主显示器的显卡厂商
    /// </summary>
    public enum DISPLAY_TYPE
    {
        DISPLAY_OTHER,
        DISPLAY_INTEL,
        DISPLAY_NVIDIA
    }

    public class DisplayQuery
    {
        /// <summary>
        /// Sequential layout with the Auto charset lets the fixed-size string fields marshal into
        /// the native structure that the enumeration call fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        const int DISPLAY_DEVICE_PRIMARY_DEVICE = 0x4;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// 查询驱动主显示器的显卡，由DeviceID中的PCI厂商号区分Intel与NVIDIA
        /// </summary>
        /// <returns>显卡类型</returns>
        public static DISPLAY_TYPE GetDisplayType()
        {
            var device = new DISPLAY_DEVICE();
            // cb must hold the structure size before the first call, and the same instance is
            // reused for every index.
            device.cb = Marshal.SizeOf(device);
            // A null device name enumerates adapters; the call returns false once the index passes
            // the last adapter, which ends the loop.
            for (uint i = 0; EnumDisplayDevices(null, i, ref device, 0); i++)
            {
                if ((device.StateFlags & DISPLAY_DEVICE_PRIMARY_DEVICE) == 0)
                    continue;
                // Upper-casing makes the vendor match case-insensitive.
                string deviceId = device.DeviceID.ToUpperInvariant();
                if (deviceId.Contains("VEN_8086"))
                    return DISPLAY_TYPE.DISPLAY_INTEL;
                if (deviceId.Contains("VEN_10DE"))
                    return DISPLAY_TYPE.DISPLAY_NVIDIA;
                // Only the first primary adapter is checked, so an unknown vendor there ends the
                // search.
                break;
            }
            return DISPLAY_TYPE.DISPLAY_OTHER;
        }
    }
}
