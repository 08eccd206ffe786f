/*
 * Works out the next value of the static bold, italic and underline toggles for tables and charts.
 * Each handler asks ToggleFontNextValue.IsOn whether every node its target selects in the object's
 * package already has the value on, then picks the opposite. Table handlers pass the negated
 * result through TransformBack, while chart handlers map it directly to Normal or Bold and to
 * Normal or Italic.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The toggles' next value: off where every node the target finds in the page object's package
/// shows the value on now, else on (as a word processor toggles a mixed selection).
/// </summary>
internal static class ToggleFontNextValue
{
    /// <summary>
    /// All over an empty match is true, so a target that selects no nodes counts as on, and every
    /// toggle then switches it off.
    /// </summary>
    public static bool IsOn<TValue, TProperty>(ISyntaxPackageResult package, IStaticCustomizationTarget target, Func<TValue, bool> isOn)
        where TProperty : ISyntaxProperty<TValue>
    {
        return package.FindBySelector(target.GetSelector()).All(path => isOn(package.ResolveValue<TValue, TProperty>(path)));
    }
}

public sealed partial class ToggleStaticBoldCommandHandler
{
    private FontWeight ResolveNextValue(IStaticCustomizationTarget target, TableObjectResult tableResult) =>
        TransformBack(!ToggleFontNextValue.IsOn<FontWeight, FontWeightProperty>(tableResult.Package, target, Transform));
}

public sealed partial class ToggleStaticItalicCommandHandler
{
    private FontStyle ResolveNextValue(IStaticCustomizationTarget target, TableObjectResult tableResult) =>
        TransformBack(!ToggleFontNextValue.IsOn<FontStyle, FontStyleProperty>(tableResult.Package, target, Transform));
}

public sealed partial class ToggleStaticUnderlineCommandHandler
{
    private bool ResolveNextValue(IStaticCustomizationTarget target, TableObjectResult tableResult) =>
        !ToggleFontNextValue.IsOn<bool, FontUnderlineProperty>(tableResult.Package, target, x => x);
}

public sealed partial class ToggleChartStaticBoldCommandHandler
{
    /// <summary>
    /// Only exactly FontWeights.Bold counts as on, and any other weight makes the whole selection
    /// not on. For example, one bold node and one normal node gives Bold as the next value.
    /// </summary>
    private FontWeight ResolveNextValue(IStaticCustomizationTarget target, ChartObjectResult chartResult) =>
        ToggleFontNextValue.IsOn<FontWeight, FontWeightProperty>(chartResult.Package, target, x => x == FontWeights.Bold)
            ? FontWeights.Normal
            : FontWeights.Bold;
}

public sealed partial class ToggleChartStaticItalicCommandHandler
{
    private FontStyle ResolveNextValue(IStaticCustomizationTarget target, ChartObjectResult chartResult) =>
        ToggleFontNextValue.IsOn<FontStyle, FontStyleProperty>(chartResult.Package, target, x => x == FontStyles.Italic)
            ? FontStyles.Normal
            : FontStyles.Italic;
}

public sealed partial class ToggleChartStaticUnderlineCommandHandler
{
    private bool ResolveNextValue(IStaticCustomizationTarget target, ChartObjectResult chartResult) =>
        !ToggleFontNextValue.IsOn<bool, FontUnderlineProperty>(chartResult.Package, target, x => x);
}
