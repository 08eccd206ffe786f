/*
 * A merge notification naming one conflicting page object; equality needs the same type and an
 * equal PageObjectKey, and the hash adds a constant to the key's hash, so equal instances hash
 * alike.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Serialization;

public class PageObjectConflictProjectMergeNotification : IProjectMergeNotification
{
    public PageObjectConflictProjectMergeNotification(PageObjectKey pageObjectKey)
    {
        PageObjectKey = pageObjectKey;
    }

    public PageObjectKey PageObjectKey { get; }

    public override bool Equals(object obj) => obj is PageObjectConflictProjectMergeNotification c && PageObjectKey == c.PageObjectKey;

    public override int GetHashCode() => 460171812 + PageObjectKey.GetHashCode();
}
