/*
 * Maps the presentation a resolver was built for to a project file path. A presentation with an
 * empty Path gives no location, and any other is resolved through the file service from its
 * FullName.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    using System;
    using Oak.Core.Storage;
    using Foundation;
    using Library.Serializable.Storage;
    using Dratanor.PowerPoint.Augmentation;

    /// <summary>
    /// Takes a physical file from a presentation and turns that into an abstract FileLocation wrapped in a Maybe.
    /// </summary>
    public sealed class PowerPointFileLocationResolver : IProjectLocationResolver
    {
        private readonly IPresentation _presentation;
        private readonly IFileService _fileService;

        public PowerPointFileLocationResolver(IPresentation presentation, IFileService fileService)
        {
            this._presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this._fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        }

        public Maybe<IFilePath> ResolvePath()
        {
            // Path decides whether there is a location at all, while FullName supplies the value
            // that is resolved.
            if (this._presentation.Path.Equals(String.Empty))
            {
                return Maybe<IFilePath>.Empty;
            }

            return new Maybe<IFilePath>(this._fileService.GetFilePath(this._presentation.FullName));
        }
    }
}
