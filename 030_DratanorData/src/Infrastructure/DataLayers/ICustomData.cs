namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// The custom content of a cell (text, complex text, boolean or blank).
/// </summary>
public interface ICustomData
{
}
