/*
 * A merge notification with no data: all instances compare equal and share one hash.
 */
namespace Dratanor.Oak.Core.Serialization;

public class ErrorProjectMergeNotification : IProjectMergeNotification
{
    public override bool Equals(object obj) => obj is ErrorProjectMergeNotification;

    public override int GetHashCode() => 346324;
}
