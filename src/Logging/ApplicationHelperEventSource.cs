using System.Diagnostics.Tracing;

namespace Ixvevo.Bridge.Logging
{
    /// <summary>
    /// The event source through which the client writes the commands that failed.
    /// </summary>
    [EventSource(Name = "Ixvevo-Bridge-ApplicationHelper")]
    public sealed class ApplicationHelperEventSource : EventSource
    {
        public static readonly ApplicationHelperEventSource Log = new ApplicationHelperEventSource();

        private ApplicationHelperEventSource()
        {
        }

        [Event(1, Level = EventLevel.Error)]
        public void CommandFailed(int code, string message)
        {
            WriteEvent(1, code, message);
        }
    }
}
