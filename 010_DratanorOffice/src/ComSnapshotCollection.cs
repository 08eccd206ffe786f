/*
 * Keeps a list of disposable proxies in step with a 1-based COM collection that is read through
 * caller-supplied count and item delegates. A dictionary keyed by native reference owns every live
 * proxy, and an immutable snapshot records native-proxy pairs in collection order. UpdateSnapshot
 * rereads all items, reuses the proxy of any native already cached, wraps new ones and disposes
 * proxies whose natives have gone. Enumeration and GetSnapshot refresh first, while GetByIndex
 * refreshes only when the stored pair at that position no longer matches.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Marshal = Dratanor.Office.InteropServices.Marshal;

namespace Dratanor.Office
{
    public sealed class ComSnapshotCollection<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        private readonly Func<int> _getCount;
        private readonly Func<int, TNative> _getItem;
        private readonly Func<TNative, TProxy> _wrap;

        /// <summary>
        /// Each cached proxy is disposed once, either by Unwrap when its native drops out or by
        /// Dispose.
        /// </summary>
        private readonly Dictionary<TNative, TProxy> _cache = new Dictionary<TNative, TProxy>();
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private ImmutableArray<NativeProxy> _snapshot = ImmutableArray<NativeProxy>.Empty;

        public ComSnapshotCollection(
            Func<TNative, TProxy> wrap,
            Func<int> getCount,
            Func<int, TNative> getItem)
        {
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            _getCount = getCount ?? throw new ArgumentNullException(nameof(getCount));
            _getItem = getItem ?? throw new ArgumentNullException(nameof(getItem));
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
            // The index is 1-based, matching the item delegate. For example, with 3 stored pairs
            // GetByIndex(2) fetches item 2 and compares it by reference with _snapshot[1], while
            // GetByIndex(4) goes straight to the refresh.
            if (oIndex <= _snapshot.Length)
            {
                TNative unprocessed = default(TNative);
                try
                {
                    unprocessed = _getItem(oIndex);
                    NativeProxy nativeProxy = _snapshot[oIndex - 1];
                    if (nativeProxy.Native == unprocessed)
                        return nativeProxy.Proxy;
                }
                finally
                {
                    // The fetched reference only serves the comparison, so it is released whether
                    // or not it matched.
                    Marshal.IfComObjectThenRelease(unprocessed);
                }
            }
            // This is reached on a mismatch or on an index past the snapshot; after the refresh,
            // an index above the new count makes the lookup throw.
            UpdateSnapshot();
            return _snapshot[oIndex - 1].Proxy;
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

            // includedInSnapshotArray marks slots whose reference went to a newly created proxy;
            // unmarked slots are released in the finally block.
            TNative[] collectionRef = new TNative[count];
            bool[] includedInSnapshotArray = new bool[count];
            try
            {
                for (int elementNumber = 0; elementNumber < count; ++elementNumber)
                {
                    // All items are fetched before the cache changes, so a failing fetch leaves
                    // the cache and the snapshot as they were.
                    TNative element = _getItem(elementNumber + 1);
                    collectionRef[elementNumber] = element;
                }
                ImmutableArray<NativeProxy>.Builder builder = ImmutableArray.CreateBuilder<NativeProxy>(count);
                // Starts as every cached native; each native seen again is removed. For example,
                // with cache {A,B} and items [B,C], B is reused, C is wrapped and A is unwrapped
                // below.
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
