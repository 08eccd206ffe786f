/*
 * Caches a shape's outline as a PowerPointLine and raises LineChanged when that value changes. The
 * constructor reads the shape's current line. Setting Line writes the new value to the shape and
 * raises the event. Synchronize re-reads the shape and raises the event only when the result
 * differs from the cache, so edits made outside Line can be picked up.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class LineBase : IFeatureLine
    {
        private readonly EventSource<IFeatureLine, DataEventArgs<IFeatureLine>> _lineChanged
            = new EventSource<IFeatureLine, DataEventArgs<IFeatureLine>>();

        /// <summary>
        /// Last known outline, compared against fresh reads in Synchronize.
        /// </summary>
        private PowerPointLine _line;

        internal LineBase(IShape coreShape)
        {
            // The field must be assigned before GetLine, because GetLine reads transparency
            // through _coreShape.
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));

            _line = GetLine(coreShape);
        }

        public PowerPointLine Line
        {
            get => _line;
            set
            {
                // The cache is updated and the event raised even when the new value equals the old
                // one.
                _line = value;
                SetLine(value);
                _lineChanged.Raise(this, new DataEventArgs<IFeatureLine>(this));
            }
        }

        public IEvent<IFeatureLine, DataEventArgs<IFeatureLine>> LineChanged => _lineChanged.Get();

        private PowerPointLine GetLine(IShape coreShape)
        {
            // A hidden line reads as None, so a hidden line of weight 3 compares equal to None.
            if (!coreShape.Line.Visible)
            {
                return PowerPointLine.None;
            }

            var transparency = _coreShape.Line.Transparency;
            var bgr = coreShape.Line.ForeColor.BGR;
            var color = new OfficeColor(bgr, transparency);
            var weight = coreShape.Line.Weight;
            var dashStyle = coreShape.Line.DashStyle;

            return new PowerPointLine(color, weight, dashStyle);
        }

        private void SetLine(PowerPointLine powerPointLine)
        {
            var lineFormat = _coreShape.Line;

            // A none color still writes all values and then hides the line. Otherwise the line is
            // made visible before its values are set.
            if (powerPointLine.Color.IsNone)
            {
                lineFormat.ForeColor.BGR = powerPointLine.Color.Bgr;
                lineFormat.Transparency = powerPointLine.Color.Transparency;                
                lineFormat.Weight = powerPointLine.Weight;
                lineFormat.DashStyle = powerPointLine.DashStyle;
                lineFormat.Visible = false;
            }
            else
            {
                lineFormat.Visible = true;
                lineFormat.ForeColor.BGR = powerPointLine.Color.Bgr;
                lineFormat.Transparency = powerPointLine.Color.Transparency;
                lineFormat.Weight = powerPointLine.Weight;
                lineFormat.DashStyle = powerPointLine.DashStyle;
            }
        }

        internal void Synchronize()
        {
            var line = GetLine(_coreShape);
            // Compares all three parts by value, so an unchanged read raises no event.
            if(!line.Equals(_line))
            {
                _line = line;
                _lineChanged.Raise(this,new DataEventArgs<IFeatureLine>(this));
            }
        }
    }
}
