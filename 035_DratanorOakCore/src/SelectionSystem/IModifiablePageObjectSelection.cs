/*
 * Page object selection that holds an immutable list of modifier selections.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IModifiablePageObjectSelection : IPageObjectSelection
{
    ImmutableList<ModifierSelection> ModifierSelections { get; }
}
