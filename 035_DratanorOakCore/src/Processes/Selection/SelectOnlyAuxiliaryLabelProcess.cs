/*
 * Builds a plot selection aimed at one modifier auxiliary label. In Union or Range mode, Resolve
 * toggles that label within the current selection. It flattens the existing label selection to
 * keys, adds or removes the target key, and MergeSelections rebuilds a label selection from the
 * result. When every auxiliary is chosen, the rebuilt selection collapses to an all-labels
 * selection, and likewise to an all-of-type selection when every auxiliary of one type is chosen.
 * Any other mode replaces the selection with this single label.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;
using AuxiliaryType = Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryType;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyAuxiliaryLabelProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly AuxiliaryType _auxiliaryType;

    private readonly SelectionMode _mode;

    private readonly ModifierAuxiliaryKey _modifierAuxiliaryKey;

    private readonly PlotDefinitionKey _plotDefinitionKey;

    public SelectOnlyAuxiliaryLabelProcess( PlotDefinitionKey plotDefinitionKey, AuxiliaryType auxiliaryType, ModifierAuxiliaryKey modifierAuxiliaryKey, SelectionMode mode )
    {
        _plotDefinitionKey = plotDefinitionKey;

        _auxiliaryType = auxiliaryType;

        _modifierAuxiliaryKey = modifierAuxiliaryKey;

        _mode = mode;
    }

    /// <summary>
    /// Recursively flattens a label selection into auxiliary keys: auxiliary selections resolve
    /// against the plot definition, composites are descended with duplicates removed, and any other
    /// selection kind yields no keys.
    /// </summary>
    private IEnumerable<ModifierAuxiliaryKey> GetSelectedAuxiliaryLabelKeys(
        ILabelSelection selection,
        IPlotDefinition? plotDefinition)
    {
        return selection switch
        {
            IAuxiliaryLabelSelection aux => aux.ResolveAuxiliaryKeys( plotDefinition ),
            CompositeLabelSelection comp => comp.Selections
                                                .SelectMany( x => GetSelectedAuxiliaryLabelKeys( x, plotDefinition ) )
                                                .Distinct(),
            _ => Enumerable.Empty<ModifierAuxiliaryKey>()
        };
    }

    private ILabelSelection MergeSelections(
        IEnumerable<ModifierAuxiliaryKey> selectedKeys,
        PlotSelectionResult result )
    {
        // Caches the lazy Where/Append chain, so the Count below and the Select after it do not
        // build the sequence twice.
        selectedKeys = selectedKeys.Memoize();

        var allAuxiliaries = result.PlotDefinitionResult?.PlotDefinition.Auxiliaries
                               ?? ImmutableArray<IModifierAuxiliary>.Empty;

        // Only counts are compared here. For example, a plot with three auxiliaries and three
        // selected keys yields AllAuxiliaryLabelsSelection, while a plot with no auxiliaries never
        // does.
        if ( selectedKeys.Count() == allAuxiliaries.Length && allAuxiliaries.Length > 0 )
        {
            return new AllAuxiliaryLabelsSelection();
        }

        // Keys with no matching auxiliary in the plot definition are dropped, and each remaining
        // key becomes a label selection carrying its auxiliary's type.
        var listOfAuxiliaryLabelSelections = selectedKeys
            .Select( key => allAuxiliaries.FirstOrDefault( x => x.Key == key ) )
            .Where( x => x is not null )
            .Select( x => new AuxiliaryLabelSelection( x!.AuxiliaryType, x.Key ) );

        // One entry is produced per auxiliary type; when no keys remain, the result is a composite
        // over an empty array.
        return new CompositeLabelSelection(
            listOfAuxiliaryLabelSelections
                .GroupBy( x => x.AuxiliaryType )
                .Select( selectionsByType =>
                                TryCreateAllAuxiliaryLabelsOfTypeSelection( selectionsByType, allAuxiliaries,
                                                                            selectionsByType.Key ) ).ToImmutableArray() );
    }

    private ILabelSelection TryCreateAllAuxiliaryLabelsOfTypeSelection(
        IGrouping<AuxiliaryType, AuxiliaryLabelSelection> selections,
        ImmutableArray<IModifierAuxiliary> allAuxiliaries,
        AuxiliaryType auxiliaryType )
    {
        // The filter uses the same type as the group key, so it keeps the whole group.
        var auxiliaryLabelSelections = selections
                                      .Where( x => x.AuxiliaryType == auxiliaryType )
                                      .Cast<ILabelSelection>().ToImmutableArray();

        // For example, if a type has two auxiliaries and both are selected, the result is
        // AllAuxiliaryLabelsOfTypeSelection; if only one is selected, it is a composite holding
        // that one.
        if ( auxiliaryLabelSelections.Length ==
             allAuxiliaries.Where( x => x.AuxiliaryType == auxiliaryType ).Count() )
        {
            return new AllAuxiliaryLabelsOfTypeSelection( auxiliaryType );
        }

        return new CompositeLabelSelection( auxiliaryLabelSelections );
    }

    public PlotSelection CreateUnionSelection( PlotSelectionResult input )
    {
        var selectedKeys = GetSelectedAuxiliaryLabelKeys(
            input.PlotSelection.LabelSelection,
            input.PlotDefinitionResult?.PlotDefinition );

        // This is the toggle. Given keys [A, B] and target B, the result is [A]; given target C,
        // it is [A, B, C].
        if ( selectedKeys.Any( x => x == _modifierAuxiliaryKey ) )
        {
            selectedKeys = selectedKeys.Where( x => x != _modifierAuxiliaryKey );
        }
        else
        {
            selectedKeys = selectedKeys.Append( _modifierAuxiliaryKey );
        }

        var newLabelSelection = MergeSelections( selectedKeys, input );

        return PlotSelection.Create( _plotDefinitionKey, newLabelSelection );
    }

    public PlotSelection Resolve( PlotSelectionResult input )
    {
        // Union and Range behave the same way here; every other mode discards the input's current
        // selection.
        if ( _mode is SelectionMode.Union or SelectionMode.Range )
        {
            return CreateUnionSelection( input );
        }

        return PlotSelection.Create( _plotDefinitionKey, new AuxiliaryLabelSelection( _auxiliaryType, _modifierAuxiliaryKey ) );
    }
}
