using System;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.DocumentModel.Templating
{
    /// <summary>
    /// The default layout handler, which is the same as custom, but covering 70% of the page
    /// </summary>
    public sealed class DefaultLayoutHandler : ILayoutHandler
    {
        /// <summary>
        /// The bounds that was inferred from the PageSettings
        /// </summary>
        private readonly Rectangle _bounds;
        /// <summary>
        /// The current page settings
        /// </summary>
        private readonly PageSettings _pageSettings;

        /// <summary>
        /// Creates a new DefaultLayoutHandler
        /// </summary>
        /// <param name="pageSettings">Current page settings</param>
        public DefaultLayoutHandler(PageSettings pageSettings)
        {
            _pageSettings = pageSettings ?? throw new ArgumentNullException(nameof(pageSettings));
            _bounds = CalculateBounds(_pageSettings);
        }

        /// <summary>
        /// Centers a box 70% of the page in each direction, for example a 1000 by 800 page gives
        /// 700 by 560 at offset 150, 120.
        /// </summary>
        private Rectangle CalculateBounds(PageSettings pageSettings)
        {
            const double PERCENTAGE = 0.7;
            double width = pageSettings.Width;
            double height = pageSettings.Height;

            double elementWidth = width * PERCENTAGE;
            double elementHeight = height * PERCENTAGE;

            double elementTop = (height - elementHeight) / 2;

            return new Rectangle((width - elementWidth) / 2, elementTop, elementWidth, elementHeight);

        }

        /// <summary>
        /// Get the next position definition. Since we are only placing on the first page, we always return the same definition.
        /// </summary>
        public IPositionDefinition GetNextPosition()
        {
            // Every call returns the same bounds, so successive objects are stacked at one spot.
            return CustomPositionDefinition.Create(_bounds);
        }
    }
}
