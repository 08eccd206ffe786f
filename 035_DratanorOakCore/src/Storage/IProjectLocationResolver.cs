/*
 * Resolves the project's file path as a Maybe, which may be empty.
 */
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Storage;

public interface IProjectLocationResolver
{
    Maybe<IFilePath> ResolvePath();
}
