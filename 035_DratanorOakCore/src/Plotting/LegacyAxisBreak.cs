using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Defines an axis break.
/// </summary>
public sealed class LegacyAxisBreak : IAxisBreak, IEquatable<LegacyAxisBreak>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public LegacyAxisBreak( AxisBreakKey axisBreakKey )
    {
        AxisBreakKey = axisBreakKey;
    }

    /// <summary>
    /// The key of the axis break.
    /// </summary>
    public AxisBreakKey AxisBreakKey { get; }

    /// <inheritdoc />
    public bool Equals(
        LegacyAxisBreak? other )
    {
        if ( ReferenceEquals( this, other ) )
            return true;

        // Equality and the hash both depend only on AxisBreakKey, so they stay consistent when
        // used as dictionary keys.
        return AxisBreakKey.Equals( other?.AxisBreakKey );
    }

    /// <inheritdoc />
    public override bool Equals(
        Object? obj )
        => obj is LegacyAxisBreak
                    axisBreak && Equals( axisBreak );

    /// <inheritdoc />
    public override int GetHashCode()
        => HashCode.Combine( AxisBreakKey );

    /// <inheritdoc />
    public bool IsDataEqual( IAxisBreak? other )
        => Equals( other );

    /// <summary>
    /// Serializer: This class is serialized directly into its parent. No serializable type name is reserved.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacyAxisBreak>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Id 0 is how saved data refers to the key, so it must not change.
            RegisterMember<AxisBreakKey>( 0u, nameof( AxisBreakKey ) );
        }
    }
}
