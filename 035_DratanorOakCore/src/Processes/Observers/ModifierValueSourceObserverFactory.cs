/*
 * Turns the results reported for one modifier key into a stream of value sources. Null results are
 * dropped, and only results that implement IValueSourceProvider pass, each mapped to its
 * ValueSource.
 */
using Dratanor.Foundation;

using Dratanor.Oak.Core.Modification;

using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Processes.Observers;

public sealed class ModifierValueSourceObserverFactory : IModifierValueSourceObserverFactory
{
  private readonly IResultInspector _resultInspector;

  public ModifierValueSourceObserverFactory(IResultInspector resultInspector)
  {
    _resultInspector = resultInspector;
  }

  public IObservable<ValueSource> Create(ModifierKey modifierKey)
  {
    return _resultInspector.
      ObserveModifier(modifierKey).
      ExceptNulls().
      OfType<IValueSourceProvider>().
      Select(x => x.ValueSource);
  }
}
