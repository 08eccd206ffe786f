/*
 * Accepts a node whose own annotation is a legend entry for the series key given at construction;
 * the keys are compared with ==, and ancestors are not inspected.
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
    public sealed class LegendSeriesSelector : ISyntaxNodeSelector
    {
        public LegendSeriesSelector(SeriesKey key)
        {
            Key = key;
        }

        public SeriesKey Key { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is LegendSeriesAnnotation annotation && annotation.SeriesKey == Key;
        }
    }
}
