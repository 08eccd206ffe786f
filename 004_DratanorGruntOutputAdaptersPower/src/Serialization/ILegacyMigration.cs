/*
 * Declares a step that migrates a presentation from legacy form.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface ILegacyMigration
    {
        void MigrateFromLegacy(IPresentation presentation);
    }

}
