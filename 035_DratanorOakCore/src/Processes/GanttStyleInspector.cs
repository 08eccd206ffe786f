/*
 * Resolves formatting styles for Gantt chart parts (activity rows, process bars, milestones and
 * swimlane separators) from a page object's resolved syntax package, both to list the styles in
 * use and to preview the style a newly added part should take. Public methods fetch the Gantt
 * object result and the syntax package through the injected result inspector, and return null or
 * an empty array when either is missing. Most preview methods order activities by closeness to a
 * target, build one selector per activity and keep the first that yields a style. When one
 * selector matches several nodes, styles are grouped by equality and the most common group wins,
 * with ties broken by date overlap and then by distance in days.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes;

public sealed class GanttStyleInspector : IGanttStyleInspector
{
    /// <summary>
    /// Every public method queries this per call, for either a syntax package or a Gantt object
    /// result; nothing is cached between calls.
    /// </summary>
    private readonly IResultInspector _resultInspector;

    public GanttStyleInspector(
        IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Returns true only when the node carries a GanttProcessAnnotation and start lies within its
    /// Start and End, both ends inclusive: a bar from the 3rd to the 10th contains the 10th but not
    /// the 11th.
    /// </summary>
    private bool ContainsStart(
        (GanttProcessStyle, ISyntaxNodePath) nodeStyle,
        DateTime start)
    {
        if (nodeStyle.Item2.Current.Annotation is not GanttProcessAnnotation annotation)
        {
            return false;
        }

        if (start < annotation.Start ||
            start > annotation.End)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fill is resolved on the node itself, but font size comes from the first
    /// TextFlowSyntaxAnnotation descendant when there is one, and from the node only when it has
    /// none.
    /// </summary>
    private GanttActivityStyle GetActivityStyle(
        ISyntaxPackageResult package,
        ISyntaxNodePath nodePath)
    {
        // The container holding the fill and the package's ambient context are both handed to
        // ExtractColorPointer along with the resolved property.
        var fillContainer = package.ResolveContainer<Color, FillProperty>(nodePath);
        var fill = package.ResolveProperty<Color, FillProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(fillContainer, package.AmbientContext);

        var descendentTextflow = nodePath.GetDescendents<TextFlowSyntaxAnnotation>().IsEmpty()
            ? package.ResolveValue<double, FontSizeProperty>(nodePath)
            : package.ResolveValue<double, FontSizeProperty>(nodePath.GetDescendents<TextFlowSyntaxAnnotation>().First());

        return new GanttActivityStyle(
            fill,
            descendentTextflow);
    }

    /// <summary>
    /// Pairs each node matched by the selector with its process style, keeping FindBySelector's
    /// order so callers can still read the node's annotation.
    /// </summary>
    private ImmutableArray<(GanttProcessStyle, ISyntaxNodePath)> GetAllBarStylesFromSelector(
        ISyntaxPackageResult package,
        AllSelector selector)
    {
        return package.FindBySelector(selector).Select(x => (GetProcessStyle(package, x), x)).ToImmutableArray();
    }

    private ImmutableArray<(GanttProcessStyle, ISyntaxNodePath)> GetAllProcessStylesFromSelector(
        ISyntaxPackageResult package,
        ISyntaxNodeSelector selector)
    {
        return package.FindBySelector(selector).Select(x => (GetProcessStyle(package, x), x)).ToImmutableArray();
    }

    /// <summary>
    /// A milestone style is only a fill color plus the marker kind; no border or line is resolved.
    /// </summary>
    private GanttMilestoneStyle GetMilestoneStyle(
        ISyntaxPackageResult package,
        ISyntaxNodePath nodePath)
    {
        var fillContainer = package.ResolveContainer<Color, FillProperty>(nodePath);
        var fill = package.ResolveProperty<Color, FillProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(fillContainer, package.AmbientContext);

        var markerKind = package.ResolveValue<MarkerKind, MarkerKindProperty>(nodePath);

        return new GanttMilestoneStyle(
            fill,
            markerKind);
    }

    /// <summary>
    /// Shared by bars and processes. Grouping, Except and Distinct elsewhere compare these fill,
    /// border and line values through GanttProcessStyle's own equality.
    /// </summary>
    private GanttProcessStyle GetProcessStyle(
        ISyntaxPackageResult package,
        ISyntaxNodePath nodePath)
    {
        var fillContainer = package.ResolveContainer<Color, FillProperty>(nodePath);
        var fill = package.ResolveProperty<Color, FillProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(fillContainer, package.AmbientContext);

        var borderContainer = package.ResolveContainer<Color, BorderColorProperty>(nodePath);
        var border = package.ResolveProperty<Color, BorderColorProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(borderContainer, package.AmbientContext);

        var line = package.ResolveValue<Line, LineProperty>(nodePath);

        return new GanttProcessStyle(
            fill,
            border,
            line);
    }

    /// <summary>
    /// Takes the first matched node's style with no ranking; yields null when nothing matches or
    /// the package for the key is missing.
    /// </summary>
    private GanttActivityStyle ResolveActivityStyleForSelector(
        PageObjectKey pageObjectKey,
        ISyntaxNodeSelector selector)
    {
        return GetAllActivityStylesFromSelector(pageObjectKey, selector).Select(o => o.Item1).FirstOrDefault();
    }

    private GanttProcessStyle ResolveBarStyleForSelector(
        ISyntaxPackageResult package,
        AllSelector selector,
        DateTime start)
    {
        // Ranking example with start on Jan 3: style A matches Jan 1–5 and Feb 1–3, style B
        // matches Jan 1–20 and Mar 1–2. Both counts are 2; A's longest bar containing Jan 3 is 4
        // days, B's is 19, so B wins. If neither contained the start, both would score 0 and the
        // closest bar would decide.
        return GetAllBarStylesFromSelector(package, selector)
            .GroupBy(x => x.Item1) // Group by style
            .OrderByDescending(s => s.Count()) // Order by count
            .ThenByDescending(s => s.Max(x => ContainsStart(x, start) ? ResolveLength(x) : 0))
            .ThenBy(s => s.Min(x => ResolveDistance(x, start)))
            .Select(s => s.Key).FirstOrDefault();
    }

    /// <summary>
    /// Days between the milestone's date and dateTime, ignoring direction; nodes without a
    /// milestone annotation score double.MaxValue so they sort last in ascending order.
    /// </summary>
    private double ResolveDistance(
        (GanttMilestoneStyle, ISyntaxNodePath) nodeStyle,
        DateTime dateTime)
    {
        if (nodeStyle.Item2.Current.Annotation is not GanttMilestoneAnnotation annotation)
        {
            return double.MaxValue;
        }

        // Example: milestone on Mar 10 and dateTime Mar 7 gives 3 days.
        return Math.Abs((annotation.DateTime - dateTime).TotalDays);
    }

    /// <summary>
    /// Distance in days from start to a process bar; nodes without a process annotation score
    /// double.MaxValue.
    /// </summary>
    private double ResolveDistance(
         (GanttProcessStyle, ISyntaxNodePath) nodeStyle,
         DateTime start)
    {
        if (nodeStyle.Item2.Current.Annotation is not GanttProcessAnnotation annotation)
        {
            return double.MaxValue;
        }

        // Bar Jan 10–15 with start Jan 4 measures to the bar's start: 6 days. When the bar starts
        // before start, it measures to the bar's end instead, so bar Jan 1–10 with start Jan 4
        // gives |Jan 4 − Jan 10| = 6, even though start lies inside it.
        return Math.Abs((annotation.Start >= start
            ? (annotation.Start - start).TotalDays
            : (start - annotation.End).TotalDays));
    }

    /// <summary>
    /// Reads the line pattern, border color and border thickness on the separator node itself.
    /// </summary>
    private static GanttSwimlaneSeparatorStyle? ResolveGanttSwimlaneSeparatorStyle(
        ISyntaxPackageResult package,
        ISyntaxNodePath nodePath)
    {
        var line = package.ResolveValue<Line, LineProperty>(nodePath);
        var borderContainer = package.ResolveContainer<Color, BorderColorProperty>(nodePath);
        var border = package.ResolveProperty<Color, BorderColorProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(borderContainer, package.AmbientContext);
        var borderThickness = package.ResolveValue<double, BorderThicknessProperty>(nodePath);

        return new GanttSwimlaneSeparatorStyle(border, borderThickness, line);
    }

    /// <summary>
    /// Bar duration in days; double.MinValue for nodes without a process annotation. The rankers
    /// call it only after ContainsStart, which already requires that annotation.
    /// </summary>
    private double ResolveLength((GanttProcessStyle, ISyntaxNodePath) nodeStyle)
    {
        if (nodeStyle.Item2.Current.Annotation is not GanttProcessAnnotation annotation)
        {
            return double.MinValue;
        }

        return (annotation.End - annotation.Start).TotalDays;
    }

    private GanttMilestoneStyle ResolveMilestoneStyleForSelector(
        ISyntaxPackageResult package,
        ISyntaxNodeSelector selector,
        DateTime dateTime)
    {
        // Milestones are ranked only by how often a style occurs and then by the nearest date;
        // there is no overlap criterion as there is for processes.
        return GetAllMilestoneStylesFromSelector(package, selector).
            GroupBy(x => x.Item1) // Group by style
            .OrderByDescending(s => s.Count()) // Order by count
            .ThenBy(s => s.Min(x => ResolveDistance(x, dateTime)))
            .Select(s => s.Key).FirstOrDefault();
    }

    private GanttProcessStyle ResolveProcessStyleForSelector(
        ISyntaxPackageResult package,
        ISyntaxNodeSelector selector,
        DateTime start)
    {
        // Same three-step ranking as for bars: the most frequent style, then the longest bar
        // containing start, then the closest bar. Yields null when the selector matches nothing.
        return GetAllProcessStylesFromSelector(package, selector)
            .GroupBy(x => x.Item1) // Group by style
            .OrderByDescending(s => s.Count()) // Order by count
            .ThenByDescending(s => s.Max(x => ContainsStart(x, start) ? ResolveLength(x) : 0))
            .ThenBy(s => s.Min(x => ResolveDistance(x, start)))
            .Select(s => s.Key).FirstOrDefault();
    }

    /// <summary>
    /// Returns each matched node with its activity style, or an empty array when no package exists
    /// for the key.
    /// </summary>
    public ImmutableArray<(GanttActivityStyle, ISyntaxNodePath)> GetAllActivityStylesFromSelector(
        PageObjectKey pageObjectKey,
        ISyntaxNodeSelector selector)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return ImmutableArray<(GanttActivityStyle, ISyntaxNodePath)>.Empty;
        }

        return package.FindBySelector(selector).Select(x => (GetActivityStyle(package, x), x)).ToImmutableArray();
    }

    /// <summary>
    /// The result always starts with the two built-in styles below, followed by each distinct style
    /// found on GanttBarAnnotation nodes that equals neither default.
    /// </summary>
    public ImmutableArray<GanttProcessStyle> GetAllBarStyles(
        PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return ImmutableArray<GanttProcessStyle>.Empty;
        }

        var styles = package.FindBySelector(new AnnotationTypeSelector<GanttBarAnnotation>()).Select(x => GetProcessStyle(package, x));

        // Background1 is used as the border of the built-in bar style, and the none color as the
        // fill of the owner style.
        var emptyStyle = new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.BaseColor);
        var noColor = default(NoneColorPointer);

        var theGanttBarStyle = new GanttProcessStyle(
                ColorPointer.FromRgb(70, 70, 70),
                emptyStyle,
                Line.Solid);

        var theGanttBarOwnerStyle = new GanttProcessStyle(
                noColor,
                ColorPointer.FromRgb(70, 70, 70),
                new Line(4, 3));

        var defaultGanttBarStyles = ImmutableArray.Create(
            theGanttBarStyle, theGanttBarOwnerStyle);

        // Example: found styles [bar default, X, X, Y] become [bar default, owner default, X, Y].
        // Removing the defaults keeps them from appearing twice.
        var actual = styles.Except(defaultGanttBarStyles).Distinct();

        return defaultGanttBarStyles.AddRange(actual);
    }

    public ImmutableArray<(GanttMilestoneStyle, ISyntaxNodePath)> GetAllMilestoneStylesFromSelector(
        ISyntaxPackageResult package,
        ISyntaxNodeSelector selector)
    {
        return package.FindBySelector(selector).Select(x => (GetMilestoneStyle(package, x), x)).ToImmutableArray();
    }

    public ImmutableArray<(GanttProcessStyle, ISyntaxNodePath)> GetAllProcessStylesFromSelector(
        PageObjectKey pageObjectKey,
        ISyntaxNodeSelector selector)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return ImmutableArray<(GanttProcessStyle, ISyntaxNodePath)>.Empty;
        }

        return GetAllProcessStylesFromSelector(package, selector);
    }

    /// <summary>
    /// Same shape as GetAllBarStyles, but it reads GanttProcessAnnotation nodes and its defaults
    /// are built from theme slots instead of a fixed grey.
    /// </summary>
    public ImmutableArray<GanttProcessStyle> GetAllProcessStyles(
        PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return ImmutableArray<GanttProcessStyle>.Empty;
        }

        var styles = package.FindBySelector(new AnnotationTypeSelector<GanttProcessAnnotation>()).Select(x => GetProcessStyle(package, x));

        var theGanttBarStyle = new GanttProcessStyle(
                new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor),
                new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.BaseColor),
                Line.Solid);

        var emptyStyle = new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.BaseColor);

        var theGanttBarOwnerStyle = new GanttProcessStyle(
                emptyStyle,
                new PageColorPointer(ThemeBaseIndex.Text1, ThemeVariationIndex.BaseColor),
                new Line(4, 3));

        var defaultGanttBarStyles = ImmutableArray.Create(
                            theGanttBarStyle, theGanttBarOwnerStyle);

        var actual = styles.Except(defaultGanttBarStyles).Distinct();

        return defaultGanttBarStyles.AddRange(actual);
    }

    /// <summary>
    /// Drops the node paths. The array is materialised even though the declared type is
    /// IEnumerable.
    /// </summary>
    public IEnumerable<GanttProcessStyle> GetProcessStylesFromSelector(
        PageObjectKey pageObjectKey,
        ISyntaxNodeSelector selector)
    {
        return GetAllProcessStylesFromSelector(pageObjectKey, selector).Select(x => x.Item1).ToImmutableArray();
    }

    /// <summary>
    /// Returns null when no Gantt result or activity info exists, or when level already equals the
    /// activity's indentation; otherwise it returns the font size of the nearest activity whose
    /// indentation is closest to level.
    /// </summary>
    public double? PreviewActivityFontSize(
        PageObjectKey pageObjectKey,
        StructureDimensionKey activityKey,
        int level)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;
        var structure = ganttObject.Structure;
        var info = structure.GetActivityInfo(activityKey);

        if (info == null)
        {
            return null;
        }

        // If the level is the same as the info.IndentationLevel, there is no need to keep analyzing.
        if (info.IndentationLevel == level)
        {
            return null;
        }

        // Activities are flattened across swimlanes and tagged with |i − GlobalActivityIndex +
        // 0.25|. They are sorted first by how far their indentation is from level, then by that
        // distance. For target index 5, index 4 scores 0.75 and index 6 scores 1.25, so the
        // preceding neighbour wins an otherwise equal tie.
        return structure.Swimlanes
            .SelectMany(x => x.Activities)
            .Select((x, i) => (x, Math.Abs(i - info.GlobalActivityIndex + 0.25)))
            .OrderBy(x => Math.Abs(x.Item1.IndentationLevel - level))
            .ThenBy(x => x.Item2)
            .Select(x => x.Item1)
            .Select(activity =>
                ResolveActivityStyleForSelector(ganttObject.Key, AllSelector.Create(
                    new AnnotationTypeSelector<CellSyntaxAnnotation>(),
                        RowsSelector.Create(ImmutableHashSet.Create(activity.StructureKey)))))
            .ExceptNulls()
            .Select(o => (double?)o.FontSize)
            .FirstOrDefault();
    }

    /// <summary>
    /// Picks one activity to copy from. With no index, that is the last activity of the last
    /// swimlane; with index n, it is the activity at n − 1 (floored at 0), so 0 and 1 both give
    /// activity 0 and 3 gives activity 2.
    /// </summary>
    public GanttActivityStyle PreviewActivityStyle(
        PageObjectKey pageObjectKey,
        int? insertionIndex)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;

        var activities = ganttObject.Structure.Swimlanes.SelectMany(o => o.Activities).Select((o, i) => (o, i));

        GanttActivity target = null;

        if (!insertionIndex.HasValue)
        {
            if (activities.Any())
            {
                target = activities.Last().o;
            }
        }
        else
        {
            var basedIndex = Math.Max(0, insertionIndex.Value - 1);
            // An index beyond the flattened list finds nothing, and so does any index when there
            // are no activities; both end in a null result below.
            target = activities.Where(o => o.i == basedIndex).Select(o => o.o).FirstOrDefault();
        }

        if (target == null)
        {
            return null;
        }

        return ResolveActivityStyleForSelector(ganttObject.Key, AllSelector.Create(
            new AnnotationTypeSelector<CellSyntaxAnnotation>(),
                RowsSelector.Create(ImmutableHashSet.Create(target.StructureKey))));
    }

    public GanttBarPreviewStyle PreviewBarStyle(
        PageObjectKey pageObjectKey,
        StructureDimensionKey activityKey,
        DateTime start)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;

        var info = ganttObject.Structure.GetActivityInfo(activityKey);

        // Activities come in the order set by GanttActivityStyleOrdering, and the first one that
        // yields a bar style decides the preview.
        var orderedActivities = GanttActivityStyleOrdering.OrderByActivityIndex(ganttObject, info);

        // Doing this because of locker rules :(.
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return null;
        }

        return orderedActivities.Select(activity =>
                ResolveBarStyle(package, ganttObject, activity)).ExceptNulls().FirstOrDefault();

        // Returns null only when the activity's row has no intersecting bar node and no
        // intersecting process style can be ranked, which lets the caller move on to the next
        // activity.
        GanttBarPreviewStyle? ResolveBarStyle(
            ISyntaxPackageResult package,
            GanttObject ganttObject,
            GanttActivity activity)
        {
            // 1. Greater intersection => Higher priority
            // 2. Activity Distance => Closer is higher priority
            // 3. In bar order.

            var startObjSelector = AllSelector.Create(
                new AnnotationTypeSelector<GanttBarAnnotation>(),
                        RectangleContainerAnnotation.Value,
                        RowsSelector.Create(ImmutableHashSet.Create(activity.StructureKey)),
                        IntersectionSelector.Value);

            var startProcessSelector = AllSelector.Create(
                new AnnotationTypeSelector<GanttProcessAnnotation>(),
                        RectangleContainerAnnotation.Value,
                        RowsSelector.Create(ImmutableHashSet.Create(activity.StructureKey)),
                        IntersectionSelector.Value);

            // A bar-annotated node intersecting this activity's row switches to the forward-figure
            // path below instead of reading process styles in the row.
            var child = package.ResolveChild(startObjSelector);

            if (child == null)
            {
                var style = ResolveProcessStyleForSelector(package, startProcessSelector, start);
                if (style == null)
                {
                    return null;
                }

                return new GanttBarPreviewStyle(
                    style.FillColor,
                    style.BorderColor,
                    style.Line,
                    activity.StructureKey);
            }

            // This selector matches descendants of ForwardFigureAnnotation nodes anywhere in the
            // package; it does not include the activity's row key.
            var forwardSelector = AllSelector.Create(
                new DescendantsOfSelector(
                    new AnnotationTypeSelector<ForwardFigureAnnotation>()));

            var autoStyle = ResolveProcessStyleForSelector(package, forwardSelector, start);

            // Once a bar node exists, a style is always returned, falling back to fixed theme
            // colors with a solid line, so the caller's search stops at this activity.
            return autoStyle != null
                    ? new GanttBarPreviewStyle(
                        autoStyle.FillColor,
                        autoStyle.BorderColor,
                        autoStyle.Line,
                        activity.StructureKey)
                    : new GanttBarPreviewStyle(
                        ResolvedColorPointer.ThemeLowContrast(PageColorStyleMethod.ThemeAccent),
                        ResolvedColorPointer.ThemeTextBackgroundBorder(PageColorStyleMethod.ThemeHighContrast),
                        Line.Solid,
                        activity.StructureKey);
        }
    }

    public GanttMilestonePreviewStyle PreviewMilestoneStyle(
        PageObjectKey pageObjectKey,
        StructureDimensionKey? activityKey,
        DateTime dateTime)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;

        var activities = ganttObject.Structure.Swimlanes.SelectMany(x => x.Activities).ToArray();
        // Without a key, the index is one past the last activity, so activities are ordered from
        // the end backwards: with 3 activities the scores 2.75, 1.75 and 0.75 give the order 2, 1,
        // 0.
        var activityIndex = activityKey.HasValue ? ganttObject.Structure.GetGlobalActivityIndex(activityKey.Value) : activities.Length;

        var selectedStyles = activities.Select((x, i) => (x, Math.Abs(i - activityIndex + 0.25)))
                                      .OrderBy(x => x.Item2)
                                      .Select(x => x.Item1)
                                      .Select(x => new AllSelector(
                                            new AnnotationTypeSelector<GanttMilestoneAnnotation>(),
                                            new DescendantsOfSelector(RowsSelector.Create(ImmutableHashSet.Create(x.StructureKey)))));

        var containerSelectors = new List<ISyntaxNodeSelector>();

        // Without a key, milestones under the plot cross area are tried before any row; with a
        // key, every row is tried first and the plot cross area only last.
        if (!activityKey.HasValue)
        {
            containerSelectors.Add(new AllSelector(
                    new AnnotationTypeSelector<GanttMilestoneAnnotation>(),
                    new DescendantsOfSelector(new AnnotationTypeSelector<PlotCrossAnnotation>())));
            containerSelectors.AddRange(selectedStyles);
        }
        else
        {
            containerSelectors.AddRange(selectedStyles);
            containerSelectors.Add(new AllSelector(
                    new AnnotationTypeSelector<GanttMilestoneAnnotation>(),
                    new DescendantsOfSelector(new AnnotationTypeSelector<PlotCrossAnnotation>())));
        }

        // Doing this because of locker rules :(.
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return null;
        }

        // Selectors are tried in list order, and the first one whose matches rank to a milestone
        // style decides the result.
        return containerSelectors.Select(selector => ResolveStyle(package, ganttObject, selector)).ExceptNulls().FirstOrDefault();

        GanttMilestonePreviewStyle? ResolveStyle(
            ISyntaxPackageResult package,
            GanttObject ganttObject,
            ISyntaxNodeSelector selector)
        {
            var style = ResolveMilestoneStyleForSelector(package, selector, dateTime);
            if (style == null)
            {
                return null;
            }

            // The preview keeps only the fill and the requested key in its constructor and carries
            // the full milestone style through Style.
            return new GanttMilestonePreviewStyle(
                style.FillColor,
                activityKey) { Style = style };
        }
    }

    public GanttProcessPreviewStyle PreviewProcessStyle(
        PageObjectKey pageObjectKey,
        StructureDimensionKey activityKey,
        DateTime start)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;

        // Like the bar preview, but it looks only at intersecting process nodes in each row, so it
        // returns null when no ordered activity has one.
        var info = ganttObject.Structure.GetActivityInfo(activityKey);

        var orderedActivities = GanttActivityStyleOrdering.OrderByActivityIndex(ganttObject, info);

        // Doing this because of locker rules :(.
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return null;
        }

        return orderedActivities.Select(activity =>
                ResolveProcessStyle(package, ganttObject, activity)).ExceptNulls().FirstOrDefault();

        GanttProcessPreviewStyle? ResolveProcessStyle(
            ISyntaxPackageResult package,
            GanttObject ganttObject,
            GanttActivity activity)
        {
            var startProcessSelector = AllSelector.Create(
                new AnnotationTypeSelector<GanttProcessAnnotation>(),
                        RectangleContainerAnnotation.Value,
                        RowsSelector.Create(ImmutableHashSet.Create(activity.StructureKey)),
                        IntersectionSelector.Value);


            var style = ResolveProcessStyleForSelector(package, startProcessSelector, start);

            if (style == null)
            {
                return null;
            }

            return new GanttProcessPreviewStyle(
                style.FillColor,
                style.BorderColor,
                style.Line,
                activity.StructureKey) { Style = style };
        }
    }

    /// <summary>
    /// Returns the style of the nearest swimlane separator, judged by how far each swimlane's first
    /// activity lies from the given activity, or null when none is found.
    /// </summary>
    public GanttSwimlaneSeparatorStyle PreviewSwimlaneSeparatorStyle(
        PageObjectKey pageObjectKey,
        StructureDimensionKey activityKey)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);

        if (result == null)
        {
            return null;
        }

        var ganttObject = result.GanttObject;

        var info = ganttObject.Structure.GetActivityInfo(activityKey);

        if (info == null)
        {
            return null;
        }

        // Doing this because of locker rules :(.
        var package = _resultInspector.FindPackage(pageObjectKey);

        if (package == null)
        {
            return null;
        }

        // Order key for a swimlane; First() needs at least one activity in every swimlane it is
        // given. A result of −1 is removed by the Where filter below.
        int GetOrder(GanttSwimlane swimlane)
        {
            if (ganttObject == null)
            {
                return -1;
            }

            var firstActivity = swimlane.Activities.First();
            return Math.Abs(ganttObject.Structure.GetGlobalActivityIndex(firstActivity.StructureKey) - info.GlobalActivityIndex);
        }

        // The first swimlane is skipped. Example: swimlanes starting at activities 0, 4 and 9 with
        // target index 7 give distances 3 and 2, so the lane starting at 9 is checked first.
        var selectors = ganttObject.Structure.Swimlanes.Skip(1).Select(o => (o.Key, GetOrder(o)))
            .Where(o => o.Item2 >= 0)
            .OrderBy(o => o.Item2).Select(o => new GanttSpecificSwimlaneSeparatorSelector(o.Key));
        foreach (var selector in selectors)
        {
            // Each candidate selector is searched in turn, and the first node found supplies the
            // style.
            var found = package.FindBySelector(selector);

            if (!found.IsEmpty())
            {
                return ResolveGanttSwimlaneSeparatorStyle(package, found.First());
            }
        }

        // Reached when no swimlane after the first has a matching separator node.
        return null;
    }
}
