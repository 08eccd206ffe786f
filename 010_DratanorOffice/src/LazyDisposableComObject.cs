/*
 * Holds at most one proxy for a COM value that a getter can return afresh on each call. GetValue
 * creates the proxy on its first call and replaces it when the getter returns a different native
 * reference. Each call releases the fetched reference unless it was just wrapped, and Dispose
 * disposes the current proxy.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;
using Marshal = Dratanor.Office.InteropServices.Marshal;

namespace Dratanor.Office
{
    public sealed class LazyDisposableComObject<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly Func<TNative> _getter;
        private NativeProxy _nativeProxy;
        private readonly Func<TNative, TProxy> _wrap;

        public LazyDisposableComObject(
            Func<TNative> getter,
            Func<TNative, TProxy> wrap,
            IDispatcherGuard dispatcherGuard)
        {
            _getter = getter ?? throw new System.ArgumentNullException(nameof(getter));
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;
            NativeProxy nativeProxy = _nativeProxy;
            if (nativeProxy == null)
                return;
            nativeProxy.Proxy.Dispose();
        }
        public TProxy GetValue()
        {
            _dispatcherGuard.CheckDispatcher();
            // This ObjectDisposedException is thrown before the try block, so it is not passed
            // through ExceptionWrapper.
            if (_isDisposed.Value)
                throw new System.ObjectDisposedException(nameof(LazyDisposableComObject<TNative, TProxy>));
            var unprocessed = default(TNative);
            var endOfProcessed = default(bool);
            try
            {
                unprocessed = _getter();
                if (_nativeProxy != null)
                {
                    // Same native as last time: the held proxy is returned and the fresh reference
                    // is released in the finally block.
                    if (_nativeProxy.Native == unprocessed)
                        return _nativeProxy.Proxy;
                    // A different native means the old proxy is stale; it is disposed and cleared
                    // first, so if wrapping then fails no proxy is held.
                    _nativeProxy.Proxy.Dispose();
                    _nativeProxy = null;
                }
                TProxy proxy = _wrap(unprocessed);
                // NativeProxy rejects a null native or proxy, so a getter returning null ends in a
                // wrapped ArgumentNullException.
                _nativeProxy = new NativeProxy(unprocessed, proxy);
                endOfProcessed = true;
            }
            catch (Exception ec)
            {
                throw ExceptionWrapper.WrapException(ec);
            }
            finally
            {
                if (!endOfProcessed)
                    Marshal.IfComObjectThenRelease(unprocessed);
            }
            return _nativeProxy.Proxy;
        }

        private class NativeProxy
        {
            public NativeProxy(TNative native, TProxy proxy)
            {
                Native = native ?? throw new ArgumentNullException(nameof(native));
                Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
            }

            public TNative Native { get; }
            public TProxy Proxy { get; }
        }
    }
}
