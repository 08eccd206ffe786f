/*
 * Discarding sink: Write accepts every package and does nothing with it.
 */
namespace Dratanor.Logging.Loggers
{
    public class SinkLog : ILog
    {
        public void Write(LogEntryPackage package)
        {
        }
    }
}
