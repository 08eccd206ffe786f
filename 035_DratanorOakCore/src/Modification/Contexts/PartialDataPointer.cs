/*
 * Data pointer that fixes one dimension of a table cell key and leaves the other to context.
 * Resolve first fills the missing key for its direction. If column and row keys are then both
 * known, it returns a SpecificDataPointer for that cell. Otherwise it defers to InheritDataPointer
 * with the adjusted constraint.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PartialDataPointer : IDataPointer
    {
        public PartialDataPointer(
            DataDimensionKey dataKey,
            DimensionDirection direction)
        {
            DataKey = dataKey;
            Direction = direction;
        }

        public DataDimensionKey DataKey { get; }

        public DimensionDirection Direction { get; }

        /// <summary>
        /// A key already present in the constraint wins over DataKey. With Direction Row, the
        /// constraint (C, none) becomes (C, DataKey), but (C, R) stays (C, R). Any other direction
        /// throws.
        /// </summary>
        private DataPointerConstraint AdjustConstraint(
            DataPointerConstraint constraint)
        {
            switch (Direction)
            {
                case DimensionDirection.Row:
                    return new DataPointerConstraint(
                        constraint.ColumnKey,
                        constraint.RowKey ?? DataKey);

                case DimensionDirection.Column:
                    return new DataPointerConstraint(
                        constraint.ColumnKey ?? DataKey,
                        constraint.RowKey);

                default:
                    throw new NotSupportedException();
            }
        }

        public Maybe<ITextContent> GetData(
            ISyntaxAmbientContext ambientContext)
        {
            return null;
        }

        public Maybe<IDataPointer> Resolve(
            ISyntaxNodePath path,
            DataPointerConstraint constraint)
        {
            constraint = AdjustConstraint(constraint);

            if (constraint.ColumnKey != null && constraint.RowKey != null)
            {
                return new SpecificDataPointer(
                    new CellDataKey(
                        constraint.ColumnKey.Value,
                        constraint.RowKey.Value));
            }

            return InheritDataPointer.Instance.Resolve(
                path,
                constraint);
        }
    }
}
