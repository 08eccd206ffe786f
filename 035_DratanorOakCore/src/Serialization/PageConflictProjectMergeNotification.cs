/*
 * A merge notification naming one conflicting page; equality needs the same type and an equal
 * PageKey, and the hash derives from the key so equal instances hash alike.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Serialization;

public class PageConflictProjectMergeNotification : IProjectMergeNotification
{
    public PageConflictProjectMergeNotification(PageKey pageKey)
    {
        PageKey = pageKey;
    }

    public PageKey PageKey { get; }

    public override bool Equals(object obj) => obj is PageConflictProjectMergeNotification c && PageKey == c.PageKey;

    public override int GetHashCode() => 460171812 + PageKey.GetHashCode();
}
