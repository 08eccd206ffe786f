using System;
using System.Windows;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The zoom of the slide in its window: how many device units a point of the slide takes.
    /// </summary>
    public sealed class ScaleService : IScaleService
    {
        private readonly IPageBoundsRoundingLayout _pageBoundsRoundingLayout;
        private EventSource<IScaleService, EventArgs> _scaleChanged;

        public ScaleService(IPageBoundsRoundingLayout pageBoundsRoundingLayout)
        {
            _pageBoundsRoundingLayout = pageBoundsRoundingLayout ?? throw new ArgumentNullException(nameof(pageBoundsRoundingLayout));
        }

        /// <summary>
        /// The width in slide points of one device unit, the thinnest line that can be drawn.
        /// </summary>
        public double Hairline => InverseScale;

        public double InverseScale => 1 / Scale;

        public double Scale { get; private set; } = 1;

        public IEvent<IScaleService, EventArgs> ScaleChanged => _scaleChanged.Get();

        public Size InverseTransform(Size size) => new Size(size.Width * InverseScale, size.Height * InverseScale);

        public Matrix LayoutRoundingTransform(Rect bounds) => _pageBoundsRoundingLayout.CalculateTransform(Scale, bounds);

        public Size Transform(Size size) => new Size(size.Width * Scale, size.Height * Scale);

        internal void SetScale(double scale)
        {
            // A slide not laid out yet has no zoom: it keeps the last one.
            if (scale <= 0 || scale == Scale)
                return;

            Scale = scale;
            _scaleChanged.Raise(this, EventArgs.Empty);
        }
    }
}
