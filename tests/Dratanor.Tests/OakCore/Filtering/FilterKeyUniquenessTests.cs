/*
 * Builds a project whose table holds two fill rules that share one list-item filter core. It then
 * runs EnsureKeyUniquenessProcess over the whole project and checks that the two filters come back
 * with different keys.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Xunit;

namespace Dratanor.Tests.OakCore.Filtering;

/// <summary>
/// Loading a project makes every filter key unique (<see cref="EnsureKeyUniquenessProcess"/>):
/// a rule copied with its filters gets new filter keys.
/// </summary>
public sealed class FilterKeyUniquenessTests
{
    [Fact]
    public void Two_rules_whose_list_item_filters_share_a_key_get_distinct_filter_keys()
    {
        var shared = FilterCore.Create(FilterKey.CreateUnique());
        // Each call gives the rule its own modifier key but reuses the shared filter core, so both
        // filters start with one and the same key.
        IModifier Rule() => FillModifier.Default.WithModifierCore(
            ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Cells, [ListItemFilter.Default.WithFilterCore(shared)], []));
        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant).WithModifiers(Rule(), Rule());
        var project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), PageSettings.Empty, table));

        var resolved = new EnsureKeyUniquenessProcess(UniqueKeyGenerator.Create(PageObjectKey.CreateUnique)).Resolve(project);

        // Descends from the single page to its single table and takes the first-level rules, which
        // are the two rules built above.
        var rules = Assert.IsType<TableObject>(Assert.Single(Assert.Single(resolved.Document.Pages).Objects)).Modifiers.GetFirstLevel();
        var keys = rules.Select(r => Assert.IsType<ListItemFilter>(Assert.Single(r.ModifierCore.Include)).FilterCore.Key).ToArray();
        // Two distinct keys mean at least one filter received a new key. Which of the two changed
        // is not checked.
        Assert.Equal(2, keys.Distinct().Count());
    }
}
