namespace Dratanor.Foundation
{
    public static class HashCodeExtensions
    {
        /// <summary>
        /// Adds every item of the sequence, in order, so that equal sequences hash alike.
        /// </summary>
        public static void AddRange<T>(ref this HashCode hashCode, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                hashCode.Add(item);
            }
        }
    }
}
