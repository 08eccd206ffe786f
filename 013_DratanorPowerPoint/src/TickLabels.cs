/*
 * Wraps host chart tick labels, handing out a lazily built ChartFont wrapper and the number format
 * string.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint {
	internal sealed class TickLabels : ITickLabels, System.IDisposable {
		readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFont, ChartFont> _chartFont;
		readonly Microsoft.Office.Interop.PowerPoint.TickLabels _com_tickLabels;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TickLabels(Microsoft.Office.Interop.PowerPoint.TickLabels com_tickLabels, IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
			_com_tickLabels = com_tickLabels;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

			// The font is fetched from the host only once Font is read, and is built with this
			// object's release helper and dispatcher guard.
			_chartFont = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartFont, ChartFont>(
				() => _com_tickLabels.Font,
				(font) => new ChartFont(font, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);
        }

		/// <summary>
		/// Unlike most wrappers here, Font and NumberFormat do not route host errors through
		/// ExceptionWrapper, so host exceptions surface as thrown.
		/// </summary>
		public IChartFont Font {
			get {
				return _chartFont.GetValue();
			}
		}

		public string NumberFormat {
			get {
					return _com_tickLabels.NumberFormat;
			}
		}

        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

			// The font wrapper is disposed before the tick labels it came from are released.
			_chartFont.Dispose();
			_comRelease.IfComObjectThenRelease(_com_tickLabels);
        }
    }
}
