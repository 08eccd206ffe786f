using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The bounds that the slide tools move and size: a page object's upright bounds, or a native
    /// shape's bounds with its rotation.
    /// </summary>
    public static class SlideObjectExtensions
    {
        public static IBoundsRepresentation ToBoundsRepresentation(this ISlideObject slideObject, IConfiguration configuration)
        {
            return slideObject.ToBoundsRepresentation(0d, 0d, configuration);
        }

        /// <summary>
        /// The bounds moved by the offset, such as where a duplicate is placed beside its original.
        /// </summary>
        public static IBoundsRepresentation ToBoundsRepresentation(this ISlideObject slideObject, double offsetX, double offsetY, IConfiguration configuration)
        {
            var box = slideObject.BoundingBox.ToRectangle();
            var bounds = new Rectangle(box.Left + offsetX, box.Top + offsetY, box.Width, box.Height);

            if (slideObject is PageObjectSlideObject pageObject)
            {
                return new PageObjectBoundsRepresentation(pageObject.Key, bounds);
            }

            return new NativeBoundsRepresentation(slideObject.Shape, bounds, slideObject.Transform, configuration);
        }

        public static ImmutableArray<IBoundsRepresentation> ToBoundsRepresentation(this ImmutableArray<ISlideObject> slideObjects, IConfiguration configuration)
        {
            return slideObjects.Select(x => x.ToBoundsRepresentation(configuration)).ToImmutableArray();
        }

        public static Maybe<IBoundsRepresentation> ToBoundsElement(this Maybe<ISlideObject> slideObject, IConfiguration configuration)
        {
            return slideObject.HasValue
                ? new Maybe<IBoundsRepresentation>(slideObject.Value.ToBoundsRepresentation(configuration))
                : Maybe<IBoundsRepresentation>.Empty;
        }
    }
}
