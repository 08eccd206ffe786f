/*
 * Accepts nodes whose data, resolved through DataPointer under a constraint, is a NumberRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AnyNumberValueSelector : ISyntaxNodeSelector
    {
        private readonly DataPointerConstraint _constraint;

        /// <summary>
        /// Builds one selector for each visible series, each limited to that series' data key, and
        /// joins them with AnySelector. When no series is visible, it returns a single selector
        /// with no constraint instead.
        /// </summary>
        public static ISyntaxNodeSelector FromCompositeValueSource(SeriesStructure seriesStructure)
        {
            IEnumerable<SeriesDefinition> visibleSeries = seriesStructure.VisibleSeries();
            if (visibleSeries.IsEmpty())
                return new AnyNumberValueSelector(DataPointerConstraint.NoConstraint);

            ISyntaxNodeSelector[] selectors = visibleSeries
                .Select(s => new AnyNumberValueSelector(CreateConstraint(seriesStructure.Direction, s.DataKey))).ToArray();
            return AnySelector.Create(selectors);
        }

        public AnyNumberValueSelector(DataPointerConstraint constraint)
        {
            _constraint = constraint;
        }

        /// <summary>
        /// The data key goes into the slot that matches the series direction: the second slot for
        /// Row and the first slot for Column. Any other direction throws NotSupportedException.
        /// </summary>
        private static DataPointerConstraint CreateConstraint(DimensionDirection direction, DataDimensionKey dataKey)
        {
            switch (direction)
            {
                case DimensionDirection.Row:
                    return new DataPointerConstraint(null, dataKey);
                case DimensionDirection.Column:
                    return new DataPointerConstraint(dataKey, null);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Rejects the path when DataPointer finds no data under the constraint, or when the data
        /// found is some run other than a NumberRun.
        /// </summary>
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var maybeText = DataPointer.GetData(path, ambientContext, _constraint);
            if (!maybeText.HasValue)
                return false;

            if (!(maybeText.Value is NumberRun))
                return false;

            return true;
        }
    }
}
