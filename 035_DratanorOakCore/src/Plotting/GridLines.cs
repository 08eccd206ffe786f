using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Show grid.
/// </summary>
public sealed class GridLines : IDataEquatable<GridLines>
{
    /// <summary>
    /// Invisible GridLines.
    /// </summary>
    public static GridLines Invisible = new(false);

    /// <summary>
    /// Visible GridLines.
    /// </summary>
    public static GridLines Visible = new(true);

    /// <summary>
    /// Create GridLines.
    /// </summary>
    public GridLines(bool showGridLines) => ShowGridlines = showGridLines;

    /// <summary>
    /// Serializer for <see cref="GridLines" />.
    /// </summary>
    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<GridLines>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // The flag is restored straight from the saved member; id 0 and the name
            // "ShowGridlines" form the saved format.
            SkipConstructor = true;
            RegisterMember<bool>(0, "ShowGridlines");
        }
    }

    /// <summary>
    /// Show gridlines.
    /// </summary>
    public bool ShowGridlines { get; }

    /// <inheritdoc />
    public bool IsDataEqual(GridLines other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Only the right-hand side is null-checked; calling this on a null instance throws.
        if (other is null)
        {
            return false;
        }

        return ShowGridlines == other.ShowGridlines;
    }

    /// <summary>
    /// Change show.
    /// </summary>
    public GridLines WithShowGridLines(bool show) => new(show);
}
