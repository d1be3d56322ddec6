namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct RequestBoolAndHasCallbackValue
    {
        /// <summary>
        /// The two bools are serialized as BValue and BHasCallbackValue; the JSON names follow the
        /// property names.
        /// </summary>
        public RequestBoolAndHasCallbackValue(bool inData, bool hasCallback)
        {
            BValue = inData;
            BHasCallbackValue = hasCallback;
        }
        public bool BValue { get; set; }
        public bool BHasCallbackValue { get; set; }
    }
}
