/*
 * Applies a font size to text in the selected page object by adding a character style modifier.
 * The handler reads the first filter suggestion and the current page object selection from the UI
 * manager. It then builds a modifier from the suggestion with the size set manually. The modifier
 * and the page object key go to an add-and-jump command.
 */
using Dratanor.Analytics;
using Dratanor.Foundation.Ensure;
using Dratanor.History;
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
    public class SetFontSizeCommand
    {
        /// <summary>
        /// The size is stored without a range check, so zero, negative or non-finite values reach
        /// the modifier unchanged.
        /// </summary>
        public SetFontSizeCommand(double fontSize)
        {
            FontSize = fontSize;
        }

        public double FontSize { get; }
    }

    [VisualizeProgress]
    [TrackMetric("d4e06186-eb1c-43b0-be73-17c9bf0358de")]
    public class SetFontSizeCommandHandler : ICommandHandler<SetFontSizeCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

        public SetFontSizeCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
        {
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException("uniqueCloner");
            _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException("uniqueKeyGenerator");
        }

        /// <summary>
        /// The unique core in the text domain gives each run a new modifier key and its own copy of
        /// the filters. The size is then set as a manual value, for example 12.0.
        /// </summary>
        private IModifier CreateModifier(double fontSize, FilterSuggestion suggestion)
        {
            ModifierCore core = suggestion.CreateUniqueCore(Dratanor.Oak.Core.Filtering.FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
            return CharacterStyleModifier.Default.WithCore(core).WithFontSize(ModableValue<double>.Manual( fontSize));
        }

        /// <summary>
        /// Succeeds only when there is a suggestion, a selection, and a selected object that is
        /// modifiable. On any failure pageObject stays null.
        /// </summary>
        private bool TryGetSuggestion(IUIManager uiManager, out IModifiablePageObject pageObject, out FilterSuggestion suggestion)
        {
            pageObject = null;
            // Both include and exclude suggestions are requested; only the first is used, and an
            // empty sequence gives null.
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
            IModifiablePageObject modifiablePageObject = selection.Value.PageObjectResult.PageObject as IModifiablePageObject;
            if (modifiablePageObject == null)
            {
                return false;
            }
            pageObject = modifiablePageObject;
            return true;
        }

        /// <summary>
        /// Silently returns if no suggestion or modifiable selection exists, so nothing is added in
        /// that case.
        /// </summary>
        public void Execute(SetFontSizeCommand command, ICommandContext ctx)
        {
            IModifiablePageObject pageObject;
            FilterSuggestion suggestion;
            if (!TryGetSuggestion(ctx.Window.UIManager, out pageObject, out suggestion))
            {
                return;
            }
            IModifier modifier = CreateModifier(command.FontSize, suggestion);
            // The modifier is not applied here; the add-and-jump command run through the context
            // does that with the page object key.
            ctx.Execute(new AddAndJumpToModifierCommand(modifier, pageObject.Key));
        }
    }
}
