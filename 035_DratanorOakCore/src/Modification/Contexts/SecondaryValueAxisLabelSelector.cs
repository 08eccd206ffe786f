/*
 * Accepts a value-axis label node only when the closest ValueAxisAnnotation found from its path
 * has a LogicalValueAxisKey that differs from its ValueAxisKey. If no such annotation is found,
 * the nullable result defaults to false and the label is rejected.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SecondaryValueAxisLabelSelector : ISyntaxNodeSelector
    {
        public SecondaryValueAxisLabelSelector()
        {
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is ValueAxisLabelAnnotation && path.GetClosestAnnotationOfType<ValueAxisAnnotation>().PipeNullable(x => x.LogicalValueAxisKey != x.ValueAxisKey).GetValueOrDefault();
        }
    }
}
