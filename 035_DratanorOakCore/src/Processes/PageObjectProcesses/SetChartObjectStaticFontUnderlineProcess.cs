using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Holds an underline flag and its target; the target must not be null.
/// </summary>
public sealed class SetChartObjectStaticFontUnderlineProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartObjectStaticFontUnderlineProcess(bool fontUnderline, IStaticCustomizationTarget target)
    {
        FontUnderline = fontUnderline;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public bool FontUnderline { get; }
    public IStaticCustomizationTarget Target { get; }
}
