using System;

namespace Dratanor.Library.Serializable.Storage;

/// <summary>
/// A file at a fixed path on this machine. Paths compare without regard to case, as Windows does.
/// </summary>
public sealed class AbsoluteFilePath : IFilePath
{
    public AbsoluteFilePath(string path)
    {
        Path = path ?? throw new ArgumentNullException(nameof(path));
    }

    public string Path { get; }

    public string GetFileName() => System.IO.Path.GetFileName(Path);

    public bool Equals(IFilePath other)
        => other is AbsoluteFilePath absolute && string.Equals(Path, absolute.Path, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => obj is IFilePath other && Equals(other);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Path);

    public override string ToString() => Path;
}
