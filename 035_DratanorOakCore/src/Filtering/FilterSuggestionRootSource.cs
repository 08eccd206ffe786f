/*
 * Builds the filter suggestions offered for one page object, found by its key through the result
 * inspector. A static table pairs each built-in filter with a category label, search aliases and
 * the exact page object types it is offered for. Suggest walks that table first. It then adds
 * suggestions taken from the object itself: its modifiers and tags when it is modifiable, and the
 * columns, rows, series, categories, swimlanes and activities of its computed result. Every
 * suggestion passes through CreateSimpleSuggestion, which puts the filter into the include or the
 * exclude list according to the requested inclusion type. Because Suggest is an iterator, nothing
 * is looked up until the caller enumerates it.
 */
using static Dratanor.Oak.Core.Tables.Structure;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Aggregates filter suggestions for a page object: the built-in library filters that apply to
/// the page object's type, one suggestion per modifier and tag on the page object, and one per
/// column, row, series, category, swimlane and activity of its result.
/// </summary>
public sealed class FilterSuggestionRootSource : IFilterSuggestionFactory
{
    /// <summary>
    /// Pairs one built-in filter with how it is presented: the category it is grouped under, extra
    /// search aliases, and the page object types it is offered for.
    /// </summary>
    private class LibraryFilter
    {
        /// <summary>
        /// includedTypes is a params array, so each table entry lists its types inline. An entry
        /// with no types would never be suggested, because Suggest only offers an entry whose list
        /// contains the page object's exact type.
        /// </summary>
        public LibraryFilter(
            IFilter filter,
            string category,
            ImmutableArray<string> aliases,
            params Type[] includedTypes)
        {
            this.Filter = filter;
            this.Category = category;
            this.Aliases = aliases;
            this.IncludedTypes = includedTypes;
        }


        /// <summary>
        /// Extra search terms, empty for most entries, passed unchanged into each suggestion built
        /// from this entry.
        /// </summary>
        public ImmutableArray<string> Aliases { get; }

        public string Category { get; }

        public IFilter Filter { get; }

        /// <summary>
        /// Matched against the page object's runtime type by equality, not by assignability, so a
        /// subclass of a listed type does not match.
        /// </summary>
        public Type[] IncludedTypes { get; }
    }


    /// <summary>
    /// Category labels that group suggestions. The library entries and the structure-based
    /// suggestions in Suggest share them, so renaming one moves both. "Rules", "Tags" and "Series"
    /// are written as literals further down.
    /// </summary>
    private const string c_categoryCategories = "Categories";
    private const string c_categoryColumns = "Columns";
    private const string c_categoryDataTypes = "Data types";
    private const string c_categoryRows = "Rows";
    private const string c_categoryStructure = "Structure";
    private const string c_categoryType = "Type";
    private const string c_categoryValues = "Values";

