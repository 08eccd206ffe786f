/*
 * Wraps PowerPoint's COM ExtraColors list of integer colors, forwarding Count, the indexer and Add
 * and rethrowing failures through ExceptionWrapper.WrapException. Enumeration reads each color
 * back through the indexer, and Dispose releases the COM object once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dratanor.PowerPoint
{
    internal sealed class ExtraColors : IExtraColors, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.ExtraColors _com_extraColors;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        internal ExtraColors(
            Microsoft.Office.Interop.PowerPoint.ExtraColors com_extraColors,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_extraColors = com_extraColors;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public int Count
        {
            get
            {
                try { return _com_extraColors.Count; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public int this[int oIndex]
        {
            get
            {
                // oIndex is passed to COM as given; GetEnumerator calls this with 1 through Count.
                try { return _com_extraColors[oIndex]; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        [DebuggerStepThrough]
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The integer is handed to COM unchanged, with no range check here.
        /// </summary>
        public void Add(int bgr)
        {
            try { _com_extraColors.Add(bgr); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_extraColors);
        }

        /// <summary>
        /// Count is read once, on the first MoveNext, so with Count 3 the loop yields this[1],
        /// this[2] and this[3]; colors added during the loop are not visited, and each item is a
        /// separate COM read.
        /// </summary>
        public IEnumerator<int> GetEnumerator()
        {
            var count = Count;
            for (var i = 1; i <= count; i++)
                yield return this[i];
        }
    }
}
