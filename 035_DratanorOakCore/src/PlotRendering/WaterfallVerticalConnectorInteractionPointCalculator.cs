/*
 * Builds the interaction geometry for a waterfall chart whose values run along x
 * (ValueXCoordinate) while each stacklet covers a range of y. It reads stacks and stacklet bounds
 * from the stack collection, and the category count from the waterfall data. Each public Calculate
 * method walks the stacks and fills an immutable array builder through the private helpers. The
 * produced items are connector points, force-to-base toggles, glue slots, rearrange actions and
 * segment bounds. All three fields are readonly, so the methods can be called in any order and
 * repeatedly.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class WaterfallVerticalConnectorInteractionPointCalculator : IWaterfallConnectorInteractionPointCalculator
{
    /// <summary>
    /// The clipped position of the value origin; only its Position is used, as the x of
    /// force-to-base action lines.
    /// </summary>
    private readonly ClippedPosition _origoPosition;
    /// <summary>
    /// Source of every stack and of the stacklet lookup by category and series key.
    /// </summary>
    private readonly WaterfallValueStackCollection<ValueXCoordinate> _valueStacks;
    /// <summary>
    /// Used only to find the highest category index, which decides whether a From slot is produced.
    /// </summary>
    private readonly WaterfallData _waterfallData;

    public WaterfallVerticalConnectorInteractionPointCalculator(
        WaterfallData waterfallData,
        WaterfallValueStackCollection<ValueXCoordinate> valueStacks,
        ClippedPosition origoPosition)
    {
        _waterfallData = waterfallData;
        _valueStacks = valueStacks;
        _origoPosition = origoPosition;
    }

    /// <summary>
    /// Shared by the four stack-level target helpers. A To point sits at the first stacklet's top
    /// edge unless the category is the first one (index 0). A From point sits at its bottom edge
    /// unless the category has the highest index. With indexes 0 to 3, category 0 gets only From, 3
    /// gets only To, and 1 and 2 get both. Here x is the stack's base coordinate.
    /// </summary>
    private static void AddBaseTargetsToBuilder(
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueXCoordinate> stack,
        StackletInfo<ValueXCoordinate> firstStacklet,
        StructureDimensionKey categoryKey,
        int categoryIndex,
        int maxCategoryIndex)
    {
        var targetAtStackBase = new WaterfallAtStackBase(categoryKey);
        var x = stack.Base.Coordinate;

        if (categoryIndex > 0)
        {
            var y = firstStacklet.Bounds.Top;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackBase, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

            builder.Add(interaction);
        }

        if (categoryIndex < maxCategoryIndex)
        {
            var y = firstStacklet.Bounds.Bottom;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackBase, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

            builder.Add(interaction);
        }
    }

    private static void AddBottomTargetsToBuilder(
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueXCoordinate> stack,
        StackletInfo<ValueXCoordinate> firstStacklet,
        StructureDimensionKey categoryKey,
        int categoryIndex,
        int maxCategoryIndex)
    {
        var targetAtStackBottom = new WaterfallAtStackBottom(categoryKey);
        // The bottom target lies at the end mark of the negative stack.
        var x = stack.NegativeStack.EndMark.Coordinate;

        if (categoryIndex > 0)
        {
            var y = firstStacklet.Bounds.Top;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackBottom, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

            builder.Add(interaction);
        }

        if (categoryIndex < maxCategoryIndex)
        {
            var y = firstStacklet.Bounds.Bottom;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackBottom, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

            builder.Add(interaction);
        }
    }

    /// <summary>
    /// Keeps only the category's stacks whose bottom-most stacklet belongs to the segment's series.
    /// The caller builds the key from a stack's own bottom stacklet, so that stack is expected to
    /// pass this filter. The helper below needs at least one stack to remain.
    /// </summary>
    private void AddForceToBaseActionsToBuilder(
        WaterfallSegmentKey segmentKey,
        ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var categoryStacks = GetStacksForCategory(segmentKey.CategoryKey)
            .Where(s => s.GetBottomMostStacklet()?.Stacklet.StackletData.SeriesKey == segmentKey.SeriesKey)
            .ToImmutableArray();
        AddForceToBaseInteractionToBuilder(categoryStacks, builder);
    }

    /// <summary>
    /// Only the first of the given stacks is used. First throws if no stack is given.
    /// </summary>
    private void AddForceToBaseInteractionToBuilder(
            ImmutableArray<WaterfallValueStack<ValueXCoordinate>> categoryStacks,
            ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var firstStack = categoryStacks.First();
        var currentStack = firstStack.GetBottomMostStacklet();
        if (currentStack == null)
            return;

        // The action line is drawn at the value origin's x and spans the y range of the
        // bottom-most stacklet.
        var x = _origoPosition.Position;
        var interactionTopPoint = new Point(x, currentStack.Bounds.Top);
        var interactionBottomPoint = new Point(x, currentStack.Bounds.Bottom);

        // The flag offered is the opposite of the stacklet's current HasForceToBase, so applying
        // the action toggles it.
        var forceToBaseAction = new SetForceToBaseAction(
                     new WaterfallSegmentKey(firstStack.CategoryKey, currentStack.Stacklet.StackletData.SeriesKey),
                     interactionTopPoint,
                     interactionBottomPoint,
                     !currentStack.Stacklet.StackletData.HasForceToBase,
                     true);

        builder.Add(forceToBaseAction);
    }

    private static void AddNetTargetsToBuilder(
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueXCoordinate> stack,
        StackletInfo<ValueXCoordinate> firstStacklet,
        StructureDimensionKey categoryKey,
        int categoryIndex,
        int maxCategoryIndex)
    {
        var targetAtStackNet = new WaterfallAtStackNet(categoryKey);
        // The net target lies at the stack's Net coordinate.
        var x = stack.Net.Coordinate;

        if (categoryIndex > 0)
        {
            var y = firstStacklet.Bounds.Top;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackNet, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

            builder.Add(interaction);
        }

        if (categoryIndex < maxCategoryIndex)
        {
            var y = firstStacklet.Bounds.Bottom;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackNet, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

            builder.Add(interaction);
        }
    }

    /// <summary>
    /// Builds one To/From pair per stacklet, following the same first/last category rule as the
    /// stack-level helpers. Stacklets on the positive side place their point on the right edge, and
    /// negative ones on the left edge. A stack with no first stacklet gets segment points only,
    /// with no top, bottom, net or base targets.
    /// </summary>
    private static void AddPointsForRunStackToBuilder(
        WaterfallValueStack<ValueXCoordinate> stack,
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        int maxCategoryIndex)
    {
        var categoryKey = stack.CategoryKey;
        var categoryIndex = stack.CategoryIndex;

        foreach (var stacklet in stack.PositiveStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var targetAtSegment = new WaterfallAtSegment(new WaterfallSegmentKey(categoryKey, seriesKey));
            var x = stacklet.Bounds.Right;

            if (categoryIndex > 0)
            {
                var y = stacklet.Bounds.Top;
                var point = new Point(x, y);
                var interaction = new WaterfallConnectorInteractionPoint(targetAtSegment, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

                builder.Add(interaction);
            }

            if (categoryIndex < maxCategoryIndex)
            {
                var y = stacklet.Bounds.Bottom;
                var point = new Point(x, y);
                var interaction = new WaterfallConnectorInteractionPoint(targetAtSegment, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

                builder.Add(interaction);
            }
        }

        foreach (var stacklet in stack.NegativeStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var targetAtSegment = new WaterfallAtSegment(new WaterfallSegmentKey(categoryKey, seriesKey));
            var x = stacklet.Bounds.Left;

            if (categoryIndex > 0)
            {
                var y = stacklet.Bounds.Top;
                var point = new Point(x, y);
                var interaction = new WaterfallConnectorInteractionPoint(targetAtSegment, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

                builder.Add(interaction);
            }

            if (categoryIndex < maxCategoryIndex)
            {
                var y = stacklet.Bounds.Bottom;
                var point = new Point(x, y);
                var interaction = new WaterfallConnectorInteractionPoint(targetAtSegment, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

                builder.Add(interaction);
            }
        }

        // Stack-level targets take their y range from this stacklet, so all four share the same
        // top and bottom.
        var firstStacklet = stack.GetFirstStacklet();
        if (firstStacklet == null)
            return;

        AddTopTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddBottomTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddNetTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddBaseTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
    }

    /// <summary>
    /// Mirrors the positive-stack version with the edges swapped. The first stacklet gets a Before
    /// action on its right edge, and every stacklet gets an After action on its left edge.
    /// </summary>
    private static void AddRearrangeInteractionsForNegativeStackToBuilder(
            WaterfallSegmentKey currentSegment,
            WaterfallValueStack<ValueXCoordinate> stack,
            ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var stacklets = stack.NegativeStack.Stacklets;

        for (var i = 0; i < stacklets.Length; i++)
        {
            var stacklet = stacklets[i];
            var isCurrentStacklet = stacklet.Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var isFirstStacklet = i == 0;
            var segmentKey = new WaterfallSegmentKey(stack.CategoryKey, stacklet.Stacklet.StackletData.SeriesKey);

            if (isFirstStacklet)
            {
                // The end mark is hidden when the first stacklet is the segment being moved.
                var revealEndMark = !isCurrentStacklet;
                var topPoint = new Point(stacklet.Bounds.Right, stacklet.Bounds.Top);
                var bottomPoint = new Point(stacklet.Bounds.Right, stacklet.Bounds.Bottom);
                var rearrangeAction = new RearrangeAction(segmentKey, RearrangePosition.Before, topPoint, bottomPoint, revealEndMark);

                builder.Add(rearrangeAction);
            }

            // True only when a following stacklet exists and belongs to the current segment's
            // series. Example with series A, B, C and current B: for A it is true, so A's After
            // action hides the start mark. B is current, so it hides the mark too. C has no next
            // stacklet, so only C's After action reveals the start mark.
            var isNextStackDifferentSeriesKey = i + 1 < stacklets.Length && stacklets[i + 1].Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var revealStartMark = !isCurrentStacklet && !isNextStackDifferentSeriesKey;

            var topEdge = new Point(stacklet.Bounds.Left, stacklet.Bounds.Top);
            var bottomEdge = new Point(stacklet.Bounds.Left, stacklet.Bounds.Bottom);
            var rearrangeEndAction = new RearrangeAction(segmentKey, RearrangePosition.After, topEdge, bottomEdge, revealStartMark);

            builder.Add(rearrangeEndAction);
        }
    }

    /// <summary>
    /// Yields one Before action on the left edge of the first positive stacklet, plus one After
    /// action on the right edge of each positive stacklet. Together these give every drop position
    /// around the moved segment.
    /// </summary>
    private static void AddRearrangeInteractionsForPositiveStackToBuilder(
            WaterfallSegmentKey currentSegment,
            WaterfallValueStack<ValueXCoordinate> stack,
            ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var stacklets = stack.PositiveStack.Stacklets;

        for (var i = 0; i < stacklets.Length; i++)
        {
            var stacklet = stacklets[i];
            var isCurrentStacklet = stacklet.Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var isFirstStacklet = i == 0;
            var segmentKey = new WaterfallSegmentKey(stack.CategoryKey, stacklet.Stacklet.StackletData.SeriesKey);

            if (isFirstStacklet)
            {
                // The end mark is hidden when the first stacklet is the segment being moved.
                var revealEndMark = !isCurrentStacklet;
                var topPoint = new Point(stacklet.Bounds.Left, stacklet.Bounds.Top);
                var botPoint = new Point(stacklet.Bounds.Left, stacklet.Bounds.Bottom);
                var rearrangeAction = new RearrangeAction(segmentKey, RearrangePosition.Before, topPoint, botPoint, revealEndMark);

                builder.Add(rearrangeAction);
            }

            // Same rule as the negative stack: a start mark is revealed only when neither this
            // stacklet nor the next one is the current segment.
            var isNextStackDifferentSeriesKey = i + 1 < stacklets.Length && stacklets[i + 1].Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var revealStartMark = !isCurrentStacklet && !isNextStackDifferentSeriesKey;

            var topEdge = new Point(stacklet.Bounds.Right, stacklet.Bounds.Top);
            var bottomEdge = new Point(stacklet.Bounds.Right, stacklet.Bounds.Bottom);
            var rearrangeEndAction = new RearrangeAction(segmentKey, RearrangePosition.After, topEdge, bottomEdge, revealStartMark);

            builder.Add(rearrangeEndAction);
        }
    }

    /// <summary>
    /// The side is chosen from the moved segment's own value, not from the stack being processed. A
    /// null or non-negative value uses the positive stacklets of every stack, and a negative value
    /// uses the negative ones.
    /// </summary>
    private void AddRearrangeInteractionsForStackToBuilder(
        WaterfallSegmentKey currentSegmentKey,
        WaterfallValueStack<ValueXCoordinate> stack,
        ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var stackletInfo = _valueStacks.GetStacklet(currentSegmentKey.CategoryKey, currentSegmentKey.SeriesKey);
        var value = stackletInfo.Stacklet.DataPoint.DataPoint;
        if (value is null || value >= 0)
        {
            AddRearrangeInteractionsForPositiveStackToBuilder(currentSegmentKey, stack, builder);
        }
        else
        {
            AddRearrangeInteractionsForNegativeStackToBuilder(currentSegmentKey, stack, builder);
        }
    }

    /// <summary>
    /// Only positive stacklets get glue slots, each along its left edge with the start mark
    /// revealed. Negative stacklets get none.
    /// </summary>
    private static void AddRunStackGravityToBuilder(
        WaterfallValueStack<ValueXCoordinate> stack,
        ImmutableArray<WaterfallGlueInteractionSlot>.Builder builder)
    {
        var categoryKey = stack.CategoryKey;

        foreach (var stacklet in stack.PositiveStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var x = stacklet.Bounds.Left;
            var yStart = stacklet.Bounds.Top;
            var yEnd = stacklet.Bounds.Bottom;
            var currentSegment = new WaterfallSegmentKey(categoryKey, seriesKey);
            var topPoint = new Point(x, yStart);
            var bottomPoint = new Point(x, yEnd);
            var revealStartMark = true;

            var interaction = new WaterfallGlueInteractionSlot(currentSegment, topPoint, bottomPoint, revealStartMark);

            builder.Add(interaction);
        }
    }

    /// <summary>
    /// Expects a non-empty array, since Last and First throw on an empty sequence. The right split
    /// line sits 30 units beyond the right edge of the last stack's final stacklet, counting from
    /// the most negative. The left line sits 35 units before the left edge of the first stack's
    /// first stacklet. A null right stacklet ends the method before either action is added.
    /// </summary>
    private static void AddSplitStackInteractionToBuilder(
        ImmutableArray<WaterfallValueStack<ValueXCoordinate>> categoryStacks,
        ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var rightStack = categoryStacks.Last().EnumerateFromMostNegative().Last();
        if (rightStack == null)
            return;

        var x = rightStack.Bounds.Right + 30;
        var topPoint = new Point(x, rightStack.Bounds.Top);
        var bottomPoint = new Point(x, rightStack.Bounds.Bottom);
        var splitStackAction = new SplitStackAction(topPoint, bottomPoint, IsAvailable: true);

        builder.Add(splitStackAction);

        var leftStack = categoryStacks.First().EnumerateFromMostNegative().First();
        if (leftStack == null)
            return;

        var x2 = leftStack.Bounds.Left - 35;
        var topPoint2 = new Point(x2, leftStack.Bounds.Top);
        var bottomPoint2 = new Point(x2, leftStack.Bounds.Bottom);
        var splitStackAction2 = new SplitStackAction(topPoint2, bottomPoint2, IsAvailable: true);

        builder.Add(splitStackAction2);
    }

    private static void AddTopTargetsToBuilder(
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueXCoordinate> stack,
        StackletInfo<ValueXCoordinate> firstStacklet,
        StructureDimensionKey categoryKey,
        int categoryIndex,
        int maxCategoryIndex)
    {
        var targetAtStackTop = new WaterfallAtStackTop(categoryKey);
        // The top target lies at the end mark of the positive stack.
        var x = stack.PositiveStack.EndMark.Coordinate;

        if (categoryIndex > 0)
        {
            var y = firstStacklet.Bounds.Top;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackTop, point, WaterfallConnectorInteractionSlot.To, categoryIndex);

            builder.Add(interaction);
        }

        if (categoryIndex < maxCategoryIndex)
        {
            var y = firstStacklet.Bounds.Bottom;
            var point = new Point(x, y);
            var interaction = new WaterfallConnectorInteractionPoint(targetAtStackTop, point, WaterfallConnectorInteractionSlot.From, categoryIndex);

            builder.Add(interaction);
        }
    }

    /// <summary>
    /// Lazily yields the stacks of one category in the collection's order. Each call re-enumerates
    /// all stacks.
    /// </summary>
    private IEnumerable<WaterfallValueStack<ValueXCoordinate>> GetStacksForCategory(StructureDimensionKey categoryKey)
    {
        foreach (var stack in _valueStacks.Stacks)
        {
            if (stack.CategoryKey == categoryKey)
            {
                yield return stack;
            }
        }
    }

    public ImmutableArray<WaterfallConnectorInteractionPoint> CalculateAllConnectorInteractions()
    {
        var builder = ImmutableArray.CreateBuilder<WaterfallConnectorInteractionPoint>();
        // Taken from the waterfall data rather than the stacks. Max throws when there are no
        // categories.
        var maxCategoryIndex = _waterfallData.Categories.Max(x => x.CategoryIndex);

        foreach (var stack in _valueStacks.Stacks)
        {
            AddPointsForRunStackToBuilder(stack, builder, maxCategoryIndex);
        }

        return builder.ToImmutable();
    }

    public ImmutableArray<IStackletInteraction> CalculateAllForceToBaseActions()
    {
        var builder = ImmutableArray.CreateBuilder<IStackletInteraction>();

        // Each stack with a bottom stacklet adds one action, looked up by the segment of its own
        // bottom stacklet.
        foreach (var categoryStacks in _valueStacks.Stacks)
        {
            var bottomStack = categoryStacks.GetBottomMostStacklet();
            if (bottomStack != null)
            {
                var segmentKey = new WaterfallSegmentKey(categoryStacks.CategoryKey, bottomStack.Stacklet.StackletData.SeriesKey);
                // The helper filters the whole category again, so the action it adds describes the
                // first matching stack in that category.
                AddForceToBaseActionsToBuilder(segmentKey, builder);
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Collects the glue slots of every stack's positive stacklets in collection order.
    /// </summary>
    public ImmutableArray<WaterfallGlueInteractionSlot> CalculateAllGravityPoints()
    {
        var builder = ImmutableArray.CreateBuilder<WaterfallGlueInteractionSlot>();

        foreach (var stack in _valueStacks.Stacks)
        {
            AddRunStackGravityToBuilder(stack, builder);
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Every stack of the segment's category contributes rearrange actions. The positive or
    /// negative side is chosen once per stack, by the sign of the segment's value.
    /// </summary>
    public ImmutableArray<IStackletInteraction> CalculateAllStackletInteractions(WaterfallSegmentKey segmentKey)
    {
        var builder = ImmutableArray.CreateBuilder<IStackletInteraction>();
        var categoryStacks = GetStacksForCategory(segmentKey.CategoryKey).ToImmutableArray();

        foreach (var stack in categoryStacks)
        {
            AddRearrangeInteractionsForStackToBuilder(segmentKey, stack, builder);
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Returns the bounds of the stacklet that the collection resolves for the segment's category
    /// and series.
    /// </summary>
    public Rectangle CalculateSegmentBounds(WaterfallSegmentKey segmentKey)
    {
        return _valueStacks.GetStacklet(segmentKey.CategoryKey, segmentKey.SeriesKey).Bounds;
    }
}
