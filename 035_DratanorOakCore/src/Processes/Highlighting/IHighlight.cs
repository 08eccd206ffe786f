using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Highlighting;

/// <summary>
/// A process that let the user decided on weather a certain node is highlighting or not.
/// </summary>
public interface IHighlight
{
    /// <summary>
    /// The key of the page object that the highlight is for.
    /// </summary>
    PageObjectKey PageObjectKey { get; }

    /// <summary>
    /// Determines whether a node is highlighted or not.
    /// </summary>
    /// <param name="pageObjectKey">The key of the page object that the node belongs to.</param>
    /// <param name="nodePath">The path of the node to check for highlighting.</param>
    /// <param name="ambientContext">The values related to the rendering moment.</param>
    /// <param name="propertyResolver">The mechanism that knows how to resolve a property.</param>
    /// <returns>True if the node is highlighted; otherwise, false.</returns>
    bool IsHighlighted(
        PageObjectKey pageObjectKey,
        ISyntaxNodePath nodePath,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver);
}
