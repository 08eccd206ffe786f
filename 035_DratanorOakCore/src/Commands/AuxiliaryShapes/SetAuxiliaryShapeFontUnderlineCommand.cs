/*
 * Immutable message that sets or clears underline on an auxiliary shape's text; it holds the page
 * object key, the customization target and the underline flag, each set once in the constructor.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeFontUnderlineCommand
{
    public SetAuxiliaryShapeFontUnderlineCommand(
        PageObjectKey pageObjectKey,
        IStaticCustomizationTarget target,
        bool fontUnderline)
    {
        FontUnderline = fontUnderline;
        PageObjectKey = pageObjectKey;
        // Unlike the font style command, the target is stored without a null check, so a null
        // target passes through to the handler unchanged.
        Target = target;
    }

    public bool FontUnderline { get; }

    public PageObjectKey PageObjectKey { get; }

    public IStaticCustomizationTarget Target { get; }
}
