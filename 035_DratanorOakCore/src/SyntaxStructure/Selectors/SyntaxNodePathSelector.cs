/*
 * Matches exactly one node, the path given at construction, compared with the path's Equals, so
 * the path type's own equality decides the match.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using System;

public sealed class SyntaxNodePathSelector : ISyntaxNodeSelector
{
    readonly ISyntaxNodePath _syntaxNodePath;

    public SyntaxNodePathSelector(ISyntaxNodePath syntaxNodePath)
        => _syntaxNodePath = syntaxNodePath ?? throw new ArgumentNullException(nameof(syntaxNodePath));

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.Equals(_syntaxNodePath);
}
