/*
 * Builds a new project for a presentation. It first runs the legacy migration on the presentation,
 * then creates a project with a new unique key. The project's resources come from the colour
 * environment's colour schemes.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Logging;
using Dratanor.Oak.Core.Resources;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public class ProjectInitializer : IProjectInitializer
    {
        private readonly IColorEnvironment _colorEnvironment;
        private readonly ILegacyMigration _legacyMigration;

        public ProjectInitializer(ILegacyMigration legacyMigration, IColorEnvironment colorEnvironment)
        {
            _legacyMigration = legacyMigration ?? throw new ArgumentNullException(nameof(legacyMigration));
            _colorEnvironment = colorEnvironment;
        }
        
        public Project Initialize(IPresentation presentation)
        {
            // A failed migration is only logged, so initialisation still goes on and returns a
            // project.
            try
            { _legacyMigration.MigrateFromLegacy(presentation); }
            catch (Exception e) { Logger.Log(e); }

            var resources = ResourceCollection.Create(_colorEnvironment.ColorSchemes);
            
            return Project.Create(ProjectKey.CreateUnique()).WithResources(resources);
        }
    }
}
