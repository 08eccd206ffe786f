/*
 * Builds and lays out an agenda in which each chapter is a vertical block, and the chapter blocks
 * sit side by side. GenerateSyntaxTree makes a page-object node that holds one node per shown
 * chapter, and each chapter node holds a node for each visible column among Level, Title and
 * Responsible. ApplyProperties styles those nodes and the Render methods turn them into elements.
 * MeasureChapter places the column elements in grid rows and returns the grid as its only measured
 * child, which ArrangeChapter then arranges. The design holds no state, so every instance equals
 * every other.
 */
namespace Dratanor.Oak.Core.Agenda;

using Dratanor.Data.NumberFormatting;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using global::Grunt.Chromatics;
using System.Collections.Immutable;

#nullable enable

public sealed class HorizontalBlocksAgendaDesign : IAgendaDesign, IEquatable<HorizontalBlocksAgendaDesign> {
	/// <summary>
	/// Registers the default styling for chapter text, the Level and Responsible columns, and
	/// active chapters. RenderChapter and RenderColumn later resolve the FillProperty set here.
	/// </summary>
	public void ApplyProperties(SyntaxPackageBuilder builder) {
		var chapterSelector = new TextWithinSelector(new AnnotationTypeSelector<AgendaChapterAnnotation>());
		var levelSelector = new TextWithinSelector(AgendaColumnSelector.Column(AgendaColumnKeys.Structure.Level));
		var titleSelector = new TextWithinSelector(AgendaColumnSelector.Column(AgendaColumnKeys.Structure.Responsible));

		// All text within a chapter gets the high-contrast foreground and left alignment, unless a
		// narrower selector below overrides it.
		builder.SetProperty<ForegroundProperty, Color>(new ColorPropertyValue(new HighContrastColorPointer(), PropertyOrigin.Default), chapterSelector);
		builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, chapterSelector);
		// titleSelector matches text inside the Responsible column, so responsible names are drawn
		// at 9pt.
		builder.SetProperty<FontSizeProperty, double>(9d, titleSelector);

