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
    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyLabelPlacementCenter>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
        }
    }
}
