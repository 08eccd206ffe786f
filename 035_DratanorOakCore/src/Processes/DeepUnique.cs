using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using PlotDefinitionUniqueCloner = Dratanor.Oak.Core.Cloning.PlotDefinitionUniqueCloner;

namespace Dratanor.Oak.Core.Processes
{
    /// <summary>
    /// Deep unique a sub-type of IModifier in the document model.
    /// </summary>
    [Obsolete("Replaced by IUniqueCloner")]
    public static class DeepUnique
    {
        /// <summary>
        /// Represents the unique cloner singleton for <see cref="IModifierAuxiliary"/> collections.
        /// </summary>
        private static readonly IUniqueCloner<IModifierAuxiliary> s_auxiliary;

        /// <summary>
        /// Represents the unique cloner singleton for IFilter collections.
        /// </summary>
        private static readonly IUniqueCloner<ImmutableArray<IFilter>> s_filterArray;

        /// <summary>
        /// Represents the key generator singleton for IFilter collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<FilterKey> s_filterKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for IFilter collections.
        /// </summary>
        private static readonly IUniqueCloner<IFilter> s_filter;

        /// <summary>
        /// Represents the key generator singleton for <see cref="ModifierAuxiliaryKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<ModifierAuxiliaryKey> s_modifierAuxiliaryKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for <see cref="ModifierCollection"/> collections.
        /// </summary>
        private static readonly IUniqueCloner<ModifierCollection> s_modifierCollection;

        /// <summary>
        /// Represents the key generator singleton for <see cref="ModifierKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<ModifierKey> s_modifierKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for IModifier collections.
        /// </summary>
        private static readonly IUniqueCloner<IModifier> s_modifier;

        /// <summary>
        /// Represents the key generator singleton for <see cref="PageObjectKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<PageObjectKey> s_pageObjectKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for IPageObject collections.
        /// </summary>
        private static readonly IUniqueCloner<IPageObject> s_pageObject;

        /// <summary>
        /// Represents the key generator singleton for <see cref="PlotDefinitionKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<PlotDefinitionKey> s_plotDefinitionKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for IPlotDefinition collections.
        /// </summary>
        private static readonly IUniqueCloner<IPlotDefinition> s_plotDefinition;

        /// <summary>
        /// Represents the <see cref="PlotSeriesCloner"/> cloner singleton.
        /// </summary>
        private static readonly PlotSeriesCloner s_series;

        /// <summary>
        /// Represents the key generator singleton for <see cref="TagKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<TagKey> s_tagKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for Tag collections.
        /// </summary>
        private static readonly IUniqueCloner<Tag> s_tag;

        /// <summary>
        /// Represents the key generator singleton for <see cref="ValueAxisKey"/> collections.
        /// </summary>
        private static readonly UniqueKeyGenerator<ValueAxisKey> s_valueAxisKeyGenerator;

        /// <summary>
        /// Represents the unique cloner singleton for value axes.
        /// </summary>
        private static readonly ValueAxisUniqueCloner s_valueAxis;

