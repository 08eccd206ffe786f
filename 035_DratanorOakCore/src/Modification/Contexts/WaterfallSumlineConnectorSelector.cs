/*
 * Accepts a waterfall connector node whose from and to keys both lack a series key; a connector
 * with a series key on either end is rejected. Because it is a record with no fields, any two
 * instances compare equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed record WaterfallSumlineConnectorSelector : ISyntaxNodeSelector
    {
        /// <summary>
        /// Selects nodes that are sumline connectors
        /// </summary>
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is ConnectorAuxiliaryAnnotation annotation && 
                !annotation.FromKey.SeriesKey.HasValue && 
                !annotation.ToKey.SeriesKey.HasValue;
        }
    }
}
