using System;
using Dratanor.Events;

namespace Dratanor.Library
{
    /// <summary>
    /// Holds the mouse capture for one element and reports when it is lost.
    /// </summary>
    public interface IMouseCaptureService
    {
        bool IsCaptured { get; }

        bool IsEstablished { get; }

        IEvent<IMouseCaptureService, EventArgs> CaptureReleased { get; }

        bool EstablishCapture();

        void ReleaseCapture();
    }
}
