/*
 * Matches clipping-axis nodes tied to one value axis by comparing the annotation's axis key with
 * the key given at construction.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ClippingAxisSelector : ISyntaxNodeSelector
{
    public ClippingAxisSelector(ValueAxisKey key) => _key = key;
    private readonly ValueAxisKey _key;

    /// <summary>
    /// Other annotation types fail the pattern test before any key comparison.
    /// </summary>
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver) =>
        path.Current.Annotation is ClippingAxisSyntaxAnnotation ann &&
        ann.ValueAxisKey == _key;
}
