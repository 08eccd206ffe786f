namespace Dratanor.Data.Infrastructure.Primitives;

/// <summary>
/// Produces a grid of cells with its column and row definitions.
/// </summary>
public interface IDataReader
{
    RawData<ContentCell> Read();
}
