namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct RequestBoolValue
    {
        /// <summary>
        /// Serialized as {"BValue": value}; shared by every on/off command.
        /// </summary>
        public RequestBoolValue(bool inData)
        {
            BValue = inData;
        }
        public bool BValue { get; set; }
    }

    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct RequestIntValue
    {
        /// <summary>
        /// Serialized as {"IValue": value}; used for seconds and distance.
        /// </summary>
        public RequestIntValue(int inValue)
        {
            IValue = inValue;
        }
        public int IValue { get; set; }
    }

    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct RequestString
    {
        public string String { get; set; }
        public RequestString(string inString)
        {
            String = inString;
        }
    }
}
