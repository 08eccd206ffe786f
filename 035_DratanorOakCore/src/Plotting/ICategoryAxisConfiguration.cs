/*
 * Category axis configuration: a constraint on category values, modable label and line colors,
 * placement, whether the axis and its labels are shown, and the tickmark position.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Plotting;

public interface ICategoryAxisConfiguration
{
    DataPointerConstraint CategoryValueConstraint { get; }

    ModableValue<IColorPointer> LabelColor { get; }

    ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    AxisPlacement Placement { get; }

    bool Show { get; }

    bool ShowLabels { get; }

    TickmarkPosition TickmarkPosition { get; }
}