        /// <summary>
        /// Initializes static members of the <see cref="DeepUnique"/> class.
        /// </summary>
        static DeepUnique()
        {
            // Each key type gets its own generator, and these must exist before the cloners below
            // that take them.
            s_modifierKeyGenerator = UniqueKeyGenerator.Create(ModifierKey.CreateUnique);
            s_tagKeyGenerator = UniqueKeyGenerator.Create(TagKey.CreateUnique);
            s_plotDefinitionKeyGenerator = UniqueKeyGenerator.Create(PlotDefinitionKey.CreateUnique);
            s_valueAxisKeyGenerator = UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique);
            s_modifierAuxiliaryKeyGenerator = UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique);
            s_filterKeyGenerator = UniqueKeyGenerator.Create(FilterKey.CreateUnique);
            s_pageObjectKeyGenerator = UniqueKeyGenerator.Create(PageObjectKey.CreateUnique);
            // Leaf cloners are built first because the composite cloners further down take them as
            // constructor arguments.
            s_valueAxis = new ValueAxisUniqueCloner(s_valueAxisKeyGenerator);
            s_auxiliary = new AuxiliaryUniqueCloner(s_modifierAuxiliaryKeyGenerator);
            s_series = new PlotSeriesCloner();
            // The plot definition cloner reuses the auxiliary, value axis and series cloners, so a
            // modifier or page object cloned through it shares one key scheme for those parts.
            var staticCustomizationTarget = new StaticCustomizationTargetUniqueCloner();
            var valueSource = new ValueSourceUniqueCloner();
            s_plotDefinition = new PlotDefinitionUniqueCloner(s_plotDefinitionKeyGenerator, s_auxiliary, new AuxiliaryShapeUniqueCloner(UniqueKeyGenerator.Create(AuxiliaryShapeKey.CreateUnique)), s_valueAxis, s_series, staticCustomizationTarget);
            s_filter = new FilterUniqueCloner(s_filterKeyGenerator, valueSource);
            // The filter array cloner delegates each element to s_filter, so filter keys come from
            // the single s_filterKeyGenerator.
            s_filterArray = new FilterArrayUniqueCloner(s_filter);
            // Modifiers clone their filters and plot definition through the shared cloners, which
            // is why it is built after both.
            s_modifier = new ModifierUniqueCloner(s_modifierKeyGenerator, s_filterArray, s_plotDefinition, valueSource);
            s_modifierCollection = new ModifierCollectionUniqueCloner(s_modifier);
            s_tag = new TagUniqueCloner(s_tagKeyGenerator, s_filterArray);
            // The page object cloner sits at the top of the graph and needs modifier collections,
            // plot definitions, tags and series already built.
            var structureDimensionKeyGenerator = UniqueKeyGenerator.Create(StructureDimensionKey.CreateUnique);
            var ganttStructure = new GanttStructureUniqueCloner(
                new GanttColumnUniqueCloner(structureDimensionKeyGenerator),
                new GanttMilestoneUniqueCloner(new GanttMilestonePositionUniqueCloner(), UniqueKeyGenerator.Create(GanttMilestoneKey.CreateUnique)),
                new GanttSwimlaneUniqueCloner(UniqueKeyGenerator.Create(GanttSwimlaneKey.CreateUnique),
                    new GanttActivityUniqueCloner(new GanttProcessUniqueCloner(UniqueKeyGenerator.Create(GanttProcessKey.CreateUnique)), structureDimensionKeyGenerator)));
            s_pageObject = new PageObjectUniqueCloner(s_pageObjectKeyGenerator, s_modifierCollection, s_plotDefinition, s_tag, new ChartSeriesDefinitionCloner(),
                new StaticTableObjectStyleCloner(staticCustomizationTarget), new StaticGanttObjectStyleCloner(staticCustomizationTarget),
                new ChartCategoryStructureCloner(), ganttStructure);
        }

        /// <summary>
        /// Deep unique an <see cref="IModifierAuxiliary"/>.
        /// </summary>
        /// <param name="auxiliary">The modifier auxiliary to unique.</param>
        /// <returns>The unique clone of the modifier auxiliary.</returns>
        public static IModifierAuxiliary Auxiliary(IModifierAuxiliary auxiliary)
        {
            // The key map is produced but dropped; use the overload with the out parameter when
            // old keys must be mapped to new ones.
            KeyMap keyMap;
            return Auxiliary(auxiliary, out keyMap);
        }

        /// <summary>
        /// Creates a <see cref="KeyMap"/> and deep unique an <see cref="IModifierAuxiliary"/>.
        /// </summary>
        /// <param name="auxiliary">The modifier auxiliary to unique.</param>
        /// <param name="keyMap">The generated key map.</param>
        /// <returns>The unique clone of the modifier auxiliary.</returns>
        public static IModifierAuxiliary Auxiliary(
            IModifierAuxiliary auxiliary, out KeyMap keyMap)
        {
            // The key map is generated first and the clone is then built from it, so every
            // reference inside the clone is rewritten with the same mapping.
            keyMap = s_auxiliary.GenerateKeyMap(auxiliary);
            return s_auxiliary.CloneWithKeyMap(auxiliary, keyMap);
        }

        /// <summary>
        /// Deep unique a set of <see cref="IFilter"/>.
        /// </summary>
        /// <param name="filters">An immutable array with filters to unique.</param>
        /// <returns>An immutable array of uniqued filters.</returns>
        public static ImmutableArray<IFilter> Filters(ImmutableArray<IFilter> filters)
        {
            KeyMap keyMap;
            return Filters(filters, out keyMap);
        }

        /// <summary>
        /// Creates a <see cref="KeyMap"/> and deep unique a set of <see cref="IFilter"/>.
        /// </summary>
        /// <param name="filters">An immutable array with filters to unique.</param>
        /// <param name="keyMap">The generated key map.</param>
        /// <returns>An immutable array of uniqued filters.</returns>
        public static ImmutableArray<IFilter> Filters(
            ImmutableArray<IFilter> filters, out KeyMap keyMap)
        {
            // Generating the map over the whole array before cloning lets filters that refer to
            // one another be rewritten consistently.
            keyMap = s_filterArray.GenerateKeyMap(filters);
            return s_filterArray.CloneWithKeyMap(filters, keyMap);
        }

        /// <summary>
        /// Deep unique a set of <see cref="IModifier"/>.
        /// </summary>
        /// <param name="modifierCollection">The modifier collection to unique.</param>
        /// <returns>The modifier collection uniquely copied.</returns>
        public static ModifierCollection ModifierCollection(ModifierCollection modifierCollection)
        {
            KeyMap keyMap;
            return ModifierCollection(modifierCollection, out keyMap);
        }

        /// <summary>
        /// Creates a <see cref="KeyMap"/> and deep unique a set of <see cref="IModifier"/>.
        /// </summary>
        /// <param name="modifierCollection">The modifier collection to unique.</param>
        /// <returns>The modifier collection uniquely copied.</returns>
        /// <param name="keyMap">The generated key map.</param>
        public static ModifierCollection ModifierCollection(
            ModifierCollection modifierCollection, out KeyMap keyMap)
        {
            // The map covers the whole collection, so references between modifiers in it point to
            // the new keys.
            keyMap = s_modifierCollection.GenerateKeyMap(modifierCollection);
            return s_modifierCollection.CloneWithKeyMap(modifierCollection, keyMap);
        }

        /// <summary>
        /// Deep unique an <see cref="IModifier"/>, including its key, <see cref="IFilter"/>s and plot definition.
        /// </summary>
        /// <param name="modifier">The modifier to unique.</param>
        /// <returns>The unique clone of the modifier.</returns>
        public static IModifier Modifier(IModifier modifier)
        {
            KeyMap keyMap;
            return Modifier(modifier, out keyMap);
        }

        /// <summary>
        /// Creates a <see cref="KeyMap"/> and deep unique an <see cref="IModifier"/>, including its
        /// key, <see cref="IFilter"/>s and plot definition.
        /// </summary>
        /// <param name="modifier">The modifier to unique.</param>
        /// <param name="keyMap">The generated key map.</param>
        /// <returns>The unique clone of the modifier.</returns>
        public static IModifier Modifier(IModifier modifier, out KeyMap keyMap)
        {
            // The map also covers nested filters and the plot definition, so callers can translate
            // any inner key.
            keyMap = s_modifier.GenerateKeyMap(modifier);
            return s_modifier.CloneWithKeyMap(modifier, keyMap);
        }

        /// <summary>
        /// Deep unique a <see cref="IPageObject"/>.
        /// </summary>
        /// <typeparam name="T">The type of the page object to unique.</typeparam>
        /// <param name="pageObject">The page object to unique.</param>
        /// <returns>The unique clone of the page object.</returns>
        public static T PageObject<T>(T pageObject) where T : IPageObject
        {
            KeyMap keyMap;
            return PageObject<T>(pageObject, out keyMap);
        }

        /// <summary>
        /// Creates a <see cref="KeyMap"/> and deep unique an <see cref="IPageObject"/>.
        /// </summary>
        /// <typeparam name="T">The type of the page object to unique.</typeparam>
        /// <param name="pageObject">The page object to unique.</param>
        /// <param name="keyMap">The generated key map.</param>
        /// <returns>The unique clone of the page object.</returns>
        public static T PageObject<T>(T pageObject, out KeyMap keyMap) where T : IPageObject
        {
            // The map is generated for the page object and everything beneath it before the clone
            // is built.
            keyMap = s_pageObject.GenerateKeyMap(pageObject);
            // The cast back to T relies on the cloner returning an object of the same runtime type
            // as its input.
            return (T)s_pageObject.CloneWithKeyMap(pageObject, keyMap);
        }
    }
}
