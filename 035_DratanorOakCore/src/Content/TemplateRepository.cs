/*
 * Keeps the list of template metadata entries. The list is built lazily from the loader's files
 * the first time Templates is read. SaveTemplate writes through the loader and, if the list
 * already exists, adds the new entry to it. Each entry shares the repository's loader.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Content
{
    public sealed class TemplateRepository
    {
        private readonly ITemplateLoader _templateLoader;

        private Lazy<ImmutableArray<PageObjectTemplateMetaData>> _templates;

        public TemplateRepository(ITemplateLoader templateLoader)
        {
            if (templateLoader == null)
                throw new ArgumentNullException(nameof(templateLoader));

            _templateLoader = templateLoader;
            // Lazy defers GetFiles until Templates is first read and then reuses the built array
            // on later reads.
            _templates = new Lazy<ImmutableArray<PageObjectTemplateMetaData>>(LoadFiles);
        }

        public ImmutableArray<PageObjectTemplateMetaData> Templates
        {
            get
            {
                return _templates.Value;
            }
        }

        private ImmutableArray<PageObjectTemplateMetaData> LoadFiles()
        {
            ImmutableArray<PageObjectTemplateMetaData>.Builder builder = ImmutableArray.CreateBuilder<PageObjectTemplateMetaData>();
            
            // Entries are only created here; none of their metadata or thumbnails is loaded yet.
            foreach (PageObjectTemplateFile file in _templateLoader.GetFiles())
                builder.Add(new PageObjectTemplateMetaData(file, _templateLoader));

            return builder.ToImmutableArray();
        }

        public void SaveTemplate(string name, Dratanor.Oak.Core.IO.PageObjectResourceData data)
        {
            var file = _templateLoader.Save(name, data);
            // If the list has not been built yet, nothing is added, and the first read builds it
            // from GetFiles.
            if (_templates.IsValueCreated)
            {
                // ImmutableArray.Add returns a new array, for example four entries from three, and
                // the stored array is left unchanged.
                var templates = _templates.Value.Add(new PageObjectTemplateMetaData(file, _templateLoader));
                // The Lazy is replaced with one that already holds the new array, so later reads
                // return it without calling GetFiles again.
                _templates = new Lazy<ImmutableArray<PageObjectTemplateMetaData>>(() => templates);
            }
        }
    }
}
