using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Empty Category Axis Settings.
/// </summary>
public sealed class EmptyCategoryAxisConfiguration : ICategoryAxisConfiguration
{
    /// <inheritdoc />
    public DataPointerConstraint CategoryValueConstraint =>
        DataPointerConstraint.NoConstraint;

    /// <inheritdoc />
    public ModableValue<IColorPointer> LabelColor => ModableValue<IColorPointer>.Automatic();

    /// <inheritdoc />
    public ModableValue<IColorPointer, LinkedColorMode> LineColor =>
        ModableValue.Create<IColorPointer, LinkedColorMode>(
            new NoneColorPointer(),
            LinkedColorMode.Automatic
        );

    /// <inheritdoc />
    public AxisPlacement Placement => AxisPlacement.Outside;

    /// <inheritdoc />
    public bool Show => false;

    /// <inheritdoc />
    public bool ShowLabels => false;

    /// <inheritdoc />
    public TickmarkPosition TickmarkPosition => TickmarkPosition.None;
}
