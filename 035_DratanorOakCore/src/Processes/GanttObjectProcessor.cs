/*
 * Turns a Gantt chart object into a styled syntax package. CreateSyntaxPackage is the entry point.
 * It builds columns and rows from the structure and creates the nodes in this order: header cells,
 * one node per swimlane holding its activity rows, a plot-cross node for global milestones and
 * brackets, an optional footer row and the border nodes. It then pushes the root into a
 * SyntaxPackageBuilder and adds the resolvers to the builder's ambient context. Default properties
 * are set before the object's static style. Label and bracket-shade nodes are injected only after
 * the package exists. The result is wrapped so text is handled as Gantt labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Diagnostics;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Stateless: every helper receives the GanttObject and the builder or package it works on as
/// arguments, so the helpers can be called in any order without hidden shared state. Only the order
/// of the property calls matters.
/// </summary>
public static class GanttObjectProcessor {
    /// <summary>
    /// Returns a decorator around the finished package. The three resolvers and the resources are
    /// only stored in the builder's ambient context; nothing in this class resolves colors itself.
    /// </summary>
    public static ISyntaxPackage CreateSyntaxPackage(GanttObject ganttObject, ResourceCollection resources, ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver, ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver) {
        var builder = new SyntaxPackageBuilder();
        // Both are immutable arrays. rows is reassigned further down when a footer row is needed,
        // and every later use of rows (root annotation, borders) must see that final value.
        var columns = ganttObject.Structure.GenerateColumns();
        var rows = ganttObject.Structure.GenerateRows();
        var dateAxisSettings = ganttObject.Structure.DateAxisSettings;
        // The week start comes from the object's localization, not from the axis settings, and is
        // merged with the axis settings into one configuration.
        var firstDayOfWeek = ganttObject.LocalizationInfo.DateFormatLocalizationInfo.FirstDayOfWeek;
        var dateAxisConfiguration = new DateAxisConfiguration(
            dateAxisSettings.MinValue,
            dateAxisSettings.MaxValue,
            dateAxisSettings.Levels,
            dateAxisSettings.ShadeWeekends,
            dateAxisSettings.ShowWeekends,
            firstDayOfWeek);
        // One plot annotation instance is created here and reused as the annotation of every
        // activity's plot-area cell node in ChildNodeGanttPlotArea.
        var plotAnnotation = new GanttPlotAnnotation(ganttObject, dateAxisConfiguration);
        // A lazy iterator: swimlane and activity nodes are only built when the node sequence is
        // materialized for the root node.
        var swimlaneNodes = CreateSwimlaneNodes(ganttObject, plotAnnotation, columns);
        var headerCells = HeaderCells(ganttObject, columns, dateAxisConfiguration);
        // Only milestones positioned globally, and within any manually fixed axis bounds, are kept
        // here. Milestones tied to an activity are attached in ChildNodeGanttPlotArea instead,
        // which does not run them through IsVisible.
        var milestones = ganttObject
            .Structure
            .Milestones
            .Where(x => x.Position is GanttGlobalMilestonePosition && IsVisible(x, dateAxisSettings));
        // Materialized with ToArray so the Length test below and the plot-cross children work on
        // the same fixed set of nodes.
        var milestoneNodes = milestones.Select(x => {
            var milestoneAnnotation = new GanttMilestoneAnnotation(ganttObject, x.Key, x.DateTime, x.Position, x.Label);
            // Each global milestone gets its own graphics node as its only child. Styling in
            // ApplyDefaultGanttProperties binds that node's fill to this milestone ancestor.
            var graphicsNode = SyntaxNode.Create(new GanttGraphicsAnnotation(ganttObject), []);
            return SyntaxNode.Create(milestoneAnnotation, [graphicsNode]);
        }).ToArray();
        // Same split as for milestones: global brackets within the axis bounds go under the plot
        // cross, and activity brackets are handled per activity row.
        var brackets = ganttObject
            .Structure
            .Brackets
            .Where(x => x.Position is GanttGlobalBracketPosition && IsVisible(x, dateAxisSettings));
        var bracketNodes = CreateBracketNodes(ganttObject, brackets).ToArray();
        // Built with an empty plot definition key and the plot column key; this node only carries
        // the global milestones and brackets.
        var plotCross = new PlotCrossAnnotation(ganttObject, PlotDefinitionKey.Empty, PlotKind.Gantt, ChartDirection.Vertical, GanttColumn.PlotColumnKey, null, 0, PlotConfiguration.Default);
        // Global milestones come first, then brackets, as children of one plot-cross node rather
        // than of any activity row.
        var plotCrossNode = SyntaxNode.Create(plotCross, [.. milestoneNodes, .. bracketNodes]);
        // Node order so far: every header cell, then every swimlane, then the plot cross. Footer
        // cells and borders are appended after these.
        var nodes = headerCells.Concat(swimlaneNodes).Append(plotCrossNode);

        // A footer row is added only when at least one global milestone or bracket survived the
        // visibility filter. If every global milestone lies before a manual minimum and there are
        // no brackets, no footer row exists.
        if (milestoneNodes.Length > 0 || bracketNodes.Length > 0) {
            var row = GanttStructure.GlobalMilestoneRowKey;
            // Each call creates a fresh unique data dimension key for the footer row, which takes
            // star size and the Footer dimension type.
            var resultRow = new StructureDimensionDefinition(row, DataDimensionKey.CreateUnique(), GridLength.Star, DimensionType.Footer);
            // Its index is rows.Length taken before Add, so it equals its position. With a header
            // row and five activity rows the footer gets index 6. A null IsVisible counts as
            // visible.
            rows = rows.Add(new StructureDimensionResult(resultRow, rows.Length, resultRow.IsVisible ?? true));
            // One empty footer cell per column at the last row index; its data is inherited rather
            // than set.
            foreach (var column in columns) {
                nodes = nodes.Append(SyntaxNode.Create(new CellSyntaxAnnotation(
                        ganttObject,
                        InheritDataPointer.Instance,
                        column.Index,
                        rows.Length - 1,
                        new CellStructureKey(column.StructureKey, row),
                        1,
                        1,
                        DimensionType.Footer,
                        DimensionType.Footer),
                    []));
            }
        }

        // Appended after the optional footer row so that row is included in the border grid.
        nodes = nodes.Concat(CreateBorderNodes(ganttObject, columns, rows));

        // This is where the lazy swimlane and header sequences are enumerated. The root annotation
        // receives the final columns and rows.
        var rootNode = new SyntaxNode(new GanttObjectSyntaxAnnotation(columns, rows, ganttObject), nodes.ToImmutableList());
        builder.PushRootNode(rootNode);
        // The ambient context is filled before any styling, because ApplyStaticFontFamily
        // validates font families against builder.AmbientContext.
        builder.AddToAmbientContext(colorSchemeResolver);
        builder.AddToAmbientContext(colorResolver);
        builder.AddToAmbientContext(fontResolver);
        builder.AddToAmbientContext(resources);
        // The object's modifiers are wrapped in a reference collection and made available through
        // the ambient context like the resolvers.
        builder.AddToAmbientContext(new ModifierReferenceCollection(ganttObject.Modifiers));

        // Page defaults go first, then the Gantt defaults, the process fill from the color scheme,
        // localization for all nodes, and last the static style with its StaticFormatting origin.
        PageObjectProcessor.ApplyPageObjectDefaults(builder, 0);
        ApplyDefaultGanttProperties(builder, ganttObject);
        // Process fill defaults to the object's color scheme brush with both indices 0. The
        // graphics nodes under processes pick it up through the ancestor binding set in
        // ApplyDefaultGanttProperties.
        builder.SetProperty<FillProperty, Color>(new ColorSchemeBrush(ganttObject.ColorScheme, 0, 0), new AnnotationTypeSelector<GanttProcessAnnotation>());
        builder.SetProperty<LocalizationInfoProperty, LocalizationInfo>(ganttObject.LocalizationInfo, new AllSelector());
        ApplyStaticStyle(builder, ganttObject.Style);

        // From here on the package is changed through calls that return a new package, so every
        // injection result must be assigned back to package.
        var package = builder.ToPackage();
        // Two fallback customizations are placed behind the style's own label placements: bar
        // labels default to the milestone Bottom placement, and process labels to inside placement
        // at the base. GetWithExcludeSelectors yields the selector-based customizations that are
        // iterated below.
        var labelPlacement = ganttObject.Style.LabelPlacement
            .InsertBehind(new StaticCustomization<ILabelPlacement>(new AllGanttBarLabelCustomizatonTarget(), GanttMilestoneLabelPlacement.Bottom))
            .InsertBehind(new StaticCustomization<ILabelPlacement>(new AllGanttProcessLabelCustomizatonTarget(), LabelPlacementInside.Base))
            .GetWithExcludeSelectors();
        // Every customization is offered to all three injectors. Whether a bar, milestone or
        // process actually receives a label is decided by the customization selector inside each
        // injector's FakeChildSelector.
        foreach (var customization in labelPlacement) {
            package = InjectProcessLabelNodes(package, ganttObject, customization);
            package = InjectMilestoneLabelNodes(package, ganttObject, customization);
            package = InjectBarLabelNodes(package, ganttObject, customization);
        }

        package = InjectBracketLabelNodes(package, ganttObject);
        package = InjectBracketShadeNodes(package, ganttObject);
        // Bracket labels and shades are injected once, independent of the placement
        // customizations, and before the package is wrapped.
        return new WrapTextAsLabelSyntaxPackageDecorator(package, WrapLabelType.Gantt);
    }

    /// <summary>
    /// Yields one cell per column for an activity. The row index is activityIndex + 1 because row 0
    /// is the header row, so the third activity overall (index 2) sits in row 3. The sequence is
    /// lazy and is materialized by ToImmutableList in CreateSwimlaneNodes.
    /// </summary>
    private static IEnumerable<SyntaxNode> ActivityCells(GanttObject ganttObject, GanttPlotAnnotation plotAnnotation, GanttActivity activity, int activityIndex, ImmutableArray<StructureDimensionResult> columns) {
        return columns.Select((column, columnIndex) => {
            // Comment and responsible columns get their own activity fields. Every other column,
            // including the plot-area column, falls through to the description.
            Text CellData(StructureDimensionResult column) {
                if (column.StructureKey == GanttColumn.CommentColumnKey) {
                    return activity.Comment;
                }

                if (column.StructureKey == GanttColumn.ResponsibleColumnKey) {
                    return activity.Responsible;
                }

                return activity.Description;
            }

            // The cell holds the concrete text. The child nodes use InheritDataPointer and read it
            // from this cell.
            var dataPointer = new ConcreteDataPointer(CellData(column));
            return SyntaxNode.Create(new CellSyntaxAnnotation(
                    ganttObject,
                    dataPointer,
                    columnIndex,
                    activityIndex + 1,
                    new CellStructureKey(column.StructureKey, activity.StructureKey),
                    1,
                    1,
                    column.DimensionType,
                    DimensionType.Content),
                [ChildNode(ganttObject, plotAnnotation, activity, column)]);
        });
    }
    
    /// <summary>
    /// Bar graphics nodes bind fill, border color and border thickness to their nearest bar
    /// ancestor, so styling a bar also styles its drawn shape. ApplyDefaultGanttProperties binds
    /// the same properties of the same graphics annotation type to a process ancestor, and runs
    /// this method after setting those.
    /// </summary>
    private static void ApplyDefaultBarProperties(SyntaxPackageBuilder builder) {
        // ..by default a bar inhererits fillcolor
        builder.SetProperty<FillProperty, Color>(
            PropertyValueBinding.RelativePath<Color, FillProperty>(
                new AncestorRelativeNodePath<GanttBarAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());

        // ...by default, all bar borders are rendered with a custom color thats derived from the background color (like old behavior)
        builder.SetProperty<BorderColorProperty, Color>(
            new ColorPropertyValue(
                new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.BaseColor),
                PropertyOrigin.Default),
            new AnnotationTypeSelector<GanttBarAnnotation>());

        // ...by default, a bar graphics border should inheret its bar border color
        builder.SetProperty<BorderColorProperty, Color>(
            PropertyValueBinding.RelativePath<Color, BorderColorProperty>(
                new AncestorRelativeNodePath<GanttBarAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());

        // ...by default, the border thickness of a bar is constant
        builder.SetProperty<BorderThicknessProperty, double>(0.75, new AnnotationTypeSelector<GanttBarAnnotation>());

        // ...by default, a bar graphics borders thickness should sync to bar border thickness
        builder.SetProperty<BorderThicknessProperty, double>(
            PropertyValueBinding.RelativePath<double, BorderThicknessProperty>(
                new AncestorRelativeNodePath<GanttBarAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());

        // Bar labels are visible by default, and their text is computed by the bar label
        // calculation rather than taken from data.
        builder.SetProperty<VisibilityProperty, bool>(true, new AnnotationTypeSelector<GanttBarLabelAnnotation>());
        builder.SetProperty<DataProperty, Text>(
            new CalculatedLabelDataPropertyValue(GanttBarLabelCalculation.Instance),
            new AnnotationTypeSelector<GanttBarLabelAnnotation>());
    }

    /// <summary>
    /// Applies to both vertical and horizontal borders. Their z-order of 10 is the highest set in
    /// this class, above category labels at 8.
    /// </summary>
    private static void ApplyDefaultBorderProperties(SyntaxPackageBuilder builder) {
        var allBorderSelector = AnySelector.Create([
            new AnnotationTypeSelector<VerticalBorderSyntaxAnnotation>(),
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>()]);
        // Created with Default origin so it stays distinguishable from colors set by static
        // formatting.
        var defaultColorPropertyValue = new ColorPropertyValue(ColorPointer.FromRgb(160, 174, 192), PropertyOrigin.Default);
        builder.SetProperty<ZOrderProperty, int>(10, allBorderSelector);
        // Border visibility is not a constant here; it is bound to each border node's own
        // VisibilityProperty.
        builder.SetProperty<BorderVisibilityProperty, bool>(
            new PropertyValueBinding<bool, VisibilityProperty>(),
            allBorderSelector);
        builder.SetProperty<BorderColorProperty, Color>(
            defaultColorPropertyValue,
            allBorderSelector);
        builder.SetProperty<BorderThicknessProperty, double>(0.25, allBorderSelector);
    }

    /// <summary>
    /// Graphics nodes that lie below a bracket get a solid fill. Shade nodes get a hatch pattern,
    /// their own fill and visibility.
    /// </summary>
    private static void ApplyDefaultBracketProperties(SyntaxPackageBuilder builder) {
        var allGanttBracketShapesSelector = new AllSelector(
            new AnnotationTypeSelector<GanttGraphicsAnnotation>(),
            new DescendantsOfSelector(new AnnotationTypeSelector<GanttBracketAnnotation>()));
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(70, 70, 70), allGanttBracketShapesSelector);

        // Shade nodes do not exist when these properties are set; InjectBracketShadeNodes adds
        // them after the package is built, and they match by annotation type.
        var selectorBracketShade = new AnnotationTypeSelector<GanttBracketShadeAnnotation>();
        builder.SetProperty<PatternProperty, IPattern>(new HatchPattern(HatchStyle.BackwardDiagonal), selectorBracketShade);
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(160, 160, 160), selectorBracketShade);
        builder.SetProperty<VisibilityProperty, bool>(true, selectorBracketShade);
    }

    /// <summary>
    /// Assigns a date format per axis label level, and one shared format to text inside bars,
    /// milestones, brackets and processes.
    /// </summary>
    private static void ApplyDefaultDateFormatProperties(SyntaxPackageBuilder builder, GanttObject ganttObject) {
        // The object's version flag chooses between the two week formats and the two month
        // formats; day, quarter and year formats do not depend on it.
        var localizedWeeks = ganttObject.Version.IsEnabled(ObjectVersionFlag.LocalizedWeeks);
        var weekFormat = localizedWeeks ? @"Ww" : @"""W""w";
        var monthFormat = localizedWeeks ? @"Mmm" : @"mmm";
        // Each level format targets descendants of the label nodes whose level matches, which are
        // the text flows under the date axis category labels created in HeaderCell.
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("d"), 
            new DescendantsOfSelector(
                new LabelLevelSelector(DateAxisLevel.Day)));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat(monthFormat), 
            new DescendantsOfSelector(
                new LabelLevelSelector(DateAxisLevel.Month)));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("\"Q\"q"), 
            new DescendantsOfSelector(
                new LabelLevelSelector(DateAxisLevel.Quarters)));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat(weekFormat), 
            new DescendantsOfSelector(
                new LabelLevelSelector(DateAxisLevel.Weeks)));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("yyyy"), 
            new DescendantsOfSelector(
                new LabelLevelSelector(DateAxisLevel.Year)));

        // The same format is set through four separate TextWithinSelector calls, one per
        // annotation kind.
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("[$-x-sysdate-monthday]"), 
            new TextWithinSelector(
                new AnnotationTypeSelector<GanttBarAnnotation>()));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("[$-x-sysdate-monthday]"), 
            new TextWithinSelector(
                new AnnotationTypeSelector<GanttMilestoneAnnotation>()));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("[$-x-sysdate-monthday]"), 
            new TextWithinSelector(
                new AnnotationTypeSelector<GanttBracketAnnotation>()));

        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateTimeInvariantFormat("[$-x-sysdate-monthday]"), 
            new TextWithinSelector(
                new AnnotationTypeSelector<GanttProcessAnnotation>()));
    }

    /// <summary>
    /// Sets the base defaults: font size 9 everywhere, alignments, z-orders, graphics bindings for
    /// processes and milestones, label calculations and visibility, and label corner radius. It
    /// then calls the margin, bracket, border, swimlane, bar and date-format defaults in that
    /// order.
    /// </summary>
    private static void ApplyDefaultGanttProperties(SyntaxPackageBuilder builder, GanttObject ganttObject) {
        var labelSelector = new AllSelector(new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>());
        var seloctorGanttProcessLabelAnnotation = new AllSelector(new AnnotationTypeSelector<GanttProcessLabelAnnotation>());

        // An AllSelector with no conditions serves as the match-everything selector, as it does
        // for localization in CreateSyntaxPackage.
        builder.SetProperty<FontSizeProperty, double>(9, new AllSelector());
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, new ColumnTypeSelector(DimensionType.Content));
        builder.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Center, new RowTypeSelector(DimensionType.Header));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, new AnnotationTypeSelector<GanttProcessLabelAnnotation>());
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, new AllSelector(new ParagraphSelector(), new DescendantsOfSelector(new AnnotationTypeSelector<GanttProcessLabelAnnotation>())));
        
        builder.SetProperty<BorderColorProperty, Color>(Color.FromRgb(160, 174, 192), new AnnotationTypeSelector<GanttProcessAnnotation>());
        builder.SetProperty<BorderThicknessProperty, double>(0, new AnnotationTypeSelector<GanttProcessAnnotation>());
        // Z-orders: processes, bars and process labels 4, milestones and brackets 5, category
        // labels 8, and borders 10 in ApplyDefaultBorderProperties.
        builder.SetProperty<ZOrderProperty, int>(4, new AnnotationTypeSelector<GanttProcessAnnotation>());
        builder.SetProperty<ZOrderProperty, int>(4, new AnnotationTypeSelector<GanttBarAnnotation>());
        builder.SetProperty<ZOrderProperty, int>(4, new AnnotationTypeSelector<GanttProcessLabelAnnotation>());
        builder.SetProperty<ZOrderProperty, int>(5, new AnnotationTypeSelector<GanttMilestoneAnnotation>());
        builder.SetProperty<ZOrderProperty, int>(5, new AnnotationTypeSelector<GanttBracketAnnotation>());
        builder.SetProperty<ZOrderProperty, int>(8, new AnnotationTypeSelector<CategoryLabelAnnotation>());
        // Text in the plot-area column does not wrap by default, and text inside processes is
        // trimmed with an ellipsis. ApplyStaticStyle later sets process text to Wrap with
        // StaticFormatting origin.
        builder.SetProperty<TextWrappingProperty, TextWrapping>(TextWrapping.NoWrap, new ColumnTypeSelector(DimensionType.GanttPlotArea));
        builder.SetProperty<TextTrimmingProperty, TextTrimming>(TextTrimming.CharacterEllipsis, new TextWithinSelector(new AnnotationTypeSelector<GanttProcessAnnotation>()));
        // A graphics node under a process takes fill, border color, border thickness and line
        // thickness from its nearest process ancestor.
        builder.SetProperty<FillProperty, Color>(
            PropertyValueBinding.RelativePath<Color, FillProperty>(
                new AncestorRelativeNodePath<GanttProcessAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());
        builder.SetProperty<BorderColorProperty, Color>(
            PropertyValueBinding.RelativePath<Color, BorderColorProperty>(
                new AncestorRelativeNodePath<GanttProcessAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());
        builder.SetProperty<BorderThicknessProperty, double>(
            PropertyValueBinding.RelativePath<double, BorderThicknessProperty>(
                new AncestorRelativeNodePath<GanttProcessAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(
            PropertyValueBinding.RelativePath<double, LineThicknessProperty>(
                new AncestorRelativeNodePath<GanttProcessAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());

        // Milestone
        builder.SetProperty<BorderColorProperty, Color>(Color.FromRgb(160, 174, 192), new AnnotationTypeSelector<GanttMilestoneAnnotation>());
        // Milestone graphics nodes take their fill from the nearest milestone ancestor. Milestones
        // draw a diamond marker with line thickness 0.
        builder.SetProperty<FillProperty, Color>(
            PropertyValueBinding.RelativePath<Color, FillProperty>(
                new AncestorRelativeNodePath<GanttMilestoneAnnotation>()),
            new AnnotationTypeSelector<GanttGraphicsAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(0, new AnnotationTypeSelector<GanttMilestoneAnnotation>());
        builder.SetProperty<MarkerKindProperty, MarkerKind>(MarkerKind.Diamond, new AnnotationTypeSelector<GanttMilestoneAnnotation>());
        // Milestone label text is calculated; the selector matches milestone label annotations,
        // which exist only after InjectMilestoneLabelNodes runs.
        builder.SetProperty<DataProperty, Text>(
            new CalculatedLabelDataPropertyValue(GanttMilestoneLabelCalculation.Instance),
            labelSelector);
        builder.SetProperty<VisibilityProperty, bool>(true, new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>());
        
        // Date axis
        builder.SetProperty<BorderThicknessProperty, double>(0.75, new AnnotationTypeSelector<DateAxisAnnotation>());
        // Process label text is calculated the same way and applies to the label nodes added by
        // InjectProcessLabelNodes.
        builder.SetProperty<DataProperty, Text>(
            new CalculatedLabelDataPropertyValue(GanttProcessLabelCalculation.Instance),
            seloctorGanttProcessLabelAnnotation);
        builder.SetProperty<VisibilityProperty, bool>(true, new AnnotationTypeSelector<GanttProcessLabelAnnotation>());

        // Bracket
        builder.SetProperty<DataProperty, Text>(
            new CalculatedLabelDataPropertyValue(GanttBracketLabelCalculation.Instance),
            new AnnotationTypeSelector<GanttBracketLabelAnnotation>());
        builder.SetProperty<VisibilityProperty, bool>(true, new AnnotationTypeSelector<GanttBracketLabelAnnotation>());

        // Applies to every annotation implementing ILabelAnnotation, which covers the label kinds
        // injected later in CreateSyntaxPackage.
        builder.SetProperty<CornerRadiusProperty, Thickness>(new Thickness(5), new AnnotationTypeSelector<ILabelAnnotation>());

        // Called after the settings above, so these sub-defaults are registered later in the
        // builder.
        ApplyDefaultMarginProperties(builder);
        ApplyDefaultBracketProperties(builder);
        ApplyDefaultBorderProperties(builder);
        ApplyDefaultSwimlaneProperties(builder);
        ApplyDefaultBarProperties(builder);
        ApplyDefaultDateFormatProperties(builder, ganttObject);
    }

    /// <summary>
    /// Margins are layered. Plain Thickness values set a base for cell contents, header rows, the
    /// plot-area column, text inside labels and the header cell of the plot column.
    /// AddativeMarginValue entries then target first and last activities of a swimlane, indented
    /// descriptions and the last activity of an indentation level.
    /// </summary>
    private static void ApplyDefaultMarginProperties(SyntaxPackageBuilder builder) {
        // Matches nodes whose parent is a cell that is itself a descendant of a node matched by
        // the given selector, so the content directly under each cell of a matched activity.
        static ISyntaxNodeSelector CellChildDescendentOf(ISyntaxNodeSelector selector) => new ChildOfSelector(new AllSelector(new AnnotationTypeSelector<CellSyntaxAnnotation>(), new DescendantsOfSelector(selector)));
        // Matches text flow nodes whose parent is a label annotation, which includes the cell
        // label annotations created in ChildNode and HeaderCell.
        var activityCellSelector = AllSelector.Create(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new ChildOfSelector(new AnnotationTypeSelector<ILabelAnnotation>()));

        // Generally all cells call for this margin..
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 0, 4, 0), new DescendantsOfSelector(new AnnotationTypeSelector<CellSyntaxAnnotation>()));

        // ..but head cells require additional vertical padding..
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 2, 4, 2), new RowTypeSelector(DimensionType.Header));

        // ..additionally, the gantt plot area should not be treated like other cells in regards to margins
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(0, 0, 0, 0), new ColumnTypeSelector(DimensionType.GanttPlotArea));

        // ..additionally, the text inside labels gets a small horizontal margin
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(1, 0, 1, 0), activityCellSelector);

        // ..by default, the plot area cell in the header row should not have a margin
        builder.SetProperty<MarginProperty, Thickness>(Thickness.Zero, new AllSelector(new ColumnTypeSelector(DimensionType.GanttPlotArea), new RowTypeSelector(DimensionType.Header)));

        // ..by default, the first cell of a swimlane has some extra Vertical padding at the top 
        builder.SetProperty<MarginProperty, Thickness>(new AddativeMarginValue(new Thickness(0, 6, 0, 0), PropertyOrigin.Default), CellChildDescendentOf(new FirstActivityInSwimlaneSelector()));

        // ..by default, the last cell in a swimlane has some extra vertical padding at the bottom
        builder.SetProperty<MarginProperty, Thickness>(new AddativeMarginValue(new Thickness(0, 0, 0, 6), PropertyOrigin.Default), CellChildDescendentOf(new LastActivityInSwimlaneSelector()));

        // ...by default, all activities are are indented by a certain amount to the left
        builder.SetProperty<MarginProperty, Thickness>(new AddativeMarginValue(new Thickness(8, 0, 0, 0), PropertyOrigin.Default), new ChildOfSelector(AllSelector.Create(
            new AnnotationTypeSelector<CellSyntaxAnnotation>(),
            new ColumnSelector(GanttColumn.DescriptionColumnKey),
            new DescendantsOfSelector(new GanttActivityIndentationSelector(1)))));

        // ..by default, the last activty on an indentation level should have some vertical extra padding at the bottom
        builder.SetProperty<MarginProperty, Thickness>(new AddativeMarginValue(new Thickness(0, 0, 0, 4), PropertyOrigin.Default), CellChildDescendentOf(new LastActivityInIndentationLevelSelector()));
    }

    /// <summary>
    /// Configurates default property-selector bindings for ganttobject swimlane elements (that is, the separators that separate uniqie swimlanes).
    /// </summary>
    private static void ApplyDefaultSwimlaneProperties(SyntaxPackageBuilder builder) {
        // Only horizontal borders accepted by the swimlane separator selector. Their visibility is
        // forced to true, while other borders bind visibility to VisibilityProperty in
        // ApplyDefaultBorderProperties.
        var selectorSwimlaneSeparator = AllSelector.Create(
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
            new GanttSwimlaneSeparatorSelector());
        var defaultColorPropertyValue = new ColorPropertyValue(ColorPointer.FromRgb(160, 174, 192), PropertyOrigin.Default);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, selectorSwimlaneSeparator);
        builder.SetProperty<BorderColorProperty, Color>(defaultColorPropertyValue, selectorSwimlaneSeparator);
        builder.SetProperty<BorderThicknessProperty, double>(0.25, selectorSwimlaneSeparator);
    }

    /// <summary>
    /// The selector is used unwrapped, so the color applies to the targeted nodes themselves. The
    /// font helpers below wrap it in DescendantsOfSelector to reach text inside the target.
    /// </summary>
    private static void ApplyStaticColorStyling<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IColorPointer> stack) where TProperty : ISyntaxProperty<Color> {
        foreach (var customization in stack.Customizations) {
            var selector = customization.Target.GetSelector();
            var value = new ColorPropertyValue(customization.Value, PropertyOrigin.StaticFormatting);
            builder.SetProperty<TProperty, Color>(value, selector);
        }
    }

    private static void ApplyStaticFontColorStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontColorValue> stack) where TProperty : ISyntaxProperty<Color> {
        foreach (var customization in stack.Customizations) {
            // The font color is set on descendants of the target, so the text flow nodes inside a
            // label or cell receive it.
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontColorPropertyValue(customization.Value);
            builder.SetProperty<TProperty, Color>(value, selector);
        }
    }

    private static void ApplyStaticFontFamily<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<FontFamilyKey> stack) where TProperty : ISyntaxProperty<ImmutableFontFamily> {
        foreach (var customization in stack.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontFamilyPropertyValue(customization.Value, PropertyOrigin.StaticFormatting);

            // Validation uses the ambient context filled in CreateSyntaxPackage. A family that
            // fails validation is not set, so the default font stays in effect, and a notification
            // is reported.
            if (value.Validate(builder.AmbientContext)) {
                builder.SetProperty<TProperty, ImmutableFontFamily>(value, selector);
            }
            else {
                builder.ReportNotification(new FontNotAvailableNotification(""));
            }
        }
    }

    private static void ApplyStaticFontSizeStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontSizeValue> stack) where TProperty : ISyntaxProperty<double> {
        foreach (var customization in stack.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontSizePropertyValue(customization.Value);
            builder.SetProperty<TProperty, double>(value, selector);
        }
    }

    private static void ApplyStaticFontUnderline<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontUnderlineValue> stack) where TProperty : ISyntaxProperty<bool> {
        foreach (var customization in stack.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontUnderlinePropertyValue(customization.Value);
            builder.SetProperty<TProperty, bool>(value, selector);
        }
    }

    /// <summary>
    /// The two overloads share a name and differ only in the stack's element type; the FontStyle
    /// and FontWeight stacks in ApplyStaticStyle select them by that type.
    /// </summary>
    private static void ApplyStaticFontWeightStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontStyleValue> stack) where TProperty : ISyntaxProperty<Library.Serializable.Typography.FontStyle> {
        foreach (var customization in stack.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontStylePropertyValue(customization.Value);
            builder.SetProperty<TProperty, Library.Serializable.Typography.FontStyle>(value, selector);
        }
    }

    private static void ApplyStaticFontWeightStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontWeightValue> stack) where TProperty : ISyntaxProperty<FontWeight> {
        foreach (var customization in stack.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = new FontWeightPropertyValue(customization.Value);
            builder.SetProperty<TProperty, FontWeight>(value, selector);
        }
    }

    /// <summary>
    /// Applies each static customization stack of the style with StaticFormatting origin where a
    /// value type is passed, after all defaults have been registered. Fill and border color target
    /// the nodes themselves, and the other stacks target descendants.
    /// </summary>
    private static void ApplyStaticStyle(SyntaxPackageBuilder builder, IStaticGanttObjectStyle style) {
        ApplyStaticColorStyling<FillProperty>(builder, style.FillColor);
        ApplyStaticFontSizeStyle<FontSizeProperty>(builder, style.FontSize);
        ApplyStaticFontColorStyle<ForegroundProperty>(builder, style.FontColor);
        ApplyStaticFontFamily<FontFamilyProperty>(builder, style.FontFamily);
        ApplyStaticFontUnderline<FontUnderlineProperty>(builder, style.FontUnderline);
        ApplyStaticFontWeightStyle<FontStyleProperty>(builder, style.FontStyle);
        ApplyStaticFontWeightStyle<FontWeightProperty>(builder, style.FontWeight);
        ApplyStaticStyle<double, LineThicknessProperty>(builder, style.LineThickness);
        ApplyStaticStyle<MarkerKind, MarkerKindProperty>(builder, style.MarkerKind);
        ApplyStaticStyle<double, BorderThicknessProperty>(builder, style.BorderThickness);
        ApplyStaticColorStyling<BorderColorProperty>(builder, style.BorderColor);
        ApplyStaticStyle<bool, VisibilityProperty>(builder, style.LabelVisibility);
        ApplyStaticStyle<Line, LineProperty>(builder, style.LineDashStyle);
        ApplyStaticStyle<IPattern, PatternProperty>(builder, style.Pattern);
        ApplyStaticStyle<DateTimeInvariantFormat, DateFormatProperty>(builder, style.Format);
        // Text inside processes is switched to Wrap with StaticFormatting origin, while the
        // defaults give plot-area text NoWrap and ellipsis trimming.
        var processLabelSelector = new TextWithinSelector(new AnnotationTypeSelector<GanttProcessAnnotation>());
        builder.SetProperty<TextWrappingProperty, TextWrapping>(TextWrapping.Wrap, processLabelSelector, PropertyOrigin.StaticFormatting);
        // Label calculations are set directly on the target's selector, not on its descendants,
        // and no origin argument is passed.
        foreach (var customization in style.LabelCalculation.Customizations) {
            var selector = customization.Target.GetSelector();
            builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(customization.Value), selector);
        }
    }

    /// <summary>
    /// Generic path for stacks whose values are stored as they are. The selector is widened to
    /// descendants of each target, and every value is tagged StaticFormatting.
    /// </summary>
    private static void ApplyStaticStyle<TValue, TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<TValue> style) where TProperty: ISyntaxProperty<TValue> {
        foreach (var customization in style.Customizations) {
            var selector = new DescendantsOfSelector(customization.Target.GetSelector());
            var value = customization.Value;
            builder.SetProperty<TProperty, TValue>(value, selector, PropertyOrigin.StaticFormatting);
        }
    }

    /// <summary>
    /// Builds the plot-area content of one activity row. Its children are ordered bars, processes,
    /// milestones, then brackets. Milestones and brackets belong to this row only when their
    /// position names this activity's key, and they are not checked against the axis bounds.
    /// </summary>
    private static SyntaxNode ChildNodeGanttPlotArea(GanttObject ganttObject, GanttPlotAnnotation plotAnnotation, GanttActivity activity) {
        // One graphics annotation instance is shared by all child nodes of this row, while each
        // node wrapping it is created separately.
        var graphicsAnnotation = new GanttGraphicsAnnotation(ganttObject);
        var processNodes = activity.Processes.Select(x => {
            var annotation = new GanttProcessAnnotation(ganttObject, x.Key, x.StartDate, x.EndDate, x.Label);
            return SyntaxNode.Create(annotation, [SyntaxNode.Create(graphicsAnnotation, [])]);
        }).ToArray();
        var barNodes = activity.Bars.Select(x => {
            var annotation = new GanttBarAnnotation(ganttObject, x.Key, x.StartDate, x.EndDate, x.Label);
            return SyntaxNode.Create(annotation, [SyntaxNode.Create(graphicsAnnotation, [])]);
        }).ToArray();
        var milestones = ganttObject
            .Structure
            .Milestones
            .Where(x => x.Position is GanttActivityMilestonePosition position && position.ActivityKey == activity.StructureKey)
            .Select(x => {
                var annotation = new GanttMilestoneAnnotation(ganttObject, x.Key, x.DateTime, x.Position, x.Label);
                return SyntaxNode.Create(annotation, [SyntaxNode.Create(graphicsAnnotation, [])]);
            });
        var brackets = ganttObject
            .Structure
            .Brackets
            .Where(x => x.Position is GanttActivityBracketPosition position && position.ActivityKey == activity.StructureKey);
        // Lazy sequence; it is materialized together with the other children by ToImmutableList
        // below.
        var bracketNodes = CreateBracketNodes(ganttObject, brackets);

        // The shared plot annotation from CreateSyntaxPackage becomes the annotation of this row's
        // plot-area node.
        return SyntaxNode.Create(plotAnnotation, barNodes.Concat(processNodes).Concat(milestones).Concat(bracketNodes).ToImmutableList());
    }

    /// <summary>
    /// Plot-area columns get the Gantt content; every other column gets a cell label whose text
    /// flow inherits the cell's data.
    /// </summary>
    private static SyntaxNode ChildNode(GanttObject ganttObject, GanttPlotAnnotation plotAnnotation, GanttActivity activity, StructureDimensionResult column) {
        if (column.DimensionType == DimensionType.GanttPlotArea) {
            return ChildNodeGanttPlotArea(ganttObject, plotAnnotation, activity);
        }

        var gnattCellAnnotation = new GanttCellLabelAnnotation(ganttObject, column.StructureKey, activity.StructureKey);
        var textFlowNode = SyntaxNode.Create(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance), []);
        return SyntaxNode.Create(gnattCellAnnotation, [textFlowNode]);
    }

    /// <summary>
    /// Yields border nodes for a grid of R rows and C columns. Leading edges appear only for the
    /// first column and first row, and every cell yields its trailing right and bottom edge, so
    /// each edge is produced once. Example: 3 rows and 2 columns give 3·2·2 + 3 + 2 = 17 nodes,
    /// which equals 3 rows × 3 vertical lines plus 2 columns × 4 horizontal lines.
    /// </summary>
    private static IEnumerable<SyntaxNode> CreateBorderNodes(GanttObject ganttObject, ImmutableArray<StructureDimensionResult> columns, ImmutableArray<StructureDimensionResult> rows) {
        for (var r = 0; r < rows.Length; r++) {
            for (var c = 0; c < columns.Length; c++) {
                var columnKey = columns[c].StructureKey;
                var rowKey = rows[r].StructureKey;

                // Left edge of the grid: null is passed on the side that has no column, and the
                // current column key on the other.
                if (c == 0) {
                    yield return new SyntaxNode(new VerticalBorderSyntaxAnnotation(
                        ganttObject,
                        c,
                        r,
                        rowKey,
                        null,
                        columnKey));
                }
                
                // Top edge of the grid, built the same way with rows in place of columns.
                if (r == 0) {
                    yield return new SyntaxNode(new HorizontalBorderSyntaxAnnotation(
                        ganttObject,
                        r,
                        c,
                        columnKey,
                        null,
                        rowKey));
                }


                // Null for the last column, since its right edge has no following column.
                var columnTrailingKey = c + 1 < columns.Length ? columns[c + 1].StructureKey : (StructureDimensionKey?)null;
                yield return new SyntaxNode(new VerticalBorderSyntaxAnnotation(
                    ganttObject,
                    c + 1,
                    r,
                    rowKey,
                    columnKey,
                    columnTrailingKey));

                // Null for the last row; when a footer row exists, that is the footer.
                var rowTrailingKey = r + 1 < rows.Length ? rows[r + 1].StructureKey : (StructureDimensionKey?)null;
                yield return new SyntaxNode(new HorizontalBorderSyntaxAnnotation(
                    ganttObject,
                    r + 1,
                    c,
                    columnKey,
                    rowKey,
                    rowTrailingKey));
            }
        }
    }

    /// <summary>
    /// Lazy; each bracket gets its own annotation and its own graphics child node.
    /// ApplyDefaultBracketProperties styles those graphics nodes through their bracket ancestor.
    /// </summary>
    private static IEnumerable<SyntaxNode> CreateBracketNodes(GanttObject ganttObject, IEnumerable<GanttBracket> brackets) {
        foreach (var bracket in brackets) {
            var bracketAnnotation = new GanttBracketAnnotation(ganttObject, bracket.Key, bracket.StartDate, bracket.EndDate, bracket.Position, bracket.Label);
            var graphicsAnnotation = SyntaxNode.Create(new GanttGraphicsAnnotation(ganttObject), []);
            yield return SyntaxNode.Create(bracketAnnotation, [graphicsAnnotation]);
        }
    }

    /// <summary>
    /// activityIndex keeps counting across swimlanes and is not reset per swimlane, so rows stay
    /// contiguous. With two activities in the first swimlane and three in the second, the second
    /// swimlane's first activity gets index 2, which is row 3.
    /// </summary>
    private static IEnumerable<SyntaxNode> CreateSwimlaneNodes(GanttObject ganttObject, GanttPlotAnnotation plot, ImmutableArray<StructureDimensionResult> columns) {
        var activityIndex = 0;

        foreach (var swimlane in ganttObject.Structure.Swimlanes) {
            var activityNodes = ImmutableList.CreateBuilder<SyntaxNode>();
            for (var i = 0; i < swimlane.Activities.Count; i++) {
                var activity = swimlane.Activities[i];
                var cells = ActivityCells(ganttObject, plot, activity, activityIndex, columns);
                // The activity node carries the indentation level that the indentation selectors
                // in ApplyDefaultMarginProperties test.
                activityNodes.Add(SyntaxNode.Create(new GanttActivityAnnotation(ganttObject, activity.StructureKey, activity.IndentationLevel), cells.ToImmutableList()));
                activityIndex++;
            }

            yield return SyntaxNode.Create(new GanttSwimlaneAnnotation(ganttObject, swimlane.Key), activityNodes.ToImmutable());
        }
    }

    /// <summary>
    /// Builds the row 0 cell of one column. The plot column holds a date axis with empty cell data.
    /// Other columns show the matching structure column's header, or Text.Empty when the lookup
    /// gives no value.
    /// </summary>
    private static SyntaxNode HeaderCell(GanttObject ganttObject, StructureDimensionResult column, int columnIndex, DateAxisConfiguration dateAxisConfiguration) {
        ConcreteDataPointer data;
        SyntaxNode child;
        if (column.StructureKey == GanttColumn.PlotColumnKey) {
            // The column set aside for the plot area, which holds the date axis.
            var textFlowNode = SyntaxNode.Create(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance), []);
            // One category label per date axis level, all sharing the same text flow node
            // instance. Their formats are set per level in ApplyDefaultDateFormatProperties.
            var labelNodes = DateAxisLevel.All().Select(x => SyntaxNode.Create(new CategoryLabelAnnotation(ganttObject, InheritDataPointer.Instance, x), [textFlowNode])).ToImmutableList();
            child = SyntaxNode.Create(new DateAxisAnnotation(ganttObject, dateAxisConfiguration), labelNodes);
            data = new ConcreteDataPointer(Text.Empty);
        }
        else {
            // other columns
            var gnattCellAnnotation = new GanttCellLabelAnnotation(ganttObject, column.StructureKey, GanttStructure.HeaderRowKey);
            var textFlowNode = SyntaxNode.Create(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance), []);
            child = SyntaxNode.Create(gnattCellAnnotation, [textFlowNode]);
            // The header is looked up by structure key among the object's columns and wrapped in a
            // concrete pointer, which the child text flow inherits.
            data = ganttObject.Structure.Columns
                .Where(x => x.StructureKey == column.StructureKey)
                .MaybeExclusive()
                .PipeMaybe(x => x.Header)
                .GetValueOrDefault(Text.Empty)
                .Pipe(x => new ConcreteDataPointer(x));
        }

        return SyntaxNode.Create(new CellSyntaxAnnotation(
                ganttObject,
                data,
                columnIndex,
                0,
                new CellStructureKey(column.StructureKey, GanttStructure.HeaderRowKey),
                1,
                1,
                column.DimensionType,
                DimensionType.Header),
            [child]);
    }

    private static IEnumerable<SyntaxNode> HeaderCells(GanttObject ganttObject, ImmutableArray<StructureDimensionResult> columns, DateAxisConfiguration dateAxisConfiguration) {
        return columns.Select((column, columnIndex) => HeaderCell(ganttObject, column, columnIndex, dateAxisConfiguration));
    }

    /// <summary>
    /// Builds a single label node template and appends it to bar nodes. The FakeChildSelector tests
    /// the label as if it were already a child, so only bars where the customization selector and
    /// visibility accept that child receive it.
    /// </summary>
    private static ISyntaxPackage InjectBarLabelNodes(ISyntaxPackage package, GanttObject ganttObject, SelectorCustomization<ILabelPlacement> customization) {
        var barLabelAnnotation = new GanttBarLabelAnnotation(ganttObject, InheritDataPointer.Instance, customization.Value);
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance));
        var labelNode = SyntaxNode.Create(barLabelAnnotation, [textFlowNode]);
        var selector = new AnnotationTypeSelector<GanttBarAnnotation>();
        var selectorAcceptFakedLabelNode = new AllSelector(selector, new FakeChildSelector(labelNode, new AllSelector(customization.Selector, new IsVisibleSelector())));

        // Bars default to the milestone Bottom placement, which maps to centered alignment. A Left
        // placement aligns the text Right and a Right placement aligns it Left, so the label sits
        // on the side named by the placement.
        if (customization.Value is GanttMilestoneLabelPlacement placement) {
            var horizontalAlignment = HorizontalAlignment.Center;
            if (placement == GanttMilestoneLabelPlacement.Left) {
                horizontalAlignment = HorizontalAlignment.Right;
            }
            else if (placement == GanttMilestoneLabelPlacement.Right) {
                horizontalAlignment = HorizontalAlignment.Left;
            }

            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, new DescendantsOfSelector(customization.Selector));
        }

        return package.InjectNode(labelNode, selectorAcceptFakedLabelNode, InjectionMode.Append);
    }

    /// <summary>
    /// Every visible bracket gets a label with the fixed outside placement. The label must pass the
    /// bracket label type check and the visibility check as a fake child, and the default
    /// visibility is true from ApplyDefaultGanttProperties.
    /// </summary>
    private static ISyntaxPackage InjectBracketLabelNodes(ISyntaxPackage package, GanttObject ganttObject) {
        var bracketLabelAnnotation = new GanttBracketLabelAnnotation(ganttObject, InheritDataPointer.Instance, LabelPlacementOutside.Instance);
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance));
        var labelNode = SyntaxNode.Create(bracketLabelAnnotation, [textFlowNode]);
        var selector = new AnnotationTypeSelector<GanttBracketAnnotation>();
        var selectorAcceptFakedLabelNode = new FakeChildSelector(labelNode, new AllSelector(new AnnotationTypeSelector<GanttBracketLabelAnnotation>(), new IsVisibleSelector()));

        return package.InjectNode(labelNode, new AllSelector(selector, selectorAcceptFakedLabelNode), InjectionMode.Append);
    }

    /// <summary>
    /// Appends a shade node to each bracket whose fake shade child passes the type and visibility
    /// checks. Pattern, fill and visibility of these nodes come from ApplyDefaultBracketProperties.
    /// </summary>
    private static ISyntaxPackage InjectBracketShadeNodes(ISyntaxPackage package, GanttObject ganttObject) {
        var bracketShadeAnnotation = new GanttBracketShadeAnnotation(ganttObject);
        var shadeNode = SyntaxNode.Create(bracketShadeAnnotation, []);
        var selector = new AnnotationTypeSelector<GanttBracketAnnotation>();
        var selectorAcceptFakedShadeNode = new FakeChildSelector(shadeNode, new AllSelector(new AnnotationTypeSelector<GanttBracketShadeAnnotation>(), new IsVisibleSelector()));

        return package.InjectNode(shadeNode, new AllSelector(selector, selectorAcceptFakedShadeNode), InjectionMode.Append);
    }

    /// <summary>
    /// Same pattern as the bar labels but for milestones. The milestone placement sets the
    /// horizontal alignment of descendants of the customization's target, and the label is appended
    /// to every accepted milestone node.
    /// </summary>
    private static ISyntaxPackage InjectMilestoneLabelNodes(ISyntaxPackage package, GanttObject ganttObject, SelectorCustomization<ILabelPlacement> customization) {
        var milestoneLabelAnnotation = new GanttMilestoneLabelAnnotation(ganttObject, InheritDataPointer.Instance, customization.Value);
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance));
        var labelNode = SyntaxNode.Create(milestoneLabelAnnotation, [textFlowNode]);
        var selector = new AnnotationTypeSelector<GanttMilestoneAnnotation>();
        var selectorAcceptFakedLabelNode = new AllSelector(selector, new FakeChildSelector(labelNode, new AllSelector(customization.Selector, new IsVisibleSelector())));

        if (customization.Value is GanttMilestoneLabelPlacement placement) {
            var horizontalAlignment = HorizontalAlignment.Center;
            if (placement == GanttMilestoneLabelPlacement.Left) {
                horizontalAlignment = HorizontalAlignment.Right;
            }
            else if (placement == GanttMilestoneLabelPlacement.Right) {
                horizontalAlignment = HorizontalAlignment.Left;
            }

            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, new DescendantsOfSelector(customization.Selector));
        }

        return package.InjectNode(labelNode, selectorAcceptFakedLabelNode, InjectionMode.Append);
    }

    /// <summary>
    /// Unlike bars and milestones, process labels are appended to the graphics node under a
    /// process, not to the process itself. The fake child must also be a process label and match
    /// the customization selector.
    /// </summary>
    private static ISyntaxPackage InjectProcessLabelNodes(ISyntaxPackage package, GanttObject ganttObject, SelectorCustomization<ILabelPlacement> customization) {
        var placement = customization.Value;
        var processLabelAnnotation = new GanttProcessLabelAnnotation(ganttObject, InheritDataPointer.Instance, placement);
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(ganttObject, InheritDataPointer.Instance));
        var labelNode = SyntaxNode.Create(processLabelAnnotation, [textFlowNode]);
        var selector = new AllSelector(
            new AnnotationTypeSelector<GanttGraphicsAnnotation>(),
            new ChildOfSelector(new AnnotationTypeSelector<GanttProcessAnnotation>()));
        var selectorAcceptFakedLabelNode = new FakeChildSelector(
            labelNode,
            new AllSelector(
                new AnnotationTypeSelector<GanttProcessLabelAnnotation>(),
                customization.Selector,
                new IsVisibleSelector()));
        var composedSelector = new AllSelector(selector, selectorAcceptFakedLabelNode);

        // For inside placement, Base maps to Left, Center to Center, End to Right, and any other
        // value falls back to Left. The alignment targets only descendants of this exact label
        // node.
        if (customization.Value is LabelPlacementInside inside) {
            var horizontalAlignment = inside.Alignment switch {
                InsideLabelAlignment.Base => HorizontalAlignment.Left,
                InsideLabelAlignment.Center => HorizontalAlignment.Center,
                InsideLabelAlignment.End => HorizontalAlignment.Right,
                _ => HorizontalAlignment.Left
            };
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, new DescendantsOfSelector(new ExactNodeSelector(labelNode)));
        }

        return package.InjectNode(labelNode, composedSelector, InjectionMode.Append);
    }

    /// <summary>
    /// A bracket is hidden only when it lies wholly outside a manual bound, and touching counts as
    /// outside: a bracket ending exactly at the manual minimum, or starting exactly at the manual
    /// maximum, is dropped. Bounds in any other mode never hide it.
    /// </summary>
    private static bool IsVisible(GanttBracket bracket, DateAxisSettings dateAxisSettings) {
        if (dateAxisSettings.MinValue.Mode == AxisValueMode.Manual && bracket.EndDate <= dateAxisSettings.MinValue.Value) {
            return false;
        }

        if (dateAxisSettings.MaxValue.Mode == AxisValueMode.Manual && bracket.StartDate >= dateAxisSettings.MaxValue.Value) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Milestones use inclusive bounds, unlike brackets: one dated exactly at a manual minimum or
    /// maximum is still shown. Only a date strictly outside a manual bound hides it.
    /// </summary>
    private static bool IsVisible(GanttMilestone milestone, DateAxisSettings dateAxisSettings) {
        if (dateAxisSettings.MinValue.Mode == AxisValueMode.Manual && milestone.DateTime < dateAxisSettings.MinValue.Value) {
            return false;
        }

        if (dateAxisSettings.MaxValue.Mode == AxisValueMode.Manual && milestone.DateTime > dateAxisSettings.MaxValue.Value) {
            return false;
        }

        return true;
    }
}
