/*
 * ILog whose Write checks for Windows and writes nothing on any platform.
 */
using System.Runtime.InteropServices;

namespace Dratanor.Logging.Loggers
{
    public class DebugLog : ILog
    {
        public void Write(LogEntryPackage package)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
            }
        }
    }
}
