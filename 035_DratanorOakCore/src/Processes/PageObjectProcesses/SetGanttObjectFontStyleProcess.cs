using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Carries a font style and its customization target; both are fixed at construction.
/// </summary>
public sealed class SetGanttObjectFontStyleProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectFontStyleProcess(IStaticCustomizationTarget target,FontStyle fontStyle)
    {
        Target = target;
        FontStyle = fontStyle;
    }
    /// <summary>
    /// Get-only properties, so one instance always describes the same change.
    /// </summary>
    public FontStyle FontStyle { get; }
    public IStaticCustomizationTarget Target { get; }

    public GanttObject Resolve(GanttObject input)
    {
        // The text setters return ITextStaticStyle; the Gantt style is cast back so the object
        // keeps its Gantt-specific style.
        var style = (IStaticGanttObjectStyle)input.Style.WithFontStyle(input.Style.FontStyle.Push(Target, new ActualFontStyleValue(FontStyle)));
        return input.WithStyle(style);
    }
}
