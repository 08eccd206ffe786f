/*
 * Turns a click on one member of a group of auxiliaries of one type into a new plot selection.
 * Resolve first looks for a multi-selection that already holds every key of the group; in that
 * case the selection narrows to just the clicked auxiliary. Otherwise, in Union mode,
 * CreateUnionSelection toggles the group in or out of the keys that are currently selected, and
 * AuxiliarySelectionModule.MergeSelections builds the result. Any path that ends with no selection
 * falls back to a multi-selection of the whole group.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using AuxiliaryType = Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryType;

namespace Dratanor.Oak.Core.Processes.Selection
{
    public class SelectCombinedAuxiliariesProcess : IProcess<PlotSelectionResult, PlotSelection>
    {
        private readonly AuxiliaryType _auxiliaryType;
        private readonly ModifierAuxiliaryKey _clickedAuxiliaryKey;
        private readonly SelectionMode _mode;
        /// <summary>
        /// Kept as a set so membership tests are hash lookups. Duplicate keys in the constructor
        /// array collapse into one entry.
        /// </summary>
        private readonly ImmutableHashSet<ModifierAuxiliaryKey> _modifierAuxiliaryKeys;
        private readonly PlotDefinitionKey _plotDefinitionKey;

        public SelectCombinedAuxiliariesProcess(
            PlotDefinitionKey plotDefinitionKey,
            AuxiliaryType type,
            ImmutableArray<ModifierAuxiliaryKey> modifierAuxiliaryKeys,
            ModifierAuxiliaryKey clickedAuxiliaryKey,
            SelectionMode mode
        )
        {
            _plotDefinitionKey = plotDefinitionKey;
            _auxiliaryType = type;
            _clickedAuxiliaryKey = clickedAuxiliaryKey;
            _modifierAuxiliaryKeys = modifierAuxiliaryKeys.ToImmutableHashSet();
            _mode = mode;
        }

        /// <summary>
        /// Without a plot definition, the current selection is returned unchanged. It may be null,
        /// and then Resolve falls back to the whole group. Otherwise the group is toggled as a
        /// block. For example, with {A,B} selected and group {B,C}, B overlaps, so the result is
        /// {A}. With {A} selected, the result is {A,B,C}.
        /// </summary>
        private IAuxiliarySelection CreateUnionSelection(PlotSelectionResult input)
        {
            var plotDefinition = input.PlotDefinitionResult?.PlotDefinition;
            if (plotDefinition is null)
            {
                return input.PlotSelection.AuxiliarySelections;
            }
            // A missing current selection counts as no keys, so the group is added in full.
            var clickedKeys =
                input.PlotSelection.AuxiliarySelections?.ResolveAuxiliaryKeys(plotDefinition)
                ?? Enumerable.Empty<ModifierAuxiliaryKey>();

            // If any of the keys we are interested in is already selected - then remove them
            if (clickedKeys.Any(x => _modifierAuxiliaryKeys.Contains(x)))
            {
                clickedKeys = clickedKeys.Except(_modifierAuxiliaryKeys);
            }
            else
            {
                clickedKeys = _modifierAuxiliaryKeys.Aggregate(clickedKeys, (acc, key) => acc.Append(key));
            }

            return AuxiliarySelectionModule.MergeSelections(clickedKeys, input);
        }

        public PlotSelection Resolve(PlotSelectionResult input)
        {
            // First check if we are just toggling.
            IAuxiliarySelection? selection = null;
            // This branch is taken for any multi-selection, even in Union mode. If the group is
            // only partly selected, no merge happens and the whole-group fallback below is used.
            if (input.PlotSelection.AuxiliarySelections is MultiAuxiliarySelection multiSelected)
            {
                var selectedKeys = multiSelected.ResolveAuxiliaryKeys(input.PlotDefinitionResult?.PlotDefinition).ToHashSet();
                if (_modifierAuxiliaryKeys.All(x => selectedKeys.Contains(x)))
                {
                    selection =
                        new SingleAuxiliarySelection(_auxiliaryType, _clickedAuxiliaryKey); // Keep only the currently clicked one.
                }
            }
            else if (_mode == SelectionMode.Union)
            {
                selection = CreateUnionSelection(input);
            }

            // Reached when no branch set a selection. This includes a null result from
            // CreateUnionSelection.
            selection ??= new MultiAuxiliarySelection(
                _auxiliaryType,
                _modifierAuxiliaryKeys.Select(x => new SingleAuxiliarySelection(_auxiliaryType, x)).ToImmutableArray()
            );

            return PlotSelection.Create(_plotDefinitionKey, selection);
        }
    }
}
