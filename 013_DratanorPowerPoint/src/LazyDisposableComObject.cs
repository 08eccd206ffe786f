/*
 * Holds one proxy over a COM object obtained from a getter and rewraps it lazily when the getter
 * returns a different reference. Each GetValue checks the dispatcher, fetches the current native,
 * and either returns the existing proxy or disposes it and wraps the new native.
 */
using System;

using Dratanor.Library.InteropServices;
using Dratanor.Library.Threading;
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    sealed class LazyDisposableComObject<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        public LazyDisposableComObject(Func<TNative> getter, Func<TNative, TProxy> wrap, IDispatcherGuard dispatcherGuard)
        {
            _getter = getter ?? throw new ArgumentNullException(nameof(getter));
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;

            if (_nativeProxy == null)
                return;

            _nativeProxy.Proxy.Dispose();
        }

        public TProxy GetValue()
        {
            _dispatcherGuard.CheckDispatcher();

            if(_isDisposed.Value)
            {
                throw new ObjectDisposedException(nameof(LazyDisposableComObject<TNative, TProxy>));
            }

            // captured decides whether finally releases the fetched reference; it becomes true
            // only once the new native is stored with its proxy.
            TNative com_native = default;
            bool captured = false;
            try
            {
                com_native = _getter();
                if (_nativeProxy != null)
                {
                    // Same reference as the held native: the proxy is reused, and the extra
                    // reference fetched by this call is released in finally.
                    if (ReferenceEquals(_nativeProxy.Native, com_native))
                    {
                        return _nativeProxy.Proxy;
                    }
                    // The old proxy is cleared before wrapping, so a failing wrap leaves no proxy
                    // and the next call wraps afresh.
                    _nativeProxy.Proxy.Dispose();
                    _nativeProxy = null;
                }
                var proxy = _wrap(com_native);
                _nativeProxy = new NativeProxy(com_native, proxy);
                captured = true;
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
            finally
            {
                if (!captured)
                    Marshal.IfComObjectThenRelease(com_native);
            }

            return _nativeProxy.Proxy;
        }

        class NativeProxy
        {
            public NativeProxy(TNative native, TProxy proxy)
            {
                // A null native or proxy throws here before captured is set, so the fetched
                // reference is still released and the error is wrapped.
                Native = native ?? throw new ArgumentNullException(nameof(native));
                Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
            }

            public TNative Native { get; }
            public TProxy Proxy { get; }
        }

        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Func<TNative> _getter;
        private readonly Func<TNative, TProxy> _wrap;
        private NativeProxy _nativeProxy;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
    }
}
