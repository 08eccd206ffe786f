#nullable enable
using System;

namespace Dratanor.Serialization;

/// <summary>Enforces deserialization resource limits.</summary>
public sealed class DeserializationBudget
{

    /// <summary>
    /// Gets a budget that enforces no limits. Use only when every payload is
    /// trusted.
    /// </summary>
    public static DeserializationBudget Unbounded => new(DeserializationLimits.Unbounded);

    /// <summary>Gets a preset budget for untrusted input.</summary>
    public static DeserializationBudget Untrusted => new(DeserializationLimits.Untrusted);

    /// <summary>Gets the limits this budget enforces.</summary>
    public DeserializationLimits Limits { get; }

    /// <summary>Gets the total length-prefixed allocation reserved so far.</summary>
    public long AllocatedBytes { get; private set; }

    /// <summary>Gets the current nesting depth.</summary>
    public int Depth { get; private set; }

    /// <summary>Gets the current delayed-materialization depth.</summary>
    public int MaterializationDepth { get; private set; }

    /// <summary>Gets the number of nodes processed so far.</summary>
    public long Nodes { get; private set; }

    /// <summary>Gets the high-water mark of <see cref="Depth"/> over the budget's life.</summary>
    public int PeakDepth { get; private set; }

    /// <summary>
    /// Gets the high-water mark of <see cref="MaterializationDepth"/> over the budget's life.
    /// </summary>
    public int PeakMaterializationDepth { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeserializationBudget"/> class that enforces the supplied limits.
    /// </summary>
    /// <param name="limits">The limits to enforce.</param>
    public DeserializationBudget(DeserializationLimits limits)
    {
        // Null is rejected here, so Limits can be read without null checks everywhere else.
        Limits = limits ?? throw new ArgumentNullException(nameof(limits));
    }

    internal void EnterScope()
    {
        // Depth is raised and PeakDepth recorded before the limit check, so a failing call still
        // leaves the counter raised. That keeps one ExitScope per EnterScope balanced even when
        // EnterScope throws.
        var depth = ++Depth;
        if (depth > PeakDepth)
        {
            PeakDepth = depth;
        }
        if (depth > Limits.MaxDepth)
        {
            throw new SerializationException(
                $"Nesting depth exceeded the limit of {Limits.MaxDepth}.");
        }
    }

    internal void ExitScope() => Depth--;

    /// <summary>Counts a node against the node limit.</summary>
    public void CountNode()
    {
        CountNodes(1);
    }

    /// <summary>Counts multiple nodes against the node limit.</summary>
    public void CountNodes(long count)
    {
        // Written as a subtraction so Nodes + count can never overflow long. Because Nodes never
        // exceeds MaxNodes, the difference stays non-negative. A negative count is rejected so the
        // counter can never run backwards.
        if (count < 0 || count > Limits.MaxNodes - Nodes)
        {
            throw new SerializationException(
                $"Node count exceeded the limit of {Limits.MaxNodes}.");
        }
        Nodes += count;
    }

    /// <summary>Reserves length-prefixed allocation against the allocation limit.</summary>
    public void ReserveAllocation(long bytes)
    {
        if (bytes < 0)
        {
            throw new SerializationException("A length prefix was negative.");
        }
        var total = AllocatedBytes + bytes;
        // A sum that wrapped past long.MaxValue comes out negative, so total < 0 catches overflow.
        // This matters when the limit is long.MaxValue, where the second test can never fire.
        if (total < 0 || total > Limits.MaxAllocatedBytes)
        {
            throw new SerializationException(
                $"Allocated bytes exceeded the limit of {Limits.MaxAllocatedBytes}.");
        }
        // Stored only after both checks pass, so a rejected reservation leaves the total
        // unchanged.
        AllocatedBytes = total;
    }

    internal void EnterMaterialization()
    {
        // Same order as EnterScope: increment and record the peak first, then throw. Each call
        // still needs exactly one ExitMaterialization.
        var depth = ++MaterializationDepth;
        if (depth > PeakMaterializationDepth)
        {
            PeakMaterializationDepth = depth;
        }
        if (depth > Limits.MaxMaterializationDepth)
        {
            throw new SerializationException(
                $"Materialization depth exceeded the limit of {Limits.MaxMaterializationDepth}.");
        }
    }

    internal void ExitMaterialization() => MaterializationDepth--;
}
