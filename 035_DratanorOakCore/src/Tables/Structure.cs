/*
 * Holds an immutable pair of column and row dimension structures with a set of version flags, and
 * turns them into a Snapshot for given pipeline data. Snapshot.Create works in a fixed order. It
 * first derives each axis from the data, then sorts by culture when the table kind allows it, then
 * assigns each dimension a type and a visibility, and finally applies the axis filters. Every
 * editing method on Snapshot returns a new Structure built from the snapshot's derived structures,
 * so edits go from Structure to Snapshot and back to a new Structure, and no instance is ever
 * changed in place. The nested Serializer stores the three members under numbered fields and fills
 * them from older numbered fields when a stored record lacks them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Hashing;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// An immutable, row and column structure for a table.
/// </summary>
public sealed class Structure : ITableStructure
{
    /// <summary>
    /// Current version of the structure.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Create(
        ObjectVersionFlag.SortFixedHeadersFooters,
        ObjectVersionFlag.VisibilityFromData);

    /// <summary>
    /// Empty column and row structures stamped with CurrentVersion, so both sorting of fixed
    /// headers and footers and data-driven visibility are on.
    /// </summary>
    public static readonly Structure Default = new Structure(DimensionStructure.Empty, DimensionStructure.Empty, CurrentVersion);

    /// <summary>
    /// Stores the arguments as given, with no checks, so callers must supply both dimension
    /// structures and the version.
    /// </summary>
    public Structure(DimensionStructure columnStructure, DimensionStructure rowStructure, ObjectVersion version)
    {
        ColumnStructure = columnStructure;
        RowStructure = rowStructure;
        Version = version;
    }

    public DimensionStructure ColumnStructure { get; }

    public DimensionStructure RowStructure { get; }

    public ObjectVersion Version { get; }

    /// <summary>
    /// Compares by value, but only against another Structure: any other ITableStructure
    /// implementation returns false even when it carries the same data. The version flags take
    /// part, so two structures with identical rows and columns but different flags are not
    /// data-equal.
    /// </summary>
    public bool IsDataEqual(ITableStructure? other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other is null)
            return false;
        if (other is not Structure structure)
            return false;
        return structure.ColumnStructure.Equals(this.ColumnStructure) &&
               structure.RowStructure.Equals(this.RowStructure) &&
               structure.Version.Equals(this.Version);
    }

    /// <summary>
    /// Passes this structure's own Version as the version argument, so the sorting mode chosen in
    /// Create and the visibility mode read from the source agree.
    /// </summary>
    public Snapshot ToSnapshot(PipelineData data, TableObjectKind kind, LocalizationInfo localization)
    {
        return Snapshot.Create(this, data, kind, Version, localization);
    }

    /// <summary>
    /// Returns the same instance when the flags already match, so a no-op call keeps reference
    /// equality intact for the ReferenceEquals shortcut in IsDataEqual.
    /// </summary>
    public Structure WithVersion(ObjectVersion version)
    {
        if (version.Equals(Version))
            return this;
        return new Structure(ColumnStructure, RowStructure, version);
    }

    /// <summary>
    /// Scramble our pseudo-namespace guid to avoid any potential generation collisions
    /// </summary>
    private static readonly Guid s_scrambleId =
        Guid.ParseExact("{9BE356D8-9E23-4C3F-BA99-AA96943DC17B}", "B");
    
    /// <summary>
    /// Derives the key from the fixed namespace guid and the data key's Id, so the same data key
    /// yields the same structure key on every call and every machine.
    /// GenerateDeterministicSeriesKey uses the same namespace and Id, so for one data key both keys
    /// wrap the same Guid value.
    /// </summary>
    public static StructureDimensionKey GenerateDeterministicStructureKey(DataDimensionKey dataDimensionKey)
    {
        return new StructureDimensionKey(GuidUtility.CreateDeterministic(s_scrambleId, dataDimensionKey.Id));
    }
    
    public static SeriesKey GenerateDeterministicSeriesKey(DataDimensionKey dataDimensionKey)
    {
        return new SeriesKey(GuidUtility.CreateDeterministic(s_scrambleId, dataDimensionKey.Id));
    }

    /// <summary>
    /// For a column-axis operation the item is a column and the cross key is a row, so the pair is
    /// already in column-then-row order.
    /// </summary>
    private static CellDataKey GenerateColumnsCellDataKey(DataDimensionKey itemKey, DataDimensionKey crossKey)
    {
        return new CellDataKey(itemKey, crossKey);
    }

    /// <summary>
    /// Swaps the arguments so that a CellDataKey is always column first, row second. For example,
    /// when rows are sorted by column C, row R looks up its cell as CellDataKey(C, R).
    /// </summary>
    private static CellDataKey GenerateRowsCellDataKey(DataDimensionKey itemKey, DataDimensionKey crossKey)
    {
        return new CellDataKey(crossKey, itemKey);
    }

    public sealed class Serializer : CompositeSerializer<Structure> 
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Fields 0, 1 and 4 are older layouts that are registered only as migrations. Migrate
            // reads them to fill fields 2, 3 and 5 when a record lacks those.
            RegisterMigration<LegacyDimensionStructure>(0u);
            RegisterMigration<LegacyDimensionStructure>(1u);
            // The field numbers are part of the stored format: renumbering any field would make
            // existing records read into the wrong member.
            RegisterMember<DimensionStructure>(2u, nameof(ColumnStructure));
            RegisterMember<DimensionStructure>(3u, nameof(RowStructure));
            RegisterMigration<TableStructureVersion>(4u);
            RegisterMember<ObjectVersion>(5u, nameof(Version));
        }

        /// <summary>
        /// Fills each current field that was not explicitly written from its older counterpart. A
        /// current value that is present always wins, and the older field is then ignored.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // A record with neither field 2 nor field 0 cannot produce a column structure, so
            // reading fails with an exception rather than yielding an empty axis.
            if (!message.IsExplicitlySet(2u))
            {
                if (!message.IsExplicitlySet(0u))
                    throw new InvalidOperationException("Cannot migrate without required old field");
                var columnStructure = DimensionStructureMigrator.Migrate(
                    message.GetMemberValue<LegacyDimensionStructure>(0u));
                message.OverwriteValue(2u, columnStructure);
            }

            // Same rule for rows, using field 1 when field 3 is absent.
            if (!message.IsExplicitlySet(3u))
            {
                if (!message.IsExplicitlySet(1u))
                    throw new InvalidOperationException("Cannot migrate without required old field");
                var rowStructure = DimensionStructureMigrator.Migrate(
                    message.GetMemberValue<LegacyDimensionStructure>(1u));
                message.OverwriteValue(3u, rowStructure);
            }

            // Without field 5 the version starts empty, and only the two booleans of the older
            // version record, if present, turn flags on. For example, a record with
            // SortFixedHeadersFooters true and VisibilityFromData false yields a version with only
            // the sorting flag. A record lacking field 4 as well gets neither flag.
            if (!message.IsExplicitlySet(5u))
            {
                var version = ObjectVersion.Empty;
                if (message.IsExplicitlySet(4u))
                {
                    var versionRecord = message.GetMemberValue<TableStructureVersion>(4u);
                    if (versionRecord.SortFixedHeadersFooters)
                    {
                        version = version.Enable(ObjectVersionFlag.SortFixedHeadersFooters);
                    }
                    
                    if (versionRecord.VisibilityFromData)
                    {
                        version = version.Enable(ObjectVersionFlag.VisibilityFromData);
                    }
                }
                
                message.OverwriteValue(5u, version);
            }
        }
    }
    
    /// <summary>
    /// Read-only result of laying out a Structure against pipeline data. It keeps both the full
    /// sorted and filtered dimension lists and their visible subsets, and it is the starting point
    /// for every structural edit.
    /// </summary>
    public sealed class Snapshot : IStructureResult
    {
        /// <summary>
        /// The order of steps matters. Sorting runs before results are built, so each result's
        /// index is its sorted position. Filtering runs last, on results that already carry type
        /// and visibility.
        /// </summary>
        public static Snapshot Create(Structure source, PipelineData data, TableObjectKind kind, ObjectVersion version, LocalizationInfo localization)
        {
            // Passes the deterministic generator, so any structure key needed for a data dimension
            // comes out the same on every snapshot of the same data.
            var columnStructure = source.ColumnStructure.GenerateDerived(data.Columns,
                Structure.GenerateDeterministicStructureKey);
            var rowStructure = source.RowStructure.GenerateDerived(data.Rows,
                Structure.GenerateDeterministicStructureKey);
            
            var columnDefinitions = columnStructure.Dimensions;
            var rowDefinitions = rowStructure.Dimensions;

            // Table kinds without sorting support keep the derived order unchanged. The culture
            // from the locale is used only for the sort comparisons.
            if (DimensionStructureSorting.IsSortingSupported(kind))
            {
                var culture = CultureInfoProvider.Get(localization.Locale);
                // The flag picks which sorting routine runs. Column definitions use the column
                // structure's sorting definition, which SortByRows sets. Row definitions use the
                // row structure's, which SortByColumns sets.
                if (version.IsEnabled(ObjectVersionFlag.SortFixedHeadersFooters))
                {
                    columnDefinitions = DimensionStructureSorting.SortFixedHeadersFooters(
                        columnDefinitions,
                        columnStructure.SortingDefinition,
                        data,
                        Structure.GenerateColumnsCellDataKey,
                        culture);

                    rowDefinitions = DimensionStructureSorting.SortFixedHeadersFooters(
                        rowDefinitions,
                        rowStructure.SortingDefinition,
                        data,
                        Structure.GenerateRowsCellDataKey,
                        culture);
                }
                else
                {
                    columnDefinitions = DimensionStructureSorting.Sort(
                        columnDefinitions,
                        columnStructure.SortingDefinition,
                        data,
                        Structure.GenerateColumnsCellDataKey,
                        culture);

                    rowDefinitions = DimensionStructureSorting.Sort(
                        rowDefinitions,
                        rowStructure.SortingDefinition,
                        data,
                        Structure.GenerateRowsCellDataKey,
                        culture);
                }
            }

            // With VisibilityFromData, each axis gets an inspector built from that axis's data;
            // otherwise a passthrough inspector is used.
            IVisibilityInspector columnVisibilityInspector = source.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData)
                ? DataVisibilityInspector.Create(data.Columns)
                : PassthroughVisibilityInspector.Instance;
            IVisibilityInspector rowVisibilityInspector = source.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData)
                ? DataVisibilityInspector.Create(data.Rows)
                : PassthroughVisibilityInspector.Instance;

            // Only financial tables infer a dimension's type from the data; every other kind uses
            // the passthrough type inspector.
            var columnTypeInspector = kind == TableObjectKind.FinancialTable
                ? ColumnDimensionTypeByDataInspector.Create(columnStructure, data)
                : (IDataDimensionTypeInspector)PassthroughDataDimensionTypeInspector.Instance;
            var rowTypeInspector = kind == TableObjectKind.FinancialTable
                ? RowDimensionTypeByDataInspector.Create(columnStructure, data)
                : (IDataDimensionTypeInspector)PassthroughDataDimensionTypeInspector.Instance;

            var columnResult = CreateDimensionResult(
                columnDefinitions,
                columnVisibilityInspector,
                columnTypeInspector);
            var rowResult = CreateDimensionResult(
                rowDefinitions,
                rowVisibilityInspector,
                rowTypeInspector);

            // Filter definitions come from the derived structures, and the cross key is built with
            // the same column-first helpers as sorting.
            columnResult = DimensionStructureFiltering.Filter(
                columnResult,
                columnStructure.FilterDefinition,
                data,
                Structure.GenerateColumnsCellDataKey);
            rowResult = DimensionStructureFiltering.Filter(
                rowResult,
                rowStructure.FilterDefinition,
                data,
                Structure.GenerateRowsCellDataKey);

            // Stores the derived structures rather than the source's, so every edit below starts
            // from what was derived for this data. The version stored is the argument passed to
            // Create.
            return new Snapshot(columnStructure, rowStructure, columnResult, rowResult, version);
        }
        
        /// <summary>
        /// Every column result in sorted and filtered order, hidden ones included. Moves and
        /// visibility maps are computed from this list.
        /// </summary>
        private readonly ImmutableArray<StructureDimensionResult> _allColumns;
        private readonly ImmutableArray<StructureDimensionResult> _allRows;
        /// <summary>
        /// Derived structures that every edit method copies or changes to build its returned
        /// Structure.
        /// </summary>
        private readonly DimensionStructure _columnStructure;
        private readonly DimensionStructure _rowStructure;
        private readonly ObjectVersion _version;

        private Snapshot(
            DimensionStructure columnStructure,
            DimensionStructure rowStructure,
            ImmutableArray<StructureDimensionResult> columns,
            ImmutableArray<StructureDimensionResult> rows,
            ObjectVersion version)
        {
            _columnStructure = columnStructure;
            _rowStructure = rowStructure;
            _allColumns = columns;
            _allRows = rows;
            _version = version;
            // Visible subsets keep the order of the full lists. GetCell and GetCellDataKey use
            // positions in these lists, so a hidden column shifts the indexes of every visible
            // column after it.
            Columns = _allColumns.Where(x => x.IsVisible).ToImmutableArray();
            Rows = _allRows.Where(x => x.IsVisible).ToImmutableArray();
        }

        public ImmutableArray<StructureDimensionResult> AllColumns => _allColumns;

        public ImmutableArray<StructureDimensionResult> AllRows => _allRows;

        public FilterDefinition ColumnFilterDefinition => _columnStructure.FilterDefinition;

        public SortingDefinition ColumnSortingDefinition => _columnStructure.SortingDefinition;

        public ImmutableArray<StructureDimensionResult> Columns { get; }

        public ImmutableArray<StructureDimensionResult> Rows { get; }

        public FilterDefinition RowFilterDefinition => _rowStructure.FilterDefinition;

        public SortingDefinition RowSortingDefinition => _rowStructure.SortingDefinition;

        /// <summary>
        /// Total number of excluded keys on both axes, counted from the derived structures.
        /// </summary>
        public int ExcludeCount => _columnStructure.Excludes.Count + _rowStructure.Excludes.Count;

        /// <summary>
        /// Index is the position in the given list, counted before hidden items are removed. A
        /// Map-typed dimension is always invisible, and thanks to short-circuiting the visibility
        /// inspector is never asked about it. For example, with definitions [A typed Map, B], A
        /// gets index 0 and is invisible, while B gets index 1 and whatever the inspector returns.
        /// </summary>
        private static ImmutableArray<StructureDimensionResult> CreateDimensionResult(
            ImmutableArray<StructureDimensionDefinition> input,
            IVisibilityInspector visibilityInspector,
            IDataDimensionTypeInspector dimensionTypeInspector)
        {
            return input.Select((definition, index) =>
            {
                var stackedType = dimensionTypeInspector.GetDataDimensionType(definition);
                var visibility = stackedType != DimensionType.Map && visibilityInspector.IsDataVisible(definition);
                return new StructureDimensionResult(definition, index, visibility, stackedType);
            }).ToImmutableArray();
        }

        /// <summary>
        /// Maps every column's structure key, hidden ones included, to the visibility computed in
        /// this snapshot. ImmutableDictionary.CreateRange throws if one key appears twice with
        /// different visibility.
        /// </summary>
        private ImmutableDictionary<StructureDimensionKey, bool> GetColumnDimensionsVisibility()
        {
            return _allColumns
                .Select(x => new KeyValuePair<StructureDimensionKey, bool>(x.StructureKey, x.IsVisible))
                .Pipe(x => ImmutableDictionary.CreateRange(x));
        }
        
        private ImmutableDictionary<StructureDimensionKey, bool> GetRowDimensionsVisibility()
        {
            return _allRows
                .Select(x => new KeyValuePair<StructureDimensionKey, bool>(x.StructureKey, x.IsVisible))
                .Pipe(x => ImmutableDictionary.CreateRange(x));
        }

        /// <summary>
        /// Uses the deterministic generator, so the new column's structure key follows from its
        /// data key. The version is carried over unchanged.
        /// </summary>
        public Structure AddBlankColumn(DataDimensionKey dataKey)
        {
            return new Structure(
                _columnStructure.AddBlankDimension(dataKey, Structure.GenerateDeterministicStructureKey),
                _rowStructure,
                _version);
        }

        public Structure AddBlankColumns(IEnumerable<DataDimensionKey> dataKeys)
        {
            return new Structure(
                _columnStructure.AddBlankDimensions(dataKeys, Structure.GenerateDeterministicStructureKey),
                _rowStructure,
                _version);
        }

        /// <summary>
        /// Row counterpart of AddBlankColumn, with the same deterministic key and unchanged
        /// version.
        /// </summary>
        public Structure AddBlankRow(DataDimensionKey dataKey)
        {
            var dimension = _rowStructure.AddBlankDimension(dataKey, Structure.GenerateDeterministicStructureKey);
            return new Structure(_columnStructure, dimension, _version);
        }

        public Structure AddBlankRows(IEnumerable<DataDimensionKey> dataKeys)
        {
            var dimension = _rowStructure.AddBlankDimensions(dataKeys, Structure.GenerateDeterministicStructureKey);
            return new Structure(_columnStructure, dimension, _version);
        }

        /// <summary>
        /// Turns this snapshot's derived structures back into a Structure without any edit, keeping
        /// the snapshot's version.
        /// </summary>
        public Structure Bake()
        {
            return new Structure(_columnStructure, _rowStructure, _version);
        }

        /// <summary>
        /// Applies one dimension type to every listed column key in the derived column structure.
        /// </summary>
        public Structure ChangeColumnsType(ImmutableHashSet<StructureDimensionKey> structureKeys, DimensionType dimensionType)
        {
            var dimensionDefinitions = _columnStructure.ChangeDimensionTypes(structureKeys, dimensionType);
            return new Structure(
                dimensionDefinitions,
                _rowStructure,
                _version);
        }

        public Structure ChangeRowsType(ImmutableHashSet<StructureDimensionKey> structureKeys, DimensionType dimensionType)
        {
            var dimensionDefinitions = _rowStructure.ChangeDimensionTypes(structureKeys, dimensionType);
            return new Structure(_columnStructure, dimensionDefinitions, _version);
        }

        /// <summary>
        /// Sorting by columns orders the rows, matching SortByColumns, so clearing it resets the
        /// row structure's sorting.
        /// </summary>
        public Structure ClearSortingByColumns()
        {
            var rowStructure = _rowStructure.WithClearedSorting();
            return new Structure(_columnStructure, rowStructure, _version);
        }

        /// <summary>
        /// Sorting by rows orders the columns, so this clears the column structure's sorting.
        /// </summary>
        public Structure ClearSortingByRows()
        {
            var columnStructure = _columnStructure.WithClearedSorting();
            return new Structure(columnStructure, _rowStructure, _version);
        }

        /// <summary>
        /// Checks the derived column structure's excludes, which may differ from the source's
        /// excludes if derivation changed them.
        /// </summary>
        public bool HasColumnExclude(StructureDimensionKey dataKey)
        {
            return _columnStructure.Excludes.Contains(dataKey);
        }

        public bool HasRowExclude(StructureDimensionKey dataKey)
        {
            return _rowStructure.Excludes.Contains(dataKey);
        }

        /// <summary>
        /// Clears only the listed keys from the column excludes; ClearExcludes below clears both
        /// axes entirely.
        /// </summary>
        public Structure ClearColumnExcludes(ImmutableArray<StructureDimensionKey> clearedKeys)
        {
            var columnStructure = _columnStructure.WithClearedExcludes(clearedKeys);
            return new Structure(columnStructure, _rowStructure, _version);
        }

        public Structure ClearRowExcludes(ImmutableArray<StructureDimensionKey> clearedKeys)
        {
            var rowStructure = _rowStructure.WithClearedExcludes(clearedKeys);
            return new Structure(_columnStructure, rowStructure, _version);
        }

        public Structure ClearExcludes()
        {
            var columnStructure = _columnStructure.WithClearedExcludes();
            var rowStructure = _rowStructure.WithClearedExcludes();
            return new Structure(columnStructure, rowStructure, _version);
        }

        /// <summary>
        /// When toExclude is omitted, null is passed straight to DeleteDimensions.
        /// </summary>
        public Structure DeleteColumns(
            ImmutableHashSet<StructureDimensionKey> toDelete,
            ImmutableHashSet<StructureDimensionKey>? toExclude = null)
        {
            var columns = _columnStructure.DeleteDimensions(toDelete, toExclude);
            return new Structure(
                columns,
                _rowStructure,
                _version);
        }

        public Structure DeleteRows(
            ImmutableHashSet<StructureDimensionKey> toDelete,
            ImmutableHashSet<StructureDimensionKey>? toExclude = null)
        {
            var dimensionStructure = _rowStructure.DeleteDimensions(toDelete, toExclude);
            return new Structure(_columnStructure, dimensionStructure, _version);
        }

        /// <summary>
        /// Unlike the other edits, this stamps CurrentVersion instead of keeping the snapshot's
        /// version, so the result has every current flag enabled.
        /// </summary>
        public Structure EnsureNonContentColumnDimensionTypesExistByIndex(ImmutableDictionary<int, DimensionType> map)
        {
            return new Structure(
                _columnStructure.EnsureNonContentDimensionTypesExistByIndex(map),
                _rowStructure,
                CurrentVersion);
        }

        /// <summary>
        /// Row counterpart; it likewise replaces the version with CurrentVersion.
        /// </summary>
        public Structure EnsureNonContentRowDimensionTypesExistByIndex(ImmutableDictionary<int, DimensionType> map)
        {
            var rows = _rowStructure.EnsureNonContentDimensionTypesExistByIndex(map);
            return new Structure(_columnStructure, rows, CurrentVersion);
        }

        /// <summary>
        /// Searches only the visible lists, so a key of a hidden or filtered-out dimension throws.
        /// The column is checked first, so when both keys are missing the column error is reported.
        /// </summary>
        public CellDataKey GetCellDataKey(CellStructureKey cellStructureKey)
        {
            var column = Columns.FirstOrDefault(c => c.StructureKey == cellStructureKey.ColumnKey);
            var row = Rows.FirstOrDefault(r => r.StructureKey == cellStructureKey.RowKey);

            if (column == null)
                throw new InvalidOperationException("Could not find column associated to this cell structure key.");
            if (row == null)
                throw new InvalidOperationException("Could not find row associated to this cell structure key.");
            
            return new CellDataKey(column.DataKey, row.DataKey);
        }

        /// <summary>
        /// Pairs each visible result with its position before searching, so the indexes are
        /// positions among visible dimensions. For example, with visible columns [C0, C2] and C1
        /// hidden, asking for C2 gives column index 1.
        /// </summary>
        public TableCell GetCell(CellStructureKey cellStructureKey)
        {
            var column =
                Columns.Select((c, i) => new TableCellDimData(c, i)).FirstOrDefault(c => c.Dim.StructureKey == cellStructureKey.ColumnKey);
            var row = Rows.Select((r, i) => new TableCellDimData(r, i)).FirstOrDefault(r => r.Dim.StructureKey == cellStructureKey.RowKey);

            if (column == null)
                throw new InvalidOperationException("Could not find column associated to this cell structure key.");
            if (row == null)
                throw new InvalidOperationException("Could not find row associated to this cell structure key.");
            
            return new TableCell(column.Index, row.Index, cellStructureKey, new CellDataKey(column.Dim.DataKey, row.Dim.DataKey));
        }
        
        /// <summary>
        /// Indexes count visible dimensions only, as in GetCell by key, and both are range-checked
        /// before lookup.
        /// </summary>
        public TableCell GetCell(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= Columns.Length)
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "must be less than the column count");
            if (rowIndex < 0 || rowIndex >= Rows.Length)
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "must be less than the row count");
            
            var column = Columns[columnIndex];
            var row = Rows[rowIndex];

            var cellStructureKey = new CellStructureKey(column.StructureKey, row.StructureKey);
            var cellDataKey = new CellDataKey(column.DataKey, row.DataKey);
            
            return new TableCell(columnIndex, rowIndex, cellStructureKey, cellDataKey);
        }

        /// <summary>
        /// Passes the visibility computed in this snapshot for every column, hidden ones included,
        /// so hiding can take already hidden, Map-typed and data-hidden columns into account.
        /// </summary>
        public Structure HideColumns(ImmutableHashSet<StructureDimensionKey> toHide)
        {
            var visibilityMap = GetColumnDimensionsVisibility();
            return new Structure(_columnStructure.HideDimensions(toHide, visibilityMap), _rowStructure, _version);
        }

        /// <summary>
        /// Row counterpart, with the map built from all row results.
        /// </summary>
        public Structure HideRows(ImmutableHashSet<StructureDimensionKey> toHide)
        {
            var visibilityMap = GetRowDimensionsVisibility();
            var rowDefinitions = _rowStructure.HideDimensions(toHide, visibilityMap);
            return new Structure(_columnStructure, rowDefinitions, _version);
        }

        /// <summary>
        /// The overload that takes keyGenerator lets the caller choose how structure keys are made
        /// for the inserted data keys.
        /// </summary>
        public Structure InsertColumns(
            ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            Func<DataDimensionKey, StructureDimensionKey> keyGenerator,
            Func<GridLength, GridLength> sizeResolver)
        {
            var columns = _columnStructure.InsertDimensions(insertionPoints, dataKeys, ordering, keyGenerator, sizeResolver);
            return new Structure(columns, _rowStructure, _version);
        }

        /// <summary>
        /// Uses the deterministic generator, so inserting the same data key always produces the
        /// same structure key.
        /// </summary>
        public Structure InsertColumns(
            ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            Func<GridLength, GridLength> sizeResolver)
        {
            var columns = _columnStructure.InsertDimensions(insertionPoints, dataKeys, ordering, Structure.GenerateDeterministicStructureKey, sizeResolver);
            return new Structure(columns, _rowStructure, _version);
        }

        public Structure InsertRows(
            ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            Func<DataDimensionKey, StructureDimensionKey> keyGenerator,
            Func<GridLength, GridLength> sizeResolver)
        {
            var rows = _rowStructure.InsertDimensions(insertionPoints, dataKeys, ordering, keyGenerator, sizeResolver);
            return new Structure(_columnStructure, rows, _version);
        }

        public Structure InsertRows(
            ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            Func<GridLength, GridLength> sizeResolver)
        {
            var rows = _rowStructure.InsertDimensions(insertionPoints, dataKeys, ordering, GenerateDeterministicStructureKey, sizeResolver);
            return new Structure(_columnStructure, rows, _version);
        }

        /// <summary>
        /// Moving a single key onto itself returns an unchanged copy without any rebuild.
        /// </summary>
        public Structure MoveColumns(ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, Ordering ordering)
        {
            if (fromIndices.Count == 1 && fromIndices.First() == toIndex)
                return new Structure(_columnStructure, _rowStructure, _version);

            // In order to move, we artificially order and rebuild our existing dimensions
            var orderedDimensions = _columnStructure.WithSortingDefinition(null).WithDimensions(_allColumns.Select(x => x.Definition).ToImmutableArray());
            orderedDimensions = orderedDimensions.MoveDimensions(fromIndices, toIndex, ordering);

            // Compares the rebuilt order against the derived structure; when the move changes
            // nothing, the structure comes back with its sorting rule kept.
            if (_columnStructure.StructureOrderEquals(orderedDimensions))
            {
                // If our move doesn't end up changing the order, don't bother updating
                return new Structure(_columnStructure, _rowStructure, _version);
            }

            return new Structure(orderedDimensions, _rowStructure, _version);
        }

        /// <summary>
        /// Row counterpart of MoveColumns, with the same early return, sorting drop and no-change
        /// check.
        /// </summary>
        public Structure MoveRows(ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, Ordering ordering)
        {
            if (fromIndices.Count == 1 && fromIndices.First() == toIndex)
                return new Structure(_columnStructure, _rowStructure, _version);

            // In order to move, we artificially order and rebuild our existing dimensions
            var orderedDimensions = _rowStructure.WithSortingDefinition(null).WithDimensions(_allRows.Select(x => x.Definition).ToImmutableArray());
            orderedDimensions = orderedDimensions.MoveDimensions(fromIndices, toIndex, ordering);

            if (_rowStructure.StructureOrderEquals(orderedDimensions))
            {
                // If our move doesn't end up changing the order, don't bother updating
                return new Structure(_columnStructure, _rowStructure, _version);
            }

            return new Structure(_columnStructure, orderedDimensions, _version);
        }

        /// <summary>
        /// Works on the derived structure's stored dimension order, not the sorted order of this
        /// snapshot. Definitions whose data key is unmapped or maps to itself are kept as they are.
        /// </summary>
        public Structure RemapKeys(KeyMap keyMap)
        {
            var columnDimensions = _columnStructure.Dimensions;
            // The builder's capacity equals the definition count and exactly one entry is added
            // per definition, which MoveToImmutable requires.
            var columnBuilder = ImmutableArray.CreateBuilder<StructureDimensionDefinition>(columnDimensions.Length);
            foreach (var definition in columnDimensions)
            {
                var remapKey = keyMap.GetValue(definition.DataKey);
                if (remapKey != null && remapKey.Value != definition.DataKey)
                {
                    columnBuilder.Add(definition.WithDataKey(remapKey.Value));
                }
                else
                {
                    columnBuilder.Add(definition);
                }
            }
            // Sorting rules are remapped with the same key map, so a sort on a renamed key keeps
            // pointing at it.
            var columnStructure = _columnStructure
                .WithSortingDefinition(RemapSortingDefinition(_columnStructure.SortingDefinition, keyMap))
                .WithDimensions(columnBuilder.MoveToImmutable());
                
            // Row pass mirrors the column pass, using the same key map.
            var rowDimensions = _rowStructure.Dimensions;
            var rowBuilder = ImmutableArray.CreateBuilder<StructureDimensionDefinition>(rowDimensions.Length);
            foreach (var definition in rowDimensions)
            {
                var remapKey = keyMap.GetValue(definition.DataKey);
                if (remapKey != null && remapKey != definition.DataKey)
                {
                    rowBuilder.Add(definition.WithDataKey(remapKey.Value));
                }
                else
                {
                    rowBuilder.Add(definition);
                }
            }
            var rowStructure = _rowStructure
                .WithSortingDefinition(RemapSortingDefinition(_rowStructure.SortingDefinition, keyMap))
                .WithDimensions(rowBuilder.MoveToImmutable());
                
            return new Structure(columnStructure, rowStructure, _version);
        }

        /// <summary>
        /// Null input returns null. Each rule keeps its direction, and a key missing from the map
        /// stays as it was.
        /// </summary>
        [return: NotNullIfNotNull(nameof(sortingDefinition))]
        private static SortingDefinition? RemapSortingDefinition(SortingDefinition? sortingDefinition, KeyMap keyMap)
        {
            if (sortingDefinition == null)
                return sortingDefinition;

            return new SortingDefinition(sortingDefinition.Rules
                .Select(x => new SortingDefinitionRule(keyMap.GetValueOrDefault(x.SortKey, x.SortKey), x.SortDirection))
                .ToImmutableList());
        }

        /// <summary>
        /// Gives all listed columns one shared size; ResizeDimensions below instead takes a size
        /// per key for both axes at once.
        /// </summary>
        public Structure ResizeColumns(ImmutableHashSet<StructureDimensionKey> keys, GridLength size)
        {
            return new Structure(_columnStructure.ResizeDimensions(keys, size), _rowStructure, _version);
        }

        public Structure ResizeDimensions(ImmutableDictionary<StructureDimensionKey, GridLength> columnWidths,
                                                 ImmutableDictionary<StructureDimensionKey, GridLength> rowHeights)
        {
            var columnStructure = _columnStructure.ResizeDimensions(columnWidths);
            var rowStructure = _rowStructure.ResizeDimensions(rowHeights);
            return new Structure(columnStructure, rowStructure, _version);
        }

        public Structure ResizeRows(ImmutableHashSet<StructureDimensionKey> keys, GridLength size)
        {
            var rows = _rowStructure.ResizeDimensions(keys, size);
            return new Structure(_columnStructure, rows, _version);
        }

        /// <summary>
        /// Stores a single rule, keyed by a column's data key, on the row structure, which replaces
        /// any earlier rules. For example, SortByColumns(priceKey, ascending) makes Create order
        /// the rows by the cells CellDataKey(priceKey, row).
        /// </summary>
        public Structure SortByColumns(DataDimensionKey sortKey, SortingDirection direction)
        {
            var sortDefinition = new SortingDefinition(ImmutableList.Create(new SortingDefinitionRule(sortKey, direction)));
            var rowStructure = _rowStructure.WithSortingDefinition(sortDefinition);
            return new Structure(_columnStructure, rowStructure, _version);
        }

        /// <summary>
        /// Mirror of SortByColumns: a single rule keyed by a row's data key, stored on the column
        /// structure.
        /// </summary>
        public Structure SortByRows(DataDimensionKey sortKey, SortingDirection direction)
        {
            var sortDefinition = new SortingDefinition(ImmutableList.Create(new SortingDefinitionRule(sortKey, direction)));
            var columnStructure = _columnStructure.WithSortingDefinition(sortDefinition);
            return new Structure(columnStructure, _rowStructure, _version);
        }

        /// <summary>
        /// Passes the snapshot's full visibility map so unhiding sees each column's current state.
        /// </summary>
        public Structure UnhideColumns(ImmutableHashSet<StructureDimensionKey> toUnhide)
        {
            var visibilityMap = GetColumnDimensionsVisibility();
            var columns = _columnStructure.UnhideDimensions(toUnhide, visibilityMap);
            return new Structure(columns, _rowStructure, _version);
        }

        public Structure UnhideRows(ImmutableHashSet<StructureDimensionKey> toUnhide)
        {
            var visibilityMap = GetRowDimensionsVisibility();
            var rows = _rowStructure.UnhideDimensions(toUnhide, visibilityMap);
            return new Structure(_columnStructure, rows, _version);
        }

        /// <summary>
        /// Applies the data's column order through WithDataSortOrder and keeps any sorting rule;
        /// WithColumnSortReset also clears that rule.
        /// </summary>
        public Structure WithColumnDataSortOrder(PipelineData pipelineData)
        {
            return new Structure(_columnStructure.WithDataSortOrder(pipelineData.Columns), _rowStructure, _version);
        }
    
        public Structure WithColumnSortReset(PipelineData pipelineData)
        {
            var columnStructure = _columnStructure
                .WithDataSortOrder(pipelineData.Columns)
                .WithClearedSorting();
            return new Structure(columnStructure, _rowStructure, _version);
        }

        /// <summary>
        /// Row counterpart of WithColumnSortReset: applies the data's row order, then clears the
        /// row sorting rule.
        /// </summary>
        public Structure WithRowSortReset(PipelineData pipelineData)
        {
            var rowStructure = _rowStructure
                .WithDataSortOrder(pipelineData.Rows)
                .WithClearedSorting();
            return new Structure(_columnStructure, rowStructure, _version);
        }

        /// <summary>
        /// Pairs a visible result with its position in the visible list, so GetCell can report that
        /// position after a search.
        /// </summary>
        private record TableCellDimData(StructureDimensionResult Dim, int Index);
    }
}
