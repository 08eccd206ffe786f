/*
 * Creates an observable stream of value sources for one modifier key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.Observers;

public interface IModifierValueSourceObserverFactory
{
    IObservable<ValueSource> Create(ModifierKey modifierKey);
}
