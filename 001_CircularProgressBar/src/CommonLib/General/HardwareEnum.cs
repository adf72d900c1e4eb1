namespace ALVIVIK.General
{
    /// <summary>
    /// WMI 硬件类名，用于 "select * from " + 类名
    /// </summary>
    public enum HardwareEnum
    {
        /// <summary>
        /// 即插即用设备
        /// </summary>
        Win32_PnPEntity,
    }
}
