/*
 * Matches a node whose data value has plain text that satisfies an ordinal string comparison
 * against fixed text. The value is read through the property resolver under a data pointer
 * constraint. A factory builds one selector per visible series, each constrained to that series'
 * data key, and combines them with AnySelector.Create.
 */
using System;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextValueSelector : ISyntaxNodeSelector
    {
        #region Factories

        public static ISyntaxNodeSelector FromSeries(SeriesStructure seriesStructure, StringComparisonOperator @operator, string text)
        {
            var visibleSeries = seriesStructure.VisibleSeries();
            // With no visible series, the factory returns a single unconstrained selector instead
            // of combining an empty array.
            if (visibleSeries.IsEmpty())
            {
                return new TextValueSelector(@operator, text, DataPointerConstraint.NoConstraint);
            }
            var textValueSelectors = visibleSeries.Select(x => new TextValueSelector(@operator, text, CreateConstraint(seriesStructure.Direction, x.DataKey))).ToArray();
            return AnySelector.Create(textValueSelectors);
        }

        #endregion Factories
        #region Constructors

        public TextValueSelector(StringComparisonOperator @operator, string text, DataPointerConstraint constraint)
        {
            _operator = @operator;
            _text = text;
            _constraint = constraint;
        }

        /// <summary>
        /// Row direction puts the series data key in rowDirectionKey, and column direction puts it
        /// in columnKey. Any other direction throws NotSupportedException while the factory's
        /// ToArray runs.
        /// </summary>
        private static DataPointerConstraint CreateConstraint(DimensionDirection direction, DataDimensionKey dataKey)
        {
            switch (direction)
            {
                case DimensionDirection.Row:
                    return new DataPointerConstraint(rowDirectionKey: dataKey);

                case DimensionDirection.Column:
                    return new DataPointerConstraint(columnKey: dataKey);

                default:
                    throw new NotSupportedException();
            }
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver properties)
        {
            // The constraint narrows which data pointer the resolver reads. NoConstraint leaves it
            // open, so the node's own data value is compared.
            var dataValue = properties.GetDataValue(path, _constraint);

            return _operator.Matches(
                _text,
                dataValue.ToPlainText(),
                StringComparison.Ordinal);
        }

        #endregion ISyntaxNodeSelector
        #region Fields
        private readonly DataPointerConstraint _constraint;
        private readonly StringComparisonOperator _operator;
        private readonly string _text;
        #endregion Fields
    }
}
