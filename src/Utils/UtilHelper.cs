using System.Collections.Generic;
using Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.Utils
{
    /// <summary>
    /// Logs a failing code with its message from the code-to-message map of one SDK.
    /// </summary>
    public class UtilHelper
    {
        private readonly ApplicationHelperEventSource logger;
        private readonly Dictionary<int, string> codeToMessage;

        public UtilHelper(ApplicationHelperEventSource logger, Dictionary<int, string> codeToMessage)
        {
            this.logger = logger;
            this.codeToMessage = codeToMessage;
        }

        public void LogError(int code)
        {
            string message;
            if (!codeToMessage.TryGetValue(code, out message))
            {
                message = "Unknown error";
            }
            logger.CommandFailed(code, message);
        }
    }
}
