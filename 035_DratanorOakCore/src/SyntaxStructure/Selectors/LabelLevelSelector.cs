/*
 * Accepts a node whose own annotation is a category label annotation on the given axis level.
 * Levels are compared with Equals, so the level type's own equality decides matches.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;


namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class LabelLevelSelector : ISyntaxNodeSelector
{
    public LabelLevelSelector(IAxisLevel level)
    {
        Level = level;
    }

    public IAxisLevel Level { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as CategoryLabelAnnotation;

        return annotation != null && annotation.Level.Equals(Level);
    }
}
