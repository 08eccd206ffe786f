using Dratanor.Library;
using static Dratanor.Library.Validation;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Both bounds are rejected when negative. Empty comes from default, skips validation and is zero
/// on both sides.
/// </summary>
public readonly struct AuxiliarySpacing(double minimum, double maximum)
{
    public static readonly AuxiliarySpacing Empty = default;

    /// <summary>
    /// Gets the total spacing.
    /// </summary>
    public double Total => Maximum + Minimum;

    /// <summary>
    /// Gets the minimum spacing.
    /// </summary>
    public double Minimum { get; } = minimum.ValidateArgument(nameof(minimum), DoubleValidation.NotNegative);

    /// <summary>
    /// Gets the maximum spacing.
    /// </summary>
    public double Maximum { get; } = maximum.ValidateArgument(nameof(maximum), DoubleValidation.NotNegative);
}
