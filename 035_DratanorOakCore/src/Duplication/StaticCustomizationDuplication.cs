/*
 * Expands a customization stack so that each entry the supplied duplicate function accepts is
 * followed directly by its duplicate, keeping every original in its order.
 */
namespace Dratanor.Oak.Core.Duplication;

using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;

public static class StaticCustomizationDuplication
{
  /// <summary>
  /// An empty stack is returned as the same instance. Otherwise, for [A, B] where Duplicate returns
  /// null for A and B' for B, the result is [A, B, B'].
  /// </summary>
  public static StaticCustomizationStack<TValue> DuplicateStackCustomizations<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(this StaticCustomizationStack<TValue> stack, Func<StaticCustomization<TValue>, StaticCustomization<TValue>?> Duplicate)
    => stack.Customizations switch
    {
        { Length: 0 } => stack,
        ImmutableArray<StaticCustomization<TValue>> customizations => customizations
        .Aggregate(
            seed: ImmutableList<StaticCustomization<TValue>>.Empty,
            func: (acc, customization) =>
            {
                // ImmutableList.Add returns a new list, so the result is reassigned before the
                // duplicate is pushed after it.
                acc = acc.Add(customization);
                return Duplicate(customization)
                .Pipe(x => Push(acc, x));
            })
        .Pipe(x => new StaticCustomizationStack<TValue>(x.ToImmutableArray()))
    };

  /// <summary>
  /// Appends a non-null duplicate; a null one leaves the list unchanged.
  /// </summary>
  static ImmutableList<StaticCustomization<TValue>> Push<TValue>(ImmutableList<StaticCustomization<TValue>> stack, StaticCustomization<TValue>? customization) => customization switch
  {
      null => stack,
      StaticCustomization<TValue> val => stack.Add(val)
  };
}
