/*
 * Wraps one chart data point from PowerPoint COM and exposes its format and interior as wrappers,
 * each obtained through a LazyDisposableComObject holder that shares this point's release service
 * and dispatcher guard. Dispose disposes both holders before releasing the COM point.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class Point : IPoint, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Point _com_point;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFormat, ChartFormat> _format;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Interior, Interior> _interior;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Point(Microsoft.Office.Interop.PowerPoint.Point com_point, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_point  = com_point ?? throw new System.ArgumentNullException("com_point");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The lambdas read _com_point.Interior and _com_point.Format only when a holder
            // invokes them, not during construction.
            _interior    = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Interior, Interior>(() => _com_point.Interior, n => new Interior(n, comRelease, dispatcherGuard), dispatcherGuard);
            _format      = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFormat, ChartFormat>(() => _com_point.Format, n => new ChartFormat(n, comRelease, dispatcherGuard), dispatcherGuard);
        }

        public IChartFormat Format => _format.GetValue();

        public IInterior Interior => _interior.GetValue();
        
        #region IDisposable

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // Only a call where CompareExchangeTo returns false goes on to the disposal steps.
            if(_isDisposed.CompareExchangeTo(true))
                return;

            // Children first: the format and interior holders are disposed, then the point itself
            // is released.
            _format.Dispose();
            _interior.Dispose();
            _comRelease.IfComObjectThenRelease(_com_point);
        }

        #endregion IDisposable
    }
}
