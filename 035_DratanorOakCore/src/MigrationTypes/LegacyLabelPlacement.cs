/*
 * Defines three legacy label placement markers, Base, End and Center, that carry no data. Each has
 * a fixed Description and is data-equal only to another instance of its own class. Their
 * serializers register no members, so a stored placement is read back as its type alone.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// An class needed for migration purposes.
/// </summary>
[Obsolete("This class is kept to support migrations")]
public sealed partial class LegacyLabelPlacementBase : ILabelPlacement
{
    public string Description => "Base";

    /// <summary>
    /// Equality depends only on the runtime type: any two LegacyLabelPlacementBase instances are
    /// equal, and neither End nor Center ever is.
    /// </summary>
    public bool IsDataEqual(ILabelPlacement other) => other is LegacyLabelPlacementBase;

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyLabelPlacementBase>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
        }
    }
}

/// <summary>
/// An class needed for migration purposes.
/// </summary>
[Obsolete("This class is kept to support migrations")]
public sealed partial class LegacyLabelPlacementEnd : ILabelPlacement
{
    public string Description => "End";

    /// <summary>
    /// True for any LegacyLabelPlacementEnd; null gives false because the is test fails on null.
    /// </summary>
    public bool IsDataEqual(ILabelPlacement other) => other is LegacyLabelPlacementEnd;

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyLabelPlacementEnd>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
        }
    }
}

/// <summary>
/// An class needed for migration purposes.
/// </summary>
[Obsolete("This class is kept to support migrations")]
public sealed partial class LegacyLabelPlacementCenter : ILabelPlacement
{
    public string Description => "Center";

    /// <summary>
    /// True for any LegacyLabelPlacementCenter and false for null or any other placement type.
    /// </summary>
    public bool IsDataEqual(ILabelPlacement other) => other is LegacyLabelPlacementCenter;

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyLabelPlacementCenter>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
        }
    }
}
