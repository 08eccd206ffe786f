using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// A command that sets the <see cref="BorderSwitch"/> of a static border on a table.
/// </summary>
public sealed class SetStaticBorderCommand
{
    /// <summary>
    /// Construct a <see cref="SetStaticBorderCommand"/> instance.
    /// </summary>
    /// <param name="tableObjectKey">The page object key for the table.</param>
    /// <param name="target">The table edge interaction target.</param>
    /// <param name="value">The border setting.</param>
    public SetStaticBorderCommand(
        PageObjectKey tableObjectKey,
        IStaticCustomizationTarget target,
        BorderSwitch value)
    {
        // Values are stored as given. The command carries only the on/off switch for the chosen
        // edge, not a BorderStyle.
        TableObjectKey = tableObjectKey;
        Target = target;
        Border = value;
    }

    /// <summary>
    /// Gets the border setting.
    /// </summary>
    public BorderSwitch Border { get; }

    /// <summary>
    /// Gets the page object key for the table.
    /// </summary>
    public PageObjectKey TableObjectKey { get; }

    /// <summary>
    /// Gets the table edge interaction target.
    /// </summary>
    public IStaticCustomizationTarget Target { get; }
}
