/*
 * Centers paragraph text by adding a paragraph style modifier rather than editing the object
 * directly. The handler takes the first filter suggestion, builds a unique text-domain core from
 * it, and sets the alignment to a manual Center. It then dispatches a nested command that adds the
 * modifier and jumps to it for the command's page object.
 */
using Dratanor.Analytics;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Suggestors;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Carries only the key of the page object to be centered.
/// </summary>
public sealed record ToggleTextAlignmentCenterCommand(PageObjectKey PageObjectKey);

[VisualizeProgress]
[TrackMetric("074629ca-78f9-442a-95f9-edee480a670b")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ToggleTextAlignmentCenterCommand, ICommandContext>), false, "CommandHandlers", null)]
public class ToggleTextAlignmentCenterCommandHandler(
    IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner,
    IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator,
    ISyntaxFilterSuggestorContainer filterSuggestor)
    : ICommandHandler<ToggleTextAlignmentCenterCommand, ICommandContext>
{
    private readonly ISyntaxFilterSuggestorContainer _filterSuggestor = filterSuggestor;
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner = uniqueCloner;
    private readonly IUniqueKeyGenerator<ModifierKey> _uniqueKeyGenerator = uniqueKeyGenerator;

    /// <summary>
    /// The cloner and key generator give the core unique filters and a unique modifier key, so
    /// repeated runs don't share state.
    /// </summary>
    private IModifier CreateModifier(FilterSuggestion suggestion)
    {
        var core = suggestion.CreateUniqueCore(FilterDomain.Text, _uniqueCloner, _uniqueKeyGenerator);

        var modifier = ParagraphStyleModifier.Default
            .WithCore(core)
            .WithCore(core)
            .WithAlignment(ModableValue<HorizontalAlignment>.Manual(HorizontalAlignment.Center));

        return modifier;
    }

    public void Execute(ToggleTextAlignmentCenterCommand command, ICommandContext ctx)
    {
        // Asks for suggestions that cover both included and excluded filters, and uses only the
        // first one.
        var suggestion = _filterSuggestor
            .SuggestFilters(InclusionType.Include | InclusionType.Exclude)
            .FirstOrDefault();

        // Without any suggestion no modifier can be built, so the command silently does nothing.
        if (suggestion == null)
            return;

        // Delegates to another command, so adding and navigating stay in one place.
        ctx.Execute(new AddAndJumpToModifierCommand(CreateModifier(suggestion), command.PageObjectKey));
    }
}
