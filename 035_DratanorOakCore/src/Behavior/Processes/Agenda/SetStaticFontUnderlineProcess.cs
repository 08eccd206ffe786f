/*
 * Sets underlining for one static target in an agenda master's style. Resolve wraps the flag as an
 * actual underline value, pushes it onto the style for that target, and returns the resource
 * carrying the result.
 */
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontUnderlineProcess(bool isUnderline, IStaticCustomizationTarget target) : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    private readonly bool _isUnderline = isUnderline;
    private readonly IStaticCustomizationTarget _target = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input) =>
        input.WithStaticStyle(input.Style.PushFontUnderline(_target, new ActualFontUnderlineValue(_isUnderline)));
}
