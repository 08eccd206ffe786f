/*
 * Instance-based contract for logging an exception, implemented by ApplicationLogger.
 */
using System;

namespace Dratanor.Logging
{
    public interface ILogger
    {
        void Log(Exception exp);
    }
}
