using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Represents a command to copy a specific page object identified by its unique key.
/// </summary>
public sealed class CopyPageObjectCommand
{
    /// <summary>
    /// The key is stored as given, and nothing here checks that the page object exists.
    /// </summary>
    public CopyPageObjectCommand(PageObjectKey pageObjectKey)
    {
        PageObjectKey = pageObjectKey;
    }
    
    /// <summary>
    /// Gets the unique identifier associated with the page object.
    /// </summary>
    public PageObjectKey PageObjectKey { get; }
}
