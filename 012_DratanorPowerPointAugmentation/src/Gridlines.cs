
/*
 * Wraps a core gridlines object and exposes its border and format through this library's chart
 * interfaces, building a new wrapper object on every property read rather than caching one.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    #region Using Directives

    using System.Diagnostics;

    #endregion Using Directives

    /// <summary>
    /// Represents a gridline overlaid on a chart.
    /// </summary>
    [DebuggerDisplay("GridLines: CorePowerPointGridlines")]
    internal sealed class Gridlines : IGridlines
    {
        #region Private Fields

        /// <summary>
        /// Core gridlines that both properties delegate to.
        /// </summary>
        private readonly Dratanor.PowerPoint.IGridlines _coreGridlines;

        #endregion Private Fields

        #region Public Constructors

        public Gridlines(Dratanor.PowerPoint.IGridlines coreGridlines)
        {
            _coreGridlines = coreGridlines;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Each read constructs a fresh ChartBorder around whatever the core Border returns, so
        /// callers should not rely on getting the same instance twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Collapsed)]
        public IChartBorder Border => new ChartBorder(_coreGridlines.Border);

        [DebuggerBrowsable(DebuggerBrowsableState.Collapsed)]
        public IChartFormat Format => new ChartFormat(_coreGridlines.Format);

        #endregion Public Properties
    }
}
