/*
 * Selects list items by nesting level. Level and Operation describe a comparison that the
 * constructor turns into a ListItemSelector, and Name renders the same pair as a label. Instances
 * never change, so WithLevel, WithOperation and WithFilterCore each build a new filter with a
 * fresh selector. The Serializer stores FilterCore, Level and Operation under keys 0 to 2.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class ListItemFilter : IFilter, IDataEquatable<IFilter>, ISyntaxFilter
{
    public ListItemFilter(FilterCore filterCore, int level = 0, LevelComparisonOperation operation = LevelComparisonOperation.LessThan)
    {
        FilterCore = filterCore;
        Level = level;
        Operation = operation;
        _selector = new ListItemSelector(level, operation);
    }

    /// <summary>
    /// Level 0 with GreaterThanOrEqual is the one combination that Name shows as plain "List
    /// items"; it differs from the constructor's LessThan default.
    /// </summary>
    public static ListItemFilter Default { get; } = new ListItemFilter(FilterCore.Default, 0, LevelComparisonOperation.GreaterThanOrEqual);

    public FilterCore FilterCore { get; }

    private ListItemSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.StructureUse;

    public FilterKind Kind => FilterKind.Data;

    public string Name
    {
        get
        {
            if (Level == 0 && Operation == LevelComparisonOperation.GreaterThanOrEqual)
            {
                return "List items";
            }

            // Level is stored from zero but shown from one, so Level 2 with Equal reads "List item
            // [Level 3]". An Operation outside the listed values gives the n/a label.
            return Operation switch
            {
                LevelComparisonOperation.LessThan => $"List item [Level <{Level + 1}]",
                LevelComparisonOperation.LessThanOrEqual => $"List item [Level <={Level + 1}]",
                LevelComparisonOperation.Equal => $"List item [Level {Level + 1}]",
                LevelComparisonOperation.GreaterThan => $"List item [Level >{Level + 1}]",
                LevelComparisonOperation.GreaterThanOrEqual => $"List item [Level >={Level + 1}]",
                _ => "List items (n/a)",
            };
        }
    }

    public LevelComparisonOperation Operation { get; }

    public int Level { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        // The constructor always sets the field, so this rebuild only runs for an instance whose
        // constructor did not run, such as one created with SkipConstructor set.
        return _selector ??= new ListItemSelector(Level, Operation);
    }

    public bool IsDataEqual(IFilter other)
    {
        return other is ListItemFilter listItemFilter && Equals(listItemFilter);
    }

    public bool Equals(ListItemFilter filter)
    {
        if (ReferenceEquals(this, filter))
        {
            return true;
        }

        if (filter is null)
        {
            return false;
        }

        // Level, Operation and FilterCore are compared, as in the other filters.
        return Level == filter.Level
               && Operation == filter.Operation
               && FilterCore.IsDataEqual(filter.FilterCore);
    }

    /// <summary>
    /// FilterCore is left out of the hash; filters that are equal under Equals share Level and
    /// Operation, so they still hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Level, Operation);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ListItemFilter(filterCore, Level, Operation);
    }

    public ListItemFilter WithLevel(int level)
    {
        return new ListItemFilter(FilterCore, level, Operation);
    }

    public ListItemFilter WithOperation(LevelComparisonOperation operation)
    {
        return new ListItemFilter(FilterCore, Level, operation);
    }

    public sealed class Serializer : CompositeSerializer<ListItemFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<int>(1, nameof(Level));
            RegisterMember<LevelComparisonOperation>(2, nameof(Operation));
        }
    }
}
