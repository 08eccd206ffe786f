/*
 * Fetches a native COM object through a getter and turns it into a proxy through a factory, after
 * a dispatcher check. Nothing is cached, so each GetValue call runs both the getter and the
 * factory again.
 */
using Dratanor.Office;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class LazyComObjectReference<TNative, TProxy>
        where TNative : class
        where TProxy : class {
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Func<TNative, TProxy> _fetchReference;
        private readonly Func<TNative> _getter;

        public LazyComObjectReference(Func<TNative> getter, Func<TNative, TProxy> fetchReference,
            IDispatcherGuard dispatcherGuard) {
            _getter = getter ?? throw new ArgumentNullException("getter");
            _fetchReference = fetchReference ?? throw new ArgumentNullException("fetchReference");
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException("dispatcherGuard");
        }

        public TProxy GetValue() {
            _dispatcherGuard.CheckDispatcher();
            TNative native = null;
            try {
                native = _getter();
            } catch (Exception ex) {
                // Only getter failures are wrapped; an exception from _fetchReference reaches the
                // caller unchanged.
                throw ExceptionWrapper.WrapException(ex);
            }

            return _fetchReference(native);
        }
    }
}
