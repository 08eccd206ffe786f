using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>A standard implementation of placement for level difference.</summary>
public sealed class StandardLevelDifferencePlacement : ILevelDifferencePlacement, IEquatable<ILevelDifferencePlacement>, IEquatable<StandardLevelDifferencePlacement>
{
    /// <summary>Gets a <see cref="bool"/> value indicating whether this instance is <see cref="Far"/>.</summary>
    public bool IsFar => !IsNear;

    /// <summary>Gets a <see cref="bool"/> value indicating whether this instance is <see cref="Near"/>.</summary>
    public bool IsNear { get; }

    /// <summary>
    /// The constructor is private, so Near and Far are the only instances code can create.
    /// Deserialization skips the constructor and may produce other instances with the same values,
    /// which is why equality compares IsNear and never uses reference identity.
    /// </summary>
    private StandardLevelDifferencePlacement(bool isNear)
    {
        IsNear = isNear;
    }

    /// <summary>
    /// Implementation of <see cref="IComposite"/> objects.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StandardLevelDifferencePlacement>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member id 0 is the serialized key for IsNear. IsFar is derived from it and is not
            // stored.
            RegisterMember<bool>(0u, nameof(IsNear));
        }
    }

    /// <summary>The immutable instance with <see cref="IsFar"/> true.</summary>
    public static readonly StandardLevelDifferencePlacement Far = new StandardLevelDifferencePlacement(false);
    /// <summary>The immutable instance with <see cref="IsNear"/> true.</summary>
    public static readonly StandardLevelDifferencePlacement Near = new StandardLevelDifferencePlacement(true);

    #region Object overrides

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Only two hash values are possible, one for Near and one for Far. This stays consistent
        // with Equals, which compares only IsNear.
        return IsNear.GetHashCode();
    }

    /// <inheritdoc/>
    public override bool Equals(object other)
    {
        return other is StandardLevelDifferencePlacement instance &&
               Equals(instance);
    }

    #endregion
    #region IEquatable
    /// <inheritdoc/>
    public bool Equals(ILevelDifferencePlacement other)
    {
        // Any other ILevelDifferencePlacement implementation is never equal to this one, even if
        // it describes the same side.
        return other is StandardLevelDifferencePlacement instance &&
               Equals(instance);
    }

    /// <inheritdoc/>
    public bool Equals(StandardLevelDifferencePlacement other)
    {
        return other != null &&
               IsNear == other.IsNear;
    }
    #endregion
}
