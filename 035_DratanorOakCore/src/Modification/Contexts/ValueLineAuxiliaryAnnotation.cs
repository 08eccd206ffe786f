/*
 * Annotates a graphics-domain auxiliary element with the modifier auxiliary key that identifies
 * it, its data pointer and its ChartDirection. Only the producer is required; passing null for it
 * throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ValueLineAuxiliaryAnnotation :
        IAuxiliarySyntaxAnnotation,
        IDataContainer
    {
        public ValueLineAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, IDataPointer dataPointer, ChartDirection chartDirection)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            AuxiliaryKey = auxiliaryKey;
            DataPointer = dataPointer;
            ChartDirection = chartDirection;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }
        public ChartDirection ChartDirection { get; }
        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Graphics;
        /// <summary>
        /// Never assigned, so it stays false.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
    }
}
