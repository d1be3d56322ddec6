/*
 * Holds the device status that GetM1Status unpacks from a positional ushort array. ReturnCode
 * comes from the response, and each other property comes from a fixed index, in declaration order
 * from LoadFwStatus at index 0 to WoaOnOff at index 16. The last three properties stay 0 when the
 * service sends fewer than 17 values.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct M1Status
    {
        /// <summary>
        /// Copied from the response; GetM1Status fills the other fields whatever this value is.
        /// </summary>
        public int ReturnCode { get; set; }

        public ushort LoadFwStatus { get; set; }
        public ushort LoadAppStatus { get; set; }
        public ushort M1Mode { get; set; }
        public ushort MipiOut { get; set; }

        public ushort LidStatus { get; set; }
        public ushort SdStatus { get; set; }

        public ushort ScreenTimeReminderOnOff { get; set; }
        public ushort ScreenTimeOnOff { get; set; }
        public ushort ScreenDistanceOnOff { get; set; }
        public ushort ShoulderSurfintOnOff { get; set; }
        public ushort SDOStatus { get; set; }

        public ushort HumanPresenceOnOff { get; set; }
        public ushort ucDefaultM1Mode { get; set; }
        public ushort ScreenReminderTimeInMinutes { get; set; }
        public ushort GestureOnOff { get; set; }
        public ushort PlatformLidMode { get; set; }
        public ushort WoaOnOff { get; set; }
    }
}
