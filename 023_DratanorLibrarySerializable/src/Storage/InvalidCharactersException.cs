using System;

namespace Dratanor.Library.Serializable.Storage;

/// <summary>
/// A path holds characters that a file name may not hold.
/// </summary>
public sealed class InvalidCharactersException : Exception
{
    public InvalidCharactersException() : base("The path contains invalid characters.")
    {
    }
}
