using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The rows and columns of a table object.
/// </summary>
public interface ITableStructure : IDataEquatable<ITableStructure>
{
}
