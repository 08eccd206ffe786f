/*
 * Wraps one template file together with the loader that reads it. FullName and ThumbnailPath come
 * straight from the file. Name and Source stay null until LoadMetaData's background task fills
 * them in and raises MetaDataLoaded. LoadThumbnail asks the loader for the thumbnail in the
 * background and then raises ThumbnailLoaded. GetData loads the template content on the calling
 * thread. Handlers of both events run on a thread-pool thread, not on the thread that started the
 * load.
 */
using System;
using System.Threading.Tasks;

using Dratanor.Events;

namespace Dratanor.Oak.Core.Content
{
    public sealed class PageObjectTemplateMetaData
    {
        private readonly PageObjectTemplateFile _file;
        private readonly ITemplateLoader _templateLoader;
        
        private EventSource<PageObjectTemplateMetaData, EventArgs> _metaDataLoaded;
        private EventSource<PageObjectTemplateMetaData, EventArgs> _thumbnailLoaded;

        public PageObjectTemplateMetaData(PageObjectTemplateFile file, ITemplateLoader templateLoader)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            if (templateLoader == null)
                throw new ArgumentNullException(nameof(templateLoader));
            
            _file = file;
            _templateLoader = templateLoader;
        }

        public string FullName
        {
            get
            {
                return _file.FilePath;
            }
        }

        public string Name { get; private set; }

        public string Source { get; private set; }

        public string ThumbnailPath
        {
            get
            {
                return _file.ThumbnailPath;
            }
        }

        public IEvent<PageObjectTemplateMetaData, EventArgs> MetaDataLoaded
        {
            get
            {
                return _metaDataLoaded.Get();
            }
        }

        public IEvent<PageObjectTemplateMetaData, EventArgs> ThumbnailLoaded
        {
            get
            {
                return _thumbnailLoaded.Get();
            }
        }

        public IO.PageObjectResourceData GetData()
        {
            return _templateLoader.Load(_file);
        }

        public void LoadMetaData()
        {
            // The call returns at once. If GetMetaData throws, Name and Source are left unchanged,
            // no event is raised, and the exception stays inside the discarded task.
            Task.Run(() =>
            {
                (string name, string source) = _templateLoader.GetMetaData(_file);
                // Both values are set before the event is raised, so handlers read the new name
                // and source.
                Name = name;
                Source = source;
                
                _metaDataLoaded.Raise(this, EventArgs.Empty);
            });
        }

        public void LoadThumbnail()
        {
            Task.Run(() =>
            {
                // The loader call returns before ThumbnailLoaded is raised, so handlers run only
                // after the loader has finished.
                _templateLoader.GetThumbnail(_file);

                _thumbnailLoaded.Raise(this, EventArgs.Empty);
            });
        }
    }
}
