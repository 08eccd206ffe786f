using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The rows and columns of a table object.
/// </summary>
public interface ITableStructure : IDataEquatable<ITableStructure>
{
    ObjectVersion Version { get; }
}
