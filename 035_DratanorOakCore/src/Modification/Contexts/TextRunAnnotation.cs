/*
 * Tags a text-domain syntax node as a run at a given Index and links it to a data pointer. The
 * producer and the pointer are required; Index is stored as given, with no range check.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextRunAnnotation : ISyntaxNodeAnnotation, IDataContainer
    {
        public TextRunAnnotation(ISyntaxNodeProducer producer, int index, IDataPointer dataPointer)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            Index = index;
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
        }

        public IDataPointer DataPointer { get; }
        public FilterDomain Domain => FilterDomain.Text;
        public int Index { get; }
        /// <summary>
        /// Never assigned, so it is always false.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
    }
}
