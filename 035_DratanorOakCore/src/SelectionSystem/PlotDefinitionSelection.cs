/*
 * Immutable selection state for one plot definition: its key, the selected value axis and the
 * selected auxiliaries.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public class PlotDefinitionSelection
{
    public PlotDefinitionSelection(
        PlotDefinitionKey plotKey,
        ImmutableArray<SingleAuxiliarySelection> auxiliarySelections,
        IValueAxisSelection valueAxisSelection)
    {
        PlotDefinitionKey = plotKey;
        ValueAxisSelection = valueAxisSelection;
        AuxiliarySelections = auxiliarySelections;
    }

    public ImmutableArray<SingleAuxiliarySelection> AuxiliarySelections { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }
    public IValueAxisSelection ValueAxisSelection { get; }

    /// <summary>
    /// Returns a copy with the auxiliaries replaced wholesale, carrying over the key and the value
    /// axis selection; the current instance is not changed.
    /// </summary>
    public PlotDefinitionSelection WithAuxiliaries(ImmutableArray<SingleAuxiliarySelection> auxiliarySelections)
    {
        return new PlotDefinitionSelection(
            PlotDefinitionKey, auxiliarySelections, ValueAxisSelection
        );
    }
}
