/*
 * Supplies the current local and UTC time, so the clock can be replaced.
 */
namespace Dratanor.Oak.Core.Services;

public interface IDateTimeProvider
{
    DateTime Now { get; }
    DateTime UtcNow { get; }
}
