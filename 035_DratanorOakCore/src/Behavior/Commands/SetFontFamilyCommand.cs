/*
 * Applies a chosen font to text in the selected page object by adding a character style modifier.
 * The handler first gets a filter suggestion and the current page object selection from the
 * window's UI manager. It then builds a modifier whose core comes from that suggestion and whose
 * font key is set manually. That modifier, with the page object key, goes to an add-and-jump
 * command run through the context.
 */
using Dratanor.Analytics;
using Dratanor.Foundation.Ensure;
using Dratanor.History;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public class SetFontFamilyCommand
    {
        /// <summary>
        /// A null font option key throws ArgumentNullException, so the handler can rely on a
        /// non-null key.
        /// </summary>
        public SetFontFamilyCommand(Key fontOptionKey)
        {
            FontOptionKey = fontOptionKey ?? throw new ArgumentNullException("fontOptionKey");
        }

        public Key FontOptionKey { get; }
    }

    [VisualizeProgress]
    [TrackMetric("f6f5de4c-1d94-40b9-8fac-e30256857128")]
    public class SetFontFamilyCommandHandler : ICommandHandler<SetFontFamilyCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public SetFontFamilyCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException("uniqueCloner");
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException("uniqueKeyGenerator");
        }

        /// <summary>
        /// The core is created uniquely in the text filter domain with the injected cloner and key
        /// generator. Each run therefore yields a modifier with its own key and its own copy of the
        /// filters.
        /// </summary>
        private IModifier CreateModifier(Key fontStyleKey, FilterSuggestion suggestion)
        {
            ModifierCore core = suggestion.CreateUniqueCore(Dratanor.Oak.Core.Filtering.FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            return CharacterStyleModifier.Default.WithCore(core).WithFontKey(ModableValue<Key>.Manual(fontStyleKey));
        }
        /// <summary>
        /// Returns false when there is no suggestion, no current selection, or a selected object
        /// that is not modifiable. In those cases pageObject stays null.
        /// </summary>
        private bool TryGetSuggestion(IUIManager uiManager, out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Requests suggestions covering both include and exclude filters and keeps only the
            // first; an empty result gives null.
            suggestion = uiManager.FilterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();
            if (suggestion == null)
            {
                return false;
            }
            Dratanor.Foundation.Maybe<Dratanor.Oak.Core.Processes.Selection.IPageObjectSelectionResult> selection = uiManager.SharedSelectionState.Dynamic.PageObject.GetSelection();
            if (!selection.HasValue)
            {
                return false;
            }
            // A selected object that does not implement IModifiablePageObject cannot take a
            // modifier, so it is treated as no selection.
            IModifiablePageObject modifiablePageObject = selection.Value.PageObjectResult.PageObject as IModifiablePageObject;
            if (modifiablePageObject == null)
            {
                return false;
            }
            pageObject = modifiablePageObject;
            return true;
        }

        /// <summary>
        /// Does nothing when TryGetSuggestion fails, so no modifier is added and no command is run.
        /// </summary>
        public void Execute(SetFontFamilyCommand command, ICommandContext ctx)
        {
            IModifiablePageObject pageObject;
            FilterSuggestion suggestion;
            if (!TryGetSuggestion(ctx.Window.UIManager, out pageObject, out suggestion))
            {
                return;
            }
            IModifier modifier = CreateModifier(command.FontOptionKey, suggestion);
            // Adding and jumping is handed to a separate command run through the context, not done
            // here.
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, pageObject.Key));
        }
    }
}
