/*
 * Applies underline to the currently selected page object by adding a character-style modifier to
 * it. Execute first calls TryGetRules, which needs both a filter suggestion and a selected object
 * that is an IModifiablePageObject, and returns without doing anything if either is missing.
 * CreateModifier then builds a text-domain modifier from that suggestion with underline set. The
 * modifier is sent through the context as an AddAndJumpToModifierCommand keyed to the page object.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    [VisualizeProgress]
    [TrackMetric("0553ae9b-7d92-4962-837d-4c6a8afb9793")]
    public class ToggleUnderlineCommandHandler : ICommandHandler<ToggleUnderlineCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;
        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public ToggleUnderlineCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException(nameof(uniqueKeyGenerator));
        }

        private IModifier CreateModifier(bool underline, FilterSuggestion suggestion)
        {
            // The suggestion builds the modifier's core for the text domain using the injected
            // cloner and key generator.
            var core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            var modifier = CharacterStyleModifier.Default.WithCore(core);

            // Starts from the default modifier's style and changes only underline, then stores it
            // as a manually set value.
            var style = modifier.Style.Value.WithUnderline(underline);

            return modifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(style));
        }

        private bool TryGetRules(IUIManager uiManager, out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Asks for suggestions covering both include and exclude, but keeps only the first;
            // none means false.
            suggestion = uiManager.FilterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();

            if (suggestion == null)
            {
                return false;
            }

            var selection = uiManager.SharedSelectionState.Dynamic.PageObject.GetSelection();

            if (!selection.HasValue)
            {
                return false;
            }

            // A selection whose object is not modifiable also yields false, leaving pageObject
            // null.
            var qualifiedPageObject = selection.Value.PageObjectResult.PageObject as IModifiablePageObject;

            if (qualifiedPageObject == null)
            {
                return false;
            }

            pageObject = qualifiedPageObject;

            return true;
        }

        public void Execute(ToggleUnderlineCommand command, ICommandContext ctx)
        {
            if (!TryGetRules(ctx.Window.UIManager, out var pageObject, out var suggestion))
            {
                return;
            }

            // The created style always has underline turned on.
            const bool underline = true;
            var modifier = CreateModifier(underline, suggestion);

            // The cast to IPageObject exposes the Key that identifies where the modifier is added.
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, ((IPageObject)pageObject).Key));
        }
    }
}
