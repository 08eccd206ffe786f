/*
 * Wraps a core chart series and forwards each property to it, creating new wrappers for data
 * labels, format and points on every read. Values and XValues turn the core's loosely typed result
 * into a Maybe: an object array becomes a value, a string becomes empty, and anything else throws.
 */
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Default implementation of <see cref="ISeries"/>.
    /// </summary>
    internal sealed class Series : ISeries
    {
        /// <summary>
        /// Creates a new object.
        /// </summary>
        /// <param name="coreSeries"> Series. </param>
        public Series(PowerPoint.ISeries coreSeries)
        {
            // Every member reads through this core series at call time; nothing is cached here.
            _coreSeries = coreSeries;
        }

        /// <inheritdoc />
        public AxisGroup AxisGroup
        {
            get { return _coreSeries.AxisGroup; }
            set { _coreSeries.AxisGroup = value; }
        }

        /// <inheritdoc />
        public ChartType ChartType => _coreSeries.ChartType;

        /// <inheritdoc />
        public IDataLabelCollection DataLabels
        {
            get
            {
                // Without data labels an empty collection is returned and the core DataLabels
                // member is not read.
                if (!_coreSeries.HasDataLabels)
                {
                    return new EmptyDataLabelCollection();
                }

                return new DataLabelCollection(_coreSeries, _coreSeries.DataLabels);
            }
        }

        /// <inheritdoc />
        public IChartFormat Format => new ChartFormat(_coreSeries.Format);

        /// <inheritdoc />
        public string Name => _coreSeries.Name;

        /// <inheritdoc />
        public IPointCollection Points => new PointCollection(_coreSeries.Points);

        /// <inheritdoc />
        public Maybe<object[]> Values {
            get
            {
                object xValuesObj = _coreSeries.Values;
                // The core result is typed as object, so it is tested first as an array and then
                // as a string.
                if (xValuesObj is object[] xValues)
                {
                    return new Maybe<object[]>(xValues);
                }
                else if (xValuesObj is string)
                {
                    // if "the series is empty"
                    return Maybe<object[]>.Empty;
                }
                else
                {
                    // Any other type, including null, fails both tests and lands here.
                    throw new NotSupportedException("Unknown values type");
                }
            }
        }

        /// <inheritdoc />
        public Maybe<object[]> XValues
        {
            get
            {
                // Same mapping as Values: an array gives a value, a string gives empty, and
                // anything else including null throws.
                object xValuesObj = _coreSeries.XValues;
                if (xValuesObj is object[] xValues)
                {
                    return new Maybe<object[]>(xValues);
                }
                else if (xValuesObj is string)
                {
                    // if "the series is empty"
                    return Maybe<object[]>.Empty;
                }
                else
                {
                    throw new NotSupportedException("Unknown values type");
                }
            }
        }

        #region Fields and Private

        private readonly PowerPoint.ISeries _coreSeries;

        #endregion
    }
}
