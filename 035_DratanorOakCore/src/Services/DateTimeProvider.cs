/*
 * Supplies the current local and UTC time straight from the system clock.
 */
namespace Dratanor.Oak.Core.Services;

public class DateTimeProvider : IDateTimeProvider {
    #region IDateTimeProvider Implementation

    public DateTime Now => DateTime.Now;

    public DateTime UtcNow => DateTime.UtcNow;

    #endregion
}
