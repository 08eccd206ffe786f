/*
 * Identifies a vertical border by the column gap it sits in and by its row, and records its
 * producer. It belongs to no filter domain (FilterDomain.None).
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class VerticalBorderSyntaxAnnotation : IBorderAnnotation
    {
        public VerticalBorderSyntaxAnnotation(ISyntaxNodeProducer producer, int columnGapIndex, int rowIndex)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            ColumnGapIndex = columnGapIndex;
            RowIndex = rowIndex;
        }

        public int ColumnGapIndex { get; }
        public FilterDomain Domain => FilterDomain.None;
        /// <summary>
        /// Never assigned, so it is always false.
        /// </summary>
        public bool IsFilled { get; }
        public ISyntaxNodeProducer Producer { get; }
        public int RowIndex { get; }
    }
}
