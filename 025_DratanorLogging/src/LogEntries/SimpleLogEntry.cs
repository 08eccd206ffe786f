/*
 * Immutable log entry whose summary and body have file paths stripped once, at construction.
 */
using Dratanor.Logging.Helpers;

namespace Dratanor.Logging.LogEntries
{
    public class SimpleLogEntry : ILogEntry
    {
        public SimpleLogEntry(string summary, string body)
        {
            Summary = TextHelper.StripFilePaths(summary);
            Body = TextHelper.StripFilePaths(body);
        }

        public string Body { get; }
        public string Summary { get; }
    }
}
