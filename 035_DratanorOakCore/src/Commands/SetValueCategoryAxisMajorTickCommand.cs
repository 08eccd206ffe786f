/*
 * Immutable command data pairing a chart page-object key with a ModableValue<double> major tick;
 * the constructor stores both without checks.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetValueCategoryAxisMajorTickCommand
{
    public SetValueCategoryAxisMajorTickCommand(
        PageObjectKey pageObjectKey,
        ModableValue<double> majorTick)
    {
        PageObjectKey = pageObjectKey;
        MajorTick = majorTick;
    }

    public ModableValue<double> MajorTick { get; }

    public PageObjectKey PageObjectKey { get; }
}
