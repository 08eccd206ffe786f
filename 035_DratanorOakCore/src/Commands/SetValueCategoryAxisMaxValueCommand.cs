/*
 * Immutable command data pairing a chart page-object key with a maximum value that carries an
 * AxisValueMode alongside the number.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetValueCategoryAxisMaxValueCommand
{
    public SetValueCategoryAxisMaxValueCommand(
        PageObjectKey pageObjectKey,
        ModableValue<double, AxisValueMode> value)
    {
        PageObjectKey = pageObjectKey;
        // A null value is rejected at construction with ArgumentNullException; the page-object key
        // is stored unchecked.
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public PageObjectKey PageObjectKey { get; }

    public ModableValue<double, AxisValueMode> Value { get; }
}
