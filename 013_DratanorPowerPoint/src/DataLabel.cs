/*
 * Wraps one chart data label, exposing its text, auto-text and show-value flags, its number format
 * and its font. The font wrapper is created lazily from the label's Font property and shares this
 * label's release helper and thread guard. Property getters pass through to COM and rethrow
 * failures via ExceptionWrapper. Dispose runs once on the guarded thread, disposing the font
 * holder before releasing the label.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OP = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed class DataLabel : IDataLabel, System.IDisposable
    {
        private readonly LazyDisposableComObject<OP.ChartFont, ChartFont> _chartFont;
        private readonly OP.DataLabel _com_dataLabel;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public DataLabel(OP.DataLabel com_dataLabel, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_dataLabel = com_dataLabel;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The COM Font property is read only on the first Font access. The wrapping lambda
            // captures the constructor parameters, which are the same references stored in the
            // fields.
            _chartFont = new LazyDisposableComObject<OP.ChartFont, ChartFont>(
                () => _com_dataLabel.Font,
                (n) => new ChartFont(n, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        public bool AutoText
        {
            get
            {
                try
                {
                    return _com_dataLabel.AutoText;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Repeated reads return the same ChartFont instance created on the first access.
        /// </summary>
        public IChartFont Font { get { return this._chartFont.GetValue(); } }

        public object NumberFormatLocal
        {
            get
            {
                try
                {
                    // Returns the COM property's value as is, with no conversion or formatting
                    // applied.
                    return _com_dataLabel.NumberFormatLocal;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public bool ShowValue
        {
            get
            {
                try
                {
                    return _com_dataLabel.ShowValue;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public string Text
        {
            get
            {
                try
                {
                    return _com_dataLabel.Text;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Only the first call on the dispatcher thread does any work; later calls return after the
        /// flag check.
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The child font holder is disposed first, then the label's own COM reference is
            // released.
            this._chartFont.Dispose();
            _comRelease.IfComObjectThenRelease(_com_dataLabel);
        }
    }
}
