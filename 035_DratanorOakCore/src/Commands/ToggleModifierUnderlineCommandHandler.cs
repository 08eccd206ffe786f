/*
 * Handles ToggleUnderlineCommand by adding a new character style modifier with underline switched
 * on. The first filter suggestion is turned into a unique text-domain core with the injected
 * cloner and key generator. The underline flag is set on the default modifier's style value,
 * wrapped as a manual value, and the modifier goes to AddAndJumpToModifierCommand for the
 * command's page object. The constructor rejects any null dependency.
 */
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Suggestors;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("0553ae9b-7d92-4962-837d-4c6a8afb9793")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public class ToggleModifierUnderlineCommandHandler : ICommandHandler<ToggleUnderlineCommand, ICommandContext>
{
    private readonly ISyntaxFilterSuggestorContainer _filterSuggestor;
    private readonly ISelectionPipeline _selectionPipeline;
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;
    private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

    /// <summary>
    /// Each dependency is checked here, so a null one fails with ArgumentNullException when the
    /// handler is built rather than later in Execute.
    /// </summary>
    public ToggleModifierUnderlineCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator, ISyntaxFilterSuggestorContainer filterSuggestor, ISelectionPipeline selectionPipeline)
    {
        _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
        _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException(nameof(uniqueKeyGenerator));
        _filterSuggestor = filterSuggestor ?? throw new ArgumentNullException(nameof(filterSuggestor));
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
    }

    /// <summary>
    /// Builds a fresh modifier on each call. Its core comes from the suggestion, and its style is
    /// the default style with only the underline flag changed.
    /// </summary>
    private IModifier CreateModifier(bool underline, FilterSuggestion suggestion)
    {
        var core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
        var modifier = CharacterStyleModifier.Default.WithCore(core);

        var nextFontStyle = modifier.Style.Value.WithUnderline(underline);

        return modifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(nextFontStyle));
    }

    public void Execute(ToggleUnderlineCommand command, ICommandContext ctx)
    {
        // Only the first suggestion, of include or exclude type, is used. With no suggestions the
        // command returns without adding a modifier.
        var suggestion = _filterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();
        if (suggestion is null) return;

        // The flag is always true, so this path only ever switches underline on.
        var nextState = true;

        // create custom modifier
        var modifier = CreateModifier(nextState, suggestion);
        ctx.Execute(new AddAndJumpToModifierCommand(modifier, command.PageObjectKey));
    }
}
