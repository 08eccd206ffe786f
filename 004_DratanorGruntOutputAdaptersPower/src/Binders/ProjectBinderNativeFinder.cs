using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Finds the slides and shapes of a presentation by the page and page object keys that its
    /// project binder bound them to, and the other way round.
    /// </summary>
    public sealed class ProjectBinderNativeFinder : INativeFinder
    {
        private readonly IProjectBinder _projectBinder;

        public ProjectBinderNativeFinder(IProjectBinder projectBinder)
        {
            _projectBinder = projectBinder;
        }

        public PageKey? FindPageKey(ISlide slide) =>
            _projectBinder.PageBinders.FirstOrDefault(x => Equals(x.Slide, slide))?.Page.Key;

        public PageObjectKey? FindPageObjectKey(IShape shape) =>
            _projectBinder.PageBinders
                .SelectMany(x => x.PageObjectBinders)
                .FirstOrDefault(x => Equals(x.Shape, shape))?.PageObjectKey;

        public Maybe<IShape> FindShape(PageObjectKey pageObjectKey) =>
            _projectBinder.PageBinders
                .SelectMany(x => x.PageObjectBinders)
                .Where(x => x.PageObjectKey.Equals(pageObjectKey))
                .Select(x => x.Shape)
                .MaybeFirst();

        public Maybe<ISlide> FindSlide(PageKey pageKey) =>
            _projectBinder.PageBinders
                .Where(x => x.Page.Key.Equals(pageKey))
                .Select(x => x.Slide)
                .MaybeFirst();
    }
}