		// The chapter number in the Level column is shown large, bold and centred.
		builder.SetProperty<FontSizeProperty, double>(60d, levelSelector);
		builder.SetProperty<FontWeightProperty, FontWeight>(Dratanor.Library.Serializable.Typography.FontWeights.Bold, levelSelector);
		builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, levelSelector);

		// Only chapters in the active state get the Accent1 base fill, which is the chapter the
		// agenda sits on.
		builder.SetProperty<FillProperty, Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), AgendaChapterStateSelector.Active);
	}

	public (Size Size, ImmutableArray<ArrangeResult> Children, Object? Context) ArrangeChapter(
		MeasureResult measureResult, Rectangle finalBounds, ImmutableArray<Element> children,
		IAgendaStructureResult structureResult) {
		// MeasureChapter always returns exactly one child, the measured grid, so index 0 is the
		// whole chapter layout.
		var result = measureResult.Children[0];
		var arrangedResult = result.Element.Arrange(result, finalBounds);

		return (arrangedResult.ActualBounds.Size, [arrangedResult], Context: null);
	}

	/// <summary>
	/// No background is drawn for the chapter object or for chapters, so the bounds come back
	/// unchanged with no artifacts.
	/// </summary>
	public (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterObjectBackground(
		Rectangle bounds, IAgendaStructureResult structureResult, object data) => (bounds, []);

	public (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterBackground(
		Rectangle bounds, IAgendaStructureResult structureResult, object data) => (bounds, []);

	/// <summary>
	/// The class has no fields, so any non-null instance counts as equal.
	/// </summary>
	public bool Equals(HorizontalBlocksAgendaDesign? other) {
		if (ReferenceEquals(this, other)) {
			return true;
		}
		if (other is null) {
			return false;
		}
		return true;
	}

	public bool Equals(IAgendaDesign? other) => other is HorizontalBlocksAgendaDesign h && Equals(h);

	public override bool Equals(object? obj) => obj is HorizontalBlocksAgendaDesign h && Equals(h);

	/// <summary>
	/// The hash is constant to match Equals, under which all instances are equal.
	/// </summary>
	public override int GetHashCode() => 1;

	public SyntaxNode GenerateSyntaxTree(IAgendaPageObject source, IAgendaStructureResult structure) {
		var agendaItemNodes = GenerateAgendaItemNodes(source, structure);
		return new SyntaxNode(
			new AgendaPageObjectAnnotation(source, this, structure),
			agendaItemNodes.ToImmutableList());
	}

	public (Size Size, ImmutableArray<MeasureResult> Children, Object? Context) MeasureChapter(Size availableSize, ImmutableArray<Element> children,
		IAgendaStructureResult structureResult) {
		var levelColumnWidth = 50d;

		// A single star column takes the full width but never goes below the 50 reserved for the
		// level number.
		var columns = ImmutableArray.Create(new GridDimensionDefinition(GridLength.Star, levelColumnWidth, double.PositiveInfinity));
		var rows = CreateGridRows(structureResult).ToImmutableArray();

		// Each child is tagged with its grid row in column 0. MapGridRow moves the last child past
		// the star spacer row when Responsible is visible.
		children = children.Select((x, i) => x.WithLayoutTag(new GridPanel.GridLayoutTag(0, MapGridRow(structureResult, i)))).ToImmutableArray();

		var measureResult = GridPanel.Create()
			.WithColumns(columns)
			.WithRows(rows)
			.WithChildren(children)
			.Measure(availableSize);

		// The reported size is no smaller than the available size and at least 50 wide, so a
		// chapter block fills the slot it is given.
		return (Size.Max(Size.Max(measureResult.DesiredSize, availableSize), new Size(levelColumnWidth, 0)), [measureResult], Context: null);
	}

	public Element RenderChapterObject(ISyntaxNodePath path, AgendaPageObjectAnnotation annotation,
		IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties) {
		var renderedChildren = childRenderer.Render();

		// Chapter elements are laid side by side with a gap of 4 between them.
		return StackedAgendaElement.Create(path, annotation.Structure)
			.WithChildren(renderedChildren)
			.WithGutter(4)
			.WithOrientation(Orientation.Horizontal);
	}

	public Element RenderChapter(ISyntaxNodePath path, AgendaChapterAnnotation annotation,
		IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties) {
		var renderedChildren = childRenderer.Render();

		var color = properties.ResolveValue<Color, FillProperty>(path);
		// Chapter nodes must sit under the page-object node made by GenerateSyntaxTree. Rendering
		// a chapter without that ancestor throws.
		var structureAnnotation = path.GetClosestAnnotationOfType<AgendaPageObjectAnnotation>()?.Structure ?? throw new InvalidOperationException("Could not find required annotation");

		return AgendaChapterElement.Create(path, structureAnnotation, annotation.IsActive)
			.WithChildren(renderedChildren)
			.WithPadding(4)
			.WithBackgroundColor(color);
	}

	public Element RenderColumn(ISyntaxNodePath path, AgendaColumnAnnotation annotation,
		IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties) {
		var renderedChildren = childRenderer.Render();

		var color = properties.ResolveValue<Color, FillProperty>(path);

		var contents = AgendaColumnElement.Create(path, annotation.ColumnKey, annotation.SelectionScope)
			.WithChildren(renderedChildren);

		// The margin separates the column blocks inside a chapter, and the fill shows through
		// behind the content.
		return Border.Create()
			.WithMargin(4)
			.WithChild(contents)
			.WithBackground(color);
	}

	/// <summary>
	/// The rows follow the order of the column nodes from GenerateDataItemNodes. The star row comes
	/// before Responsible, so it soaks up spare height and pushes Responsible to the bottom.
	/// </summary>
	private static IEnumerable<GridDimensionDefinition> CreateGridRows(IAgendaStructureResult structure) {
		if (IsVisible(AgendaColumnKeys.Structure.Level, structure)) {
			yield return GridDimensionDefinition.Auto;
		}
		if (IsVisible(AgendaColumnKeys.Structure.Title, structure)) {
			yield return GridDimensionDefinition.Auto;
		}
		yield return GridDimensionDefinition.Star;
		if (IsVisible(AgendaColumnKeys.Structure.Responsible, structure)) {
			yield return GridDimensionDefinition.Auto;
		}
	}

	private static SyntaxNode GenerateAgendaItemNode(IAgendaPageObject source, IAgendaStructureResult structure, AgendaStructureChapterResult result, ChapterIndex chapterIndex) {
		var dataItemNodes = GenerateDataItemNodes(source, structure, result, chapterIndex).ToImmutableList();

		// A chapter is active when its key matches the one derived from the page object's own key.
		var isActive = result.Key == AgendaStructureChapterKey.CreateFrom(source.Key);

		return new SyntaxNode(
			new AgendaChapterAnnotation(source, result.Key, chapterIndex, isActive),
			dataItemNodes);
	}

	private static IEnumerable<SyntaxNode> GenerateAgendaItemNodes(IAgendaPageObject source, IAgendaStructureResult structure) {
		for (var i = 0; i < structure.Chapters.Count; i++) {
			var chapter = structure.Chapters[i];
			// A chapter is kept if its own page is visible or any of its sub-chapters is visible,
			// so a hidden parent still shows for its visible children.
			if (chapter.Location.Page.IsVisible || CoreDesign.HasVisibleSubChapters(structure.Chapters, i)) {
				yield return GenerateAgendaItemNode(source, structure, chapter, chapter.ChapterIndex);
			}
		}
	}

	private static IEnumerable<SyntaxNode> GenerateDataItemNodes(IAgendaPageObject source, IAgendaStructureResult structure, AgendaStructureChapterResult chapter, ChapterIndex chapterIndex) {
		if (IsVisible(AgendaColumnKeys.Structure.Level, structure)) {
			// The Level column shows the chapter index text, wrapped in a level-graphics node.
			var dataPointer = new ConcreteDataPointer(CoreDesign.CreateChapterIndexText(chapterIndex));
			var column = new SyntaxNode(new TextFlowSyntaxAnnotation(source, dataPointer));
			var graphics = new SyntaxNode(
				new AgendaLevelChapterGraphicsAnnotation(source),
				column
			);
			yield return new SyntaxNode(
				new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Level, SelectionScope.Standalone),
				graphics
			);
		}

		if (IsVisible(AgendaColumnKeys.Structure.Title, structure)) {
			// The label node carries the title data, and the text flow inside it inherits that
			// pointer instead of holding its own.
			var dataPointer = new ConcreteDataPointer(chapter.Data.Title);
			var column = new SyntaxNode(new TextFlowSyntaxAnnotation(source, InheritDataPointer.Instance));
			var label = new SyntaxNode(new AgendaLabelSyntaxAnnotation(source, dataPointer, AgendaStructureColumnTarget.Title), column);
			yield return new SyntaxNode(
				new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Title, SelectionScope.None),
				label
			);
		}

		if (IsVisible(AgendaColumnKeys.Structure.Responsible, structure)) {
			var dataPointer = new ConcreteDataPointer(chapter.Data.Responsible);

			var column = new SyntaxNode(new TextFlowSyntaxAnnotation(source, InheritDataPointer.Instance));
			var label = new SyntaxNode(new AgendaLabelSyntaxAnnotation(source, dataPointer, AgendaStructureColumnTarget.Responsible), column);
			yield return new SyntaxNode(
				new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Responsible, SelectionScope.Standalone),
				label
			);
		}
	}

	/// <summary>
	/// A column that is missing or null counts as hidden, the same as one not set to Visible.
	/// </summary>
	private static bool IsVisible(AgendaStructureColumnKey columnKey, IAgendaStructureResult structure) {
		return structure.TryGetColumn(columnKey, out var column)
		       && column is not null
		       && column.Visibility == Tables.Dimensions.DimensionVisibility.Visible;
	}

	/// <summary>
	/// Example: with Level, Title and Responsible the only visible columns, visibleColumns is 3 and
	/// children 0, 1 and 2 map to rows 0, 1 and 3, which skips the star row at 2. Without
	/// Responsible, no index shifts.
	/// </summary>
	private static int MapGridRow(IAgendaStructureResult structure, int index) {
		var visibleColumns = structure.Columns.Count(x => x.Visibility == Tables.Dimensions.DimensionVisibility.Visible);

		if (index == visibleColumns - 1 && IsVisible(AgendaColumnKeys.Structure.Responsible, structure)) {
			index++;
		}

		return index;
	}

	public sealed class Serializer : CompositeSerializer<HorizontalBlocksAgendaDesign> {
		protected override void Configure() {
			// The design has no state to restore, so the serializer only sets SkipConstructor.
			SkipConstructor = true;
		}
	}
}
