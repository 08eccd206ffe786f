/*
 * Accepts only value-axis label nodes, and only when the nearest value-axis annotation found from
 * the path has a LogicalValueAxisKey that differs from its ValueAxisKey.
 */
using System.Xml.XPath;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class SecondaryValueAxisLabelSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is ValueAxisLabelAnnotation)
        {
            // Pipe feeds the lookup result into the lambda; a missing axis annotation gives false,
            // as do equal keys.
            return path.GetClosestAnnotationOfType<ValueAxisAnnotation>().Pipe(x => x is { }  && x.LogicalValueAxisKey != x.ValueAxisKey);
        }
        return false;
    }
}
