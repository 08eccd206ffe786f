/*
 * Marks a page object as having a data error, reported with Error severity. The class holds no
 * state, so all instances compare equal.
 */
namespace Dratanor.Oak.Core.NotificationSystem;

public sealed class DataErrorPageObjectNotification : IPageObjectNotification
{
  public NotificationSeverity Severity => NotificationSeverity.Error;

  public bool Equals(DataErrorPageObjectNotification? other)
  {
    if (ReferenceEquals(this, other)) return true;
    if (other is null) return false;
    // With no fields to compare, any non-null instance counts as equal; the type-based hash in
    // GetHashCode stays consistent with this.
    return true;
  }

  public bool Equals(IPageObjectNotification? other)
  {
    return other is DataErrorPageObjectNotification dataErrorPageObjectNotification && Equals(dataErrorPageObjectNotification);
  }

  public override bool Equals(object? obj) => obj is DataErrorPageObjectNotification dataErrorPageObjectNotification && Equals(dataErrorPageObjectNotification);

  public override int GetHashCode() => typeof(DataErrorPageObjectNotification).GetHashCode();
}
