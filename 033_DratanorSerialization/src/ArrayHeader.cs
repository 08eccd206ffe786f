using System.Diagnostics;

namespace Dratanor.Serialization;

/// <summary>
/// Holds information about the array lengths of an array.
/// </summary>
/// <remarks>
/// A <see cref="ArrayHeader"/> object represents an array's lengths. The array's lengths provides a rank for each dimension.
///
/// The reason why this class has to be exposed publicly is because users have the ability to perform custom array serialization,
/// which requires building a <see cref="ArrayHeader"/> explicitly.
/// </remarks>
public readonly struct ArrayHeader
{
    private readonly int[] _ranks;

    public ArrayHeader(int[] ranks)
    {
        // Null is rejected here so that only default(ArrayHeader) can hold null ranks.
        _ranks = ranks ?? throw new ArgumentNullException(nameof(ranks));
    }

    /// <summary>
    ///     Gets a value indicating if the current <see cref="ArrayHeader" /> is in its default form.
    ///     Default instances of <see cref="ArrayHeader" /> cannot be used with any operations and will immediately throw
    ///     exceptions.
    /// </summary>
    /// <returns><c>True</c> if the current <see cref="ArrayHeader" /> is a default instance and cannot be used, otherwise <c>false</c>.</returns>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsDefault => _ranks == null;

    /// <summary>
    /// Multiplies all dimensions together, so {3, 4} gives 12 and any zero dimension gives 0. An
    /// empty array gives 1. A negative dimension, or a product above int.MaxValue, throws.
    /// </summary>
    public static long GetElementCount(int[] ranks)
    {
        ArgumentNullException.ThrowIfNull(ranks);

        long length = 1;
        foreach (var r in ranks)
        {
            if (r < 0)
                throw new SerializationException($"An array dimension cannot be negative, but was: {r}");

            length = MultiplyChecked(length, r);
        }

        return length;
    }

    /// <summary>
    /// Dividing the product back by rank detects long overflow. The int.MaxValue limit also rejects
    /// products that fit in a long, e.g. 70000 * 70000 = 4.9 billion.
    /// </summary>
    internal static long MultiplyChecked(long current, int rank)
    {
        var result = current * rank;

        // A zero rank makes the product 0 and would make the division check divide by zero, so it
        // is skipped.
        if (rank != 0)
        {
            // overflow or result exceeds int.MaxValue?
            if (result / rank != current || result > int.MaxValue)
                throw new SerializationException("The array dimensions describe more elements than can be allocated.");
        }
        return result;
    }

    /// <summary>
    ///     Gets the list of ranks for this <see cref="ArrayHeader" /> as an array.
    /// </summary>
    /// <exception cref="InvalidOperationException">This <see cref="ArrayHeader" /> is in its default state.</exception>
    public int[] Ranks
    {
        get
        {
            ThrowInvalidOperationIfNotInitialized();
            return _ranks;
        }
    }

    private void ThrowInvalidOperationIfNotInitialized()
    {
        if (IsDefault)
            throw new InvalidOperationException("Cannot perform operations on a default ");
    }

    public bool Equals(ArrayHeader other)
    {
        // Reads other.Ranks, so comparing against a default instance throws
        // InvalidOperationException.
        return _ranks.AsSpan().SequenceEqual(other.Ranks);
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
            return false;

        return obj is ArrayHeader && Equals((ArrayHeader)obj);
    }

    public override int GetHashCode()
    {
        var hashCode = 1;
        for (var index = 0; index < Ranks.Length; index++)
        {
            unchecked
            {
                // Order-sensitive, so {2, 3} and {3, 2} usually hash differently. Unchecked lets
                // the multiply wrap instead of throwing.
                hashCode = hashCode * 397 ^ Ranks[index];
            }
        }

        return hashCode;
    }

    public override string ToString()
    {
        var ranksString = string.Join(", ", Ranks);
        return $"Array header: Rank lengths = {ranksString}";
    }

    public static bool operator ==(ArrayHeader left, ArrayHeader right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(ArrayHeader left, ArrayHeader right)
    {
        return !left.Equals(right);
    }
}
