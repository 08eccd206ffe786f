using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Holds a font style and its target; the target must not be null.
/// </summary>
public sealed class SetChartObjectStaticFontStyleProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartObjectStaticFontStyleProcess(FontStyle fontStyle, IStaticCustomizationTarget target)
    {
        FontStyle = fontStyle;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public FontStyle FontStyle { get; }
    public IStaticCustomizationTarget Target { get; }
}
