/*
 * Adds a character style modifier that sets italic style on text in the selected page object. The
 * handler uses the first filter suggestion and the current selection from the UI manager to build
 * the modifier. It then runs an add-and-jump command with that modifier and the page object key.
 * The existing style is never consulted.
 */
using System.Windows;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    [VisualizeProgress]
    [TrackMetric("07ef5a32-1000-40d1-8c8d-fe262bf8abb5")]
    public class ToggleItalicCommandHandler : ICommandHandler<ToggleItalicCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public ToggleItalicCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner,
            IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException("uniqueCloner");
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException("uniqueKeyGenerator");
        }

        /// <summary>
        /// Copies the default modifier's style value, replaces only its font style, and stores the
        /// result as a manual value. Weight and the other style parts stay at their defaults.
        /// </summary>
        private IModifier CreateModifier(FontStyle fontStyle ,FilterSuggestion suggestion)
        {
            // The core comes uniquely from the suggestion in the text domain, so repeated runs do
            // not share a modifier key or filter instances.
            ModifierCore core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            var characterModifier = CharacterStyleModifier.Default.WithCore(core);

             ImmutableFontStyle immutableFontStyle = characterModifier.Style.Value.WithStyle(fontStyle);

            return characterModifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(immutableFontStyle));
        }

        /// <summary>
        /// Returns false when any of the suggestion, the selection, or a modifiable selected object
        /// is missing. On failure pageObject stays null.
        /// </summary>
        private bool TryGetRules(IUIManager uiManager, out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Only the first suggestion across include and exclude filters is used; null when none
            // is offered.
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
        /// Returns without effect if TryGetRules fails.
        /// </summary>
        public void Execute(ToggleItalicCommand command, ICommandContext ctx)
        {
            IModifiablePageObject pageObject;
            FilterSuggestion suggestion;

            if (!TryGetRules(ctx.Window.UIManager, out pageObject, out suggestion))
            {
                return;
            }

            // Italic is applied on every run whatever the current style, and each run adds a new
            // modifier.
            FontStyle newFontStyle = FontStyles.Italic;

            IModifier modifier = CreateModifier(newFontStyle, suggestion);
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, pageObject.Key));
        }
    }
}
