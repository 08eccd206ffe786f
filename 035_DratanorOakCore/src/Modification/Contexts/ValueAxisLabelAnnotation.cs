/*
 * Describes a text-domain value axis label by four things: the axis it belongs to (ValueAxisKey),
 * its label placement, its producer and its data pointer. The constructor stores all four as
 * given.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ValueAxisLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer, ILabelAnnotation
    {
        public ValueAxisLabelAnnotation(
            ISyntaxNodeProducer producer,
            IDataPointer dataPointer,
            ValueAxisKey valueAxisKey,
            ILabelPlacement labelPlacement)
        {
            Producer = producer;
            DataPointer = dataPointer;
            ValueAxisKey = valueAxisKey;
            LabelPlacement = labelPlacement;
        }

        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Text;
        /// <summary>
        /// Fixed at false for every instance and not stored.
        /// </summary>
        public bool IsFilled => false;
        public ILabelPlacement LabelPlacement { get; }
        public ISyntaxNodeProducer Producer { get; }
        public ValueAxisKey ValueAxisKey { get; }
        /// <summary>
        /// Returns a new annotation with the same producer, axis key and placement but a different
        /// data pointer. All properties are get-only, so the current instance stays unchanged.
        /// </summary>
        public ValueAxisLabelAnnotation WithDataPointer(IDataPointer dataPointer) =>
            new ValueAxisLabelAnnotation(Producer, dataPointer, ValueAxisKey, LabelPlacement);
    }
}
