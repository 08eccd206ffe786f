/*
 * Whether saving replaces an existing file or throws when one already exists.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public enum OverwriteInstruction
    {
        Overwrite,
        ThrowOnFileExists
    }
}
