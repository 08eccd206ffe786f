/*
 * Reads and writes a page object, its data service, its resources and the shape's bounds as tags
 * on a shape, using fixed tag names through an `ITagSynchronizer`. `Save` writes the three data
 * tags and then stamps the current version. `Load` reads them back through the resource data
 * factory and wraps any failure in `LoadTagException`, naming the saved version when it is newer
 * than the running one. `ExternalChange` turns tag changes into freshly loaded data shared among
 * subscribers.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using System;
    using System.Reactive.Linq;

    using Dratanor.Data.DataServices;
    using Dratanor.Foundation;
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.IO;
    using Dratanor.Oak.Core.Resources;

    using Logger = Dratanor.Logging.Logger;

    public class PageObjectTagSynchronizer : IPageObjectTagSynchronizer, IDisposable
    {
        private readonly Version _currentVersion;

        private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;

        private readonly ITagSynchronizer _tagSynchronizer;

        public PageObjectTagSynchronizer(
            ITagSynchronizer tagSynchronizer,
            IPageObjectResourceDataFactory pageObjectResourceDataFactory,
            Version currentVersion)
        {
            _tagSynchronizer = tagSynchronizer;
            _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
            _currentVersion = currentVersion;
        }

        /// <summary>
        /// Each property access builds a new pipeline. `Publish().RefCount()` shares one underlying
        /// subscription among the subscribers of that pipeline and drops it when the last one
        /// leaves. An exception thrown by `Load` reaches subscribers as `OnError`.
        /// </summary>
        public IObservable<PageObjectResourceData> ExternalChange =>
            _tagSynchronizer.ExternalChange
                .Do(_ =>
                {
                    this.SyncBounds();
                })
                .Select(_ => Load())
                .Publish().RefCount();

        private PageObjectResourceData LoadPageObjectData()
        {
            var pageObject = _tagSynchronizer.Load<IPageObject>("GRUNT-X-PAGEOBJECT");
            Maybe<IDataService> dataService;
            // Only data-driven objects read a data service tag; all other objects get an empty
            // `Maybe`.
            if(pageObject is IDataDrivenPageObject dataDrivenPageObject)
            {
                var loadedDataService = _tagSynchronizer.Load<IDataService>("GRUNT-X-DATASERVICE");
                // When the stored service's key differs from the object's data source key, the
                // object is repointed to the stored key so the loaded pair matches.
                if(loadedDataService.Key != dataDrivenPageObject.DataSourceKey)
                {
                    pageObject = dataDrivenPageObject.WithDataSourceKey(loadedDataService.Key);
                }

                dataService = new Maybe<IDataService>(loadedDataService);
            }
            else
            {
                dataService = Maybe<IDataService>.Empty;
            }

            var resources = _tagSynchronizer.LoadArray<IResourceItem>("GRUNT-X-RESOURCES");
            var data = _pageObjectResourceDataFactory.Create(pageObject, dataService, resources);
            return data;
        }

        private void SyncBounds()
        {
            _tagSynchronizer.LoadNullable<Rectangle>("GRUNT-X-SHAPEBOUNDS");
        }

        public void Dispose()
        {
            _tagSynchronizer.Dispose();
        }

        public Rectangle? LoadBounds()
        {
            return _tagSynchronizer.LoadNullable<Rectangle>("GRUNT-X-SHAPEBOUNDS");
        }

        public PageObjectResourceData Load()
        {
            try
            {
                return LoadPageObjectData();
            }
            catch(Exception e)
            {
                var x = _tagSynchronizer.GetSavedVersion();
                // A saved version newer than the running one produces a specific exception that
                // carries both versions in `Data` and is not logged. A missing or older version is
                // logged and produces a generic failure.
                if(x != null && x > _currentVersion)
                {
                    throw new Exceptions.LoadTagException($"Failed to load object saved with newer version ({x})", e)
                              {
                                  Data =
                                      {
                                          { "Version", x }, { "CurrentVersion", _currentVersion }
                                      }
                              };
                }

                Logger.Log(e);
                throw new Exceptions.LoadTagException("Failed to load object", e);
            }
        }

        public void SaveBounds(Rectangle bounds)
        {
            // The equality delegate lets the synchronizer compare bounds by value through
            // `Rectangle.Equals`.
            _tagSynchronizer.Save("GRUNT-X-SHAPEBOUNDS", bounds, (a, b) => a.Equals(b));
        }

        public void Save(PageObjectResourceData data)
        {
            _tagSynchronizer.Save<IPageObject>("GRUNT-X-PAGEOBJECT", data.PageObject);
            _tagSynchronizer.Save<IDataService>("GRUNT-X-DATASERVICE", data.DataService);
            _tagSynchronizer.Save<IResourceItem>("GRUNT-X-RESOURCES", data.Resources);
            // The version stamp is written after the three data tags. `Load` compares it against
            // the running version when reading fails.
            _tagSynchronizer.Stamp(_currentVersion);
        }
    }
}
