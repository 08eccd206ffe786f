/*
 * Annotates a text-domain syntax node with the producer that made it and the data pointer it
 * shows. Both are required, and the constructor throws ArgumentNullException if either is null.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextFlowSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
    {
        public TextFlowSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
        }

        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Text;
        /// <summary>
        /// Never assigned, so it is always false.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
    }
}
