/*
 * Adds a character style modifier that sets bold weight on text in the selected page object. The
 * handler gets the first filter suggestion and the selection from the window's UI manager, then
 * builds the modifier from the suggestion. It passes the modifier to an add-and-jump command
 * through the context. It does not read the current weight.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using Dratanor.Analytics;
using Dratanor.Foundation.Ensure;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{

    [VisualizeProgress]
    [TrackMetric("48a22808-8c8c-46ad-884c-c485fe4feedc")]
    public class ToggleBoldCommandHandler : ICommandHandler<ToggleBoldCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public ToggleBoldCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner,
            IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException("uniqueCloner");
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException("uniqueKeyGenerator");
        }

        /// <summary>
        /// Starts from the style value of a default character modifier and changes only its weight.
        /// All other style parts come from that default, and the result is stored as a manual
        /// value.
        /// </summary>
        private IModifier CreateModifier(FontWeight fontWeight, FilterSuggestion suggestion)
        {
            // A unique core in the text domain means each run creates a modifier with a new key
            // and its own copy of the filters.
            ModifierCore core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            var characterModifier = CharacterStyleModifier.Default.WithCore(core);
            ImmutableFontStyle immutableFontStyle = characterModifier.Style.Value.WithWeight(fontWeight);

            return characterModifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(immutableFontStyle));
        }

        /// <summary>
        /// Returns false for a missing suggestion, a missing selection, or a selected object that
        /// is not modifiable, leaving pageObject null.
        /// </summary>
        private bool TryGetRules(IUIManager uiManager, out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Include and exclude suggestions are both requested; only the first is kept, or null
            // when there is none.
            suggestion = uiManager.FilterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();

            if (suggestion == null)
            {
                return false;
            }

            Dratanor.Foundation.Maybe<IPageObjectSelectionResult> selection = uiManager.SharedSelectionState.Dynamic.PageObject.GetSelection();

            if (!selection.HasValue)
            {
                return false;
            }

            var modifiablePageObject = selection.Value.PageObjectResult.PageObject as IModifiablePageObject;
            if (modifiablePageObject == null)
            {
                return false;
            }

            pageObject = modifiablePageObject;
            return true;
        }

        /// <summary>
        /// Does nothing unless TryGetRules succeeds.
        /// </summary>
        public void Execute(ToggleBoldCommand command, ICommandContext ctx)
        {
            IModifiablePageObject pageObject;
            FilterSuggestion suggestion;

            if (!TryGetRules(ctx.Window.UIManager, out pageObject, out suggestion))
            {
                return;
            }

            // The weight is always Bold; no existing modifier is checked, so each run adds one
            // more modifier.
            FontWeight newFontWeight = FontWeights.Bold;

            IModifier modifier = CreateModifier(newFontWeight, suggestion);
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, pageObject.Key));
        }
    }
}
