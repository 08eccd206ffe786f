/*
 * A file path value exposing its path string and file name, comparable for equality.
 */
using System;

namespace Dratanor.Library.Serializable.Storage;

public interface IFilePath : IEquatable<IFilePath>
{
    string Path { get; }

    string GetFileName();
}
