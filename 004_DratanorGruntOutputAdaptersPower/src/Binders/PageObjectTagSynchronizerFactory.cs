/*
 * Creates a `PageObjectTagSynchronizer` over a shape's tags. It wraps a fresh tag synchronizer
 * from the injected factory and passes the environment's current version, which `Load` later
 * compares with the saved version when reading fails.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public class PageObjectTagSynchronizerFactory : IPageObjectTagSynchronizerFactory
    {
        private readonly IEnvironment _environment;

        private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;

        private readonly ITagSynchronizerFactory _tagSynchronizerFactory;

        public PageObjectTagSynchronizerFactory(
            ITagSynchronizerFactory tagSynchronizerFactory,
            IPageObjectResourceDataFactory pageObjectResourceDataFactory,
            IEnvironment environment)
        {
            _tagSynchronizerFactory = tagSynchronizerFactory;
            _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
            _environment = environment;
        }

        /// <summary>
        /// Each call creates a new underlying tag synchronizer. Disposing the returned
        /// `PageObjectTagSynchronizer` disposes it.
        /// </summary>
        public IPageObjectTagSynchronizer Create(ITags tags)
        {
            return new PageObjectTagSynchronizer(
                this._tagSynchronizerFactory.Create(tags),
                this._pageObjectResourceDataFactory,
                this._environment.GetCurrentVersion().ToVersion());
        }
    }
}
