/*
 * Matches text nodes (flows, paragraphs, runs, characters, number and date-time runs) that have
 * some ancestor the parent selector accepts; only the ancestors are tested, never the node itself.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using SyntaxStructure.Annotations;
using SyntaxStructure.Modules;

public sealed class TextWithinSelector : ISyntaxNodeSelector
{
    readonly ISyntaxNodeSelector _parentSelector;

    public TextWithinSelector(ISyntaxNodeSelector parentSelector) => _parentSelector = parentSelector;

    static bool IsTextNode(ISyntaxNodePath path) => path.Current.Annotation switch
    {
        TextFlowSyntaxAnnotation => true,
        TextCharacterAnnotation => true,
        TextRunAnnotation => true,
        TextParagraphAnnotation => true,
        NumberRunAnnotation => true,
        DateTimeRunAnnotation => true,
        _ => false,
    };

    /// <summary>
    /// Walks up one parent at a time until the parent selector accepts or the root is passed, so
    /// the accepted ancestor can be any distance up.
    /// </summary>
    bool ParentAccepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (_parentSelector.Accepts(path, ambientContext, propertyResolver))
        {
            return true;
        }

        return path.Parent is not null && ParentAccepts(path.Parent, ambientContext, propertyResolver);
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
        IsTextNode(path) && path.Parent is not null && ParentAccepts(path.Parent, ambientContext, propertyResolver);
}
