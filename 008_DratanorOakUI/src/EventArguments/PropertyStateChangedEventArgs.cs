using System;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Tells that the state of a toolbox property changed, and whether the change came from the
    /// edited objects (source) or from the control (target).
    /// </summary>
    public sealed class PropertyStateChangedEventArgs : EventArgs
    {
        public PropertyStateChangedEventArgs(StateChangedOrigin origin)
        {
            Origin = origin;
        }

        public StateChangedOrigin Origin { get; }
    }
}
