/*
 * Marks a text-domain syntax node as a total label of a given TotalLabelType and pairs it with its
 * producer and its data pointer. A null producer or a null pointer throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TotalLabelSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
    {
        public TotalLabelSyntaxAnnotation(ISyntaxNodeProducer producer, TotalLabelType type, IDataPointer dataPointer)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            Type = type;
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
        }

        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Text;
        /// <summary>
        /// Left unassigned, so it reads false for every instance.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
        public TotalLabelType Type { get; }
    }
}
