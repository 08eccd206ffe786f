/*
 * Tags a text-domain syntax node as a paragraph at a given Index and records its producer. The
 * producer must not be null; Index is stored as given.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextParagraphAnnotation : ISyntaxNodeAnnotation
    {
        public TextParagraphAnnotation(ISyntaxNodeProducer producer, int index)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            Index = index;
        }

        public FilterDomain Domain => FilterDomain.Text;
        public int Index { get; }
        /// <summary>
        /// Never assigned, so it is always false.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
    }
}
