/*
 * Matches value axis nodes on a secondary axis, which is an axis whose own key differs from its
 * logical value axis key.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using SyntaxStructure.Modules;
using SyntaxStructure.Annotations;

public sealed class SecondaryValueAxisSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
            path.Current.Annotation is ValueAxisAnnotation { ValueAxisKey: var valueAxisKey, LogicalValueAxisKey: var logicalValueAxisKey } && valueAxisKey != logicalValueAxisKey;
}
