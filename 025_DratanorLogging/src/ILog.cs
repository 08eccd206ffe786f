/*
 * Sink contract: Write receives each package that Logger passes on.
 */
namespace Dratanor.Logging;

public interface ILog
{
    void Write(LogEntryPackage package);
}
