/*
 * Holds the success return code, three JSON property names and ten gesture flags. The returnData
 * and returnCode names match the DataMember names on ResultCodeAndData.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Constants
{
    public class SmartCameraConstants
    {
        public const int ReturnCodeSuccess = 0;
        public const string ReturnDataJsonName = "returnData";
        public const string ReturnCodeJsonName = "returnCode";
        public const string ReturnErrorJsonName = "error";

        /// <summary>
        /// Each gesture flag is a distinct single bit, so flags combine with OR into one ulong
        /// mask. For example, Stop | ThumbUp = 0x5.
        /// </summary>
        public const ulong UserGestureStop = 0x0000000000000001;
        public const ulong UserGestureOkay = 0x0000000000000002;
        public const ulong UserGestureThumbUp = 0x0000000000000004;
        public const ulong UserGestureThumbDown = 0x0000000000000008;
        public const ulong UserGesturePalmUp = 0x0000000000000010;
        public const ulong UserGesturePalmDown = 0x0000000000000020;
        public const ulong UserGesturePalmRight = 0x0000000000000040;
        public const ulong UserGesturePalmLeft = 0x0000000000000080;
        public const ulong UserGestureLGesture = 0x0000000000000100;
        public const ulong UserGestureStone = 0x0000000000000200;
    }
}
