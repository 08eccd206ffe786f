/*
 * Resolves live PowerPoint objects from stored identifiers: the presentation, slides and shapes
 * from integer ids, and custom layouts and slide masters from Guids.
 */
using Dratanor.PowerPoint.Augmentation;
using System;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IProxyResolver
    {
        ICustomLayout ResolveCustomLayout(Guid customLayoutId);

        IPresentation ResolvePresentation();

        IShape ResolveShape(int slideId, int shapeId);

        ISlide ResolveSlide(int slideId);

        ISlideMaster ResolveSlideMaster(Guid slideMasterId);
    }
}
