/*
 * Wraps a PowerPoint COM line format so callers read and write its dash style, transparency,
 * visibility and weight through the library's own types, and reach the fore color as a wrapped
 * ColorFormat. Each accessor calls the COM object directly on every access and routes any
 * exception through ExceptionWrapper.WrapException, so callers see only what that wrapper returns.
 * Dispose checks the dispatcher, then releases the COM line and disposes the fore-color holder.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal class LineFormat : ILineFormat, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.LineFormat _com_line;
        private readonly Dratanor.Office.InteropServices.IComRelease _comRelease;
        private readonly Dratanor.Office.IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Holder for the fore color: the constructor hands it a lambda that reads
        /// _com_line.ForeColor and a factory that wraps the result, and ForeColor returns whatever
        /// its GetValue yields.
        /// </summary>
        private readonly Dratanor.Office.LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat> _foreColor;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public LineFormat(Microsoft.Office.Interop.PowerPoint.LineFormat com_line, IComRelease comRelease, Dratanor.Office.IDispatcherGuard dispatcherGuard)
        {
            // Only com_line is null-checked here; the release service and dispatcher guard are
            // stored as given and first used in Dispose or by the fore-color holder.
            _com_line      = com_line ?? throw new System.ArgumentNullException("com_line");
            _comRelease    = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // Passing the lambdas does not call _com_line.ForeColor; that COM read happens only
            // when the holder invokes the getter.
            _foreColor     = new Dratanor.Office.LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat>(() => _com_line.ForeColor, n => new ColorFormat(n, comRelease, dispatcherGuard), dispatcherGuard);
        }

        public DashStyle DashStyle
        {
            get
            {
                try
                {
                    // Cast by numeric value between the two enums with no mapping, so each library
                    // DashStyle value must equal the Office value it stands for.
                    return (DashStyle)_com_line.DashStyle;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
            set
            {
                try
                {
                    _com_line.DashStyle = (Microsoft.Office.Core.MsoLineDashStyle)value;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public IColorFormat ForeColor
        {
            get
            {
                return _foreColor.GetValue();
            }
        }

        public bool IsSolid
        {
            get
            {
                try
                {
                    // Only msoLineSolid counts as solid; a dotted or dash-dot line reads false.
                    return _com_line.DashStyle == Microsoft.Office.Core.MsoLineDashStyle.msoLineSolid;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
            set
            {
                try
                {
                    // False always writes msoLineDash, so setting IsSolid to false on a dotted
                    // line turns it dashed, and a true-then-false round trip does not restore the
                    // earlier style.
                    _com_line.DashStyle = value ? Microsoft.Office.Core.MsoLineDashStyle.msoLineSolid : Microsoft.Office.Core.MsoLineDashStyle.msoLineDash;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public float Transparency
        {
            get
            {
                try
                {
                    return _com_line.Transparency;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
            set
            {
                try
                {
                    // Written through unchecked; an out-of-range value is rejected, if at all, by
                    // the COM object and surfaces as the wrapped exception.
                    _com_line.Transparency = value;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public bool Visible
        {
            get
            {
                try
                {
                    // Only msoTrue maps to true; any other tri-state value, such as a mixed state,
                    // reads as false.
                    return _com_line.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
            set
            {
                try
                {
                    _com_line.Visible = value ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public float Weight
        {
            get
            {
                try
                {
                    return _com_line.Weight;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
            set
            {
                try
                {
                    _com_line.Weight = value;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // The dispatcher check runs before this flag test, so even a repeated Dispose call is
            // checked; the release steps run only when CompareExchangeTo returns false.
            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_line);
            _foreColor.Dispose();
        }
    }
}
