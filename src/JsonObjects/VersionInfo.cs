namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects
{
    /// <summary>
    /// Data structure for input and output data of the HPAppHelper APIs
    /// </summary>
    public struct VersionInfo
    {
        /// <summary>
        /// Each field holds at most 16 characters, cut at the first NUL of its block.
        /// </summary>
        public string DllVersion { get; set; }
        public string DrvVersion { get; set; }
        public string FwVersion { get; set; }
        public string AppVersion { get; set; }
    }
}
