/*
 * Immutable command data for setting static underline: the table object key, the customization
 * target and the underline flag, all fixed at construction.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetUnderlineCommand
{
    public SetUnderlineCommand(
        PageObjectKey tableObjectKey,
        IStaticCustomizationTarget target,
        bool isUnderline)
    {
        TableObjectKey = tableObjectKey;
        // A null target fails immediately with ArgumentNullException, so handlers can use Target
        // without a null check; the key and flag are not checked.
        Target = target ?? throw new ArgumentNullException(nameof(target));
        IsUnderline = isUnderline;
    }

    public bool IsUnderline { get; }

    public PageObjectKey TableObjectKey { get; }

    public IStaticCustomizationTarget Target { get; }
}
