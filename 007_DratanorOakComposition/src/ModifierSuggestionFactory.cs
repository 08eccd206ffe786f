/*
 * Builds the set of modifier suggestions that can be offered for tables, charts and chart legends.
 * The constructor assembles a fixed list once, adding two extra entries only when configuration
 * flags allow them. GetModifierSource copies that list into a new builder for each project. It
 * then appends chart templates built with the project's default colour scheme and a rating gauge,
 * sorts everything by resolved modifier name, and wraps the result in a ModifierSource. Each
 * suggestion pairs a modifier template with the "Modifiers" category, a set of tag strings and the
 * object types it applies to.
 */
using System;
using System.Linq;
using Dratanor.Library;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Composition
{
    using Core;
    using Core.Cloning;
    using Core.Modification;
    using Core.Modification.Factories;
    using System.Collections.Immutable;
    using Core.Services;
    using System.Collections.Generic;

    public class ModifierSuggestionFactory : IModifierSuggestionFactory
    {
        /// <summary>
        /// Both dependencies are required and a null throws ArgumentNullException. The
        /// configuration flags are read only here, so later changes to them do not alter the list
        /// this instance already holds.
        /// </summary>
        public ModifierSuggestionFactory(Core.IConfiguration configuration, Core.DocumentManagers.IDefaultColorSchemeResolver defaultColorSchemeResolver)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _defaultColorSchemeResolver = defaultColorSchemeResolver ?? throw new ArgumentNullException(nameof(defaultColorSchemeResolver));

            // Built once and shared by every source this factory returns. GetModifierSource copies
            // it with AddRange into a fresh builder, so per-project chart entries never land in
            // this list.
            _staticSuggestions = new List<RawModifierSuggestion>();

            // After the template, category and tags, the remaining arguments are the object types
            // the suggestion applies to. This fill is offered for tables, chart legends and
            // charts, while most entries below list only TableObject.
            _staticSuggestions.Add(new RawModifierSuggestion(FillModifier.Default, "Modifiers", ImmutableArray.Create("Color", "Background"), typeof(TableObject), typeof(ChartLegendObject), typeof(ChartObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FillConditionalContinuousModifier.Default, "Modifiers", ImmutableArray.Create("Color", "Background"), typeof(TableObject), typeof(ChartObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(ParagraphStyleModifier.Default, "Modifiers", ImmutableArray.Create("Alignment", "Wrap", "Bullet"), typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FillAlternatingModifier.Default, "Modifiers", ImmutableArray.Create("Color", "Background"), typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(CharacterStyleModifier.Default, "Modifiers", ImmutableArray.Create("Size", "Style", "Bold", "Underline", "Italic", "Strikethrough", "Color"), typeof(TableObject), typeof(ChartLegendObject), typeof(ChartObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FillDarknessModifier.Default, "Modifiers", ImmutableArray.Create("Color", "Background", "Darker"), typeof(TableObject), typeof(ChartObject), typeof(ChartLegendObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FillLightnessModifier.Default, "Modifiers", ImmutableArray.Create("Color", "Background", "Lighter"), typeof(TableObject), typeof(ChartObject), typeof(ChartLegendObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(PaddingModifier.Default, "Modifiers", ImmutableArray.Create("Spacing", "Gap"), typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(MarginModifier.Default, "Modifiers", ImmutableArray.Create("Spacing", "Gap"), typeof(TableObject), typeof(ChartObject), typeof(ChartLegendObject)));
            // An empty tag array gives the suggestion no tags; it is still offered for tables.
            _staticSuggestions.Add(new RawModifierSuggestion(HeaderUnderlinedModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(DateTimeFormatModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            // This is the only entry that passes an extra boolean, false, before the object types,
            // so it uses a different RawModifierSuggestion constructor overload from the rest.
            _staticSuggestions.Add(new RawModifierSuggestion(ClearModifier.Default, "Modifiers", ImmutableArray.Create("Clear", "Remove", "Clean"), false, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(NumberFormatModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject), typeof(ChartObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FunnelPlotModifier.Vertical, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            // The three gauge entries share GaugeModifier and differ only in the definition
            // passed, pie, bar or donut, so each appears as a separate suggestion.
            _staticSuggestions.Add(new RawModifierSuggestion(GaugeModifier.Create(PieGaugeDefinition.Create()), "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(GaugeModifier.Create(BarGaugeDefinition.Create()), "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(GaugeModifier.Create(DonutGaugeDefinition.Create()), "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(HarveyBallModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(ShapeModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(ChevronModifier.Default, "Modifiers", ImmutableArray.Create("Header", "Heading", "Title"), typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(BorderModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(MergeCellModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(SizeModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject), typeof(ChartLegendObject), typeof(ChartObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(SimpleIconModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(AlignmentModifier.Default, "Modifiers", ImmutableArray.Create("Left", "Center", "Right", "Top", "Middle", "Bottom", "Vertical", "Horizontal"), typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(FlagModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(SimpleFlagModifier.Default, "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));
            _staticSuggestions.Add(new RawModifierSuggestion(TextRotationModifier.Default, "Modifiers", ImmutableArray.Create("Vertical", "Upsidedown", "Inverted", "Rotate"), typeof(TableObject)));

            // Entry order here does not decide display order, because GetModifierSource sorts by
            // name; it only breaks ties between equal names. The data modifier appears only if
            // IsDataModifierEnabled was true when this factory was built.
            if (_configuration.IsDataModifierEnabled)
            {                
                _staticSuggestions.Add(new RawModifierSuggestion(DataModifier.Default, "Modifiers", ImmutableArray.Create("Data", "Content", "Hide", "Text", "Add", "Remove", "Join", "Concatenate"), typeof(TableObject)));
            }
            // The image modifier is gated the same way, by the ImageModifiers flag read at
            // construction.
            if (_configuration.ImageModifiers)
            {
               _staticSuggestions.Add(new RawModifierSuggestion(SimpleImageModifier.Default, "Modifiers", ImmutableArray.Create("Logo"), typeof(TableObject)));
            }
        }

        /// <summary>
        /// Returns a new source on every call. The project is used only to look up its default
        /// multi-colour scheme for the chart templates; every other entry is the same across
        /// projects.
        /// </summary>
        public IModifierSource GetModifierSource(Core.DocumentModel.Project project)
        {
            // Fresh generators on every call, so the axis and auxiliary keys made for the chart
            // templates are not shared between modifier sources.
            UniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator = UniqueKeyGenerator.Create(() => ValueAxisKey.CreateUnique());
            UniqueKeyGenerator<ModifierAuxiliaryKey> modifierAuxiliaryKeyGenerator = UniqueKeyGenerator.Create(() => ModifierAuxiliaryKey.CreateUnique());


            // A builder is used so static and per-project entries can be collected before the
            // single sort at the end.
            var suggestions = ImmutableArray.CreateBuilder<RawModifierSuggestion>();

            suggestions.AddRange(_staticSuggestions);

            // Chart templates are built per project, not once in the constructor, because each one
            // takes the project's default colour scheme; the static list holds only
            // suggestions that need no project data.
            var colorKey = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);

            // One tag array is shared by all ten chart suggestions added below, and each chart
            // suggestion applies only to tables.
            var chartTags = ImmutableArray.Create("Chart", "Graph");
            
            // CHARTS
            StackedBarPlotDefinition stackedBarPlotDefinition = StackedBarPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stackedBarPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            StackedColumnPlotDefinition stackedColumnPlotDefinition = StackedColumnPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stackedColumnPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            Stacked100ColumnPlotDefinition stacked100ColumnPlotDefinition = Stacked100ColumnPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stacked100ColumnPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            Stacked100BarPlotDefinition stacked100BarPlotDefinition = Stacked100BarPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stacked100BarPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            // Both area templates, the waterfall and the line chart are made with
            // CreateHorizontal; the bar and column templates use CreateDefault.
            Stacked100AreaPlotDefinition stacked100ShapedAreaChartDefinition = Stacked100AreaPlotDefinition.CreateHorizontal(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stacked100ShapedAreaChartDefinition), "Modifiers", chartTags, typeof(TableObject)));

            StackedAreaPlotDefinition stackedShapedAreaChartDefinition = StackedAreaPlotDefinition.CreateHorizontal(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(stackedShapedAreaChartDefinition), "Modifiers", chartTags, typeof(TableObject)));

            ClusteredColumnPlotDefinition clusteredColumnPlotDefinition = ClusteredColumnPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(clusteredColumnPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            ClusteredBarPlotDefinition clusteredBarPlotDefinition = ClusteredBarPlotDefinition.CreateDefault(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(clusteredBarPlotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            // Only the waterfall template also takes the auxiliary key generator.
            WaterfallPlotDefinition waterfallhorizontalPLotDefinition = WaterfallPlotDefinition.CreateHorizontal(
                    colorKey, valueAxisKeyGenerator, modifierAuxiliaryKeyGenerator);

            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(waterfallhorizontalPLotDefinition), "Modifiers", chartTags, typeof(TableObject)));

            LinePlotDefinition linehorizontalChartDefinition = LinePlotDefinition.CreateHorizontal(colorKey, valueAxisKeyGenerator);
            suggestions.Add(new RawModifierSuggestion(ChartModifier.Create(linehorizontalChartDefinition), "Modifiers", chartTags, typeof(TableObject)));

            // Added per call like the charts, though it takes no project data. Its icon key is
            // converted from a legacy integer key, and it carries no tags.
            suggestions.Add(new RawModifierSuggestion(RatingGaugeModifier.CreateDefault(Core.OptionProviders.IconKey.FromLegacyKey(Key.FromInt32(2))), "Modifiers", ImmutableArray<string>.Empty, typeof(TableObject)));

            // OrderBy is a stable sort, so suggestions whose templates resolve to the same name
            // keep their insertion order. That order is the static entries in constructor order,
            // then the charts, then the rating gauge. The sorted result is frozen into an
            // immutable array before it is handed to ModifierSource.
            return new ModifierSource(suggestions.OrderBy(x => ModifierNameResolverService.ResolveName(x.ModifierTemplate)).ToImmutableArray());
        }

        /// <summary>
        /// Read only in the constructor to decide whether the optional data and image suggestions
        /// are added.
        /// </summary>
        private readonly Core.IConfiguration _configuration;
        /// <summary>
        /// Queried on each GetModifierSource call with the given project.
        /// </summary>
        private readonly Core.DocumentManagers.IDefaultColorSchemeResolver _defaultColorSchemeResolver;
        /// <summary>
        /// A mutable list, but it is written only in the constructor and only read afterwards.
        /// </summary>
        private readonly List<RawModifierSuggestion> _staticSuggestions;
    }
}
