/*
 * Rewrites every modifier that implements IChartModifierMigrationType through
 * ChartModifierMigrator.Migrate and leaves all other modifiers as they are, visiting them with
 * ProjectVisitorModule.VisitModifier.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    internal sealed class ChartModifiersMigrationAnalyzer : IMigrationAnalyzer
    {
        public Project Analyze(Project project)
        {
            return ProjectVisitorModule.VisitModifier(project, modifier =>
                 modifier is IChartModifierMigrationType migrationType
                    ? migrationType.Pipe(ChartModifierMigrator.Migrate)
                    : modifier);
        }

        public Version Barrier { get; } = new Version(20, 19, 5, 0);
    }
}
