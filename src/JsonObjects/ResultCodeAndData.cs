using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    [DataContract]
    public struct ResultCodeAndData<T>
    {
        [DataMember(Name = "returnCode")]
        public int ReturnCode;
        /// <summary>
        /// T is ushort for the numeric replies and byte for the version string. The array is null
        /// if the key is missing.
        /// </summary>
        [DataMember(Name = "returnData")]
        public T[] ReturnData;
    }
}
