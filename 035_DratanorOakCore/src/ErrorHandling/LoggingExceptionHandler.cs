/*
 * Logs each exception it receives. A UserViewableException whose LogException flag is false is
 * skipped.
 */
using Dratanor.Logging;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Oak.Core.ErrorHandling;

[AutoRegister(LifestyleType.Singleton, typeof(IExceptionHandler), true)]
public sealed class LoggingExceptionHandler : IExceptionHandler
{
    public void Handle(Exception e)

    {
        if (e is UserViewableException ue && ue.LogException == false) return;
        Logger.Log(e);
    }
}
