using System.Drawing;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Captures a window of the application as a bitmap.
/// </summary>
public interface IScreenCapturer
{
    /// <summary>
    /// Bitmap implements IDisposable; the captured image holds native resources until it is
    /// disposed.
    /// </summary>
    Bitmap CaptureWindow();
}
