/*
 * Adds a number-format modifier, built from a preset, to the selected page object and jumps to it.
 * The handler takes the first filter suggestion from the syntax suggestor and the last selection
 * result from the selection pipeline. If either is missing, or the page object cannot be modified,
 * the command does nothing. Otherwise the suggestion becomes a unique text-domain filter core, and
 * each preset field is copied into the modifier as a manual value.
 */
using System;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Suggestors;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Carries the preset to apply; the constructor rejects null.
    /// </summary>
    public class SetNumberFormatCommand
    {
        public SetNumberFormatCommand(NumberFormatPreset preset)
        {
            Preset = preset ?? throw new ArgumentNullException(nameof(preset));
        }

        public NumberFormatPreset Preset { get; }
    }

    [VisualizeProgress]
    [TrackMetric("6707a8ce-b140-4b07-98f3-dd9caa06021e")]
    public class SetNumberFormatCommandHandler : ICommandHandler<SetNumberFormatCommand, ICommandContext>
    {
        private readonly ISyntaxFilterSuggestorContainer _filterSuggestor;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IUniqueCloner<System.Collections.Immutable.ImmutableArray<IFilter>> _uniqueCloner;
        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public SetNumberFormatCommandHandler(IUniqueCloner<System.Collections.Immutable.ImmutableArray<IFilter>> uniqueCloner,
            IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator, ISyntaxFilterSuggestorContainer filterSuggestor, ISelectionPipeline selectionPipeline)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException(nameof(uniqueKeyGenerator));
            _filterSuggestor = filterSuggestor ?? throw new ArgumentNullException(nameof(filterSuggestor));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        }

        /// <summary>
        /// Builds on NumberFormatModifier.Default, so any setting not set here keeps its default.
        /// </summary>
        private IModifier CreateModifier(NumberFormatPreset preset, FilterSuggestion suggestion)
        {
            var filterCore = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            // A preset with no group separator stores Maybe of an empty string, not an absent
            // value.
            return NumberFormatModifier.Default.WithCore(filterCore)
                .WithThousandSeparator(ModableValue<Maybe<string>>.Manual(preset.GroupSeparator.HasValue ? preset.GroupSeparator : (Maybe<string>)""))
                .WithDecimals(ModableValue<int>.Manual(preset.Decimals))
                .WithDecimalSymbol(ModableValue<string>.Manual(preset.DecimalPoint))
                .WithMagnitude(ModableValue<int>.Manual(preset.Magnitude))
                .WithPrefix(ModableValue<string>.Manual(preset.Prefix))
                .WithPostfix(ModableValue<string>.Manual(preset.Postfix));
        }

        /// <summary>
        /// Returns false when there is no suggestion, when MaybeExclusive on the selections gives
        /// no value, or when the page object is not an IModifiablePageObject. On false, pageObject
        /// is null, but suggestion may still hold a value.
        /// </summary>
        private bool TryGetSuggestion(out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Both include and exclude suggestions count; only the first is used.
            suggestion = _filterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();
            if (suggestion == null) return false;
            var selection = _selectionPipeline.LastResult.PageObjectSelections.MaybeExclusive();
            if (!selection.HasValue) return false;
            if (!(selection.Value.PageObjectResult.PageObject is IModifiablePageObject modifiablePageObject)) return false;
            pageObject = modifiablePageObject;
            return true;
        }

        public void Execute(SetNumberFormatCommand command, ICommandContext ctx)
        {
            // Returns quietly when no suggestion or usable page object exists, so nothing is
            // added.
            if (!TryGetSuggestion(out var pageObject, out var suggestion)) return;
            var modifier = CreateModifier(command.Preset, suggestion);
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, pageObject.Key));
        }
    }
}
