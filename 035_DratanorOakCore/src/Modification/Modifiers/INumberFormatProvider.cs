/*
 * Modifier carrying number format settings, which WithNumberFormatSettings swaps;
 * IModifiableObject also comes in through IModifier.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;

public interface INumberFormatProvider : IModifier, IModifiableObject
{
    NumberFormatSettingsContainer NumberFormatSettings { get; }

    INumberFormatProvider WithNumberFormatSettings(NumberFormatSettingsContainer settings);
}
