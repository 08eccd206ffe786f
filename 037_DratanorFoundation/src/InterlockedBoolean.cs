using System.Threading;

namespace Dratanor.Foundation
{
    /// <summary>
    /// A flag that threads read and swap in one atomic step, e.g. so that only the first of
    /// several Dispose calls does the work.
    /// </summary>
    public sealed class InterlockedBoolean
    {
        private int _value;

        public InterlockedBoolean(bool initialValue = false)
        {
            _value = initialValue ? 1 : 0;
        }

        public bool Value => Volatile.Read(ref _value) != 0;

        public static implicit operator bool(InterlockedBoolean flag) => flag.Value;

        /// <summary>
        /// Sets the flag to <paramref name="nonEqualTo"/> unconditionally and returns the value it
        /// held before (an exchange): true means it was already set.
        /// </summary>
        public bool CompareExchangeTo(bool nonEqualTo) =>
            Interlocked.Exchange(ref _value, nonEqualTo ? 1 : 0) != 0;
    }
}