    /// <summary>
    /// Library suggestions are yielded in the order of this table. Some filter types appear several
    /// times with different settings. For example, ListItemFilter appears once without a level and
    /// then with levels 0 to 5, aliased "Level 1" to "Level 6". The stored level is zero-based,
    /// while the alias is one-based. The alias "Specific values" is shared by a number filter entry
    /// and a string filter entry, so a search for it can match both.
    /// </summary>
    private static ImmutableArray<LibraryFilter> s_library =
    [
        new LibraryFilter(
            AlternatingFilter.Default,
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Header),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Subheader),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Content),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Category),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Status),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            ColumnTypeFilter.Create(DimensionType.Progress),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            RowTypeFilter.Create(DimensionType.Header),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            RowTypeFilter.Create(DimensionType.Subheader),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            RowTypeFilter.Create(DimensionType.Footer),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            RowTypeFilter.Create(DimensionType.Content),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(GanttObject)),

        new LibraryFilter(
            FirstColumnFilter.Default,
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            LastColumnFilter.Default,
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            FirstRowFilter.Default,
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            LastRowFilter.Default,
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            FirstCategoryFilter.Default,
            c_categoryCategories,
            ImmutableArray<string>.Empty,
            typeof(ChartObject)),

        new LibraryFilter(
            LastCategoryFilter.Default,
            c_categoryCategories,
            ImmutableArray<string>.Empty,
            typeof(ChartObject)),

        new LibraryFilter(
            AgendaChapterStateFilter.Default.WithState(AgendaChapterState.Active),
            c_categoryStructure,
            ImmutableArray.Create("Active", "Chapter", "Agenda"),
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            AgendaChapterStateFilter.Default.WithState(AgendaChapterState.Inactive),
            c_categoryStructure,
            ImmutableArray.Create("Inactive", "Chapter", "Agenda"),
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            TableOfContentsFilter.Default,
            c_categoryStructure,
            ImmutableArray.Create("Table of Contents", "Agenda"),
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            AgendaColumnFilter.Create(AgendaColumnKeys.Structure.Level),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            AgendaColumnFilter.Create(AgendaColumnKeys.Structure.Title),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            AgendaColumnFilter.Create(AgendaColumnKeys.Structure.Responsible),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            AgendaColumnFilter.Create(AgendaColumnKeys.Structure.PageNumber),
            c_categoryStructure,
            ImmutableArray<string>.Empty,
            typeof(AgendaChapterObject),
            typeof(AgendaTableOfContentObject)),

        new LibraryFilter(
            Dratanor.Oak.Core.Filtering.TextFilters.BooleanRunCriteria.Default,
            c_categoryDataTypes,
            ImmutableArray<string>.Empty,
            typeof(TableObject)),

        new LibraryFilter(
            Dratanor.Oak.Core.Filtering.TextFilters.DateTimeRunCriteria.Default,
            c_categoryDataTypes,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            NumberValueFilter.Default,
            c_categoryDataTypes,
            ImmutableArray.Create("Numeric values"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            StringFilter.DataType,
            c_categoryDataTypes,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject),
            typeof(ChartLegendObject)),

        new LibraryFilter(
            ListItemFilter.Default,
            c_categoryDataTypes,
            ImmutableArray.Create("List level", "Indentation level", "Bullet level"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(0).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 1"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(1).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 2"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(2).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 3"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(3).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 4"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(4).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 5"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ListItemFilter.Default.WithLevel(5).WithOperation(LevelComparisonOperation.Equal),
            c_categoryDataTypes,
            ImmutableArray.Create("Level 6"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            Dratanor.Oak.Core.Filtering.TextFilters.FirstParagraphCriteria.Default,
            c_categoryDataTypes,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            Dratanor.Oak.Core.Filtering.TextFilters.LastParagraphCriteria.Default,
            c_categoryDataTypes,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            EmptyFilter.Default,
            c_categoryValues,
            ImmutableArray.Create("Blank cells"),
            typeof(TableObject)),

        new LibraryFilter(
            EmptyDimensionFilter.Create(DimensionDirection.Column),
            c_categoryValues,
            ImmutableArray.Create("Blank columns"),
            typeof(TableObject)),

        new LibraryFilter(
            EmptyDimensionFilter.Create(DimensionDirection.Row),
            c_categoryValues,
            ImmutableArray.Create("Blank rows"),
            typeof(TableObject)),

        new LibraryFilter(
            NumberValueFilter.DefaultValue,
            c_categoryValues,
            ImmutableArray.Create("Specific values", "Specific numbers"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            NumberValueFilter.DefaultNegative,
            c_categoryValues,
            ImmutableArray.Create("Negative values"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            NumberValueFilter.DefaultPositive,
            c_categoryValues,
            ImmutableArray.Create("Positive values"),
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            StringFilter.Default,
            c_categoryValues,
            ImmutableArray.Create("Specific values", "Specific text"),
            typeof(TableObject),
            typeof(ChartObject),
            typeof(ChartLegendObject),
            typeof(GanttObject)),

        new LibraryFilter(
            TextInParenthesisFilter.Default,
            c_categoryValues,
            ImmutableArray.Create("Braces", "Brackets", "Contain"),
            typeof(TableObject),
            typeof(ChartObject),
            typeof(ChartLegendObject),
            typeof(GanttObject)),

        new LibraryFilter(
            ZeroValueFilter.Default,
            c_categoryValues,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            CagrFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            CategoryAxisFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            CategoryLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ClippingAxisFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            PlotAuxiliaryFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ValueAxisFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ValueAxisLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            ValueJumpFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            SeriesLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            TotalLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            AxisTitleLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            WaterfallSeriesAboveSumLineFilter.Create(),
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            AuxiliaryLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(TableObject),
            typeof(ChartObject)),

        new LibraryFilter(
            GanttProcessesFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttMilestonesFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttHeaderRowFilter.Default,
            c_categoryRows,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttFooterRowFilter.Default,
            c_categoryRows,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttMilestoneLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttProcessLabelFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttDateAxisFilter.Default,
            c_categoryType,
            ImmutableArray<string>.Empty,
            typeof(GanttObject)),

        new LibraryFilter(
            GanttIndentationLevelFilter.DefaultZero,
            c_categoryStructure,
            ImmutableArray.Create("Main activities"),
            typeof(GanttObject)),

        new LibraryFilter(
            GanttIndentationLevelFilter.DefaultOne,
            c_categoryStructure,
            ImmutableArray.Create("Sub-activities"),
            typeof(GanttObject))
    ];


    /// <summary>
    /// Reads a label from the chart's data table: the text of the cell where the given data
    /// dimension crosses the chart's category dimension. In Suggest it is called with each visible
    /// category's data key to name that category's filter.
    /// </summary>
    public static string? GetNameFromCellContent(ChartObjectResult chartObjectResult, DataDimensionKey dataDimensionKey)
    {
        // With no category dimension there is no cell to read, so the method returns string.Empty
        // rather than null.
        if (chartObjectResult.Structure.CategoryDimension is not null)
        {
            // Series direction decides the order of the two coordinates. When series run along
            // rows, the given key comes first and the category dimension second; otherwise they
            // swap. For example, with series in rows, data key D and category dimension C, the
            // cell read is (D, C); with series in columns it is (C, D).
            CellDataKey cellDataKey =
                chartObjectResult.Structure.SeriesDirection == Dratanor.Oak.Core.Tables.DimensionDirection.Row //Cells are horizontal
                    ? new CellDataKey(dataDimensionKey, chartObjectResult.Structure.CategoryDimension.Value)
                    : new CellDataKey(chartObjectResult.Structure.CategoryDimension.Value, dataDimensionKey);

            // Only the plain text of the cell content is kept; formatting does not carry into the
            // name.
            return chartObjectResult.Data.GetCell(cellDataKey).Content.ToPlainText();
        }

        return string.Empty;
    }


    /// <summary>
    /// Injected services. _filterNaming labels the column, row and swimlane suggestions.
    /// _modifierNameResolverService labels the modifier suggestions. _resultInspector finds the
    /// computed result for a page object key.
    /// </summary>
    private readonly IFilterNaming _filterNaming;
    private readonly IModifierNameResolver _modifierNameResolverService;
    private readonly IResultInspector _resultInspector;


    /// <summary>
    /// Stores the dependencies without a null check. A null service only throws once Suggest
    /// reaches code that calls it.
    /// </summary>
    public FilterSuggestionRootSource(
        IResultInspector resultInspector,
        IModifierNameResolver modifierNameResolverService,
        IFilterNaming filterNaming)
    {
        _resultInspector = resultInspector;
        _modifierNameResolverService = modifierNameResolverService;
        _filterNaming = filterNaming;
    }


    /// <summary>
    /// Wraps one filter into a suggestion. The first two FilterSuggestion arguments are the include
    /// list and the exclude list, and each branch puts the filter into exactly one of them. Score
    /// is always SuggestionScore.Default and the last flag always false, so every suggestion from
    /// this class has the same score and flag. Name, icon, category and aliases are passed through
    /// as given.
    /// </summary>
    private FilterSuggestion CreateSimpleSuggestion(
        IFilter filter,
        InclusionType inclusionType,
        string name,
        AbstractIcons icon,
        string category,
        ImmutableArray<string> aliases)
    {
        // Only Exclude is special-cased. Every other InclusionType value falls through to the
        // include branch below.
        if (inclusionType is InclusionType.Exclude)
            return new FilterSuggestion(
                ImmutableArray<IFilter>.Empty,
                ImmutableArray.Create(filter),
                SuggestionScore.Default,
                name,
                icon,
                category,
                aliases,
                false);

        return new FilterSuggestion(
            ImmutableArray.Create(filter),
            ImmutableArray<IFilter>.Empty,
            SuggestionScore.Default,
            name,
            icon,
            category,
            aliases,
            false);
    }


    /// <summary>
    /// Yields one suggestion under "Rules" for each modifier, in the order given. The filter is
    /// keyed by modifier.ModifierCore.Key, while the display name is resolved from
    /// modifier.GetKey(), so the filter identity and the label come from different members.
    /// Changing one lookup does not change the other.
    /// </summary>
    private IEnumerable<FilterSuggestion> GetModifierSuggestions(
        IEnumerable<IModifier> modifiers,
        InclusionType inclusionType)
    {
        foreach (IModifier modifier in modifiers)
        {
            ModifierFilter modifierFilter = ModifierFilter.Default.WithModifierKey(modifier.ModifierCore.Key);

            // For modifiers that produce graphics, the applies-to setting is set to ProducedBy.
            // The result of WithAppliesToSetting is assigned back, because only the reassigned
            // value is used below. Other modifiers keep the default setting.
            if (modifier is IModifierGraphicsProducer)
                modifierFilter = modifierFilter.WithAppliesToSetting(ContextApplicationSetting.ProducedBy);

            yield return CreateSimpleSuggestion(
                modifierFilter,
                inclusionType,
                this._modifierNameResolverService.ResolveName(modifier.GetKey()),
                modifier.Icon,
                "Rules",
                ImmutableArray<string>.Empty);
        }
    }


    /// <summary>
    /// Iterator method, so each enumeration queries the result inspector again and resolves names
    /// again. Suggestions come in a fixed order: library entries, modifiers, tags, table columns
    /// then rows, plot series, chart categories, then Gantt columns, and each swimlane followed by
    /// its activities. The type tests below are separate if statements, so a result that passes
    /// more than one test gets suggestions from each matching section.
    /// </summary>
    public IEnumerable<FilterSuggestion> Suggest(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        IPageObjectResult? pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectKey);

        // A key with no result gives an empty sequence rather than an error.
        if (pageObjectResult is null)
            yield break;

        // The library table is matched against the runtime type of the page object, not of its
        // result.
        Type pageObjectType = pageObjectResult.PageObject.GetType();

        foreach (LibraryFilter libraryFilter in s_library)
        {
            // Contains compares Type values by equality. For example, a TableObject gets the
            // alternating, column-type and row-type entries, among others. A GanttObject gets only
            // entries that list GanttObject, such as the content row type filter, the string and
            // parenthesis filters, and the Gantt-specific ones.
            if (!libraryFilter.IncludedTypes.Contains(pageObjectType))
                continue;

            // Library suggestions take their name and icon from the filter itself, not from the
            // naming service.
            yield return this.CreateSimpleSuggestion(
                libraryFilter.Filter,
                inclusionType,
                libraryFilter.Filter.Name,
                libraryFilter.Filter.Icon,
                libraryFilter.Category,
                libraryFilter.Aliases);
        }

        IPageObject p = pageObjectResult.PageObject;

        // Only modifiable page objects contribute modifier and tag suggestions; other objects go
        // straight to the result-based sections.
        if (p is IModifiablePageObject modifiablePageObject)
        {
            // The modifier collection is flattened into one sequence, and each element becomes its
            // own "Rules" suggestion.
            foreach (FilterSuggestion s in this.GetModifierSuggestions(modifiablePageObject.Modifiers.Flatten(), inclusionType))
                yield return s;

            // Each tag becomes a filter keyed by its TagKey and labelled with the tag's name.
            // Nothing is deduplicated here, so two tags sharing a name give two suggestions with
            // the same label.
            foreach (Tag tag in modifiablePageObject.TagCollection.Tags)
            {
                yield return this.CreateSimpleSuggestion(
                    TagFilter.Create(tag.TagKey),
                    inclusionType,
                    tag.Name,
                    AbstractIcons.Tagged,
                    "Tags",
                    ImmutableArray<string>.Empty);
            }
        }

        // Columns and rows are walked in the snapshot's order. Each gets a filter that selects
        // exactly one dimension by its structure key, named by the naming service for this page
        // object.
        if (pageObjectResult is TableObjectResult tableObjectResult)
        {
            Snapshot structure = tableObjectResult.Structure;

            for (int i = 0; i < structure.Columns.Length; i++)
            {
                StructureDimensionResult column = structure.Columns[i];
                // The collection expression passes a one-element collection holding this column's
                // structure key. The naming service then builds the label from the page object key
                // and this filter.
                ColumnsFilter c = ColumnsFilter.Default.WithDimensions([column.StructureKey]);
                string name = this._filterNaming.Resolve(pageObjectKey, c);

                yield return this.CreateSimpleSuggestion(
                    c,
                    inclusionType,
                    name,
                    c.Icon,
                    c_categoryColumns,
                    ImmutableArray<string>.Empty);
            }

            for (int i = 0; i < structure.Rows.Length; i++)
            {
                StructureDimensionResult row = structure.Rows[i];
                // Same pattern as the columns: one row per filter, filed under the Rows category.
                RowsFilter r = RowsFilter.Default.WithDimensions([row.StructureKey]);
                string name = this._filterNaming.Resolve(pageObjectKey, r);

                yield return this.CreateSimpleSuggestion(
                    r,
                    inclusionType,
                    name,
                    r.Icon,
                    c_categoryRows,
                    ImmutableArray<string>.Empty);
            }
        }

        // Series are gathered across every plot definition. OfType drops entries that are not
        // SeriesResult, and DistinctBy on the series key keeps only the first occurrence. A series
        // present in two plot definitions therefore gives one suggestion.
        if (pageObjectResult is IPlotPageObjectResult plotPageObjectResult)
        {
            foreach(SeriesResult sr in plotPageObjectResult.PlotDefinitions.SelectMany(x => x.Series).OfType<SeriesResult>().DistinctBy(x => x.Key))
            {
                // The plain-text series name goes into the filter, and the suggestion's label is
                // read back from the filter's Name rather than from the naming service.
                string name = sr.Name.ToPlainText();
                SeriesFilter f = SeriesFilter.Create(sr.Key, name);

                yield return this.CreateSimpleSuggestion(
                    f,
                    inclusionType,
                    f.Name,
                    f.Icon,
                    "Series",
                    ImmutableArray<string>.Empty);
            }
        }

        // Only visible categories are suggested. Each is named through GetNameFromCellContent,
        // which gives an empty name when the chart has no category dimension.
        if (pageObjectResult is ChartObjectResult chartObjectResult) //Support legacy stuff
        {
            foreach (ChartCategoryDefinitionResult category in chartObjectResult.Structure.Categories.VisibleCategories())
            {
                string? name = GetNameFromCellContent(chartObjectResult, category.DataKey);

                // The filter identifies the category by its structure key; the data key was used
                // only to look up the label.
                CategoryFilter f = CategoryFilter.Create(category.StructureKey, name);

                yield return this.CreateSimpleSuggestion(
                    f,
                    inclusionType,
                    f.Name,
                    f.Icon,
                    c_categoryCategories,
                    ImmutableArray<string>.Empty);
            }
        }

        // Gantt suggestions are read from the Gantt object's own structure rather than from a
        // result snapshot, and all of them use the same naming service as table dimensions.
        if (pageObjectResult is GanttObjectResult ganttObjectResult)
        {
            foreach (GanttColumn gc in ganttObjectResult.GanttObject.Structure.Columns)
            {
                // Gantt columns reuse ColumnsFilter with one structure key, so they are filed
                // under the same Columns category as table columns.
                ColumnsFilter c = ColumnsFilter.Default.WithDimensions(ImmutableHashSet.Create(gc.StructureKey));
                string name = this._filterNaming.Resolve(pageObjectKey, c);

                yield return this.CreateSimpleSuggestion(
                    c,
                    inclusionType,
                    name,
                    c.Icon,
                    c_categoryColumns,
                    ImmutableArray<string>.Empty);
            }

            // Here gc holds a swimlane. Each swimlane is suggested under Rows and is followed at
            // once by one suggestion per activity it holds, so activities appear grouped after
            // their own swimlane.
            foreach (GanttSwimlane gc in ganttObjectResult.GanttObject.Structure.Swimlanes)
            {
                GanttSwimlanesFilter sl = GanttSwimlanesFilter.Default.WithSwimlaneKeys(ImmutableHashSet.Create(gc.Key));
                string name = this._filterNaming.Resolve(pageObjectKey, sl);

                yield return this.CreateSimpleSuggestion(
                    sl,
                    inclusionType,
                    name,
                    sl.Icon,
                    c_categoryRows,
                    ImmutableArray<string>.Empty);

                // Activities are selected as rows by their structure key, the same filter type
                // used for table rows.
                foreach (GanttActivity ga in gc.Activities)
                {
                    RowsFilter r = RowsFilter.Default.WithDimensions(ImmutableHashSet.Create(ga.StructureKey));
                    string name2 = this._filterNaming.Resolve(pageObjectKey, r);

                    yield return this.CreateSimpleSuggestion(
                        r,
                        inclusionType,
                        name2,
                        r.Icon,
                        c_categoryRows,
                        ImmutableArray<string>.Empty);
                }
            }
        }
    }
}
