/*
 * Log entry contract: a short Summary plus a longer Body text.
 */
namespace Dratanor.Logging;

public interface ILogEntry
{
    string Body { get; }
    string Summary { get; }
}
