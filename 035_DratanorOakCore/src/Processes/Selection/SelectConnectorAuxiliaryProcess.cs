/*
 * Turns a click on one segment of a connector auxiliary, running from one data point to another,
 * into a new plot selection. Resolve selects that segment directly when the current selection
 * belongs to another plot. ResolveSelection also selects it directly when nothing is selected or
 * another auxiliary is selected. Otherwise it dispatches on Mode to one of four helpers that
 * combine the segment with the current selection. A null result from a helper leaves the plot
 * selected with no auxiliary. Range and Union walk the chart categories in order to turn a span
 * into consecutive segments.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection
{
    public sealed class SelectConnectorAuxiliaryProcess : IProcess<PlotSelectionResult, PlotSelection>
    {
        public SelectConnectorAuxiliaryProcess(
            PlotDefinitionKey plotDefinitionKey,
            ModifierAuxiliaryKey modifierAuxiliaryKey,
            DataPointKey fromKey,
            DataPointKey toKey,
            SelectionMode mode
        )
        {
            PlotDefinitionKey = plotDefinitionKey;
            ModifierAuxiliaryKey = modifierAuxiliaryKey;
            FromKey = fromKey;
            ToKey = toKey;
            Mode = mode;
        }

        /// <summary>
        /// Used when the whole connector is selected as one single auxiliary rather than as
        /// segments.
        /// </summary>
        public SyntaxStructure.Annotations.AuxiliaryType AuxiliaryType => SyntaxStructure.Annotations.AuxiliaryType.Connector;

        public DataPointKey FromKey { get; }

        public SelectionMode Mode { get; }

        public ModifierAuxiliaryKey ModifierAuxiliaryKey { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public DataPointKey ToKey { get; }

        /// <summary>
        /// Cycle mode ignores the current selection and always selects just the clicked segment.
        /// </summary>
        private IAuxiliarySelection? ResolveCycle(IAuxiliarySelection selection)
        {
            return new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey);
        }

        private IAuxiliarySelection? ResolveDirect(IAuxiliarySelection selection)
        {
            // A selected segment moves to the clicked one; a selection holding the whole
            // connector, or any other shape, is kept.
            return selection is ConnectorAuxiliarySelection
                ? new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey)
                : selection;
        }

        /// <summary>
        /// This only acts on a single segment of this same connector. Any other shape, including a
        /// multi-segment selection, returns null and clears the selection.
        /// </summary>
        private IAuxiliarySelection? ResolveRange(IAuxiliarySelection selection, ImmutableArray<ChartCategoryDefinitionResult> categories)
        {
            if (selection is ConnectorAuxiliarySelection { Key: var key } existing && key == ModifierAuxiliaryKey)
            {
                var selectedStructures = new[]
                {
                        existing.FromKey.CategoryKey,
                        existing.ToKey.CategoryKey,
                        FromKey.CategoryKey,
                        ToKey.CategoryKey
                    };
                // Trims category keys from both ends up to the first and last of the four
                // endpoints, which leaves the covered span in reverse order. For categories
                // P,Q,R,S, a selected segment Q–R and a click on R–S, the four endpoints are
                // Q,R,R,S and the span is S,R,Q.
                var availableStructures = categories
                    .Select(x => x.StructureKey)
                    .SkipWhile(x => !selectedStructures.Contains(x))
                    .Reverse()
                    .SkipWhile(x => !selectedStructures.Contains(x))
                    .Distinct()
                    .ToArray();
                // If the span reaches every category, the whole connector is selected instead of a
                // list of segments.
                if (availableStructures.Length == categories.Length)
                {
                    return new SingleAuxiliarySelection(AuxiliaryType, ModifierAuxiliaryKey);
                }
                // Restores chart order by the index of each key's first matching category, so the
                // example becomes Q,R,S.
                var orderedAvailableStructures = availableStructures
                    .OrderBy(x => categories.IndexOf(categories.Where(y => y.StructureKey == x).First()))
                    .ToArray();
                var builder = ImmutableArray.CreateBuilder<ConnectorAuxiliarySelection>();
                // Each adjacent pair becomes one segment, here Q–R and R–S. Each segment takes the
                // series of the clicked from point and the series of its to point. A span of one
                // category yields no segments.
                for (var i = 0; i < orderedAvailableStructures.Length - 1; i++)
                {
                    builder.Add(new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, new DataPointKey(orderedAvailableStructures[i], FromKey.SeriesKey), new DataPointKey(orderedAvailableStructures[i + 1], ToKey.SeriesKey)));
                }
                return MultiConnectorAuxiliarySelection.Create(builder.ToImmutable());
            }
            return null;
        }

        private IAuxiliarySelection? ResolveSelection(PlotSelectionResult input)
        {
            // Translate the plot selection into the auxiliary selection, maybe toggling, maybe not
            if (input.PlotSelection.AuxiliarySelections is null)
            {
                return new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey);
            }
            if (input.PlotSelection.AuxiliarySelections is SingleAuxiliarySelection { Key: var key } && key != ModifierAuxiliaryKey)
            {
                return new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey);
            }
            if (input.PlotSelection.AuxiliarySelections is ConnectorAuxiliarySelection { Key: var key2 } && key2 != ModifierAuxiliaryKey)
            {
                return new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey);
            }
            // Reached only when the current selection is this connector's whole-auxiliary
            // selection, a segment of it, or some other shape. An unlisted mode returns null and
            // clears the selection.
            return Mode switch
            {
                SelectionMode.Cycle => ResolveCycle(input.PlotSelection.AuxiliarySelections),
                SelectionMode.Union => ResolveUnion(input.PlotSelection.AuxiliarySelections, input.Categories),
                SelectionMode.Range => ResolveRange(input.PlotSelection.AuxiliarySelections, input.Categories),
                SelectionMode.Direct => ResolveDirect(input.PlotSelection.AuxiliarySelections),
                _ => null,
            };
        }

        /// <summary>
        /// Union toggles the clicked segment within the current selection.
        /// </summary>
        private IAuxiliarySelection? ResolveUnion(IAuxiliarySelection selection, ImmutableArray<ChartCategoryDefinitionResult> categories)
        {
            var newSelection = new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey);
            switch (selection)
            {
                // Clicking the only selected segment again deselects it.
                case ConnectorAuxiliarySelection old when old.Equals(newSelection):
                    return null;
                // The key check in ResolveSelection means this is a different segment of the same
                // connector, so the two together become a multi-segment selection.
                case ConnectorAuxiliarySelection old:
                    return MultiConnectorAuxiliarySelection.Create([old, newSelection]);
                // Toggles the segment in the list. If one segment is left it collapses to a single
                // segment, and if none are left the selection clears.
                case MultiConnectorAuxiliarySelection multiConnector:
                    var newSelections =
                        multiConnector.ConnectorSelections.Contains(newSelection)
                        ? multiConnector.ConnectorSelections.Remove(newSelection)
                        : multiConnector.ConnectorSelections.Add(newSelection);
                    if (newSelections.IsEmpty)
                    {
                        return null;
                    }
                    if (newSelections.Length == 1)
                    {
                        return newSelections.First();
                    }
                    return multiConnector with { ConnectorSelections = newSelections };
                // The whole connector is selected, since ResolveSelection matched its key, so the
                // click removes one segment. Each adjacent category pair becomes a segment, except
                // the pair that starts at the clicked from-category. For categories P,Q,R,S and a
                // click on Q–R, the result is P–Q and R–S.
                case SingleAuxiliarySelection:
                    var builder = ImmutableArray.CreateBuilder<ConnectorAuxiliarySelection>();
                    for (var i = 0; i + 1 < categories.Length; i++)
                    {
                        if (categories[i].StructureKey == FromKey.CategoryKey)
                        {
                            continue;
                        }
                        builder.Add(new ConnectorAuxiliarySelection(
                            ModifierAuxiliaryKey,
                            new DataPointKey(categories[i].StructureKey, FromKey.SeriesKey),
                            new DataPointKey(categories[i + 1].StructureKey, ToKey.SeriesKey)
                        ));
                    }
                    // With fewer than two categories, or with only the skipped pair, nothing
                    // remains and the selection clears.
                    if (builder.Count == 0)
                    {
                        return null;
                    }
                    if (builder.Count == 1)
                    {
                        return builder.First();
                    }
                    return MultiConnectorAuxiliarySelection.Create(builder.ToImmutable());
                // Any other selection shape is replaced by the clicked segment.
                default:
                    return newSelection;
            }
        }

        public PlotSelection Resolve(PlotSelectionResult input)
        {
            // A selection on another plot is discarded, and the clicked segment is selected on
            // this plot.
            if (input.PlotSelection.PlotDefinitionKey != PlotDefinitionKey)
            {
                return PlotSelection.Create(PlotDefinitionKey, new ConnectorAuxiliarySelection(ModifierAuxiliaryKey, FromKey, ToKey));
            }
            var auxiliarySelection = ResolveSelection(input);
            // Null means deselect: the plot selection is created from the key alone, with no
            // auxiliary.
            if (auxiliarySelection is null)
            {
                return PlotSelection.Create(PlotDefinitionKey);
            }
            return PlotSelection.Create(PlotDefinitionKey, auxiliarySelection);
        }
    }
}
