/*
 * Builds one location resolver per presentation, all sharing the file service given here; a null
 * service is not checked here but makes the resolver constructor throw ArgumentNullException on
 * Create.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    using Oak.Core.Storage;
    using Library.Serializable.Storage;
    using Dratanor.PowerPoint.Augmentation;

    public sealed class PowerPointFileLocationResolverFactory : IProjectLocationResolverFactory
    {
        private readonly IFileService _fileService;

        public PowerPointFileLocationResolverFactory(IFileService fileService)
        {
            this._fileService = fileService;
        }

        public IProjectLocationResolver Create(IPresentation presentation)
        {
            return new PowerPointFileLocationResolver(presentation, this._fileService);
        }
    }
}
