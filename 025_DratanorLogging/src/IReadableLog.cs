/*
 * Extends ILog with GetPackage, which returns false when nothing is buffered.
 */
namespace Dratanor.Logging;

public interface IReadableLog : ILog
{
    bool GetPackage(out LogEntryPackage package);
}
