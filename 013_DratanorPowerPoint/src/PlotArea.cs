/*
 * Exposes the position and size of a PowerPoint chart plot area as read-only doubles: the outer
 * Left, Top, Width and Height and their Inside counterparts. Each getter makes a fresh COM call
 * and stores nothing, and any exception is replaced by the one ExceptionWrapper returns. Dispose
 * releases the COM plot area.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class PlotArea : IPlotArea, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.PlotArea _com_plotArea;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public PlotArea(Microsoft.Office.Interop.PowerPoint.PlotArea com_plotArea, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Only the COM plot area is null-checked; the release service and dispatcher guard are
            // kept as given.
            _com_plotArea = com_plotArea ?? throw new System.ArgumentNullException("com_plotArea");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        // IPlotArea

        public double Height
        {
            // Outer height, read anew on each access; nothing is cached, so two reads can differ
            // if the chart changes between them.
            get
            {
                try
                {
                    return _com_plotArea.Height;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        /// <summary>
        /// The Inside values are separate COM reads from the outer ones; reading InsideTop then
        /// InsideHeight makes two calls, so a bottom edge computed from them, for example 40 + 200
        /// = 240, assumes nothing changed in between.
        /// </summary>
        public double InsideHeight
        {
            get
            {
                try
                {
                    return _com_plotArea.InsideHeight;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public double InsideLeft
        {
            get
            {
                try
                {
                    return _com_plotArea.InsideLeft;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public double InsideTop
        {
            get
            {
                try
                {
                    return _com_plotArea.InsideTop;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public double InsideWidth
        {
            get
            {
                try
                {
                    return _com_plotArea.InsideWidth;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        /// <summary>
        /// Left and Top mark the outer corner; the COM values are returned with no conversion.
        /// </summary>
        public double Left
        {
            get
            {
                try
                {
                    return _com_plotArea.Left;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public double Top
        {
            get
            {
                try
                {
                    return _com_plotArea.Top;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        public double Width
        {
            get
            {
                try
                {
                    return _com_plotArea.Width;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        #region IDisposable

        /// <summary>
        /// The dispatcher is checked before the disposed flag, so every Dispose call, including
        /// repeats, must pass the guard; only a call where CompareExchangeTo returns false releases
        /// the COM object.
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_plotArea);
        }

        #endregion IDisposable
    }
}
