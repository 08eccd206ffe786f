/*
 * Template source backed by a local folder that lists every .grx file in the folder and its
 * subfolders as a template pointer. The nested Serializer stores only the folder path and skips
 * the constructor on load. The path field is therefore the whole persisted state, and Location,
 * Name and GetTemplates all derive from it.
 */
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Templates
{
    public sealed class LocalGrxTemplateSource : ITemplateSource
    {
        public sealed class Serializer : CompositeSerializer<LocalGrxTemplateSource>
        {
            protected override void Configure()
            {
                // Because the constructor is skipped, the readonly path is restored only through
                // this registered member, and a field left unregistered would stay at its default.
                this.SkipConstructor = true;
                this.RegisterMember<string>(0x00U, "_templateFolderPath");
            }
        }

        private readonly string _templateFolderPath;

        public LocalGrxTemplateSource(string templateFolderPath)
        {
            _templateFolderPath = templateFolderPath;
        }

        public string Location => _templateFolderPath;

        /// <summary>
        /// Takes the last segment of the path, so a folder path ending in Templates gives
        /// Templates.
        /// </summary>
        public string Name => new DirectoryInfo(_templateFolderPath).Name;

        public Task<ImmutableArray<ITemplatePointer>> GetTemplates()
        {
            var folder = new DirectoryInfo(_templateFolderPath);
            if (!folder.Exists)
            {
                // A missing folder gives a completed task with an empty array rather than an
                // error.
                return Task.FromResult(ImmutableArray<ITemplatePointer>.Empty);
            }

            // The recursive scan runs on the thread pool, and each pointer keeps a reference to
            // this source and to its file.
            return Task.Run(() => folder.GetFiles("*.grx", SearchOption.AllDirectories).Select<FileInfo, ITemplatePointer>(file => new LocalGrxTemplatePointer(this, file)).ToImmutableArray());
        }
    }
}
