/*
 * Applies a process style to a Gantt object by pushing three customizations under one target: fill
 * color, then border color, then the line used as dash style. Each step reassigns the local style,
 * so later steps build on earlier ones and all three changes end up in the returned copy.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttProcessStyleProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttProcessStyleProcess(IStaticCustomizationTarget target,GanttProcessStyle style)
    {
        Target = target;
        Style = style;
    }

    public GanttProcessStyle Style { get; }
    public IStaticCustomizationTarget Target { get; }

    public GanttObject Resolve(GanttObject input)
    {
        var style = input.Style;
        
        style = new StaticCustomization<IColorPointer>(Target,Style.FillColor).
            Pipe(style.FillColor.Push).
            Pipe(style.WithFillColor);
        
        style = new StaticCustomization<IColorPointer>(Target,Style.BorderColor).
            Pipe(style.BorderColor.Push).
            Pipe(style.WithBorderColor);
        
        // Style.Line goes into the LineDashStyle property, not LineThickness.
        style = new StaticCustomization<Dratanor.Elements.Primitives.Line>(Target,Style.Line).
            Pipe(style.LineDashStyle.Push).
            Pipe(style.WithLineDashStyle);
        
        return input.WithStyle(style);
    }
}
