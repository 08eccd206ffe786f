/*
 * Writes each package's full text to standard output, plus a newline.
 */
using System;

namespace Dratanor.Logging.Loggers
{
    public class ConsoleLog : ILog
    {
        public void Write(LogEntryPackage package)
        {
            Console.WriteLine(package.ToString());
        }
    }
}
