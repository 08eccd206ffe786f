/*
 * Handles ToggleItalicCommand by adding a new character style modifier whose font style is Italic.
 * The first filter suggestion becomes a unique text-domain core through the cloner and key
 * generator. The style is changed on the default modifier's style value and marked manual. The
 * finished modifier is passed to AddAndJumpToModifierCommand for the command's page object.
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
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("07ef5a32-1000-40d1-8c8d-fe262bf8abb5")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public class ToggleModifierItalicCommandHandler : ICommandHandler<ToggleItalicCommand, ICommandContext>
{
    private readonly ISyntaxFilterSuggestorContainer _filterSuggestor;
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;
    private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

    public ToggleModifierItalicCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator, ISyntaxFilterSuggestorContainer filterSuggestor)
    {
        _uniqueCloner = uniqueCloner;
        _uniqueKeyGenerator = uniqueKeyGenerator;
        _filterSuggestor = filterSuggestor;
    }

    /// <summary>
    /// Starts from CharacterStyleModifier.Default, so every property except the font style keeps
    /// its default value.
    /// </summary>
    private IModifier CreateModifier(FontStyle fontStyle, FilterSuggestion suggestion)
    {
        var core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
        var modifier = CharacterStyleModifier.Default.WithCore(core);

        var nextFontStyle = modifier.Style.Value.WithStyle(fontStyle);

        return modifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(nextFontStyle));
    }

    public void Execute(ToggleItalicCommand command, ICommandContext ctx)
    {
        // Suggestions of either inclusion type are allowed, and only the first is taken. An empty
        // sequence yields null and the command stops.
        var suggestion = _filterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();
        if (suggestion is null) return;

        // The value is always Italic, whatever the text's current style.
        var nextFontStyle = FontStyles.Italic;

        // create custom modifier
        var modifier = CreateModifier(nextFontStyle, suggestion);
        // The add-and-jump step is run as its own command through the context, not as a process.
        ctx.Execute(new AddAndJumpToModifierCommand(modifier, command.PageObjectKey));
    }
}
