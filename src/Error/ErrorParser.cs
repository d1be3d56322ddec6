namespace Ixvevo.Bridge.Client.Error
{
    /// <summary>
    /// Turns the raw codes that a service reports into the client's error codes.
    /// </summary>
    public static class ErrorParser
    {
        /// <summary>
        /// The mark of the service-application range. The raw codes stay below it, so marking them
        /// keeps every code apart.
        /// </summary>
        private const int ServiceApplicationRange = 0x40000000;

        /// <summary>
        /// 0 stays 0 (success); every other raw code gets the service-application mark.
        /// </summary>
        public static int ServiceApplicationErrorCode(int code)
        {
            return code == 0 ? 0 : ServiceApplicationRange | code;
        }
    }
}
