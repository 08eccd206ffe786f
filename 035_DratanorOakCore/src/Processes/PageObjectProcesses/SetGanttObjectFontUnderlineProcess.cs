using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Carries an underline flag and its customization target; both are fixed at construction.
/// </summary>
public sealed class SetGanttObjectFontUnderlineProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectFontUnderlineProcess(IStaticCustomizationTarget target,bool isUnderline)
    {
        Target = target;
        IsUnderline = isUnderline;
    }

    /// <summary>
    /// True and false are both explicit settings for the target.
    /// </summary>
    public bool IsUnderline { get; }
    public IStaticCustomizationTarget Target { get; }
}
