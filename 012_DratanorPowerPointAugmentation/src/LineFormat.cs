using Dratanor.Events;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.PowerPoint.Augmentation.Synchronization;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    #region Using Directives

    #endregion Using Directives

    /// <summary>
    /// Contains properties relating to line format of a shape.
    /// </summary>
    internal sealed class LineFormat : ILineFormat
    {
        #region Private Fields

        private readonly Dratanor.PowerPoint.ILineFormat _coreLineFormat;
        private EventSource<ILineFormat, EventArgs> _lineChanged;
        /// <summary>
        /// Starts as the empty line, so the first Synchronize raises Changed when the core line is
        /// visible.
        /// </summary>
        private Line _syncedLine = s_emptyLine;

        #endregion Private Fields

        #region Public Constructors

        public LineFormat(Dratanor.PowerPoint.ILineFormat coreLineFormat)
        {
            _coreLineFormat = coreLineFormat;
        }

        #endregion Public Constructors

        #region Public Properties

        public OfficeRGB? Color => GetColorCore();

        public DashStyle? DashStyle => GetDashStyleCore();

        public float? Thickness => GetWeightCore();

        /// <summary>
        /// Transparency value of a line.
        /// </summary>
        /// <value>
        /// Floating-point value that represents the transparency of the line from 0.0 (opaque) through 1.0 (clear), inclusive.
        /// </value>
        public float? Transparency => GetTransparencyCore();

        /// <summary>
        /// Occurs when the line is changed.
        /// </summary>
        public IEvent<ILineFormat, EventArgs> Changed => _lineChanged.Get();

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Every getter returns null while the line is hidden, so a hidden line reports no color,
        /// style, weight or transparency.
        /// </summary>
        private OfficeRGB? GetColorCore()
        {
            if (!_coreLineFormat.Visible)
            {
                return null;
            }

            return OfficeRGB.FromBGR(_coreLineFormat.ForeColor.BGR);
        }

        private DashStyle? GetDashStyleCore()
        {
            if (!_coreLineFormat.Visible)
            {
                return null;
            }

            return _coreLineFormat.DashStyle;
        }

        private float? GetTransparencyCore()
        {
            if (!_coreLineFormat.Visible)
            {
                return null;
            }

            var coreTransparency = _coreLineFormat.Transparency;

            // A core transparency outside 0 to 1 is reported as null rather than clamped, for
            // example -1 gives null and 0.5 gives 0.5.
            if (coreTransparency < 0f)
            {
                return null;
            }

            if (coreTransparency > 1f)
            {
                return null;
            }

            return coreTransparency;
        }

        private float? GetWeightCore()
        {
            if (!_coreLineFormat.Visible)
            {
                return null;
            }

            return _coreLineFormat.Weight;
        }

        /// <summary>
        /// Changed is raised directly by SetNone and Set, and by Synchronize only when the
        /// read-back state differs from the last synced state.
        /// </summary>
        private void OnLineChanged()
        {
            _lineChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates new Line instance from core data.
        /// </summary>
        /// <returns>Line that represents the state of the core line format.</returns>
        private Line SynchronizeCore()
        {
            if (!_coreLineFormat.Visible)
            {
                return s_emptyLine;
            }

            var color = GetColorCore();
            var transparency = GetTransparencyCore();
            var thickness = GetWeightCore();
            var dashStyle = GetDashStyleCore();

            return new(color, transparency, thickness, dashStyle);
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Hides the line.
        /// </summary>
        public void SetNone()
        {
            // This does not update _syncedLine, so a later Synchronize that sees the hidden line
            // can raise Changed a second time.
            _coreLineFormat.Visible = false;

            OnLineChanged();
        }

        /// <summary>
        /// Sets the formatting for the line.
        /// </summary>
        /// <param name="color">Line color.</param>
        /// <param name="transparency">Transparency value between 0.0 and 1.0, inclusive.</param>
        /// <param name="thickness">Weight of line in points.</param>
        /// <param name="dashStyle">Line dash pattern.</param>
        public void Set(OfficeRGB color, float transparency, float thickness, DashStyle dashStyle)
        {
            // Visible is set first because the getters treat a hidden line as having no
            // formatting.
            _coreLineFormat.Visible = true;

            _coreLineFormat.ForeColor.BGR = color.Bgr;
            _coreLineFormat.Transparency = transparency;
            _coreLineFormat.Weight = thickness;
            _coreLineFormat.DashStyle = dashStyle;

            // Raised unconditionally, even when the new values equal the current ones.
            OnLineChanged();
        }

        #endregion Public Methods

        #region Private Types

        /// <summary>
        /// A record, so Synchronize compares the four values by content rather than by reference.
        /// </summary>
        private record Line(OfficeRGB? Color, float? Transparency, float? Thickness, DashStyle? DashStyle);

        #endregion Private Types

        internal void Synchronize()
        {
            var oldLine = _syncedLine;

            _syncedLine = SynchronizeCore();

            // Only a difference from the previously synced snapshot raises Changed, so repeated
            // polling of an unchanged line stays silent.
            if (!_syncedLine.Equals(oldLine))
            {
                OnLineChanged();
            }
        }

        private static Line s_emptyLine = new(null, null, null, null);
    }
}
