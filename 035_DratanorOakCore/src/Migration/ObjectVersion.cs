using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migration;

/// <summary>
/// The set of <see cref="ObjectVersionFlag"/>s enabled on a page object (or its structure).
/// Immutable and value-equal.
/// </summary>
public sealed record ObjectVersion
{
    public static readonly ObjectVersion Empty = new(0UL);

    private ObjectVersion(ulong flags) => Flags = flags;

    /// <summary>
    /// One bit per flag, bit index = flag value.
    /// </summary>
    private ulong Flags { get; init; }

    public static ObjectVersion Create(params ReadOnlySpan<ObjectVersionFlag> flags)
    {
        ulong bits = 0;
        foreach (var flag in flags)
            bits |= Bit(flag);
        return new ObjectVersion(bits);
    }

    public bool IsEnabled(ObjectVersionFlag flag) => (Flags & Bit(flag)) != 0;

    public ObjectVersion Enable(ObjectVersionFlag flag) => new(Flags | Bit(flag));

    /// <summary>
    /// True when this version has a flag that <paramref name="supportedFlags"/> lacks, i.e. it was
    /// saved by a newer version of the program.
    /// </summary>
    public bool AnyUnsupportedFlagsEnabled(ObjectVersion supportedFlags) => (Flags & ~supportedFlags.Flags) != 0;

    private static ulong Bit(ObjectVersionFlag flag) => 1UL << (int)flag;

    public sealed class Serializer : CompositeSerializer<ObjectVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ulong>(0, nameof(Flags));
        }
    }
}
