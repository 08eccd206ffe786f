/*
 * Writes each package's full text to standard error, followed by a newline.
 */
using System;

namespace Dratanor.Logging.Loggers
{
    public class IntegrationTestLog : ILog
    {
        public void Write(LogEntryPackage package)
        {
            Console.Error.WriteLine(package.ToString());
        }
    }
}
