/*
 * Creates a mail from a subject, a body and an immutable array of export files.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface IEmailGenerator
    {
        void CreateMail(string subject, string body, ImmutableArray<IExportFile> files);
    }
}
