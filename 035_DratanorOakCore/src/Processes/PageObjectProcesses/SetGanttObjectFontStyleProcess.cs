using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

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
}
