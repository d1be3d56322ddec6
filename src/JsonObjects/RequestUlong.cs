/*
 * Wraps a ulong mask so Json.NET serializes it as {"ULong":value}.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    public struct RequestUlong
    {
        public ulong ULong { get; set; }
        public RequestUlong(ulong inUlong)
        {
            ULong = inUlong;
        }
    }
}
