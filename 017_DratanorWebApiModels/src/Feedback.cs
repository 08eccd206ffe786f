using System.IO;

namespace Dratanor.WebApi.Models
{
  /// <summary>
  /// A user's feedback: a comment of a type, with an optional screenshot.
  /// </summary>
  public sealed class Feedback
  {
    private readonly byte[] _screenshot;

    public Feedback(string type, string comment, byte[] screenshot = null)
    {
      Type = type;
      Comment = comment;
      _screenshot = screenshot;
    }

    public string Comment { get; }

    public string Type { get; }

    public Stream GetScreenshotStream() => _screenshot == null ? null : new MemoryStream(_screenshot, false);
  }
}
