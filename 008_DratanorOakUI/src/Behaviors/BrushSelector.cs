using System;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Behaviors
{
    /// <summary>
    /// Holds the brush the overlays of one window paint highlights with, so all of them change
    /// together when it is replaced.
    /// </summary>
    public sealed class BrushSelector
    {
        private Brush _currentBrush;

        public BrushSelector(Brush brush)
        {
            CurrentBrush = brush;
        }

        public Brush CurrentBrush
        {
            get => _currentBrush;
            set => _currentBrush = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
