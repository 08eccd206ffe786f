using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Holds a font weight and its target; the target must not be null.
/// </summary>
public sealed class SetChartObjectStaticFontWeightProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartObjectStaticFontWeightProcess(FontWeight fontWeight, IStaticCustomizationTarget target)
    {
        FontWeight = fontWeight;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public FontWeight FontWeight { get; }
    public IStaticCustomizationTarget Target { get; }
}
