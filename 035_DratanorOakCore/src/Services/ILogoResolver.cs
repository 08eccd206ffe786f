/*
 * Gives logo suggestions for a modifier key, either as a one-time snapshot or as an observable of
 * successive arrays.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Services;

public interface ILogoResolver
{
    ImmutableArray<ModifierLogoEntry> GetSuggestions(ModifierKey modifierKey);
    IObservable<ImmutableArray<ModifierLogoEntry>> ObserveSuggestions(ModifierKey modifierKey);
}
