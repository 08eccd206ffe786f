/*
 * Category axis settings with data equality. Each With method returns an ICategoryAxisSettings
 * with one value set, so updates chain, as in
 * settings.WithShowAxis(false).WithPlacement(AxisPlacement.Origo). Callers use the returned
 * settings.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Plotting;

public interface ICategoryAxisSettings : IDataEquatable<ICategoryAxisSettings>
{
    ModableValue<IColorPointer> LabelColor { get; }

    ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    AxisPlacement Placement { get; }

    /// <summary>
    /// Named ShowAxis here, whereas ICategoryAxisConfiguration calls the matching flag Show.
    /// </summary>
    bool ShowAxis { get; }

    bool ShowLabels { get; }

    TickmarkPosition TickmarkPosition { get; }

    ICategoryAxisSettings WithLabelColor(ModableValue<IColorPointer> labelColor);

    ICategoryAxisSettings WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor);

    ICategoryAxisSettings WithPlacement(AxisPlacement placement);

    ICategoryAxisSettings WithShowAxis(bool showAxis);

    ICategoryAxisSettings WithShowLabels(bool showLabels);

    ICategoryAxisSettings WithTickmarkPosition(TickmarkPosition tickmarkPosition);
}
