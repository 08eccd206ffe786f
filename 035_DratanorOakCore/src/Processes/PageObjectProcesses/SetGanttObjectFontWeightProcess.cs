using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Carries a font weight and its customization target; both are fixed at construction.
/// </summary>
public sealed class SetGanttObjectFontWeightProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectFontWeightProcess(IStaticCustomizationTarget target,FontWeight fontWeight)
    {
        Target = target;
        FontWeight = fontWeight;
    }

    /// <summary>
    /// Get-only properties, so one instance always describes the same change.
    /// </summary>
    public FontWeight FontWeight { get; }
    public IStaticCustomizationTarget Target { get; }

    public GanttObject Resolve(GanttObject input)
    {
        // The text setters return ITextStaticStyle; the Gantt style is cast back so the object
        // keeps its Gantt-specific style.
        var style = (IStaticGanttObjectStyle)input.Style.WithFontWeight(input.Style.FontWeight.Push(Target, new ActualFontWeightValue(FontWeight)));
        return input.WithStyle(style);
    }
}
