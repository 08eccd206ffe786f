/*
 * Wraps a PowerPoint COM Gridlines object and exposes its border and format as ChartBorder and
 * ChartFormat wrappers, each created through a LazyDisposableComObject from a lambda over the COM
 * gridlines. Dispose disposes both holders first and then releases the COM gridlines, on one pass
 * only.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System.Diagnostics;

namespace Dratanor.PowerPoint
{
    internal sealed class Gridlines : IGridlines, System.IDisposable
    {
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartBorder, ChartBorder> _border;
        private readonly Microsoft.Office.Interop.PowerPoint.Gridlines _com_gridlines;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFormat, ChartFormat> _format;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Gridlines(
            Microsoft.Office.Interop.PowerPoint.Gridlines com_gridlines,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_gridlines = com_gridlines;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The lambdas capture the constructor parameter rather than the field, and both refer
            // to the same COM object; ChartBorder gets only the release helper, while ChartFormat
            // also gets the dispatcher guard.
            _border = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartBorder, ChartBorder>(
                () => com_gridlines.Border,
                n => new ChartBorder(n, comRelease),
                dispatcherGuard);

            _format = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFormat, ChartFormat>(
                () => com_gridlines.Format,
                n => new ChartFormat(n, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        /// <summary>
        /// These getters have no exception wrapping of their own, so any error reaches the caller
        /// as GetValue throws it.
        /// </summary>
        public IChartBorder Border
        {
            [DebuggerStepThrough]
            get => _border.GetValue();
        }

        public IChartFormat Format
        {
            [DebuggerStepThrough]
            get => _format.GetValue();
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _border.Dispose();
            _format.Dispose();
            _comRelease.IfComObjectThenRelease(_com_gridlines);
        }
    }
}
