/*
 * Wraps a single PowerPoint COM Guide, exposing its orientation, its position and a Delete call,
 * each forwarded to COM with failures rethrown through ExceptionWrapper.WrapException. Dispose
 * releases the COM guide once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.PowerPoint
{
    internal sealed class Guide : IGuide, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Guide _com_guide;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Guide(
            Microsoft.Office.Interop.PowerPoint.Guide com_guide,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_guide = com_guide ?? throw new ArgumentNullException(nameof(com_guide));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public GuideOrientation Orientation
        {
            get
            {
                // The cast maps by numeric value, so GuideOrientation must keep the numbers of the
                // COM guide orientation enum; GuideCollection.Add casts back the same way.
                try { return (GuideOrientation)_com_guide.Orientation; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public float Position
        {
            get
            {
                try { return _com_guide.Position; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
            set
            {
                // The position is written straight to COM, with no range check here.
                try { _com_guide.Position = value; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        /// <summary>
        /// Delete removes the guide through COM but neither releases the COM reference nor marks
        /// this wrapper disposed, so Dispose is still needed afterwards.
        /// </summary>
        public void Delete()
        {
            try { _com_guide.Delete(); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_guide);
        }
    }
}
