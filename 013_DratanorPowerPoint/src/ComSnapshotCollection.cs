/*
 * Keeps a cache of proxies over a 1-based COM collection that is read through count and item
 * callbacks, so each native element is wrapped once and then reused. UpdateSnapshot rereads every
 * item, reuses cached proxies, wraps new natives, disposes proxies whose natives are gone and
 * stores the ordered result as the snapshot. GetByIndex, enumeration and GetSnapshot all serve
 * proxies from that snapshot after refreshing it when needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Dratanor.Library;
using Dratanor.Library.InteropServices;
using Dratanor.Library.Threading;
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    sealed class ComSnapshotCollection<TNative, TProxy> : IDisposable
        where TNative : class
        where TProxy : class, IDisposable
    {
        /// <summary>
        /// The callbacks are kept and called on every refresh; getItem receives 1-based positions
        /// up to the value getCount returns.
        /// </summary>
        public ComSnapshotCollection(Func<TNative, TProxy> wrap, Func<int> getCount, Func<int, TNative> getItem)
        {
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            _getCount = getCount ?? throw new ArgumentNullException(nameof(getCount));
            _getItem = getItem ?? throw new ArgumentNullException(nameof(getItem));
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            foreach (TProxy item in _cache.Values)
            {
                item.Dispose();
            }
            _cache.Clear();
        }

        /// <summary>
        /// oIndex is 1-based. When it falls within the snapshot, the live item is fetched and
        /// compared by reference with the stored native: with three entries, GetByIndex(2) compares
        /// getItem(2) against _snapshot[1], and a match returns the cached proxy without a refresh.
        /// </summary>
        public TProxy GetByIndex(int oIndex)
        {
            if(oIndex <= _snapshot.Length)
            {
                TNative native = default;
                try
                {
                    native = _getItem(oIndex);
                    var nproxy = _snapshot[oIndex-1];
                    if(ReferenceEquals(nproxy.Native, native))
                    {
                        return nproxy.Proxy;
                    }
                }
                finally
                {
                    // The freshly fetched reference is released on every path, since the snapshot
                    // already holds the native it matched.
                    Marshal.IfComObjectThenRelease(native);
                }
            }

            // A mismatch or an index past the snapshot forces a full refresh, and the lookup is
            // repeated on the new snapshot.
            UpdateSnapshot();
            return _snapshot[oIndex - 1].Proxy;
        }

        public IEnumerator<TProxy> GetEnumerator()
        {
            UpdateSnapshot();

            foreach (var item in _snapshot)
            {
                yield return item.Proxy;
            }
        }

        public ImmutableArray<TProxy> GetSnapshot()
        {
            UpdateSnapshot();
            var array = ImmutableArray.CreateBuilder<TProxy>(_snapshot.Length);
            foreach (var item in _snapshot)
            {
                array.Add(item.Proxy);
            }

            return array.ToImmutable();
        }

        /// <summary>
        /// Returns the cached proxy or wraps and caches the native; captured is true only when the
        /// native was newly stored in the cache, so the caller must not release it.
        /// </summary>
        internal TProxy GetWrapped(TNative com_native, out bool captured)
        {
            if (_cache.TryGetValue(com_native, out TProxy value))
            {
                captured = false;
                return value;
            }
            captured = true;
            return Wrap(com_native);
        }

        internal void UpdateSnapshot()
        {
            int count = GetCountFromSource();

            // All items are fetched before the cache changes, so a failure while fetching leaves
            // the cache and snapshot untouched.
            TNative[] com_natives = new TNative[count];
            bool[] captured = new bool[count];
            try
            {
                for (int si = 0; si < count; si++)
                {
                    TNative item = _getItem(si + 1);
                    com_natives[si] = item;
                }

                // capture
                var builder = ImmutableArray.CreateBuilder<NativeProxy>(count);

                // Starts with every cached native and drops each one seen again, so the natives
                // left are no longer in the source and their proxies get disposed.
                var unwrap = new HashSet<TNative>(_cache.Keys);

                for (int i = 0; i < count; i++)
                {
                    TNative com_native = com_natives[i];
                    if (_cache.TryGetValue(com_native, out TProxy proxy))
                    {
                        unwrap.Remove(com_native);
                    }
                    else
                    {
                        proxy = Wrap(com_native);
                        // Set only after Wrap returns, so if wrapping throws, this native is still
                        // released in finally.
                        captured[i] = true;
                    }
                    builder.Add(new NativeProxy(com_native, proxy));
                }

                foreach (var item in unwrap)
                {
                    Unwrap(item);
                }

                _snapshot = builder.ToImmutable();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
            finally
            {
                // release last time referenced native collection entries
                for (int i = 0; i < count; i++)
                {
                    if (!captured[i])
                    {
                        Marshal.IfComObjectThenRelease(com_natives[i]);
                    }
                }
            }
        }

        private int GetCountFromSource()
        {
            try
            {
                return _getCount();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        private void Unwrap(TNative com_native)
        {
            _cache[com_native].Dispose();
            _cache.Remove(com_native);
        }

        private TProxy Wrap(TNative com_native)
        {
            var proxy = _wrap(com_native);
            // Dictionary.Add throws on a duplicate key; both callers check the cache first.
            _cache.Add(com_native, proxy);
            return proxy;
        }

        private readonly Func<int> _getCount;
        private readonly Func<int, TNative> _getItem;
        private readonly Func<TNative, TProxy> _wrap;

        /// <summary>
        /// Keys are the native references the collection keeps alive; each value is disposed when
        /// its native leaves the source or on Dispose.
        /// </summary>
        private readonly Dictionary<TNative, TProxy> _cache = new Dictionary<TNative, TProxy>();
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        /// <summary>
        /// Entry i-1 holds source item i with its proxy; the whole array is replaced on each
        /// successful refresh.
        /// </summary>
        private ImmutableArray<NativeProxy> _snapshot = ImmutableArray<NativeProxy>.Empty;

        class NativeProxy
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
