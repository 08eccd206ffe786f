/*
 * Migrates legacy index-based value jump and CAGR auxiliaries to stacked auxiliaries that refer to
 * structure dimension keys. Analyze first resolves the whole project through the pipeline process
 * built in the constructor. For each modifiable page object result, it then builds a map from
 * (direction, position) to the structure key at that position. Every auxiliary on the matching
 * page objects' plot definitions becomes an optional process, and the non-empty ones are applied
 * in turn, each to the project the previous one returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public sealed class AuxiliaryIndexBasedMigrationAnalyzer : IMigrationAnalyzer
    {
        private readonly IProcess<Project, ProjectResult> _mainProcess;

        public AuxiliaryIndexBasedMigrationAnalyzer(IProjectPipelineProcessFactory projectPipelineProcessFactory)
        {
            if (projectPipelineProcessFactory == null)
            {
                throw  new ArgumentNullException(nameof(projectPipelineProcessFactory));
            }

            _mainProcess = projectPipelineProcessFactory.CreateProcess();
        }

        public Version Barrier { get; } = new Version(20, 19, 10, 0);

        /// <summary>
        /// Replaces a legacy auxiliary with its stacked form, keeping the same key and translating
        /// its from and to indexes through the map under the plot definition's direction. If either
        /// index has no entry, the auxiliary is removed from the plot definition instead. Any other
        /// auxiliary type yields Empty and is left untouched.
        /// </summary>
        private Maybe<IProcess<Project, Project>> GetMigrationProcesses(PlotDefinitionKey plotDefinitionKey,
            ChartDirection direction, IModifierAuxiliary auxiliary,
            ImmutableDictionary<(ChartDirection, int), StructureDimensionKey> map)
        {
            switch (auxiliary)
            {
                case LegacyValueJumpModifierAuxiliary legacyValueJumpModifierAuxiliary:
                    // For example, with map {(D,0):A, (D,1):B, (D,2):C}, a jump from 0 to 2
                    // becomes a stacked jump from A to C, while a jump to 5 is removed.
                    if (map.TryGetValue((direction, legacyValueJumpModifierAuxiliary.FromIndex), out var structureDimensionKey) &&
                        map.TryGetValue((direction, legacyValueJumpModifierAuxiliary.ToIndex), out var to))
                    {
                        return new ChangeAuxiliaryProcess(StackedValueJumpModifierAuxiliary.Create(legacyValueJumpModifierAuxiliary.Key, structureDimensionKey, to));
                    }

                    return new ChangePlotDefinitionProcess(plotDefinitionKey,
                        new RemoveAuxiliaryProcess(legacyValueJumpModifierAuxiliary.Key));

                case LegacyCagrModifierAuxiliary legacyCagrModifierAuxiliary:
                    if (map.TryGetValue((direction, legacyCagrModifierAuxiliary.FromIndex), out var from) &&
                        map.TryGetValue((direction, legacyCagrModifierAuxiliary.ToIndex), out var to2))
                    {
                        return new ChangeAuxiliaryProcess(StackedCagrModifierAuxiliary.Create(legacyCagrModifierAuxiliary.Key, from, to2));
                    }

                    return new ChangePlotDefinitionProcess(plotDefinitionKey,
                        new RemoveAuxiliaryProcess(legacyCagrModifierAuxiliary.Key));
            }

            return Maybe<IProcess<Project, Project>>.Empty;
        }

        /// <summary>
        /// Positions are zero-based. For charts only visible categories are numbered, so hidden
        /// ones get no index, and every entry uses the chart's direction. For tables, column
        /// positions go under ChartDirection.Row and row positions under ChartDirection.Column.
        /// Other result types give an empty map, so legacy auxiliaries on them are removed.
        /// </summary>
        private ImmutableDictionary<(ChartDirection, int), StructureDimensionKey> MapCategories(
            IModifiablePageObjectResult objectResult)
        {
            switch (objectResult)
            {
                case ChartObjectResult chartObjectResult:
                    return chartObjectResult.Structure.Categories.VisibleCategories()
                        .Select((x, index) => (index, x.StructureKey))
                        .ToImmutableDictionary(x => (chartObjectResult.Structure.PlotDefinition.ChartDirection, x.index), x => x.StructureKey);
                    
                case TableObjectResult tableObjectResult:
                    var rowMap = tableObjectResult.Structure.Columns
                        .Select((x, index) => (ChartDirection.Row, index, x.StructureKey));
                    var columnMap = tableObjectResult.Structure.Rows
                        .Select((x, index) => (ChartDirection.Column, index, x.StructureKey));
                    return rowMap.Concat(columnMap)
                        .ToImmutableDictionary(x => (x.Item1, x.Item2), x => x.Item3);
            }

            return ImmutableDictionary<(ChartDirection, int), StructureDimensionKey>.Empty;
        }

        private IEnumerable<Maybe<IProcess<Project, Project>>> MigratePageObject(Project project,IPageObject pageObject, ImmutableDictionary<(ChartDirection, int), StructureDimensionKey> map)
        {
            return new ProjectInspection().FindPlotDefinitions(project, pageObject)
                .SelectMany(pd => pd.Auxiliaries.Select(x => GetMigrationProcesses(pd.Key, pd.ChartDirection, x, map)));
        }

        public Project Analyze(Project project)
        {
            var processResult = _mainProcess.Resolve(project);

            // Maps are built once from the initial results, so indexes are read before any
            // migration changes the project; ToImmutableDictionary throws if two results share a
            // page object key.
            var maps = processResult.Document.Pages.Values
                .SelectMany(x => x.Objects.Values)
                .OfType<IModifiablePageObjectResult>()
                .ToImmutableDictionary(x => x.PageObject.Key, MapCategories);

            // Only page objects with a modifiable result are migrated, and NonEmpty drops
            // auxiliaries that need no change before the fold.
            return project.Document.Pages.SelectMany(x => x.Objects)
                .Where(po => maps.ContainsKey(po.Key))
                .SelectMany(po => MigratePageObject(project, po, maps[po.Key]))
                .NonEmpty()
                .Aggregate(project, (proj, process) => process.Resolve(proj));
        }
    }
}
