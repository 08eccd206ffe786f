/*
 * Builds the syntax package that renders a table object: it makes a node tree with one cell node
 * per column and row plus border nodes, then layers property assignments onto a single
 * SyntaxPackageBuilder. CreateSyntaxPackage fixes the order. The ambient context is registered
 * first, so later steps can resolve data and font keys through builder.AmbientContext. Next comes
 * the root node, which the per-cell interior-style step and the text-style step read back with
 * GetRootNode. Then come page and table defaults, data-driven styles, static customizations and
 * the design. The builder is the only state shared between steps, and each step adds properties
 * that pair a value with a selector.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Graphics;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Tables;
using IModifier=Dratanor.Oak.Core.Modification.IModifier;
using BaselineAlignment=Dratanor.Elements.Text.BaselineAlignment;
using DateTimeInvariantFormat=Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Calculations.LabelCalculations;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.Processes;

public static class TableObjectSyntaxPackageCreateProcess

{
    /// <summary>
    /// Order matters here: ApplyAmbientContext must run before ApplyPropertiesWithTextStyle, which
    /// resolves cell text and validates font keys through the ambient context, and ApplyRootNode
    /// must run before the two per-cell steps, which return early when the builder has no root
    /// node. An empty structure throws InvalidStructureException from CreateSyntaxNodes before any
    /// property is set.
    /// </summary>
    public static ISyntaxPackage CreateSyntaxPackage(
        IStructureResult structure,
        PipelineData data,
        ISyntaxNodeProducer owner,
        IFlagRepository flagRepository,
        ModifierCollection modifiers,
        TagCollection tagCollection,
        ResourceCollection resources,
        IDesignFactory designFactory,
        ImmutableArray<IPlotDefinition> plotDefinitions,
        IStaticTableObjectStyle style,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver,
        ObjectVersion tableObjectVersion,
        TableObjectKind kind,
        DesignKey designKey,
        bool wrapTextInLabel,
        INumberRunCache numberRunCache)
    {
        var builder = new SyntaxPackageBuilder();
        // The number run cache is handed to the builder before any node or property is added.
        builder.SetNumberRunCache(numberRunCache);
        ApplyAmbientContext(builder, data, flagRepository, modifiers, tagCollection, resources, plotDefinitions, fontResolver, colorSchemeResolver, colorResolver);
        // style.Graphics is passed as the per-cell graphics customization, so cells it covers get
        // a graphics node instead of a text flow.
        ApplyRootNode(builder, structure, owner, wrapTextInLabel, style.Graphics);
        PageObjectProcessor.ApplyPageObjectDefaults(builder, 0);
        ApplyTableObjectDefaultProperties(builder, tableObjectVersion);
        ApplyPropertiesWithCellInteriorStyle(builder, data, tableObjectVersion);
        ApplyPropertiesWithTextStyle(builder);
        ApplyStaticStyle(builder, style);
        // The design is the last step that writes properties, after the defaults, the data-driven
        // styles and the static style.
        ApplyTableObjectDesign(data, designFactory, kind, designKey, builder);
        var package = builder.ToPackage();
        // wrapTextInLabel acts twice: CreateSyntaxNodes wraps the text flow of each cell without
        // graphics in a CellLabelAnnotation node, and here the finished package is wrapped in a
        // decorator of type WrapLabelType.Table.
        return wrapTextInLabel
            ? new WrapTextAsLabelSyntaxPackageDecorator(package, WrapLabelType.Table)
            : package;
    }

    private static void ApplyTableObjectDesign(PipelineData data, IDesignFactory designFactory, TableObjectKind kind, DesignKey designKey, SyntaxPackageBuilder builder)
    {
        // The design comes from the table provider of the factory, chosen by both designKey and
        // kind, and writes its own properties into the same builder using the pipeline data.
        var tableDesignProvider = designFactory.Table;
        var design = tableDesignProvider.GetDesign(designKey, kind);
        design.ApplyDesign(builder, data);
    }

    private static void ApplyRootNode(SyntaxPackageBuilder builder, IStructureResult structure, ISyntaxNodeProducer owner, bool wrapTextInLabel, TableGraphicsCustomization? graphics = null)
    {
        // The whole table tree from CreateSyntaxNodes becomes the root of the package.
        var rootNode = CreateSyntaxNodes(structure, owner, wrapTextInLabel, graphics);
        builder.PushRootNode(rootNode);
    }

    /// <summary>
    /// Sets the baseline table properties, each tied to a selector; two of them depend on flags of
    /// the object version.
    /// </summary>
    public static void ApplyTableObjectDefaultProperties(SyntaxPackageBuilder builder, ObjectVersion tableObjectVersion)
    {
        // Every node gets a date format taken from the source value, marked with the Default
        // origin.
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
            new DateFormatFromSourceValue(PropertyOrigin.Default),
            new AllSelector());
        GraphicsSyntaxDefaults.ApplyAppearance(builder);
        // Text flows default to left alignment; the next two assignments target text flows that
        // also match a single number run or a single date-time run and set right alignment for
        // them.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right,
            new AllSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new SingleRunSelector<NumberRun>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right,
            new AllSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new SingleRunSelector<DateTimeRun>()));
        // Children of a text flow take their horizontal alignment by binding to the value of the
        // nearest ancestor text flow, so nested content follows whatever its text flow resolved
        // to, for example Right for a lone number run.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
            PropertyValueBinding.RelativePath<HorizontalAlignment, HorizontalAlignmentProperty>(new AncestorRelativeNodePath<TextFlowSyntaxAnnotation>()),
            new ChildOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()));
        GraphicsSyntaxDefaults.ApplyContentAlignment(builder);
        // Content under an image annotation is centered.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<ImageSyntaxAnnotation>()));

        // All
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(0),
            new AllSelector(
                new FilterDomainSelector(FilterDomain.Text),
                new DescendantsOfSelector(new AnnotationTypeSelector<HeaderUnderlinedSyntaxAnnotation>())));

        // Curve selectors
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(0), new AnnotationTypeSelector<AdornerSyntaxAnnotation>());
        // The direct children of a cell, which is the text flow, label or graphics node created in
        // CreateSyntaxNodes, get z-order 1.
        builder.SetProperty<ZOrderProperty, int>(1, new ChildOfSelector(new AnnotationTypeSelector<CellSyntaxAnnotation>()));
        // Axis defaults: value-axis labels get font size 9.0, value axes and gridlines get line
        // thickness 0.0, and category axes get 0.1.
        builder.SetProperty<FontSizeProperty, double>(9.0, new DescendantsOfSelector(new AnnotationTypeSelector<ValueAxisLabelAnnotation>()));
        builder.SetProperty<LineThicknessProperty, double>(0.0, new AnnotationTypeSelector<ValueAxisAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(0.1, new AnnotationTypeSelector<CategoryAxisAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(0.0, new AnnotationTypeSelector<GridlineAnnotation>());

        // total label
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(TotalLabelSplitCalculation.Instance), new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>());

        // Connectors
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(7f, 3f, 7f, 3f), new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());
        // Connector auxiliaries use the same 0.1 line thickness as category axes.
        builder.SetProperty<LineThicknessProperty, double>(0.1, new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>());
        // Internal clipping in the text box is disabled unless text alignment is prioritized over margin
        if (!tableObjectVersion.IsEnabled(ObjectVersionFlag.PrioritizeTextAlignmentOverMargin))
        {
            // When the flag is on, no clipping value is set here, so text flows keep whatever
            // another assignment or the property default provides.
            builder.SetProperty<InternalTextClippingProperty, bool>(false, new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
        }

        // Cell labels exist only when wrapTextInLabel is set and the cell has no graphics
        // customization, so without them this 6 spacing matches nothing.
        if (tableObjectVersion.IsEnabled(ObjectVersionFlag.AddParagraphSpacing))
        {
            builder.SetProperty<ParagraphSpacingProperty, double>(6, new DescendantsOfSelector(new AnnotationTypeSelector<CellLabelAnnotation>()));
        }
    }

    /// <summary>
    /// Registers one resolver per key type on the builder, so property values and data pointers can
    /// later turn keys into series, cell text, modifiers, colors, icons, tags, flags, fonts and
    /// resources.
    /// </summary>
    public static void ApplyAmbientContext(
        SyntaxPackageBuilder builder,
        PipelineData data,
        IFlagRepository flagRepository,
        ModifierCollection modifiers,
        TagCollection tagCollection,
        ResourceCollection resources,
        ImmutableArray<IPlotDefinition> plotDefinitions,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        // Merges the series of every plot into one resolver; an empty plot array leaves the empty
        // resolver.
        var seriesResolver = CreateValueSourceItemReferenceResolver(plotDefinitions);
        builder.AddToAmbientContext<SeriesKey, SeriesDefinition>(seriesResolver);
        // Cell text is resolved from the pipeline data; ApplyPropertiesWithTextStyle later passes
        // builder.AmbientContext to DataPointer.GetData to read the text of each text flow.
        builder.AddToAmbientContext<CellDataKey, Text>(new DataReferenceCollection(data));
        builder.AddToAmbientContext<ModifierKey, IModifier>(new ModifierReferenceCollection(modifiers));
        builder.AddToAmbientContext<IColorSchemePointer, IColorScheme>(colorSchemeResolver);
        builder.AddToAmbientContext<IExternalColorPointer, Color>(colorResolver);
        builder.AddToAmbientContext<IconKey, IconDefinition>(IconRepository.Instance);
        builder.AddToAmbientContext<TagKey, Maybe<Tag>>(tagCollection);
        // The flag repository is registered twice, under Key and under object, so lookups with
        // either key type reach the same definitions.
        builder.AddToAmbientContext<Key, FlagDefinition>(flagRepository);
        builder.AddToAmbientContext<object, FlagDefinition>(flagRepository);
        builder.AddToAmbientContext<FontFamilyKey, ImmutableFontFamily>(fontResolver);
        builder.AddToAmbientContext<ResourceItemKey, IResourceItem>(resources);
    }

    /// <summary>
    /// Creates a syntax tree for a <see cref="IStructureResult"/> object, that would render the table.
    /// </summary>
    /// <param name="structure">The structure.</param>
    /// <param name="owner">The owner of the syntax tree.</param>
    /// <param name="wrapTextInLabel">If true, the cells will use a Label as container.</param>
    /// <param name="graphics">Optional graphics customization.</param>
    public static ISyntaxTree CreateSyntaxTree(IStructureResult structure, ISyntaxNodeProducer owner, bool wrapTextInLabel, TableGraphicsCustomization? graphics = null)
    {
        // Shares the node construction with the package path, including its exception for a
        // structure without rows or columns.
        return new SyntaxTree(CreateSyntaxNodes(structure, owner, wrapTextInLabel, graphics));
    }

    /// <summary>
    /// Creates a syntax node for a <see cref="IStructureResult"/> object, that would render the table.
    /// </summary>
    /// <param name="structure">The structure.</param>
    /// <param name="owner">The owner of the syntax tree.</param>
    /// <param name="wrapTextInLabel">If true, the cells will use a Label as container.</param>
    /// <param name="graphics">Optional graphics customization.</param>
    public static SyntaxNode CreateSyntaxNodes(IStructureResult structure, ISyntaxNodeProducer owner, bool wrapTextInLabel, TableGraphicsCustomization? graphics = null)
    {
        // The root gets every cell node first, in column-major order, then all border nodes. For 2
        // columns and 3 rows that gives 6 cells, (2+1)×3 = 9 vertical borders and 2×(3+1) = 8
        // horizontal borders, 23 children in all.
        var columns = structure.Columns;
        var rows = structure.Rows;

        // A single missing dimension is enough to reject the structure, because cells and borders
        // are indexed by both.
        if (columns.Length == 0 || rows.Length == 0)
        {
            throw new InvalidStructureException("Need both rows and columns to create a table");
        }

        var children = new List<SyntaxNode>();

        // Layout cells
        // (done *before* setting borders, because all border elements are added as descendents on the cells,
        // which means that they will overlap the cells otherwise)
        for (int i = 0; i < columns.Length; ++i)
        {
            for (int j = 0; j < rows.Length; ++j)
            {
                // GetCell takes the column index first and the row index second.
                var cellGridProperties = structure.GetCell(i, j);
                // The DimensionType of the column and the row are passed into the cell annotation
                // as its horizontal and vertical values.
                var horizontalAlignment = columns[i].DimensionType;
                var verticalAlignment = rows[j].DimensionType;

                SyntaxNode textNode;
                // A graphics customization found for the structure key of the cell replaces the
                // text flow entirely; such a cell is never wrapped in a label, even when
                // wrapTextInLabel is true.
                if (graphics != null && graphics.TryGetGraphics(cellGridProperties.StructureKey, out var cellGraphics))
                {
                    textNode = GraphicsSyntaxNodeFactory.Create(cellGraphics, owner, InheritDataPointer.Instance, 0);
                }
                else
                {
                    // The text flow holds InheritDataPointer.Instance rather than a key of its
                    // own; the cell node above it carries the SpecificDataPointer with the data
                    // key of the cell.
                    textNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
                    if (wrapTextInLabel)
                    {
                        textNode = new SyntaxNode(new CellLabelAnnotation(owner, cellGridProperties.StructureKey), textNode);
                    }
                }

                // Each cell sits at column i, row j and spans exactly one column and one row.
                var cellNode = new SyntaxNode(
                    new CellSyntaxAnnotation(owner, new SpecificDataPointer(cellGridProperties.DataKey), i, j, cellGridProperties.StructureKey, 1, 1, horizontalAlignment, verticalAlignment),
                    textNode);
                children.Add(cellNode);
            }
        }

        for (int i = 0; i < columns.Length; ++i)
        {
            for (int j = 0; j < rows.Length; ++j)
            {
                var column = structure.Columns[i].StructureKey;
                var row = structure.Rows[j].StructureKey;

                // The outer left edge is added only in the first column, with null on its left
                // side and the current column on its right.
                if (0 == i)
                {
                    children.Add(new SyntaxNode(
                        new VerticalBorderSyntaxAnnotation(owner, i, j, row, null, column)));
                }

                // The outer top edge is added only in the first row, with null above and the
                // current row below.
                if (0 == j)
                {
                    children.Add(new SyntaxNode(
                        new HorizontalBorderSyntaxAnnotation(owner, j, i, column, null, row)));
                }

                // vertical divider between left cell and right cell
                var exterior = i + 1 < columns.Length ? structure.Columns[i + 1].StructureKey : (StructureDimensionKey?)null;
                children.Add(new SyntaxNode(
                    new VerticalBorderSyntaxAnnotation(owner, i + 1, j, row, column, exterior)));

                // horizontal divider between upper cell and lower cell
                var secondary = j + 1 < rows.Length ? structure.Rows[j + 1].StructureKey : (StructureDimensionKey?)null;
                children.Add(new SyntaxNode(
                    new HorizontalBorderSyntaxAnnotation(owner, j + 1, i, column, row, secondary)));
            }
        }

        var immutableChildren = children.ToImmutableList();
        // The root annotation keeps the column and row definitions next to the flat list of cell
        // and border children.
        var node = new SyntaxNode(new TableObjectSyntaxAnnotation(columns, rows, owner), immutableChildren);
        return node;
    }

    /// <summary>
    /// applies syntax properties from the cell interior style.
    /// </summary>
    private static void ApplyPropertiesWithCellInteriorStyle(SyntaxPackageBuilder builder, PipelineData data, ObjectVersion objectVersion)
    {
        // A null data argument throws even when the builder has no root node, because this check
        // comes before GetRootNode.
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // The version flag is read once and passed to every cell, so text alignment from data is
        // either applied to all cells or to none.
        bool textAlignmentEnabled = objectVersion.IsEnabled(ObjectVersionFlag.TextAlignmentFromData);

        var borders = ImmutableDictionary.CreateBuilder<CellStructureKey, CellBorders>();
        var root = builder.GetRootNode();
        if (root is null)
        {
            return;
        }

        // Only direct children annotated as cells are visited; border nodes sit at the same level
        // but are skipped by the type filter.
        foreach (var cellPath in new SyntaxNodePath(root).GetDirectDescendents<CellSyntaxAnnotation>())
        {
            var annotation = (CellSyntaxAnnotation)cellPath.Current.Annotation;
            // Only cells with a specific data key can be styled, because their content is looked
            // up in the pipeline data by that key.
            if (annotation.DataPointer is SpecificDataPointer pointer)
            {
                var content = data.GetCell(pointer.DataKey);
                ApplyCellInteriorStyle(builder, content, annotation, textAlignmentEnabled);
                var cellBorders = content.InteriorStyle.Borders;
                if (!cellBorders.IsEmpty)
                {
                    // Cells with empty borders are left out of the map; the builder's Add throws
                    // if two cells share a structure key.
                    borders.Add(annotation.StructureKey, cellBorders);
                }
            }
        }

        // Border properties are set only when at least one cell defines borders, so tables without
        // cell borders keep the border values from other steps.
        if (borders.Count != 0)
        {
            ApplyCellBorders(builder, borders.ToImmutable());
        }
    }

    /// <summary>
    /// Applies five border properties (thickness, z-order, visibility, color and line style) to
    /// every horizontal and vertical border node; each value object receives the whole map of cell
    /// borders, and which entry applies to a given border node is decided inside those value types.
    /// </summary>
    private static void ApplyCellBorders(SyntaxPackageBuilder builder, ImmutableDictionary<CellStructureKey, CellBorders> cellBorders)
    {
        var selector = AnySelector.Create(
        [
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
            new AnnotationTypeSelector<VerticalBorderSyntaxAnnotation>()
        ]);

        builder.SetProperty<BorderThicknessProperty, double>(
            new BorderStyleThicknessValue(cellBorders),
            selector);
        builder.SetProperty<ZOrderProperty, int>(
            new BorderStyleZOrderValue(cellBorders),
            selector);
        builder.SetProperty<BorderVisibilityProperty, bool>(
            new BorderStyleVisibilityValue(cellBorders),
            selector);
        builder.SetProperty<BorderColorProperty, Color>(
            new BorderStyleColorValue(cellBorders),
            selector);
        builder.SetProperty<BorderLineStyleProperty, BorderLineStyle>(
            new BorderStyleLineStyleValue(cellBorders),
            selector);
    }

    /// <summary>
    /// Copies the fill color and, when enabled, the text alignment of one content cell onto the
    /// nodes of that cell, selected by its structure key.
    /// </summary>
    private static void ApplyCellInteriorStyle(SyntaxPackageBuilder builder, ContentCell content, CellSyntaxAnnotation annotation, bool textAlignmentEnabled)
    {
        var fillColor = content.InteriorStyle.Background;
        if (fillColor.HasValue)
        {
            // The fill targets nodes that match both the descendant-of-this-cell selector and the
            // cell annotation type.
            builder.SetProperty<FillProperty, Color>(
                fillColor.Value,
                new AllSelector(
                [
                    new DescendantOfCellSelector(annotation.StructureKey),
                    new AnnotationTypeSelector<CellSyntaxAnnotation>()
                ]));
        }

        var style = content.Content.TextStyleForContent();
        // Alignment from data needs both the version flag and an explicit alignment in the text
        // style of the content; otherwise the default alignment from
        // ApplyTableObjectDefaultProperties stays.
        if (textAlignmentEnabled && style.HorizontalAlignment.HasValue)
        {
            // The alignment targets nodes inside this cell that are descendants of a text flow.
            builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                MapTextAlignment(style.HorizontalAlignment.Value),
                new AllSelector(
                [
                    new DescendantOfCellSelector(annotation.StructureKey),
                    new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()),
                ]));
        }
    }

    /// <summary>
    /// Each customization in the stack, in its stored order, gets its selector from its own target;
    /// color values are marked explicitly with the StaticFormatting origin.
    /// </summary>
    private static void ApplyStaticColorStyling<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IColorPointer> stack) where TProperty : ISyntaxProperty<Color>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new ColorPropertyValue(customization.Value, PropertyOrigin.StaticFormatting);
            builder.SetProperty<TProperty, Color>(value, selector);
        }
    }

    /// <summary>
    /// Same loop as the color helper, but the raw value is wrapped in FontColorPropertyValue and no
    /// origin is passed here.
    /// </summary>
    private static void ApplyStaticFontColorStyling<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontColorValue> stack) where TProperty : ISyntaxProperty<Color>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new FontColorPropertyValue(customization.Value);
            builder.SetProperty<TProperty, Color>(value, selector);
        }
    }

    /// <summary>
    /// Each customization's font size value is wrapped in FontSizePropertyValue and set on the
    /// selector of its target.
    /// </summary>
    private static void ApplyStaticFontSizeStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontSizeValue> stack) where TProperty : ISyntaxProperty<double>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new FontSizePropertyValue(customization.Value);
            builder.SetProperty<TProperty, double>(value, selector);
        }
    }

    /// <summary>
    /// Font style values are wrapped in FontStylePropertyValue, one assignment per customization.
    /// </summary>
    private static void ApplyStaticFontStyle<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontStyleValue> stack) where TProperty : ISyntaxProperty<FontStyle>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new FontStylePropertyValue(customization.Value);
            builder.SetProperty<TProperty, FontStyle>(value, selector);
        }
    }

    /// <summary>
    /// Underline values are wrapped in FontUnderlinePropertyValue, one assignment per
    /// customization.
    /// </summary>
    private static void ApplyStaticFontUnderline<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontUnderlineValue> stack) where TProperty : ISyntaxProperty<bool>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new FontUnderlinePropertyValue(customization.Value);
            builder.SetProperty<TProperty, bool>(value, selector);
        }
    }

    /// <summary>
    /// Font weight values are wrapped in FontWeightPropertyValue, one assignment per customization.
    /// </summary>
    private static void ApplyStaticFontWeight<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IFontWeightValue> stack) where TProperty : ISyntaxProperty<FontWeight>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new FontWeightPropertyValue(customization.Value);
            builder.SetProperty<TProperty, FontWeight>(value, selector);
        }
    }

    /// <summary>
    /// Paragraph spacing values are wrapped in FontSizePropertyValue's counterpart,
    /// ParagraphSpacingPropertyValue, and set on the selector of each target.
    /// </summary>
    private static void ApplyStaticParagraphSpacing<TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<IParagraphSpacingValue> stack) where TProperty : ISyntaxProperty<double>
    {
        foreach (var customization in stack.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = new ParagraphSpacingPropertyValue(customization.Value);
            builder.SetProperty<TProperty, double>(value, selector);
        }
    }

    /// <summary>
    /// Applies the user customizations of the static style, one stack per property, and then lets
    /// the border and graphics parts of the style write their own properties into the builder.
    /// </summary>
    private static void ApplyStaticStyle(SyntaxPackageBuilder builder, IStaticTableObjectStyle style)
    {
        ApplyStaticFontSizeStyle<FontSizeProperty>(builder, style.FontSize);
        ApplyStaticFontWeight<FontWeightProperty>(builder, style.FontWeight);
        ApplyStaticStyle<HorizontalAlignment, HorizontalAlignmentProperty>(builder, style.HorizontalAlignment);
        ApplyStaticFontStyle<FontStyleProperty>(builder, style.FontStyle);
        ApplyStaticFontColorStyling<ForegroundProperty>(builder, style.FontColor);
        ApplyStaticFontUnderline<FontUnderlineProperty>(builder, style.FontUnderline);
        ApplyStaticColorStyling<FillProperty>(builder, style.Background);
        // The same color helper serves fill, secondary fill and graphics border color; only the
        // property type argument differs.
        ApplyStaticColorStyling<SecondaryFillProperty>(builder, style.SecondaryBackground);
        ApplyStaticColorStyling<BorderColorProperty>(builder, style.GraphicsBorderColor);
        ApplyStaticStyle<double, BorderThicknessProperty>(builder, style.GraphicsBorderThickness);
        ApplyStaticParagraphSpacing<ParagraphSpacingProperty>(builder, style.ParagraphSpacing);
        style.Border.ApplyProperties(builder);
        style.Graphics.ApplyProperties(builder);
    }

    /// <summary>
    /// Used for stacks whose values can be set directly: the raw value goes to SetProperty together
    /// with the StaticFormatting origin.
    /// </summary>
    private static void ApplyStaticStyle<TValue, TProperty>(SyntaxPackageBuilder builder, StaticCustomizationStack<TValue> style) where TProperty : ISyntaxProperty<TValue>
    {
        foreach (var customization in style.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var value = customization.Value;
            builder.SetProperty<TProperty, TValue>(value, selector, PropertyOrigin.StaticFormatting);
        }
    }

    /// <summary>
    /// Add returns a resolver, which is assigned back to the local each time, so the series of all
    /// plots build up in plot order.
    /// </summary>
    private static SeriesDefinitionReferenceResolver CreateValueSourceItemReferenceResolver(ImmutableArray<IPlotDefinition> plotDefinitions)
    {
        var resolver = SeriesDefinitionReferenceResolver.Empty;
        foreach (var plot in plotDefinitions)
        {
            resolver = resolver.Add(plot.Series);
        }

        return resolver;
    }

    /// <summary>
    /// Justified and any other unlisted value fall back to left alignment, because the mapping has
    /// no justified horizontal alignment.
    /// </summary>
    private static HorizontalAlignment MapTextAlignment(TextAlignment textAlignment) => textAlignment switch
    {
        TextAlignment.Left => HorizontalAlignment.Left,
        TextAlignment.Right => HorizontalAlignment.Right,
        TextAlignment.Center => HorizontalAlignment.Center,
        TextAlignment.Justified => HorizontalAlignment.Left,
        _ => HorizontalAlignment.Left,
    };

    /// <summary>
    /// applies syntax properties involving text.
    /// </summary>
    private static void ApplyPropertiesWithTextStyle(SyntaxPackageBuilder builder)
    {
        // This flag becomes true once any resolved text has at least one block, and the guard
        // below keeps it true after that. For example, a first cell with null text and a second
        // with two blocks ends with true.
        bool textStylingFromData = false;

        var root = builder.GetRootNode();
        if (root is null)
        {
            return;
        }

        // Visits every text flow in the tree, not only the direct children of cells, and resolves
        // its text through the ambient context.
        foreach (var textNodePath in new SyntaxNodePath(root).GetDescendents<TextFlowSyntaxAnnotation>(-1))
        {
            var text = DataPointer.GetData(textNodePath, builder.AmbientContext);
            if (text is not null)
            {
                if (!textStylingFromData)
                {
                    textStylingFromData = text.Blocks.Any();
                }

                foreach (var block in text.Blocks)
                {
                    // Each block is dispatched by type to set per-run font families.
                    ApplyPropertiesWithTextStyle(builder, block);
                }
            }
        }

        // The font weight, style, size, color, underline and baseline values are bound to the data
        // only when some cell has text blocks; the bindings then apply to all nodes.
        if (textStylingFromData)
        {
            var allSelector = new AllSelector();
            builder.SetProperty<FontWeightProperty, FontWeight>(new FontWeightPropertyValue(new FontWeightFromDataValue()), allSelector);
            builder.SetProperty<FontStyleProperty, FontStyle>(new FontStylePropertyValue(new FontStyleFromDataValue()), allSelector);
            builder.SetProperty<FontSizeProperty, double>(new FontSizePropertyValue(new FontSizeFromDataValue()), allSelector);
            builder.SetProperty<ForegroundProperty, Color>(new FontColorPropertyValue(new FontColorFromDataValue(true)), allSelector);
            builder.SetProperty<FontUnderlineProperty, bool>(new FontUnderlinePropertyValue(new FontUnderlineFromDataValue()), allSelector);
            builder.SetProperty<BaselineAlignmentProperty, BaselineAlignment>(new BaselineAlignmentPropertyValue(new BaselineAlignmentFromDataValue()), allSelector);
        }
    }

    private static void ApplyPropertiesWithTextStyle(SyntaxPackageBuilder builder, IBlock block)
    {
        // Only paragraphs and list blocks are handled; a null block or any other type throws
        // NotSupportedException naming the type or "<null>".
        switch (block)
        {
            case Paragraph paragraph:
                ApplyPropertiesWithTextStyle(builder, paragraph);
                break;
            case ListBlock listBlock:
                ApplyPropertiesWithTextStyle(builder, listBlock);
                break;
            default:
                throw new NotSupportedException("Unsupported block type: [" + (block?.GetType().ToString() ?? "<null>") + "]");
        }
    }

    private static void ApplyPropertiesWithTextStyle(SyntaxPackageBuilder builder, IInline inline)
    {
        // A null inline throws instead of being skipped.
        if (inline is null)
        {
            throw new ArgumentNullException(nameof(inline));
        }

        var textStyle = inline.TextStyle;
        // The selector targets exactly this run, so each run can carry its own font family.
        var selector = new RunSelector(inline);

        // No property is set when the run has no font family or uses the default family.
        if (null != textStyle.FontFamily && !Equals(textStyle.FontFamily, ImmutableFontFamily.Default))
        {
            var key = FontFamilyKey.Create(textStyle.FontFamily);
            var value = new FontFamilyPropertyValue(key, PropertyOrigin.Default);
            // The key is checked against the ambient context, where the font resolver was
            // registered; an unavailable font is reported as a notification with its invariant
            // name instead of stopping the build.
            if (value.Validate(builder.AmbientContext))
            {
                builder.SetProperty<FontFamilyProperty, ImmutableFontFamily>(value, selector);
            }
            else
            {
                builder.ReportNotification(new FontNotAvailableNotification(key.InvariantName));
            }
        }
    }

    private static void ApplyPropertiesWithTextStyle(SyntaxPackageBuilder builder, ListBlock listBlock)
    {
        // The blocks of all list items are flattened and sent back through the block dispatcher,
        // so lists nested inside items are handled recursively.
        foreach (var block in listBlock.Items.SelectMany(x => x.Blocks))
        {
            ApplyPropertiesWithTextStyle(builder, block);
        }
    }

    private static void ApplyPropertiesWithTextStyle(SyntaxPackageBuilder builder, Paragraph paragraph)
    {
        // Each inline of the paragraph is checked for its own font family.
        foreach (var inline in paragraph.Inlines)
        {
            ApplyPropertiesWithTextStyle(builder, inline);
        }
    }
}
