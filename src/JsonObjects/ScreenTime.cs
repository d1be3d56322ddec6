/*
 * Holds two 7-by-3 ushort tables, for this week and last week, which GetAccumulatedTime fills from
 * one flat array, plus the response's return code.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    public class ScreenTime
    {
        public int ReturnCode { get; set; }
        public ushort[,] ThisWeek { get; set; }
        public ushort[,] LastWeek { get; set; }
        public ScreenTime()
        {
            ThisWeek = new ushort[7, 3];
            LastWeek = new ushort[7, 3];
        }
    }
}
