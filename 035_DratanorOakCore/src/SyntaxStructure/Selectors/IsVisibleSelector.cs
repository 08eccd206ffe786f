/*
 * Accepts a node exactly when the property resolver returns true for the visibility property at
 * the node's path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class IsVisibleSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        return propertyResolver.ResolveValue<bool, VisibilityProperty>(path);
    }
}
