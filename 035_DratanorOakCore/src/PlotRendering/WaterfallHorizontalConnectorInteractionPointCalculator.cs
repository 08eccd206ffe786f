/*
 * Turns the laid-out waterfall stacks into hit-test geometry for chart editing: connector anchor
 * points, glue slots, force-to-base toggles, rearrange slots and segment bounds. Each public
 * method reads only the inputs given to the constructor, walks _valueStacks in its stored order
 * and fills a fresh ImmutableArray builder, so the methods can be called in any order and repeated
 * with the same result. Most per-stack and per-stacklet helpers are static and receive the builder
 * and indices they need; only the helpers that look up stacks or the origin position use instance
 * state. Each point takes its x from a stacklet's left or right edge and its y from a stacklet
 * edge, a stack mark or the origin.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class WaterfallHorizontalConnectorInteractionPointCalculator : IWaterfallConnectorInteractionPointCalculator
{
    /// <summary>
    /// Y position of the value origin; the force-to-base span is drawn across a stacklet at this
    /// height.
    /// </summary>
    private readonly ClippedPosition _origoPosition;
    /// <summary>
    /// Laid-out stacks for every category; the only source of geometry and of stack and stacklet
    /// lookups in this class.
    /// </summary>
    private readonly WaterfallValueStackCollection<ValueYCoordinate> _valueStacks;
    /// <summary>
    /// Only read to find the highest category index, which limits where From connector points are
    /// created.
    /// </summary>
    private readonly WaterfallData _waterfallResult;

    public WaterfallHorizontalConnectorInteractionPointCalculator(WaterfallData waterfallResult,
        WaterfallValueStackCollection<ValueYCoordinate> valueStacks, ClippedPosition origoPosition)
    {
        _waterfallResult = waterfallResult;
        _valueStacks = valueStacks;
        _origoPosition = origoPosition;
    }

    /// <summary>
    /// Adds the stack-level base target at the height of stack.Base, with x from the first
    /// stacklet's left and right edges. It follows the same To/From rules as the per-stacklet
    /// points: for example, categoryIndex 0 with maxCategoryIndex 2 yields only the right-hand From
    /// point.
    /// </summary>
    private static void AddBaseTargetsToBuilder(ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueYCoordinate> stack, StackletInfo<ValueYCoordinate> firstStacklet,
        StructureDimensionKey categoryKey, int categoryIndex, int maxCategoryIndex)
    {
        var targetBase = new WaterfallAtStackBase(categoryKey);
        double baseY = stack.Base.Coordinate;

        // Left slot (To position) for categories after the first
        if (categoryIndex > 0)
        {
            double leftX = firstStacklet.Bounds.Left;
            var leftPoint = new Point(leftX, baseY);
            var toInteraction = new WaterfallConnectorInteractionPoint(targetBase, leftPoint,
                WaterfallConnectorInteractionSlot.To, categoryIndex);
            builder.Add(toInteraction);
        }

        // Right slot (From position) for categories before the last
        if (categoryIndex < maxCategoryIndex)
        {
            double rightX = firstStacklet.Bounds.Right;
            var rightPoint = new Point(rightX, baseY);
            var fromInteraction = new WaterfallConnectorInteractionPoint(targetBase, rightPoint,
                WaterfallConnectorInteractionSlot.From, categoryIndex);
            builder.Add(fromInteraction);
        }
    }

    /// <summary>
    /// Adds the stack-level bottom target, placed like the base target but at the negative stack's
    /// end mark height.
    /// </summary>
    private static void AddBottomTargetsToBuilder(ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueYCoordinate> stack, StackletInfo<ValueYCoordinate> firstStacklet,
        StructureDimensionKey categoryKey, int categoryIndex, int maxCategoryIndex)
    {
        var targetBottom = new WaterfallAtStackBottom(categoryKey);
        // Use NegativeStack.EndMark for bottom connections
        double bottomY = stack.NegativeStack.EndMark.Coordinate;

        // Left slot (To position) for categories after the first
        if (categoryIndex > 0)
        {
            double leftX = firstStacklet.Bounds.Left;
            var leftPoint = new Point(leftX, bottomY);
            var toInteraction = new WaterfallConnectorInteractionPoint(targetBottom, leftPoint,
                WaterfallConnectorInteractionSlot.To, categoryIndex);
            builder.Add(toInteraction);
        }

        // Right slot (From position) for categories before the last
        if (categoryIndex < maxCategoryIndex)
        {
            double rightX = firstStacklet.Bounds.Right;
            var rightPoint = new Point(rightX, bottomY);
            var fromInteraction = new WaterfallConnectorInteractionPoint(targetBottom, rightPoint,
                WaterfallConnectorInteractionSlot.From, categoryIndex);
            builder.Add(fromInteraction);
        }
    }

    /// <summary>
    /// Keeps the category's stacks whose bottom-most stacklet belongs to segmentKey's series and
    /// adds at most one action, built from the first of them. When called from
    /// CalculateAllForceToBaseActions, the stack that produced segmentKey always passes this
    /// filter, so the array handed to CalculateForceToBaseInteraction is not empty; that method
    /// calls First, which would throw on an empty array.
    /// </summary>
    private void AddForceToBaseActionsToBuilder(WaterfallSegmentKey segmentKey, ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var categoryStacks = GetStacksForCategory(segmentKey.CategoryKey)
            .Where(s => s.GetBottomMostStacklet()?.Stacklet.StackletData.SeriesKey == segmentKey.SeriesKey)
            .ToImmutableArray();
        var force = CalculateForceToBaseInteraction(categoryStacks);
        // Null when the first matching stack has no bottom-most stacklet; nothing is added then.
        if (force is null)
        {
            return;
        }

        builder.Add(force);
    }

    /// <summary>
    /// Adds the stack-level net target at the height of stack.Net, using the same x positions and
    /// To/From rules as the other stack-level targets.
    /// </summary>
    private static void AddNetTargetsToBuilder(ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueYCoordinate> stack, StackletInfo<ValueYCoordinate> firstStacklet,
        StructureDimensionKey categoryKey, int categoryIndex, int maxCategoryIndex)
    {
        var targetNet = new WaterfallAtStackNet(categoryKey);
        double netY = stack.Net.Coordinate;

        // Left slot (To position) for categories after the first
        if (categoryIndex > 0)
        {
            double leftX = firstStacklet.Bounds.Left;
            var leftPoint = new Point(leftX, netY);
            var toInteraction = new WaterfallConnectorInteractionPoint(targetNet, leftPoint,
                WaterfallConnectorInteractionSlot.To, categoryIndex);
            builder.Add(toInteraction);
        }

        // Right slot (From position) for categories before the last
        if (categoryIndex < maxCategoryIndex)
        {
            double rightX = firstStacklet.Bounds.Right;
            var rightPoint = new Point(rightX, netY);
            var fromInteraction = new WaterfallConnectorInteractionPoint(targetNet, rightPoint,
                WaterfallConnectorInteractionSlot.From, categoryIndex);
            builder.Add(fromInteraction);
        }
    }

    /// <summary>
    /// Adds connector anchors for one stack. Each stacklet gets a To point on its left edge unless
    /// its stack is in the first category (index 0), and a From point on its right edge unless its
    /// stack is in the last category (maxCategoryIndex). With categories 0..2, category 0 gets only
    /// From points, category 1 gets both and category 2 only To points; with a single category
    /// nothing is added.
    /// </summary>
    private static void AddPointsForRunStackToBuilder(WaterfallValueStack<ValueYCoordinate> stack,
        ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder, int maxCategoryIndex)
    {
        var categoryKey = stack.CategoryKey;
        int categoryIndex = stack.CategoryIndex;

        // Process Positive Stack 
        foreach (var stacklet in stack.PositiveStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var target = new WaterfallAtSegment(new WaterfallSegmentKey(categoryKey, seriesKey));
            // Positive stacklets anchor connectors at their top edge.
            double topY = stacklet.Bounds.Top;

            if (categoryIndex > 0)
            {
                double leftX = stacklet.Bounds.Left;
                var leftPoint = new Point(leftX, topY);
                var toInteraction = new WaterfallConnectorInteractionPoint(target, leftPoint,
                    WaterfallConnectorInteractionSlot.To, categoryIndex);
                builder.Add(toInteraction);
            }

            if (categoryIndex < maxCategoryIndex)
            {
                double rightX = stacklet.Bounds.Right;
                var rightPoint = new Point(rightX, topY);
                var fromInteraction = new WaterfallConnectorInteractionPoint(target, rightPoint,
                    WaterfallConnectorInteractionSlot.From, categoryIndex);
                builder.Add(fromInteraction);
            }
        }

        // Process Negative Stack
        foreach (var stacklet in stack.NegativeStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var target = new WaterfallAtSegment(new WaterfallSegmentKey(categoryKey, seriesKey));
            // Negative stacklets anchor at their bottom edge instead, mirroring the positive loop.
            double bottomY = stacklet.Bounds.Bottom;

            if (categoryIndex > 0)
            {
                double leftX = stacklet.Bounds.Left;
                var leftPoint = new Point(leftX, bottomY);
                var toInteraction = new WaterfallConnectorInteractionPoint(target, leftPoint,
                    WaterfallConnectorInteractionSlot.To, categoryIndex);
                builder.Add(toInteraction);
            }

            if (categoryIndex < maxCategoryIndex)
            {
                double rightX = stacklet.Bounds.Right;
                var rightPoint = new Point(rightX, bottomY);
                var fromInteraction = new WaterfallConnectorInteractionPoint(target, rightPoint,
                    WaterfallConnectorInteractionSlot.From, categoryIndex);
                builder.Add(fromInteraction);
            }
        }

        // Handle special case for EndMarks when stacklets exist
        var firstStacklet = stack.GetFirstStacklet();
        // The stack-level targets take their x from a stacklet, so a stack with no stacklets
        // contributes no points at all: both loops above are empty as well.
        if (firstStacklet is null)
        {
            return;
        }
        
        // Stack-level targets are appended after all per-stacklet points, in the order top,
        // bottom, net, base, each with its own To/From pair.
        AddTopTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddBottomTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddNetTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
        AddBaseTargetsToBuilder(builder, stack, firstStacklet, categoryKey, categoryIndex, maxCategoryIndex);
    }

    /// <summary>
    /// Mirror of the positive version for negative stacks: one Before slot on the top edge of
    /// stacklet 0, then an After slot on the bottom edge of each stacklet, in Stacklets order. An
    /// empty negative stack adds nothing.
    /// </summary>
    private static void AddRearrangeInteractionsForNegativeStackToBuilder(WaterfallSegmentKey currentSegment,
        WaterfallValueStack<ValueYCoordinate> stack, ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var stacklets = stack.NegativeStack.Stacklets;
        for (int i = 0; i < stacklets.Length; i++)
        {
            var stacklet = stacklets[i];
            var isCurrent = stacklet.Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var isFirstStacklet = i == 0;
            var segmentKey = new WaterfallSegmentKey(stack.CategoryKey, stacklet.Stacklet.StackletData.SeriesKey);

            if (isFirstStacklet)
            {
                var beforeAction = CreateNegativeStackBeforeSlotRearrangeAction(isCurrent, stacklet, segmentKey);
                builder.Add(beforeAction);
            }

            var afterAction =
                CreateNegativeStackAfterSlotRearrangeAction(i, isCurrent, stacklet, stacklets, currentSegment, segmentKey);
            builder.Add(afterAction);
        }
    }

    /// <summary>
    /// Builds rearrange slots for a positive stack: one Before slot across the bottom edge of
    /// stacklet 0, then one After slot across the top edge of each stacklet. With stacklets A, B, C
    /// and current series B, this gives Before A (candidate), After A (not a candidate, because B
    /// follows), After B (not a candidate, because it is current) and After C (candidate).
    /// </summary>
    private static void AddRearrangeInteractionsForPositiveStackToBuilder(WaterfallSegmentKey currentSegment,
        WaterfallValueStack<ValueYCoordinate> stack, ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var stacklets = stack.PositiveStack.Stacklets;
        for (int i = 0; i < stacklets.Length; i++)
        {
            var stacklet = stacklets[i];
            var isCurrent = stacklet.Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
            var isFirstStacklet = i == 0;
            var segmentKey = new WaterfallSegmentKey(stack.CategoryKey, stacklet.Stacklet.StackletData.SeriesKey);

            if (isFirstStacklet)
            {
                var beforeAction = CreatePositiveStackBeforeSlotRearrangeAction(isCurrent, stacklet, segmentKey);
                builder.Add(beforeAction);
            }

            var afterAction =
                CreatePositiveStackAfterSlotRearrangeAction(i, isCurrent, stacklet, stacklets, currentSegment, segmentKey);
            builder.Add(afterAction);
        }
    }

    /// <summary>
    /// Picks which side of the stack gets rearrange slots from the sign of the current segment's
    /// own data point, not from the stack's contents. A null or non-negative value such as 0 or 4.2
    /// uses the positive stacklets, and a negative value such as -3 uses the negative stacklets.
    /// </summary>
    private void AddRearrangeInteractionsForStackToBuilder(WaterfallSegmentKey currentSegmentKey,
        WaterfallValueStack<ValueYCoordinate> stack, ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var dataPoint =
            _valueStacks.GetStacklet(currentSegmentKey.CategoryKey, currentSegmentKey.SeriesKey).Stacklet.DataPoint.DataPoint;
        var isPositive = dataPoint is null || dataPoint >= 0;
        if (isPositive)
        {
            AddRearrangeInteractionsForPositiveStackToBuilder(currentSegmentKey, stack, builder);
            return;
        }

        AddRearrangeInteractionsForNegativeStackToBuilder(currentSegmentKey, stack, builder);
    }

    /// <summary>
    /// Adds one glue slot per positive stacklet, spanning its bottom edge from left to right;
    /// negative stacklets get no glue slot.
    /// </summary>
    private static void AddRunStackGravityToBuilder(WaterfallValueStack<ValueYCoordinate> stack,
        ImmutableArray<WaterfallGlueInteractionSlot>.Builder builder)
    {
        var categoryKey = stack.CategoryKey;

        // Add gravity slots for each positive stacklet in the stack
        foreach (var stacklet in stack.PositiveStack.Stacklets)
        {
            var seriesKey = stacklet.Stacklet.StackletData.SeriesKey;
            var segmentKey = new WaterfallSegmentKey(categoryKey, seriesKey);
            double bottomY = stacklet.Bounds.Bottom;

            var leftPoint = new Point(stacklet.Bounds.Left, bottomY);
            var rightPoint = new Point(stacklet.Bounds.Right, bottomY);
            bool isCurrentSegment = true;

            var gravitySlot = new WaterfallGlueInteractionSlot(segmentKey, leftPoint, rightPoint, isCurrentSegment);
            builder.Add(gravitySlot);
        }
    }

    /// <summary>
    /// Adds the stack-level top target at the positive stack's end mark height, at the first
    /// stacklet's left and right x, with the same To/From rules as the per-stacklet points.
    /// </summary>
    private static void AddTopTargetsToBuilder(ImmutableArray<WaterfallConnectorInteractionPoint>.Builder builder,
        WaterfallValueStack<ValueYCoordinate> stack, StackletInfo<ValueYCoordinate> firstStacklet,
        StructureDimensionKey categoryKey, int categoryIndex, int maxCategoryIndex)
    {
        var targetTop = new WaterfallAtStackTop(categoryKey);
        // Use PositiveStack.EndMark for top connections
        double topY = stack.PositiveStack.EndMark.Coordinate;

        // Left slot (To position) for categories after the first
        if (categoryIndex > 0)
        {
            double leftX = firstStacklet.Bounds.Left;
            var leftPoint = new Point(leftX, topY);
            var toInteraction = new WaterfallConnectorInteractionPoint(targetTop, leftPoint,
                WaterfallConnectorInteractionSlot.To, categoryIndex);
            builder.Add(toInteraction);
        }

        // Right slot (From position) for categories before the last
        if (categoryIndex < maxCategoryIndex)
        {
            double rightX = firstStacklet.Bounds.Right;
            var rightPoint = new Point(rightX, topY);
            var fromInteraction = new WaterfallConnectorInteractionPoint(targetTop, rightPoint,
                WaterfallConnectorInteractionSlot.From, categoryIndex);
            builder.Add(fromInteraction);
        }
    }

    /// <summary>
    /// Builds the force-to-base toggle for the first stack in categoryStacks. The toggle is a
    /// horizontal span at the origin's y, as wide as that stack's bottom-most stacklet, and keyed
    /// by that stacklet's segment. The flag it receives is the opposite of the stacklet's current
    /// HasForceToBase setting.
    /// </summary>
    private SetForceToBaseAction? CalculateForceToBaseInteraction(ImmutableArray<WaterfallValueStack<ValueYCoordinate>> categoryStacks)
    {
        var currentStack = categoryStacks.First();

        // Select the bottom stacklet in that category.
        // If no stacklet selected, return null.
        var bottomStacklet = currentStack.GetBottomMostStacklet();
        if (bottomStacklet is null)
        {
            return null;
        }

        double originY = _origoPosition.Position;
        var leftPoint = new Point(bottomStacklet.Bounds.Left, originY);
        var rightPoint = new Point(bottomStacklet.Bounds.Right, originY);
        return new SetForceToBaseAction(new WaterfallSegmentKey(currentStack.CategoryKey,
            bottomStacklet!.Stacklet.StackletData.SeriesKey), leftPoint, rightPoint,
            !bottomStacklet.Stacklet.StackletData.HasForceToBase, true);
    }

    private static void CalculateSplitStackInteraction(ImmutableArray<WaterfallValueStack<ValueYCoordinate>> categoryStacks,
        ImmutableArray<IStackletInteraction>.Builder builder)
    {
        var mostLeftStacklet = categoryStacks.Last().EnumerateFromMostNegative().Last();
        if (mostLeftStacklet is null)
        {
            return;
        }

        double splitY = mostLeftStacklet.Bounds.Top - 30;

        var splitLeft = new Point(mostLeftStacklet.Bounds.Left, splitY);
        var splitRight = new Point(mostLeftStacklet.Bounds.Right, splitY);

        var splitAction = new SplitStackAction(splitLeft, splitRight, IsAvailable: true);
        builder.Add(splitAction);

        var mostRightStacklet = categoryStacks.First().EnumerateFromMostNegative().First();
        if (mostRightStacklet is null)
        {
            return;
        }

        double splitY2 = mostRightStacklet.Bounds.Bottom + 35;
        var splitLeft2 = new Point(mostRightStacklet.Bounds.Left, splitY2);
        var splitRight2 = new Point(mostRightStacklet.Bounds.Right, splitY2);
        var splitAction2 = new SplitStackAction(splitLeft2, splitRight2, IsAvailable: true);
        builder.Add(splitAction2);
    }

    /// <summary>
    /// Builds the After slot on the bottom edge of a negative stacklet. It is a candidate only when
    /// neither this stacklet nor the next one (i + 1) is the current segment, so the two slots
    /// right around the current segment are marked as non-candidates. The length check stops the
    /// last stacklet from reading past the array.
    /// </summary>
    private static RearrangeAction CreateNegativeStackAfterSlotRearrangeAction(int i, bool isCurrent, StackletInfo<ValueYCoordinate> stacklet,
        ImmutableArray<StackletInfo<ValueYCoordinate>> stacklets, WaterfallSegmentKey currentSegment, WaterfallSegmentKey segmentKey)
    {
        var nextStackletBelongsToCurrentSegment =
            i + 1 < stacklets.Length && stacklets[i + 1].Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
        var isCandidateSegment = !isCurrent && !nextStackletBelongsToCurrentSegment;

        var afterLeftPoint =
            new Point(stacklet.Bounds.Left, stacklet.Bounds.Bottom);
        var afterRightPoint =
            new Point(stacklet.Bounds.Right, stacklet.Bounds.Bottom);
        var afterAction = new RearrangeAction(segmentKey, RearrangePosition.After, afterLeftPoint,
            afterRightPoint, isCandidateSegment);
        return afterAction;
    }

    /// <summary>
    /// Builds the Before slot on the top edge of the first negative stacklet; it is a candidate
    /// unless that stacklet is the current segment.
    /// </summary>
    private static RearrangeAction CreateNegativeStackBeforeSlotRearrangeAction(bool isCurrent,
        StackletInfo<ValueYCoordinate> stacklet, WaterfallSegmentKey segmentKey)
    {
        var isCandidateSegment = !isCurrent;
        
        var beforeLeftPoint = new Point(stacklet.Bounds.Left, stacklet.Bounds.Top);
        var beforeRightPoint =
            new Point(stacklet.Bounds.Right, stacklet.Bounds.Top);
        var beforeAction = new RearrangeAction(segmentKey, RearrangePosition.Before, beforeLeftPoint,
            beforeRightPoint, isCandidateSegment);
        return beforeAction;
    }

    /// <summary>
    /// Builds the After slot on the top edge of a positive stacklet, using the same candidate rule
    /// as the negative version.
    /// </summary>
    private static RearrangeAction CreatePositiveStackAfterSlotRearrangeAction(int i, bool isCurrent, StackletInfo<ValueYCoordinate> stacklet,
        ImmutableArray<StackletInfo<ValueYCoordinate>> stacklets, WaterfallSegmentKey currentSegment, WaterfallSegmentKey segmentKey)
    {
        var nextStackletBelongsToCurrentSegment =
            i + 1 < stacklets.Length && stacklets[i + 1].Stacklet.StackletData.SeriesKey == currentSegment.SeriesKey;
        var isCandidateSegment = !isCurrent && !nextStackletBelongsToCurrentSegment;

        var afterLeftPoint =
            new Point(stacklet.Bounds.Left, stacklet.Bounds.Top);
        var afterRightPoint =
            new Point(stacklet.Bounds.Right, stacklet.Bounds.Top);
        var afterAction = new RearrangeAction(segmentKey, RearrangePosition.After, afterLeftPoint,
            afterRightPoint, isCandidateSegment);
        return afterAction;
    }

    /// <summary>
    /// Builds the Before slot on the bottom edge of the first positive stacklet; it is a candidate
    /// unless that stacklet is the current segment.
    /// </summary>
    private static RearrangeAction CreatePositiveStackBeforeSlotRearrangeAction(bool isCurrent,
        StackletInfo<ValueYCoordinate> stacklet, WaterfallSegmentKey segmentKey)
    {
        var isCandidateSegment = !isCurrent;
        
        var beforeLeftPoint = new Point(stacklet.Bounds.Left, stacklet.Bounds.Bottom);
        var beforeRightPoint =
            new Point(stacklet.Bounds.Right, stacklet.Bounds.Bottom);
        var beforeAction = new RearrangeAction(segmentKey, RearrangePosition.Before, beforeLeftPoint,
            beforeRightPoint, isCandidateSegment);
        return beforeAction;
    }

    /// <summary>
    /// Lazily yields the stacks of one category in _valueStacks order; callers materialize the
    /// result with ToImmutableArray before using it.
    /// </summary>
    private IEnumerable<WaterfallValueStack<ValueYCoordinate>> GetStacksForCategory(StructureDimensionKey categoryKey)
    {
        foreach (var stack in _valueStacks.Stacks)
        {
            if (stack.CategoryKey == categoryKey)
            {
                yield return stack;
            }
        }
    }

    /// <summary>
    /// Collects connector anchor points for every stack, in stored stack order. Enumerable.Max
    /// throws on an empty sequence, so _waterfallResult must contain at least one category.
    /// </summary>
    public ImmutableArray<WaterfallConnectorInteractionPoint> CalculateAllConnectorInteractions()
    {
        var builder =
            ImmutableArray.CreateBuilder<WaterfallConnectorInteractionPoint>();

        // Calculate the maximum category index for positioning constraints
        int maxCategoryIndex = _waterfallResult.Categories.Max(x => x.CategoryIndex);

        foreach (var stack in _valueStacks.Stacks)
        {
            AddPointsForRunStackToBuilder(stack, builder, maxCategoryIndex);
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Returns at most one force-to-base action per stack, in stack order.
    /// </summary>
    public ImmutableArray<IStackletInteraction> CalculateAllForceToBaseActions()
    {
        var builder = ImmutableArray.CreateBuilder<IStackletInteraction>();

        // This adds one action per stack that has a bottom stacklet. Each stack is looked up by
        // the segment of its own bottom stacklet.
        foreach (var stack in _valueStacks.Stacks)
        {
            var bottomStacklet = stack.GetBottomMostStacklet();
            if (bottomStacklet is not null)
            {
                var segmentKey = new WaterfallSegmentKey(stack.CategoryKey, bottomStacklet.Stacklet.StackletData.SeriesKey);
                AddForceToBaseActionsToBuilder(segmentKey, builder);
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Collects glue slots for every stack, in stored order; only positive stacklets contribute.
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
    /// Builds rearrange slots for moving segmentKey within its category. Every stack of that
    /// category contributes slots on the side chosen by the sign of segmentKey's own value, and a
    /// category with no stacks yields an empty array.
    /// </summary>
    public ImmutableArray<IStackletInteraction> CalculateAllStackletInteractions(WaterfallSegmentKey segmentKey)
    {
        var builder =
            ImmutableArray.CreateBuilder<IStackletInteraction>();

        var categoryStacks = GetStacksForCategory(segmentKey.CategoryKey).ToImmutableArray();

        foreach (var stack in categoryStacks)
        {
            AddRearrangeInteractionsForStackToBuilder(segmentKey, stack, builder);
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Returns the bounds of the stacklet laid out for segmentKey, read directly from _valueStacks.
    /// </summary>
    public Rectangle CalculateSegmentBounds(WaterfallSegmentKey segmentKey) =>
        _valueStacks.GetStacklet(segmentKey.CategoryKey, segmentKey.SeriesKey).Bounds;
}
