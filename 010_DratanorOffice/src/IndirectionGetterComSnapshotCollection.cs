/*
 * Keeps disposable proxies in step with a COM collection whose items are read by enumerating a
 * supplied IComSnapShotCollectionEnumeration rather than by index. A dictionary keyed by native
 * reference owns every proxy, and an immutable snapshot records native-proxy pairs in enumeration
 * order. UpdateSnapshot runs before each enumeration or GetSnapshot; it reuses proxies for cached
 * natives, wraps new ones and disposes those whose natives are no longer enumerated.
 * GetByEnumValue resolves a single item through a caller-supplied getter against the snapshot and
 * the cache, without refreshing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using Marshal = Dratanor.Office.InteropServices.Marshal;

namespace Dratanor.Office
{
    public sealed class IndirectionGetterComSnapshotCollection<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        private readonly Func<int> _getCount;
        private readonly IComSnapShotCollectionEnumeration<TNative> _nativeItemEnumerator;
        private readonly Func<TNative, TProxy> _wrap;

        private readonly Dictionary<TNative, TProxy> _cache = new Dictionary<TNative, TProxy>();
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private ImmutableArray<NativeProxy> _snapshot = ImmutableArray<NativeProxy>.Empty;

        public IndirectionGetterComSnapshotCollection(
            Func<TNative, TProxy> wrap,
            Func<int> getCount,
            IComSnapShotCollectionEnumeration<TNative> nativeItemEnumerator)
        {
            // No argument is null-checked; a null delegate or enumerator fails on first use.
            _wrap = wrap;
            _getCount = getCount;
            _nativeItemEnumerator = nativeItemEnumerator;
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
        /// <summary>
        /// Does not refresh: it searches the snapshot by reference, then the cache, and only then
        /// wraps. A newly wrapped item goes into the cache but not the snapshot, so the next
        /// UpdateSnapshot reuses it if it is still enumerated and disposes it otherwise.
        /// </summary>
        public TProxy GetByEnumValue(IComSnapshotCollectionItemGetter<TNative> nativeGetter)
        {
            TNative unprocessed = default(TNative);
            bool endOfProcessed = default(bool);
            try
            {
                unprocessed = nativeGetter.Get();
                foreach (NativeProxy nativeProxy in _snapshot)
                {
                    if (nativeProxy.Native == unprocessed)
                        return nativeProxy.Proxy;
                }
                if (_cache.TryGetValue(unprocessed, out TProxy foundProxy))
                    return foundProxy;
                TProxy proxy = Wrap(unprocessed);
                // Marks the fetched reference as owned by the new proxy so the finally block keeps
                // it; on the two earlier returns it is released.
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

            // The enumerator must yield exactly count items: more makes the array write throw, and
            // fewer leaves null slots that the cache lookup rejects.
            TNative[] collectionRef = new TNative[count];
            bool[] includedInSnapshotArray = new bool[count];
            try
            {
                int elementNumber = 0;
                foreach (TNative native in _nativeItemEnumerator)
                {
                    collectionRef[elementNumber] = native;
                    ++elementNumber;
                }
                ImmutableArray<NativeProxy>.Builder builder = ImmutableArray.CreateBuilder<NativeProxy>(count);
                // Cached natives not met again during the walk stay in this set and are disposed
                // afterwards.
                HashSet<TNative> toUnwrap = new HashSet<TNative>(_cache.Keys);
                for (elementNumber = 0; elementNumber < count; ++elementNumber)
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
                        // Only references handed to a fresh proxy are kept; the finally block
                        // releases every other slot, including those that matched a cached proxy.
                        includedInSnapshotArray[elementNumber] = true;
                    }
                    builder.Add(new NativeProxy(com_element, proxy));
                }
                foreach (TNative com_element in toUnwrap)
                    Unwrap(com_element);
                // The snapshot is replaced only at the end, after all wrapping and unwrapping has
                // finished.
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
