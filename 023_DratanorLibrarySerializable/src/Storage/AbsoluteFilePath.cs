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

    /// <summary>
    /// Workbooks, JSON import definitions and local template folders store their file as an
    /// <see cref="IFilePath"/>; this writes the path itself.
    /// </summary>
    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<AbsoluteFilePath>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Path));
        }
    }
}
