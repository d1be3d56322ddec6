namespace BridgeCommonAPI
{
    /// <summary>
    /// Receives the text of one notification that the service sends for a request.
    /// </summary>
    public delegate void RpcProgressCallback(string notification);

    /// <summary>
    /// The reply to one request: the client's error code (0 for success) and the reply's text.
    /// </summary>
    public class RpcClientResult
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
