/*
 * Keeps disposable proxies in step with a COM collection that can be read both by 1-based index
 * and by string key through caller-supplied delegates. A dictionary keyed by native reference owns
 * every live proxy, and an immutable snapshot lists native-proxy pairs in index order.
 * UpdateSnapshot rereads every item by index, reuses cached proxies, wraps new natives and
 * disposes proxies whose natives are gone; enumeration and GetSnapshot refresh first. GetByIndex
 * refreshes only on a mismatch, while GetByKey never refreshes and may add a proxy to the cache
 * alone.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Marshal = Dratanor.Office.InteropServices.Marshal;

namespace Dratanor.Office
{
    public sealed class NameGetterComSnapshotCollection<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        private readonly Func<int> _getCount;
        private readonly Func<int, TNative> _getItemByIndex;
        private readonly Func<string, TNative> _getItemByString;
        private readonly Func<TNative, TProxy> _wrap;

        /// <summary>
        /// Each cached proxy is disposed once, either by Unwrap when its native drops out or by
        /// Dispose.
        /// </summary>
        private readonly Dictionary<TNative, TProxy> _cache = new Dictionary<TNative, TProxy>();
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private ImmutableArray<NativeProxy> _snapshot = ImmutableArray<NativeProxy>.Empty;

        public NameGetterComSnapshotCollection(
            Func<TNative, TProxy> wrap,
            Func<int> getCount,
            Func<int, TNative> getItemByIndex,
            Func<string, TNative> getItemByString)
        {
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            _getCount = getCount ?? throw new ArgumentNullException(nameof(getCount));
            _getItemByIndex = getItemByIndex ?? throw new ArgumentNullException(nameof(getItemByIndex));
            _getItemByString = getItemByString ?? throw new ArgumentNullException(nameof(getItemByString));
        }
        private int GetCountFromSource()
        {
            try
            {
                return _getCount();
            }
            catch (Exception ec)
            {
                throw ExceptionWrapper.WrapException(ec);
            }
        }
        /// <summary>
        /// Callers pass only keys taken from the cache; an unknown native would throw
        /// KeyNotFoundException.
        /// </summary>
        private void Unwrap(TNative com_native)
        {
            _cache[com_native].Dispose();
            _cache.Remove(com_native);
        }
        private TProxy Wrap(TNative com_native)
        {
            TProxy proxy = _wrap(com_native);
            _cache.Add(com_native, proxy);
            return proxy;
        }

        /// <summary>
        /// Disposes every cached proxy once; the snapshot array is left as it is, and no dispatcher
        /// check is made.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;
            foreach (TProxy element in _cache.Values)
                element.Dispose();
            _cache.Clear();
        }
        public TProxy GetByIndex(int oIndex)
        {
            // The index is 1-based. For example, with a 4-item snapshot GetByIndex(4) fetches item
            // 4 and compares it by reference with _snapshot[3], while GetByIndex(5) skips straight
            // to the refresh.
            if (oIndex <= _snapshot.Length)
            {
                TNative unprocessed = default(TNative);
                try
                {
                    unprocessed = _getItemByIndex(oIndex);
                    NativeProxy nativeProxy = _snapshot[oIndex - 1];
                    if (nativeProxy.Native == unprocessed)
                        return nativeProxy.Proxy;
                }
                finally
                {
                    // The fetched reference only serves the comparison, so it is released on both
                    // outcomes.
                    Marshal.IfComObjectThenRelease(unprocessed);
                }
            }
            UpdateSnapshot();
            // After the refresh, an index above the new count makes this lookup throw.
            return _snapshot[oIndex - 1].Proxy;
        }
        /// <summary>
        /// Looks up by key without refreshing: the fetched native is matched by reference in the
        /// snapshot, then in the cache, and wrapped only if neither holds it. For example, the key
        /// of an item added since the last refresh gets a new cached proxy that the next
        /// UpdateSnapshot reuses.
        /// </summary>
        public TProxy GetByKey(string key)
        {
            TNative unprocessed = default(TNative);
            bool endOfProcessed = default(bool);
            try
            {
                unprocessed = _getItemByString(key);
                foreach (NativeProxy nativeProxy in _snapshot)
                {
                    if (nativeProxy.Native == unprocessed)
                        return nativeProxy.Proxy;
                }
                if (_cache.TryGetValue(unprocessed, out TProxy cacheProxy))
                    return cacheProxy;
                TProxy proxy = Wrap(unprocessed);
                // Keeps the fetched reference for the new proxy; on the earlier returns the
                // finally block releases it. Exceptions in this method are not passed through
                // ExceptionWrapper.
                endOfProcessed = true;
                return proxy;
            }
            finally
            {
                if (!endOfProcessed)
                    Marshal.IfComObjectThenRelease(unprocessed);
            }
        }
        public IEnumerator<TProxy> GetEnumerator()
        {
            UpdateSnapshot();
            foreach (NativeProxy elementProxy in _snapshot)
                yield return elementProxy.Proxy;
        }
        public ImmutableArray<TProxy> GetSnapshot()
        {
            UpdateSnapshot();
            ImmutableArray<TProxy>.Builder builder = ImmutableArray.CreateBuilder<TProxy>(_snapshot.Length);
            foreach (NativeProxy elementProxy in _snapshot)
                builder.Add(elementProxy.Proxy);
            return builder.ToImmutable();
        }
        /// <summary>
        /// captured is true only when this call created and cached a new proxy; when it is false,
        /// the existing proxy is returned and the passed reference is not stored.
        /// </summary>
        internal TProxy GetWrapped(TNative com_native, out bool captured)
        {
            if (_cache.TryGetValue(com_native, out TProxy previouslyCapturedProxy))
            {
                captured = false;
                return previouslyCapturedProxy;
            }
            else
            {
                captured = true;
                return Wrap(com_native);
            }
        }
        internal void UpdateSnapshot()
        {
            int count = GetCountFromSource();

            // Slots flagged in includedInSnapshotArray belong to newly created proxies; all other
            // slots are released in the finally block.
            TNative[] collectionRef = new TNative[count];
            bool[] includedInSnapshotArray = new bool[count];
            try
            {
                // Every item is fetched before the cache is touched, so a failed fetch leaves the
                // cache and the snapshot unchanged.
                for (int elementNumber = 0; elementNumber < count; ++elementNumber)
                {
                    TNative element = _getItemByIndex(elementNumber + 1);
                    collectionRef[elementNumber] = element;
                }
                ImmutableArray<NativeProxy>.Builder builder = ImmutableArray.CreateBuilder<NativeProxy>(count);
                // For example, with cache {A,B} and items [B,C], B keeps its proxy and leaves this
                // set, C is wrapped, and A is unwrapped below.
                HashSet<TNative> toUnwrap = new HashSet<TNative>(_cache.Keys);
                for (int elementNumber = 0; elementNumber < count; ++elementNumber)
                {
                    TNative com_element = collectionRef[elementNumber];
                    TProxy proxy;
                    if (_cache.TryGetValue(com_element, out proxy))
                    {
                        toUnwrap.Remove(com_element);
                    }
                    else
                    {
                        proxy = Wrap(com_element);
                        includedInSnapshotArray[elementNumber] = true;
                    }
                    builder.Add(new NativeProxy(com_element, proxy));
                }
                foreach (TNative com_element in toUnwrap)
                    Unwrap(com_element);
                // Replaced only after wrapping and unwrapping have finished.
                _snapshot = builder.ToImmutable();
            }
            catch (Exception ec)
            {
                throw ExceptionWrapper.WrapException(ec);
            }
            finally
            {
                for (int elementNumber = 0; elementNumber < count; ++elementNumber)
                {
                    if (!includedInSnapshotArray[elementNumber])
                        Marshal.IfComObjectThenRelease(collectionRef[elementNumber]);
                }
            }
        }

        private class NativeProxy
        {
            public NativeProxy(TNative native, TProxy proxy)
            {
                Native = native;
                Proxy = proxy;
            }

            public TNative Native { get; }
            public TProxy Proxy { get; }
        }
    }
}
