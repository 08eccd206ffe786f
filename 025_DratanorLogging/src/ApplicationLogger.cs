/*
 * Instance ILogger that forwards each exception to the static Logger.Log.
 */
using Dratanor.Logging.LogEntries;
using System;

namespace Dratanor.Logging
{
    public sealed class ApplicationLogger : ILogger
    {
        public void Log(Exception exp)
        {
            Logger.Log(exp);
        }
    }
}
