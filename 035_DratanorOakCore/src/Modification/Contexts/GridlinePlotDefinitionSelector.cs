/*
 * Accepts only gridline nodes produced from a plot definition whose key equals the one given to
 * the constructor; gridlines with any other kind of producer, and nodes without a gridline
 * annotation, are rejected.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GridlinePlotDefinitionSelector : ISyntaxNodeSelector
    {
        private readonly PlotDefinitionKey _key;

        public GridlinePlotDefinitionSelector(PlotDefinitionKey key)
        {
            _key = key;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is GridlineAnnotation gridlineAnnotation &&
                gridlineAnnotation.Producer is PlotDefinitionProducer producer)
            {
                // Keys are compared with ==, so the result follows PlotDefinitionKey's own
                // equality operator.
                return producer.PlotDefinitionKey == _key;
            }

            return false;
        }
    }
}
