/*
 * Carries a request to apply a pattern to one customization target of a Gantt page object
 * identified by key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.Commands
{
    public sealed record SetGanttPatternCommand(
        PageObjectKey PageObjectKey,
        IStaticCustomizationTarget Target,
        IPattern Pattern);
}
