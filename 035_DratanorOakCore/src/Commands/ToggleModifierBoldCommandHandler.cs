/*
 * Handles ToggleBoldCommand by adding a new character style modifier whose font weight is Bold.
 * The handler takes the first filter suggestion and builds a unique core from it in the text
 * domain. It sets the weight on the default modifier's style and hands the result to
 * AddAndJumpToModifierCommand for the command's page object.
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
[TrackMetric("48a22808-8c8c-46ad-884c-c485fe4feedc")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public class ToggleModifierBoldCommandHandler : ICommandHandler<ToggleBoldCommand, ICommandContext>
{
    private readonly ISyntaxFilterSuggestorContainer _filterSuggestor;
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;
    private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator;

    public ToggleModifierBoldCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator, ISyntaxFilterSuggestorContainer filterSuggestor)
    {
        _uniqueCloner = uniqueCloner;
        _uniqueKeyGenerator = uniqueKeyGenerator;
        _filterSuggestor = filterSuggestor;
    }

    /// <summary>
    /// The weight is applied on top of the default modifier's style value, so the other style
    /// properties keep their default values.
    /// </summary>
    private IModifier CreateModifier(FontWeight fontWeight, FilterSuggestion suggestion)
    {
        // The cloner and key generator give the new modifier its own filter copy and modifier key,
        // built from the suggestion.
        var core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);
        var modifier = CharacterStyleModifier.Default.WithCore(core);

        var nextFontStyle = modifier.Style.Value.WithWeight(fontWeight);

        return modifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(nextFontStyle));
    }

    public void Execute(ToggleBoldCommand command, ICommandContext ctx)
    {
        // Both include and exclude suggestions are accepted, and only the first one is used. If
        // there are no suggestions, the command does nothing.
        var suggestion = _filterSuggestor.SuggestFilters(InclusionType.Include | InclusionType.Exclude).FirstOrDefault();
        if (suggestion is null) return;

        // The weight is always Bold. The current weight of the text is not read.
        var nextFontWeight = FontWeights.Bold;

        // create custom modifier
        var modifier = CreateModifier(nextFontWeight, suggestion);
        ctx.Execute(new AddAndJumpToModifierCommand(modifier, command.PageObjectKey));
    }
}
